/*
 * Returns an empty string as the notification channel ID.
 */
using BrinoRen.Helpers;

namespace BrinoRen.Droid.Helper
{
    public class PushNotification : IPushNotification
    {
        public string GetChannelId()
        {
            return  "";
        }

 
    }
}
