using System.Globalization;
using System.Resources;
using Microsoft.Win32;
using ScanUtilityLauncher.Constants;

namespace ScanUtilityLauncher.ViewModels.Commons
{
    /// <summary>
    /// Reads the program's string table in the language stored in the program's per-user registry
    /// key, or else in the UI culture's language.
    /// </summary>
    public static class CurrentResourceLoader
    {
        /// <summary>
        /// Value that holds the language's culture name.
        /// </summary>
        private const string LANGUAGE_VALUE = "Language";

        /// <summary>
        /// The string table.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("ScanUtilityLauncher.Properties.Resources", typeof(CurrentResourceLoader).Assembly);

        /// <summary>
        /// The language in use.
        /// </summary>
        private static readonly CultureInfo culture = readRegistryLanguage();

        /// <summary>
        /// Gets a string of the string table.
        /// </summary>
        /// <param name="id">Resource id</param>
        /// <returns>The string in the language in use</returns>
        public static string GetString(string id)
        {
            return resourceManager.GetString(id, culture);
        }

        /// <summary>
        /// Stores the language in use in the per-user key.
        /// </summary>
        public static void UpdateRegistryLanguage()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Registries.APP_REGISTRY_KEY))
            {
                key.SetValue(LANGUAGE_VALUE, culture.Name);
            }
        }

        /// <summary>
        /// Reads the stored language.
        /// </summary>
        /// <returns>The stored language, or the UI culture when none is stored</returns>
        private static CultureInfo readRegistryLanguage()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Registries.APP_REGISTRY_KEY, false))
            {
                string name = (string)key?.GetValue(LANGUAGE_VALUE);
                return name == null ? CultureInfo.CurrentUICulture : new CultureInfo(name);
            }
        }
    }
}
