/*
 * Runs a traveler lookup screen. Two validated text inputs and a selected date are checked and
 * sent to IGetTravelerService; when the reply's status is "0", the entered values are passed as a
 * one-item collection to TrackListViewModel. InitializeAsync sets today, yesterday and tomorrow,
 * and Track tests the selected date against the last two, so InitializeAsync has to run before
 * Track for that window to mean anything. A failure at any step ends in an alert dialog instead of
 * navigation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using BrinoRen.Helpers;
using Newtonsoft.Json;
using System.Net.Http;
using BrinoRen.Resx;
using BrinoRen.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Globalization;
using BrinoRen.Validations;
using Plugin.Settings;
using BrinoRen.Services.GetTraveler;
using BrinoRen.Models.GetTraveler;
using BrinoRen.Models.GetLocationList;
using BrinoRen.Services.GetLocationList;
using static BrinoRen.ViewModels.TrackViewModel;

namespace BrinoRen.ViewModels
{
    public class TrackViewModel : ViewModelBase
    {
        #region BoardingPass No.  

        /// <summary>
        /// Both wrappers are created in the constructor, and AddValidations attaches their rules
        /// there; Track reads their Value after validating.
        /// </summary>
        ValidatableObject<string> _hpNo;
        ValidatableObject<string> _name;

        IGetTravelerService _getTravelerService;

        public ObservableCollection<RootObject> Employees;

        Traveler _traveler;
        DateTime _YesterdayDate;
        DateTime _TomorrowDate;
        DateTime _TodayDate;
        DateTime _dateSelected1;

        /// <summary>
        /// These hold the trimmed name, trimmed number and formatted date from the most recent
        /// Track call that got past the date check.
        /// </summary>
        string DepartureDate;
        string TName;
        string TPNo;

        /// <summary>
        /// The wrappers must exist before AddValidations runs, because it adds rules straight to
        /// their Validations lists.
        /// </summary>
        public TrackViewModel(IGetTravelerService getTravelerService)
        {
            _getTravelerService = getTravelerService;
            _hpNo = new ValidatableObject<string>();
            _name = new ValidatableObject<string>();

            AddValidations();
        }
        /// <summary>
        /// A new Command is built on each get. Running either command validates just one field,
        /// which refreshes that field's message without starting a lookup.
        /// </summary>
        public ICommand ValidataNameCommand => new Command(() => ValidataName());
        public ICommand ValidataBookNoCommand => new Command(() => ValidataBookNo());

        #endregion
        public ICommand TrackCommand => new Command(async () => await Track());

        /// <summary>
        /// These fields and the three properties below them raise no change notification, so
        /// setting them does not update bindings.
        /// </summary>
        public string _travelername;
        public string _pho;
        public string _dedate;

        public string Name { get { return _travelername; } set { _travelername = value; } }
        public string PNo { get { return _pho; } set { _pho = value; } }
        public string DepartDate { get { return _dedate; } set { _dedate = value; } }

        ObservableCollection<PastTravelerData> _TravelerReturnItemList;

        /// <summary>
        /// Every set raises a change notification, even when the new value equals the old one.
        /// </summary>
        public DateTime DateSelected1
        {
            get { return _dateSelected1; }
            set
            {
                _dateSelected1 = value;
                RaisePropertyChanged<DateTime>(() => DateSelected1);
            }
        }

        public DateTime YesterdayDate
        {
            get { return _YesterdayDate; }
            set
            {
                _YesterdayDate = value;
                RaisePropertyChanged<DateTime>(() => YesterdayDate);
            }
        }
        public DateTime TomorrowDate
        {
            get { return _TomorrowDate; }
            set
            {
                _TomorrowDate = value;
                RaisePropertyChanged<DateTime>(() => TomorrowDate);
            }
        }

        public DateTime TodayDate
        {
            get { return _TodayDate; }
            set
            {
                _TodayDate = value;
                RaisePropertyChanged<DateTime>(() => TodayDate);
            }
        }

        // Tour Calender
        public override async Task InitializeAsync(object navigationData)
        {
            // All three bounds are midnight values. With today at midnight of day D, the range is
            // D-1 to D+1, which admits three calendar days when the selected date also carries no
            // time.
            TodayDate = DateTime.Today;
            YesterdayDate = DateTime.Now.Date.AddDays(-1);
            TomorrowDate = DateTime.Now.Date.AddDays(1);
            // Task.FromResult is already completed, so this simply assigns TodayDate as the
            // default selection.
            DateSelected1 = await Task.FromResult(TodayDate);
        }
        // Tour Calender ends

        LocationList _locationList;
        IGetLocationListService _getLocationService;
        /// <summary>
        /// The setter raises no notification, so a bound view does not see replacements.
        /// </summary>
        public LocationList LocationList
        {
            get { return _locationList; }
            set
            {
                _locationList = value;
            }
        }

        public ObservableCollection<PastTravelerData> TravelerReturnItemList
        {
            get { return _TravelerReturnItemList; }
            set
            {
                _TravelerReturnItemList = value;
                RaisePropertyChanged(() => TravelerReturnItemList);
            }
        }

        public Traveler Traveler
        {
            get { return _traveler; }
            set
            {
                _traveler = value;
                RaisePropertyChanged(() => Traveler);
            }
        }


        #region getter and setter


        /// <summary>
        /// Validation rules are added only to the wrapper created in the constructor. A wrapper
        /// assigned here keeps only the rules it already carries.
        /// </summary>
        public ValidatableObject<string> TravelerName
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => TravelerName);
            }
        }
        #endregion

        #region Validation
        bool Validata()
        {
            // Both checks run before the && so that both fields refresh their messages.
            // `ValidataName() && ValidataBookNo()` would skip the second check once the first
            // fails.
            bool isValidName = ValidataName();
            bool isValidBookNo = ValidataBookNo();
            return isValidName && isValidBookNo;
        }

        bool ValidataBookNo()
        {
            return _hpNo.Validate();
        }
        bool ValidataName()
        {
            return _name.Validate();
        }

        void AddValidations()
        {
            // HpNo reports the contact-required message and the name field reports the
            // name-required message.
            _hpNo.Validations.Add(new IsNotNullOrEmptyRule<string>
            { ValidationMessage = AppResources.ValidationContactRequired });
            _name.Validations.Add(new IsNotNullOrEmptyRule<string>
            { ValidationMessage = AppResources.ValidationNameRequired });
            
        }

        public ValidatableObject<string> HpNo
        {
            get { return _hpNo; }
            set
            {
                _hpNo = value;
                RaisePropertyChanged(() => HpNo);
            }
        }
        #endregion

        /// <summary>
        /// Runs the whole lookup with IsBusy set, and clears it at the end. If the service call or
        /// navigation throws, the lost-connection alert is shown instead.
        /// </summary>
        async Task Track()
        {
            // IsBusy is cleared only after the try/catch completes, so it stays true through every
            // alert awaited inside.
            IsBusy = true;

            try
            {
                if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
                {
                    // Both fields' validation messages are refreshed, and an empty or blank field
                    // stops the lookup.
                    if (Validata())
                    {
                        // The invariant culture fixes the Gregorian calendar and ASCII digits
                        // whatever the device locale is, giving a four-digit year and a
                        // zero-padded month and day joined by hyphens.
                        DepartureDate = DateSelected1.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        // Both ends are inclusive, so a selection exactly equal to YesterdayDate
                        // or TomorrowDate passes.
                        if (DateSelected1 >= YesterdayDate && DateSelected1 <= TomorrowDate)
                        {
                            // The navigation payload is built before the service call from the
                            // same trimmed values that are sent, so the next page gets exactly
                            // what was queried.
                            ObservableCollection<PastTravelerData> PastData = new ObservableCollection<PastTravelerData>();
                            TName = TravelerName.Value.Trim();
                            TPNo = HpNo.Value.Trim();
                            PastData.Add(new PastTravelerData
                            {
                                Name = TName,
                                PNo = TPNo,
                                DepartDate = DepartureDate
                            });
                            var res = await _getTravelerService.GetTravelerAsync(TName, TPNo, DepartureDate);
                            // Only the exact string "0" leads to navigation; any other status
                            // shows the no-record warning.
                            if (res.Status == "0")
                            {
                                await NavigationService.NavigateToAsync<TrackListViewModel>(PastData);
                            }

                            else 
                            {
                                await DialogService.ShowAlertAsync(AppResources.WarningNoRecord, AppResources.WarningHeader, AppResources.WarningOk);
                            }
                        }
                        else
                        {
                            // This is reached when the selected date falls outside the
                            // yesterday-to-tomorrow window.
                            await DialogService.ShowAlertAsync(AppResources.WarningErrorCriteria, AppResources.WarningHeader, AppResources.WarningOk);
                        }
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(AppResources.WarningEmptyField, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }

                else
                {
                    await DialogService.ShowAlertAsync(AppResources.WarningNoConnection, AppResources.WarningHeader, AppResources.WarningOk);
                }
            }
            catch (Exception)
            {
                // Any exception thrown inside the try block lands here, including one from
                // navigation or from an alert, and every such exception shows this same message.
                await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer, AppResources.ErrorHeader, AppResources.ErrorOk);
            }

            IsBusy = false;

        }

        /// <summary>
        /// This is the item type of the one-element collection handed to TrackListViewModel as
        /// navigation data.
        /// </summary>
        public class PastTravelerData
        {
            public string Name { get; set; }
            public string PNo { get; set; }
            public string DepartDate { get; set; }
        }

        /// <summary>
        /// Res and each coordinate are kept as strings, so any numeric parsing is left to the code
        /// that reads them.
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

        public class RootObject
        {
            public string VehNoF { get; set; }   // bus number  
            public string SystemNo { get; set; }    // machineid  
        }
    }

    /// <summary>
    /// Each result pairs one Motorcade2 with a list of Vehicles2, so one response can carry several
    /// motorcades and their vehicles.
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
        public string VehNoF { get; set; }   // bus number  
        public string SystemNo { get; set; }    // machineid  
    }

}
