/*
 * Accepts only digits after trimming. Null, blank and non-string values fail, as does anything
 * with inner spaces, plus signs or dashes.
 */
using System.Text.RegularExpressions;

namespace BrinoRen.Validations
{
    public class IsMatchContactPattern<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            var str = value as string;
            return !string.IsNullOrWhiteSpace(str) && Regex.IsMatch(str.Trim(), @"^[0-9]+$");
        }
    }
}
