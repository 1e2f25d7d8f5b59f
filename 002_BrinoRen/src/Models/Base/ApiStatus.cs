namespace BrinoRen.Models.Base
{
    /// <summary>
    /// Status and message every server answer carries; Status "0" is success, and a null Status
    /// means no answer came.
    /// </summary>
    public class ApiStatus
    {
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
