/*
 * Collects a departure point, an arrival point and a date for a trip search, then hands them to
 * TrackByTripListViewModel. InitializeAsync sets today, yesterday and tomorrow and calls Refresh.
 * Refresh loads all locations and then the allowed source-to-destination pairs, and fills
 * BaseLocation and BaseSourceDestination only when both calls succeed. When the departure changes,
 * ChangeLocationTwo rebuilds the arrival choices from those pairs. ToNextPage checks the app's
 * update flags, connectivity, both selections and the date range before it navigates with a
 * one-entry collection. Failures lead to ExtractError, a warning dialog or the IsLostConnection
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using BrinoRen.Helpers;
using BrinoRen.Models.GetLocationList;
using BrinoRen.Models.GetLocationSourceDestination;
using BrinoRen.Models.TrackByTrip;
using BrinoRen.Resx;
using BrinoRen.Services.GetLocationList;
using BrinoRen.Services.GetLocationSourceDestination;
using BrinoRen.Validations;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.ViewModels
{
    public class TrackByTripModel : ViewModelBase
    {
        private IGetLocationListService _getLocationService;
        private IGetLocationSourceDestinationService _getLocationSourceDestinationService;
        private ObservableCollection<Location> _baseLocation;
        private ObservableCollection<LocationSourceDestination> _baseSourceDestination;
        private ObservableCollection<Location> _locationList2;
        private string _errMsg;
        private bool _isLostConnection;
        private LocationList _locationList;
        /// <summary>
        /// Departure and arrival selections. Both get a not-null rule in AddValidation.
        /// </summary>
        private ValidatableObject<Location> _locationSelected1;
        private ValidatableObject<Location> _locationSelected2;
        private LocationSourceDestinationList _locationSourceDestinationList;
        private DateTime _todayDate;
        private DateTime _dateSelected1;
        private DateTime _YesterdayDate;
        private DateTime _TomorrowDate;
        /// <summary>
        /// Selected date as a year-month-day string, written by ToNextPage just before it is copied
        /// into the trip criteria.
        /// </summary>
        private string DepartureDate;

        public TrackByTripModel(IGetLocationListService getLocationService, IGetLocationSourceDestinationService getLocationSourceDestinationService)
        {
            _getLocationService = getLocationService;
            _getLocationSourceDestinationService = getLocationSourceDestinationService;

            _locationSelected1 = new ValidatableObject<Location>();
            _locationSelected2 = new ValidatableObject<Location>();
            AddValidation();
        }

        /// <summary>
        /// Today's date at midnight, also the starting value of DateSelected1.
        /// </summary>
        public DateTime TodayDate
        {
            get => _todayDate;
            set
            {
                _todayDate = value;
                RaisePropertyChanged(() => TodayDate);
            }
        }
        /// <summary>
        /// Lower bound of the dates ToNextPage accepts.
        /// </summary>
        public DateTime YesterdayDate
        {
            get => _YesterdayDate;
            set
            {
                _YesterdayDate = value;
                RaisePropertyChanged(() => YesterdayDate);
            }
        }
        /// <summary>
        /// Upper bound of the dates ToNextPage accepts.
        /// </summary>
        public DateTime TomorrowDate
        {
            get => _TomorrowDate;
            set
            {
                _TomorrowDate = value;
                RaisePropertyChanged(() => TomorrowDate);
            }
        }
        /// <summary>
        /// Arrival choices shown for the current departure, replaced by ChangeLocationTwo on each
        /// departure change.
        /// </summary>
        public ObservableCollection<Location> LocationList2
        {
            get => _locationList2;
            set
            {
                _locationList2 = value;
                RaisePropertyChanged(() => LocationList2);
            }
        }

        /// <summary>
        /// Raw service reply, including Status and Message, which Refresh checks before converting
        /// its Locations.
        /// </summary>
        public LocationList LocationList
        {
            get => _locationList;
            set
            {
                _locationList = value;
                RaisePropertyChanged(() => LocationList);
            }
        }

        public LocationSourceDestinationList LocationSourceDestinationList
        {
            get => _locationSourceDestinationList;
            set
            {
                _locationSourceDestinationList = value;
                RaisePropertyChanged(() => LocationSourceDestinationList);
            }
        }

        public ObservableCollection<Location> BaseLocation
        {
            get => _baseLocation;
            set
            {
                _baseLocation = value;
                RaisePropertyChanged(() => BaseLocation);
            }
        }
        /// <summary>
        /// All allowed source-to-destination pairs. ChangeLocationTwo filters these pairs.
        /// </summary>
        public ObservableCollection<LocationSourceDestination> BaseSourceDestination
        {
            get => _baseSourceDestination;
            set
            {
                _baseSourceDestination = value;
                RaisePropertyChanged(() => BaseSourceDestination);
            }
        }

        public bool IsLostConnection
        {
            get => _isLostConnection;
            set
            {
                _isLostConnection = value;
                RaisePropertyChanged(() => IsLostConnection);
            }
        }

        public string ErrMsg
        {
            get => _errMsg;
            set
            {
                _errMsg = value;
                RaisePropertyChanged(() => ErrMsg);
            }
        }

        /// <summary>
        /// The Value stays null until the user picks a departure. ToNextPage and ChangeLocationTwo
        /// both check for that.
        /// </summary>
        public ValidatableObject<Location> LocationSelected1
        {
            get => _locationSelected1;
            set
            {
                _locationSelected1 = value;
                RaisePropertyChanged(() => LocationSelected1);
            }
        }

        public ValidatableObject<Location> LocationSelected2
        {
            get => _locationSelected2;
            set
            {
                _locationSelected2 = value;
                RaisePropertyChanged(() => LocationSelected2);
            }
        }

        public DateTime DateSelected1
        {
            get => _dateSelected1;
            set
            {
                _dateSelected1 = value;
                RaisePropertyChanged(() => DateSelected1);
            }
        }

        public ICommand TrackCommand => new Command(async () => await ToNextPage());

        public ICommand RefreshCommand => new Command(async () => await Refresh());

        /// <summary>
        /// Bound to the departure picker's change, so the arrival list follows the chosen
        /// departure.
        /// </summary>
        public ICommand LocationDepartChangeCommand => new Command(ChangeLocationTwo);

        public override async Task InitializeAsync(object navigationData)
        {
            TodayDate = DateTime.Today;
            // Both bounds start from midnight of the current day, like TodayDate, so they sit
            // exactly one day on either side of it.
            YesterdayDate = DateTime.Now.Date.AddDays(-1);
            TomorrowDate = DateTime.Now.Date.AddDays(+1);
            // Task.FromResult has already completed, so this line simply sets DateSelected1 to
            // today.
            DateSelected1 = await System.Threading.Tasks.Task.FromResult(TodayDate);
            await Refresh();
        }

        private async Task Refresh()
        {
            IsBusy = true;
            // Cleared at the start so that a successful retry removes the disconnected state left
            // by an earlier failure.
            IsLostConnection = false;

            if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
            {
                LocationList = await _getLocationService.GetLocationListAsync();
                if (LocationList.Status == "0")
                {
                    // The pair list is requested only after the location list succeeds, so one
                    // failure stops both loads.
                    LocationSourceDestinationList = await _getLocationSourceDestinationService.GetLocationSourceDestinationListAsync();
                    if (LocationSourceDestinationList.Status == "0")
                    {
                        // Both collections are filled only when both replies report "0". After a
                        // failure they keep their earlier values, or stay null on the first load.
                        BaseLocation = await LocationConvertToCollectionAsync(LocationList);
                        BaseSourceDestination = await SourceDestinationConvertToCollectionAsync(LocationSourceDestinationList.SourceDestinationInfo);
                    }
                    else
                    {
                        // The flag is set before ExtractError, so even a status that ExtractError
                        // does not handle leaves the page marked as disconnected.
                        IsLostConnection = true;
                        await ExtractError(LocationSourceDestinationList.Status, LocationSourceDestinationList.Message);
                    }
                }
                else
                {
                    IsLostConnection = true;
                    await ExtractError(LocationList.Status, LocationList.Message);
                }
            }
            else
            {
                // When offline there is no dialog here; only the flag is raised.
                IsLostConnection = true;
            }

            IsBusy = false;
        }

        private async Task ExtractError(string errorCode, string errorMsg)
        {
            // Codes "1", "2", "3" and "5" each show a fixed resource text. Any other code shows
            // nothing.
            switch (errorCode)
            {
                case "1": //Unknown error 
                    await DialogService.ShowAlertAsync(AppResources.ErrorUnknown, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "2": //Client authorized
                    await DialogService.ShowAlertAsync(AppResources.ErrorAuthorized, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "3": //Data not found
                    await DialogService.ShowAlertAsync(AppResources.ErrorDataNotFound, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "5": //Request limit exceeded
                    await DialogService.ShowAlertAsync(AppResources.ErrorRequestExceed, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                // A null code only raises the flag, with no dialog.
                case null: //No error code
                    IsLostConnection = true;
                    break;
            }
        }

        private async Task ToNextPage()
        {
            // Refuses a second tap while a check or navigation is still in progress.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            var tempTrackByTrip = new ObservableCollection<TrackByTripInfo>();

            // Navigation happens only when neither update flag is set. When both are set, the
            // force-update prompt below wins over the maintenance notice.
            if (!Settings.IsUpdating && !Settings.IsForceUpdate)
            {
                if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
                {
                    // Both the departure and the arrival must be chosen. Otherwise the
                    // empty-location warning is shown.
                    if (LocationSelected1.Value != null && LocationSelected2.Value != null)
                    {
                        // The invariant culture keeps the digits and dashes the same on every
                        // device locale, which matters because the string goes into the service
                        // query.
                        DepartureDate = DateSelected1.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        // For date-only values this accepts exactly three days. If today is day N,
                        // days N-1, N and N+1 pass, and day N+2 shows the criteria warning.
                        if (DateSelected1 >= YesterdayDate && DateSelected1 <= TomorrowDate)
                        {
                            // New Location objects carry only the code and name of each selection.
                            // The one-entry collection matches TrackByTripListViewModel, which
                            // reads index 0.
                            tempTrackByTrip.Add(new TrackByTripInfo
                            {
                                Depart = new Location { LocationCode = LocationSelected1.Value.LocationCode, LocationName = LocationSelected1.Value.LocationName },
                                Return = new Location { LocationCode = LocationSelected2.Value.LocationCode, LocationName = LocationSelected2.Value.LocationName },
                                DepartDate = DepartureDate
                            });

                            // The collection becomes the navigationData that
                            // TrackByTripListViewModel.InitializeAsync checks by type.
                            await NavigationService.NavigateToAsync<TrackByTripListViewModel>(tempTrackByTrip);
                        }
                        else 
                        {
                            //Incorrect Selected Depart Date To Trip
                            await DialogService.ShowAlertAsync(AppResources.WarningErrorCriteria, AppResources.WarningHeader, AppResources.WarningOk);
                        }
                    }
                    else
                    {
                        //There is no location
                        await DialogService.ShowAlertAsync(AppResources.WarningEmptyLocation, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }
                else
                {
                    IsLostConnection = true;
                }
            }
            else if (Settings.IsForceUpdate)
            {
                // Reached only when IsForceUpdate is set. The user is asked to update instead of
                // searching.
                await DependencyService.Get<IForceUpdate>().UpdateApp(AppResources.UpdateHeader,
                AppResources.UpdateForce, AppResources.UpdateYes, AppResources.UpdateNo);
            }
            else
            {
                // Reached when IsUpdating is set without IsForceUpdate. A maintenance notice is
                // shown instead.
                await DependencyService.Get<IForceUpdate>().IsUpdating(AppResources.UpdateMaintenance,
                AppResources.Updating, AppResources.UpdateBack);
            }

            // Cleared on every branch, including the update and warning paths, so the page is
            // usable again afterwards.
            IsBusy = false;
        }

        private async System.Threading.Tasks.Task<ObservableCollection<Location>> LocationConvertToCollectionAsync(LocationList o)
        {
            // A null reply gives an empty collection.
            if (o != null)
            {
                // Status "0" copies the reply's Locations into a new observable collection.
                if (o.Status == "0")
                {
                    return await System.Threading.Tasks.Task.FromResult(new ObservableCollection<Location>(o.Locations));
                }
                else
                {
                    // Any other status gives a one-item list whose entry has an empty code and the
                    // name "Error Occur.", so a picker shows text instead of being blank.
                    var list = new ObservableCollection<Location>();

                    list.Add(new Location()
                    {
                        LocationCode = "",
                        LocationName = "Error Occur."
                    });
                    return list;
                }

            }
            return new ObservableCollection<Location>();
        }

        private async System.Threading.Tasks.Task<ObservableCollection<LocationSourceDestination>> SourceDestinationConvertToCollectionAsync(List<LocationSourceDestination> o)
        {
            // Wraps the pair list in an observable collection so that bindings can follow it.
            return await System.Threading.Tasks.Task.FromResult(new ObservableCollection<LocationSourceDestination>(o));
        }

        private void AddValidation()
        {
            // Must run after both ValidatableObject instances are created in the constructor,
            // because the rules are added to those instances.
            _locationSelected1.Validations.Add(new IsNotNullObject<Location> { ValidationMessage = AppResources.ValidationLocationFromRequired });
            _locationSelected2.Validations.Add(new IsNotNullObject<Location> { ValidationMessage = AppResources.ValidationLocationToRequired });
        }

        private void ChangeLocationTwo()
        {
            // A new collection is assigned first, so the picker drops the old arrivals even when
            // no departure is selected and the list stays empty.
            LocationList2 = new ObservableCollection<Location>();

            if (LocationSelected1.Value != null)
            {
                foreach (LocationSourceDestination temp in BaseSourceDestination)
                {
                    // Keeps the pairs whose source matches the chosen departure code. For example,
                    // with pairs A to B, A to C and B to A, choosing A gives the arrivals B and C.
                    if (temp.SourceCode == LocationSelected1.Value.LocationCode)
                    {
                        LocationList2.Add(new Location()
                        {
                            LocationCode = temp.DestinationCode,
                            LocationName = temp.DestinationName,
                        });
                    }
                }
            }
        }
    }
}
