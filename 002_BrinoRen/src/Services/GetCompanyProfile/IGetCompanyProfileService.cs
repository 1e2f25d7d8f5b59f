/*
 * Loads the company's contact profiles as an observable collection, either live or from mock data;
 * ContactViewModel uses the live call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrinoRen.Models.CompanyProfile;

namespace BrinoRen.Services.GetCompanyProfile
{
    public interface IGetCompanyProfileService
    {
        Task<ObservableCollection<CompanyProfileItem>> GetCompanyItemAsync();
        Task<ObservableCollection<CompanyProfileItem>> GetCompanyMockItemAsync();
    }
}
