using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseTripView : ContentPage
    {
        public PurchaseTripView()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
