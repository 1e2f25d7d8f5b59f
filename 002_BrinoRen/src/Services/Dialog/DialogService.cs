/*
 * Shows alerts through Acr.UserDialogs. If starting the alert throws synchronously, the exception
 * is swallowed and a completed task is returned, so the caller's await still finishes.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;

namespace BrinoRen.Services.Dialog
{
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            try
            {
                return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
            }
            catch (Exception)
            {
                return Task.CompletedTask;
            }
        }

        public Task ShowProgressAsync()
        {
            return null;
        }
    }
}
