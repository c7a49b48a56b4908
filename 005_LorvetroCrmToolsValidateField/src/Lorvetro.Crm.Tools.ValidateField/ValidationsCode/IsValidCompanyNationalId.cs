/*
 * Workflow step that reports through its Validation output whether an input string passes an
 * 11-digit check-digit test. Execute only reads the input and writes Validate's result, so invalid
 * input never fails the step.
 */
using System;
using System.Activities;
using Microsoft.Xrm.Sdk.Workflow;
namespace Lorvetro.Crm.Tools.ValidateField
{
    public class IsValidCompanyNationalId : CodeActivity
    {

        [Input("Company National Id")]
        [RequiredArgument]
        public InArgument<string> NationalId { get; set; }
        [Output("Validation")]
        public OutArgument<bool> Validation { get; set; }
        protected override void Execute(CodeActivityContext executionContext)
        {
            string NationalIdInput = NationalId.Get(executionContext);
            bool result = Validate(NationalIdInput);

            Validation.Set(executionContext, result);
        }

        private bool Validate(string nationalId)
        {
            try
            {
                if (string.IsNullOrEmpty(nationalId) || nationalId.Length != 11)
                    return false;


                bool secondCheck = true;
                for (int i = 0; i < nationalId.Length; i++)
                {
                    bool isNumeric = int.TryParse(nationalId[i].ToString(), out int n);
                    if (!isNumeric)
                    {
                        secondCheck = false;
                        break;
                    }
                }
                if (!secondCheck) return false;

                // The tenth digit plus 2 is added to each of the first ten digits before
                // weighting. For example, "10000000005" gives C = 2 and Sum = 3*29 + 2*201 = 489,
                // and 489 % 11 = 5 matches the last digit.
                int Last = int.Parse(nationalId[10].ToString());
                int C = int.Parse(nationalId[9].ToString()) + 2;
                int[] Multipliers = { 29, 27, 23, 19, 17, 29, 27, 23, 19, 17 };
                int Sum = 0;

                for (int i = 0; i < 10; i++)
                {
                    int Digit = int.Parse(nationalId[i].ToString());
                    Sum += ((Digit + C) * Multipliers[i]);
                }
                int Remainder = Sum % 11;

                // Remainder lies in 0..10, so % 10 maps 10 to 0 to compare against a single digit.
                return Remainder % 10 == Last;
            }
            catch (Exception)
            {
                // Any exception during the check yields false instead of failing the step.
                return false;
            }
        }
    }
}
