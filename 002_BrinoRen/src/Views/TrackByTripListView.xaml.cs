/*
 * Code-behind for a XAML page; its constructor only loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackByTripListView : ContentPage
    {
        public TrackByTripListView()
        {
            InitializeComponent();
        }
    }
}
