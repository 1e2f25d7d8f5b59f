/*
 * Shows an alert with a message, title and button label, or a progress indicator.
 */
using System;
using System.Threading.Tasks;

namespace BrinoRen.Services.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
        Task ShowProgressAsync();
    }
}
