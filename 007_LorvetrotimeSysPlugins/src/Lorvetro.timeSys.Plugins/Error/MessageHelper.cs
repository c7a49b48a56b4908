/*
 * Maps each error code used by the timeSys plug-ins to a fixed Persian message for the user. The
 * enum lists the codes and the static dictionary holds one text per code. The two GetErrorMessage
 * overloads look a code up, and the second one can add a detail after a colon.
 */
using System.Collections.Generic;

namespace Lorvetro.timeSys.Plugins.Error
{
    /// <summary>
    /// Members get integer values from 0 in declaration order, so inserting a member in the middle
    /// renumbers every member after it; a code kept or passed as a number would then map to a
    /// different message.
    /// </summary>
    public enum ErrorMessageCode
    {
        CorrectScheduleStatusWhenCreateJobSchedule,
        FailedGetLogicalnameFromEtc,
        JobScheduleChangeActiveToRunning,
        JobScheduleChangeFailedToSendToOther,
        JobScheduleChangeOtherToComplete,
        JobScheduleChangeOtherToFailed,
        JobScheduleChangeOtherToFailedToSend,
        JobScheduleChangeOtherToPartiallyComplete,
        JobScheduleDynamicUrlHasIdAndEtc,
        JobScheduleEditableState,
        JobScheduleFillCronExpression,
        JobScheduleFillDynamicUrl,
        JobScheduleFillEntityLogicalName,
        JobScheduleFillInterval,
        JobScheduleFillIntervalUnit,
        JobScheduleFillQuery,
        JobScheduleFillRecurrenceType,
        JobScheduleFillRollup,
        JobScheduleFillStartDate,
        JobScheduleInCorrectEndTime,
        JobScheduleInCorrectStartTimeWithOffSet,
        JobScheduleInCorrectStartTimeWithoutOffSet,
        NullDynamicUrl,
        FailedToSendRequest
    }

    public static class MessageHelper
    {
        /// <summary>
        /// Each of the enum's members has exactly one entry here. A new code needs a matching
        /// entry, or looking it up throws KeyNotFoundException. The dictionary is built once, when
        /// the class is first used, and is only read afterwards.
        /// </summary>
        private static readonly Dictionary<ErrorMessageCode, string> messages = new Dictionary<ErrorMessageCode, string>
        {
            { ErrorMessageCode.CorrectScheduleStatusWhenCreateJobSchedule, "زمان بندی تنها در وضعیت پیش نویس یا فعال ایجاد می شود" },
            { ErrorMessageCode.FailedGetLogicalnameFromEtc, "نام منطقی موجودی از روی کد نوع موجودی (etc) یافت نشد" },
            { ErrorMessageCode.JobScheduleChangeActiveToRunning, "تغییر وضعیت از فعال به در حال اجرا مجاز نیست" },
            { ErrorMessageCode.JobScheduleChangeFailedToSendToOther, "زمان بندی در وضعیت خطا در ارسال تنها به وضعیت لغو شده تغییر می کند" },
            { ErrorMessageCode.JobScheduleChangeOtherToComplete, "تغییر وضعیت به تکمیل شده مجاز نیست" },
            { ErrorMessageCode.JobScheduleChangeOtherToFailed, "تغییر وضعیت به ناموفق مجاز نیست" },
            { ErrorMessageCode.JobScheduleChangeOtherToFailedToSend, "تغییر وضعیت به خطا در ارسال مجاز نیست" },
            { ErrorMessageCode.JobScheduleChangeOtherToPartiallyComplete, "تغییر وضعیت به تکمیل ناقص مجاز نیست" },
            { ErrorMessageCode.JobScheduleDynamicUrlHasIdAndEtc, "آدرس پویای موجودی باید دارای پارامترهای id و etc باشد" },
            { ErrorMessageCode.JobScheduleEditableState, "فیلدهای زمان بندی تنها در وضعیت پیش نویس یا توقف و بدون تغییر وضعیت قابل ویرایش هستند" },
            { ErrorMessageCode.JobScheduleFillCronExpression, "عبارت Cron را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillDynamicUrl, "آدرس پویای موجودی را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillEntityLogicalName, "نام منطقی موجودی را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillInterval, "فاصله تکرار را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillIntervalUnit, "واحد فاصله تکرار را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillQuery, "کوئری را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillRecurrenceType, "نوع تکرار را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillRollup, "کوئری تجمیعی را وارد کنید" },
            { ErrorMessageCode.JobScheduleFillStartDate, "تاریخ شروع را وارد کنید" },
            { ErrorMessageCode.JobScheduleInCorrectEndTime, "تاریخ پایان باید بعد از تاریخ شروع باشد" },
            { ErrorMessageCode.JobScheduleInCorrectStartTimeWithOffSet, "تاریخ شروع به همراه فاصله آن نباید در گذشته باشد" },
            { ErrorMessageCode.JobScheduleInCorrectStartTimeWithoutOffSet, "تاریخ شروع نباید در گذشته باشد" },
            { ErrorMessageCode.NullDynamicUrl, "آدرس پویای موجودی خالی است" },
            { ErrorMessageCode.FailedToSendRequest, "ارسال درخواست به timeSys با خطا مواجه شد" }
        };

        public static string GetErrorMessage(ErrorMessageCode code)
        {
            // The indexer throws KeyNotFoundException for a value with no entry, for example an
            // integer cast to the enum that is outside the declared members.
            return messages[code];
        }

        public static string GetErrorMessage(ErrorMessageCode code, string detail)
        {
            // Example: JobScheduleFillQuery with detail "row 3" returns that code's text followed
            // by " : row 3". A null or empty detail returns the text alone, with no separator.
            return string.IsNullOrEmpty(detail) ? messages[code] : messages[code] + " : " + detail;
        }
    }
}
