/*
 * Code-behind for a reusable view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchTemplate : ContentView
    {
        public SearchTemplate()
        {
            // Named elements from the XAML stay null until this call builds them.
            InitializeComponent();
        }
    }
}
