namespace ScanUtilityLauncher.Constants
{
    /// <summary>
    /// Result of the model's operations.
    /// </summary>
    public enum EnumErrorResult
    {
        /// <summary>Success.</summary>
        None,
        /// <summary>Invalid argument.</summary>
        Other,
        /// <summary>Out of memory.</summary>
        OutOfMemory,
        /// <summary>A module or program is missing or can't be started.</summary>
        Configuration,
        /// <summary>Any other failure.</summary>
        Internal,
        /// <summary>No device is installed.</summary>
        NotInstalled,
        /// <summary>The scan utility is already running.</summary>
        Exclusive,
    }
}
