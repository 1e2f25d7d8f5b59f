/*
 * Drives the purchase confirmation step for a one-way or two-way trip: it prices each leg with a
 * group discount, holds the chosen seats, confirms the booking and hands the payment to the
 * platform. InitializeAsync receives the passenger and seat selection and awaits Refresh, which
 * fetches the discount rules and fills the per-leg, cost and grand-total properties the page binds
 * to. ToNextPage is reached from NextCommand or from the payment popup's callback and needs both
 * check boxes ticked. It holds the depart seats, then the return seats under the same block,
 * confirms each leg in that order and only then builds the payment request. A server status of "0"
 * means success at every step; other codes go to ExtractError, which shows an alert or fills
 * CantPassMsg.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using BrinoRen.Helpers;
using BrinoRen.Models.GetSeat;
using BrinoRen.Models.GroupDiscount;
using BrinoRen.Models.InfantItem;
using BrinoRen.Models.PaymentItem;
using BrinoRen.Models.Passenger;
using BrinoRen.Models.PurchaseItem;
using BrinoRen.Models.ConfirmSeat;
using BrinoRen.Models.GetTripList;
using BrinoRen.Resx;
using BrinoRen.Services.ConfirmSeat;
using BrinoRen.Services.GetGroupDiscount;
using BrinoRen.Services.GetSeat;
using BrinoRen.Services.OpenUrl;
using BrinoRen.Services.ReleaseAndCancelSeat;
using BrinoRen.ViewModels.Base;
using BrinoRen.Views;
using BrinoRen.Views.Popups;
using Xamarin.Forms.Internals;

namespace BrinoRen.ViewModels
{
    /// <summary>
    /// Members used but not declared here, such as IsBusy, RaisePropertyChanged, NavigationService,
    /// DialogService and InitializeAsync's base, come from ViewModelBase.
    /// </summary>
    public class PurchaseConfirmViewModel : ViewModelBase
    {
        /// <summary>
        /// Services injected through the constructor. The seat service places holds, the confirm
        /// service books held seats, and the release service frees the depart block when the return
        /// hold of a two-way trip fails.
        /// </summary>
        private IGetSeatService _getSeatService;
        private IConfirmSeatService _confirmSeatService;
        private IOpenUrlService _openUrlService;
        private IGetGroupDiscountService _getGroupDiscountService;
        private IReleaseAndCancelSeatService _releaseAndCancelSeatService;

        /// <summary>
        /// Discount rules fetched in Refresh: a passenger threshold and a percentage for each
        /// direction, plus a Status where "0" means the fetch succeeded.
        /// </summary>
        private GroupDiscountItem _groupDiscountItem;

        /// <summary>
        /// Rebuilt on each successful Refresh. Discount holds the depart or only leg's percentage,
        /// while DiscountFee and TotalFee add up both legs on a two-way trip; TotalFee becomes the
        /// payment amount.
        /// </summary>
        private DepartReturnGrandTotal _departReturnGrandTotal;

        /// <summary>
        /// Seat hold responses. Suffix 1 is the depart leg and 2 the return leg; the Allow type is
        /// used when the leg's TripInfo.AllowSeat is true, the NotAllow type otherwise.
        /// </summary>
        private GetSeatAllow _getSeatAllow1;
        private GetSeatNotAllow _getSeatNotAllow1;
        private GetSeatAllow _getSeatAllow2;
        private GetSeatNotAllow _getSeatNotAllow2;

        /// <summary>
        /// Confirmation responses: ConfirmSeatInfo is the depart or only leg, ConfirmSeatInfo2 the
        /// return leg; their SeatDetails go into the saved confirm items.
        /// </summary>
        private ConfirmSeatInfo _confirmSeatInfo, _confirmSeatInfo2;
        /// <summary>
        /// Reference from the depart confirmation; it is sent with the return confirmation and
        /// reused as the payment RefNo and in the product description.
        /// </summary>
        private string _confirmationRef;

        /// <summary>
        /// Navigation input: passenger details plus one seat item for a one-way trip or two for a
        /// two-way trip.
        /// </summary>
        private DepartReturnPassengerItem _departReturnPassengerItem;

        private ObservableCollection<DepartReturnSeatItem> _departReturnSeatItemList;

        /// <summary>
        /// Item, destination, trip info, selected seats and cost item come in pairs: 1 comes from
        /// seat item index zero (depart), 2 from index one (return).
        /// </summary>
        private DepartReturnItem _departReturnItem1, _departReturnItem2;

        private string _destination1, _destination2;

        private TripInfo _tripInfo1, _tripInfo2;

        private List<SeatSelected> _seatSelected1, _seatSelected2;

        private PassengerInfo _passengerInfo;

        private DepartReturnCostItem _departReturnCostItem1, _departReturnCostItem2;

        public Color MainColor { get; set; }

        /// <summary>
        /// Seat block from the last successful hold. On a two-way trip it holds the depart block
        /// only until the return hold succeeds, after which it holds the block that response
        /// returns. An empty string marks a failed hold and stops confirmation.
        /// </summary>
        private string _blockID;
        /// <summary>
        /// DiscountPercentage applies to the depart or only leg and DiscountReturnPercentage to the
        /// return leg; both are whole percentages taken from GroupDiscountItem or
        /// AppConstants.NoDiscount.
        /// </summary>
        private int _discountPercentage;
        private int _discountReturnPercentage;

        /// <summary>
        /// Chooses every two-leg branch: pricing, hold calls with block and route type, and the
        /// depart and return confirmation services.
        /// </summary>
        private bool _isTwoWay;

        /// <summary>
        /// Which tab is shown, depart or return. Both setters rerun ChangeTabColor.
        /// </summary>
        private bool _oneWayVisibility;
        private bool _twoWayVisibility;

        private Color _departTabColor;
        private Color _returnTabColor;

        /// <summary>
        /// Colours of the two drawn check boxes, kept in step with IsConfirm and IsTicketConfirm by
        /// their setters.
        /// </summary>
        private Color _fakeCheckBoxColor;
        private Color _fakeTicketCheckBoxColor;

        /// <summary>
        /// True only after every leg's confirmation returns "0"; it gates saving the confirm items,
        /// payment and back-stack cleanup.
        /// </summary>
        private bool _isBooked;

        /// <summary>
        /// The terms check box and the ticket check box. ToNextPage and Popup both refuse to go on
        /// unless both are true.
        /// </summary>
        private bool _isConfirm;
        private bool _isTicketConfirm;

        /// <summary>
        /// Outcome of the hold step. CantPassMsg is only written by ExtractError for code "6" and
        /// is shown when the hold does not lead to confirmation.
        /// </summary>
        private bool _canPass;
        private string _cantPassMsg;

        /// <summary>
        /// Set on no network, a failed discount fetch, a null hold status or most ExtractError
        /// codes, and cleared only at the start of Refresh, so once set it blocks confirmation in
        /// ToNextPage until a refresh runs.
        /// </summary>
        private bool _isLostConnection;

        private string[,] _seatID;

        /// <summary>
        /// Payment method id, written only by PayFromPopupClicked and null until the popup returns
        /// one.
        /// </summary>
        private string _paymentId;

        /// <summary>
        /// Stores the services and sets the starting colours. Setting IsConfirm and IsTicketConfirm
        /// to false also runs their colour methods, which apply the unchecked colour again.
        /// </summary>
        public PurchaseConfirmViewModel(IGetSeatService getSeatService, IConfirmSeatService confirmSeatService, IOpenUrlService openUrlService, IGetGroupDiscountService getGroupDiscountService, IReleaseAndCancelSeatService releaseAndCancelSeatService)
        {
            _getSeatService = getSeatService;
            _confirmSeatService = confirmSeatService;
            _openUrlService = openUrlService;
            _getGroupDiscountService = getGroupDiscountService;
            _releaseAndCancelSeatService = releaseAndCancelSeatService;
            // Must be set before any tab change, because ChangeTabColor reads MainColor.
            MainColor = Color.FromHex("#84FFFF");
            FakeCheckBoxColor = Color.FromHex("#dddddd");
            FakeTicketCheckBoxColor = Color.FromHex("#dddddd");
            IsConfirm = false;
            IsTicketConfirm = false;
        }

        public GroupDiscountItem GroupDiscountItem
        {
            get { return _groupDiscountItem; }
            set
            {
                _groupDiscountItem = value;
                RaisePropertyChanged(() => GroupDiscountItem);
            }
        }

        public DepartReturnGrandTotal DepartReturnGrandTotal
        {
            get { return _departReturnGrandTotal; }
            set
            {
                _departReturnGrandTotal = value;
                RaisePropertyChanged(() => DepartReturnGrandTotal);
            }
        }

        public GetSeatAllow GetSeatAllow1
        {
            get { return _getSeatAllow1; }
            set
            {
                _getSeatAllow1 = value;
                RaisePropertyChanged(() => GetSeatAllow1);
            }
        }
        public GetSeatNotAllow GetSeatNotAllow1
        {
            get { return _getSeatNotAllow1; }
            set
            {
                _getSeatNotAllow1 = value;
                RaisePropertyChanged(() => GetSeatNotAllow1);
            }
        }

        public GetSeatAllow GetSeatAllow2
        {
            get { return _getSeatAllow2; }
            set
            {
                _getSeatAllow2 = value;
                RaisePropertyChanged(() => GetSeatAllow2);
            }
        }

        public GetSeatNotAllow GetSeatNotAllow2
        {
            get { return _getSeatNotAllow2; }
            set
            {
                _getSeatNotAllow2 = value;
                RaisePropertyChanged(() => GetSeatNotAllow2);
            }
        }

        public string ConfirmationRef
        {
            get { return _confirmationRef; }
            set
            {
                _confirmationRef = value;
                RaisePropertyChanged(() => ConfirmationRef);
            }
        }

        public ConfirmSeatInfo ConfirmSeatInfo
        {
            get { return _confirmSeatInfo; }
            set
            {
                _confirmSeatInfo = value;
                RaisePropertyChanged(() => ConfirmSeatInfo);
            }
        }

        public ConfirmSeatInfo ConfirmSeatInfo2
        {
            get { return _confirmSeatInfo2; }
            set
            {
                _confirmSeatInfo2 = value;
                RaisePropertyChanged(() => ConfirmSeatInfo2);
            }
        }

        public DepartReturnPassengerItem DepartReturnPassengerItem
        {
            get { return _departReturnPassengerItem; }
            set
            {
                _departReturnPassengerItem = value;
                RaisePropertyChanged(() => DepartReturnPassengerItem);
            }
        }

        public ObservableCollection<DepartReturnSeatItem> DepartReturnSeatItemList
        {
            get { return _departReturnSeatItemList; }
            set
            {
                _departReturnSeatItemList = value;
                RaisePropertyChanged(() => DepartReturnSeatItemList);
            }
        }

        public DepartReturnItem DepartReturnItem1
        {
            get { return _departReturnItem1; }
            set
            {
                _departReturnItem1 = value;
                RaisePropertyChanged(() => DepartReturnItem1);
            }
        }

        public DepartReturnItem DepartReturnItem2
        {
            get { return _departReturnItem2; }
            set
            {
                _departReturnItem2 = value;
                RaisePropertyChanged(() => DepartReturnItem2);
            }
        }

        public TripInfo TripInfo1
        {
            get { return _tripInfo1; }
            set
            {
                _tripInfo1 = value;
                RaisePropertyChanged(() => TripInfo1);
            }
        }

        public TripInfo TripInfo2
        {
            get { return _tripInfo2; }
            set
            {
                _tripInfo2 = value;
                RaisePropertyChanged(() => TripInfo2);
            }
        }

        public string Destination1
        {
            get { return _destination1; }
            set
            {
                _destination1 = value;
                RaisePropertyChanged(() => Destination1);
            }
        }

        public string Destination2
        {
            get { return _destination2; }
            set
            {
                _destination2 = value;
                RaisePropertyChanged(() => Destination2);
            }
        }

        /// <summary>
        /// The setter also announces SeatSelected1String, because that text is rebuilt from this
        /// list on every read.
        /// </summary>
        public List<SeatSelected> SeatSelected1
        {
            get { return _seatSelected1; }
            set
            {
                _seatSelected1 = value;
                RaisePropertyChanged(() => SeatSelected1);
                RaisePropertyChanged(() => SeatSelected1String);
            }
        }

        /// <summary>
        /// Same pairing as SeatSelected1, for the return leg and SeatSelected2String.
        /// </summary>
        public List<SeatSelected> SeatSelected2
        {
            get { return _seatSelected2; }
            set
            {
                _seatSelected2 = value;
                RaisePropertyChanged(() => SeatSelected2);
                RaisePropertyChanged(() => SeatSelected2String);
            }
        }

        public PassengerInfo PassengerInfo
        {
            get { return _passengerInfo; }
            set
            {
                _passengerInfo = value;
                RaisePropertyChanged(() => PassengerInfo);
            }
        }

        public DepartReturnCostItem DepartReturnCostItem1
        {
            get { return _departReturnCostItem1; }
            set
            {
                _departReturnCostItem1 = value;
                RaisePropertyChanged(() => DepartReturnCostItem1);
            }
        }

        public DepartReturnCostItem DepartReturnCostItem2
        {
            get { return _departReturnCostItem2; }
            set
            {
                _departReturnCostItem2 = value;
                RaisePropertyChanged(() => DepartReturnCostItem2);
            }
        }

        /// <summary>
        /// Builds a comma-separated list of display names for the depart seats by looking each ID
        /// up through GetSeatName with way 1, which reads the SeatName1 table. A null list gives an
        /// empty string.
        /// </summary>
        public string SeatSelected1String
        {
            get
            {
                string output = "";

                // A trip without seat choice holds seats of deck 0 with no seat ID: they have no name.
                if (SeatSelected1 != null && SeatSelected1.All(s => s.Deck != 0))
                {
                    // Sorts the list in place by SeatID, so IDs RC_0102 and RC_0101 come out as
                    // the name for RC_0101 followed by the name for RC_0102.
                    SeatSelected1.Sort((x, y) => x.SeatID.CompareTo(y.SeatID));
                    foreach (var item in SeatSelected1)
                    {
                        // The first name is added bare and each later one with a leading comma, so
                        // the text has no trailing comma.
                        output += (output == "" ? GetSeatName(item.SeatID, 1) : "," + GetSeatName(item.SeatID, 1));
                    }
                }

                return output;
            }
        }

        /// <summary>
        /// Return-leg counterpart of SeatSelected1String: way 2 makes GetSeatName read the
        /// SeatName2 table.
        /// </summary>
        public string SeatSelected2String
        {
            get
            {
                string output = "";

                // A trip without seat choice holds seats of deck 0 with no seat ID: they have no name.
                if (SeatSelected2 != null && SeatSelected2.All(s => s.Deck != 0))
                {
                    SeatSelected2.Sort((x, y) => x.SeatID.CompareTo(y.SeatID));
                    foreach (var item in SeatSelected2)
                    {
                        output += (output == "" ? GetSeatName(item.SeatID, 2) : "," + GetSeatName(item.SeatID, 2));
                    }
                }

                return output;
            }
        }

        public string BlockID
        {
            get { return _blockID; }
            set
            {
                _blockID = value;
                RaisePropertyChanged(() => BlockID);
            }
        }

        public int DiscountPercentage
        {
            get { return _discountPercentage; }
            set
            {
                _discountPercentage = value;
                RaisePropertyChanged(() => DiscountPercentage);
            }
        }

        public int DiscountReturnPercentage
        {
            get { return _discountReturnPercentage; }
            set
            {
                _discountReturnPercentage = value;
                RaisePropertyChanged(() => DiscountReturnPercentage);
            }
        }

        public bool IsTwoWay
        {
            get { return _isTwoWay; }
            set
            {
                _isTwoWay = value;
                RaisePropertyChanged(() => IsTwoWay);
            }
        }

        /// <summary>
        /// ChangeTabColor reads only OneWayVisibility and IsTwoWay, so the colours follow whatever
        /// OneWayVisibility holds when either setter runs.
        /// </summary>
        public bool OneWayVisibility
        {
            get { return _oneWayVisibility; }
            set
            {
                _oneWayVisibility = value;
                RaisePropertyChanged(() => OneWayVisibility);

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

        public Color FakeCheckBoxColor
        {
            get { return _fakeCheckBoxColor; }
            set
            {
                _fakeCheckBoxColor = value;
                RaisePropertyChanged(() => FakeCheckBoxColor);
            }
        }

        public Color FakeTicketCheckBoxColor
        {
            get { return _fakeTicketCheckBoxColor; }
            set
            {
                _fakeTicketCheckBoxColor = value;
                RaisePropertyChanged(() => FakeTicketCheckBoxColor);
            }
        }

        public bool IsBooked
        {
            get { return _isBooked; }
            set
            {
                _isBooked = value;
                RaisePropertyChanged(() => IsBooked);
            }
        }

        /// <summary>
        /// Each change recolours the terms check box through ChangeCheckColor.
        /// </summary>
        public bool IsConfirm
        {
            get { return _isConfirm; }
            set
            {
                _isConfirm = value;
                RaisePropertyChanged(() => IsConfirm);

                ChangeCheckColor();
            }
        }

        /// <summary>
        /// Each change recolours the ticket check box through ChangeTicketCheckColor.
        /// </summary>
        public bool IsTicketConfirm
        {
            get { return _isTicketConfirm; }
            set
            {
                _isTicketConfirm = value;
                RaisePropertyChanged(() => IsTicketConfirm);

                ChangeTicketCheckColor();
            }
        }

        public bool CanPass
        {
            get { return _canPass; }
            set
            {
                _canPass = value;
                RaisePropertyChanged(() => CanPass);
            }
        }

        public string CantPassMsg
        {
            get { return _cantPassMsg; }
            set
            {
                _cantPassMsg = value;
                RaisePropertyChanged(() => CantPassMsg);
            }
        }

        public bool IsLostConnection
        {
            get { return _isLostConnection; }
            set
            {
                _isLostConnection = value;
                RaisePropertyChanged(() => IsLostConnection);
            }
        }

        public string[,] SeatID
        {
            get { return _seatID; }
            set
            {
                _seatID = value;
                RaisePropertyChanged(() => SeatID);
            }
        }

        /// <summary>
        /// Each read of a command property returns a new Command wrapping its method; this one
        /// shows the depart tab.
        /// </summary>
        public ICommand OnSelecteDepartCommand
        {
            get
            {
                return new Command(GotoDepart);
            }
        }

        public ICommand OnSelecteReturnCommand
        {
            get
            {
                return new Command(GotoReturn);
            }
        }

        /// <summary>
        /// Opens the terms page through OpenTNC.
        /// </summary>
        public ICommand OpenTNCCommand
        {
            get
            {
                return new Command(async () => await OpenTNC());
            }
        }

        public ICommand CheckTNCCommand
        {
            get
            {
                return new Command(CheckConfirm);
            }
        }

        public ICommand CheckTicketCommand
        {
            get
            {
                return new Command(CheckTicketConfirm);
            }
        }

        /// <summary>
        /// Runs ToNextPage directly, so PaymentID in the request is whatever the popup last stored,
        /// or null if it never ran.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                return new Command(async () => await ToNextPage());
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () => await Refresh());
            }
        }

        /// <summary>
        /// Opens the payment method popup, which calls back into PayFromPopupClicked.
        /// </summary>
        public ICommand PopupCommand
        {
            get
            {
                return new Command(async () => await Popup());
            }
        }

        /// <summary>
        /// Acts only when the navigation data is a DepartReturnPassengerItem; anything else leaves
        /// the view model untouched and Refresh is not run.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            if (navigationData is DepartReturnPassengerItem)
            {
                DepartReturnPassengerItem = (DepartReturnPassengerItem)navigationData;

                // Exactly one seat item means one-way; any other count, such as 2, means two-way.
                // This must be set before Refresh, which picks its branch from it and whose
                // visibility setters recolour the tabs using it.
                IsTwoWay = DepartReturnPassengerItem.DepartReturnSeatItem.Count == 1 ? false : true;
                await Refresh();
            }
        }

        /// <summary>
        /// Recomputes every leg and total from DepartReturnPassengerItem after fetching fresh
        /// discount rules; RefreshCommand reruns it, which is the only way to clear
        /// IsLostConnection.
        /// </summary>
        private async Task Refresh()
        {
            // Starts from not booked, no connection error and the depart tab shown; the two
            // visibility setters recolour the tabs as they run.
            IsBusy = true;
            IsBooked = false;
            IsLostConnection = false;
            OneWayVisibility = true;
            TwoWayVisibility = false;

            // Platform connectivity check resolved through DependencyService; when it fails, only
            // IsLostConnection is set.
            ICheckConnection connection = DependencyService.Get<ICheckConnection>();

            if (connection.CheckConnectivity())
            {
                // Any status other than "0" marks a lost connection and leaves the leg and cost
                // properties as they were before this call.
                GroupDiscountItem = await _getGroupDiscountService.GetGroupDiscountAsync();

                if (GroupDiscountItem.Status == "0")
                {
                    // Index zero of this list is always the depart or only leg and index one the
                    // return leg.
                    DepartReturnSeatItemList = new ObservableCollection<DepartReturnSeatItem>(DepartReturnPassengerItem.DepartReturnSeatItem);
                    PassengerInfo = DepartReturnPassengerItem.PassengerInfo;

                    DepartReturnGrandTotal = new DepartReturnGrandTotal();

                    if (!IsTwoWay)
                    {
                        // One-way: only index zero is read, and the return-leg properties keep
                        // their earlier values.
                        DepartReturnItem1 = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].DepartReturnItem;
                        Destination1 = DepartReturnItem1.Destination;
                        TripInfo1 = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SelectedTripInfo;
                        SeatSelected1 = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SeatSelected;

                        // A trip not flagged AllowGroupDiscount, or flagged IsEarlyBird, gets no
                        // group discount here. The group percentage applies only when the passenger
                        // total reaches the threshold from the service. For example, with
                        // OneWayCount 5 and OneWayPercentage 10, a group of 5 gets 10 and a group
                        // of 4 gets NoDiscount.
                        if (!DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.AllowGroupDiscount)
                        {
                            DiscountPercentage = AppConstants.NoDiscount;
                        }
                        else if (DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.IsEarlyBird)
                        {
                            DiscountPercentage = AppConstants.NoDiscount;
                        }
                        else if (DepartReturnSeatItemList[AppConstants.SeatListIndexZero].DepartReturnItem.TotalCount >= GroupDiscountItem.OneWayCount)
                        {
                            DiscountPercentage = GroupDiscountItem.OneWayPercentage;
                        }
                        else
                        {
                            DiscountPercentage = AppConstants.NoDiscount;
                        }

                        // Counts come from the leg's DepartReturnItem and prices from its
                        // SearchTripInfo; TotalDiscount and TotalCost are computed by
                        // DepartReturnCostItem from these values and the discount.
                        DepartReturnCostItem1 = new DepartReturnCostItem
                        {
                            AdultCount = DepartReturnItem1.AdultCount,
                            ChildCount = DepartReturnItem1.ChildCount,
                            AdultCost = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.TicketPrice,
                            ChildCost = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.ChildPrice,
                            Discount = DiscountPercentage
                        };

                        // With a single leg, the grand total carries that leg's percentage and
                        // amounts unchanged.
                        DepartReturnGrandTotal.Discount = DiscountPercentage;
                        DepartReturnGrandTotal.DiscountFee = DepartReturnCostItem1.TotalDiscount;
                        DepartReturnGrandTotal.TotalFee = DepartReturnCostItem1.TotalCost;
                    }
                    else
                    {
                        // Two-way: both legs are loaded, depart from index zero and return from
                        // index one.
                        DepartReturnItem1 = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].DepartReturnItem;
                        Destination1 = DepartReturnItem1.Destination;
                        TripInfo1 = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SelectedTripInfo;
                        SeatSelected1 = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SeatSelected;

                        DepartReturnItem2 = DepartReturnSeatItemList[AppConstants.SeatListIndexOne].DepartReturnItem;
                        Destination2 = DepartReturnItem2.Destination;
                        TripInfo2 = DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SelectedTripInfo;
                        SeatSelected2 = DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SeatSelected;

                        // Depart leg: the same checks as one-way, but the threshold is TwoWayCount
                        // and the percentage TwoWayPercentage.
                        if (!DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.AllowGroupDiscount)
                        {
                            DiscountPercentage = AppConstants.NoDiscount;
                        }
                        else if (DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.IsEarlyBird)
                        {
                            DiscountPercentage = AppConstants.NoDiscount;
                        }
                        else if (DepartReturnSeatItemList[AppConstants.SeatListIndexZero].DepartReturnItem.TotalCount >= GroupDiscountItem.TwoWayCount)
                        {
                            DiscountPercentage = GroupDiscountItem.TwoWayPercentage;
                        }
                        else
                        {
                            DiscountPercentage = AppConstants.NoDiscount;
                        }

                        // The return leg is judged on its own flags and passenger count, so the
                        // two legs can differ. With TwoWayCount 4 and TwoWayPercentage 15, a
                        // depart group of 4 gets 15 while a return trip flagged IsEarlyBird gets
                        // NoDiscount.
                        if (!DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.AllowGroupDiscount)
                        {
                            DiscountReturnPercentage = AppConstants.NoDiscount;
                        }
                        else if (DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.IsEarlyBird)
                        {
                            DiscountReturnPercentage = AppConstants.NoDiscount;
                        }
                        else if (DepartReturnSeatItemList[AppConstants.SeatListIndexOne].DepartReturnItem.TotalCount >= GroupDiscountItem.TwoWayCount)
                        {
                            DiscountReturnPercentage = GroupDiscountItem.TwoWayPercentage;
                        }
                        else
                        {
                            DiscountReturnPercentage = AppConstants.NoDiscount;
                        }

                        // Each cost item takes its own leg's counts, prices and percentage.
                        DepartReturnCostItem1 = new DepartReturnCostItem
                        {
                            AdultCount = DepartReturnItem1.AdultCount,
                            ChildCount = DepartReturnItem1.ChildCount,
                            AdultCost = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.TicketPrice,
                            ChildCost = DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.ChildPrice,
                            Discount = DiscountPercentage
                        };

                        DepartReturnCostItem2 = new DepartReturnCostItem
                        {
                            AdultCount = DepartReturnItem2.AdultCount,
                            ChildCount = DepartReturnItem2.ChildCount,
                            AdultCost = DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.TicketPrice,
                            ChildCost = DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.ChildPrice,
                            Discount = DiscountReturnPercentage
                        };

                        // Discount shows the depart percentage only, and the depart confirmation
                        // later sends this value; the return confirmation sends
                        // DiscountReturnPercentage instead. The fees add up both legs.
                        DepartReturnGrandTotal.Discount = DiscountPercentage;
                        DepartReturnGrandTotal.DiscountFee = DepartReturnCostItem1.TotalDiscount + DepartReturnCostItem2.TotalDiscount;
                        DepartReturnGrandTotal.TotalFee = DepartReturnCostItem1.TotalCost + DepartReturnCostItem2.TotalCost;
                    }
                    // The totals were filled in after the page bound the object.
                    RaisePropertyChanged(() => DepartReturnGrandTotal);
                }
                else
                {
                    // Discount rules could not be read, so nothing is priced and the page is left
                    // in the lost-connection state.
                    IsLostConnection = true;
                }
            }
            else
            {
                IsLostConnection = true;
            }

            // Reached on every path, so the busy flag never stays set after a failed fetch.
            IsBusy = false;
        }

        /// <summary>
        /// Holds seats, confirms the booking and starts payment. Both the Next button and the
        /// payment popup's callback land here, and the steps must run in order: hold depart, hold
        /// return, confirm depart, confirm return.
        /// </summary>
        private async Task ToNextPage()
        {
            // Guards against a second run while one is in progress, such as a repeated tap, or a
            // tap while Refresh still has IsBusy set.
            if (IsBusy)
                return;

            IsBusy = true;

            if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
            {
                // Both check boxes must be ticked, otherwise a warning is shown and nothing is
                // sent.
                if (IsConfirm == true && IsTicketConfirm == true)
                {
                    // Collects one confirm item per leg for the ticket page; it is saved only when
                    // the booking succeeds.
                    ObservableCollection<DepartReturnConfirmItem> drci = new ObservableCollection<DepartReturnConfirmItem>();

                    //DEPART SEAT CREATION AREA----------------------------
                    if (!IsTwoWay)
                    {
                        // The trip's AllowSeat flag chooses between the seat-choice hold and the
                        // hold without seat choice.
                        if (TripInfo1.AllowSeat)
                        {
                            // The route type "D" is ignored on the one-way path, where
                            // GetAllowSeat calls the service without block or route.
                            GetSeatAllow1 = await GetAllowSeat(TripInfo1.TripID, DepartReturnItem1.TotalCount, DepartReturnItem1.AdultCount, GenerateSeatString(SeatSelected1), "D", DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.IsEarlyBird);

                            // "0" gives a block and allows confirmation, a null status is treated
                            // as a lost connection, and any other code goes to ExtractError.
                            if (GetSeatAllow1.Status == "0")
                            {
                                BlockID = GetSeatAllow1.BlockID;
                                CanPass = true;
                            }
                            else if (GetSeatAllow1.Status == null)
                            {
                                IsLostConnection = true;
                                CanPass = false;
                            }
                            else
                            {
                                // ExtractError sets IsLostConnection for most codes, or fills
                                // CantPassMsg for code "6".
                                await ExtractError(GetSeatAllow1.Status, GetSeatAllow1.Message, 1);
                                BlockID = "";
                                CanPass = false;
                            }
                        }
                        else
                        {
                            // Hold without seat choice: deck-0 seats become SeatDeck=null in the
                            // seat string.
                            GetSeatNotAllow1 = await GetNotAllowSeat(TripInfo1.TripID, DepartReturnItem1.TotalCount, DepartReturnItem1.AdultCount, GenerateSeatString(SeatSelected1), "D", DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.IsEarlyBird);

                            if (GetSeatNotAllow1.Status == "0")
                            {
                                BlockID = GetSeatNotAllow1.BlockID;
                                CanPass = true;
                            }
                            else if (GetSeatNotAllow1.Status == null)
                            {
                                // Only the connection flag is set here, and that alone stops
                                // confirmation at the check below.
                                IsLostConnection = true;
                            }
                            else
                            {
                                BlockID = "";
                                CanPass = false;
                                await ExtractError(GetSeatNotAllow1.Status, GetSeatNotAllow1.Message, 1);
                            }
                        }
                    }
                    else
                    {
                        // Two-way with seat choice on the depart leg: the depart hold runs first
                        // and the return hold only after it succeeds.
                        if (TripInfo1.AllowSeat)
                        {
                            // GetAllowSeat sends BlockID on the two-way path, so clearing it first
                            // makes the depart request carry an empty block.
                            BlockID = "";

                            GetSeatAllow1 = await GetAllowSeat(TripInfo1.TripID, DepartReturnItem1.TotalCount, DepartReturnItem1.AdultCount, GenerateSeatString(SeatSelected1), "D", DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.IsEarlyBird);

                            if (GetSeatAllow1.Status == "0")
                            {
                                // The return hold reads BlockID through GetAllowSeat or
                                // GetNotAllowSeat, so the depart block must be stored before it
                                // runs.
                                BlockID = GetSeatAllow1.BlockID;

                                // The return leg's own AllowSeat flag picks its hold service,
                                // independently of the depart leg.
                                if (TripInfo2.AllowSeat)
                                {
                                    GetSeatAllow2 = await GetAllowSeat(TripInfo2.TripID, DepartReturnItem2.TotalCount, DepartReturnItem2.AdultCount, GenerateSeatString(SeatSelected2), "R", DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.IsEarlyBird);

                                    if (GetSeatAllow2.Status == "0")
                                    {
                                        // BlockID now holds the block from the return response,
                                        // and both confirmations use it.
                                        BlockID = GetSeatAllow2.BlockID;
                                        CanPass = true;
                                    }
                                    else if (GetSeatAllow2.Status == null)
                                    {
                                        // The return hold failed, so the block obtained for the
                                        // depart leg is released; the other arguments are empty
                                        // strings.
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        IsLostConnection = true;
                                        CanPass = false;
                                    }
                                    else
                                    {
                                        // After the release, BlockID is cleared so the
                                        // confirmation check below fails, and the error is then
                                        // reported for way 2.
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        BlockID = "";
                                        CanPass = false;
                                        await ExtractError(GetSeatAllow2.Status, GetSeatAllow2.Message, 2);
                                    }
                                }
                                else
                                {
                                    // Return leg without seat choice, still passing the depart
                                    // block through BlockID.
                                    GetSeatNotAllow2 = await GetNotAllowSeat(TripInfo2.TripID, DepartReturnItem2.TotalCount, DepartReturnItem2.AdultCount, GenerateSeatString(SeatSelected2), "R", DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.IsEarlyBird);

                                    if (GetSeatNotAllow2.Status == "0")
                                    {
                                        BlockID = GetSeatNotAllow2.BlockID;
                                        CanPass = true;
                                    }
                                    else if(GetSeatNotAllow2.Status == null)
                                    {
                                        // The depart block is released and the connection flag is
                                        // set; confirmation is then skipped by the check below.
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        IsLostConnection = true;
                                    }
                                    else
                                    {
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        BlockID = "";
                                        CanPass = false;
                                        await ExtractError(GetSeatNotAllow2.Status, GetSeatNotAllow2.Message, 2);
                                    }
                                }
                            }
                            else if(GetSeatAllow1.Status != null)
                            {
                                // The depart hold failed with a server code, so nothing is held
                                // yet and nothing is released.
                                BlockID = "";
                                CanPass = false;
                                await ExtractError(GetSeatAllow1.Status, GetSeatAllow1.Message, 1);
                            }
                            else
                            {
                                // A null depart status is treated as a lost connection.
                                IsLostConnection = true;
                                CanPass = false;
                            }

                        }
                        else
                        {
                            // Depart leg without seat choice on a two-way trip; the flow after it
                            // mirrors the seat-choice branch above.
                            GetSeatNotAllow1 = await GetNotAllowSeat(TripInfo1.TripID, DepartReturnItem1.TotalCount, DepartReturnItem1.AdultCount, GenerateSeatString(SeatSelected1), "D", DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.IsEarlyBird);

                            if (GetSeatNotAllow1.Status == "0")
                            {
                                BlockID = GetSeatNotAllow1.BlockID;

                                // Same return-leg handling as in the seat-choice branch, including
                                // releasing the depart block on failure.
                                if (TripInfo2.AllowSeat)
                                {
                                    GetSeatAllow2 = await GetAllowSeat(TripInfo2.TripID, DepartReturnItem2.TotalCount, DepartReturnItem2.AdultCount, GenerateSeatString(SeatSelected2), "R", DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.IsEarlyBird);
                                    if (GetSeatAllow2.Status == "0")
                                    {
                                        BlockID = GetSeatAllow2.BlockID;
                                        CanPass = true;
                                    }
                                    else if (GetSeatAllow2.Status == null)

                                    {
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        IsLostConnection = true;
                                        CanPass = false;
                                    }
                                    else
                                    {
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        BlockID = "";
                                        CanPass = false;
                                        await ExtractError(GetSeatAllow2.Status, GetSeatAllow2.Message, 2);
                                    }
                                }
                                else
                                {
                                    GetSeatNotAllow2 = await GetNotAllowSeat(TripInfo2.TripID, DepartReturnItem2.TotalCount, DepartReturnItem2.AdultCount, GenerateSeatString(SeatSelected2), "R", DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.IsEarlyBird);

                                    if (GetSeatNotAllow2.Status == "0")
                                    {
                                        BlockID = GetSeatNotAllow2.BlockID;
                                        CanPass = true;
                                    }
                                    else if (GetSeatNotAllow2.Status == null)
                                    {
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        IsLostConnection = true;
                                    }
                                    else
                                    {
                                        await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID, "", "", "");
                                        BlockID = "";
                                        CanPass = false;
                                        await ExtractError(GetSeatNotAllow2.Status, GetSeatNotAllow2.Message, 2);
                                    }
                                }
                            }
                            else if (GetSeatNotAllow1.Status != null)
                            {
                                // The depart hold without seat choice failed with a server code;
                                // no block exists, so there is nothing to release.
                                BlockID = "";
                                CanPass = false;
                                await ExtractError(GetSeatNotAllow1.Status, GetSeatNotAllow1.Message, 1);
                            }
                            else
                            {
                                // A null status here only sets the connection flag, which stops
                                // confirmation below.
                                IsLostConnection = true;
                            }
                        }
                    }

                    // Confirmation goes ahead only if a block was obtained, the hold step set
                    // CanPass, and no connection or server error was flagged.
                    if (BlockID != "" && CanPass && !IsLostConnection)
                    {
                        // Built once from the depart item's infant list and sent with both
                        // confirmations.
                        string infantDobString = GenerateInfantDobString(DepartReturnItem1.InfantDobList);

                        //DEPART CONFIRM AREA
                        ConfirmSeatInfo = await SeatConfirmation(BlockID, DepartReturnGrandTotal.Discount, PassengerInfo.Name, PassengerInfo.Email, PassengerInfo.Contact, DepartReturnItem1.InfantDobList.Count, infantDobString, DepartReturnSeatItemList[AppConstants.SeatListIndexZero].SearchTripInfo.IsEarlyBird);

                        // The depart confirmation was sent with the grand total's Discount, the
                        // depart percentage; a status of "0" means the leg is booked.
                        if (ConfirmSeatInfo.Status == "0")
                        {
                            // This must be stored before the return confirmation, because
                            // SeatReturnConfirmation sends ConfirmationRef with its request.
                            ConfirmationRef = ConfirmSeatInfo.ConfirmRefNo;

                            //RETURN CONFIRM AREA
                            if (IsTwoWay)
                            {
                                // The return leg is confirmed with the same block and its own
                                // percentage, but with the depart item's infant count and string.
                                ConfirmSeatInfo2 = await SeatReturnConfirmation(BlockID, DiscountReturnPercentage, PassengerInfo.Name, PassengerInfo.Email, PassengerInfo.Contact, DepartReturnItem1.InfantDobList.Count, infantDobString, DepartReturnSeatItemList[AppConstants.SeatListIndexOne].SearchTripInfo.IsEarlyBird);

                                if (ConfirmSeatInfo2.Status == "0")
                                {
                                    IsBooked = true;
                                }
                                else
                                {
                                    // A failed return confirmation leaves IsBooked false, so
                                    // nothing is saved, no payment starts and the page stays open.
                                    await ExtractError(ConfirmSeatInfo2.Status, ConfirmSeatInfo2.Message, 2);
                                }
                            }
                            else
                            {
                                IsBooked = true;
                            }
                        }
                        else
                        {
                            // A failed depart confirmation is reported for way 1, and the return
                            // leg is never sent.
                            await ExtractError(ConfirmSeatInfo.Status, ConfirmSeatInfo.Message, 1);
                        }

                        // Confirm items, payment and navigation cleanup happen only after every
                        // leg is booked.
                        if (IsBooked)
                        {
                            // The depart item takes its seat details from the depart response and
                            // shares the grand total and passenger details with the return item.
                            drci.Add(new DepartReturnConfirmItem
                            {
                                IsSuccess = true,
                                BlockID = BlockID,
                                SeatDetail = ConfirmSeatInfo.SeatDetails,
                                ConfirmationRef = ConfirmationRef,
                                DepartReturnCostItem = DepartReturnCostItem1,
                                Destination = Destination1,
                                TripInfo = TripInfo1,
                                DepartReturnGrandTotal = DepartReturnGrandTotal,
                                PassengerInfo = PassengerInfo,
                                DepartReturnItem = DepartReturnItem1
                            });

                            if (IsTwoWay)
                            {
                                // The return item shares BlockID, ConfirmationRef and the grand
                                // total with the depart item, but carries its own seats, costs and
                                // trip details.
                                drci.Add(new DepartReturnConfirmItem
                                {
                                    IsSuccess = true,
                                    BlockID = BlockID,
                                    SeatDetail = ConfirmSeatInfo2.SeatDetails,
                                    ConfirmationRef = ConfirmationRef,
                                    DepartReturnCostItem = DepartReturnCostItem2,
                                    Destination = Destination2,
                                    TripInfo = TripInfo2,
                                    DepartReturnGrandTotal = DepartReturnGrandTotal,
                                    PassengerInfo = PassengerInfo,
                                    DepartReturnItem = DepartReturnItem2
                                });
                            }

                            //SAVE FOR TICKET UI
                            Xamarin.Forms.Application.Current.Properties["DepartReturnConfirmItem"] = drci;

                            //MAKE PAYMENT
                            PaymentRequest p = new PaymentRequest
                            {
                                Amount = DepartReturnGrandTotal.TotalFee,
                                PaymentID = _paymentId,
                                Lang = Xamarin.Forms.Application.Current.Properties["currentLanguage"].ToString(),
                                ProdDesc = "BrinoRen Ticket Payment [ " + ConfirmationRef + " ]",
                                RefNo = ConfirmationRef,
                                Remark = "",
                                UserContact = PassengerInfo.Contact,
                                UserEmail = PassengerInfo.Email,
                                UserName = PassengerInfo.Name
                            };

                            // The platform payment service receives TotalFee as the amount, the
                            // popup's method id, and the language from Application properties
                            // under "currentLanguage"; that key must exist, or the dictionary
                            // indexer throws KeyNotFoundException.
                            var payment = DependencyService.Get<IPayment>();
                            payment.MakePayment(p);

                            // Three entries are removed from the navigation back stack once
                            // payment has started; the count decides where back navigation lands
                            // afterwards.
                            await NavigationService.RemoveLastFromBackStackAsync();
                            await NavigationService.RemoveLastFromBackStackAsync();
                            await NavigationService.RemoveLastFromBackStackAsync();
                        }
                    }
                    else
                    {
                        // Reached whenever the hold gave no usable block or a connection error is
                        // flagged, including after an ExtractError alert; the text is whatever the
                        // last code-6 error left in CantPassMsg.
                        await DialogService.ShowAlertAsync(CantPassMsg, AppResources.ErrorHeader, AppResources.ErrorOk);
                    }
                }
                else
                {
                    // Shown when either check box is unticked.
                    await DialogService.ShowAlertAsync(AppResources.WarningCheckTNC, AppResources.WarningHeader, AppResources.WarningOk);
                }
            }
            else
            {
                // With no network only the flag is set, and no alert is shown.
                IsLostConnection = true;
            }

            // Cleared on every path, so a later tap can run the method again.
            IsBusy = false;
        }

        /// <summary>
        /// One-way calls GetSeatAllowAsync without block or route; two-way calls
        /// GetTwoWaySeatAllowAsync with the current BlockID and the route type "D" or "R". In both
        /// service calls adultQty comes before qty, the reverse of this method's own parameter
        /// order.
        /// </summary>
        private async Task<GetSeatAllow> GetAllowSeat(string tripID, int qty, int adultQty, string seatIDDeck, string routeType, bool earlyBird)
        {
            if (!IsTwoWay)
            {
                GetSeatAllow data = await _getSeatService.GetSeatAllowAsync(tripID, adultQty, qty, seatIDDeck, earlyBird);
                return await Task.FromResult(data);
            }
            else
            {
                GetSeatAllow data = await _getSeatService.GetTwoWaySeatAllowAsync(BlockID, tripID, routeType, adultQty, qty, seatIDDeck, earlyBird);
                return await Task.FromResult(data);
            }
        }

        /// <summary>
        /// Same split as GetAllowSeat, but here the service calls take qty before adultQty,
        /// matching this method's own order.
        /// </summary>
        private async Task<GetSeatNotAllow> GetNotAllowSeat(string tripID, int qty, int adultQty, string seatIDDeck, string routeType, bool earlyBird)
        {
            if (!IsTwoWay)
            {
                GetSeatNotAllow data = await _getSeatService.GetSeatNotAllowAsync(tripID, qty, adultQty, seatIDDeck, earlyBird);
                return await Task.FromResult(data);
            }
            else
            {
                GetSeatNotAllow data = await _getSeatService.GetTwoWaySeatNotAllowAsync(BlockID, tripID, routeType, qty, adultQty, seatIDDeck, earlyBird);
                return await Task.FromResult(data);
            }
        }

        /// <summary>
        /// One-way books through ConfirmSeatAsync and two-way through ConfirmTwoWayDepartSeatAsync;
        /// both service calls take contact before email.
        /// </summary>
        private async Task<ConfirmSeatInfo> SeatConfirmation(string blockID, int discount, string name, string email, string contact, int infantQty, string infantDob, bool earlyBird)
        {
            if (!IsTwoWay)
            {
                ConfirmSeatInfo data = await _confirmSeatService.ConfirmSeatAsync(blockID, discount, name, contact, email, infantQty, infantDob, earlyBird);
                return await Task.FromResult(data);
            }
            else
            {
                ConfirmSeatInfo data = await _confirmSeatService.ConfirmTwoWayDepartSeatAsync(blockID, discount, name, contact, email, infantQty, infantDob, earlyBird);
                return await Task.FromResult(data);
            }
        }

        /// <summary>
        /// Always uses the two-way return service, passing the depart ConfirmationRef ahead of the
        /// block, so it must run after the depart confirmation has succeeded.
        /// </summary>
        private async Task<ConfirmSeatInfo> SeatReturnConfirmation(string blockID, int discount, string name, string email, string contact, int infantQty, string infantDob, bool earlyBird)
        {
            ConfirmSeatInfo data = await _confirmSeatService.ConfirmTwoWayReturnSeatAsync(ConfirmationRef, blockID, discount, name, contact, email, infantQty, infantDob, earlyBird);
            return await Task.FromResult(data);
        }

        /// <summary>
        /// Turns the infant list into repeated parameters: two infants give "&amp;infantDob=" plus
        /// a yyyy-MM-dd date, twice over.
        /// </summary>
        private string GenerateInfantDobString(List<Infant> infantDob)
        {
            var sb = new StringBuilder();

            // An empty list still yields the parameter, with the literal value null, so every
            // confirmation request carries it.
            if (infantDob.Count > 0)
            {
                foreach (var item in infantDob)
                {
                    sb.Append("&infantDob=");
                    sb.Append(item.InfantDob.ToString("yyyy-MM-dd"));
                }
            }
            else
            {
                sb.Append("&infantDob=");
                sb.Append("null");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Turns a server status into user feedback. Codes 1 to 5, 99 and null show an alert and
        /// set IsLostConnection, which blocks confirmation until Refresh runs. Code "6" only builds
        /// CantPassMsg, and any other code does nothing. way picks the seat-name table and the
        /// depart or return wording.
        /// </summary>
        private async Task ExtractError(string errorCode, string errorMsg, int way)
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
                // Code "4" shows the same message as code "3".
                case "4":
                    await DialogService.ShowAlertAsync(AppResources.ErrorDataNotFound, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "5":
                    await DialogService.ShowAlertAsync(AppResources.ErrorRequestExceed, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                // Unavailable seats: no alert here; ToNextPage later shows CantPassMsg because
                // CanPass is false.
                case "6":
                    // The seat IDs are taken from between the square brackets: "x
                    // [RC_0101,RC_0203] y" splits into three parts, and part 1 gives two IDs. A
                    // message with no '[' has no part 1 and the indexing throws
                    // IndexOutOfRangeException.
                    string[] arraySeat = errorMsg.Split('[', ']')[1].Split(',');
                    string output = "";

                    // Each name is followed by a comma, and TrimEnd later removes the last one.
                    for (int i = 0; i < arraySeat.Length; i++)
                    {
                        output += GetSeatName(arraySeat[i], way);
                        output += ",";
                    }

                    // way 1 uses the depart wording and any other value the return wording.
                    if (way == 1)
                    {
                        CantPassMsg = AppResources.WarningDepartSeatNotAvailable + " [" + output.TrimEnd(',') + "]";
                    }
                    else
                    {
                        CantPassMsg = AppResources.WarningReturnSeatNotAvailable + " [" + output.TrimEnd(',') + "]";
                    }

                    break;
                // Code "99" shows the server's own message text.
                case "99":
                    await DialogService.ShowAlertAsync(errorMsg, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                // A null status reaches here from the confirmation steps; the hold steps check for
                // null before calling.
                case null:
                    await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer, AppResources.ErrorHeader, AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
            }
        }

        /// <summary>
        /// Maps a seat ID to a display name through a two-dimensional table stored in Application
        /// properties as "SeatName1" for way 1 or "SeatName2" otherwise. The entry must exist and
        /// hold a string[,], or the lookup or the cast throws.
        /// </summary>
        private string GetSeatName(string seatID, int way)
        {
            string[,] seatName;
            string output;

            if (way == 1)
            {
                seatName = (string[,])Xamarin.Forms.Application.Current.Properties["SeatName1"];
            }
            else
            {
                seatName = (string[,])Xamarin.Forms.Application.Current.Properties["SeatName2"];
            }

            // The prefix is removed wherever it appears; IDs without it are unchanged.
            output = seatID.Replace("RC_", AppConstants.EmptyString);

            // Digits 1 to 2 and digits 3 to 4 are treated as one-based indexes: RC_0312 becomes
            // 0312, giving the entry at [2, 11]. Fewer than four remaining characters, or
            // non-digits, make Substring or Convert throw.
            return seatName[Convert.ToInt32(output.Substring(0, 2)) - 1, Convert.ToInt32(output.Substring(2, 2)) - 1];
        }

        /// <summary>
        /// Encodes the seats as repeated pairs, for example
        /// "&amp;SeatID=a&amp;SeatDeck=1&amp;SeatID=b&amp;SeatDeck=null" for seat a on deck 1 and
        /// seat b on deck 0. An empty list gives an empty string.
        /// </summary>
        private string GenerateSeatString(List<SeatSelected> seatSelected)
        {
            var sb = new StringBuilder();

            foreach (var item in seatSelected)
            {
                sb.Append("&SeatID=");
                sb.Append(item.SeatID);
                sb.Append("&SeatDeck=");
                // Deck 0 is written as the literal null, and any other deck as its number.
                if (item.Deck == 0)
                {
                    sb.Append("null");
                }
                else
                {
                    sb.Append(item.Deck);
                }
            }

            return sb.ToString();
        }

        private string GenerateSeatStringDisplay(List<SeatSelected> seatSelected)
        {
            var sb = new StringBuilder();

            foreach (var item in seatSelected)
            {
                sb.Append(item.SeatID + " ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Flips the terms box and broadcasts the new value under MessageKeys.CheckTNC, with this
        /// view model as sender.
        /// </summary>
        private void CheckConfirm()
        {
            if (IsConfirm)
            {
                IsConfirm = false;
                MessagingCenter.Send<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTNC, false);
            }
            else
            {
                IsConfirm = true;
                MessagingCenter.Send<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTNC, true);
            }
        }

        /// <summary>
        /// Flips the ticket box and broadcasts the new value under MessageKeys.CheckTicket.
        /// </summary>
        private void CheckTicketConfirm()
        {
            if (IsTicketConfirm)
            {
                IsTicketConfirm = false;
                MessagingCenter.Send<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTicket, false);
            }
            else
            {
                IsTicketConfirm = true;
                MessagingCenter.Send<PurchaseConfirmViewModel, bool>(this, MessageKeys.CheckTicket, true);
            }
        }

        /// <summary>
        /// Depart tab shown, return tab hidden.
        /// </summary>
        private void GotoDepart()
        {
            ChangeAction(true, false);
        }

        private void GotoReturn()
        {
            ChangeAction(false, true);
        }

        /// <summary>
        /// Sets both flags, so ChangeTabColor runs twice; the final colours come from the second
        /// run.
        /// </summary>
        private void ChangeAction(bool isOneWay, bool isTwoWay)
        {
            OneWayVisibility = isOneWay;
            TwoWayVisibility = isTwoWay;
        }

        /// <summary>
        /// Runs from both visibility setters and reads OneWayVisibility, IsTwoWay and MainColor.
        /// </summary>
        private void ChangeTabColor()
        {
            // As on the purchase and reprint pages, the tab not shown takes MainColor and the one
            // shown is transparent; a one-way trip's only tab, depart, is a MainColor header.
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

        /// <summary>
        /// The checked and unchecked colours of the terms box; the same pair is used for the ticket
        /// box.
        /// </summary>
        private void ChangeCheckColor()
        {
            if (IsConfirm)
            {
                FakeCheckBoxColor = Color.FromHex("#EC407A");
            }
            else
            {
                FakeCheckBoxColor = Color.FromHex("#dddddd");
            }
        }

        private void ChangeTicketCheckColor()
        {
            if (IsTicketConfirm)
            {
                FakeTicketCheckBoxColor = Color.FromHex("#EC407A");
            }
            else
            {
                FakeTicketCheckBoxColor = Color.FromHex("#dddddd");
            }
        }

        /// <summary>
        /// Pushes the terms page onto the navigation stack.
        /// </summary>
        private async Task OpenTNC()
        {
            await NavigationService.NavigateToAsync<TNCViewModel>();
        }

        /// <summary>
        /// The popup last pushed by Popup; its callback is PayFromPopupClicked.
        /// </summary>
        private PaymentPopup _paymentPopup;

        /// <summary>
        /// Opens the payment method popup only when both boxes are ticked, otherwise showing the
        /// same warning as ToNextPage.
        /// </summary>
        private async Task Popup()
        {
            if (IsConfirm == true && IsTicketConfirm == true)
            {
                _paymentPopup = new PaymentPopup();

                if (_paymentPopup == null)
                {
                    _paymentPopup = new PaymentPopup();
                    _paymentPopup.CallbackMethod = PayFromPopupClicked;
                }
                else
                {
                    // Removing the handler before adding it leaves exactly one subscription of
                    // PayFromPopupClicked on this popup.
                    _paymentPopup.CallbackMethod -= PayFromPopupClicked;
                    _paymentPopup.CallbackMethod += PayFromPopupClicked;
                }

                // The popup is pushed with animation through the Rg.Plugins.Popup navigation
                // service.
                await PopupNavigation.Instance.PushAsync(_paymentPopup, true);
            }
            else
            {
                await DialogService.ShowAlertAsync(AppResources.WarningCheckTNC, AppResources.WarningHeader, AppResources.WarningOk);
            }
        }

        /// <summary>
        /// Callback from the popup with the chosen payment method id.
        /// </summary>
        private async Task PayFromPopupClicked(string id)
        {
            // A null id means no method was chosen: a warning is shown and the popup opens again.
            if (id == null)
            {
                await DialogService.ShowAlertAsync("Please select payment method.", "Warning", "Ok");
                await Popup();
            }
            else
            {
                // The id is stored before ToNextPage runs, because the payment request reads it;
                // ToNextPage's IsBusy guard stops overlapping runs.
                _paymentId = id;
                await ToNextPage();
            }
        }
    }
}
