/*
 * A contract that returns a channel id string.
 */
namespace BrinoRen.Helpers
{
    public interface IPushNotification
    {
        string GetChannelId();
    }
}
