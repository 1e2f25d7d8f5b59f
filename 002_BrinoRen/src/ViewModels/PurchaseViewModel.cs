/*
 * Drives a trip-purchase form: it loads origins, route pairs and an infant multiplier from two
 * injected services, then lets the user pick one-way or two-way legs, passenger counts and infant
 * birth dates. Refresh fills BaseLocation and BaseSourceDestination, and the location-change
 * commands filter BaseSourceDestination into the destination pickers for the chosen origin.
 * Setting AdultCount always rebuilds InfantList from InfantMultiplier, so the multiplier must be
 * loaded before the count is set for the infant choices to be right. NextCommand runs Validate,
 * checks the dates against a fixed cutoff, and hands one or two DepartReturnItem legs to
 * PurchaseTripViewModel. IsBusy guards the long-running steps.
 */
using System;
using System.Windows.Input;
using BrinoRen.ViewModels.Base;
using BrinoRen.Services.OpenUrl;
using BrinoRen.Services.GetLocationList;
using BrinoRen.Services.GetLocationSourceDestination;
using BrinoRen.Models.GetLocationList;
using BrinoRen.Models.GetLocationSourceDestination;
using BrinoRen.Models.PurchaseItem;
using BrinoRen.Models.InfantItem;
using BrinoRen.Validations;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrinoRen.Helpers;
using Xamarin.Forms;
using BrinoRen.Views;
using BrinoRen.Resx;
using Autofac;
namespace BrinoRen.ViewModels
{
    public class PurchaseViewModel: ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Injected in the constructor. The location service supplies the origin list and the
        /// infant multiplier. The source-destination service supplies the route pairs that
        /// ChangeLocationTwo and ChangeLocationFour filter.
        /// </summary>
        private IGetLocationListService _getLocationService;
        private IGetLocationSourceDestinationService _getLocationSourceDestinationService;
        private IOpenUrlService _openUrlService;

        private LocationList _locationList;
        private LocationSourceDestinationList _locationSourceDestinationList;
        /// <summary>
        /// Filled once per successful Refresh. _baseLocation is what the origin pickers show, and
        /// _baseSourceDestination is the full route table searched on each origin change.
        /// </summary>
        private ObservableCollection<Location> _baseLocation;
        private ObservableCollection<LocationSourceDestination> _baseSourceDestination;
        /// <summary>
        /// Destination choices for origin 1 and origin 3. Each is replaced with a new collection on
        /// every origin change, never edited in place.
        /// </summary>
        private ObservableCollection<Location> _locationList2;
        private ObservableCollection<Location> _locationList4;
        private ObservableCollection<int> _adultList;
        private ObservableCollection<int> _childList;
        private ObservableCollection<int> _infantList;
        /// <summary>
        /// One Infant per selected infant, with a label and a birth date. InitializeInfantList
        /// rebuilds it from scratch, so earlier birth-date entries are lost whenever the infant
        /// count changes.
        /// </summary>
        private ObservableCollection<Infant> _infantDobList;
        private DateTime _dateSelected1;
        private DateTime _dateSelected2;
        /// <summary>
        /// ToNextPage pairs these as 1→2 for the outbound leg and 3→4 for the return leg; 3 and 4
        /// are read only when IsTwoWay is true.
        /// </summary>
        private ValidatableObject<Location> _locationSelected1;
        private ValidatableObject<Location> _locationSelected2;
        private ValidatableObject<Location> _locationSelected3;
        private ValidatableObject<Location> _locationSelected4;
        private int _adultCount;
        private int _childCount;
        private int _infantCount;
        /// <summary>
        /// Holds adults plus children and carries the at-least-one rule. It is only refreshed by
        /// CountChangeCommand, so Validate sees the total from the last time that command ran.
        /// </summary>
        private ValidatableObject<int> _totalCount;
        private bool _isValid;
        private bool _isValidInfant;
        private bool _isTwoWay;

        private DateTime _todayDate;
        private DateTime _minimumDate;
        private DateTime _maximumDate;

        private Color _mainColor;
        private Color _oneWayTabColor;
        private Color _twoWayTabColor;

        /// <summary>
        /// Infants allowed per adult, taken from the location response. OnAdultCountChange uses it
        /// to size InfantList.
        /// </summary>
        private int _infantMultiplier;

        private string _errMsg;

        private bool _isLostConnection;
        #endregion

