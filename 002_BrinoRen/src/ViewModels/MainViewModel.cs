/*
 * Checks for an app update when the main page opens and lets the user switch the app language.
 * Given a TabParameter, initialization only asks the page to switch tab. Otherwise, if a
 * connection is present, it fetches version data and, based on its status, maintenance flag and
 * version number, records flags in Settings and shows a maintenance, forced or optional update
 * prompt through the IForceUpdate dependency service. The language commands reload the app in a
 * new culture and navigate back with tab 0.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using BrinoRen.Helpers;
using BrinoRen.Models;
using BrinoRen.Models.GetVersion;
using BrinoRen.Models.Navigation;
using BrinoRen.Resx;
using BrinoRen.Services.GetServerDate;
using BrinoRen.Services.GetVersion;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;

namespace BrinoRen.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private IGetVersionService _getVersionService;
        private IGetServerDateService _getServerDateService;

        public ICommand ENLanguageCommand
        {
            get
            {
                return new Command(async () => await ChangeLanguageENAsync());
            }
        }

        public ICommand CNLanguageCommand
        {
            get
            {
                return new Command(async () => await ChangeLanguageCNAsync());
            }
        }

        public MainViewModel(IGetVersionService getVersionService, IGetServerDateService getServerDateService)
        {
            _getServerDateService = getServerDateService;
            _getVersionService = getVersionService;         
        }


        /// <summary>
        /// Both branches end with base initialization and IsBusy reset, so callers always get a
        /// completed task.
        /// </summary>
        public async override Task InitializeAsync(object navigationData)
        {
            // Stays true until the end, so the language commands do nothing while the check or a
            // prompt is pending; a failed check ends it too.
            IsBusy = true;

			try {
				// A TabParameter means navigation from within the app, so the version check is
				// skipped and only the tab index is broadcast.
				if (navigationData is TabParameter) {
					var parameters = (TabParameter)navigationData;
					var index = parameters.TabIndex;
					MessagingCenter.Send(this, MessageKeys.ChangeTab, index);
				}
				else {
					// With no connection nothing is fetched and no Settings flags are changed.
					if (DependencyService.Get<ICheckConnection>().CheckConnectivity()) {
						GetVersionItem UpdatVersion = await _getVersionService.GetVersionAsync();
						// Only a status of "0" is acted on; any other status leaves the flags and
						// prompts untouched.
						if (UpdatVersion.Status == "0") {
							if (Device.RuntimePlatform == Device.iOS ? UpdatVersion.IsUpdating : UpdatVersion.IsUpdating) {
								// The flag is stored before the maintenance prompt is awaited, so
								// other code can read it while the prompt is showing.
								Settings.IsUpdating = true;
								await DependencyService.Get<IForceUpdate>().IsUpdating(
									AppResources.UpdateMaintenance,
									AppResources.Updating,
									AppResources.UpdateBack
								);
							}
							else {
								Settings.IsUpdating = false;
								// iOS compares against VersionNumber; every other platform
								// compares against VersionNumberAndroid.
								var version = Device.RuntimePlatform == Device.iOS ? UpdatVersion.VersionNumber : UpdatVersion.VersionNumberAndroid;
								var force = Device.RuntimePlatform == Device.iOS ? UpdatVersion.ForceUpdate : UpdatVersion.ForceUpdate;
								// This is a plain string inequality, so any difference with the
								// force flag set forces the update, whichever version is higher;
								// equal strings such as "1.2" and "1.2" show no prompt.
								if (DependencyService.Get<IForceUpdate>().Version != version && force != false) {
									Settings.IsForceUpdate = true;
									await DependencyService.Get<IForceUpdate>().UpdateApp(
										AppResources.UpdateHeader,
										AppResources.UpdateForce,
										AppResources.UpdateYes,
										AppResources.UpdateNo
									);
								}
								else if (DependencyService.Get<IForceUpdate>().Version != version) {
									// Both strings are read as invariant numbers; one that is not a number
									// ends the check. For example, 1.5 against 1.2 differs by 0.3 and forces
									// the update, while 1.3 against 1.2 only offers it.
									if ((Convert.ToDouble(version, CultureInfo.InvariantCulture) - Convert.ToDouble(DependencyService.Get<IForceUpdate>().Version, CultureInfo.InvariantCulture)) > 0.2) {
										Settings.IsForceUpdate = true;
										await DependencyService.Get<IForceUpdate>().UpdateApp(
											AppResources.UpdateHeader,
											AppResources.UpdateForce,
											AppResources.UpdateYes,
											AppResources.UpdateNo
										);
									}
									else {
										Settings.IsForceUpdate = false;
										await DependencyService.Get<IForceUpdate>().UpdateAppNotForce(
											AppResources.UpdateHeader,
											AppResources.UpdateNotForce,
											AppResources.UpdateYes,
											AppResources.UpdateNo
										);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception) {
				// A check that fails (a version that is not a number, say) skips its prompts, as a
				// status other than "0" does.
			}

            // Runs even after a failed check, since the catch swallows the error.
            await base.InitializeAsync(navigationData);
                
            IsBusy = false;
        }

        private async Task ChangeLanguageENAsync()
        {
            if (IsBusy)
                return;

            // The reload is awaited before navigating, so the new page is built in the chosen
            // culture.
            await ((App)Application.Current).ReloadApp("en");

            // Tab 0 is passed as a TabParameter, which InitializeAsync treats as a tab switch
            // rather than a new version check.
            await this.NavigationService.NavigateToAsync<MainViewModel>(new TabParameter { TabIndex = 0 });
        }

        private async Task ChangeLanguageCNAsync()
        {
            if (IsBusy)
                return;

            await ((App)Application.Current).ReloadApp("zh");
            // Same reload and navigation as the English command, with the "zh" culture code.
            await this.NavigationService.NavigateToAsync<MainViewModel>(new TabParameter { TabIndex = 0 });
        }
    }
}
