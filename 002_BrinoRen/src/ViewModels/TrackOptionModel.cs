/*
 * Offers two commands that each open a tracking page through NavigationService with no navigation
 * data. Customer leads to the TrackViewModel page and Trip leads to the TrackByTripModel page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.ViewModels
{
    public class TrackOptionModel : ViewModelBase
    {
        public ICommand Customer => new Command(async () => await ByC());

        public ICommand Trip => new Command(async () => await ByT());

        private async Task ByC()
        {
            await NavigationService.NavigateToAsync<TrackViewModel>();
        }

        private async Task ByT()
        {
            await NavigationService.NavigateToAsync<TrackByTripModel>();
        }
    }
}
