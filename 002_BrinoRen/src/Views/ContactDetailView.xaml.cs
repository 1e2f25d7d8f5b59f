using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.Models.CompanyProfile;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;
using System.Collections.Generic;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailView : ContentPage
    {
        public ContactDetailView()
        {
            InitializeComponent();         
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<ContactDetailViewModel, Xamarin.Forms.Maps.Map>(this, MessageKeys.SetAddress, (sender, args) =>
            {
                // The message carries the map view itself, placed below the address.
                mapLayout.Children.Add(args);
            });

            MessagingCenter.Subscribe<ContactDetailViewModel, List<string>>(this, MessageKeys.SetTel, (sender, args) =>
            {
                List<Label> addressLabelList = new List<Label>();
                for (int i = 0; i < args.Count; i++)
                {
                    addressLabelList.Add(new Label()
                    {
                        Text = args[i],
                        TextColor = Color.Blue
                    });
                    var command = new TapGestureRecognizer();
                    // DialCommand resolves against the binding context the recognizer inherits
                    // from the label.
                    command.SetBinding(TapGestureRecognizer.CommandProperty, "DialCommand");
                    // CommandParameter is bound to this label's own Text, so a tap passes the
                    // shown number to DialCommand.
                    command.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = addressLabelList[i], Path = "Text" });
                    addressLabelList[i].GestureRecognizers.Add(command);

                    // Numbers follow the call icon in one horizontal row; an empty list leaves the
                    // icon alone.
                    telLayout.Children.Add(addressLabelList[i]);
                }
            });

            MessagingCenter.Subscribe<ContactDetailViewModel, List<string>>(this, MessageKeys.SetFax, (sender, args) =>
            {
                foreach (string n in args)
                {
                    faxLayout.Children.Add(new Label()
                    {
                        Text = n
                    });
                }
            });
        }
    }
}
