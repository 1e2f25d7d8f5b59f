/*
 * Fetches a PDF for a booking, either whole or separate, using booking number, reference, block ID
 * and type, and saves given PDF bytes under a file name.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.Models.PrintPdf;

namespace BrinoRen.Services.GeneratePdf
{
    public interface IGeneratePdfService
    {
        Task<PrintPdf> GetPdfAsync(string bkNo, string refNo, string blockID, string type);
        Task<PrintPdf> GetPdfSeparateAsync(string bkNo, string refNo, string blockID, string type);
        Task GeneratePdf(byte[] pdfByte, string fileName);
    }
}
