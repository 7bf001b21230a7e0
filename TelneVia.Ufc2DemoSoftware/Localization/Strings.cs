/*
 * Gives each text of the program's resources as a static property whose own name is the resource
 * key. No text is stored: every read looks it up again, so a change of the UI culture shows at the
 * next read. The same ResourceManager is handed to LocalizationProvider at startup.
 */
using System.Resources;

namespace TelneVia.Ufc2DemoSoftware.Localization
{
    /// <summary>
    /// The texts of Strings.resx in the current UI culture.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// With typeof(Strings), the manager looks for resources named after the full type name,
        /// TelneVia.Ufc2DemoSoftware.Localization.Strings, in this assembly and its satellite
        /// assemblies.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager(typeof(Strings));

        #region dialogs
        /// <summary>
        /// nameof makes the key equal to the property name, so renaming a property also changes the
        /// key it looks up; the entry in the resources must be renamed with it.
        /// </summary>
        public static string DialogLoadConfigTitle => Get(nameof(DialogLoadConfigTitle));
        public static string DialogLoadConfigFilter => Get(nameof(DialogLoadConfigFilter));
        public static string DialogSaveConfigTitle => Get(nameof(DialogSaveConfigTitle));
        public static string DialogSaveConfigHexFilter => Get(nameof(DialogSaveConfigHexFilter));
        public static string DialogStoreDataChangeFileTitle => Get(nameof(DialogStoreDataChangeFileTitle));
        public static string DialogStoreDataChangeFileFilter => Get(nameof(DialogStoreDataChangeFileFilter));
        public static string DialogSetupMeasurement => Get(nameof(DialogSetupMeasurement));
        public static string DialogLoadSessionChipTypeMismatchMessage => Get(nameof(DialogLoadSessionChipTypeMismatchMessage));
        public static string DialogLoadSessionChipTypeMismatchTitle => Get(nameof(DialogLoadSessionChipTypeMismatchTitle));
        #endregion

        #region errors
        /// <summary>format item {0}: the path of the file</summary>
        public static string ErrorFileNotFoundMessage => Get(nameof(ErrorFileNotFoundMessage));
        public static string ErrorFileNotFoundTitle => Get(nameof(ErrorFileNotFoundTitle));
        public static string ErrorIoInterfaceMessage => Get(nameof(ErrorIoInterfaceMessage));
        public static string ErrorIoInterfaceTitle => Get(nameof(ErrorIoInterfaceTitle));
        /// <summary>format item {0}: the path of the firmware file</summary>
        public static string ErrorPicoProgFirmwareDownloadFailedMessage => Get(nameof(ErrorPicoProgFirmwareDownloadFailedMessage));
        public static string ErrorPicoProgFirmwareDownloadFailedTitle => Get(nameof(ErrorPicoProgFirmwareDownloadFailedTitle));
        #endregion

        #region graphs
        /// <summary>
        /// The graph texts work like the others: each read calls Get again.
        /// </summary>
        public static string GraphsWindowBufferTypeTof => Get(nameof(GraphsWindowBufferTypeTof));
        public static string GraphsWindowBufferTypeTemperature => Get(nameof(GraphsWindowBufferTypeTemperature));
        public static string GraphsTypeTofDiff => Get(nameof(GraphsTypeTofDiff));
        public static string GraphsTypeTofUp => Get(nameof(GraphsTypeTofUp));
        public static string GraphsTypeTofDown => Get(nameof(GraphsTypeTofDown));
        public static string GraphsTypeTofUp0 => Get(nameof(GraphsTypeTofUp0));
        public static string GraphsTypeTofUp1 => Get(nameof(GraphsTypeTofUp1));
        public static string GraphsTypeTofUp2 => Get(nameof(GraphsTypeTofUp2));
        public static string GraphsTypeTofDown0 => Get(nameof(GraphsTypeTofDown0));
        public static string GraphsTypeTofDown1 => Get(nameof(GraphsTypeTofDown1));
        public static string GraphsTypeTofDown2 => Get(nameof(GraphsTypeTofDown2));
        public static string GraphsTypeCalculatedFlow => Get(nameof(GraphsTypeCalculatedFlow));
        public static string GraphsTypeTemperatureTm1Pt1 => Get(nameof(GraphsTypeTemperatureTm1Pt1));
        public static string GraphsTypeTemperatureTm1Pt2 => Get(nameof(GraphsTypeTemperatureTm1Pt2));
        public static string GraphsTypeTemperatureTm2Pt1 => Get(nameof(GraphsTypeTemperatureTm2Pt1));
        public static string GraphsTypeTemperatureTm2Pt2 => Get(nameof(GraphsTypeTemperatureTm2Pt2));
        public static string GraphsTypeTemperatureTmAveragePt1 => Get(nameof(GraphsTypeTemperatureTmAveragePt1));
        public static string GraphsTypeTemperatureTmAveragePt2 => Get(nameof(GraphsTypeTemperatureTmAveragePt2));
        #endregion

        /// <summary>
        /// Returns null when no entry with the key exists in the current culture or any culture it
        /// falls back to; it throws MissingManifestResourceException when no resources can be found
        /// at all.
        /// </summary>
        private static string Get(string key)
        {
            // With no culture given, GetString uses CultureInfo.CurrentUICulture and falls back
            // through its parent cultures to the neutral resources.
            return ResourceManager.GetString(key);
        }
    }
}
