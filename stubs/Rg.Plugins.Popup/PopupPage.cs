// Stand-in for Rg.Plugins.Popup (not served on NuGet): the page type popups derive from.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