        #region Constructor
        /// <summary>
        /// The ValidatableObject wrappers are created here, before AddValidation attaches rules to
        /// them. Setting them later through the properties would replace the objects and drop those
        /// rules.
        /// </summary>
        public PurchaseViewModel(
            IGetLocationListService getLocationService,
            IGetLocationSourceDestinationService getLocationSourceDestinationService,
            IOpenUrlService openUrlService)
        {
            _getLocationService = getLocationService;
            _getLocationSourceDestinationService = getLocationSourceDestinationService;
            _openUrlService = openUrlService;

            _locationSelected1 = new ValidatableObject<Location>();
            _locationSelected2 = new ValidatableObject<Location>();
            _locationSelected3 = new ValidatableObject<Location>();
            _locationSelected4 = new ValidatableObject<Location>();
            _totalCount = new ValidatableObject<int>();

            //Additional
            MainColor = Color.FromHex("#84FFFF");
            // Both lists hold 0 through 9, so a picker bound to them offers at most nine adults or
            // nine children.
            AdultList = InitializeCountList();
            ChildList = InitializeCountList();
            // This runs OnAdultCountChange while InfantMultiplier is still 0, so InfantList starts
            // as the single choice {0}.
            AdultCount = 0;
            // Must follow the field construction above, because it adds rules to those exact
            // instances.
            AddValidation();
            
        }

        #endregion

        #region Property
        public LocationList LocationList
        {
            get
            {
                return _locationList;
            }
            set
            {
                _locationList = value;
                RaisePropertyChanged(() => LocationList);
            }
        }
        public LocationSourceDestinationList LocationSourceDestinationList
        {
            get
            {
                return _locationSourceDestinationList;
            }
            set
            {
                _locationSourceDestinationList = value;
                RaisePropertyChanged(() => LocationSourceDestinationList);
            }
        }
        public ObservableCollection<Location> BaseLocation
        {
            get
            {
                return _baseLocation;
            }
            set
            {
                _baseLocation = value;
                RaisePropertyChanged(() => BaseLocation);
            }
        }
        public ObservableCollection<LocationSourceDestination> BaseSourceDestination
        {
            get
            {
                return _baseSourceDestination;
            }
            set
            {
                _baseSourceDestination = value;
                RaisePropertyChanged(() => BaseSourceDestination);
            }
        }
        public ObservableCollection<Location> LocationList2
        {
            get
            {
                return _locationList2;
            }
            set
            {
                _locationList2 = value;
                RaisePropertyChanged(() => LocationList2);
            }
        }
        public ObservableCollection<Location> LocationList4
        {
            get
            {
                return _locationList4;
            }
            set
            {
                _locationList4 = value;
                RaisePropertyChanged(() => LocationList4);
            }
        }
        public ObservableCollection<int> AdultList
        {
            get
            {
                return _adultList;
            }
            set
            {
                _adultList = value;
                RaisePropertyChanged(() => AdultList);
            }
        }
        public ObservableCollection<int> ChildList
        {
            get
            {
                return _childList;
            }
            set
            {
                _childList = value;
                RaisePropertyChanged(() => ChildList);
            }
        }
        public ObservableCollection<int> InfantList
        {
            get
            {
                return _infantList;
            }
            set
            {
                _infantList = value;
                RaisePropertyChanged(() => InfantList);
            }
        }
        public ObservableCollection<Infant> InfantDobList
        {
            get
            {
                return _infantDobList;
            }
            set
            {
                _infantDobList = value;
                RaisePropertyChanged(() => InfantDobList);
            }
        }

        public DateTime DateSelected1
        {
            get
            {
                return _dateSelected1;
            }
            set
            {
                _dateSelected1 = value;
                RaisePropertyChanged(() => DateSelected1);
            }
        }
        public DateTime DateSelected2
        {
            get
            {
                return _dateSelected2;
            }
            set
            {
                _dateSelected2 = value;
                RaisePropertyChanged(() => DateSelected2);
            }
        }
        public ValidatableObject<Location> LocationSelected1
        {
            get
            {
                return _locationSelected1;
            }
            set
            {
                _locationSelected1 = value;
                RaisePropertyChanged(() => LocationSelected1);
            }
        }
        public ValidatableObject<Location> LocationSelected2
        {
            get
            {
                return _locationSelected2;
            }
            set
            {
                _locationSelected2 = value;
                RaisePropertyChanged(() => LocationSelected2);
            }
        }
        public ValidatableObject<Location> LocationSelected3
        {
            get
            {
                return _locationSelected3;
            }
            set
            {
                _locationSelected3 = value;
                RaisePropertyChanged(() => LocationSelected3);
            }
        }
        public ValidatableObject<Location> LocationSelected4
        {
            get
            {
                return _locationSelected4;
            }
            set
            {
                _locationSelected4 = value;
                RaisePropertyChanged(() => LocationSelected4);
            }
        }

