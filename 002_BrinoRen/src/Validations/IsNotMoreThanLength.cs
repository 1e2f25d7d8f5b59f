/*
 * Passes when a string has at most Threshold characters; null and non-string values always pass.
 */
namespace BrinoRen.Validations
{
    public class IsNotMoreThanLength<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }
        public int Threshold { get; set; }

        public bool Check(T value)
        {
            var str = value as string;
            return str == null || str.Length <= Threshold;
        }
    }
}
