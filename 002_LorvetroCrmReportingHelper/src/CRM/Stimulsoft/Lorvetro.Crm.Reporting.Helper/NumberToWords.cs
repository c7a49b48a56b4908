/*
 * Turns a number, given as a double or as a digit string, into words built entirely from Resource
 * strings, with an optional currency ending. Every public entry point leads to changeToWords,
 * which splits the text at its single dot. The whole part goes to translateWholeNumber and the
 * fraction digits go to translateCents, and the two are joined by a connective.
 * translateWholeNumber recursively splits off the leading thousand, million, billion, trillion or
 * quadrillion group and passes groups of up to three digits to hundreds, tens and ones. Exceptions
 * inside the conversion are caught, so malformed text yields an empty or partial string.
 */
using System;
using System.Globalization;

namespace Lorvetro.Crm.Reporting.Helper
{
    public class NumberToWords
    {
        /// <summary>
        /// Forwards to the non-currency double path.
        /// </summary>
        public static string ToString(double numb)
        {
            return ChangeNumericToWords(numb);
        }

        /// <summary>
        /// Forwards to the non-currency string path, so the text must already use a dot as the
        /// decimal separator.
        /// </summary>
        public static string ToString(string num)
        {
            return ChangeNumericToWords(num);
        }

        public static string ChangeNumericToWords(double numb)
        {
            // The remainder keeps the sign and fraction of numb, and subtracting it leaves the
            // integral part, which is printed below with format "0".
            double floatDigit = numb % 1; // numbers after decimal point
            double wholeDigit = numb - floatDigit; // numbers before decimal point
            // The double remainder is inexact (12.34 % 1 is slightly below 0.34). So the fraction
            // is taken again from the round-trip "R" text parsed as decimal, whose remainder is
            // exactly 0.34 and prints as "0.34".
            string strFdigit = floatDigit == 0 ? "0" : (decimal.Parse(numb.ToString("R", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture) % 1).ToString(CultureInfo.InvariantCulture);
            // Substring(2) drops the leading "0." so only the fraction digits follow the dot:
            // 12.34 becomes "12.34". With no fraction, strFdigit is "0" and the text becomes
            // "12.0", whose zero fraction changeToWords ignores.
            string strTotal = wholeDigit.ToString("0") + "." + (strFdigit.Length > 1 ? strFdigit.Substring(2) : strFdigit);
            return changeToWords(strTotal, false);
        }
        /// <summary>
        /// Currency form: the same words, with Resource.And as the connective and Resource.Currency
        /// plus "Only" appended.
        /// </summary>
        public static string ChangeCurrencyToWords(string numb)
        {
            return changeToWords(numb, true);
        }
        public static string ChangeNumericToWords(string numb)
        {
            return changeToWords(numb, false);
        }
        /// <summary>
        /// The invariant culture guarantees a dot as the decimal separator, which changeToWords
        /// splits on.
        /// </summary>
        public static string ChangeCurrencyToWords(double numb)
        {
            return changeToWords(numb.ToString(CultureInfo.InvariantCulture), true);
        }

        // Main method to translate the digit to words
        private static string changeToWords(string numb, bool isCurrency)
        {
            if (numb.StartsWith("."))
            {
                numb = "0" + numb;
            }

            if (numb.EndsWith("."))
            {
                numb = numb + "0";
            }

            string val = string.Empty;                                      //Return Value
            string wholeNo = numb;
            string andStr = "";
            string pointStr = "";
            // The currency ending is appended once, after both the whole and fraction words.
            string endStr = isCurrency ? Resource.Currency + "Only" : "";

            try
            {
                // Because a leading dot was padded above, decimalPlace > 0 holds whenever a dot
                // exists. With no dot, the whole text is treated as the integer part.
                int decimalPlace = numb.IndexOf(".");
                if (decimalPlace > 0)
                {
                    //Currency or decimal Separater can be use only once
                    if (numb.LastIndexOf(".") != decimalPlace)
                    {
                        // The catch below swallows this, so input with two dots yields an empty
                        // string.
                        throw new ArgumentException("Has two dot or more");
                    }

                    wholeNo = numb.Substring(0, decimalPlace);
                    string points = numb.Substring(decimalPlace + 1);
                    // An all-zero fraction such as "0" or "00" counts as no fraction, so 12.0
                    // reads exactly like 12.
                    if (Convert.ToDouble(points) > 0)
                    {
                        // The connective chosen here may still be discarded below if either part
                        // has no words.
                        andStr = isCurrency ? Resource.And : Resource.Point;
                        pointStr = translateCents(points).Trim();
                    }
                }

                // Use Convert.ToDouble to validate the whole part.
                Convert.ToDouble(wholeNo);

                // Zero, or a number of more than 18 digits, comes back as an empty string.
                string wholeStr = translateWholeNumber(wholeNo).Trim();

                // The connective appears only between two non-empty parts: 0.5 gives only the
                // fraction words and 7.0 only the whole words. Otherwise it gets a space on each
                // side.
                if (string.IsNullOrEmpty(wholeStr) || string.IsNullOrEmpty(pointStr))
                {
                    andStr = string.Empty;
                }
                else
                {
                    andStr = string.Format(" {0} ", andStr);
                }

                val = string.Format("{0}{1}{2}{3}", wholeStr, andStr, pointStr, endStr);
            }
            catch { }
            // If an exception was caught, val is still the empty string.
            return val;
        }

        //Convert whole number part of the digit to words
        private static string translateWholeNumber(string number)
        {
            // Builds the words for a non-negative digit string, recursing on digit groups; a
            // caught exception leaves whatever was built so far.
            string word = string.Empty;
            try
            {
                bool beginsZero = false;                                    //tests for 0XX
                bool isDone = false;                                        //test if already translated
                double dblAmt = 0;

                // Leading zeros are stripped so the digit count reflects the magnitude. A string
                // of only zeros becomes empty and is then replaced by "0".
                number = removeZero(number, true);
                if (string.IsNullOrEmpty(number))
                {
                    number = "0";
                }

                dblAmt = Convert.ToDouble(number);
                // Zero and negative values skip everything and return the empty word.
                if (dblAmt > 0)
                {                   //test for zero or digit
                    beginsZero = number.StartsWith("0");

                    int numDigits = number.Length;
                    int pos = 0;                                        //store digit grouping
                    string place = string.Empty;                               //digit grouping name:hundres,thousand,etc...
                    // The digit count picks either a direct translation (1 to 3 digits) or the
                    // name of the leading group.
                    switch (numDigits)
                    {
                        case 1:                                         //ones' range
                            word = ones(number);
                            isDone = true;
                            break;
                        case 2:                                         //tens' range
                            word = tens(number);
                            isDone = true;
                            break;
                        case 3:                                         //hundreds' range
                            word = hundreds(number);
                            isDone = true;
                            break;
                        case 4:                                         //thousands' range
                        case 5:
                        case 6:
                            // pos is the length of the leading group, 1 to 3. For 4, 5 and 6
                            // digits it is 1, 2 and 3, and the same pattern repeats every three
                            // digits up to 18.
                            pos = (numDigits % 4) + 1;
                            place = Resource.Thousand;
                            break;
                        case 7:                                         //millions' range
                        case 8:
                        case 9:
                            pos = (numDigits % 7) + 1;
                            place = Resource.Million;
                            break;
                        case 10:                                        //Billions's range
                        case 11:
                        case 12:
                            pos = (numDigits % 10) + 1;
                            place = Resource.Billion;
                            break;
                        case 13:                                        //Trillions's range
                        case 14:
                        case 15:
                            pos = (numDigits % 13) + 1;
                            place = Resource.Trillion;
                            break;
                        case 16:                                         //Quadrillion's range
                        case 17:
                        case 18:
                            pos = (numDigits % 16) + 1;
                            place = Resource.Quadrillion;
                            break;
                        // Numbers longer than 18 digits get no words.
                        default:
                            isDone = true;
                            break;
                    }

                    // The leading pos digits are translated, then the group name, then the rest,
                    // which may split again by a smaller group. Example: "12345" splits at pos 2
                    // into "12" and "345", giving tens("12"), Resource.Thousand, Resource.And,
                    // then hundreds("345").
                    if (!isDone)
                    {                      //if transalation is not done, continue...(Recursion comes in!)
                        //********************* Recursion ***********************
                        string wholeNumber = translateWholeNumber(number.Substring(0, pos));
                        string wholeNumNext = translateWholeNumber(number.Substring(pos));

                        // If the leading group produced no words, its group name is dropped as
                        // well.
                        if (string.IsNullOrEmpty(wholeNumber))
                        {
                            word = wholeNumNext;
                        }
                        else
                        {

                            // A zero remainder, as in "5000", gives no words, so no trailing
                            // connective is added and the result is the leading words plus
                            // Resource.Thousand.
                            if (!string.IsNullOrEmpty(wholeNumNext))
                            {
                                wholeNumNext = Resource.WhiteSpace + Resource.And + Resource.WhiteSpace + wholeNumNext;
                            }

                            word = wholeNumber + Resource.WhiteSpace + place + wholeNumNext;
                        }
                        //******************* Recursion ******************
                        //If zeros  precede the digit, add " And " at the start of the word
                        if (beginsZero)
                        {
                            word = Resource.And + Resource.WhiteSpace + word.Trim();
                        }
                    }
                }
            }
            catch { }
            return word.Trim();
        }

        /// <summary>
        /// Expects three characters. Exact hundreds map to one resource. Otherwise the first digit
        /// plus "00" is named and the last two digits go to tens: "305" gives
        /// Resource.ThreeHundred, Resource.And, then tens("05"), which falls through to ones("5").
        /// </summary>
        private static string hundreds(string digit)
        {
            int length = (int)Convert.ToDouble(digit);
            string word = string.Empty;
            switch (length)
            {                   //test for 100-900 range
                case 100:
                    word = Resource.OneHundred;
                    break;
                case 200:
                    word = Resource.TwoHundred;
                    break;
                case 300:
                    word = Resource.ThreeHundred;
                    break;
                case 400:
                    word = Resource.FourHundred;
                    break;
                case 500:
                    word = Resource.FiveHundred;
                    break;
                case 600:
                    word = Resource.SixHundred;
                    break;
                case 700:
                    word = Resource.SevenHundred;
                    break;
                case 800:
                    word = Resource.EightHundred;
                    break;
                case 900:
                    word = Resource.NineHundred;
                    break;
                default:
                    if (length > 0)
                    {
                        string hund = hundreds(digit.Substring(0, 1) + "00");
                        // A leading zero, as in "045", leaves the hundred part empty, so only the
                        // tens words are returned.
                        if (string.IsNullOrEmpty(hund))
                        {
                            word = tens(digit.Substring(1));
                        }
                        else
                        {
                            word = hund + Resource.WhiteSpace + Resource.And + Resource.WhiteSpace + tens(digit.Substring(1));
                        }
                    }
                    break;
            }
            return word;
        }

        //Converts the tens place of the digit to words
        private static string tens(string digit)
        {
            // Expects exactly two characters, because the default branch reads digit.Substring(1)
            // as the units digit. 10 to 19 and the exact tens have their own resources. Any other
            // positive value, such as "47", joins tens("40") and ones("7") with Resource.And.
            int digt = (int)Convert.ToDouble(digit);
            // Stays null for "00", and callers test the result with IsNullOrEmpty.
            string name = null;
            switch (digt)
            {
                case 10:
                    name = Resource.Ten;
                    break;
                case 11:
                    name = Resource.Eleven;
                    break;
                case 12:
                    name = Resource.Twelve;
                    break;
                case 13:
                    name = Resource.Thirteen;
                    break;
                case 14:
                    name = Resource.Fourteen;
                    break;
                case 15:
                    name = Resource.Fifteen;
                    break;
                case 16:
                    name = Resource.Sixteen;
                    break;
                case 17:
                    name = Resource.Seventeen;
                    break;
                case 18:
                    name = Resource.Eighteen;
                    break;
                case 19:
                    name = Resource.Nineteen;
                    break;
                case 20:
                    name = Resource.Twenty;
                    break;
                case 30:
                    name = Resource.Thirty;
                    break;
                case 40:
                    name = Resource.Fourty;
                    break;
                case 50:
                    name = Resource.Fifty;
                    break;
                case 60:
                    name = Resource.Sixty;
                    break;
                case 70:
                    name = Resource.Seventy;
                    break;
                case 80:
                    name = Resource.Eighty;
                    break;
                case 90:
                    name = Resource.Ninety;
                    break;
                default:
                    if (digt > 0)
                    {
                        string tensWord = tens(digit.Substring(0, 1) + "0");
                        // A leading zero, as in "05", makes tensWord null, so only the units word
                        // is used.
                        if (string.IsNullOrEmpty(tensWord))
                        {
                            name = ones(digit.Substring(1));
                        }
                        else
                        {
                            name = tensWord + Resource.WhiteSpace + Resource.And + Resource.WhiteSpace + ones(digit.Substring(1));
                        }
                    }
                    break;
            }
            return name;
        }

        //Converts the ones place of the digit to words
        private static string ones(string digit)
        {
            // Any value outside 1 to 9, including 0, gives an empty string.
            int digt = (int)Convert.ToDouble(digit);
            string name = string.Empty;
            switch (digt)
            {
                case 1:
                    name = Resource.One;
                    break;
                case 2:
                    name = Resource.Two;
                    break;
                case 3:
                    name = Resource.Three;
                    break;
                case 4:
                    name = Resource.Four;
                    break;
                case 5:
                    name = Resource.Five;
                    break;
                case 6:
                    name = Resource.Six;
                    break;
                case 7:
                    name = Resource.Seven;
                    break;
                case 8:
                    name = Resource.Eight;
                    break;
                case 9:
                    name = Resource.Nine;
                    break;
            }
            return name;
        }

        /// <summary>
        /// remove zero in string from left or right
        /// </summary>
        private static string removeZero(string str, bool fromLeft)
        {
            // Drops one '0' per call from the chosen end, so a string of only zeros ends up empty.
            if (fromLeft)
            {
                if (str.StartsWith("0"))
                {
                    return removeZero(str.Substring(1), fromLeft);
                }
            }
            else
            {
                if (str.EndsWith("0"))
                {
                    return removeZero(str.Substring(0, str.Length - 1), fromLeft);
                }
            }
            return str;
        }
        //Cuts the string down to the given maximum length
        private static string remove(string str, int maxlenth)
        {
            // Keeps at most maxlenth leading characters and returns shorter strings unchanged.
            if (str.Length > maxlenth)
            {
                return str.Substring(0, maxlenth);
            }

            return str;
        }

        private static string translateCents(string cents)
        {
            // Trailing zeros add no value to a fraction, so they are stripped before the places
            // are counted, and at most 18 digits are kept.
            cents = remove(removeZero(cents, false), 18);
            // translateWholeNumber strips leading zeros again, but the length used below still
            // counts them: "05" reads as five followed by Resource.Hundredth.
            string cts = translateWholeNumber(cents);
            string digits = string.Empty;

            // The place name follows the digit count from 1 to 17. An 18-digit fraction gets no
            // place word.
            switch (cents.Length)
            {
                case 1:
                    digits = Resource.Tenth;
                    break;
                case 2:
                    digits = Resource.Hundredth;
                    break;
                case 3:
                    digits = Resource.Thousandth;
                    break;
                case 4:
                    digits = Resource.TenThousandth;
                    break;
                case 5:
                    digits = Resource.HundredThousandth;
                    break;
                case 6:
                    digits = Resource.Millionth;
                    break;
                case 7:
                    digits = Resource.TenMillionth;
                    break;
                case 8:
                    digits = Resource.HundredMillionth;
                    break;
                case 9:
                    digits = Resource.Billionth;
                    break;
                case 10:
                    digits = Resource.TenBillionth;
                    break;
                case 11:
                    digits = Resource.HundredBillionth;
                    break;
                case 12:
                    digits = Resource.Trillionth;
                    break;
                case 13:
                    digits = Resource.TenTrillionth;
                    break;
                case 14:
                    digits = Resource.HundredTrillionth;
                    break;
                case 15:
                    digits = Resource.Quintillionth;
                    break;
                case 16:
                    digits = Resource.TenQuintillionth;
                    break;
                case 17:
                    digits = Resource.HundredQuintillionth;
                    break;
            }
            // The surrounding spaces are trimmed by changeToWords.
            return string.Format(" {0} {1} ", cts, digits);
        }

    }
}
