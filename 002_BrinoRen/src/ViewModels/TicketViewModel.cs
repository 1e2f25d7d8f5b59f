/*
 * Holds the string a ticket view displays, taken from the navigation data that InitializeAsync
 * receives, and raises a change notification when it is set.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.ViewModels.Base;
namespace BrinoRen.ViewModels
{
    public class TicketViewModel : ViewModelBase
    {
        private string _ticketViewSource;

        public TicketViewModel()
        {
        }

        public string TicketViewSource
        {
            get => _ticketViewSource;
            set
            {
                _ticketViewSource = value;
                RaisePropertyChanged(() => TicketViewSource);
            }
        }

        // Async
        public override async Task InitializeAsync(object navigationData)
        {
            await Task.Delay(100);

            // Only string navigation data is used. Any other value, null included, leaves
            // TicketViewSource unchanged, which is null on a new instance.
            if (navigationData is string)
            {
                TicketViewSource = (string)navigationData;
            }
        }
    }
}
