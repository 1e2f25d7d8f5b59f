/*
 * Defines a Xamarin.Forms content page whose XAML layout is compiled ahead of time.
 */
namespace BrinoRen.Views {
[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class PurchasePassengerView : global::Xamarin.Forms.ContentPage {
/// <summary>
/// InitializeComponent builds the XAML-defined layout each time the page is constructed.
/// </summary>
public PurchasePassengerView() { InitializeComponent(); }
}
}
