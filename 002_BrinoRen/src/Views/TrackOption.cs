/*
 * A Xamarin.Forms page whose layout comes from compiled XAML.
 */
namespace BrinoRen.Views
{
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class TrackOption : global::Xamarin.Forms.ContentPage
	{
		
		public TrackOption()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
