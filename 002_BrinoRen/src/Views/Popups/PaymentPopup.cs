/*
 * Builds a payment popup in code: one button per method in PaymentIdItem sends its id to the view
 * model's OptionCommand, and a last button triggers PayCommand. The page reacts to the view
 * model's PopupPay message, subscribing in OnAppearing and unsubscribing in OnDisappearing, so
 * only a popup on screen responds.
 */
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using BrinoRen.Extensions;
using BrinoRen.Models.PaymentItem;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.Views.Popups
{
    /// <summary>
    /// Lists the payment methods of PaymentIdItem; paying closes the popup and hands the chosen
    /// method's id (null when none was chosen) to CallbackMethod.
    /// </summary>
    public class PaymentPopup : PopupPage
    {
        public delegate Task CallbackDelegate(string id);

        public CallbackDelegate CallbackMethod;

        public PaymentPopup()
        {
            var viewModel = ViewModelLocator.Resolve<PaymentPopupViewModel>();
            BindingContext = viewModel;

            var items = new PaymentIdItem();
            var layout = new StackLayout { Padding = 20, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center };
            layout.Children.Add(new Label { Text = Translate("PaymentTitle"), FontAttributes = FontAttributes.Bold });
            // PaymentId and PaymentMethod are paired by index, so PaymentMethod needs at least as
            // many entries as PaymentId; each button's parameter is the id as a string.
            for (int i = 0; i < items.PaymentId.Length; i++)
            {
                layout.Children.Add(new Button { Text = items.PaymentMethod[i].Trim(), Command = viewModel.OptionCommand, CommandParameter = items.PaymentId[i].ToString() });
            }
            layout.Children.Add(new Button { Text = Translate("ConfirmNext"), Command = viewModel.PayCommand });
            Content = new ScrollView { Content = layout };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<PaymentPopupViewModel, string>(this, MessageKeys.PopupPay, async (sender, id) =>
            {
                // MessagingCenter delivers to every subscriber, so without this check a PopupPay
                // from another PaymentPopupViewModel instance would close this popup too.
                if (sender != BindingContext)
                    return;
                await PopupNavigation.Instance.PopAsync(true);
                await CallbackMethod?.Invoke(id);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<PaymentPopupViewModel, string>(this, MessageKeys.PopupPay);
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
