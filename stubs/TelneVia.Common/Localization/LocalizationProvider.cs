// Stand-in for TelneVia.Common.Localization.LocalizationProvider of the maker's TelneVia.Common library (not available anywhere).
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace TelneVia.Common.Localization
{
    /// <summary>
    /// Looks up texts by key in the registered resources.
    /// </summary>
    public static class LocalizationProvider
    {
        private static readonly List<ResourceManager> resourceManagers = new List<ResourceManager>();

        public static void Register(ResourceManager resourceManager)
        {
            resourceManagers.Add(resourceManager);
        }

        /// <summary>
        /// The text of the key in the current UI culture from the first registered resources that have it, else the key itself.
        /// </summary>
        public static string Localize(string key)
        {
            foreach (var resourceManager in resourceManagers)
            {
                var text = resourceManager.GetString(key, CultureInfo.CurrentUICulture);
                if (text != null)
                    return text;
            }
            return key;
        }
    }
}
