/*
 * Formats DateTime values in the Persian calendar for reports and builds spelled-out numbers and
 * duration text. GetPersianDate reads year, month, day and time through PersianCalendar and lays
 * them out in one of four PersianDateMode shapes, wrapping numeric shapes in Unicode direction
 * marks. The other helpers either build on it, delegate to NumberToWords, use a fa-IR culture
 * switched to the Persian calendar, or split a minute count into days, hours and minutes.
 */
using System;
using System.Globalization;

namespace Lorvetro.Crm.Reporting.Helper
{
    /// <summary>
    /// Selects the layout GetPersianDate produces.
    /// </summary>
    public enum PersianDateMode
    {
        Month, Day, Full, ConcatYearMonthDay
    }

    public class PersianTools
    {
        /// <summary>
        /// Month names indexed by Persian month minus one; only Month mode reads them.
        /// </summary>
        static string[] monthNames = new string[]
        {
            GlobalRes.Month1,
            GlobalRes.Month2,
            GlobalRes.Month3,
            GlobalRes.Month4,
            GlobalRes.Month5,
            GlobalRes.Month6,
            GlobalRes.Month7,
            GlobalRes.Month8,
            GlobalRes.Month9,
            GlobalRes.Month10,
            GlobalRes.Month11,
            GlobalRes.Month12
        };

        /// <summary>
        /// U+202D LEFT-TO-RIGHT OVERRIDE and U+202C POP DIRECTIONAL FORMATTING wrap the numeric
        /// dates, so their year, month and day order stays left to right inside right-to-left text.
        /// </summary>
        const string LRO = "\u202D";
        const string PDF = "\u202C";
        public static string GetPersianDate(DateTime dt, PersianDateMode mode)
        {
            return GetPersianDate(dt, mode, "/");
        }
        public static string GetPersianDate(DateTime dt, PersianDateMode mode, string separator)
        {
            // PersianCalendar supports dates from 622-03-21 onward; earlier dates return an empty
            // string.
            DateTime MinDate = new DateTime(622, 3, 21);

            PersianCalendar PersianCal = new PersianCalendar();
            if ((dt <= DateTime.MaxValue) && (dt >= MinDate))
            {
                switch (mode)
                {
                    case PersianDateMode.Month:
                        // Month mode uses no direction marks and puts spaces around the separator,
                        // for example the month name, separator, then the year.
                        return string.Format("{0} " + separator + " {1}", monthNames[PersianCal.GetMonth(dt) - 1], PersianCal.GetYear(dt));
                    case PersianDateMode.Day:
                        return string.Format(LRO + "{0}" + separator + "{1}" + separator + "{2}" + PDF,
                            PersianCal.GetYear(dt), PersianCal.GetMonth(dt), PersianCal.GetDayOfMonth(dt));
                    case PersianDateMode.Full:
                        // {4:00} pads minutes to two digits, while the hour is not padded.
                        return string.Format(LRO + "{0}" + separator + "{1}" + separator + "{2}" + " - {3}:{4:00}" + PDF,
                            PersianCal.GetYear(dt), PersianCal.GetMonth(dt), PersianCal.GetDayOfMonth(dt), PersianCal.GetHour(dt), PersianCal.GetMinute(dt));
                    case PersianDateMode.ConcatYearMonthDay:
                        string year, month, day;
                        // Substring(2) keeps the year from its third digit on: year 1402, month 7,
                        // day 5 give "02", "07" and "05", producing "020705".
                        year = PersianCal.GetYear(dt).ToString().Substring(2);
                        month = PersianCal.GetMonth(dt).ToString().PadLeft(2, '0');
                        day = PersianCal.GetDayOfMonth(dt).ToString().PadLeft(2, '0');
                        return string.Format(LRO + "{0}" + "{1}" + "{2}" + PDF, year, month, day);
                }
            }
            // Also reached for a mode value outside the enum.
            return string.Empty;
        }

        public static string GetCurrentPersianDate()
        {
            DateTime dt = System.DateTime.Now;
            return GetPersianDate(dt, PersianDateMode.Full);
        }

        public static string GetNumberInWord(double d)
        {
            return NumberToWords.ChangeNumericToWords(d);
        }

        public static string GetPersianDateTime(DateTime date, string format)
        {
            PersianCalendar persian_calendar = new PersianCalendar();

            // The calendar is set on the format of a fresh fa-IR culture, so patterns such as
            // yyyy/MM/dd render Persian year, month and day.
            DateTimeFormatInfo date_time_format_Info = new CultureInfo("fa-IR").DateTimeFormat;
            date_time_format_Info.Calendar = persian_calendar;

            CultureInfo culture_info = new CultureInfo("fa-IR");
            culture_info.DateTimeFormat = date_time_format_Info;

            return date.ToString(format, culture_info);
        }

        public static string GetDurationString(int durationInMinute)
        {
            // With at least one day, the minutes are dropped and only days and hours are shown;
            // otherwise hours and minutes. Example: 1500 gives 1 day and 1 hour, 90 gives 1 hour
            // and 30 minutes, and zero or negative input gives an empty string.
            TimeSpan ts = TimeSpan.FromMinutes(durationInMinute);

            string duration = string.Empty;
            string minutes = string.Empty;
            string hours = string.Empty;
            string days = string.Empty;
            if (ts.Days >= 1)
                days = Resource.WhiteSpace + ts.Days.ToString() + " روز ";

            if (ts.Hours >= 1)
                hours = Resource.WhiteSpace + ts.Hours.ToString() + " ساعت ";

            if (ts.Minutes >= 1)
                minutes = Resource.WhiteSpace + ts.Minutes.ToString() + " دقیقه " ;

            if (ts.Days >= 1)
            {
                // Resource.And goes in only when both neighbouring parts are present.
                string andEven = !string.IsNullOrEmpty(days) && !string.IsNullOrEmpty(hours) ? Resource.And : string.Empty;
                duration = days + andEven + hours;
            }
            else
            {
                string andEven = !string.IsNullOrEmpty(hours) && !string.IsNullOrEmpty(minutes) ? Resource.And : string.Empty;
                duration = hours + andEven + minutes;
            }

            return duration;
        }
    }
}
