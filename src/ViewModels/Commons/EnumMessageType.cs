namespace ScanUtilityLauncher.ViewModels.Commons
{
    /// <summary>
    /// Kind of message that the message window shows.
    /// </summary>
    public enum EnumMessageType
    {
        /// <summary>Error.</summary>
        Error,
    }
}
