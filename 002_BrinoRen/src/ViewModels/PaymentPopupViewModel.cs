/*
 * Holds the payment option the user picks in a popup and publishes it when they pay. OptionCommand
 * stores the id from its command parameter, raising a change notification, and PayCommand sends
 * the current id through MessagingCenter under PopupPay with this view model as sender.
 */
using System.Windows.Input;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;

namespace BrinoRen.ViewModels
{
    public class PaymentPopupViewModel : ViewModelBase
    {
        private string _paymentId;

        public PaymentPopupViewModel()
        {
            
        }

        public string PaymentId
        {
            get
            {
                return _paymentId;
            }
            set
            {
                _paymentId = value;
                RaisePropertyChanged(() => PaymentId);
            }
        }

        public ICommand PayCommand
        {
            get
            {
                return new Command(() => this.Pay());
            }
        }

        public ICommand OptionCommand
        {
            get
            {
                return new Command<string>((id) => this.SetPaymentId(id));
            }
        }

		public void Pay() {
			// Sends whatever id is stored at that moment, which is null if no option was chosen.
			MessagingCenter.Send(this, MessageKeys.PopupPay, PaymentId);
		}

        public void SetPaymentId(string id)
        {
            this.PaymentId = id;
        }
    }
}
