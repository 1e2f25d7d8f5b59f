/*
 * Code-behind for a XAML content page whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchDetailView : ContentPage
    {
        public SearchDetailView()
        {
            // Builds the elements defined in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
