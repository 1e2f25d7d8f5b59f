using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchaseSummaryView : ContentPage
	{
		public PurchaseSummaryView ()
		{
			// Builds the compiled XAML tree; named elements don't exist before this.
			InitializeComponent ();
		}
	}
}
