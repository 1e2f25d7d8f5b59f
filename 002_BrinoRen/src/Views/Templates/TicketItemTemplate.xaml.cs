using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketItemTemplate : ContentView
    {
        public TicketItemTemplate()
        {
            // One history row: the purchase's reference and date from a TicketItem.
            InitializeComponent();
        }
    }
}
