/*
 * Fills the contact detail page's map, phone and fax sections from messages sent by
 * ContactDetailViewModel. When the page appears, it subscribes to three message keys: a map
 * message places the received map in mapLayout, a phone list becomes tappable blue labels in
 * telLayout, and a fax list becomes plain labels in faxLayout.
 */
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
                mapLayout.Children.Add(args);
            });

            MessagingCenter.Subscribe<ContactDetailViewModel, List<string>>(this, MessageKeys.SetTel, (sender, args) =>
            {
                List<Label> telLabelList = new List<Label>();
                // Labels are appended without clearing telLayout, so each message adds to whatever
                // earlier messages placed there.
                for (int i = 0; i < args.Count; i++)
                {
                    telLabelList.Add(new Label()
                    {
                        Text = args[i],
                        TextColor = Color.Blue
                    });
                    var dialTap = new TapGestureRecognizer();
                    // The command binding has no Source, so it resolves DialCommand against the
                    // binding context the label inherits from the page.
                    dialTap.SetBinding(TapGestureRecognizer.CommandProperty, "DialCommand");
                    // The command parameter is bound to this label's own Text, so a tap passes the
                    // displayed number to DialCommand.
                    dialTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = telLabelList[i], Path = "Text" });
                    telLabelList[i].GestureRecognizers.Add(dialTap);

                    telLayout.Children.Add(telLabelList[i]);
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
