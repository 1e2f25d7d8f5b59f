/*
 * Switches the tabs of this tabbed page when the main view model asks, then initializes the view
 * model of the tab that becomes current. The view model sends an integer index through
 * MessagingCenter, and the handler sets CurrentPage. That change raises OnCurrentPageChanged,
 * which awaits InitializeAsync on the selected child's binding context.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView : TabbedPage
    {
        public MainView()
        {
            InitializeComponent();
        }
        

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Indexes 0 to 3 map to the four named child pages, and any other value leaves the
            // current tab unchanged.
            MessagingCenter.Subscribe<MainViewModel, int>(this, MessageKeys.ChangeTab, (sender, arg) => {
                switch(arg)
                {
                    case 0:
                        CurrentPage = PurchaseView;
                        break;
                    case 1:
                        CurrentPage = ReprintView;
                        break;
                    case 2:
                        CurrentPage = ContactView;
                        break;
                    case 3:
                        CurrentPage = TrackOption;
                        break;
                }
            });
        }

        /// <summary>
        /// Each type check awaits initialization of the matching child page with "start", except
        /// the reprint page, which gets null.
        /// </summary>
        protected override async void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            if(CurrentPage is PurchaseView)
            {
                await (PurchaseView.BindingContext as ViewModelBase).InitializeAsync("start");
            }
            else if(CurrentPage is ReprintView)
            {
                await (ReprintView.BindingContext as ViewModelBase).InitializeAsync(null);
            }
            else if(CurrentPage is ContactView)
            {
                await (ContactView.BindingContext as ViewModelBase).InitializeAsync("start");
            }
            else if(CurrentPage is TrackOption)
            {
                await (TrackOption.BindingContext as ViewModelBase).InitializeAsync("start");
            }
        }
    }
}
