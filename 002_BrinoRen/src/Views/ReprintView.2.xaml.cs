using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReprintView : ContentPage
    {
        /// <summary>
        /// Markup and view model wiring come from the XAML; this type adds no logic.
        /// </summary>
        public ReprintView()
        {
            // Builds the page tree from the XAML, including bindings and the busy overlay.
            InitializeComponent();
        }
    }
}
