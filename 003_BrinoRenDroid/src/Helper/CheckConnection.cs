using BrinoRen.Helpers;

namespace BrinoRen.Droid.Helper
{
    public class CheckConnection : ICheckConnection
    {
        /// <summary>
        /// The device is taken as online; a lost server shows up as a failed request instead.
        /// </summary>
        public bool CheckConnectivity()
        {
            return true;
        }
    }
}
