/*
 * A Xamarin.Forms content page whose XAML layout is compiled ahead of time instead of being parsed
 * at runtime.
 */
namespace BrinoRen.Views {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TNCView : global::Xamarin.Forms.ContentPage {
        public TNCView() {
            // Builds the controls declared in XAML, so this call must run before any code touches
            // them.
            this.InitializeComponent();
        }
    }
}
