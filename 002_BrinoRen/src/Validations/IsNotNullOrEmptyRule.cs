/*
 * Passes only strings with at least one non-whitespace character; null, blank and non-string
 * values fail.
 */
namespace BrinoRen.Validations
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            var str = value as string;
            return !string.IsNullOrWhiteSpace(str);
        }
    }
}
