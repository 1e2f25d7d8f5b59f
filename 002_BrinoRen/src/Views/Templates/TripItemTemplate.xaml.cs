/*
 * A ContentView whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripItemTemplate : ContentView
    {
        public TripItemTemplate()
        {
            // Loads the XAML-declared children; skipping it leaves the view empty.
            InitializeComponent();
        }
    }
}
