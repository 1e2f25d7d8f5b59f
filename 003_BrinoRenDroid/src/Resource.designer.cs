// Hand-written in the form of the generated Android resource ids (Resources/drawable).
namespace BrinoRen.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int Icon = 0x7f020000;
            public const int notification_evdaren_notification = 0x7f020001;
            public const int notification_icon = 0x7f020002;
        }
    }
}
