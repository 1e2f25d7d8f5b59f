/*
 * Adds nothing to Button; it only gives views a distinct control type.
 */
using Xamarin.Forms;

namespace BrinoRen.Controls
{
    public class CustomButton : Button
    {
    }
}
