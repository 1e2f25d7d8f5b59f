/*
 * Code-behind for a page whose content comes entirely from XAML.
 */
using Xamarin.Forms;

namespace BrinoRen
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
