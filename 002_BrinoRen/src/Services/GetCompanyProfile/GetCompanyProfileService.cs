/*
 * Supplies the operator's company contact list, either fetched from a configured endpoint or built
 * from fixed sample data. The live method sends a plain GET with no operator code or hash in the
 * query. It replaces a null response with an empty collection, so bindings always receive a list.
 * The mock method returns seven sample offices in the same shape, for use without a server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrinoRen.Models.CompanyProfile;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.GetCompanyProfile
{
    public class GetCompanyProfileService : IGetCompanyProfileService
    {
        private readonly IRequestProvider _requestProvider;        
        private string _hash = $"{GlobalSetting.Instance.ClientId}{GlobalSetting.Instance.ClientSecret}{DateTime.Now.ToString("yyyyMMdd")}";

        public GetCompanyProfileService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }
        /// <summary>
        /// The URL is the endpoint exactly as UriBuilder renders it, with no query string added, so
        /// the response depends on the endpoint alone.
        /// </summary>
        public async Task<ObservableCollection<CompanyProfileItem>> GetCompanyItemAsync()
        {
            var uriBuilder = new UriBuilder(GlobalSetting.Instance.GetCompanyProfileEndPoint);
            var endPoint = $"{uriBuilder.ToString()}";
            // As in the other services here, GetAsync gets an empty second argument;
            // IRequestProvider decides what that argument means.
            var result = await _requestProvider.GetAsync<ObservableCollection<CompanyProfileItem>>(endPoint, "");

            // An empty ObservableCollection stands in for a null response, so a caller can bind to
            // it or count its items without a null check.
            if (result != null)
                return result;
            else
                return new ObservableCollection<CompanyProfileItem>();
        }

        /// <summary>
        /// The expression body reruns the initializer, so every call builds a new collection and
        /// callers may change it without affecting later calls. It holds seven entries: one IT
        /// contact, four ticketing counters and two tour contacts.
        /// </summary>
        public async Task<ObservableCollection<CompanyProfileItem>> GetCompanyMockItemAsync() =>
          await Task.FromResult(new ObservableCollection<CompanyProfileItem>
            {
                new CompanyProfileItem
                {
                    // Every entry has the same company name and website. Tels holds one or two
                    // numbers, and Faxs may be an empty list but is never null, so views can
                    // iterate both without checks. Addresses differ in their trailing full stop:
                    // the central office and the first tour entry share an address, one with a
                    // stop and one without. Code that compares or groups by address will therefore
                    // treat them as distinct.
                    CompanyName ="Sample Coach Lines",
                    Address = "NO 1, MAIN ROAD, CENTRAL TOWN, 10000, SAMPLE STATE",
                    Department ="IT",
                    ContactPerson ="JOHN",
                    Email = "MIS@COACHLINES.EXAMPLE",
                    Website = "http://WWW.COACHLINES.EXAMPLE",
                    Tels = new System.Collections.Generic.List<string> { "0500000001", "0500000002"},
                    Faxs = new System.Collections.Generic.List<string> {"0500000003"}
                },
                new CompanyProfileItem
                {
                    CompanyName  = "Sample Coach Lines",
                    Address = "NO 5, TERMINAL AVENUE, NORTH TOWN, 10001, SAMPLE STATE.",
                    Department = "TICKETING",
                    ContactPerson="NORTH BUS TERMINAL",
                    Email = "INFO@COACHLINES.EXAMPLE",
                    Website = "http://WWW.COACHLINES.EXAMPLE",
                    Tels = new System.Collections.Generic.List<string> {"0500000004"},
                    Faxs = new System.Collections.Generic.List<string>()
                    
                },
                new CompanyProfileItem
                {
                    CompanyName = "Sample Coach Lines",
                    Address = "NO 2, MAIN ROAD, CENTRAL TOWN, 10000, SAMPLE STATE.",
                    Department = "TICKETING",
                    ContactPerson = "CENTRAL OFFICE",
                    Email = "INFO@COACHLINES.EXAMPLE",
                    Website = "http://WWW.COACHLINES.EXAMPLE",
                    Tels = new System.Collections.Generic.List<string> {"0500000005"},
                    Faxs = new System.Collections.Generic.List<string> {"0500000006"}
                },
                new CompanyProfileItem
                {
                    CompanyName="Sample Coach Lines",
                    Address = "UNIT 3, SOUTH BUS TERMINAL, HARBOUR ROAD, SOUTH TOWN, 20000, SAMPLE REGION",
                    Department = "TICKETING",
                    ContactPerson ="SOUTH OFFICE",
                    Email = "SOUTHOFFICE@COACHLINES.EXAMPLE",
                    Website = "http://WWW.COACHLINES.EXAMPLE",
                    Tels = new System.Collections.Generic.List<string> { "0700000001"},
                    Faxs = new System.Collections.Generic.List<string> {"0700000002"}
                },
                new CompanyProfileItem
                {
                    CompanyName = "Sample Coach Lines",
                    Address = "COUNTER 7, SOUTH BUS TERMINAL, HARBOUR ROAD, SOUTH TOWN, 20000, SAMPLE REGION",
                    Department = "TICKETING",
                    ContactPerson = "SOUTH BUS TERMINAL",
                    Email = "SOUTHOFFICE@COACHLINES.EXAMPLE",
                    Website = "http://WWW.COACHLINES.EXAMPLE",
                    Tels = new System.Collections.Generic.List<string> {"0700000003"},
                    Faxs = new System.Collections.Generic.List<string> {"0700000003"}
                },
                new CompanyProfileItem
                {
                    CompanyName ="Sample Coach Lines",
                    Address = "NO 2, MAIN ROAD, CENTRAL TOWN, 10000, SAMPLE STATE",
                    Department = "TOUR",
                    ContactPerson = "JANE",
                    Email = "TOURS@COACHLINES.EXAMPLE",
                    Website = "http://WWW.COACHLINES.EXAMPLE",
                    Tels = new System.Collections.Generic.List<string> {"0500000005", "0100000001"},
                    Faxs = new System.Collections.Generic.List<string>()
                },
                new CompanyProfileItem
                {
                    CompanyName = "Sample Coach Lines",
                    Address = "NO 2, MAIN ROAD, CENTRAL TOWN, 10000, SAMPLE STATE.",
                    Department = "TOUR",
                    ContactPerson = "ALEX",
                    Email = "TOURS@COACHLINES.EXAMPLE",
                    Website = "http://WWW.COACHLINES.EXAMPLE",
                    Tels = new System.Collections.Generic.List<string> {"0500000005", "0100000002"},
                    Faxs = new System.Collections.Generic.List<string>()
                    }
            });
    }
}
