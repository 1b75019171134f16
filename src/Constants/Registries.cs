using Microsoft.Win32;

namespace ScanUtilityLauncher.Constants
{
    /// <summary>
    /// Registry values of the scan utility.
    /// </summary>
    public static class Registries
    {
        /// <summary>
        /// Key of the scan utility, under the local machine and under the current user.
        /// </summary>
        public const string APP_REGISTRY_KEY = "SOFTWARE\\Selnevel\\IJ Scan Utility";

        /// <summary>
        /// Value that holds the full path of the scan utility executable.
        /// </summary>
        private const string APP_FILE_PATH_VALUE = "AppFilePath";

        /// <summary>
        /// Gets the full path of the scan utility executable.
        /// </summary>
        /// <returns>The path, or an empty string when the value is missing</returns>
        public static string GetAppFilePath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(APP_REGISTRY_KEY, false))
            {
                return (string)key?.GetValue(APP_FILE_PATH_VALUE) ?? string.Empty;
            }
        }
    }
}
