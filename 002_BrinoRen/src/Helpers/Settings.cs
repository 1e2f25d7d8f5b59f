namespace BrinoRen.Helpers
{
    /// <summary>
    /// App-wide flags kept for the life of the process.
    /// </summary>
    public static class Settings
    {
        public static bool UseMocks { get; set; }
        public static bool IsUpdating { get; set; }
        public static bool IsForceUpdate { get; set; }
        public static bool IsModifiedSqlLite { get; set; }
    }
}
