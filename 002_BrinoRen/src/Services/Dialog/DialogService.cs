using Acr.UserDialogs;
using System;
using System.Threading.Tasks;

namespace BrinoRen.Services.Dialog
{
    /// <summary>
    /// Wraps Acr.UserDialogs so view models can show alerts.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            try
            {
                // If the dialog call throws synchronously, this returns null, and awaiting that
                // null throws NullReferenceException.
                return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null, so callers must not await it.
        /// </summary>
        public Task ShowProgressAsync()
        {
            return null;
        }
    }
}
