/*
 * Shows the vehicles that run on one route and day, and opens a map at the current position of the
 * vehicle the user picks. InitializeAsync takes the trip criteria built by TrackByTripModel and
 * calls Refresh. Refresh loads the vehicle list, then fetches the GPS password and logs in to the
 * GPS handler through a shared HttpClient, keeping the login URL in a field. ToNextPage sends that
 * login URL again on the same client before asking for the vehicle list and a location, so Refresh
 * has to run first. Both methods send status codes to ExtractError, which shows an alert for each
 * code it knows and sets IsLostConnection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;
using BrinoRen.Helpers;
using BrinoRen.Models.GetTrackList;
using BrinoRen.Models.TrackByTrip;
using BrinoRen.Resx;
using BrinoRen.Services.GetTrackList;
using BrinoRen.Services.GetGPSPassword;
using BrinoRen.ViewModels.Base;
using BrinoRen.Models.GetGPSPassword;

namespace BrinoRen.ViewModels
{
    public class TrackByTripListViewModel : ViewModelBase
    {
        private IGetTrackListService _getTrackListService;
        private IGetGPSPasswordService _getGPSPasswordService;
        /// <summary>
        /// Trip criteria received from navigation. Only the entry at index 0 is read.
        /// </summary>
        private ObservableCollection<TrackByTripInfo> _PastTrackByTripInfo;
        private ObservableCollection<TrackVehiclesListInfo> _TrackListByTrip;
        private ObservableCollection<TrackVehiclesListInfo> _TrackVehiclesListInfoDetails;
        
        public TrackByTripListViewModel(IGetTrackListService getTrackListService, IGetGPSPasswordService getGPSPasswordService)
        {
            _getTrackListService = getTrackListService;
            _getGPSPasswordService = getGPSPasswordService;
        }

        /// <summary>
        /// Each read of these properties builds a new Command around the async method. Command does
        /// not wait for the task, so ToNextPage checks IsBusy itself to refuse a second run.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => await Refresh());

        public ICommand NextCommand => new Command(async () => await ToNextPage());

        public TrackVehiclesListInfo SelectedTrip
        {
            get => _selectedTrip;
            set
            {
                _selectedTrip = value;
                RaisePropertyChanged(() => SelectedTrip);
            }
        }

        public ObservableCollection<TrackByTripInfo> PastTrackByTripInfo
        {
            get => _PastTrackByTripInfo;
            set
            {
                _PastTrackByTripInfo = value;
                RaisePropertyChanged(() => PastTrackByTripInfo);
            }
        }

        public ObservableCollection<TrackVehiclesListInfo> TrackVehiclesListInfoDetails
        {
            get => _TrackVehiclesListInfoDetails;
            set
            {
                _TrackVehiclesListInfoDetails = value;
                RaisePropertyChanged(() => TrackVehiclesListInfoDetails);
            }
        }

        /// <summary>
        /// Only a collection of TrackByTripInfo starts loading; any other navigation data leaves
        /// the page empty. TrackByTripModel passes a collection with exactly one entry, which is
        /// what Refresh expects at index 0.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            if (navigationData is ObservableCollection<TrackByTripInfo> temp)
            {
                PastTrackByTripInfo = temp;

                await Refresh();
            }
        }

        private async Task Refresh()
        {
            IsBusy = true;

            // A new collection replaces the old one before loading, so a refresh never adds to
            // earlier results, and bindings see the swap through the property's change notice.
            TrackVehiclesListInfoDetails = new ObservableCollection<TrackVehiclesListInfo>();
            IsLostConnection = false;

            if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
            {
                // The query uses only the first criteria entry: its departure date as a
                // year-month-day string and the departure and return location codes.
                TrackVehiclesList trackList = await _getTrackListService.GetTrackListAsync(PastTrackByTripInfo[0].DepartDate, PastTrackByTripInfo[0].Depart.LocationCode, PastTrackByTripInfo[0].Return.LocationCode);
                // Status "0" means success. Any other status goes to ExtractError, and the GPS
                // login below still runs in both cases.
                if (trackList.Status == "0")
                {
                    foreach (var vehicle in trackList.TrackVehiclesInfoList)
                    {
                        TrackVehiclesListInfoDetails.Add(vehicle);
                    }
                }
                else
                {
                    await ExtractError(trackList.Status, trackList.Message);
                }

                //Get GPSPassword
                GPSPasswordInfo gpsPassword = await _getGPSPasswordService.GetGPSPasswordAsync();
                if (gpsPassword.Status == "0")
                {
                    // The password is URL-escaped where it goes into the query, so characters such
                    // as & or + in it keep the query string intact.
                    Password = gpsPassword.GPSPassword;
                    try
                    {
                        // The URL is kept in Url_Login because ToNextPage sends this same login
                        // request again before its own queries.
                        Url_Login = $"{GlobalSetting.Instance.GpsHandlerEndPoint}?Method=UserLogin&userName=fleetuser&password={Uri.EscapeDataString(Password)}&systemLang=en-us";
                        gpsPasswordObject gpsPasswordResult = JsonConvert.DeserializeObject<gpsPasswordObject>(await _client.GetStringAsync(Url_Login));
                        Res = gpsPasswordResult.Res;
                        Desc = gpsPasswordResult.Desc;
                        // The handler answers with JSON carrying Res and Desc. A Res equal to the
                        // text "false" means it refused the password.
                        if (Res == "false")
                        {
                            //GPS Password fail
                            await DialogService.ShowAlertAsync(AppResources.WarningInvalidGPSPassword, AppResources.WarningHeader, AppResources.WarningOk);
                            // Setting this flag shows the page as disconnected even though the
                            // login call itself returned.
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
                    await ExtractError(gpsPassword.Status, gpsPassword.Message);
                }
                //End GPSPassword
            }
            else
            {
                //No Internet Connection Available.
                IsLostConnection = true;
                await DialogService.ShowAlertAsync(AppResources.WarningNoConnection, AppResources.WarningHeader, AppResources.WarningOk);
            }

            IsBusy = false;
        }

        // variable select Track by Trip
        private TrackVehiclesListInfo _selectedTrip;
        // variable select Track by Trip
        public string TripVehicleNo;

        //GetPlateNumberToAccessTheGPS Variable
        private readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Built again from GlobalSetting on each read. ToNextPage requests it only after resending
        /// the login on the same client.
        /// </summary>
        private string Url_GetData => GlobalSetting.Instance.GpsHandlerEndPoint + "?Method=GetVehicleData&userName=fleetuser";
        private string Password;
        private string Url_Login;
        /// <summary>
        /// Handler identifier of the vehicle matched in ToNextPage. It stays null when no plate
        /// matches.
        /// </summary>
        private string SystemNo;
        //End Variable

        private string Latitude;
        private string Longitude;
        private string Res;
        private string Desc;
        /// <summary>
        /// Shape of the GetVehicleLocation reply. Only the coordinates of the first Result entry
        /// are used.
        /// </summary>
        public class TrackObject
        {
            public string Res { get; set; }
            public List<ResultArray> Result { get; set; }
        }
        public class ResultArray
        {
            public string Longitude { get; set; }
            public string Latitude { get; set; }
        }
        /// <summary>
        /// Shape of the GetVehicleData reply: results grouped by motorcade, each with its vehicles.
        /// Only VehNoF and SystemNo are read.
        /// </summary>
        public class TrackObject2
        {
            public string Res { get; set; }
            public List<ResultArray2> Result { get; set; }
        }
        public class ResultArray2
        {
            public Motorcade2 Motorcade { get; set; }
            public List<Vehicles2> Vehicles { get; set; }
        }
        public class Motorcade2
        {
            public string MotorcadeId { get; set; }
            public string MotorcadeName { get; set; }
        }
        public class Vehicles2
        {
            public string VehNoF { get; set; }
            public string SystemNo { get; set; }
        }

        /// <summary>
        /// Shape of the login reply read in Refresh.
        /// </summary>
        public class gpsPasswordObject
        {
            public string Res { get; set; }
            public string Desc { get; set; }
        }

        //page to next page
        private async Task ToNextPage()
        {
            // Guards against a second tap while a lookup is still running, because each command
            // run starts a new task.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // When offline, only IsLostConnection is set here, with no alert, unlike Refresh.
                if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
                {
                    //Get Track Vehicle Number
                    TripVehicleNo = SelectedTrip.VehicleRegNo;

                    //Access the GPS account first 
                    await _client.GetStringAsync(Url_Login);
                    //Access to Url of getting finding the plate number
                    TrackObject2 TrackResult2 = JsonConvert.DeserializeObject<TrackObject2>(await _client.GetStringAsync(Url_GetData));
                    // Cleared before the search so that a match left over from an earlier
                    // selection cannot stop the loops early or be sent for the wrong vehicle.
                    SystemNo = null;
                    //Find Vehicle number as same as the track by trip vehicle number
                    foreach (ResultArray2 resultArray2 in TrackResult2.Result)
                    {
                        foreach (Vehicles2 vehicles2 in resultArray2.Vehicles)
                        {
                            // Only the first seven characters of the handler's plate are compared.
                            // For example, "ABC1234-9" is cut to "ABC1234" and matches a trip
                            // plate of "ABC1234". A plate shorter than seven characters is
                            // compared whole because of Math.Min.
                            if (TripVehicleNo == vehicles2.VehNoF.Substring(0, Math.Min(7, vehicles2.VehNoF.Length)))
                            {
                                SystemNo = vehicles2.SystemNo;
                                break;
                            }
                        }
                        // The inner break leaves only the vehicle loop; this check also stops the
                        // motorcade loop once a match is found.
                        if (SystemNo != null) break;
                    }
                    if (SystemNo != null)
                    {
                        //Drive to google map
                        string Url_TrackGPS = $"{GlobalSetting.Instance.GpsHandlerEndPoint}?Method=GetVehicleLocation&systemNo={SystemNo}";
                        TrackObject TrackResult = JsonConvert.DeserializeObject<TrackObject>(await _client.GetStringAsync(Url_TrackGPS));
                        // The null-conditional comparison is false both when Result is null and
                        // when it is empty, so both cases show the not-found alert.
                        if (TrackResult.Result?.Count > 0)
                        {
                            Latitude = TrackResult.Result[0].Latitude;
                            Longitude = TrackResult.Result[0].Longitude;
                            // The latitude and longitude strings are joined as received into a
                            // Google Maps search query, so the map opens at the first reported
                            // position.
                            Device.OpenUri(new Uri("https://www.google.com/maps/search/?api=1&query=" + Latitude + "," + Longitude));
                        }
                        else
                        {
                            //There is no position for the vehicle.
                            await DialogService.ShowAlertAsync(AppResources.WarningVeNoFound, AppResources.WarningHeader, AppResources.WarningOk);
                        }
                    }
                    else
                    {
                        //There is no vehicle found.
                        await DialogService.ShowAlertAsync(AppResources.WarningVeNoFound, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }
                else
                {
                    IsLostConnection = true;
                }
            }
            catch (Exception)
            {
                // No answer from the GPS server: no error code, as when the server is down.
                await ExtractError(null, null);
            }

            // Reached after the catch as well, because the catch handles the exception without
            // rethrowing, so the busy state clears after a server failure too.
            IsBusy = false;
        }

        private bool _isLostConnection;
        public bool IsLostConnection
        {
            get => _isLostConnection;
            set
            {
                _isLostConnection = value;
                RaisePropertyChanged(() => IsLostConnection);
            }
        }

        private async Task ExtractError(string errorCode, string errorMsg)
        {
            // A code outside these cases, such as "3", shows nothing and leaves IsLostConnection
            // as it was.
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
                case "5": //Request limit exceeded
                    await DialogService.ShowAlertAsync(AppResources.ErrorRequestExceed, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                // The catch blocks pass null when the GPS handler gives no answer.
                case null: //No error code
                    await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
            }
        }
    }
}
