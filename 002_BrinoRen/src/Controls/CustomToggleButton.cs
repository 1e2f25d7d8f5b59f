using Xamarin.Forms;

namespace BrinoRen.Controls
{
    /// <summary>
    /// A button that switches its Checked state on each tap; Animate asks for the switch to be
    /// animated.
    /// </summary>
    public class CustomToggleButton : Button
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CustomToggleButton), false, BindingMode.TwoWay);

        public static readonly BindableProperty AnimateProperty =
            BindableProperty.Create(nameof(Animate), typeof(bool), typeof(CustomToggleButton), false);

        public CustomToggleButton()
        {
            Clicked += (sender, e) => Checked = !Checked;
        }

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }
    }
}
