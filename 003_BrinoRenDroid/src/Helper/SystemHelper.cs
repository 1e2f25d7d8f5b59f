using BrinoRen.Helpers;

namespace BrinoRen.Droid.Helper
{
    public class SystemHelper : ISystemHelper
    {
        public string GetDefaultSystemFont()
        {
            // Fixed name of the platform's default sans-serif family.
            var fontName = "sans-serif";
            return fontName;
        }

        public string GetTemporaryDirectory()
        {
            var tempDirectory = System.IO.Path.GetTempPath();
            return tempDirectory;
        }
    }
}
