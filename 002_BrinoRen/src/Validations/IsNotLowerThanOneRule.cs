/*
 * Passes non-null values that Convert.ToInt32 turns into 1 or more: 0 fails, 2 passes.
 */
namespace BrinoRen.Validations
{
    public class IsNotLowerThanOneRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value != null && System.Convert.ToInt32(value) >= 1;
        }
    }
}
