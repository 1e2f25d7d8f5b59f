/*
 * Loads the available trips for a one-way or two-way journey, lets the user pick one trip per leg,
 * checks each pick against the passenger count, and hands the picks on to the seat page.
 * InitializeAsync takes the list of legs, sets IsTwoWay from its size and calls Refresh. Refresh
 * asks the trip-list service for each leg and keeps only the trips whose origin and destination
 * codes match that leg. The selection commands and Validate fill the IsValid and ErrorMessage
 * properties, which ToNextPage reads before it navigates. The two tab-visibility setters recompute
 * the tab colours each time they change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using BrinoRen.Helpers;
using BrinoRen.Models.GetTripList;
using BrinoRen.Models.PurchaseItem;
using BrinoRen.Resx;
using BrinoRen.Services;
using BrinoRen.Services.GetTripList;
using BrinoRen.ViewModels.Base;
using BrinoRen.Views;
using Xamarin.Forms;
using System.Globalization;

namespace BrinoRen.ViewModels
{
    public class PurchaseTripViewModel : ViewModelBase
    {
        #region Private Fields

        private IGetTripListService _getTripListService;
        private ObservableCollection<DepartReturnItem> _departReturnItemList;
        /// <summary>
        /// Holds the unfiltered service response for the first leg, including its Status and
        /// Message; TripList1 holds only the matching trips taken from it.
        /// </summary>
        private TripList _baseTripList1;
        /// <summary>
        /// Response for the second leg; it is only requested in two-way mode and only after the
        /// first leg succeeded.
        /// </summary>
        private TripList _baseTripList2;
        private ObservableCollection<TripInfo> _tripList1;
        private ObservableCollection<TripInfo> _tripList2;
        private TripInfo _selectedTrip1;
        private TripInfo _selectedTrip2;
        private bool _isValid1;
        private bool _isValid2;
        private string _errorMessage1;
        private string _errorMessage2;
        private bool _isTwoWay;
        /// <summary>
        /// Flags for which tab is shown; the depart command sets the first flag and the return
        /// command sets the second.
        /// </summary>
        private bool _oneWayVisibility;
        private bool _twoWayVisibility;
        private Color _mainColor;
        private Color _departTabColor;
        private Color _returnTabColor;
        private bool _isLostConnection;

        #endregion Private Fields

        #region Public Properties

        public ObservableCollection<DepartReturnItem> DepartReturnItemList
        {
            get
            {
                return _departReturnItemList;
            }
            set
            {
                _departReturnItemList = value;
                RaisePropertyChanged(() => DepartReturnItemList);
            }
        }

        public TripList BaseTripList1
        {
            get
            {
                return _baseTripList1;
            }
            set
            {
                _baseTripList1 = value;
                RaisePropertyChanged(() => BaseTripList1);
            }
        }

        public TripList BaseTripList2
        {
            get
            {
                return _baseTripList2;
            }
            set
            {
                _baseTripList2 = value;
                RaisePropertyChanged(() => BaseTripList2);
            }
        }

        public ObservableCollection<TripInfo> TripList1
        {
            get
            {
                return _tripList1;
            }
            set
            {
                _tripList1 = value;
                RaisePropertyChanged(() => TripList1);
            }
        }

        public ObservableCollection<TripInfo> TripList2
        {
            get
            {
                return _tripList2;
            }
            set
            {
                _tripList2 = value;
                RaisePropertyChanged(() => TripList2);
            }
        }

        /// <summary>
        /// Set from the view; OnSelected1Command then checks it against the first leg's passenger
        /// count.
        /// </summary>
        public TripInfo SelectedTrip1
        {
            get
            {
                return _selectedTrip1;
            }
            set
            {
                _selectedTrip1 = value;
                RaisePropertyChanged(() => SelectedTrip1);
            }
        }

        public TripInfo SelectedTrip2
        {
            get
            {
                return _selectedTrip2;
            }
            set
            {
                _selectedTrip2 = value;
                RaisePropertyChanged(() => SelectedTrip2);
            }
        }

        /// <summary>
        /// Cleared when the selected trip is missing or has too few seats; Refresh sets it back to
        /// true.
        /// </summary>
        public bool IsValid1
        {
            get
            {
                return _isValid1;
            }
            set
            {
                _isValid1 = value;
                RaisePropertyChanged(() => IsValid1);
            }
        }

        public bool IsValid2
        {
            get
            {
                return _isValid2;
            }
            set
            {
                _isValid2 = value;
                RaisePropertyChanged(() => IsValid2);
            }
        }

        /// <summary>
        /// An empty string means the last check passed; Validate always sets it before ToNextPage
        /// compares it with "".
        /// </summary>
        public string ErrorMessage1
        {
            get
            {
                return _errorMessage1;
            }
            set
            {
                _errorMessage1 = value;
                RaisePropertyChanged(() => ErrorMessage1);
            }
        }

        public string ErrorMessage2
        {
            get
            {
                return _errorMessage2;
            }
            set
            {
                _errorMessage2 = value;
                RaisePropertyChanged(() => ErrorMessage2);
            }
        }

        /// <summary>
        /// Changing this does not update the tab colours by itself; ChangeTabColor reads it only
        /// when a tab flag changes, which Refresh does after IsTwoWay is set.
        /// </summary>
        public bool IsTwoWay
        {
            get
            {
                return _isTwoWay;
            }
            set
            {
                _isTwoWay = value;
                RaisePropertyChanged(() => IsTwoWay);
            }
        }

        public bool OneWayVisibility
        {
            get
            {
                return _oneWayVisibility;
            }
            set
            {
                _oneWayVisibility = value;
                RaisePropertyChanged(() => OneWayVisibility);
                // Runs after the change is raised, so the colours follow the new flag value.
                ChangeTabColor();
            }
        }

        public bool TwoWayVisibility
        {
            get
            {
                return _twoWayVisibility;
            }
            set
            {
                _twoWayVisibility = value;
                RaisePropertyChanged(() => TwoWayVisibility);
                // ChangeTabColor reads only OneWayVisibility, so this call repeats the colours set
                // by the previous flag.
                ChangeTabColor();
            }
        }

        /// <summary>
        /// The highlight colour that ChangeTabColor gives to the active tab; the other tab gets
        /// Color.Transparent.
        /// </summary>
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

        public Color DepartTabColor
        {
            get
            {
                return _departTabColor;
            }
            set
            {
                _departTabColor = value;
                RaisePropertyChanged(() => DepartTabColor);
            }
        }

        public Color ReturnTabColor
        {
            get
            {
                return _returnTabColor;
            }
            set
            {
                _returnTabColor = value;
                RaisePropertyChanged(() => ReturnTabColor);
            }
        }

        /// <summary>
        /// Set when the connectivity check fails or ExtractError handles a known status; Refresh
        /// clears it at the start of each load.
        /// </summary>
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

        #endregion Public Properties

        #region Constructor

        public PurchaseTripViewModel(IGetTripListService getTripListService)
        {
            _getTripListService = getTripListService;
            // Set here so that the first Refresh already has the highlight colour when it sets the
            // tab flags.
            MainColor = Color.FromHex("#84FFFF");
        }

        #endregion Constructor

        #region Public Command

        /// <summary>
        /// Each read of these properties creates a new Command object, so the view binds to
        /// whichever instance it reads.
        /// </summary>
        public ICommand OnSelecteDepartCommand => new Command(GotoDepart);

        public ICommand OnSelecteReturnCommand => new Command(GotoReturn);

        /// <summary>
        /// The lambdas drop the bool result; only the side effects on IsValid1/IsValid2 and the
        /// messages matter here.
        /// </summary>
        public ICommand OnSelected1Command => new Command(() => CheckAvailable1());

        public ICommand OnSelected2Command => new Command(() => CheckAvailable2());

        public ICommand NextCommand => new Command(async () => await ToNextPage());

        public ICommand RefreshCommand => new Command(async () => await Refresh());

        #endregion Public Command

        #region Public Methods
        /// <summary>
        /// Does nothing unless the navigation data is the list of legs, so other data leaves the
        /// lists unset.
        /// </summary>
        public async override Task InitializeAsync(object navigationData)
        {
            if (navigationData is ObservableCollection<DepartReturnItem>)
            {
                DepartReturnItemList = (ObservableCollection<DepartReturnItem>)navigationData;
                // A single leg means one-way; any other count makes the code read legs 0 and 1 as
                // depart and return.
                IsTwoWay = DepartReturnItemList.Count == 1 ? false : true;
                await Refresh();
            }
        }

        private async Task Refresh()
        {
            IsBusy = true;
            // New empty collections clear the results of a previous load before the service is
            // called.
            TripList1 = new ObservableCollection<TripInfo>();
            TripList2 = new ObservableCollection<TripInfo>();

            IsValid1 = true;
            IsValid2 = true;
            // Shows the depart tab again; the setters recompute the tab colours using the IsTwoWay
            // value set just before.
            OneWayVisibility = true;
            TwoWayVisibility = false;
            IsLostConnection = false;

            // The connectivity service is resolved on every refresh, and no request is sent when
            // it reports no connection.
            var connectionChecker = Xamarin.Forms.DependencyService.Get<ICheckConnection>(DependencyFetchTarget.GlobalInstance);

            if (connectionChecker.CheckConnectivity())
            {
                // The format gives a four-digit year, a three-letter month name and a two-digit
                // day; the invariant culture keeps the month name in English whatever the device
                // language.
                var date1 = DepartReturnItemList[0].DepartDate.ToString("yyyy-MMM-dd", CultureInfo.InvariantCulture);
                if (!IsTwoWay)
                {
                    // The same date is passed as both the start and the end of the range, so the
                    // query covers that one day.
                    BaseTripList1 = await _getTripListService.GetTripListAsync(date1,
                        date1,
                        DepartReturnItemList[0].Depart.LocationCode,
                        DepartReturnItemList[0].Return.LocationCode);
                    // Status "0" means success; any other status goes to ExtractError and
                    // TripList1 stays empty.
                    if (BaseTripList1.Status == "0")
                    {
                        foreach (var trip in BaseTripList1.TripInfo)
                        {
                            // Only trips that run exactly from this leg's origin code to its
                            // destination code are kept; other trips in the response are dropped.
                            if (trip.LocationFrom == DepartReturnItemList[0].Depart.LocationCode && trip.LocationTo == DepartReturnItemList[0].Return.LocationCode)
                                TripList1.Add(trip);
                        }
                    }
                    else
                    {
                        await ExtractError(BaseTripList1.Status, BaseTripList1.Message);
                    }
                }
                else
                {
                    // In two-way mode the first leg is requested with "D" and the second, below,
                    // with "R".
                    BaseTripList1 = await _getTripListService.GetTwoWayTripListAsync(date1,
                        date1,
                        "D",
                        DepartReturnItemList[0].Depart.LocationCode,
                        DepartReturnItemList[0].Return.LocationCode);
                    if (BaseTripList1.Status == "0")
                    {
                        foreach (var trip in BaseTripList1.TripInfo)
                        {
                            if (trip.LocationFrom == DepartReturnItemList[0].Depart.LocationCode && trip.LocationTo == DepartReturnItemList[0].Return.LocationCode)
                                TripList1.Add(trip);
                        }

                        // Reached only when the first leg succeeded; if it failed, TripList2 stays
                        // empty and BaseTripList2 keeps its earlier value.
                        var date2 = DepartReturnItemList[1].DepartDate.ToString("yyyy-MMM-dd", CultureInfo.InvariantCulture);
                        BaseTripList2 = await _getTripListService.GetTwoWayTripListAsync(date2,
                        date2,
                        "R",
                        DepartReturnItemList[1].Depart.LocationCode,
                        DepartReturnItemList[1].Return.LocationCode);
                        if (BaseTripList2.Status == "0")
                        {
                            foreach (var trip in BaseTripList2.TripInfo)
                            {
                                if (trip.LocationFrom == DepartReturnItemList[1].Depart.LocationCode && trip.LocationTo == DepartReturnItemList[1].Return.LocationCode)
                                    TripList2.Add(trip);
                            }
                        }
                        else
                        {
                            await ExtractError(BaseTripList2.Status, BaseTripList2.Message);
                        }
                    }
                    else
                    {
                        await ExtractError(BaseTripList1.Status, BaseTripList1.Message);
                    }
                }
            }
            else
            {
                // Offline: both lists stay empty and the view can show the lost-connection state.
                IsLostConnection = true;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Turns a failed status into a localised alert and sets IsLostConnection. Handled cases
        /// are "1", "2", "5" and null; any other code shows no alert and leaves the flag unchanged,
        /// so the user sees only an empty list.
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

                case "5":
                    await DialogService.ShowAlertAsync(AppResources.ErrorRequestExceed, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;

                case null:
                    await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
            }
        }

        /// <summary>
        /// Copies the given list into a new observable collection and returns it as an already
        /// completed task.
        /// </summary>
        private async Task<ObservableCollection<TripInfo>> GetTripList(List<TripInfo> o)
        {
            return await Task.FromResult(new ObservableCollection<TripInfo>(o));
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Validates the chosen trips and opens the seat page, or shows the validation messages as
        /// one alert.
        /// </summary>
        private async Task ToNextPage()
        {
            // Skips the call while a load or an earlier navigation is running, so repeated taps
            // cannot navigate twice.
            if (IsBusy)
                return;
            IsBusy = true;
            var connectionChecker = Xamarin.Forms.DependencyService.Get<ICheckConnection>(DependencyFetchTarget.GlobalInstance);
            if (connectionChecker.CheckConnectivity())
            {
                if (Validate())
                {
                    // Builds one entry per leg, with the depart leg first and the return leg
                    // second; each entry pairs the leg, the selected trip and its TripID, and
                    // PurchaseSeatViewModel receives this list.
                    var tempDepartReturnTripItemList = new ObservableCollection<DepartReturnTripItem>();
                    tempDepartReturnTripItemList.Add(new DepartReturnTripItem()
                    {
                        TripID = SelectedTrip1.TripID,
                        DepartReturnItem = DepartReturnItemList[0],
                        SelectedTripInfo = SelectedTrip1,
                    });

                    if (IsTwoWay)
                    {
                        tempDepartReturnTripItemList.Add(new DepartReturnTripItem()
                        {
                            TripID = SelectedTrip2.TripID,
                            DepartReturnItem = DepartReturnItemList[1],
                            SelectedTripInfo = SelectedTrip2,
                        });
                    }
                    await NavigationService.NavigateToAsync<PurchaseSeatViewModel>(tempDepartReturnTripItemList);
                }
                else
                {
                    // Validate has already set the messages; an empty string means that leg
                    // passed.
                    if (!IsTwoWay)
                    {
                        if (ErrorMessage1 != "")
                            await DialogService.ShowAlertAsync(ErrorMessage1, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                    else
                    {
                        // When both legs fail, the two messages are joined with ", " into a single
                        // alert.
                        if (ErrorMessage1 != "" && ErrorMessage2 != "")
                            await DialogService.ShowAlertAsync(ErrorMessage1 + ", " + ErrorMessage2, AppResources.WarningHeader, AppResources.WarningOk);
                        else if (ErrorMessage1 != "")
                            await DialogService.ShowAlertAsync(ErrorMessage1, AppResources.WarningHeader, AppResources.WarningOk);
                        else if (ErrorMessage2 != "")
                            await DialogService.ShowAlertAsync(ErrorMessage2, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }
            }
            else
            {
                IsLostConnection = true;
            }
            IsBusy = false;
        }

        /// <summary>
        /// Example: when two-way and the depart flag is set, DepartTabColor becomes Transparent and
        /// ReturnTabColor becomes MainColor. When one-way with the same flag, the colours are
        /// reversed. When the depart flag is clear, the depart tab gets MainColor whatever IsTwoWay
        /// is.
        /// </summary>
        private void ChangeTabColor()
        {
            if (OneWayVisibility)
            {
                DepartTabColor = IsTwoWay ? Color.Transparent : MainColor;
                ReturnTabColor = IsTwoWay ? MainColor : Color.Transparent;
            }
            else
            {
                DepartTabColor = MainColor;
                ReturnTabColor = Color.Transparent;
            }
        }

        private void GotoDepart()
        {
            // Sets the depart flag and clears the return flag.
            ChangeAction(true, false);
        }

        private void GotoReturn()
        {
            ChangeAction(false, true);
        }

        /// <summary>
        /// Returns true only when a trip is selected and it has at least as many seats as the first
        /// leg's passenger total. For example, 3 seats for 4 passengers fails with the seat
        /// warning, while 4 seats for 4 passengers passes.
        /// </summary>
        private bool CheckAvailable1()
        {
            if (SelectedTrip1 != null)
            {
                if (SelectedTrip1.SeatAvailable < DepartReturnItemList[0].TotalCount)
                {
                    IsValid1 = false;
                    ErrorMessage1 = AppResources.WarningDepartTripSeatLessThan;
                    return false;
                }
                ErrorMessage1 = "";
                IsValid1 = true;
                return true;
            }
            else
            {
                IsValid1 = false;
                ErrorMessage1 = AppResources.WarningDepartTripNotChoosen;
                return false;
            }
        }

        /// <summary>
        /// Same check as CheckAvailable1, for the return leg at index 1 with the return-leg
        /// messages; it needs a second leg in DepartReturnItemList.
        /// </summary>
        private bool CheckAvailable2()
        {
            if (SelectedTrip2 != null)
            {
                if (SelectedTrip2.SeatAvailable < DepartReturnItemList[1].TotalCount)
                {
                    IsValid2 = false;
                    ErrorMessage2 = AppResources.WarningReturnTripSeatLessThan;
                    return false;
                }
                IsValid2 = true;
                ErrorMessage2 = "";
                return true;
            }
            else
            {
                IsValid2 = false;
                ErrorMessage2 = AppResources.WarningReturnTripNotChoosen;
                return false;
            }
        }

        /// <summary>
        /// Both tab flags are set on each call, and each setter recomputes the colours.
        /// </summary>
        private void ChangeAction(bool isOneWay, bool isTwoWay)
        {
            OneWayVisibility = isOneWay;
            TwoWayVisibility = isTwoWay;
        }

        /// <summary>
        /// Both checks run and are not cut short, so both messages are up to date when a combined
        /// alert is shown.
        /// </summary>
        private bool Validate()
        {
            var isDepartValid = CheckAvailable1();
            bool isReturnValid = true;
            // In one-way mode the return check is skipped, so ErrorMessage2 keeps whatever value
            // it last had, and ToNextPage ignores it.
            if (IsTwoWay)
                isReturnValid = CheckAvailable2();
            return isDepartValid && isReturnValid;
        }

        #endregion Private Methods
    }
}
