/*
 * Passes any non-null value, whatever its content, including an empty string.
 */
namespace BrinoRen.Validations
{
    public class IsNotNullObject<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value != null;
        }
    }
}
