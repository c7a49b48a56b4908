/*
 * Checks the Persian calendar and number-wording helpers against fixed inputs and expected Persian
 * text. PersianTools formats a date in several modes, wrapping the numeric forms in direction
 * marks so they keep left-to-right order inside right-to-left text, and NumberToWords spells out
 * integers, decimals and currency amounts.
 */
using System;
using System.Globalization;
using Lorvetro.Crm.Reporting.Helper;
using Xunit;

namespace Tests
{
    public class ReportingHelperTests
    {
        /// <summary>
        /// Unicode LEFT-TO-RIGHT OVERRIDE and POP DIRECTIONAL FORMATTING; they bracket the Day,
        /// Full and ConcatYearMonthDay results, while Month mode has neither.
        /// </summary>
        private const string LRO = "\u202D";
        private const string PDF = "\u202C";
        private static readonly DateTime Nowruz1403 = new DateTime(2024, 3, 20, 9, 5, 0);

        [Fact]
        public void GetPersianDateInEachMode()
        {
            Assert.Equal("فروردین / 1403", PersianTools.GetPersianDate(Nowruz1403, PersianDateMode.Month));
            Assert.Equal(LRO + "1403/1/1" + PDF, PersianTools.GetPersianDate(Nowruz1403, PersianDateMode.Day));
            Assert.Equal(LRO + "1403/1/1 - 9:05" + PDF, PersianTools.GetPersianDate(Nowruz1403, PersianDateMode.Full));
            // ConcatYearMonthDay keeps the last two digits of the year and pads month and day to
            // two digits each.
            Assert.Equal(LRO + "030101" + PDF, PersianTools.GetPersianDate(Nowruz1403, PersianDateMode.ConcatYearMonthDay));
            // The third argument replaces the default slash separator; the day before the Persian
            // new year still falls in the previous year's last month.
            Assert.Equal("اسفند - 1402", PersianTools.GetPersianDate(new DateTime(2024, 3, 19), PersianDateMode.Month, "-"));
        }

        [Fact]
        public void GetPersianDateBeforeThePersianCalendarIsEmpty()
        {
            // A date before the range the Persian calendar supports gives an empty string instead
            // of throwing.
            Assert.Equal(string.Empty, PersianTools.GetPersianDate(new DateTime(600, 1, 1), PersianDateMode.Day));
        }

        [Fact]
        public void GetCurrentPersianDateIsTodayInFullMode()
        {
            // GetCurrentPersianDate is Full mode applied to the current local time.
            Assert.Equal(PersianTools.GetPersianDate(DateTime.Now, PersianDateMode.Full), PersianTools.GetCurrentPersianDate());
        }

        [Fact]
        public void GetPersianDateTimeFormatsWithThePersianCalendar()
        {
            Assert.Equal("1403/01/01 09:05", PersianTools.GetPersianDateTime(Nowruz1403, "yyyy/MM/dd HH:mm"));
        }

        [Fact]
        public void NumbersInWords()
        {
            Assert.Equal("یک هزار و دویست و پنجاه", NumberToWords.ChangeNumericToWords(1250));
            Assert.Equal("یک هزار و دویست و پنجاه", PersianTools.GetNumberInWord(1250));
            Assert.Equal("سه میلیون و هفده", NumberToWords.ToString("3000017"));
            // Fractional parts are named by their count of decimal places, so .25 and .3 end in
            // different unit words.
            Assert.Equal("دوازده ممیز بیست و پنج صدم", NumberToWords.ToString(12.25));
            Assert.Equal("دوازده ممیز سه دهم", PersianTools.GetNumberInWord(12.3));
            Assert.Equal("یک هزار و دویست و سی و چهار ممیز پنجاه و شش صدم", NumberToWords.ToString(1234.56));
            // Currency words end with a fixed suffix, and a fractional amount is joined to the
            // whole part instead of being read after the decimal word.
            Assert.Equal("یکصد و پنج و پنج دهم ریال Only", NumberToWords.ChangeCurrencyToWords("105.5"));
            Assert.Equal("یکصد و پنج ریال Only", NumberToWords.ChangeCurrencyToWords("105"));
        }

        [Fact]
        public void CurrencyInWordsReadsTheAmountWhateverTheCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // German culture writes the decimal separator as a comma; the amount must still read
            // as 105.5, so the conversion cannot depend on CurrentCulture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("یکصد و پنج و پنج دهم ریال Only", NumberToWords.ChangeCurrencyToWords(105.5));
            }
            finally
            {
                // Restoring the culture in finally keeps later tests on this thread in their own
                // culture even when the assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void NumberWithTwoDotsIsEmpty()
        {
            // A string with more than one decimal point yields empty text, not an exception.
            Assert.Equal(string.Empty, NumberToWords.ChangeNumericToWords("1.2.3"));
        }

        [Theory]
        [InlineData(1500, " 1 روز و 1 ساعت ")]
        [InlineData(125, " 2 ساعت و 5 دقیقه ")]
        [InlineData(45, " 45 دقیقه ")]
        public void GetDurationStringJoinsTheLargestUnits(int minutes, string expected)
        {
            // 1500 minutes is 1440 plus 60, read as 1 day and 1 hour; 125 is 2 hours and 5
            // minutes; each result keeps its surrounding spaces.
            Assert.Equal(expected, PersianTools.GetDurationString(minutes));
        }
    }
}
