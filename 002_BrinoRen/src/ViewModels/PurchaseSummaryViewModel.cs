/*
 * Shows the outcome of a ticket payment and completes or releases the booked seats to match.
 * InitializeAsync receives either a payment response or the string "cancel", reads the booking
 * list that an earlier page left in Application.Current.Properties, and hands off to Refresh.
 * Refresh copies the first booking (and the second, when there are two) into bindable properties,
 * confirms the seat through the update service, and then saves history, sends mail and notifies;
 * on any failure it routes a code to ExtractError instead. ExtractError shows an alert or releases
 * the seat. The print and back commands do nothing while IsBusy is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using BrinoRen.Helpers;
using BrinoRen.Models.ConfirmSeat;
using BrinoRen.Models.GetTripList;
using BrinoRen.Models.InfantItem;
using BrinoRen.Models.Navigation;
using BrinoRen.Models.Passenger;
using BrinoRen.Models.PaymentItem;
using BrinoRen.Models.PrintPdf;
using BrinoRen.Models.PurchaseItem;
using BrinoRen.Models.TicketItem;
using BrinoRen.Models.UpdateSeat;
using BrinoRen.Resx;
using BrinoRen.Services.ConfirmSeat;
using BrinoRen.Services.GeneratePdf;
using BrinoRen.Services.ReleaseAndCancelSeat;
using BrinoRen.Services.SendMail;
using BrinoRen.Services.UpdateSeat;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.ViewModels
{
    public class PurchaseSummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Services are injected through the constructor and kept for the page's lifetime; each is
        /// used in only one or two places below.
        /// </summary>
        private IGeneratePdfService _generatePdfService;
        private IConfirmSeatService _confirmSeatService;
        private IReleaseAndCancelSeatService _releaseAndCancelSeatService;
        private IUpdateSeatService _updateSeatService;
        private ISendMailService _sendMailService;
        private UpdateSeatItem _updateSeatItem;

        /// <summary>
        /// Booking list read from Application.Current.Properties; element 0 feeds every "1" field
        /// below and element 1, when present, feeds every "2" field.
        /// </summary>
        private ObservableCollection<DepartReturnConfirmItem> _departReturnConfirmItem;

        /// <summary>
        /// Fields ending in 1 mirror DepartReturnConfirmItem[0]; BlockID1 and ConfirmationRef1 are
        /// also the keys for the seat update, mail, PDF, release and history calls.
        /// </summary>
        private DepartReturnCostItem _departReturnCostItem1;
        private ObservableCollection<SeatDetail> _seatDetail1;
        private TripInfo _tripInfo1;
        private string _confirmationRef1;
        private string _blockID1;
        private string _destination1;
        private string _seatString1;

        /// <summary>
        /// Fields ending in 2 mirror DepartReturnConfirmItem[1] and are filled only when IsTwoWay
        /// is true and the payment succeeded.
        /// </summary>
        private DepartReturnCostItem _departReturnCostItem2;
        private ObservableCollection<SeatDetail> _seatDetail2;
        private TripInfo _tripInfo2;
        private string _confirmationRef2;
        private string _destination2;
        private string _seatString2;

        /// <summary>
        /// IsSuccess starts from the payment status and is cleared again if the later seat update
        /// fails, so the view can end up showing failure even after a paid response.
        /// </summary>
        private bool _isSuccess;
        private bool _isCancel;
        private bool _isFailedGenerate;
        private bool _isTwoWay;
        private Color _departTabColor;
        private Color _returnTabColor;
        private PrintPdf _printPdf;

        public Color MainColor { get; set; }

        private bool _isLostConnection;
        private bool _isRetrying;
        private ConfirmSeatInfo _confirmSeatInfo;
        private ConfirmSeatInfo _confirmSeatInfo2;
        private DepartReturnGrandTotal _departReturnGrandTotal;
        private DepartReturnItem _departReturnItem1;
        private DepartReturnItem _departReturnItem2;
        private PassengerInfo _passengerInfo;

        private PaymentResponse _paymentResponse;
        private string _transId;
        private string _refNo;
        private string _amount;
        private string _remark;
        private string _authCode;
        private string _errDesc;
        /// <summary>
        /// Both retry counters are reset to zero on each successful-response initialisation.
        /// </summary>
        private int _retryDepart;
        private int _retryReturn;

        /// <summary>
        /// Text of the last handled failure; the null-code branch of ExtractError leaves it
        /// unchanged.
        /// </summary>
        private string _universalerror;
        #region Constructor

        public PurchaseSummaryViewModel(IGeneratePdfService generatePdfService, IConfirmSeatService confirmSeatService,
            IReleaseAndCancelSeatService releaseAndCancelSeatService, IUpdateSeatService updateSeatService,
            ISendMailService sendMailService)
        {
            _generatePdfService = generatePdfService;
            _confirmSeatService = confirmSeatService;
            _releaseAndCancelSeatService = releaseAndCancelSeatService;
            _updateSeatService = updateSeatService;
            _sendMailService = sendMailService;
            // Fixed accent colour; it is assigned once here and the setter raises no change
            // notification.
            MainColor = Color.FromHex("#84FFFF");
        }

        #endregion

        #region Getter/Setter

        public UpdateSeatItem UpdateSeatItem
        {
            get => _updateSeatItem;
            set
            {
                _updateSeatItem = value;
                RaisePropertyChanged(() => UpdateSeatItem);
            }
        }

        public ObservableCollection<DepartReturnConfirmItem> DepartReturnConfirmItem
        {
            get => _departReturnConfirmItem;
            set
            {
                _departReturnConfirmItem = value;
                RaisePropertyChanged(() => DepartReturnConfirmItem);
            }
        }

        public DepartReturnCostItem DepartReturnCostItem1
        {
            get => _departReturnCostItem1;
            set
            {
                _departReturnCostItem1 = value;
                RaisePropertyChanged(() => DepartReturnCostItem1);
            }
        }

        public ObservableCollection<SeatDetail> SeatDetail1
        {
            get => _seatDetail1;
            set
            {
                _seatDetail1 = value;
                RaisePropertyChanged(() => SeatDetail1);
            }
        }

        public TripInfo TripInfo1
        {
            get => _tripInfo1;
            set
            {
                _tripInfo1 = value;
                RaisePropertyChanged(() => TripInfo1);
            }
        }

        public string ConfirmationRef1
        {
            get => _confirmationRef1;
            set
            {
                _confirmationRef1 = value;
                RaisePropertyChanged(() => ConfirmationRef1);
            }
        }

        public string BlockID1
        {
            get => _blockID1;
            set
            {
                _blockID1 = value;
                RaisePropertyChanged(() => BlockID1);
            }
        }

        public string Destination1
        {
            get => _destination1;
            set
            {
                _destination1 = value;
                RaisePropertyChanged(() => Destination1);
            }
        }

        public string SeatString1
        {
            get => _seatString1;
            set
            {
                _seatString1 = value;
                RaisePropertyChanged(() => SeatString1);
            }
        }

        public DepartReturnCostItem DepartReturnCostItem2
        {
            get => _departReturnCostItem2;
            set
            {
                _departReturnCostItem2 = value;
                RaisePropertyChanged(() => DepartReturnCostItem2);
            }
        }

        public ObservableCollection<SeatDetail> SeatDetail2
        {
            get => _seatDetail2;
            set
            {
                _seatDetail2 = value;
                RaisePropertyChanged(() => SeatDetail2);
            }
        }

        public TripInfo TripInfo2
        {
            get => _tripInfo2;
            set
            {
                _tripInfo2 = value;
                RaisePropertyChanged(() => TripInfo2);
            }
        }

        public string ConfirmationRef2
        {
            get => _confirmationRef2;
            set
            {
                _confirmationRef2 = value;
                RaisePropertyChanged(() => ConfirmationRef2);
            }
        }

        public string Destination2
        {
            get => _destination2;
            set
            {
                _destination2 = value;
                RaisePropertyChanged(() => Destination2);
            }
        }

        public string SeatString2
        {
            get => _seatString2;
            set
            {
                _seatString2 = value;
                RaisePropertyChanged(() => SeatString2);
            }
        }

        public bool IsSuccess
        {
            get => _isSuccess;
            set
            {
                _isSuccess = value;
                RaisePropertyChanged(() => IsSuccess);
            }
        }

        public bool IsCancel
        {
            get => _isCancel;
            set
            {
                _isCancel = value;
                RaisePropertyChanged(() => IsCancel);
            }
        }

        public bool IsTwoWay
        {
            get => _isTwoWay;
            set
            {
                _isTwoWay = value;
                RaisePropertyChanged(() => IsTwoWay);
            }
        }

        public Color DepartTabColor
        {
            get => _departTabColor;
            set
            {
                _departTabColor = value;
                RaisePropertyChanged(() => DepartTabColor);
            }
        }

        public Color ReturnTabColor
        {
            get => _returnTabColor;
            set
            {
                _returnTabColor = value;
                RaisePropertyChanged(() => ReturnTabColor);
            }
        }

        public PrintPdf PrintPdf
        {
            get => _printPdf;
            set
            {
                _printPdf = value;
                RaisePropertyChanged(() => PrintPdf);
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

        public bool IsRetrying
        {
            get => _isRetrying;
            set
            {
                _isRetrying = value;
                RaisePropertyChanged(() => IsRetrying);
            }
        }

        public bool IsFailedGenerate
        {
            get => _isFailedGenerate;
            set
            {
                _isFailedGenerate = value;
                RaisePropertyChanged(() => IsFailedGenerate);
            }
        }

        public ConfirmSeatInfo ConfirmSeatInfo
        {
            get => _confirmSeatInfo;
            set
            {
                _confirmSeatInfo = value;
                RaisePropertyChanged(() => ConfirmSeatInfo);
            }
        }

        public ConfirmSeatInfo ConfirmSeatInfo2
        {
            get => _confirmSeatInfo2;
            set
            {
                _confirmSeatInfo2 = value;
                RaisePropertyChanged(() => ConfirmSeatInfo2);
            }
        }

        public DepartReturnGrandTotal DepartReturnGrandTotal
        {
            get => _departReturnGrandTotal;
            set
            {
                _departReturnGrandTotal = value;
                RaisePropertyChanged(() => DepartReturnGrandTotal);
            }
        }

        public DepartReturnItem DepartReturnItem1
        {
            get => _departReturnItem1;
            set
            {
                _departReturnItem1 = value;
                RaisePropertyChanged(() => DepartReturnItem1);
            }
        }

        public DepartReturnItem DepartReturnItem2
        {
            get => _departReturnItem2;
            set
            {
                _departReturnItem2 = value;
                RaisePropertyChanged(() => DepartReturnItem2);
            }
        }

        public PassengerInfo PassengerInfo
        {
            get => _passengerInfo;
            set
            {
                _passengerInfo = value;
                RaisePropertyChanged(() => PassengerInfo);
            }
        }

        public PaymentResponse PaymentResponse
        {
            get => _paymentResponse;
            set
            {
                _paymentResponse = value;
                RaisePropertyChanged(() => PaymentResponse);
            }
        }

        public string RefNo
        {
            get => _refNo;
            set
            {
                _refNo = value;
                RaisePropertyChanged(() => RefNo);
            }
        }

        public string TransId
        {
            get => _transId;
            set
            {
                _transId = value;
                RaisePropertyChanged(() => TransId);
            }
        }

        public string Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                RaisePropertyChanged(() => Amount);
            }
        }

        public string Remark
        {
            get => _remark;
            set
            {
                _remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }

        public string AuthCode
        {
            get => _authCode;
            set
            {
                _authCode = value;
                RaisePropertyChanged(() => AuthCode);
            }
        }

        public string ErrDesc
        {
            get => _errDesc;
            set
            {
                _errDesc = value;
                RaisePropertyChanged(() => ErrDesc);
            }
        }

        public int RetryDepart
        {
            get => _retryDepart;
            set
            {
                _retryDepart = value;
                RaisePropertyChanged(() => RetryDepart);
            }
        }

        public int RetryReturn
        {
            get => _retryReturn;
            set
            {
                _retryReturn = value;
                RaisePropertyChanged(() => RetryReturn);
            }
        }

        public string UniversalError
        {
            get => _universalerror;
            set
            {
                _universalerror = value;
                RaisePropertyChanged(() => UniversalError);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Both commands are expression-bodied, so each read of the property builds a new Command;
        /// the IsBusy guards inside the handlers are what block repeated taps.
        /// </summary>
        public ICommand BackCommand => new Command(async () => await BackToMain());
        public ICommand PrintCommand => new Command(async () => await GenerateTicket());

        #endregion

        /// <summary>
        /// Expects either a PaymentResponse or the string "cancel"; null matches neither branch, so
        /// nothing is loaded and IsBusy simply returns to false.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            // Drops the previous page and then the whole back stack before loading, so back
            // navigation from this summary has no earlier page to return to.
            await NavigationService.RemoveLastFromBackStackAsync();
            await NavigationService.RemoveBackStackAsync();
            IsBusy = true;
            if (navigationData is PaymentResponse)
            {
                var response = (PaymentResponse) navigationData;
                PaymentResponse = response;
                // Only a status of exactly "1" counts as a paid response; any other value,
                // including null, takes the failure path in Refresh.
                IsSuccess = PaymentResponse.Status == "1";
                IsCancel = false;
                RefNo = PaymentResponse.RefNo;
                TransId = PaymentResponse.TransId;
                Amount = PaymentResponse.Amount;
                Remark = PaymentResponse.Remark;
                // The cast requires that an earlier page stored an ObservableCollection under this
                // key; Refresh later overwrites the key with an empty string.
                DepartReturnConfirmItem = (ObservableCollection<DepartReturnConfirmItem>)
                    Xamarin.Forms.Application.Current.Properties["DepartReturnConfirmItem"];
                RetryDepart = 0;
                RetryReturn = 0;
                await Refresh();
            }
            else if ((string) navigationData == "cancel")
            {
                IsSuccess = false;
                IsCancel = true;
                DepartReturnConfirmItem = (ObservableCollection<DepartReturnConfirmItem>)
                    Xamarin.Forms.Application.Current.Properties["DepartReturnConfirmItem"];
                await Refresh();
            }

            IsBusy = false;
        }

        /// <summary>
        /// Fills the summary from the stored booking list, confirms or releases the seat on the
        /// server, then clears the shared properties. DepartReturnConfirmItem must contain at least
        /// one element, because element 0 is read before any branch.
        /// </summary>
        private async Task Refresh()
        {
            IsBusy = true;
            // Read before the branches because every outcome, including cancel and failure, needs
            // the block ID and reference to release or confirm the seat.
            BlockID1 = DepartReturnConfirmItem[0].BlockID;
            ConfirmationRef1 = DepartReturnConfirmItem[0].ConfirmationRef;

            if (IsCancel)
            {
                await ExtractError("99", "Cancel");
            }
            else
            {
                // Exactly one element means a one-way trip; any other count is treated as two-way
                // and reads index 1.
                IsTwoWay = DepartReturnConfirmItem.Count == 1 ? false : true;
                if (IsSuccess)
                {
                    ConfirmationRef1 = DepartReturnConfirmItem[0].ConfirmationRef;
                    SeatDetail1 = new ObservableCollection<SeatDetail>(DepartReturnConfirmItem[0].SeatDetail);
                    Destination1 = DepartReturnConfirmItem[0].Destination;
                    DepartReturnCostItem1 = DepartReturnConfirmItem[0].DepartReturnCostItem;
                    DepartReturnItem1 = DepartReturnConfirmItem[0].DepartReturnItem;
                    TripInfo1 = DepartReturnConfirmItem[0].TripInfo;
                    DepartReturnGrandTotal = DepartReturnConfirmItem[0].DepartReturnGrandTotal;
                    PassengerInfo = DepartReturnConfirmItem[0].PassengerInfo;
                    if (IsTwoWay)
                    {
                        ConfirmationRef2 = DepartReturnConfirmItem[1].ConfirmationRef;
                        SeatDetail2 = new ObservableCollection<SeatDetail>(DepartReturnConfirmItem[1].SeatDetail);
                        Destination2 = DepartReturnConfirmItem[1].Destination;
                        DepartReturnCostItem2 = DepartReturnConfirmItem[1].DepartReturnCostItem;
                        DepartReturnItem2 = DepartReturnConfirmItem[1].DepartReturnItem;
                        TripInfo2 = DepartReturnConfirmItem[1].TripInfo;
                        // In a two-way booking this replaces the grand total taken from element 0,
                        // so the grand total shown and saved to history comes from element 1.
                        DepartReturnGrandTotal = DepartReturnConfirmItem[1].DepartReturnGrandTotal;
                    }

                    AuthCode = PaymentResponse.AuthCode;

                    // Only the first booking's block ID and reference are sent to the update
                    // service, even in a two-way booking.
                    UpdateSeatItem = await _updateSeatService.UpdateSeatAsync(BlockID1, ConfirmationRef1);
                    // Status "0" is success. Null is mapped to code "96", and any other status
                    // string is passed to ExtractError as the code itself. For example, status "5"
                    // shows the request-exceeded alert and sets IsLostConnection, while a code
                    // with no matching case changes nothing beyond IsSuccess.
                    if (UpdateSeatItem.Status == "0")
                    {
                        // Started on the thread pool and not awaited, so history saving and the
                        // notification go ahead without waiting for the mail, and the mail task's
                        // result or exception is not observed here.
                        Task.Run(() => _sendMailService.SendMailAsync(BlockID1, ConfirmationRef1));
                        // InsertToHistory catches its own exceptions, so a failed save shows an
                        // alert but does not stop the notification below.
                        await InsertToHistory();
                        // Message is the success text, a space, the confirmation reference and ".
                        // ".
                        await DependencyService.Get<INotificationService>().GenerateNotification(AppResources.SuccessHeader, AppResources.SuccessConfirm + " " + ConfirmationRef1 + ". ", 1, 1);
                    }
                    else if (UpdateSeatItem.Status == null)
                    {
                        IsSuccess = false;
                        await ExtractError("96", UpdateSeatItem.Message);
                    }
                    else
                    {
                        IsSuccess = false;
                        await ExtractError(UpdateSeatItem.Status, UpdateSeatItem.Message);
                    }
                }
                else
                {
                    // Payment not successful: the gateway's error text is kept for display, and
                    // code "97" releases the seat as failed.
                    ErrDesc = PaymentResponse.ErrDesc;
                    await ExtractError("97", ErrDesc);
                }
            }

            // Runs on every path through Refresh, overwriting the shared keys with empty strings
            // once their contents have been copied into this view model's properties.
            Xamarin.Forms.Application.Current.Properties["PaymentRequery"] = "";
            Xamarin.Forms.Application.Current.Properties["DepartReturnConfirmItem"] = "";
            Xamarin.Forms.Application.Current.Properties["PaymentResponse"] = "";
            Xamarin.Forms.Application.Current.Properties["SeatName1"] = "";
            Xamarin.Forms.Application.Current.Properties["SeatName2"] = "";
            IsBusy = false;
        }

        /// <summary>
        /// Maps an outcome code to the user-facing result. Codes "1", "2", "5" and null show an
        /// alert and set IsLostConnection. Codes "95" to "99" set UniversalError and release the
        /// first booking's seat with a status and source label. Any other code has no effect.
        /// </summary>
        private async Task ExtractError(string errorCode, string errorMsg)
        {
            switch (errorCode)
            {
                case "1":
                    UniversalError = AppResources.ErrorUnknown;
                    await DialogService.ShowAlertAsync(AppResources.ErrorUnknown,AppResources.ErrorHeader,AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "2":
                    UniversalError = AppResources.ErrorAuthorized;
                    await DialogService.ShowAlertAsync(AppResources.ErrorAuthorized,AppResources.ErrorHeader,AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                case "5":
                    UniversalError = AppResources.ErrorRequestExceed;
                    await DialogService.ShowAlertAsync(AppResources.ErrorRequestExceed,AppResources.ErrorHeader,AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                // A null code shows the lost-connection alert but, unlike the other alert cases,
                // leaves UniversalError as it was.
                case null:
                    await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer,AppResources.ErrorHeader,AppResources.ErrorOk);
                    IsLostConnection = true;
                    break;
                // Reached from the cancel path in Refresh; the seat is released with a cancelled
                // status rather than a failed one.
                case "99":
                    UniversalError = AppResources.FailedTicketCancel;
                    await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID1, ConfirmationRef1, "CANCELED",
                        "NORVEVO88 APP");
                    break;
                case "98":
                    // "98" is the only case that also raises a local notification, and it does so
                    // before releasing the seat.
                    await DependencyService.Get<INotificationService>().GenerateNotification(AppResources.FailedHeader, AppResources.WarningIDNotSame, 1, 2);
                    UniversalError = AppResources.WarningIDNotSame;
                    await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID1, ConfirmationRef1, "FAILED",
                        "NORVEVO88 APP");
                    break;
                case "97":
                    UniversalError = AppResources.FailedTicketPurchaseFailed;
                    await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID1, ConfirmationRef1, "FAILED",
                        "NORVEVO88 APP");
                    break;
                // Used when the seat update returns no status; the release is recorded with a
                // server source label instead of the app label.
                case "96":
                    UniversalError = AppResources.FailedServerNoResponse;
                    await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID1, ConfirmationRef1, "FAILED",
                        "SERVER");
                    break;
                // The only case that uses errorMsg: the server's message becomes the release
                // status text. The other cases ignore errorMsg.
                case "95":
                    UniversalError = AppResources.FailedServerError;
                    await _releaseAndCancelSeatService.ReleaseSeatAsync(BlockID1, ConfirmationRef1, errorMsg,
                        "SERVER");
                    break;
            }
        }

        #region Method Bind

        /// <summary>
        /// Ignored while a load or PDF request is running. Otherwise opens the main page on tab 0
        /// and then clears the back stack, so this summary cannot be returned to.
        /// </summary>
        private async Task BackToMain()
        {
            if (IsBusy) return;
            await NavigationService.NavigateToAsync<MainViewModel>(new TabParameter{TabIndex=0});
            await NavigationService.RemoveBackStackAsync();
        }

        /// <summary>
        /// Checks storage permission, requesting it if needed, and only then asks the PDF service
        /// for the ticket. SeatDetail1 is filled only on the success path of Refresh, so this
        /// command relies on that path having run.
        /// </summary>
        private async Task GenerateTicket()
        {
            if (IsBusy) return;
            IsBusy = true;
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (status != PermissionStatus.Granted)
            {
                // The rationale alert appears only when the platform reports that an explanation
                // should be shown, typically after an earlier refusal; the request follows either
                // way.
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    await DialogService.ShowAlertAsync("Need access to storage to display pdf ticket.", "Please allow permission for storage.", "Ok");
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                // The request result replaces the checked status, so the Granted test below
                // reflects the user's latest answer.
                status = results[Permission.Storage];
            }
            if (status == PermissionStatus.Granted)
            {
                // The first seat's ticket number identifies the ticket; the trailing "0" is passed
                // through unchanged.
                PrintPdf = await _generatePdfService.GetPdfAsync(SeatDetail1[0].SeatTicketNo, ConfirmationRef1, BlockID1, "0");
                if (PrintPdf.Status == "0")
                {
                    // Status "0" means the PDF bytes arrived and are written to a file named after
                    // the confirmation reference, for example a reference ABC123 gives
                    // "ABC123.pdf".
                    await _generatePdfService.GeneratePdf(PrintPdf.PdfByte, ConfirmationRef1+".pdf");
                }
                else if (PrintPdf.Status == null)
                {
                    // A null status is handled like a lost connection and also marks the
                    // generation as failed; any other non-"0" status only marks the failure.
                    IsLostConnection = true;
                    IsFailedGenerate = true;
                    await DialogService.ShowAlertAsync(AppResources.FailedGeneratePDF,AppResources.FailedHeader,AppResources.FailedOk);
                }
                else
                {
                    IsFailedGenerate = true;
                    await DialogService.ShowAlertAsync(AppResources.FailedGeneratePDF, AppResources.FailedHeader, AppResources.FailedOk);
                }
            }
            else
            {
                await DialogService.ShowAlertAsync("Access to storage denied. Can't display pdf ticket.", "Access denied.", "Ok");
            }

            // Reset only at the end, so both commands stay blocked for the whole permission and
            // download sequence.
            IsBusy = false;
        }

        /// <summary>
        /// Saves a history record for the first booking through App.Conn. Several fields are stored
        /// as empty strings or zero, and the total comes from DepartReturnGrandTotal, which in a
        /// two-way booking holds element 1's value.
        /// </summary>
        private async Task InsertToHistory()
        {
            try
            {
                // The purchase date uses the invariant culture, so the month abbreviation is
                // English whatever the device language; the reference is stored as both the
                // confirmation and booking number.
                await App.Conn.SaveItemAsync(new TicketItem
                {
                    ConfirmationNo = ConfirmationRef1,
                    BookingNo = ConfirmationRef1,
                    LockID = BlockID1,
                    SeatNo = "",
                    Date = "",
                    PurchaseDate = DateTime.Today.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture),
                    Destination = "",
                    TicketPrice = 0m,
                    TotalPrice = DepartReturnGrandTotal.TotalFee,
                    Time = "",
                    TransactionNo = TransId,
                });
            }
            catch (Exception ex)
            {
                // Save errors are shown to the user and not rethrown, so Refresh continues to the
                // success notification.
                await DialogService.ShowAlertAsync(ex.Message,AppResources.ErrorHeader,AppResources.ErrorOk);
            }
        }

        private string GenerateInfantDobString(List<Infant> infantDob)
        {
            StringBuilder infantDobString = new StringBuilder();
            if (infantDob.Count > 0)
            {
                foreach (var infant in infantDob)
                {
                    infantDobString.Append("&infantDob=");
                    infantDobString.Append(infant.InfantDob.ToString("yyyy-MM-dd"));
                }
            }
            else
            {
                infantDobString.Append("&infantDob=");
                infantDobString.Append("null");
            }

            return infantDobString.ToString();
        }


        #endregion
    }
}
