/*
 * A picker with the same set of extra bindable settings as the date picker: an image name, its
 * side, its height and width, and a border flag. The class holds them only as bindable values with
 * defaults, so bindings and styles can set them like any built-in property.
 */
using Xamarin.Forms;

namespace BrinoRen.Controls
{
    /// <summary>
    /// A picker with an optional image (e.g. a drop-down arrow) beside its text and an optional
    /// border.
    /// </summary>
    public class CustomPicker : Picker
    {
        /// <summary>
        /// The image is referenced by a string name, stored unchanged.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPicker), string.Empty);

        /// <summary>
        /// Right unless set; ImageAlignment offers only Left and Right.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(nameof(ImageAlignment), typeof(ImageAlignment), typeof(CustomPicker), ImageAlignment.Right);

        /// <summary>
        /// Both dimensions default to 40 and accept any int, including zero or negative values,
        /// without a check.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty =
            BindableProperty.Create(nameof(ImageHeight), typeof(int), typeof(CustomPicker), 40);

        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(int), typeof(CustomPicker), 40);

        /// <summary>
        /// Off by default.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(CustomPicker), false);

        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public ImageAlignment ImageAlignment
        {
            get => (ImageAlignment)GetValue(ImageAlignmentProperty);
            set => SetValue(ImageAlignmentProperty, value);
        }

        public int ImageHeight
        {
            get => (int)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public int ImageWidth
        {
            get => (int)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }
    }
}
