using Xamarin.Forms;

namespace BrinoRen.Controls
{
    public class CustomLabel : Label
    {
    }
}
