/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time and loaded when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Extensions;
using BrinoRen.ViewModels.Base;
using BrinoRen.Views.Templates;
using BrinoRen.Controls;


namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactView : ContentPage
    {
        public ContactView()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
