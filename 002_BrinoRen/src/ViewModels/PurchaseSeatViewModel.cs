/*
 * Drives the seat-choosing step of a one-way or two-way purchase. It receives the chosen trips as
 * navigation data, loads the shared seat templates and each leg's seat availability, and hands
 * each deck's template-and-availability pair to the view through MessagingCenter. Seat taps arrive
 * through the deck commands and toggle entries in SeatSelected1 or SeatSelected2. Next checks that
 * each leg holds exactly its TotalCount of seats, then builds DepartReturnSeatItem records for
 * PurchasePassengerViewModel. InitializeAsync must run first, because it sets
 * DepartReturnTripItemList and IsTwoWay, which Refresh, tab colouring and validation all read.
 * IsBusy is the shared guard that blocks seat taps and Next while a load or navigation is running.
 */
namespace BrinoRen.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    using BrinoRen.Helpers;
    using BrinoRen.Models.GetSeatTemplate;
    using BrinoRen.Models.InfantItem;
    using BrinoRen.Models.PurchaseItem;
    using BrinoRen.Models.SearchTrip;
    using BrinoRen.Resx;
    using BrinoRen.Services.GetSeatTemplate;
    using BrinoRen.Services.SearchTrip;
    using BrinoRen.ViewModels.Base;

    public class PurchaseSeatViewModel : ViewModelBase
    {
        private readonly ISearchTripService _searchTripService;
        private readonly IGetSeatTemplateService _getSeatTemplateService;
        private ObservableCollection<DepartReturnTripItem> _departReturnTripItemList;
        private SeatTemplateList _baseSeatTemplateList;
        /// <summary>
        /// Fields ending in 1 belong to the first entry of DepartReturnTripItemList, searched with
        /// "D" on two-way trips. Fields ending in 2 belong to the second entry, searched with "R",
        /// and are only filled when IsTwoWay is set.
        /// </summary>
        private SearchTripInfo _searchTripInfo1;
        private SearchTripInfo _searchTripInfo2;
        private SeatTemplate _seatTemplate1;
        private SeatTemplate _seatTemplate2;
        /// <summary>
        /// Per-deck bundles that SetSeatTemplate1 and SetSeatTemplate2 build and send to the view.
        /// The Lower bundle stays a freshly created object when the leg has a single deck.
        /// </summary>
        private SeatTemplateAvailable _seatTemplateAvailableUpper1;
        private SeatTemplateAvailable _seatTemplateAvailableLower1;
        private SeatTemplateAvailable _seatTemplateAvailableUpper2;
        private SeatTemplateAvailable _seatTemplateAvailableLower2;
        private ObservableCollection<SeatTemplate> _baseSeatTemplate;
        private ObservableCollection<TripInfo> _tripInfo1;
        private ObservableCollection<TripInfo> _tripInfo2;
        private ObservableCollection<UpperLowerDeck> _upperDeck1;
        private ObservableCollection<UpperLowerDeck> _upperDeck2;
        private ObservableCollection<UpperLowerDeck> _lowerDeck1;
        private ObservableCollection<UpperLowerDeck> _lowerDeck2;
        /// <summary>
        /// Seats tapped for each leg. They stay null until the first tap, and ToNextPage replaces
        /// them with Deck 0 placeholders when the leg does not allow seat choice.
        /// </summary>
        private ObservableCollection<SeatSelected> _seatSelected1;
        private ObservableCollection<SeatSelected> _seatSelected2;
        private ObservableCollection<Infant> _infantDobList;
        private ObservableCollection<SeatSelected> _infantSeatSelected1;
        private ObservableCollection<SeatSelected> _infantSeatSelected2;
        private Infant _infantSelected1;
        private Infant _infantSelected2;
        /// <summary>
        /// Copied from the leg's TripInfo AllowSeat flag in Refresh. When false, no seat map is
        /// sent and validation of that leg always passes.
        /// </summary>
        private bool _deckAllowSeat1;
        private bool _deckAllowSeat2;
        private bool _isValid1;
        private bool _isValid2;
        private string _errorMessage1;
        private string _errorMessage2;
        private string _nonInfantText;
        private string _infantText;
        private bool _isTwoWay;
        private bool _isChoosingInfant;
        private bool _oneWayVisibility;
        private bool _twoWayVisibility;
        private Color _departTabColor;
        private Color _returnTabColor;
        private Color _notChoosingInfantColor;
        private Color _choosingInfantColor;
        private bool _isLostConnection;

        /// <summary>
        /// Highlight colour that ChangeTabColor and ChangeInfantColor swap with Transparent or
        /// White.
        /// </summary>
        public Color MainColor { get; set; }

        public PurchaseSeatViewModel(
            ISearchTripService searchTripService,
            IGetSeatTemplateService getSeatTemplateService)
        {
            _searchTripService = searchTripService;
            _getSeatTemplateService = getSeatTemplateService;

            MainColor = Color.FromHex("#84FFFF");
        }

        #region -- Public properties --

        /// <summary>
        /// Set only by InitializeAsync. Index 0 is the first leg and index 1 the second, and no
        /// other index is read.
        /// </summary>
        public ObservableCollection<DepartReturnTripItem> DepartReturnTripItemList
        {
            get { return _departReturnTripItemList; }
            set
            {
                _departReturnTripItemList = value;
                RaisePropertyChanged(() => DepartReturnTripItemList);
            }
        }

        public SeatTemplateList BaseSeatTemplateList
        {
            get { return _baseSeatTemplateList; }
            set
            {
                _baseSeatTemplateList = value;
                RaisePropertyChanged(() => BaseSeatTemplateList);
            }
        }

        public SearchTripInfo SearchTripInfo1
        {
            get { return _searchTripInfo1; }
            set
            {
                _searchTripInfo1 = value;
                RaisePropertyChanged(() => SearchTripInfo1);
            }
        }

        public SearchTripInfo SearchTripInfo2
        {
            get { return _searchTripInfo2; }
            set
            {
                _searchTripInfo2 = value;
                RaisePropertyChanged(() => SearchTripInfo2);
            }
        }

        /// <summary>
        /// The full template catalogue that FindMatchSeat scans by SeatTemplateCode. It must be
        /// loaded before either SetSeatTemplate method runs.
        /// </summary>
        public ObservableCollection<SeatTemplate> BaseSeatTemplate
        {
            get { return _baseSeatTemplate; }
            set
            {
                _baseSeatTemplate = value;
                RaisePropertyChanged(() => BaseSeatTemplate);
            }
        }

        public ObservableCollection<TripInfo> TripInfo1
        {
            get { return _tripInfo1; }
            set
            {
                _tripInfo1 = value;
                RaisePropertyChanged(() => TripInfo1);
            }
        }

        public ObservableCollection<TripInfo> TripInfo2
        {
            get { return _tripInfo2; }
            set
            {
                _tripInfo2 = value;
                RaisePropertyChanged(() => TripInfo2);
            }
        }

        public SeatTemplate SeatTemplate1
        {
            get { return _seatTemplate1; }
            set
            {
                _seatTemplate1 = value;
                RaisePropertyChanged(() => SeatTemplate1);
            }
        }

        public SeatTemplate SeatTemplate2
        {
            get { return _seatTemplate2; }
            set
            {
                _seatTemplate2 = value;
                RaisePropertyChanged(() => SeatTemplate2);
            }
        }

        public SeatTemplateAvailable SeatTemplateAvailableUpper1
        {
            get { return _seatTemplateAvailableUpper1; }
            set
            {
                _seatTemplateAvailableUpper1 = value;
                RaisePropertyChanged(() => SeatTemplateAvailableUpper1);
            }
        }

        public SeatTemplateAvailable SeatTemplateAvailableUpper2
        {
            get { return _seatTemplateAvailableUpper2; }
            set
            {
                _seatTemplateAvailableUpper2 = value;
                RaisePropertyChanged(() => SeatTemplateAvailableUpper2);
            }
        }

        public SeatTemplateAvailable SeatTemplateAvailableLower1
        {
            get { return _seatTemplateAvailableLower1; }
            set
            {
                _seatTemplateAvailableLower1 = value;
                RaisePropertyChanged(() => SeatTemplateAvailableLower1);
            }
        }

        public SeatTemplateAvailable SeatTemplateAvailableLower2
        {
            get { return _seatTemplateAvailableLower2; }
            set
            {
                _seatTemplateAvailableLower2 = value;
                RaisePropertyChanged(() => SeatTemplateAvailableLower2);
            }
        }

        /// <summary>
        /// Built from the search result's deck lists by GetUpperLower, so they are null when the
        /// server sent no list. Only element 0 of each is read, in SetSeatTemplate1 and
        /// SetSeatTemplate2.
        /// </summary>
        public ObservableCollection<UpperLowerDeck> UpperDeck1
        {
            get { return _upperDeck1; }
            set
            {
                _upperDeck1 = value;
                RaisePropertyChanged(() => UpperDeck1);
            }
        }

        public ObservableCollection<UpperLowerDeck> UpperDeck2
        {
            get { return _upperDeck2; }
            set
            {
                _upperDeck2 = value;
                RaisePropertyChanged(() => UpperDeck2);
            }
        }

        public ObservableCollection<UpperLowerDeck> LowerDeck1
        {
            get { return _lowerDeck1; }
            set
            {
                _lowerDeck1 = value;
                RaisePropertyChanged(() => LowerDeck1);
            }
        }

        public ObservableCollection<UpperLowerDeck> LowerDeck2
        {
            get { return _lowerDeck2; }
            set
            {
                _lowerDeck2 = value;
                RaisePropertyChanged(() => LowerDeck2);
            }
        }

        public ObservableCollection<SeatSelected> SeatSelected1
        {
            get { return _seatSelected1; }
            set
            {
                _seatSelected1 = value;
                RaisePropertyChanged(() => SeatSelected1);
            }
        }

        public ObservableCollection<SeatSelected> SeatSelected2
        {
            get { return _seatSelected2; }
            set
            {
                _seatSelected2 = value;
                RaisePropertyChanged(() => SeatSelected2);
            }
        }

        public ObservableCollection<Infant> InfantDobList
        {
            get { return _infantDobList; }
            set
            {
                _infantDobList = value;
                RaisePropertyChanged(() => InfantDobList);
            }
        }

        public ObservableCollection<SeatSelected> InfantSeatSelected1
        {
            get { return _infantSeatSelected1; }
            set
            {
                _infantSeatSelected1 = value;
                RaisePropertyChanged(() => InfantSeatSelected1);
            }
        }

        public ObservableCollection<SeatSelected> InfantSeatSelected2
        {
            get { return _infantSeatSelected2; }
            set
            {
                _infantSeatSelected2 = value;
                RaisePropertyChanged(() => InfantSeatSelected2);
            }
        }

        public Infant InfantSelected1
        {
            get { return _infantSelected1; }
            set
            {
                _infantSelected1 = value;
                RaisePropertyChanged(() => InfantSelected1);
            }
        }

        public Infant InfantSelected2
        {
            get { return _infantSelected2; }
            set
            {
                _infantSelected2 = value;
                RaisePropertyChanged(() => InfantSelected2);
            }
        }

        public bool DeckAllowSeat1
        {
            get { return _deckAllowSeat1; }
            set
            {
                _deckAllowSeat1 = value;
                RaisePropertyChanged(() => DeckAllowSeat1);
            }
        }

        public bool DeckAllowSeat2
        {
            get { return _deckAllowSeat2; }
            set
            {
                _deckAllowSeat2 = value;
                RaisePropertyChanged(() => DeckAllowSeat2);
            }
        }

        /// <summary>
        /// Written by SeatCount1 and SeatCount2 on each Validate call, and reset to true at the
        /// start of Refresh.
        /// </summary>
        public bool IsValid1
        {
            get { return _isValid1; }
            set
            {
                _isValid1 = value;
                RaisePropertyChanged(() => IsValid1);
            }
        }

        public bool IsValid2
        {
            get { return _isValid2; }
            set
            {
                _isValid2 = value;
                RaisePropertyChanged(() => IsValid2);
            }
        }

        /// <summary>
        /// An empty string means that leg passed validation. ToNextPage compares against "" to
        /// decide which warnings to show.
        /// </summary>
        public string ErrorMessage1
        {
            get { return _errorMessage1; }
            set
            {
                _errorMessage1 = value;
                RaisePropertyChanged(() => ErrorMessage1);
            }
        }

        public string ErrorMessage2
        {
            get { return _errorMessage2; }
            set
            {
                _errorMessage2 = value;
                RaisePropertyChanged(() => ErrorMessage2);
            }
        }

        public string NonInfantText
        {
            get { return _nonInfantText; }
            set
            {
                _nonInfantText = value;
                RaisePropertyChanged(() => NonInfantText);
            }
        }

        public string InfantText
        {
            get { return _infantText; }
            set
            {
                _infantText = value;
                RaisePropertyChanged(() => InfantText);
            }
        }

        /// <summary>
        /// Set in InitializeAsync from the list size. Refresh uses it to choose between one or two
        /// searches, and ToNextPage and Validate use it to decide whether leg 2 is checked and
        /// sent.
        /// </summary>
        public bool IsTwoWay
        {
            get { return _isTwoWay; }
            set
            {
                _isTwoWay = value;
                RaisePropertyChanged(() => IsTwoWay);
            }
        }

        public bool IsChoosingInfant
        {
            get { return _isChoosingInfant; }
            set
            {
                _isChoosingInfant = value;
                RaisePropertyChanged(() => IsChoosingInfant);
                // Recomputing the colours on every set keeps ChoosingInfantColor and
                // NotChoosingInfantColor in step with the flag without a separate call.
                ChangeInfantColor();
            }
        }

        public bool OneWayVisibility
        {
            get { return _oneWayVisibility; }
            set
            {
                _oneWayVisibility = value;
                RaisePropertyChanged(() => OneWayVisibility);
                // ChangeTabColor reads IsTwoWay, so IsTwoWay must already hold its final value
                // before the first set here. InitializeAsync assigns it before calling Refresh.
                ChangeTabColor();
            }
        }

        public bool TwoWayVisibility
        {
            get { return _twoWayVisibility; }
            set
            {
                _twoWayVisibility = value;
                RaisePropertyChanged(() => TwoWayVisibility);
                ChangeTabColor();
            }
        }

        public Color DepartTabColor
        {
            get { return _departTabColor; }
            set
            {
                _departTabColor = value;
                RaisePropertyChanged(() => DepartTabColor);
            }
        }

        public Color ReturnTabColor
        {
            get { return _returnTabColor; }
            set
            {
                _returnTabColor = value;
                RaisePropertyChanged(() => ReturnTabColor);
            }
        }

        public Color NotChoosingInfantColor
        {
            get { return _notChoosingInfantColor; }
            set
            {
                _notChoosingInfantColor = value;
                RaisePropertyChanged(() => NotChoosingInfantColor);
            }
        }

        public Color ChoosingInfantColor
        {
            get { return _choosingInfantColor; }
            set
            {
                _choosingInfantColor = value;
                RaisePropertyChanged(() => ChoosingInfantColor);
            }
        }

        /// <summary>
        /// Set when connectivity is missing or when ExtractError handles a listed status code. It
        /// is cleared only at the start of Refresh, which RefreshCommand re-runs.
        /// </summary>
        public bool IsLostConnection
        {
            get { return _isLostConnection; }
            set
            {
                _isLostConnection = value;
                RaisePropertyChanged(() => IsLostConnection);
            }
        }

        /// <summary>
        /// The depart and return commands only switch which leg's panel is visible. Tab colours
        /// follow through the visibility setters.
        /// </summary>
        public ICommand OnSelecteDepartCommand => new Command(GotoDepart);

        public ICommand OnSelecteReturnCommand => new Command(GotoReturn);

        /// <summary>
        /// DeckOne records taps as Deck 1 and DeckTwo as Deck 2, both for the first leg. The
        /// parameter is the tapped seat's name.
        /// </summary>
        public ICommand OnSelectDeckOne1 => new Command<string>(seatName =>
        {
            SelectUpperSeat1(seatName);
        });

        public ICommand OnSelectDeckTwo1 => new Command<string>(seatName =>
        {
            SelectLowerSeat1(seatName);
        });

        /// <summary>
        /// Same pairing as above, but for the second leg's SeatSelected2.
        /// </summary>
        public ICommand OnSelectDeckOne2 => new Command<string>(seatName =>
        {
            SelectUpperSeat2(seatName);
        });

        public ICommand OnSelectDeckTwo2 => new Command<string>(seatName =>
        {
            SelectLowerSeat2(seatName);
        });

        public ICommand NextCommand => new Command(async () => await ToNextPage());

        public ICommand RefreshCommand => new Command(async () => await Refresh());

        #endregion

        #region -- Private helpers --

        /// <summary>
        /// Any navigation data that is not an ObservableCollection of DepartReturnTripItem is
        /// ignored, and nothing is loaded.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            if (navigationData is ObservableCollection<DepartReturnTripItem> data)
            {
                DepartReturnTripItemList = data;
                // Infant dates are taken from the first leg only. Index 0 must exist, so an empty
                // collection throws here.
                InfantDobList = new ObservableCollection<Infant>(DepartReturnTripItemList[0].DepartReturnItem.InfantDobList);
                // Any count other than one is treated as two-way, though only entries 0 and 1 are
                // ever used.
                IsTwoWay = DepartReturnTripItemList.Count == 1 ? false : true;

                await Refresh();
            }
        }

        /// <summary>
        /// Reloads everything for the current DepartReturnTripItemList. Templates come first, then
        /// leg 1, then leg 2 only if leg 1 succeeded. Every non-zero status stops the chain at that
        /// point.
        /// </summary>
        private async Task Refresh()
        {
            // Holding IsBusy for the whole load makes seat taps and Next return early until the
            // decks have been sent.
            IsBusy = true;

            // Resets the view to the depart tab, the non-infant mode, and a valid, connected state
            // before any request. That way a retry starts from the same point as the first load.
            IsChoosingInfant = false;
            OneWayVisibility = true;
            TwoWayVisibility = false;
            DeckAllowSeat1 = true;
            DeckAllowSeat2 = true;
            IsValid1 = true;
            IsValid2 = true;
            IsLostConnection = false;

            // Without connectivity no request is made, and only IsLostConnection is raised.
            if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
            {
                BaseSeatTemplateList = await _getSeatTemplateService.GetSeatTemplateAsync();
                // Only status "0" continues. Any other status goes to ExtractError, and no trip
                // search is made.
                if (BaseSeatTemplateList.Status == "0")
                {
                    // The catalogue has to be in BaseSeatTemplate before SetSeatTemplate1/2 run,
                    // because FindMatchSeat scans it.
                    BaseSeatTemplate = await GetSeatTemplate(BaseSeatTemplateList.SeatTemplates);
                    if (IsTwoWay == false)
                    {
                        SearchTripInfo1 = await _searchTripService.SearchTripAsync(DepartReturnTripItemList[0].TripID);
                        if (SearchTripInfo1.Status == "0")
                        {
                            TripInfo1 = await GetTripInfo(SearchTripInfo1.TripInfo);
                            UpperDeck1 = await GetUpperLower(SearchTripInfo1.SeatTemplateCode1_UpperDeck);
                            LowerDeck1 = await GetUpperLower(SearchTripInfo1.SeatTemplateCode2_LowerDeck);
                            // Reads the first TripInfo entry, so the search result must contain at
                            // least one. Awaiting an already-completed task just yields the value.
                            DeckAllowSeat1 = await Task.FromResult(TripInfo1[0].AllowSeat);

                            // When seat choice is not allowed, no template is sent to the view.
                            // ToNextPage later fills this leg with Deck 0 placeholders.
                            if (DeckAllowSeat1)
                            {
                                await SetSeatTemplate1();
                            }
                        }
                        else
                        {
                            await ExtractError(SearchTripInfo1.Status, SearchTripInfo1.Message);
                        }
                    }
                    else
                    {
                        // The two-way search passes "D" for the first leg here and "R" for the
                        // second leg below.
                        SearchTripInfo1 = await _searchTripService.SearchTwoWayTripAsync(DepartReturnTripItemList[0].TripID, "D");
                        if (SearchTripInfo1.Status == "0")
                        {
                            TripInfo1 = await GetTripInfo(SearchTripInfo1.TripInfo);
                            UpperDeck1 = await GetUpperLower(SearchTripInfo1.SeatTemplateCode1_UpperDeck);
                            LowerDeck1 = await GetUpperLower(SearchTripInfo1.SeatTemplateCode2_LowerDeck);
                            DeckAllowSeat1 = await Task.FromResult(TripInfo1[0].AllowSeat);

                            if (DeckAllowSeat1)
                            {
                                await SetSeatTemplate1();
                            }

                            // The second leg is searched only after the first leg's search
                            // returned "0". If leg 1 fails, only its error is shown, and leg 2
                            // stays unloaded.
                            SearchTripInfo2 = await _searchTripService.SearchTwoWayTripAsync(DepartReturnTripItemList[1].TripID, "R");
                            if (SearchTripInfo2.Status == "0")
                            {
                                TripInfo2 = await GetTripInfo(SearchTripInfo2.TripInfo);
                                UpperDeck2 = await GetUpperLower(SearchTripInfo2.SeatTemplateCode1_UpperDeck);
                                LowerDeck2 = await GetUpperLower(SearchTripInfo2.SeatTemplateCode2_LowerDeck);
                                DeckAllowSeat2 = await Task.FromResult(TripInfo2[0].AllowSeat);

                                if (DeckAllowSeat2)
                                {
                                    await SetSeatTemplate2();
                                }
                            }
                            else
                            {
                                await ExtractError(SearchTripInfo2.Status, SearchTripInfo2.Message);
                            }
                        }
                        else
                        {
                            await ExtractError(SearchTripInfo1.Status, SearchTripInfo1.Message);
                        }
                    }
                }
                else
                {
                    // A failed template request stops the whole load, so neither leg is searched.
                    await ExtractError(BaseSeatTemplateList.Status, BaseSeatTemplateList.Message);
                }
            }
            else
            {
                IsLostConnection = true;
            }

            // Cleared on every path that completes normally, including the error and no-connection
            // paths.
            IsBusy = false;
        }

        /// <summary>
        /// Maps a non-zero status code to a localized alert and raises IsLostConnection so the
        /// retry view can show. Codes other than "1", "2", "3", "5" and null produce no alert and
        /// leave IsLostConnection as it was.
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

                // A null status takes its own branch and gets the lost-connection-to-server text.
                case null:
                    await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
            }
        }

        /// <summary>
        /// The three helpers wrap a list copy in an already-completed task, so awaiting them does
        /// not yield. GetTripInfo and GetSeatTemplate pass the list straight to the
        /// ObservableCollection constructor.
        /// </summary>
        private async Task<ObservableCollection<TripInfo>> GetTripInfo(List<TripInfo> o)
        {
            return await Task.FromResult(new ObservableCollection<TripInfo>(o));
        }

        private async Task<ObservableCollection<SeatTemplate>> GetSeatTemplate(List<SeatTemplate> o)
        {
            return await Task.FromResult(new ObservableCollection<SeatTemplate>(o));
        }

        /// <summary>
        /// Unlike the other two helpers, this one returns null for a null list instead of building
        /// a collection.
        /// </summary>
        private async Task<ObservableCollection<UpperLowerDeck>> GetUpperLower(List<UpperLowerDeck> o)
        {
            if (o != null)
            {
                return await Task.FromResult(new ObservableCollection<UpperLowerDeck>(o));
            }

            return null;
        }

        /// <summary>
        /// Validates the seat counts, builds one DepartReturnSeatItem per leg and navigates onward.
        /// When validation fails, it shows the stored error messages instead.
        /// </summary>
        private async Task ToNextPage()
        {
            // Stops a second tap from running while a previous navigation or a Refresh is still
            // under way.
            if (IsBusy == true)
                return;

            IsBusy = true;

            if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
            {
                if (Validate())
                {
                    // For a leg without seat choice, one seat entry per TotalCount is still needed
                    // downstream. For example, TotalCount 3 yields three entries with Deck 0 and
                    // no SeatID.
                    if (!DeckAllowSeat1)
                    {
                        // fill in all with deck 0
                        SeatSelected1 = new ObservableCollection<SeatSelected>();
                        for (int i = 0; i < DepartReturnTripItemList[0].DepartReturnItem.TotalCount; i++)
                        {
                            SeatSelected1.Add(new SeatSelected { Deck = 0 });
                        }
                    }

                    // Entry 0 always describes the first leg. Entry 1 is added only for two-way
                    // trips, so the next page sees one or two items in leg order.
                    ObservableCollection<DepartReturnSeatItem> data = new ObservableCollection<DepartReturnSeatItem>();

                    // SeatSelected is copied into a new List, so later toggles on the
                    // ObservableCollection do not add or remove entries in the data sent onward.
                    data.Add(
                        new DepartReturnSeatItem
                        {
                            DepartReturnItem = DepartReturnTripItemList[0].DepartReturnItem,
                            TripID = DepartReturnTripItemList[0].TripID,
                            SearchTripInfo = TripInfo1[0],
                            SelectedTripInfo = DepartReturnTripItemList[0].SelectedTripInfo,
                            SeatSelected = new List<SeatSelected>(SeatSelected1)
                        });

                    if (IsTwoWay == true)
                    {
                        if (!DeckAllowSeat2)
                        {
                            // fill in all with deck 0
                            SeatSelected2 = new ObservableCollection<SeatSelected>();
                            for (int i = 0; i < DepartReturnTripItemList[1].DepartReturnItem.TotalCount; i++)
                            {
                                SeatSelected2.Add(new SeatSelected { Deck = 0 });
                            }
                        }

                        data.Add(
                            new DepartReturnSeatItem
                            {
                                DepartReturnItem = DepartReturnTripItemList[1].DepartReturnItem,
                                TripID = DepartReturnTripItemList[1].TripID,
                                SearchTripInfo = TripInfo2[0],
                                SelectedTripInfo = DepartReturnTripItemList[1].SelectedTripInfo,
                                SeatSelected = new List<SeatSelected>(SeatSelected2)
                            });
                    }

                    // IsBusy stays true during navigation and is cleared after it returns.
                    await NavigationService.NavigateToAsync<PurchasePassengerViewModel>(data);
                }
                else
                {
                    // Only non-empty messages are shown. One-way trips look at ErrorMessage1
                    // alone, because ErrorMessage2 is not refreshed by Validate in that case.
                    if (IsTwoWay == false)
                    {
                        if (ErrorMessage1 != "")
                        {
                            await DialogService.ShowAlertAsync(ErrorMessage1, AppResources.WarningHeader, AppResources.WarningOk);
                        }
                    }
                    else
                    {
                        // When both legs fail, their two messages are joined with ", " into one
                        // alert. Otherwise only the failing leg's message is shown.
                        if (ErrorMessage1 != "" && ErrorMessage2 != "")
                        {
                            await DialogService.ShowAlertAsync(ErrorMessage1 + ", " + ErrorMessage2, AppResources.WarningHeader, AppResources.WarningOk);
                        }
                        else if (ErrorMessage1 != "")
                        {
                            await DialogService.ShowAlertAsync(ErrorMessage1, AppResources.WarningHeader, AppResources.WarningOk);
                        }
                        else if (ErrorMessage2 != "")
                        {
                            await DialogService.ShowAlertAsync(ErrorMessage2, AppResources.WarningHeader, AppResources.WarningOk);
                        }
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
        /// Builds the first leg's deck bundles and sends them to the view. A leg with Deck 1 sends
        /// only the Upper bundle, and a leg with more than one deck sends both. TripInfo1,
        /// UpperDeck1 and LowerDeck1 must already be loaded.
        /// </summary>
        private async Task SetSeatTemplate1()
        {
            // Both bundles start empty, so a single-deck leg leaves Lower as a fresh object. The
            // final check relies on its Deck being 0.
            SeatTemplateAvailableUpper1 = new SeatTemplateAvailable();
            SeatTemplateAvailableLower1 = new SeatTemplateAvailable();

            // The deck count comes from TripInfo1's first entry, not from which deck lists are
            // non-null.
            if (TripInfo1[0].Deck == 1)
            {
                // A single-deck leg may carry its layout under either code. Whichever is present
                // is sent as the Deck 1 upper bundle.
                if (TripInfo1[0].SeatTemplateCode1_UpperDeck != null)
                {
                    SeatTemplateAvailableUpper1 = new SeatTemplateAvailable
                    {
                        SeatTemplate = await FindMatchSeat(TripInfo1[0].SeatTemplateCode1_UpperDeck),
                        SeatAvailable = UpperDeck1[0],
                        Deck = 1
                    };
                }
                else
                {
                    // Here the lower-deck code and availability are placed in the Upper bundle, so
                    // the view shows them on the Deck 1 map.
                    SeatTemplateAvailableUpper1 = new SeatTemplateAvailable
                    {
                        SeatTemplate = await FindMatchSeat(TripInfo1[0].SeatTemplateCode2_LowerDeck),
                        SeatAvailable = LowerDeck1[0],
                        Deck = 1
                    };
                }
            }
            else
            {
                // For more than one deck, both codes and both availability lists are used, which
                // expects UpperDeck1 and LowerDeck1 to be non-null.
                SeatTemplateAvailableUpper1 = new SeatTemplateAvailable
                {
                    SeatTemplate = await FindMatchSeat(TripInfo1[0].SeatTemplateCode1_UpperDeck),
                    SeatAvailable = UpperDeck1[0],
                    Deck = 1
                };

                SeatTemplateAvailableLower1 = new SeatTemplateAvailable
                {
                    SeatTemplate = await FindMatchSeat(TripInfo1[0].SeatTemplateCode2_LowerDeck),
                    SeatAvailable = LowerDeck1[0],
                    Deck = 2
                };
            }

            // The Upper bundle is always sent. The Lower bundle is sent only when the branch above
            // gave it Deck 2.
            MessagingCenter.Send(this, MessageKeys.SetUpperSeat1, SeatTemplateAvailableUpper1);
            if (SeatTemplateAvailableLower1.Deck != 0)
            {
                MessagingCenter.Send(this, MessageKeys.SetLowerSeat1, SeatTemplateAvailableLower1);
            }
        }

        /// <summary>
        /// Same steps as SetSeatTemplate1, using the second leg's TripInfo2, UpperDeck2 and
        /// LowerDeck2 and the SetUpperSeat2 and SetLowerSeat2 messages.
        /// </summary>
        private async Task SetSeatTemplate2()
        {
            SeatTemplateAvailableUpper2 = new SeatTemplateAvailable();
            SeatTemplateAvailableLower2 = new SeatTemplateAvailable();

            if (TripInfo2[0].Deck == 1)
            {
                if (TripInfo2[0].SeatTemplateCode1_UpperDeck != null)
                {
                    SeatTemplateAvailableUpper2 = new SeatTemplateAvailable
                    {
                        SeatTemplate = await FindMatchSeat(TripInfo2[0].SeatTemplateCode1_UpperDeck),
                        SeatAvailable = UpperDeck2[0],
                        Deck = 1
                    };
                }
                else
                {
                    SeatTemplateAvailableUpper2 = new SeatTemplateAvailable
                    {
                        SeatTemplate = await FindMatchSeat(TripInfo2[0].SeatTemplateCode2_LowerDeck),
                        SeatAvailable = LowerDeck2[0],
                        Deck = 1
                    };
                }
            }
            else
            {
                SeatTemplateAvailableUpper2 = new SeatTemplateAvailable
                {
                    SeatTemplate = await FindMatchSeat(TripInfo2[0].SeatTemplateCode1_UpperDeck),
                    SeatAvailable = UpperDeck2[0],
                    Deck = 1
                };

                SeatTemplateAvailableLower2 = new SeatTemplateAvailable
                {
                    SeatTemplate = await FindMatchSeat(TripInfo2[0].SeatTemplateCode2_LowerDeck),
                    SeatAvailable = LowerDeck2[0],
                    Deck = 2
                };
            }

            MessagingCenter.Send(this, MessageKeys.SetUpperSeat2, SeatTemplateAvailableUpper2);
            if (SeatTemplateAvailableLower2.Deck != 0)
            {
                MessagingCenter.Send(this, MessageKeys.SetLowerSeat2, SeatTemplateAvailableLower2);
            }
        }

        /// <summary>
        /// Returns the first template in BaseSeatTemplate whose code equals templateCode, using a
        /// linear scan that stops at the first hit.
        /// </summary>
        private async Task<SeatTemplate> FindMatchSeat(string templateCode)
        {
            // Without a match, an empty SeatTemplate is returned rather than null, so callers
            // always get an object.
            SeatTemplate result = new SeatTemplate();
            foreach (SeatTemplate template in BaseSeatTemplate)
            {
                if (template.SeatTemplateCode == templateCode)
                {
                    result = template;
                    break;
                }
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Toggles a Deck 1 seat for the first leg: a second tap on the same seat removes it, and
        /// any other tap adds it. No limit is applied here. For example, with TotalCount 2, three
        /// taps on different seats leave three entries, and SeatCount1 then rejects them.
        /// </summary>
        private void SelectUpperSeat1(string seatName)
        {
            // Taps are ignored while Refresh or ToNextPage hold IsBusy.
            if (IsBusy == true)
                return;

            // In infant mode, seat taps change nothing.
            if (!IsChoosingInfant)
            {
                if (SeatSelected1 == null)
                {
                    // Only these two seat names trigger the SeatWarning alert. The alert is not
                    // awaited, so the seat is recorded straight away.
                    if (seatName == "9A" ||
                        seatName == "10A")
                    {
                        DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                    }

                    // The first tap creates the collection, replacing the null left by Refresh or
                    // construction.
                    SeatSelected1 = new ObservableCollection<SeatSelected> { new SeatSelected { Deck = 1, SeatID = seatName } };
                }
                else
                {
                    // A match needs both the same deck and the same SeatID. The same name on Deck
                    // 2 is therefore a separate entry.
                    bool found = false;
                    foreach (var seat in SeatSelected1)
                    {
                        if (seat.Deck == 1 &&
                            seat.SeatID == seatName)
                        {
                            // Leaving the loop right after Remove avoids continuing to enumerate a
                            // collection that has just been modified.
                            SeatSelected1.Remove(seat);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        if (seatName == "9A" ||
                            seatName == "10A")
                        {
                            DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                        }

                        SeatSelected1.Add(new SeatSelected { Deck = 1, SeatID = seatName });
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SelectUpperSeat1 for the lower deck, storing and matching entries with Deck 2.
        /// </summary>
        private void SelectLowerSeat1(string seatName)
        {
            if (IsBusy == true)
                return;

            if (!IsChoosingInfant)
            {
                if (SeatSelected1 == null)
                {
                    if (seatName == "9A" ||
                        seatName == "10A")
                    {
                        DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                    }

                    SeatSelected1 = new ObservableCollection<SeatSelected> { new SeatSelected { Deck = 2, SeatID = seatName } };
                }
                else
                {
                    bool found = false;
                    foreach (var seat in SeatSelected1)
                    {
                        if (seat.Deck == 2 &&
                            seat.SeatID == seatName)
                        {
                            SeatSelected1.Remove(seat);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        if (seatName == "9A" ||
                            seatName == "10A")
                        {
                            DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                        }

                        SeatSelected1.Add(new SeatSelected { Deck = 2, SeatID = seatName });
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SelectUpperSeat1 for the second leg, toggling Deck 1 entries in SeatSelected2.
        /// </summary>
        private void SelectUpperSeat2(string seatName)
        {
            if (IsBusy == true)
                return;

            if (!IsChoosingInfant)
            {
                if (SeatSelected2 == null)
                {
                    if (seatName == "9A" ||
                        seatName == "10A")
                    {
                        DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                    }

                    SeatSelected2 = new ObservableCollection<SeatSelected> { new SeatSelected { Deck = 1, SeatID = seatName } };
                }
                else
                {
                    bool found = false;
                    foreach (var seat in SeatSelected2)
                    {
                        if (seat.Deck == 1 &&
                            seat.SeatID == seatName)
                        {
                            SeatSelected2.Remove(seat);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        if (seatName == "9A" ||
                            seatName == "10A")
                        {
                            DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                        }

                        SeatSelected2.Add(new SeatSelected { Deck = 1, SeatID = seatName });
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SelectUpperSeat1 for the second leg's lower deck, toggling Deck 2 entries in
        /// SeatSelected2.
        /// </summary>
        private void SelectLowerSeat2(string seatName)
        {
            if (IsBusy == true)
                return;

            if (!IsChoosingInfant)
            {
                if (SeatSelected2 == null)
                {
                    if (seatName == "9A" ||
                        seatName == "10A")
                    {
                        DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                    }

                    SeatSelected2 = new ObservableCollection<SeatSelected> { new SeatSelected { Deck = 2, SeatID = seatName } };
                }
                else
                {
                    bool found = false;
                    foreach (var seat in SeatSelected2)
                    {
                        if (seat.Deck == 2 &&
                            seat.SeatID == seatName)
                        {
                            SeatSelected2.Remove(seat);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        if (seatName == "9A" ||
                            seatName == "10A")
                        {
                            DialogService.ShowAlertAsync(AppResources.SeatWarning, AppResources.WarningHeader, "ok");
                        }

                        SeatSelected2.Add(new SeatSelected { Deck = 2, SeatID = seatName });
                    }
                }
            }
        }

        private void ChangeTabColor()
        {
            // As on the purchase and reprint pages, the tab not shown takes MainColor and the one
            // shown is transparent; a one-way trip's only tab, depart, is a MainColor header.
            if (OneWayVisibility == true)
            {
                // For example, on a two-way trip with the depart panel showing, DepartTabColor
                // becomes Transparent and ReturnTabColor becomes MainColor.
                DepartTabColor = IsTwoWay ? Color.Transparent : MainColor;
                ReturnTabColor = IsTwoWay ? MainColor : Color.Transparent;
            }
            else
            {
                DepartTabColor = MainColor;
                ReturnTabColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Gives the active mode's button MainColor and the other White. It runs on every
        /// IsChoosingInfant set.
        /// </summary>
        private void ChangeInfantColor()
        {
            if (IsChoosingInfant == true)
            {
                ChoosingInfantColor = MainColor;
                NotChoosingInfantColor = Color.White;
            }
            else
            {
                ChoosingInfantColor = Color.White;
                NotChoosingInfantColor = MainColor;
            }
        }

        private void GotoDepart()
        {
            ChangeAction(true, false);
        }

        private void GotoReturn()
        {
            ChangeAction(false, true);
        }

        /// <summary>
        /// Each assignment triggers ChangeTabColor. The colours depend only on the final
        /// OneWayVisibility value.
        /// </summary>
        private void ChangeAction(bool isOneWay, bool isTwoWay)
        {
            OneWayVisibility = isOneWay;
            TwoWayVisibility = isTwoWay;
        }

        /// <summary>
        /// Both legs are always checked when IsTwoWay is set, so IsValid and ErrorMessage are
        /// refreshed for each leg even if the first one fails.
        /// </summary>
        private bool Validate()
        {
            bool isSeat1Valid = SeatCount1();
            bool isSeat2Valid = true;

            if (IsTwoWay)
            {
                isSeat2Valid = SeatCount2();
            }

            return isSeat1Valid && isSeat2Valid;
        }

        /// <summary>
        /// Passes only when seat choice is off, or the selected count equals the first leg's
        /// TotalCount. For example, TotalCount 2 with one selected seat fails with
        /// WarningDepartSeatCount.
        /// </summary>
        private bool SeatCount1()
        {
            if (DeckAllowSeat1)
            {
                if (SeatSelected1 != null)
                {
                    if (SeatSelected1.Count != DepartReturnTripItemList[0].DepartReturnItem.TotalCount)
                    {
                        IsValid1 = false;
                        ErrorMessage1 = AppResources.WarningDepartSeatCount;

                        return false;
                    }
                    else
                    {
                        IsValid1 = true;
                        ErrorMessage1 = string.Empty;

                        return true;
                    }
                }
                else
                {
                    // No tap has happened yet on this leg, so the count is treated as wrong.
                    IsValid1 = false;
                    ErrorMessage1 = AppResources.WarningDepartSeatCount;

                    return false;
                }
            }
            else
            {
                // With seat choice off, ToNextPage generates the placeholders itself, so nothing
                // needs to be selected.
                IsValid1 = true;
                ErrorMessage1 = string.Empty;

                return true;
            }
        }

        /// <summary>
        /// Same rule as SeatCount1, applied to the second leg's TotalCount, with
        /// WarningReturnSeatCount.
        /// </summary>
        private bool SeatCount2()
        {
            if (DeckAllowSeat2)
            {
                if (SeatSelected2 != null)
                {
                    if (SeatSelected2.Count != DepartReturnTripItemList[1].DepartReturnItem.TotalCount)
                    {
                        IsValid2 = false;
                        ErrorMessage2 = AppResources.WarningReturnSeatCount;

                        return false;
                    }
                    else
                    {
                        IsValid2 = true;
                        ErrorMessage2 = string.Empty;

                        return true;
                    }
                }
                else
                {
                    IsValid2 = false;
                    ErrorMessage2 = AppResources.WarningReturnSeatCount;

                    return false;
                }
            }
            else
            {
                IsValid2 = true;
                ErrorMessage2 = string.Empty;

                return true;
            }
        }

        #endregion
    }
}
