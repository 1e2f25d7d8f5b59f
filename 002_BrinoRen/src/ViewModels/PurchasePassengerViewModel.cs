/*
 * Collects a passenger's name, email and contact for a seat purchase, checks them, and passes them
 * on with the chosen seats to the confirmation step. InitializeAsync takes the seat list from the
 * navigation data and fills the three fields from Application.Current.Properties. Each per-field
 * validate command writes the latest value back to those properties, so a later initialization can
 * fill the fields again. The next command runs all three validations and navigates only when every
 * one passes, bundling the seats and passenger data into a DepartReturnPassengerItem. IsBusy is
 * shared by initialization and the next step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;
using BrinoRen.Validations;
using BrinoRen.Resx;
using BrinoRen.Models.Passenger;
using BrinoRen.Models.PurchaseItem;

namespace BrinoRen.ViewModels
{
    public class PurchasePassengerViewModel : ViewModelBase
    {
        ObservableCollection<DepartReturnSeatItem> _departReturnSeatItemList;
        ObservableCollection<PassengerInfo> _passengerInfo;
        ValidatableObject<string> _name;
        ValidatableObject<string> _email;
        ValidatableObject<string> _contact;
        int _emailReminderCounter;

        public PurchasePassengerViewModel()
        {
            EmailReminderCounter = 0;
            _name = new ValidatableObject<string>();
            _email = new ValidatableObject<string>();
            _contact = new ValidatableObject<string>();
            // The three ValidatableObject instances must exist before this call, because
            // AddValidations adds rules to their Validations lists.
            AddValidations();
        }

        public ObservableCollection<DepartReturnSeatItem> DepartReturnSeatItemList
        {
            get { return _departReturnSeatItemList; }
            set
            {
                _departReturnSeatItemList = value;
                RaisePropertyChanged(() => DepartReturnSeatItemList);
            }
        }

        public ObservableCollection<PassengerInfo> PassengerInfo
        {
            get { return _passengerInfo; }
            set
            {
                _passengerInfo = value;
                RaisePropertyChanged(() => PassengerInfo);
            }
        }

        public ValidatableObject<string> Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public ValidatableObject<string> Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        public ValidatableObject<string> Contact
        {
            get
            {
                return _contact;
            }
            set
            {
                _contact = value;
                RaisePropertyChanged(() => Contact);
            }
        }

        public int EmailReminderCounter
        {
            get
            {
                return _emailReminderCounter;
            }
            set
            {
                _emailReminderCounter = value;
                RaisePropertyChanged(() => EmailReminderCounter);
            }
        }

        /// <summary>
        /// Each read of these properties builds a new Command. The three validate commands are also
        /// what store the field values in application properties.
        /// </summary>
        public ICommand ValidateNameCommand => new Command(() => ValidateName());
        public ICommand ValidateEmailCommand => new Command(() => ValidateEmail());
        public ICommand ValidateContactCommand => new Command(() => ValidateContact());
        public ICommand NextCommand => new Command(async () => await ToNextPage());

        public override async Task InitializeAsync(object navigationData)
        {
            // Navigation data of any other type is ignored, which leaves the fields empty and the
            // seat list unset.
            if (navigationData is ObservableCollection<DepartReturnSeatItem>)
            {
                IsBusy = true;

                // A missing key, or a key that holds null, gives a null Value. When the passenger
                // is built, a null email becomes an empty string.
                Name.Value = Application.Current.Properties.ContainsKey("PassengerName") && Application.Current.Properties["PassengerName"] != null ? Application.Current.Properties["PassengerName"].ToString() : null;
                Email.Value = Application.Current.Properties.ContainsKey("PassengerEmail") && Application.Current.Properties["PassengerEmail"] != null ? Application.Current.Properties["PassengerEmail"].ToString() : null;
                Contact.Value = Application.Current.Properties.ContainsKey("PassengerContact") && Application.Current.Properties["PassengerContact"] != null ? Application.Current.Properties["PassengerContact"].ToString() : null;

                await Task.Delay(500);

                DepartReturnSeatItemList = (ObservableCollection<DepartReturnSeatItem>)navigationData;

                IsBusy = false;
            }
        }

        async Task ToNextPage()
        {
            // Returning early while busy stops a second tap from running validation and navigation
            // twice. IsBusy is cleared at the end whether or not validation passed.
            if (IsBusy)
                return;

            IsBusy = true;

            if (Validate())
            {
                // Email falls back to an empty string when it is null, while Name and Contact are
                // passed on as they are.
                var passengerInfo = new PassengerInfo
                {
                    Name = Name.Value,
                    Email = Email.Value ?? "",
                    Contact = Contact.Value
                };

                // ToList copies the current seat items into a plain list for the confirmation
                // page.
                var departReturnPassengerItem = new DepartReturnPassengerItem
                {
                    DepartReturnSeatItem = DepartReturnSeatItemList.ToList(),
                    PassengerInfo = passengerInfo
                };

                await NavigationService.NavigateToAsync<PurchaseConfirmViewModel>(departReturnPassengerItem);
            }

            IsBusy = false;
        }

        bool Validate()
        {
            // Each field is validated into its own variable rather than chained with &&, so all
            // three fields run their checks. With short-circuiting, an invalid name would skip the
            // email and contact checks and hide their messages.
            var isValidName = _name.Validate();
            var isValidEmail = _email.Validate();
            var isValidContact = _contact.Validate();

            return isValidName && isValidEmail && isValidContact;
        }

        bool ValidateName()
        {
            // The raw value is stored before it is checked, so even an invalid or untrimmed name
            // is kept and filled back in on the next initialization.
            Application.Current.Properties["PassengerName"] = Name.Value;
            return _name.Validate();
        }

        bool ValidateEmail()
        {
            Email.Value = Email.Value?.Trim();
            Application.Current.Properties["PassengerEmail"] = Email.Value;
            return _email.Validate();
        }

        bool ValidateContact()
        {
            Contact.Value = Contact.Value?.Trim();
            Application.Current.Properties["PassengerContact"] = Contact.Value;
            return _contact.Validate();
        }

        void AddValidations()
        {
            // Name must be non-empty and at most 50 characters (Threshold = 50). Email and contact
            // each get a single pattern rule, and those rule classes decide how null or empty
            // values are handled.
            _name.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.ValidationNameRequired });
            _name.Validations.Add(new IsNotMoreThanLength<string> { Threshold = 50, ValidationMessage = AppResources.ValidationNameNotMoreThan50 });
            _email.Validations.Add(new IsMatchEmailPattern<string> { ValidationMessage = AppResources.ValidationEmailFormat });
            _contact.Validations.Add(new IsMatchContactPattern<string> { ValidationMessage = AppResources.ValidationContactRequired });
        }
    }
}