        public int AdultCount
        {
            get
            {
                return _adultCount;
            }
            // The setter has no equality check. Assigning the same value still raises the change
            // and rebuilds InfantList, which Refresh and InitializeAsync use to force a rebuild.
            set
            {
                _adultCount = value;
                RaisePropertyChanged(() => AdultCount);
                OnAdultCountChange();
            }
        }
        public int ChildCount
        {
            get
            {
                return _childCount;
            }
            set
            {
                _childCount = value;
                RaisePropertyChanged(() => ChildCount);
            }
        }
        public int InfantCount
        {
            get
            {
                return _infantCount;
            }
            set
            {
                _infantCount = value;
                RaisePropertyChanged(() => InfantCount);
            }
        }
        public ValidatableObject<int> TotalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
                RaisePropertyChanged(() => TotalCount);
            }
        }
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }
        public bool IsValidInfant
        {
            get
            {
                return _isValidInfant;
            }
            set
            {
                _isValidInfant = value;
                RaisePropertyChanged(() => IsValidInfant);
            }
        }
        public bool IsTwoWay
        {
            get
            {
                return _isTwoWay;
            }
            // Every assignment, including Refresh resetting it to false, recomputes both tab
            // colours through ChangeTabColor.
            set
            {
                _isTwoWay = value;
                RaisePropertyChanged(() => IsTwoWay);
                ChangeTabColor();
            }
        }

        public DateTime TodayDate
        {
            get
            {
                return _todayDate;
            }
            set
            {
                _todayDate = value;
                RaisePropertyChanged(() => TodayDate);
            }
        }
        public DateTime MinimumDate
        {
            get
            {
                return _minimumDate;
            }
            set
            {
                _minimumDate = value;
                RaisePropertyChanged(() => MinimumDate);
            }
        }
        public DateTime MaximumDate
        {
            get
            {
                return _maximumDate;
            }
            set
            {
                _maximumDate = value;
                RaisePropertyChanged(() => MaximumDate);
            }
        }
        public Color MainColor
        {
            get
            {
                return _mainColor;
            }
            set
            {
                _mainColor = value;
                RaisePropertyChanged(() => MainColor);
            }
        }
        public Color OneWayTabColor
        {
            get
            {
                return _oneWayTabColor;
            }
            set
            {
                _oneWayTabColor = value;
                RaisePropertyChanged(() => OneWayTabColor);
            }
        }
        public Color TwoWayTabColor
        {
            get
            {
                return _twoWayTabColor;
            }
            set
            {
                _twoWayTabColor = value;
                RaisePropertyChanged(() => TwoWayTabColor);
            }
        }

        public int InfantMultiplier
        {
            get
            {
                return _infantMultiplier;
            }
            set
            {
                _infantMultiplier = value;
                RaisePropertyChanged(() => InfantMultiplier);
            }
        }

        public string ErrMsg
        {
            get
            {
                return _errMsg;
            }
            set
            {
                _errMsg = value;
                RaisePropertyChanged(() => ErrMsg);
            }
        }

        public bool IsLostConnection
        {
            get
            {
                return _isLostConnection;
            }
            set
            {
                _isLostConnection = value;
                RaisePropertyChanged(() => IsLostConnection);
            }
        }
        #endregion 

        #region Command
        /// <summary>
        /// Each getter builds a new Command on every read, so the binding holds whichever instance
        /// it read. The async ones are fire-and-forget from the command's point of view.
        /// </summary>
        public ICommand OneWayCommand => new Command(CurrentOneWay);
        public ICommand TwoWayCommand => new Command(CurrentTwoWay);
        public ICommand CountChangeCommand => new Command(Calculate);
        public ICommand LocationDepartChangeCommand => new Command(ChangeLocationTwo);
        public ICommand LocationReturnChangeCommand => new Command(ChangeLocationFour);
        public ICommand NextCommand => new Command(async () => await ToNextPage());
        public ICommand RefreshCommand => new Command(async () => await Refresh());
        public ICommand InfantCountChangeCommand => new Command(async () => await InitializeInfantList());
        #endregion

        #region Methods
        public override async Task InitializeAsync(object navigationData)
        {            
            // The cast throws if the navigation data is a non-string object. A null passes the
            // cast and simply skips setup.
            if ((string)navigationData == "start")
            {
                TodayDate = DateTime.Today;           
                // With AdultList being 0..9 this sets AdultCount to 1 and then to 0. Each set runs
                // OnAdultCountChange, so the count ends at 0 with InfantList rebuilt.
                AdultCount = await Task.FromResult(AdultList[1]);
                AdultCount = await Task.FromResult(AdultList[0]);                
                DateSelected1 = await Task.FromResult(TodayDate);
                DateSelected2 = await Task.FromResult(TodayDate);
                // ToNextPage copies this list, so it must be non-null before the user can proceed.
                // It is set here on the "start" path.
                InfantDobList = await Task.FromResult(new ObservableCollection<Infant>());
                await Refresh();
            }
        }

        /// <summary>
        /// Resets the mode and error flags, then loads the data only if the platform connectivity
        /// check passes. A non-"0" status on the location list shows the mapped alert through
        /// ExtractError and marks the connection lost.
        /// </summary>
        private async Task Refresh()
        {
            IsBusy = true;

            IsValidInfant = true;
            // Returning to one-way also refreshes the tab colours through the IsTwoWay setter.
            IsTwoWay = false;
            IsLostConnection = false;

            if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
            {
                LocationList = await _getLocationService.GetLocationListAsync();
                // Only status "0" is treated as success. Every other value takes the error branch.
                if (LocationList.Status == "0")
                {
                    InfantMultiplier = LocationList.InfantMultiplier;
                    // InfantMultiplier was just updated. Setting AdultCount to AdultList[1], which
                    // is 1, rebuilds InfantList with it; a multiplier of 2 gives infant choices 0,
                    // 1 and 2.
                    AdultCount = await Task.FromResult(AdultList[1]); //forcing count change then refresh
                    LocationSourceDestinationList = await _getLocationSourceDestinationService.GetLocationSourceDestinationListAsync();
                    if (LocationSourceDestinationList.Status == "0")
                    {
                        // The source-destination status must also be "0". Otherwise the pickers
                        // keep their previous collections and this method sets no error flag or
                        // alert.
                        BaseLocation = await LocationConvertToCollectionAsync(LocationList);
                        BaseSourceDestination = await SourceDestinationConvertToCollectionAsync(LocationSourceDestinationList.SourceDestinationInfo);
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
                IsLostConnection = true;
            }
            IsBusy = false;
        }
        /// <summary>
        /// Maps the service status codes to localized alerts. Codes "1", "2", "3" and "5" each show
        /// one alert and set IsLostConnection. A null code sets the flag with no alert. Any other
        /// code falls through the switch and does nothing.
        /// </summary>
        private async Task ExtractError(string errorCode, string errorMsg)
        {
            switch (errorCode)
            {
                case "1":
                    await DialogService.ShowAlertAsync(AppResources.ErrorUnknown, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "2":
                    await DialogService.ShowAlertAsync(AppResources.ErrorAuthorized, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "3":
                    await DialogService.ShowAlertAsync(AppResources.ErrorDataNotFound, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "5":
                    await DialogService.ShowAlertAsync(AppResources.ErrorRequestExceed, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case null:
                    IsLostConnection = true;
                    break;
            }
        }
        /// <summary>
        /// Produces ten entries, 0 through 9, shared by the adult and child pickers.
        /// </summary>
        private ObservableCollection<int> InitializeCountList()
        {
            ObservableCollection<int> tempCountList = new ObservableCollection<int>();
            for (int i = 0; i < 10; i++)
            {
                tempCountList.Add(i);
            }
            return tempCountList;
        }
        /// <summary>
        /// Returns an empty collection for null input. Status "0" gives a copy of Locations. Any
        /// other status gives a one-entry list holding a placeholder error location. Refresh only
        /// calls it after seeing status "0".
        /// </summary>
        private async Task<ObservableCollection<Location>> LocationConvertToCollectionAsync(LocationList o)
        {
            if (o != null)
            {
                if (o.Status == "0")
                {
                    return await Task.FromResult(new ObservableCollection<Location>(o.Locations));
                }
                else
                {
                    return new ObservableCollection<Location>
                    {
                        new Location()
                        {
                            LocationCode = "",
                            LocationName = "Error Occur."
                        }
                    };
                }
            }
            return new ObservableCollection<Location>();
        }
        /// <summary>
        /// Copies the list into an ObservableCollection. That constructor throws
        /// ArgumentNullException if the service returned a null list.
        /// </summary>
        private async Task<ObservableCollection<LocationSourceDestination>> SourceDestinationConvertToCollectionAsync(List<LocationSourceDestination> o)
        {
            return await Task.FromResult(new ObservableCollection<LocationSourceDestination>(o));
        }

        private async Task ToNextPage()
        {
            
            // Stops re-entry while a previous tap or a refresh is still running. Each early return
            // below clears IsBusy first, so the guard never stays stuck.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;            
            // The normal booking flow runs only when neither IsUpdating nor IsForceUpdate is set.
            if (!Settings.IsUpdating && !Settings.IsForceUpdate) //if not updating
            {
                // Without connectivity the method only raises IsLostConnection and skips
                // validation and navigation.
                if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
                {
                    if (Validate(IsTwoWay))
                    {
                        // Departure dates before the cutoff built here are refused with a notice.
                        // The return date is checked against the same cutoff only for two-way
                        // trips.
                        DateTime julyCampaign = new DateTime(2018, 4, 1);
                        if (DateSelected1 < julyCampaign)
                        {
                            IsBusy = false;
                            await DialogService.ShowAlertAsync(AppResources.WarningJulyOnly, AppResources.NoticeHeader, AppResources.WarningOk);
                            return;
                        }
                        else
                        {
                            if (IsTwoWay && (DateSelected2 < julyCampaign))
                            {
                                IsBusy = false;
                                await DialogService.ShowAlertAsync(AppResources.WarningJulyOnly, AppResources.NoticeHeader, AppResources.WarningOk);
                                return;
                            }
                        }

                        // Locations are copied into new objects, and the infant list into a new
                        // List, so the next page gets its own leg records. The Infant objects
                        // themselves are the same references.
                        ObservableCollection<DepartReturnItem> TempDepartReturnItem = new ObservableCollection<DepartReturnItem>();
                        TempDepartReturnItem.Add(new DepartReturnItem
                        {
                            Depart = new Location() { LocationCode = LocationSelected1.Value.LocationCode, LocationName = LocationSelected1.Value.LocationName },
                            Return = new Location() { LocationCode = LocationSelected2.Value.LocationCode, LocationName = LocationSelected2.Value.LocationName },
                            DepartDate = DateSelected1,
                            AdultCount = AdultCount,
                            ChildCount = ChildCount,
                            InfantDobList = new System.Collections.Generic.List<Infant>(InfantDobList)
                        });
                        // A two-way trip adds a second leg from origin 3 to destination 4 on
                        // DateSelected2, with the same passenger counts and infants.
                        if (IsTwoWay)
                        {
                            TempDepartReturnItem.Add(new DepartReturnItem
                            {
                                Depart = new Location() { LocationCode = LocationSelected3.Value.LocationCode, LocationName = LocationSelected3.Value.LocationName },
                                Return = new Location() { LocationCode = LocationSelected4.Value.LocationCode, LocationName = LocationSelected4.Value.LocationName },
                                DepartDate = DateSelected2,
                                AdultCount = AdultCount,
                                ChildCount = ChildCount,
                                InfantDobList = new System.Collections.Generic.List<Infant>(InfantDobList)
                            });
                        }
                        await NavigationService.NavigateToAsync<PurchaseTripViewModel>(TempDepartReturnItem);
                    }
                    else if (ErrMsg != "")
                    {
                        await DialogService.ShowAlertAsync(ErrMsg, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }
                else
                {
                    IsLostConnection = true;
                }
            }
            else //if updating
            {
                // Reached when either update flag is set. A forced update prompts to update; a
                // maintenance-only update just notifies.
                if (Settings.IsForceUpdate) //ask to update
                {
                    await DependencyService.Get<IForceUpdate>().UpdateApp(AppResources.UpdateHeader, AppResources.UpdateForce, AppResources.UpdateYes, AppResources.UpdateNo);
                }
                else //just notify
                {
                    await DependencyService.Get<IForceUpdate>().IsUpdating(AppResources.UpdateMaintenance, AppResources.Updating, AppResources.UpdateBack);
                }
            }
            IsBusy = false;
            
        }

        /// <summary>
        /// Rebuilds InfantList as 0 through AdultCount × InfantMultiplier, inclusive. For example,
        /// 3 adults with a multiplier of 1 gives 0, 1, 2, 3. With no adults the only choice is 0.
        /// </summary>
        void OnAdultCountChange()
        {
            InfantList = new ObservableCollection<int>();
            InfantList.Clear();
            for (int i = 0; i <= (AdultCount * InfantMultiplier); i++)
            {
                InfantList.Add(i);
            }
        }

        //OnChange
        private async Task InitializeInfantList()
        {
            IsBusy = true;
            // Holds IsBusy for a short delay before rebuilding. The list is then replaced rather
            // than edited in place.
            await Task.Delay(100);
            InfantDobList = new ObservableCollection<Infant>();
            for (int i = 0; i < InfantCount; i++)
            {
                // Labels are numbered from 1, so infant index 0 shows as "… 1". Every birth date
                // starts at today and must be edited to pass CheckInfantDob.
                InfantDobList.Add(new Infant
                {
                    InfantLabel = AppResources.PurchaseInfant + " " + (i + 1),
                    InfantDob = DateTime.Today
                });
            }
            // The message is sent only when at least one infant exists, so setting the count to
            // zero sends nothing.
            if (InfantDobList.Count > 0)
            {
                MessagingCenter.Send(this, MessageKeys.InfantSet, true);
            }

            IsBusy = false;
        }
        private void CurrentOneWay()
        {
            IsTwoWay = false;
        }
        private void CurrentTwoWay()
        {
            IsTwoWay = true;
        }

        private void ChangeTabColor()
        {
            if (IsTwoWay)
            {
                OneWayTabColor = MainColor;
                TwoWayTabColor = Color.Transparent;
            }
            else
            {
                OneWayTabColor = Color.Transparent;
                TwoWayTabColor = MainColor;
            }
        }
        /// <summary>
        /// Infants are excluded from the total. For example, 0 adults and 2 children gives 2, which
        /// passes the at-least-one rule, while 0 and 0 fails it.
        /// </summary>
        private void Calculate()
        {
            TotalCount.Value = AdultCount + ChildCount;
        }
        /// <summary>
        /// Keeps only the route pairs whose SourceCode matches the chosen origin's LocationCode,
        /// and turns each into a destination Location. With no origin selected the list is left
        /// empty.
        /// </summary>
        private void ChangeLocationTwo()
        {
            LocationList2 = new ObservableCollection<Location>();
            if (LocationSelected1.Value != null)
            {
                foreach (LocationSourceDestination x in BaseSourceDestination)
                {
                    if (x.SourceCode == LocationSelected1.Value.LocationCode)
                    {
                        LocationList2.Add(new Location
                        {
                            LocationCode = x.DestinationCode,
                            LocationName = x.DestinationName
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Does the same filtering as ChangeLocationTwo, but for the return leg's origin 3 into
        /// LocationList4.
        /// </summary>
        private void ChangeLocationFour()
        {
            LocationList4 = new ObservableCollection<Location>();
            if (LocationSelected3.Value != null)
            {
                foreach (LocationSourceDestination x in BaseSourceDestination)
                {
                    if (x.SourceCode == LocationSelected3.Value.LocationCode)
                    {
                        LocationList4.Add(new Location
                        {
                            LocationCode = x.DestinationCode,
                            LocationName = x.DestinationName
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Runs every check first, then reports the first failure in this order: empty location,
        /// duplicate origin, passenger count, infant birth date, date order. ErrMsg is set for each
        /// failure. For an infant failure, ValidateInfant has already set ErrMsg.
        /// </summary>
        private bool Validate(bool twoWay)
        {
            bool isLocation1Valid = ValidateLocation1();
            bool isLocation2Valid = ValidateLocation2();
            bool isLocation3Valid = true; //default if oneway
            bool isLocation4Valid = true; //default if oneway
            bool isLocation13DuplicateValid = true; //default if oneway
            bool isPassengerValid = ValidateTotalCount();
            bool isInfantValid = true;
            bool isDate13Valid = true;
            // Birth dates are checked only when InfantCount is above zero. InfantDobList is
            // assumed to have been rebuilt for that count.
            if (InfantCount > 0)
            {
                isInfantValid = ValidateInfant();
            }
            // In one-way mode the return-leg checks keep their true defaults, so they can never
            // block validation.
            if (twoWay)
            {
                isLocation3Valid = ValidateLocation3();
                isLocation4Valid = ValidateLocation4();
                isLocation13DuplicateValid = ValidateLocation13();
                isDate13Valid = ValidateDate13();
            }

            bool isLocation = isLocation1Valid && isLocation2Valid && isLocation3Valid && isLocation4Valid;
            if (!isLocation)
            {
                ErrMsg = AppResources.WarningEmptyLocation;
                return false;
            }
            else
            {
                if (!isLocation13DuplicateValid)
                {
                    ErrMsg = AppResources.WarningDuplicateLocation;
                    return false;
                }
                else
                {
                    if (!isPassengerValid)
                    {
                        ErrMsg = AppResources.WarningPassengerCount;
                        return false;
                    }
                    else
                    {
                        if (!isInfantValid)
                        {
                            return false;
                        }
                        else
                        {
                            if (!isDate13Valid)
                            {
                                ErrMsg = AppResources.WarningTripDate;
                                return false;
                            }
                        }
                    }
                }
            }
            // Every failing path has already returned, so this is true by the time it is reached.
            return (isLocation && isPassengerValid && isLocation13DuplicateValid && isDate13Valid);
        }
        /// <summary>
        /// Stops at the first infant whose birth date fails, and puts that infant's label in front
        /// of the warning text.
        /// </summary>
        private bool ValidateInfant()
        {
            foreach (Infant InfantItem in InfantDobList)
            {
                if (!CheckInfantDob(InfantItem.InfantDob))
                {
                    ErrMsg = InfantItem.InfantLabel + AppResources.WarningInfantDob;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// An infant must be born on or before the reference date and no more than two years before
        /// it. A birth date exactly two years earlier passes; one day earlier fails. The reference
        /// is the depart date for one-way trips and the return date for two-way trips.
        /// </summary>
        private bool CheckInfantDob(DateTime dob)
        {
            if (!IsTwoWay)
            {
                DateTime departDate = DateSelected1;
                DateTime departDate24 = departDate.AddYears(-2);
                if ((dob > departDate) || (dob < departDate24))
                {
                    return false;
                }
            }
            else
            {
                DateTime returnDate = DateSelected2;
                DateTime returnDate24 = returnDate.AddYears(-2);
                if ((dob > returnDate) || (dob < returnDate24))
                {
                    return false;
                }
            }
            return true;
        }

        private  bool ValidateLocation1()
        {
            return _locationSelected1.Validate();
        }
        private bool ValidateLocation2()
        {
            return _locationSelected2.Validate();
        }
        private bool ValidateLocation3()
        {
            return _locationSelected3.Validate();
        }
        private bool ValidateLocation4()
        {
            return _locationSelected4.Validate();
        }
        /// <summary>
        /// Uses reference identity, so only the very same Location instance chosen for both origins
        /// counts as a duplicate. Two distinct objects with equal codes pass.
        /// </summary>
        private bool ValidateLocation13()
        {
            if (ReferenceEquals(LocationSelected1.Value, LocationSelected3.Value)) //same object
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Equal dates pass. Only a return-leg date earlier than the first leg's date fails.
        /// </summary>
        private bool ValidateDate13()
        {
            if (DateSelected1 > DateSelected2)
            {
                return false;
            }
            return true;
        }
        private bool ValidateTotalCount()
        {
            return _totalCount.Validate();
        }
        /// <summary>
        /// Both location pairs use the same from/to messages. Total count uses the passenger
        /// warning, which Validate also reports for that failure.
        /// </summary>
        private void AddValidation()
        {
            _locationSelected1.Validations.Add(new IsNotNullObject<Location>() { ValidationMessage = AppResources.ValidationLocationFromRequired });
            _locationSelected2.Validations.Add(new IsNotNullObject<Location>() { ValidationMessage = AppResources.ValidationLocationToRequired });
            _locationSelected3.Validations.Add(new IsNotNullObject<Location>() { ValidationMessage = AppResources.ValidationLocationFromRequired });
            _locationSelected4.Validations.Add(new IsNotNullObject<Location>() { ValidationMessage = AppResources.ValidationLocationToRequired });
            _totalCount.Validations.Add(new IsNotLowerThanOneRule<int>() { ValidationMessage = AppResources.WarningPassengerCount });
        }

        #endregion
    }
}
