using ScanUtilityLauncher.ViewModels.Commons;

namespace ScanUtilityLauncher.ViewModels.Controls
{
    /// <summary>
    /// Base class of the controls' view models.
    /// </summary>
    public abstract class ControlViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Displayed name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the control's value.
        /// </summary>
        /// <returns>The displayed name</returns>
        public virtual string GetValue()
        {
            return this.DisplayName;
        }
    }
}
