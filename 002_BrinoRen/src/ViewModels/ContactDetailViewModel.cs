using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using BrinoRen.Models.CompanyProfile;
using BrinoRen.Services.OpenUrl;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace BrinoRen.ViewModels
{
    /// <summary>
    /// One contact: its details, its telephone and fax numbers and a map of its address. The
    /// numbers and the map are sent to the page, which has subscribed by the time navigation
    /// initialises this view model.
    /// </summary>
    public class ContactDetailViewModel : ViewModelBase
    {
        private readonly IOpenUrlService _openUrlService;
        private CompanyProfileItem _companyProfileItem;

        public ContactDetailViewModel(IOpenUrlService openUrlService)
        {
            _openUrlService = openUrlService;
        }

        public CompanyProfileItem CompanyProfileItem
        {
            get { return _companyProfileItem; }
            set
            {
                _companyProfileItem = value;
                RaisePropertyChanged(() => CompanyProfileItem);
            }
        }

        public ICommand DialCommand => new Command<string>((number) => _openUrlService.OpenUrl("tel:" + number));

        public override Task InitializeAsync(object navigationData)
        {
            IsBusy = true;

            if (navigationData is CompanyProfileItem item)
            {
                CompanyProfileItem = item;
                MessagingCenter.Send(this, MessageKeys.SetTel, item.Tels ?? new List<string>());
                MessagingCenter.Send(this, MessageKeys.SetFax, item.Faxs ?? new List<string>());
                var map = new Map { HeightRequest = 200 };
                map.Pins.Add(new Pin { Label = item.ContactPerson, Address = item.Address, Type = PinType.Place });
                MessagingCenter.Send(this, MessageKeys.SetAddress, map);
            }

            IsBusy = false;
            return Task.FromResult(true);
        }
    }
}
