using Xamarin.Forms;

namespace BrinoRen.Controls
{
    /// <summary>
    /// A card: a frame with rounded corners and a shadow around its content.
    /// </summary>
    public class CardView : Frame
    {
        public CardView()
        {
            Padding = 0;
            CornerRadius = 4;
            HasShadow = true;
        }
    }
}
