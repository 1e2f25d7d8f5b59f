/*
 * Shows a ticket search result passed in as a SearchItem: the departure trip's tickets and, for
 * two-way searches, the return trip's tickets, on two tabs. InitializeAsync fills the trip info
 * and the ticket collections and then selects the departure tab. GotoDepart and GotoReturn flip
 * the two visibility flags, whose setters recompute the tab colours through ChangeTabColor.
 */
using Xamarin.Forms;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrinoRen.Models.GetSearch;
using BrinoRen.ViewModels.Base;
using System.Windows.Input;
namespace BrinoRen.ViewModels
{
    public class SearchDetailViewModel : ViewModelBase
    {
        private SearchItem _searchItem;
        private SearchItemTripInfo _departInfo;
        private SearchItemTripInfo _returnInfo;

        /// <summary>
        /// These hold the trips' TicketInfo lists as observable collections for binding. The return
        /// collection is filled only for two-way searches.
        /// </summary>
        private ObservableCollection<SearchTicketInfo> _departTicketInfo;
        private ObservableCollection<SearchTicketInfo> _returnTicketInfo;
        private SearchTicketInfo _selectedSearchTicketInfo;
        
        /// <summary>
        /// Copied from SearchItem in InitializeAsync and read by ChangeTabColor to choose the
        /// departure-tab colours.
        /// </summary>
        private bool _isTwoWay;
        private bool _oneWayVisibility;
        private bool _twoWayVisibility;

        private Color _departTabColor;
        private Color _returnTabColor;

        public Color MainColor { get; set; }

        public SearchDetailViewModel()
        {
            MainColor = Color.FromHex("#84FFFF");
        }

        public SearchItem SearchItem
        {
            get => _searchItem;
            set
            {
                _searchItem = value;
                RaisePropertyChanged(() => SearchItem);
            }
        }

        public SearchItemTripInfo DepartInfo
        {
            get => _departInfo;
            set
            {
                _departInfo = value;
                RaisePropertyChanged(() => DepartInfo);
            }
        }

        public SearchItemTripInfo ReturnInfo
        {
            get => _returnInfo;
            set
            {
                _returnInfo = value;
                RaisePropertyChanged(() => ReturnInfo);
            }
        }

        public ObservableCollection<SearchTicketInfo> DepartTicketInfo
        {
            get => _departTicketInfo;
            set
            {
                _departTicketInfo = value;
                RaisePropertyChanged(() => DepartTicketInfo);
            }
        }

        public ObservableCollection<SearchTicketInfo> ReturnTicketInfo
        {
            get => _returnTicketInfo;
            set
            {
                _returnTicketInfo = value;
                RaisePropertyChanged(() => ReturnTicketInfo);
            }
        }

        public SearchTicketInfo SelectedSearchTicketInfo
        {
            get => _selectedSearchTicketInfo;
            set
            {
                _selectedSearchTicketInfo = value;
                RaisePropertyChanged(() => SelectedSearchTicketInfo);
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

        /// <summary>
        /// True while the departure tab is selected (set by GotoDepart), whatever the trip type.
        /// </summary>
        public bool OneWayVisibility
        {
            get => _oneWayVisibility;
            set
            {
                _oneWayVisibility = value;
                RaisePropertyChanged(() => OneWayVisibility);
                ChangeTabColor();
            }
        }

        public bool TwoWayVisibility
        {
            get => _twoWayVisibility;
            set
            {
                _twoWayVisibility = value;
                RaisePropertyChanged(() => TwoWayVisibility);
                ChangeTabColor();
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

        public ICommand OnSelecteDepartCommand
        {
            get { return new Command(GotoDepart); }
        }

        public ICommand OnSelecteReturnCommand
        {
            get { return new Command(GotoReturn); }
        }

        // Async
        public override async Task InitializeAsync(object navigationData)
        {
            
            // Any other navigation data, null included, leaves every property unset and IsBusy
            // untouched.
            if (navigationData is SearchItem)
            {
                IsBusy = true;

                await Task.Delay(100);

                SearchItem = (SearchItem)navigationData;

                // Set before the visibility flags so that ChangeTabColor sees the correct trip
                // type when those setters run.
                IsTwoWay = SearchItem.IsTwoWay;



                DepartInfo = SearchItem.DepartInfo;
                DepartTicketInfo = new ObservableCollection<SearchTicketInfo>(DepartInfo.TicketInfo);

                // For one-way searches ReturnInfo and ReturnTicketInfo keep their earlier values,
                // which are null on a new instance.
                if (IsTwoWay)
                {
                    ReturnInfo = SearchItem.ReturnInfo;
                    ReturnTicketInfo = new ObservableCollection<SearchTicketInfo>(ReturnInfo.TicketInfo);
                }

                // The view opens on the departure tab. The first setter already sets the final
                // colours.
                OneWayVisibility = true;
                TwoWayVisibility = false;

                IsBusy = false;
            }
        }

        // Void
        private void GotoDepart()
        {
            ChangeAction(true, false);
        }

        private void GotoReturn()
        {
            ChangeAction(false, true);
        }

        /// <summary>
        /// OneWayVisibility is assigned first; each setter recomputes the colours, but only
        /// OneWayVisibility decides them.
        /// </summary>
        private void ChangeAction(bool isOneWay, bool isTwoWay)
        {
            OneWayVisibility = isOneWay;
            TwoWayVisibility = isTwoWay;
        }

        /// <summary>
        /// A two-way trip with departure shown gives Depart Transparent and Return MainColor. A
        /// one-way trip with departure shown gives Depart MainColor and Return Transparent. With
        /// the return tab shown, Depart is MainColor and Return is Transparent.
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
    }
}
