/*
 * Backs a screen with two tabs. The search tab checks a reference number and a name, then looks up
 * a ticket through ISearchTicket. The history tab lists tickets kept in the local database reached
 * via App.Conn. Tab switches go through ChangeAction, whose visibility setters call
 * ChangeTabColor, so the tab colours always follow SearchVisibility. Remote lookups first check
 * connectivity through the dependency service, and they navigate to a detail view model with the
 * result only when its Status is "0"; otherwise they show a warning dialog. IsBusy is set around
 * each longer operation.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrinoRen.Helpers;
using BrinoRen.Models.GetSearch;
using BrinoRen.Models.TicketItem;
using BrinoRen.Resx;
using BrinoRen.Services.SearchTicket;
using BrinoRen.Validations;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;
using System.Windows.Input;
namespace BrinoRen.ViewModels
{
    public class ReprintViewModel : ViewModelBase
    {
        /// <summary>
        /// One service serves both the reference/name search and the history detail lookup.
        /// </summary>
        private ISearchTicket _searchTicket;

        private ObservableCollection<TicketItem> _ticketItemList;
        private TicketItem _selectedTicketItem;

        private ValidatableObject<string> _refNo;
        private ValidatableObject<string> _name;

        private bool _searchVisibility;
        private bool _historyVisibility;

        private Color _searchTabColor;
        private Color _historyTabColor;

        private bool _isLostConnection;
        /// <summary>
        /// Counts clear presses since the last reset. While it is 0, the next clear press only
        /// shows a warning.
        /// </summary>
        private int _counterToClear;


        public Color MainColor { get; set; }

        public ReprintViewModel(ISearchTicket searchTicket)
        {
            _searchTicket = searchTicket;

            // This colour goes to whichever tab is not currently shown. The selected tab gets
            // Transparent.
            MainColor = Color.FromHex("#84FFFF");
            _refNo = new ValidatableObject<string>();
            _name = new ValidatableObject<string>();

            // The rules are attached here so that every later Validate call on the two fields has
            // a rule to check.
            AddValidations();
        }

        public ObservableCollection<TicketItem> TicketItemList
        {
            get => _ticketItemList;
            set
            {
                _ticketItemList = value;
                RaisePropertyChanged(() => TicketItemList);
            }
        }

        public TicketItem SelectedTicketItem
        {
            get => _selectedTicketItem;
            set
            {
                _selectedTicketItem = value;
                RaisePropertyChanged(() => SelectedTicketItem);
            }
        }

        public ValidatableObject<string> RefNo
        {
            get => _refNo;
            set
            {
                _refNo = value;
                RaisePropertyChanged(() => RefNo);
            }
        }

        public ValidatableObject<string> Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public bool SearchVisibility
        {
            get => _searchVisibility;
            set
            {
                _searchVisibility = value;
                RaisePropertyChanged(() => SearchVisibility);
                // ChangeTabColor runs after the notification, so the colour properties are raised
                // as a second round of changes.
                ChangeTabColor();
            }
        }

        public bool HistoryVisibility
        {
            get => _historyVisibility;
            set
            {
                _historyVisibility = value;
                RaisePropertyChanged(() => HistoryVisibility);
                ChangeTabColor();
            }

        }

        public Color SearchTabColor
        {
            get => _searchTabColor;
            set
            {
                _searchTabColor = value;
                RaisePropertyChanged(() => SearchTabColor);
            }
        }

        public Color HistoryTabColor
        {
            get => _historyTabColor;
            set
            {
                _historyTabColor = value;
                RaisePropertyChanged(() => HistoryTabColor);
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

        public int CounterToClear
        {
            get => _counterToClear;
            set
            {
                _counterToClear = value;
                RaisePropertyChanged(() => CounterToClear);
            }
        }

        /// <summary>
        /// Each read of this getter builds a new Command, so a binding that reads it again gets a
        /// new instance.
        /// </summary>
        public ICommand OnSelectSearchTabCommand
        {
            get { return new Command(GotoSearch); }
        }

        public ICommand OnSelectHistoryTabCommand
        {
            get { return new Command(GotoHistory); }
        }

        public ICommand ValidateNameCommand
        {
            get { return new Command(() => ValidateName()); }
        }

        public ICommand ValidateRefNoCommand
        {
            get { return new Command(() => ValidateRefNo()); }
        }

        public ICommand OnClearCommand
        {
            get { return new Command(async () => await ClearHistory()); }
        }

        public ICommand OnSearchCommand
        {
            get { return new Command(async () => await Search()); }
        }

        public ICommand OnTapTicketCommand
        {
            get { return new Command(async () => await GetDetail()); }
        }

        public ICommand OnInsertCommand
        {
            get { return new Command(async () => await InsertToHistory()); }
        }

        // Async

        public override async Task InitializeAsync(object navigationData)
        {
            // Resets the two-press clear confirmation and opens on the search tab. The history
            // list is not loaded here; it loads only when the history tab is opened.
            IsBusy = true;
            CounterToClear = 0;

            await Task.Delay(100);


            IsLostConnection = false;

            SearchVisibility = true;
            HistoryVisibility = false;

            IsBusy = false;
        }

        /// <summary>
        /// Replaces TicketItemList with a new collection rather than changing the old one, so views
        /// are told through the property change notification.
        /// </summary>
        private async Task Fetch()
        {
            IsBusy = true;

            var items = await App.Conn.GetItemsGroupOrderByDescAsync();
            TicketItemList = new ObservableCollection<TicketItem>(items);

            IsBusy = false;
        }

        private async Task Search()
        {
            IsBusy = true;

            // Connectivity is checked before validation, so without a connection the warning
            // appears even when the fields are empty.
            if (DependencyService.Get<ICheckConnection>(DependencyFetchTarget.GlobalInstance).CheckConnectivity())
            {
                // When validation fails no dialog appears; the ValidatableObject error messages
                // give the feedback.
                if (Validate())
                {
                    var result = await _searchTicket.SearchTicketAsync(RefNo.Value, Name.Value, "0");

                    // Only Status "0" counts as a record found, and the whole result is passed on
                    // as navigation data. Any other status shows the no-record warning.
                    if (result.Status == "0")
                    {
                        await NavigationService.NavigateToAsync<SearchDetailViewModel>(result);
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(AppResources.WarningNoRecord, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }
            }
            else
            {
                await DialogService.ShowAlertAsync(AppResources.WarningNoConnection, AppResources.WarningHeader, AppResources.WarningOk);
            }

            IsBusy = false;
        }

        private async Task GetDetail()
        {
            IsBusy = true;

            if (DependencyService.Get<ICheckConnection>(DependencyFetchTarget.GlobalInstance).CheckConnectivity())
            {
                // Reads the item bound to SelectedTicketItem, so the list selection must be set
                // before the tap command runs.
                var result = await _searchTicket.SearchTicketHistoryAsync(SelectedTicketItem.ConfirmationNo, SelectedTicketItem.LockID, "0");

                if (result.Status == "0")
                {
                    await NavigationService.NavigateToAsync<HistoryDetailViewModel>(result);
                }
                else
                {
                    await DialogService.ShowAlertAsync(AppResources.WarningNoRecord, AppResources.WarningHeader, AppResources.WarningOk);
                }
            }
            else
            {
                await DialogService.ShowAlertAsync(AppResources.WarningNoConnection, AppResources.WarningHeader, AppResources.WarningOk);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Works in two steps. The first press, with CounterToClear at 0, shows a warning and
        /// raises the counter to 1. The next press deletes every stored item, reloads the now empty
        /// list and sets the counter back to 0.
        /// </summary>
        private async Task ClearHistory()
        {
            IsBusy = true;

            if (CounterToClear > 0)
            {
                await App.Conn.DeleteAllItemAsync();
                await Fetch();
                CounterToClear = 0;
            }
            else
            {
                await DialogService.ShowAlertAsync(AppResources.WarningClearHistory, AppResources.WarningHeader, AppResources.WarningOk);
                CounterToClear++;
            }

            IsBusy = false;
        }

        private async Task InsertToHistory()
        {
            var TicketItemList = new List<TicketItem>();
            // One random number from 0 to 999 is shared by all nine items. For example, with 42,
            // every ConfirmationNo is "Testing 42", and the BookingNo values end " - 0" through "
            // - 8".
            int indexNumber = new Random().Next(1000);

            for(int i = 0; i < 9; i++)
            {
                TicketItemList.Add(new TicketItem()
                {
                    ConfirmationNo = string.Format("Testing {0}", indexNumber),
                    BookingNo = string.Format("Testing bookingNo {0} - {1}", indexNumber, i),
                    LockID = string.Format("TestingLock {0}", indexNumber),
                    SeatNo = string.Format("Testing SeatNo {0}", i),
                    Date = DateTime.Now.ToString("dd-MMM-yyyy"),
                    Time = DateTime.Now.ToShortTimeString(),
                    Destination = "Testing Destination",
                    TicketPrice = 10.0m,
                    TransactionNo = string.Format("Testing Trans {0}", indexNumber),
                    TotalPrice = 90.0m
                });
            }

            // A return of 1 from SaveItemAsync is treated as one item written. The loop stops at
            // the first other value, leaving the earlier items saved, and Fetch still runs
            // afterwards.
            int a = 1;
            for (int i = 0; i < TicketItemList.Count; i++)
            {
                a = await App.Conn.SaveItemAsync(TicketItemList[i]);
                if (a != 1)
                {
                    await DialogService.ShowAlertAsync($"Failed to insert at index {i}, [a] was: {a.ToString()}", "Testing", "OK");
                    break;
                }
            }

            await Fetch();
        }

        // Void
        private void ChangeTabColor()
        {
            // Search shown gives Search Transparent and History MainColor. History shown gives the
            // reverse.
            if (SearchVisibility)
            {
                SearchTabColor = Color.Transparent;
                HistoryTabColor = MainColor;
            }
            else
            {
                SearchTabColor = MainColor;
                HistoryTabColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Each setter calls ChangeTabColor, so the colours are set twice. Because ChangeTabColor
        /// reads only SearchVisibility, the first assignment already decides the final colours.
        /// </summary>
        private void ChangeAction(bool searchState, bool historyState)
        {
            SearchVisibility = searchState;
            HistoryVisibility = historyState;
        }

        private void GotoSearch()
        {
            ChangeAction(true, false);
        }

        /// <summary>
        /// The database change runs once, tracked by a persisted flag. The flag is set only after
        /// the awaited call finishes, so if that call throws, the change is tried again the next
        /// time this tab is opened.
        /// </summary>
        private async void GotoHistory()
        {
            if (!Settings.IsModifiedSqlLite)
            {
                await App.Conn.ModifySqlLite();
                Settings.IsModifiedSqlLite = true;
            }
            // The list is fetched before the tab switch, so the history tab appears already
            // filled.
            await Fetch();

            ChangeAction(false, true);
        }

        bool Validate()
        {
            // Both validators run before the results are combined, so both fields show their
            // messages. Writing ValidateName() && ValidateRefNo() would skip the second check
            // whenever the first fails.
            bool isValidName = ValidateName();
            bool isValidRefId = ValidateRefNo();

            return isValidName && isValidRefId;
        }

        private bool ValidateRefNo()
        {
            return _refNo.Validate();
        }

        private bool ValidateName()
        {
            return _name.Validate();
        }

        private void AddValidations()
        {
            // Each field needs a value that is neither null nor empty, and each has its own
            // resource message.
            _refNo.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.ValidationRefNo });
            _name.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.ValidationNameRequired });
        }
    }
}
