using System.Text.RegularExpressions;

namespace BrinoRen.Validations
{
    public class IsMatchEmailPattern<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            // The e-mail is optional: an empty value passes, a given one must be well formed.
            var str = value as string;
            return string.IsNullOrWhiteSpace(str) || Regex.IsMatch(str.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
