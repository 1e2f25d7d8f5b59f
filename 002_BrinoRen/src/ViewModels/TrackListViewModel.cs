/*
 * Loads the vehicles for a traveler and sends the user to a map of the chosen vehicle's position.
 * InitializeAsync takes the past-traveler collection and calls Refresh. Refresh fills
 * TravelerTripList from the traveler service, then gets a GPS password and logs in to the GPS
 * handler with it. ToNextPage logs in again, finds the selected trip's vehicle, reads its location
 * and opens a map search there. Url_Login is set only inside Refresh once a password arrives, so
 * ToNextPage depends on an earlier Refresh having reached that step.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using BrinoRen.Models.GetTraveler;
using BrinoRen.Services.GetTraveler;
using BrinoRen.Helpers;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using BrinoRen.Models.GetGPSPassword;
using BrinoRen.Services.GetGPSPassword;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.ViewModels
{
    public class TrackListViewModel : ViewModelBase
    {
        /// <summary>
        /// Built again on every read from the current GpsHandlerEndPoint, so a changed endpoint
        /// takes effect without recreating the view model.
        /// </summary>
        private string Url_GetData => GlobalSetting.Instance.GpsHandlerEndPoint + "?Method=GetVehicleData&userName=demouser";
        private string SystemNo;
        private string Password;
        private string Url_Login;
        private string Latitude;
        private string Longitude;
        /// <summary>
        /// One client serves the login, vehicle-data and location requests for the life of this
        /// view model.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();
        private ObservableCollection<TravelerInfo> _TravelerTripList;
        private ObservableCollection<TrackViewModel.PastTravelerData> _TravelerReturnItemList;
        private ObservableCollection<ReturnGPSPassword> _ReturnGPSPassworInfo;
        private bool _isLostConnection;
        private Traveler _traveler;
        private GPSPasswordInfo _gpspassword;
        private IGetTravelerService _getTravelerService;
        private IGetGPSPasswordService _getGPSPasswordService;
        private TravelerInfo _selectedTrip;
        public string TripVehicleNo;
        private string Res;
        private string Desc;

        public TrackListViewModel(IGetTravelerService getTravelerService, IGetGPSPasswordService getGPSPasswordService)
        {
            _getTravelerService = getTravelerService;
            _getGPSPasswordService = getGPSPasswordService;
        }

        public ObservableCollection<TravelerInfo> TravelerTripList
        {
            get => _TravelerTripList;
            set
            {
                _TravelerTripList = value;
                RaisePropertyChanged(() => TravelerTripList);
            }
        }

        public ObservableCollection<TrackViewModel.PastTravelerData> TravelerReturnItemList
        {
            get => _TravelerReturnItemList;
            set
            {
                _TravelerReturnItemList = value;
                RaisePropertyChanged(() => TravelerReturnItemList);
            }
        }

        public ObservableCollection<ReturnGPSPassword> ReturnGPSPassworInfo
        {
            get => _ReturnGPSPassworInfo;
            set
            {
                _ReturnGPSPassworInfo = value;
                RaisePropertyChanged(() => ReturnGPSPassworInfo);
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

        public TravelerInfo SelectedTrip
        {
            get => _selectedTrip;
            set
            {
                _selectedTrip = value;
                RaisePropertyChanged(() => SelectedTrip);
            }
        }

        public Traveler Traveler
        {
            get => _traveler;
            set
            {
                _traveler = value;
                RaisePropertyChanged(() => Traveler);
            }
        }

        public GPSPasswordInfo GPSPassword
        {
            get => _gpspassword;
            set
            {
                _gpspassword = value;
                RaisePropertyChanged(() => GPSPassword);
            }
        }

        public class ReturnGPSPassword
        {
            public string GPSPassword { get; set; }
        }

        public class gpsPasswordObject
        {
            public string Res { get; set; }
            public string Desc { get; set; }
        }

        /// <summary>
        /// Only errorCode picks the alert. Codes other than "1", "2", "5" or null show nothing and
        /// leave IsLostConnection as it was, so a caller passing such a status gets no feedback.
        /// </summary>
        private async Task ExtractError(string errorCode, string errorMsg)
        {
            switch (errorCode)
            {
                case "1":
                    // Unknow error
                    await DialogService.ShowAlertAsync(Resx.AppResources.ErrorUnknown, Resx.AppResources.ErrorHeader, Resx.AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "2":
                    // Unauthorized service
                    await DialogService.ShowAlertAsync(Resx.AppResources.ErrorAuthorized, Resx.AppResources.ErrorHeader, Resx.AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "5":
                    // Maximum number of service hits reached
                    await DialogService.ShowAlertAsync(Resx.AppResources.ErrorRequestExceed, Resx.AppResources.ErrorHeader, Resx.AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                // Both catch blocks pass null here, so any exception during a GPS request is
                // reported as a lost server connection.
                case null:
                    // Server down
                    await DialogService.ShowAlertAsync(Resx.AppResources.ErrorLostConnectionToServer, Resx.AppResources.ErrorHeader, Resx.AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
            }
        }

        /// <summary>
        /// A new Command is created on each read of the property, so bindings that read it twice
        /// get different instances.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => await Refresh());

        public ICommand NextCommand => new Command(async () => await ToNextPage());

        public override async Task InitializeAsync(object navigationData)
        {
            // Any other kind of navigation data is ignored: no list is stored and no refresh runs.
            if (navigationData is ObservableCollection<TrackViewModel.PastTravelerData>)
            {
                TravelerReturnItemList = (ObservableCollection<TrackViewModel.PastTravelerData>)navigationData;
                await Refresh();
            }
        }

        /// <summary>
        /// Clears the trip list and the lost-connection flag before fetching, so a retry starts
        /// from an empty screen. The GPS password step runs even when the traveler request fails.
        /// </summary>
        private async Task Refresh()
        {
            IsBusy = true;
            TravelerTripList = new ObservableCollection<TravelerInfo>();
            IsLostConnection = false;

            if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
            {
                //Vehicle
                var result = await _getTravelerService.GetTravelerAsync(
                    TravelerReturnItemList[0].Name,
                    TravelerReturnItemList[0].PNo,
                    TravelerReturnItemList[0].DepartDate);

                // A status of "0" is success. Any other status goes through ExtractError, which
                // alerts only for the codes it knows.
                if (result.Status == "0")//Vehicle
                {
                    foreach (var item in result.VehiclesNoList)
                    {
                        TravelerTripList.Add(item);
                    }
                }
                else
                {
                    await ExtractError(result.Status, result.Message);
                }

                //GPSPassword
                var gpspassword = await _getGPSPasswordService.GetGPSPasswordAsync();

                if (gpspassword.Status == "0")//GPSPassword
                {
                    Password = gpspassword.GPSPassword;
                    try
                    {
                        // EscapeDataString keeps characters such as '&' or '=' in the password
                        // from splitting the query string. The built URL is kept for ToNextPage.
                        Url_Login = GlobalSetting.Instance.GpsHandlerEndPoint + "?Method=UserLogin&userName=demouser&password=" + Uri.EscapeDataString(Password) + "&systemLang=en-us";

                        var responseMsg = await _client.GetStringAsync(Url_Login); //Send Url

                        var gpsPasswordResult = JsonConvert.DeserializeObject<gpsPasswordObject>(responseMsg); //Catch Obj
                        Res = gpsPasswordResult.Res;
                        Desc = gpsPasswordResult.Desc;


                        // The server reports failure as the string "false" in Res, not as an HTTP
                        // error. Any other value, including null, is taken as a successful login.
                        if (Res == "false")
                        {
                            await DialogService.ShowAlertAsync(Resx.AppResources.WarningInvalidGPSPassword, Resx.AppResources.WarningHeader, Resx.AppResources.WarningOk);
                            IsLostConnection = true;
                        }
                    }
                    catch (Exception)
                    {
                        // No answer from the GPS server: no error code, as when the server is down.
                        await ExtractError(null, null);
                    }
                }
                else
                {
                    await ExtractError(gpspassword.Status, gpspassword.Message);
                }
            }
            else
            {
                // The flag is set before the alert is awaited, so bound views react while the
                // dialog is still open.
                IsLostConnection = true;
                await DialogService.ShowAlertAsync(Resx.AppResources.WarningNoConnection, Resx.AppResources.WarningHeader, Resx.AppResources.WarningOk);
            }

            IsBusy = false;
        }

        private async Task ToNextPage()
        {
            // Ignores taps while a refresh or an earlier lookup is running, so overlapping
            // requests are not started.
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
                {
                    //Get Vehicle NO
                    TripVehicleNo = SelectedTrip.VehicleRegNo;

                    // Repeats the login before reading vehicle data. If Refresh never set
                    // Url_Login, this call fails and ends in the catch.
                    await _client.GetStringAsync(Url_Login); //Login
                    var vehicleDataJson = await _client.GetStringAsync(Url_GetData); // GetDateInfo

                    // Cleared so that a match from an earlier tap cannot stand in for this one.
                    SystemNo = null;
                    var vehicleData = JsonConvert.DeserializeObject<TrackObject2>(vehicleDataJson);
                    foreach (var item in vehicleData.Result)
                    {
                        foreach (var vehicle in item.Vehicles)
                        {
                            // Compares against at most the first seven characters of VehNoF. For
                            // example, "ABC1234 X" compares as "ABC1234", while a five-character
                            // number is compared whole, and Math.Min keeps Substring from running
                            // past the end.
                            if (TripVehicleNo == vehicle.VehNoF.Substring(0, Math.Min(7, vehicle.VehNoF.Length)))
                            {
                                SystemNo = vehicle.SystemNo;
                                // The inner break ends only the vehicle loop. The check after it
                                // also stops the outer loop, so the first match wins.
                                break;
                            }
                        }
                        if (SystemNo != null) break;
                    }

                    if (SystemNo != null)
                    {
                        var vehicleLocationUrl = GlobalSetting.Instance.GpsHandlerEndPoint + "?Method=GetVehicleLocation&systemNo=" + SystemNo;

                        var vehicleLocationJson = await _client.GetStringAsync(vehicleLocationUrl);//SystemNo

                        var vehicleLocation = JsonConvert.DeserializeObject<TrackViewModel.TrackObject>(vehicleLocationJson);

                        // The null-conditional makes a missing Result compare as false, so it
                        // falls to the not-found alert rather than throwing.
                        if (vehicleLocation.Result?.Count > 0)
                        {
                            Latitude = vehicleLocation.Result[0].Latitude;
                            Longitude = vehicleLocation.Result[0].Longitude;

                            // The coordinates are appended as the server returned them, with no
                            // parsing or escaping.
                            Device.OpenUri(new Uri("https://www.google.com/maps/search/?api=1&query=" + Latitude + "," + Longitude));
                        }
                        else
                        {
                            await DialogService.ShowAlertAsync(Resx.AppResources.WarningVeNoFound, Resx.AppResources.WarningHeader, Resx.AppResources.WarningOk);
                        }
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(Resx.AppResources.WarningVeNoFound, Resx.AppResources.WarningHeader, Resx.AppResources.WarningOk);
                    }

                }
                else
                {
                    // Unlike Refresh, no alert is shown here. Only the flag changes.
                    IsLostConnection = true;
                }
            }
            catch (Exception)
            {
                // No answer from the GPS server: no error code, as when the server is down.
                await ExtractError(null, null);
            }

            // Reached after both success and caught failures, so the busy guard is released for
            // the next tap.
            IsBusy = false;
        }
    }
}
