// Stand-in for At2Tools.Shepherd.Config.Settings of the maker's At2Tools library (not available anywhere).
namespace At2Tools.Shepherd.Config
{
    /// <summary>
    /// Settings of the program.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// true: closed tool windows are disposed; false: they are hidden and reused.
        /// </summary>
        public static bool DisposeWindows { get; set; } = false;

        /// <summary>
        /// A dummy device stands in when no board is connected.
        /// </summary>
        public static bool AllowDummyDevice { get; set; } = true;

        public static int MaxRecentConfigs { get; set; } = 10;

        /// <summary>
        /// The folder of the store data files, in the local storage folder.
        /// </summary>
        public static string DefaultStoreDataFolder { get; set; } = "Data";
    }
}
