/*
 * View-model-first navigation: start the app, open the page for a view model with or without a
 * parameter, and trim the back stack.
 */
using System.Threading.Tasks;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.Services
{
    public interface INavigationService
    {
        Task InitializeAsync();

        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;

        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;

        Task RemoveLastFromBackStackAsync();

        Task RemoveBackStackAsync();
    }
}
