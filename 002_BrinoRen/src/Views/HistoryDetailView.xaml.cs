/*
 * Page code-behind that only loads its XAML, which XamlCompilation compiles ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryDetailView : ContentPage
    {
        public HistoryDetailView()
        {
            InitializeComponent();
        }
    }
}
