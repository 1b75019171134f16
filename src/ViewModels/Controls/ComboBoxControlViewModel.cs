using System.Collections.ObjectModel;

namespace ScanUtilityLauncher.ViewModels.Controls
{
    /// <summary>
    /// Combo box control viewmodel class.
    /// </summary>
    /// <typeparam name="T">Type of the items</typeparam>
    public class ComboBoxControlViewModel<T> : ControlViewModelBase where T : ControlViewModelBase
    {
        /// <summary>
        /// Selected item.
        /// </summary>
        private T currentValue;

        /// <summary>
        /// Items of the combo box.
        /// </summary>
        public ObservableCollection<T> Items { get; set; }

        /// <summary>
        /// Selected item.
        /// </summary>
        public T CurrentValue
        {
            get { return this.currentValue; }
            set
            {
                this.currentValue = value;
                this.OnPropertyChanged(nameof(this.CurrentValue));
            }
        }

        /// <summary>
        /// Gets the selected item's value.
        /// </summary>
        /// <returns>The selected item's name, or null when nothing is selected</returns>
        public override string GetValue()
        {
            return this.CurrentValue?.GetValue();
        }
    }
}
