/*
 * Code-behind for a purchase confirmation page that adapts the passenger count layout to device
 * and orientation and toggles two check boxes from view model messages. Each size change sets the
 * stack's orientation, and each appearance re-subscribes the page to two bool messages from
 * PurchaseConfirmViewModel.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseConfirmView : ContentPage
    {
        public PurchaseConfirmView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every size change, rotation included, so orientation is recomputed each time; a
        /// phone at width 800 and height 400 gets a horizontal row.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (width > height)
                {
                    passengerCountLayout.Orientation = StackOrientation.Horizontal;
                }
                else
                {
                    passengerCountLayout.Orientation = StackOrientation.Vertical;
                }
            }
            else
            {
                // Any idiom other than phone keeps a horizontal row in both orientations.
                passengerCountLayout.Orientation = StackOrientation.Horizontal;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The page appears again after the terms page, so the earlier subscriptions go first.
            MessagingCenter.Unsubscribe<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTNC);
            MessagingCenter.Unsubscribe<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTicket);

            // A null source accepts this message from any PurchaseConfirmViewModel; true shows the
            // box and calls Play, false only hides it.
            MessagingCenter.Subscribe<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTNC, (sender, args) =>
            {
                if (args)
                {
                    TNCCheckBox.IsVisible = true;
                    TNCCheckBox.Play();
                }
                else
                {
                    TNCCheckBox.IsVisible = false;
                }
            }, null);

            // Same rule for the ticket box, under its own message key.
            MessagingCenter.Subscribe<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTicket, (sender, args) =>
            {
                if (args)
                {
                    TicketCheckBox.IsVisible = true;
                    TicketCheckBox.Play();
                }
                else
                {
                    TicketCheckBox.IsVisible = false;
                }
            }, null);
        }
    }
}
