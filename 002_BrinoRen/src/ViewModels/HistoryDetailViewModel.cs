/*
 * Shows the tickets of one booking passed in by navigation and lets the user get them as a PDF,
 * either one ticket or all of them. InitializeAsync stores the SearchItem and calls Refresh, which
 * turns the depart leg and the optional return leg into rows of TicketItemList. Print works from
 * SelectedTicketItem and PrintAll from that list. Both run the same chain: storage permission,
 * connectivity check, server date fetch, a check that the ticket date is not before the server
 * date, then a PDF request and save. IsBusy is shared as a guard, so a second tap while one of
 * them runs returns at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using BrinoRen.Models.GetSearch;
using BrinoRen.Models.GetServerDate;
using BrinoRen.Models.TicketItem;
using BrinoRen.Resx;
using BrinoRen.Services.GeneratePdf;
using BrinoRen.Services.GetServerDate;
using BrinoRen.ViewModels.Base;
using System.Globalization;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using BrinoRen.Helpers;

namespace BrinoRen.ViewModels
{
    public class HistoryDetailViewModel : ViewModelBase
    {
        private IGeneratePdfService _generatePdfService;
        private IGetServerDateService _getServerDateService;
        /// <summary>
        /// Set from navigation data; Refresh reads its PackageRefNo, LockID and leg details for
        /// every ticket row.
        /// </summary>
        private SearchItem _searchItem;
        private ObservableCollection<TicketItem> _ticketItemList;
        /// <summary>
        /// Print needs this to be non-null and shows a warning otherwise; Refresh replaces the list
        /// but leaves this value as it was.
        /// </summary>
        private TicketItem _selectedTicketItem;
        /// <summary>
        /// Holds the last server date response; each print call overwrites it before the date
        /// check.
        /// </summary>
        private GetServerDateItem _getServerDateItem;

        public HistoryDetailViewModel(IGeneratePdfService generatePdfService, IGetServerDateService getServerDateService)
        {
            _generatePdfService = generatePdfService;
            _getServerDateService = getServerDateService;
        }

        public SearchItem SearchItem
        {
            get { return _searchItem; }
            set
            {
                _searchItem = value;
                RaisePropertyChanged(() => SearchItem);
            }
        }

        public ObservableCollection<TicketItem> TicketItemList
        {
            get { return _ticketItemList; }
            set
            {
                _ticketItemList = value;
                RaisePropertyChanged(() => TicketItemList);
            }
        }

        public TicketItem SelectedTicketItem
        {
            get { return _selectedTicketItem; }
            set
            {
                _selectedTicketItem = value;
                RaisePropertyChanged(() => SelectedTicketItem);
            }
        }

        public GetServerDateItem GetServerDateItem
        {
            get { return _getServerDateItem; }
            set
            {
                _getServerDateItem = value;
                RaisePropertyChanged(() => GetServerDateItem);
            }
        }

        /// <summary>
        /// Print acts on SelectedTicketItem and PrintAll on the whole TicketItemList; both pass
        /// through the same IsBusy guard.
        /// </summary>
        public ICommand PrintCommand => new Command(async () => await Print());
        public ICommand PrintAllCommand => new Command(async () => await PrintAll());
        /// <summary>
        /// A tap runs Nothing, which does no work.
        /// </summary>
        public ICommand OnTapTicketCommand => new Command(Nothing);

        /// <summary>
        /// Only a SearchItem argument triggers loading; any other navigation data, including null,
        /// leaves the view model unchanged.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            if (navigationData is SearchItem searchItem)
            {
                SearchItem = searchItem;

                await Refresh();
            }
        }

        /// <summary>
        /// Rebuilds TicketItemList from scratch so departing tickets come first, in TicketInfo
        /// order, followed by return tickets. Every row copies the booking-level PackageRefNo (as
        /// ConfirmationNo) and LockID, plus its own leg's date, time and destination.
        /// </summary>
        async Task Refresh()
        {
            IsBusy = true;
            // Yields briefly after IsBusy is raised and before the list is built.
            await Task.Delay(10);

            if (SearchItem == null)
            {
                return;
            }

            // Assigning through the setter raises PropertyChanged for TicketItemList; rows are
            // then added to this new instance.
            TicketItemList = new ObservableCollection<TicketItem>();

            foreach (SearchTicketInfo s in SearchItem.DepartInfo.TicketInfo)
            {
                TicketItemList.Add(new TicketItem
                {
                    ConfirmationNo = SearchItem.PackageRefNo,
                    BookingNo = s.BookingNo,
                    Date = SearchItem.DepartInfo.DepartureDate,
                    Destination = SearchItem.DepartInfo.Destination,
                    SeatNo = s.SeatName,
                    TicketPrice = Convert.ToDecimal(s.TicketPrice),
                    Time = SearchItem.DepartInfo.DepartureTime,
                    LockID = SearchItem.LockID
                });
            }

            // The return leg is optional: it adds rows only when ReturnInfo exists and has at
            // least one ticket, so a one-way booking gives depart rows only.
            if (SearchItem.ReturnInfo != null && SearchItem.ReturnInfo.TicketInfo != null && SearchItem.ReturnInfo.TicketInfo.Count > 0)
            {
                foreach (SearchTicketInfo s in SearchItem.ReturnInfo.TicketInfo)
                {
                    TicketItemList.Add(new TicketItem
                    {
                        ConfirmationNo = SearchItem.PackageRefNo,
                        BookingNo = s.BookingNo,
                        Date = SearchItem.ReturnInfo.DepartureDate,
                        Destination = SearchItem.ReturnInfo.Destination,
                        SeatNo = s.SeatName,
                        TicketPrice = Convert.ToDecimal(s.TicketPrice),
                        Time = SearchItem.ReturnInfo.DepartureTime,
                        LockID = SearchItem.LockID
                    });
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Fetches and saves the PDF for SelectedTicketItem. IsBusy is set before the first await
        /// and reset in finally, so the guard is released on every exit path, including an
        /// exception.
        /// </summary>
        async Task Print()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Permission is checked first. Only when it is not granted is the rationale alert
                // shown (if the platform asks for it) and a request made, and that result replaces
                // status.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                    {
                        await DialogService.ShowAlertAsync("Need access to storage to display pdf ticket.", "Please allow permission for storage.", "Ok");
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    status = results[Permission.Storage];
                }

                if (status == PermissionStatus.Granted)
                {
                    // Connectivity is checked through a platform service from DependencyService
                    // before any server call; without it the lost-connection alert is shown.
                    if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
                    {
                        // The server date, not the device clock, is the reference for the date
                        // check.
                        GetServerDateItem = await _getServerDateService.GetServerDateAsync();

                        // Only status "0" continues; any other status ends the call with no alert.
                        if (GetServerDateItem.Status == "0")
                        {
                            if (SelectedTicketItem != null)
                            {
                                // The server date is reformatted to "dd-MMM-yyyy" and parsed again,
                                // so only its calendar day is kept; both dates are read in the
                                // invariant culture, whatever the device's.
                                DateTime date = DateTime.Parse(DateTime.Parse(GetServerDateItem.TodayDate, CultureInfo.InvariantCulture).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                                DateTime ticketDate = DateTime.Parse(SelectedTicketItem.Date, CultureInfo.InvariantCulture);

                                // Compares calendar days only: a ticket dated the same day as the
                                // server date still prints, while one dated a day earlier gets the
                                // expired warning.
                                if (ticketDate.Date >= date.Date)
                                {

                                    // Requests the PDF for this row's booking number with the mode
                                    // string "1"; PrintAll sends "2".
                                    var item = await _generatePdfService.GetPdfAsync(SelectedTicketItem.BookingNo, SelectedTicketItem.ConfirmationNo, SelectedTicketItem.LockID, "1");

                                    // Status "0" leads to saving the returned bytes; a null status
                                    // and any other status show the same failure alert.
                                    if (item.Status == "0")
                                    {
                                        // The file name is the confirmation number plus .pdf, and
                                        // every row of one booking carries the same confirmation
                                        // number.
                                        await _generatePdfService.GeneratePdf(item.PdfByte, SelectedTicketItem.ConfirmationNo + ".pdf");
                                    }
                                    else if (item.Status == null)
                                    {
                                        await DialogService.ShowAlertAsync(AppResources.FailedGeneratePDF, AppResources.FailedHeader, AppResources.FailedOk);
                                    }
                                    else
                                    {
                                        await DialogService.ShowAlertAsync(AppResources.FailedGeneratePDF, AppResources.FailedHeader, AppResources.FailedOk);
                                    }
                                }
                                else
                                {
                                    await DialogService.ShowAlertAsync(AppResources.WarningTicketExpired, AppResources.WarningHeader, AppResources.WarningOk);
                                }
                            }
                            else
                            {
                                await DialogService.ShowAlertAsync(AppResources.WarningTicketNotSelect, AppResources.WarningHeader, AppResources.WarningOk);
                            }
                        }
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }
                else
                {
                    await DialogService.ShowAlertAsync("Access to storage denied. Can't display pdf ticket.", "Access denied.", "Ok");
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same chain as Print, but it works on TicketItemList and needs no selection. It reads the
        /// first and last rows, so it expects Refresh to have filled the list with at least one
        /// ticket.
        /// </summary>
        async Task PrintAll()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                    {
                        await DialogService.ShowAlertAsync("Need access to storage to display pdf ticket.", "Please allow permission for storage.", "Ok");
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    status = results[Permission.Storage];
                }

                if (status == PermissionStatus.Granted)
                {
                    if (DependencyService.Get<ICheckConnection>().CheckConnectivity())
                    {
                        GetServerDateItem = await _getServerDateService.GetServerDateAsync();

                        if (GetServerDateItem.Status == "0")
                        {
                            // Parsed the same way as in Print, keeping only the server's calendar
                            // day.
                            DateTime date = DateTime.Parse(DateTime.Parse(GetServerDateItem.TodayDate, CultureInfo.InvariantCulture).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                            // Because of the order Refresh builds, the first row is the first
                            // depart ticket. The last row is the last return ticket when a return
                            // leg exists, otherwise the last depart ticket.
                            DateTime ticketDate = DateTime.Parse(TicketItemList[0].Date, CultureInfo.InvariantCulture);
                            DateTime lastTicketDate = DateTime.Parse(TicketItemList[TicketItemList.Count - 1].Date, CultureInfo.InvariantCulture);

                            // Passes if either end is still current. For example, a past departure
                            // with a return dated on or after the server day still prints; the
                            // expired alert appears only when both are before that day.
                            if (ticketDate.Date >= date.Date || lastTicketDate.Date >= date.Date)
                            {

                                // Booking number, confirmation number and LockID come from the
                                // first row only, and mode "2" is sent instead of Print's "1".
                                var item = await _generatePdfService.GetPdfAsync(TicketItemList[0].BookingNo, TicketItemList[0].ConfirmationNo, TicketItemList[0].LockID, "2");

                                // Outcome handling matches Print: "0" saves the file, and null or
                                // any other status shows the failure alert.
                                if (item.Status == "0")
                                {
                                    await _generatePdfService.GeneratePdf(item.PdfByte, TicketItemList[0].ConfirmationNo + ".pdf");
                                }
                                else if (item.Status == null)
                                {
                                    await DialogService.ShowAlertAsync(AppResources.FailedGeneratePDF, AppResources.FailedHeader, AppResources.FailedOk);
                                }
                                else
                                {
                                    await DialogService.ShowAlertAsync(AppResources.FailedGeneratePDF, AppResources.FailedHeader, AppResources.FailedOk);
                                }
                            }
                            else
                            {
                                await DialogService.ShowAlertAsync(AppResources.WarningTicketExpired, AppResources.WarningHeader, AppResources.WarningOk);
                            }
                        }
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(AppResources.ErrorLostConnectionToServer, AppResources.WarningHeader, AppResources.WarningOk);
                    }
                }
                else
                {
                    await DialogService.ShowAlertAsync("Access to storage denied. Can't display pdf ticket.", "Access denied.", "Ok");
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Empty handler bound to OnTapTicketCommand, so a tap has no side effects.
        /// </summary>
        private void Nothing()
        {

        }
    }
}
