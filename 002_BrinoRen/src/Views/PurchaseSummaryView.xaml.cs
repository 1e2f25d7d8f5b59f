/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseSummaryView : ContentPage
    {
		public PurchaseSummaryView()
		{
			// Builds the XAML-declared content, so named elements stay null until this runs.
			InitializeComponent();
		}
    }
}
