/*
 * Finds each page by reflection from its view model's type, shows it, and then initialises the
 * view model held in the page's BindingContext. Every page must therefore get a ViewModelBase
 * there when it is created. The two back-stack methods act only when Application.Current.MainPage
 * is a NavigationPage, and they complete at once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;
using BrinoRen.Views;

namespace BrinoRen.Services
{
    /// <summary>
    /// View-model-first navigation: the page of BrinoRen.ViewModels.XModel is BrinoRen.Views.X.
    /// The main view starts a new navigation page; every other page is pushed onto it, then its
    /// view model is initialised with the parameter.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public Task InitializeAsync()
        {
            // The main view replaces MainPage with a new NavigationPage, which discards any stack
            // already shown.
            return NavigateToAsync<MainViewModel>();
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task RemoveLastFromBackStackAsync()
        {
            var mainPage = Application.Current.MainPage as NavigationPage;
            // A count above 1 spares the current page: with [Main, A, B], the page just below the
            // top, A, is removed.
            if (mainPage != null && mainPage.Navigation.NavigationStack.Count > 1)
            {
                mainPage.Navigation.RemovePage(mainPage.Navigation.NavigationStack[mainPage.Navigation.NavigationStack.Count - 2]);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Removes every page between the main view and the current page.
        /// </summary>
        public Task RemoveBackStackAsync()
        {
            var mainPage = Application.Current.MainPage as NavigationPage;
            if (mainPage != null)
            {
                var stack = mainPage.Navigation.NavigationStack;
                // Skip(1).Take(Count - 2) keeps the first and last pages, so [Main, A, B, C]
                // removes A and B; with one page, Take gets -1 and nothing is removed. ToList
                // copies the pages first because RemovePage changes the stack being read.
                foreach (var page in stack.Skip(1).Take(stack.Count - 2).ToList())
                {
                    mainPage.Navigation.RemovePage(page);
                }
            }

            return Task.FromResult(true);
        }

        private async Task InternalNavigateToAsync(Type viewModelType, object parameter)
        {
            Page page = CreatePage(viewModelType);

            // MainView always becomes a fresh root. Any other page is pushed when a NavigationPage
            // is showing, or becomes the root otherwise.
            if (page is MainView)
            {
                Application.Current.MainPage = new NavigationPage(page);
            }
            else if (Application.Current.MainPage is NavigationPage navigationPage)
            {
                await navigationPage.PushAsync(page);
            }
            else
            {
                Application.Current.MainPage = new NavigationPage(page);
            }

            // Runs after the page is shown, so handlers the page set up when it was created
            // receive messages the view model sends here.
            await (page.BindingContext as ViewModelBase).InitializeAsync(parameter);
        }

        private Page CreatePage(Type viewModelType)
        {
            // BrinoRen.ViewModels.ContactViewModel first becomes BrinoRen.Views.ContactViewModel;
            // dropping the last five characters then gives BrinoRen.Views.ContactView. The type
            // name must end in Model.
            var viewName = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            var viewAssemblyName = viewModelType.GetTypeInfo().Assembly.FullName;
            // Qualifying the name with the view model's assembly makes Type.GetType search there,
            // so each view must sit in the same assembly as its view model.
            var pageType = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", viewName, viewAssemblyName));
            if (pageType == null)
            {
                throw new Exception($"Cannot locate page type for {viewModelType}");
            }

            return Activator.CreateInstance(pageType) as Page;
        }
    }
}
