/*
 * Workflow step that sets its Validation output to whether a 10-character string passes a mod-11
 * check-digit test. Execute hands the input to Validate, where any exception, including one from a
 * non-digit character, yields false.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xrm.Sdk.Workflow;
namespace Lorvetro.Crm.Tools.ValidateField
{
    public class IsValidNationalCode : CodeActivity
    {

        [Input("National Code")]
        [RequiredArgument]
        public InArgument<string> NationalCode { get; set; }
        [Output("Validation")]
        public OutArgument<bool> Validation { get; set; }
        protected override void Execute(CodeActivityContext executionContext)
        {
            string national_code = NationalCode.Get(executionContext);
            bool result = Validate(national_code);

            Validation.Set(executionContext, result);
        }


        private bool Validate(string nationalCode)
        {
            try
            {
                if (string.IsNullOrEmpty(nationalCode) || nationalCode.Length != 10)
                    return false;
                // Strings of one repeated digit are rejected before the arithmetic because some
                // would otherwise pass. For example, all zeros gives sum 0 and remainder 0, which
                // equals its last digit.
                List<string> illegal = new string[]
                {
                    "0000000000", "1111111111", "2222222222", "3333333333",
                    "4444444444", "5555555555", "6666666666", "7777777777",
                    "8888888888", "9999999999",
                }.ToList();
                if (illegal.Contains(nationalCode)) return false;
                char[] arrCharCode = nationalCode.ToCharArray();
                // The first nine digits are weighted from 10 down to 2. Convert.ToInt32 throws on
                // a non-digit character, and the catch turns that into false.
                int num1 = Convert.ToInt32(arrCharCode[0].ToString()) * 10;
                int num2 = Convert.ToInt32(arrCharCode[1].ToString()) * 9;
                int num3 = Convert.ToInt32(arrCharCode[2].ToString()) * 8;
                int num4 = Convert.ToInt32(arrCharCode[3].ToString()) * 7;
                int num5 = Convert.ToInt32(arrCharCode[4].ToString()) * 6;
                int num6 = Convert.ToInt32(arrCharCode[5].ToString()) * 5;
                int num7 = Convert.ToInt32(arrCharCode[6].ToString()) * 4;
                int num8 = Convert.ToInt32(arrCharCode[7].ToString()) * 3;
                int num9 = Convert.ToInt32(arrCharCode[8].ToString()) * 2;
                int controlDigit = Convert.ToInt32(arrCharCode[9].ToString());
                int sum = num1 + num2 + num3 + num4 + num5 + num6 + num7 + num8 + num9;
                int remainder = sum % 11;
                // For remainder 0 or 1 the last digit must equal the remainder; otherwise it must
                // equal 11 minus the remainder. For "0000000019" the sum is 2 and the remainder 2,
                // and 11 - 2 = 9 matches.
                return (((remainder < 2) && (controlDigit == remainder)) || ((remainder >= 2) && ((11 - remainder) == controlDigit)));
            }
            catch
            {
                return false;
            }
        }
    }
}
