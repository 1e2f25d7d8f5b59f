using Xamarin.Forms;

namespace BrinoRen.Controls
{
    public class CustomEntry : Entry
    {
    }
}
