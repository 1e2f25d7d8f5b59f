/*
 * Holds no data. On initialization it only sets IsBusy for about half a second, so the page
 * briefly shows as busy.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.ViewModels.Base;
namespace BrinoRen.ViewModels
{
    public class TNCViewModel : ViewModelBase
    {
        public TNCViewModel()
        {
        }

        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;

            await Task.Delay(500);

            IsBusy = false;
        }
    }
}
