/*
 * Holds a bound value with its list of rules. Validate runs each rule against Value and
 * republishes Errors and IsValid, which bindings watch.
 */
using System.Collections.Generic;
using System.Linq;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.Validations
{
    /// <summary>
    /// A value with its rules; Validate() keeps the messages of the rules it breaks in Errors.
    /// </summary>
    public class ValidatableObject<T> : ExtendedBindableObject
    {
        private List<string> _errors;
        private T _value;
        private bool _isValid;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public List<string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                // Setting Value does not revalidate; Validate must be called again to refresh
                // Errors and IsValid.
                RaisePropertyChanged(() => Value);
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Starts valid with no errors, so a value shown before its first Validate call is not
        /// flagged.
        /// </summary>
        public ValidatableObject()
        {
            _isValid = true;
            _errors = new List<string>();
        }

        public bool Validate()
        {
            // Failing rules add their messages in list order. With rules [not empty, max length]
            // and an empty value, only the not-empty message is kept.
            Errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage).ToList();
            IsValid = !Errors.Any();

            return IsValid;
        }
    }
}
