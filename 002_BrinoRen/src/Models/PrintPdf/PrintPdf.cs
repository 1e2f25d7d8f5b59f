/*
 * Carries a PDF both as a string and as a byte array, along with the API status.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.PrintPdf
{
    public class PrintPdf : ApiStatus
    {
        public string PdfString { get; set; }

        public byte[] PdfByte { get; set; }
    }
}
