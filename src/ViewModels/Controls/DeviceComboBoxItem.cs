namespace ScanUtilityLauncher.ViewModels.Controls
{
    /// <summary>
    /// Item of the device combo box.
    /// </summary>
    public class DeviceComboBoxItem : ControlViewModelBase
    {
        /// <summary>Device type.</summary>
        public int DeviceType { get; set; }
        /// <summary>SOHO.</summary>
        public int Soho { get; set; }
        /// <summary>LFP.</summary>
        public int Lfp { get; set; }
        /// <summary>Discontinued year of the LLD.</summary>
        public int LLDYear { get; set; }
        /// <summary>Web manual support.</summary>
        public int WebManual { get; set; }
        /// <summary>Web manual device code.</summary>
        public string WebManualDev { get; set; }
        /// <summary>Web manual type code.</summary>
        public string WebManualTyp { get; set; }
        /// <summary>Path of the device's icon.</summary>
        public string ScannerIcon { get; set; }
        /// <summary>Whether the Auto button shows.</summary>
        public bool AutoButtonVisibility { get; set; }
        /// <summary>Whether the Photo button shows.</summary>
        public bool PhotoButtonVisibility { get; set; }
        /// <summary>Whether the Document button shows.</summary>
        public bool DocumentButtonVisibility { get; set; }
        /// <summary>Whether the Document(Duplex) button shows.</summary>
        public bool DocumentDuplexButtonVisibility { get; set; }
        /// <summary>Whether the Custom button shows.</summary>
        public bool CustomButtonVisibility { get; set; }
        /// <summary>Whether the Ocr button shows.</summary>
        public bool OcrButtonVisibility { get; set; }
        /// <summary>Whether the Mail button shows.</summary>
        public bool MailButtonVisibility { get; set; }
        /// <summary>Whether the Stitch button shows.</summary>
        public bool StitchButtonVisibility { get; set; }
        /// <summary>Whether the ScanGear button shows.</summary>
        public bool ScanGearButtonVisibility { get; set; }
        /// <summary>Whether the Edit PDF button shows.</summary>
        public bool EditPdfButtonVisibility { get; set; }
        /// <summary>Whether the Help button shows.</summary>
        public bool HelpButtonVisibility { get; set; }
    }
}
