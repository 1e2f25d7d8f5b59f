/*
 * Requests printable booking documents from the server and saves PDF bytes through a platform file
 * service. Both fetch methods build the same query. It holds a hash from IGenerateHashService with
 * empty inputs, passed through IMd5Encrypt, plus the ClientId. The two methods differ only in
 * which configured endpoint they call.
 */
using Xamarin.Forms;
using BrinoRen.Helpers;
using System;
using System.Threading.Tasks;
using BrinoRen.Models.PrintPdf;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.GeneratePdf
{
    public class GeneratePdfService : IGeneratePdfService
    {
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash, _hashed;

        public GeneratePdfService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }

        /// <summary>
        /// Calls PrintPdfEndPoint2, with bkNo, refNo, blockID and type inserted unescaped. A null
        /// result becomes an empty PrintPdf, so this method does not return null.
        /// </summary>
        public async Task<PrintPdf> GetPdfAsync(string bkNo, string refNo, string blockID, string type)
        {
            _hash = _generateHashService.GenerateHash("", "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.PrintPdfEndPoint2);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}" +
                $"&bkno={bkNo}&refNo={refNo}&blockID={blockID}&type={type}";

            var result = await _requestProvider.GetAsync<PrintPdf>(endPoint, "");
            if (result != null)
                return result;
            else
                return new PrintPdf();

        }

        /// <summary>
        /// Identical to GetPdfAsync except that it calls PrintPdfEndPoint.
        /// </summary>
        public async Task<PrintPdf> GetPdfSeparateAsync(string bkNo, string refNo, string blockID, string type)
        {
            _hash = _generateHashService.GenerateHash("", "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.PrintPdfEndPoint);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}" +
                $"&bkno={bkNo}&refNo={refNo}&blockID={blockID}&type={type}";

            var result = await _requestProvider.GetAsync<PrintPdf>(endPoint, "");
            if (result != null)
                return result;
            else
                return new PrintPdf();

        }


        /// <summary>
        /// Resolves ISaveFile through the Xamarin.Forms DependencyService on each call, so each
        /// platform must register an implementation. Otherwise Get returns null and this call
        /// throws.
        /// </summary>
        public async Task GeneratePdf(byte[] pdfByte, string fileName)
        {
            await DependencyService.Get<ISaveFile>().SaveFiles(fileName, pdfByte);
        }

    }
}
