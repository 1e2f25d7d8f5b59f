using System.Threading.Tasks;
using BrinoRen.Services;
using BrinoRen.Services.Dialog;

namespace BrinoRen.ViewModels.Base
{
    /// <summary>
    /// Base of every view model: the busy flag the pages bind, and the dialog and navigation
    /// services taken from the locator.
    /// </summary>
    public abstract class ViewModelBase : ExtendedBindableObject
    {
        protected readonly IDialogService DialogService;
        protected readonly INavigationService NavigationService;

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public ViewModelBase()
        {
            DialogService = ViewModelLocator.Resolve<IDialogService>();
            NavigationService = ViewModelLocator.Resolve<INavigationService>();
        }

        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }
    }
}
