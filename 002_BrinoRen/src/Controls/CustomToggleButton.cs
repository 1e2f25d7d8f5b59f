using Xamarin.Forms;

namespace BrinoRen.Controls
{
    /// <summary>
    /// A button whose Animate asks for its switch to be animated.
    /// </summary>
    public class CustomToggleButton : Button
    {
        public static readonly BindableProperty AnimateProperty =
            BindableProperty.Create(nameof(Animate), typeof(bool), typeof(CustomToggleButton), false);

        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }
    }
}
