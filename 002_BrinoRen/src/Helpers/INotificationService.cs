/*
 * A contract for showing a notification by id and icon number, and for setting a reminder at a
 * departure time.
 */
using System;
using System.Threading.Tasks;

namespace BrinoRen.Helpers
{
    public interface INotificationService
    {
        Task GenerateNotification(string title, string msg, int notificationID, int iconUse);
        void SetReminder(DateTime departureTime, string title, string msg);
    }
}
