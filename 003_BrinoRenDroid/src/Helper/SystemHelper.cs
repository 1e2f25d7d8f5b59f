/*
 * Supplies platform defaults: the sans-serif font family name and the .NET temporary directory
 * path.
 */
using BrinoRen.Helpers;

namespace BrinoRen.Droid.Helper
{
    public class SystemHelper : ISystemHelper
    {
        public string GetDefaultSystemFont()
        {
            return "sans-serif";
        }

        public string GetTemporaryDirectory()
        {
            return System.IO.Path.GetTempPath();
        }
    }
}
