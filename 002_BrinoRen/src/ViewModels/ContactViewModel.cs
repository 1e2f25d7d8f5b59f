/*
 * InitializeAsync builds the version line from the platform IForceUpdate service. It then loads
 * profiles through the company profile service and groups them by department, using the
 * department's first letter as each group's short name. A tap runs GetDetailsCommand, which clears
 * the selection and opens the contact detail page with the tapped item as its parameter.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BrinoRen.Helpers;
using BrinoRen.Models.CompanyProfile;
using BrinoRen.Resx;
using BrinoRen.Services.GetCompanyProfile;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;

namespace BrinoRen.ViewModels
{
    /// <summary>
    /// Contact tab: the company's contacts from the server, grouped by department, and the app
    /// version line.
    /// </summary>
    public class ContactViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected by the container when the locator resolves this view model.
        /// </summary>
        private readonly IGetCompanyProfileService _getCompanyProfileService;
        private string _verName;
        private ObservableCollection<CompanyProfileGroup> _groupedCompanyProfileList;
        private CompanyProfileItem _selectedCompanyProfileItem;

        public ContactViewModel(IGetCompanyProfileService getCompanyProfileService)
        {
            _getCompanyProfileService = getCompanyProfileService;
        }

        public string VerName
        {
            get { return _verName; }
            set
            {
                _verName = value;
                RaisePropertyChanged(() => VerName);
            }
        }

        /// <summary>
        /// Replaced as a whole on each load rather than updated item by item, so bindings see one
        /// change.
        /// </summary>
        public ObservableCollection<CompanyProfileGroup> GroupedCompanyProfileList
        {
            get { return _groupedCompanyProfileList; }
            set
            {
                _groupedCompanyProfileList = value;
                RaisePropertyChanged(() => GroupedCompanyProfileList);
            }
        }

        public CompanyProfileItem SelectedCompanyProfileItem
        {
            get { return _selectedCompanyProfileItem; }
            set
            {
                _selectedCompanyProfileItem = value;
                RaisePropertyChanged(() => SelectedCompanyProfileItem);
            }
        }

        /// <summary>
        /// A new Command is created on each read of this property.
        /// </summary>
        public ICommand GetDetailsCommand => new Command<CompanyProfileItem>(async (item) => await GetDetailsAsync(item));

        public override async Task InitializeAsync(object navigationData)
        {
            // IsBusy stays true during the load, which makes GetDetailsAsync ignore taps until the
            // list is ready.
            IsBusy = true;

            // The result is the localised app-version label, a space, and the version the platform
            // service reports.
            VerName = AppResources.AppVersion + " " + DependencyService.Get<IForceUpdate>().Version;

            var items = await _getCompanyProfileService.GetCompanyItemAsync();
            // Groups appear in the order each department first occurs. Substring(0, 1) needs every
            // department name to be non-empty.
            GroupedCompanyProfileList = new ObservableCollection<CompanyProfileGroup>(
                items.GroupBy(i => i.Department).Select(g => new CompanyProfileGroup(g.Key, g.Key.Substring(0, 1), g)));

            IsBusy = false;
        }

        private async Task GetDetailsAsync(CompanyProfileItem item)
        {
            // Null items and taps made while loading are ignored.
            if (item == null || IsBusy)
                return;

            // Resetting SelectedCompanyProfileItem clears the bound selection before the detail
            // page is opened.
            SelectedCompanyProfileItem = null;
            // The item becomes the detail view model's navigation parameter.
            await NavigationService.NavigateToAsync<ContactDetailViewModel>(item);
        }
    }
}
