/*
 * Carries the app version check: a version number, a force-update flag and an updating flag, each
 * in a plain and an Android-suffixed form, plus a version threshold kept as a string.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetVersion
{
    public class GetVersionItem : ApiStatus
    {
        public string VersionNumber { get; set; }

        public string VersionNumberAndroid { get; set; }

        public bool ForceUpdate { get; set; }

        public bool ForceUpdateAndroid { get; set; }

        public bool IsUpdating { get; set; }

        public bool IsUpdatingAndroid { get; set; }

        public string VersionThreshold { get; set; }
    }
}
