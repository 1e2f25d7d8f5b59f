/*
 * Page that builds the infant list's item template in code after loading its XAML. Each time it
 * appears, it listens for the purchase view model's infant message and scrolls the page so that
 * list starts at the top.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseView : ContentPage
    {
        public PurchaseView()
        {
            InitializeComponent();
            // This has to follow InitializeComponent, because InfantListView is only created
            // there.
            InfantListView.ItemTemplate = CreateInfantItemTemplate();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This handler only gets messages that a PurchaseViewModel sends with a Boolean
            // argument. A false argument leaves the scroll position as it is.
            MessagingCenter.Subscribe<PurchaseViewModel, Boolean>(this, MessageKeys.InfantSet,
                async (sender, args) =>
                {
                    if (args)
                    {
                        await Task.Delay(50);
                        await PurchaseScrollView.ScrollToAsync(InfantListView, ScrollToPosition.Start, true);
                    }
                    return;
                });
        }
    }
}
