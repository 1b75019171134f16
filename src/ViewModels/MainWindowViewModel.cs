/*
 * Drives the main window: it builds a device combo box from the model's device list and a set of
 * buttons whose commands pass a mode string and the selected device's location to the model.
 * Initialize must run first, because it gates on the model's mutex check, creates every control,
 * and subscribes to the model's process-exit event. A successful command raises
 * ShowSubWindowEvent, and CloseSubWindowEvent follows when the model reports that the scan program
 * exited. Failures are mapped to resource messages and shown through MessageWindowViewModel. Help
 * opens either a composed web-manual address or a locally installed viewer found in the registry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using ScanUtilityLauncher.Constants;
using ScanUtilityLauncher.Loggers;
using ScanUtilityLauncher.Models;
using ScanUtilityLauncher.ViewModels.Commons;
using ScanUtilityLauncher.ViewModels.Controls;

namespace ScanUtilityLauncher.ViewModels
{
    /// <summary>
    /// Main window viewmodel class.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in the constructor, so it is non-null in every method below; every command goes
        /// through it together with the combo box's current location.
        /// </summary>
        private ScanUtilityModel model;
        /// <summary>
        /// About dialog menu text.
        /// </summary>
        public string AboutDialogMenu { get; private set; } = string.Empty;

        /// <summary>
        /// Main Title.
        /// </summary>
        public string WindowTitle
        {
            // Each title getter calls the resource loader on every read rather than caching, so a
            // binding that re-reads it gets whatever string the loader returns at that moment.
            get { return CurrentResourceLoader.GetString("SUL_STRINGID_IJSCANUTILITY_TITLE"); }
        }

        /// <summary>
        /// Setting Control Title.
        /// </summary>
        public string SettingTitle
        {
            get { return CurrentResourceLoader.GetString("SUL_STRINGID_SETTING_TITLE"); }
        }

        /// <summary>
        /// Control of the Preferences button.
        /// </summary>
        public ControlViewModelBase PreferencesButton { get; set; }

        /// <summary>
        /// Control of the Device combobox.
        /// </summary>
        public ControlViewModelBase DeviceComboBox { get; set; }

        /// <summary>
        /// Scan Control Title.
        /// </summary>
        public string ScanTitle
        {
            get { return CurrentResourceLoader.GetString("SUL_STRINGID_SCANNOW_TITLE"); }
        }

        /// <summary>
        /// Type of Select Control Title.
        /// </summary>
        public string SelectTypeTitle
        {
            get { return CurrentResourceLoader.GetString("SUL_STRINGID_DOCUMENTTYPE_TITLE"); }
        }

        /// <summary>
        /// Control of the Document button.
        /// </summary>
        public ControlViewModelBase DocumentButton { get; set; }

        /// <summary>
        /// Control of the Photo button.
        /// </summary>
        public ControlViewModelBase PhotoButton { get; set; }

        /// <summary>
        /// Control of the Custom button.
        /// </summary>
        public ControlViewModelBase CustomButton { get; set; }

        /// <summary>
        /// Purpose of Select Control Title.
        /// </summary>
        public string SelectPurposeTitle
        {
            get { return CurrentResourceLoader.GetString("SUL_STRINGID_OBJECTIVE_TITLE"); }
        }

        /// <summary>
        /// Control of the Mail button.
        /// </summary>
        public ControlViewModelBase MailButton { get; set; }

        /// <summary>
        /// Control of the Ocr button.
        /// </summary>
        public ControlViewModelBase OcrButton { get; set; }

        /// <summary>
        /// UseToolsTitle.
        /// </summary>
        public string UseToolsTitle
        {
            get { return CurrentResourceLoader.GetString("SUL_STRINGID_FUNCTIONS_TITLE"); }
        }

        /// <summary>
        /// Control of the Stitch button.
        /// </summary>
        public ControlViewModelBase StitchButton { get; set; }

        /// <summary>
        /// Control of the ScanGear button.
        /// </summary>
        public ControlViewModelBase ScanGearButton { get; set; }

        /// <summary>
        /// Control of the Help button.
        /// </summary>
        public ControlViewModelBase HelpButton { get; set; }

        /// <summary>
        /// Control of the Auto scan button.
        /// </summary>
        public ControlViewModelBase AutoButton { get; set; }

        /// <summary>
        /// Control of the Document(Duplex) scan button.
        /// </summary>
        public ControlViewModelBase DocumentDuplexButton { get; set; }

        /// <summary>
        /// Control of the Edit PDF button.
        /// </summary>
        public ControlViewModelBase EditPdfButton { get; set; }

        /// <summary>
        /// Message window ViewModel.
        /// </summary>
        public MessageWindowViewModel MessageWindowViewModel { get; set; }

        /// <summary>
        /// Event handler of the Window Attribute
        /// </summary>
        public EventHandler ShowSubWindowEvent { get; set; }

        /// <summary>
        /// Event handler of the Window Attribute
        /// </summary>
        public EventHandler CloseSubWindowEvent { get; set; }

        #region define control button
        /// <summary>
        /// Auto scan Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_AUTO = 3301;

        /// <summary>
        /// Photo Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_PHOTO = 3302;

        /// <summary>
        /// Document Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_DOCUMENT = 3303;

        /// <summary>
        /// Document(Duplex) Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_DOCUMENT_DUPLEX = 3345;

        /// <summary>
        /// Custom Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_CUSTOM = 3307;

        /// <summary>
        /// Ocr Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_OCR = 3336;

        /// <summary>
        /// Mail Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_MAIL = 3337;

        /// <summary>
        /// Stitch Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_IMAGEMERGE = 3306;

        /// <summary>
        /// ScanGear Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_SCANGEAR = 3305;

        /// <summary>
        /// Edit PDF Control ID.
        /// </summary>
        public int SU_CTRLID_FUNCBUTTON_EXEC_PE = 3779;
        #endregion

        /// <summary>
        /// Initializes a new instance of the MainWindowViewModel class.
        /// </summary>
        /// <param name="appName">The application name</param>
        public MainWindowViewModel(string appName)
        {
            // Only the model is set up here; controls are created later in Initialize, so all
            // button properties and DeviceComboBox are null until then.
            this.model = new ScanUtilityModel(appName);
            // OnClosed starts null, and += on a null delegate yields just this handler; the
            // private setter keeps other classes from replacing it, though they can still invoke
            // it.
            this.OnClosed += this.closed;
        }

        /// <summary>
        /// Closed Event handler.
        /// </summary>
        public EventHandler OnClosed { get; private set; }

        /// <summary>
        /// Close event.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void closed(object sender, EventArgs e)
        {
            // DeviceComboBox stays null when the device query failed, so the ?. passes null to the
            // model instead of throwing; otherwise the model receives the selected device's
            // location.
            this.model?.OnClosed(this.DeviceComboBox?.GetValue());
            // Runs after the model call, so the language update happens even when there was no
            // device to pass.
            CurrentResourceLoader.UpdateRegistryLanguage();
        }

        /// <summary>
        /// initialize the main window.
        /// </summary>
        public void Initialize()
        {
            // When CheckMutex returns false, no controls are created and no exit handler is
            // subscribed, so the button properties stay null and the window is only hidden and
            // shown an error.
            if (this.model.CheckMutex())
            {
                // create control.
                this.createControl();

                // Registered process completion event.
                this.model.ScanUtilityProcessExited += this.onScanUtilityProcessExited;

                // The about text is the IDS_ABOUTBOX format with the product name placed in its
                // {0} slot.
                AboutDialogMenu = string.Format(CurrentResourceLoader.GetString("IDS_ABOUTBOX"), "Contoso IJ Scan Utility");
            }
            else
            {
                // dispose window.
                this.IsVisible = false;
                // already start scan utility.
                string message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS38");
                string content = CurrentResourceLoader.GetString("SUL_STRINGID_OK");
                // MessageWindowViewModel must be assigned before Initialize runs, or this error
                // path throws; the OK action closes the message window through WindowCloseAction
                // when it is set.
                Action action = () => { this.MessageWindowViewModel.WindowCloseAction?.Invoke(); };
                this.MessageWindowViewModel.ShowDialogMessage(message, EnumMessageType.Error, content, action);
            }
		}

        /// <summary>
        /// Copies the selected device's web-manual device and type codes into a per-user registry
        /// key opened for writing, writing each value only when it is non-empty and differs from
        /// what is stored, so repeat calls with the same device leave the key unchanged.
        /// </summary>
        public void WritePEDevTYPInfo()
        {
            // The cast relies on DeviceComboBox having been built by createDeviceComboBox;
            // CurrentValue is the selected DeviceComboBoxItem.
            var selectedDevice = ((ComboBoxControlViewModel<DeviceComboBoxItem>)this.DeviceComboBox).CurrentValue;
            // These are the same codes that openWebManual places in its DEV and TYP parameters.
            string webManualDev = selectedDevice.WebManualDev;
            string webManualTyp = selectedDevice.WebManualTyp;
            // OpenSubKey returns null when the key does not exist, and then nothing is written;
            // the key is never created here.
            RegistryKey componCommon = Registry.CurrentUser.OpenSubKey(Registries.APP_REGISTRY_KEY, true);

            if (componCommon != null)
            {
                // An absent value reads as null, which never equals a non-empty code, so the first
                // call after install writes it.
                string curWebManualDev = (string)componCommon.GetValue("PEManualDEV");
                if (!string.IsNullOrEmpty(webManualDev) && webManualDev != curWebManualDev)
                {
                    componCommon.SetValue("PEManualDEV", webManualDev);
                }
                string curWebManualTyp = (string)componCommon.GetValue("PEManualTYP");
                if (!string.IsNullOrEmpty(webManualTyp) && webManualTyp != curWebManualTyp)
                {
                    componCommon.SetValue("PEManualTYP", webManualTyp);
                }

                // Reached only inside the null check, which is the only path on which a key was
                // opened.
                componCommon.Close();
            }
        }
        /// <summary>
        /// create control.
        /// </summary>
        private void createControl()
        {
            // Settings
            this.PreferencesButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_SCAN_SETTING"),
                IconPath = "/Assets/Icons/MainSetting_N.png",
                ButtonCommand = new CommandBase(this.showPreferencesDialog)
            };

            // Device ComboBox
            this.createDeviceComboBox();

            // 1st row
            this.AutoButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_AUTO"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_AUTO"),
                IconPath = "/Assets/Icons/AutoScan_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Auto"
            };

            // 2nd row
            this.DocumentButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_DOCUMENT"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_DOCUMENT"),
                IconPath = "/Assets/Icons/PDF_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Document"
            };

            // CommandParameter is the exact string scan forwards to the model as the button type;
            // spelling and case, as in Documentduplex, reach the model unchanged.
            this.DocumentDuplexButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_DOCUMENTDUPLEX"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_DOCUMENTDUPLEX"),
                IconPath = "/Assets/Icons/PDF_W_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Documentduplex"
            };

            // 3rd row
            this.PhotoButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_PHOTO"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_PHOTO"),
                IconPath = "/Assets/Icons/Photo_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Photo"
            };

            // The buttons themselves carry no visibility; each DeviceComboBoxItem holds the
            // per-device visibility flags set in createDeviceComboBox.
            this.CustomButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_CUSTOM"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_CUSTOM"),
                IconPath = "/Assets/Icons/Custom_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Custom"
            };

            // 4th row
            this.MailButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_FUNC_MAIL"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_MAIL"),
                IconPath = "/Assets/Icons/Mail_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Mail"
            };

            this.OcrButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_FUNC_OCR"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_OCR"),
                IconPath = "/Assets/Icons/OCR_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Ocr"
            };

            // 5th row
            this.StitchButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_IMAGEMERGE"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_IMAGEMERGE"),
                IconPath = "/Assets/Icons/ImageMerge_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "Stitch"
            };

            // Stitch, ScanGear and the scan modes share one command; only the parameter string
            // tells the model which function to run.
            this.ScanGearButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_SCANGEAR"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_SCANGEAR"),
                IconPath = "/Assets/Icons/ScanGear_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "ScanGear"
            };

            // Edit PDF also goes through scan rather than a separate command, with PDFEditor as
            // its parameter.
            this.EditPdfButton = new ButtonControlViewModel
            {
                DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_EDIT_PDF"),
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_FUNCBUTTON_EDIT_PDF"),
                IconPath = "/Assets/Icons/PDFEdit_N.png",
                ButtonCommand = new CommandBase(this.scan),
                CommandParameter = "PDFEditor"
            };

            // Help
            this.HelpButton = new ButtonControlViewModel
            {
                Description = CurrentResourceLoader.GetString("SUL_CTRLID_BUTTON_WEBHELP"),
                ButtonCommand = new CommandBase(this.showHelpDialog)
            };
        }

        /// <summary>
        /// Scann button execute event.
        /// </summary>
        /// <param name="args">execute parameter.</param>
        private void scan(object args)
        {
            // Starting at None means that, if the model reports success, the wait-window branch
            // below is taken.
            EnumErrorResult result = EnumErrorResult.None;

            // check start already.
            if (this.model.CheckMutex())
            {
                // scan utility control.
                var buttonType = args as string;
                // GetValue returns the selected device's location, which is handed to the model
                // together with the button string.
                var location = this.DeviceComboBox.GetValue();
                // Any result other than None leads to the error dialog below.
                result = this.model.Scan(buttonType, location);
            }
            else
            {
                // The mutex is checked again on every click, not just at startup; a failed check
                // shows the same message as a second launch does in Initialize.
                result = EnumErrorResult.Exclusive;
            }

            // visible wait window when no error.
            if (result == EnumErrorResult.None)
            {
                // waitwindow visible.;
                this.ShowSubWindowEvent?.Invoke(null, null);
                // On success only the sub window is raised; onScanUtilityProcessExited later
                // raises the event that closes it.
                return;
            }
            // show error.
            string message = string.Empty;
            // Only Configuration and Exclusive have their own messages; Internal and every other
            // value share CONTENTS03. Example: a failed mutex check sets Exclusive and picks
            // CONTENTS38.
            switch (result)
            {
                case EnumErrorResult.Configuration:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS02");
                    break;
                case EnumErrorResult.Internal:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS03");
                    break;

                case EnumErrorResult.Exclusive:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS38");
                    break;

                default:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS03");
                    break;
            }

            string content = CurrentResourceLoader.GetString("SUL_STRINGID_OK");
            Action action = () => { this.MessageWindowViewModel.WindowCloseAction?.Invoke(); };
            this.MessageWindowViewModel.ShowDialogMessage(
                message, EnumMessageType.Error, content, action);
        }

        /// <summary>
        /// Show the Preferences Dialog.
        /// </summary>
        /// <param name="args">execute parameter.</param>
        private void showPreferencesDialog(object args)
        {
            // Follows the same gate, result and message pattern as scan, but the model call takes
            // only the location, with no button string.
            EnumErrorResult result = EnumErrorResult.None;

            // check start already.
            if (this.model.CheckMutex())
            {
                // scan utility control.
                var location = this.DeviceComboBox.GetValue();
                result = this.model.ShowPreferencesDialog(location);
            }
            else
            {
                result = EnumErrorResult.Exclusive;
            }

            // visible wait window when no error.
            if (result == EnumErrorResult.None)
            {
                // waitwindow visible.;
                this.ShowSubWindowEvent?.Invoke(null, null);
                return;
            }

            // show error.
            string message = string.Empty;
            // The mapping repeats the one in scan, so the same result shows the same message only
            // while both switches stay matched.
            switch (result)
            {
                case EnumErrorResult.Configuration:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS02");
                    break;
                case EnumErrorResult.Internal:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS03");
                    break;

                case EnumErrorResult.Exclusive:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS38");
                    break;

                default:
                    message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS03");
                    break;
            }

            string content = CurrentResourceLoader.GetString("SUL_STRINGID_OK");
            Action action = () => { this.MessageWindowViewModel.WindowCloseAction?.Invoke(); };
            this.MessageWindowViewModel.ShowDialogMessage(
                message, EnumMessageType.Error, content, action);
        }
        /// <summary>
        /// Show the Help Dialog.
        /// </summary>
        /// <param name="args">execute parameter.</param>
        private void showHelpDialog(object args)
        {
            // The selected item's WebManual field decides which manual source opens.
            var currentDevice = ((ComboBoxControlViewModel<DeviceComboBoxItem>)this.DeviceComboBox).CurrentValue;

            // Only an exact match with this WebManual value opens the web manual; every other
            // value, including zero, goes to the locally installed viewer.
            if(currentDevice.WebManual == UicDefinitions.SU_WEBMANUAL_SUPPORT)
            {
                openWebManual(currentDevice);
            }
            else
            {
                openLocalManual(currentDevice);
            }
        }

        /// <summary>
        /// Openned Web Manual
        /// </summary>
        /// <param name="currentDevice"></param>
        private static void openWebManual(DeviceComboBoxItem currentDevice)
        {
            // The address is the header followed by key=value pairs joined with &; the first pair
            // follows the ? that ends the header.
            const string RDHeader = "http://rs.manualredirect.example/rd2.cgi?";
            const string RDFnc = "FNC=SCAN_U_COM";
            const string RDOs = "OSV=W";
            string RDDevice;
            // An empty or null device code becomes DEV=Unknown, so that parameter is never blank.
            if(string.IsNullOrEmpty(currentDevice.WebManualDev))
            {
                RDDevice = string.Format("DEV={0}", "Unknown");
            }
            else
            {
                RDDevice = string.Format("DEV={0}", currentDevice.WebManualDev);
            }
            // The type code has no fallback; a null or empty value yields TYP= with nothing after
            // it.
            string RDType = string.Format("TYP={0}", currentDevice.WebManualTyp);
            string RDScanUtil;
            string scanUtilVersion = "1.8.0.4";
            int index = scanUtilVersion.LastIndexOf(".");
            scanUtilVersion = scanUtilVersion.Remove(index);
            RDScanUtil = string.Format("SFV={0}", scanUtilVersion);
            const string RDCfgVersion = "CTV=1.2";
            // The language code comes from the resource table, so the requested page language
            // follows the loaded resources.
            string RDLang = string.Format("LNG={0}", CurrentResourceLoader.GetString("SUL_STRINGID_IJSLANG"));
            const string RDCntry = "CTN=SU%2FTop.html";
            // Under .NET Framework, Process.Start with a single string uses the shell, which opens
            // the address with the default handler for it.
            Process.Start(
                RDHeader + RDFnc + "&" +
                RDOs + "&" +
                RDDevice + "&" +
                RDType + "&" +
                RDScanUtil + "&" +
                RDCfgVersion + "&" +
                RDLang + "&" +
                RDCntry
            );

        }
        /// <summary>
        /// Openned Local Manual
        /// </summary>
        /// <param name="currentDevice"></param>
        private void openLocalManual(DeviceComboBoxItem currentDevice)
        {
            // The model maps the device's display name to a manual name, which is used as a subkey
            // under the viewer's registry key.
            string manualName = model.getManualName(currentDevice.DisplayName);

            string keyPath = @"SOFTWARE\Selnevel\Easy Guide Viewer\" + manualName;
            try
            {
                // Opened read-only under the local machine hive; a missing subkey or value makes
                // one of the calls below throw, and the catches log it.
                RegistryKey reg = Registry.LocalMachine.OpenSubKey(keyPath, false);
                // APP_PATH is the program to run; Info_PATH and SU_PAGE1 are joined with one space
                // to form its argument string.
                string command = (string)reg.GetValue(@"APP_PATH");
                string option = (string)reg.GetValue(@"Info_PATH");
                string start = (string)reg.GetValue(@"SU_PAGE1");
                reg.Close();
                // Concatenation treats a null option or start as empty, which leaves only a
                // leading or trailing space in the arguments.
                var startInfo = new ProcessStartInfo(command, option + " " + start);
                Process process = new Process();
                process.StartInfo = startInfo;
                process.Start();
            }
            catch(System.ComponentModel.Win32Exception ex)
            {
                // Process.Start raises Win32Exception when the program cannot be started, for
                // example when the path does not exist; it is logged like any other error.
                Logger.WriteError(ex);
            }
            catch(Exception ex)
            {
                Logger.WriteError(ex);
            }
            // Both catches fall through to here, so a failed help click only writes a log entry
            // and never reaches the caller.
            return;
        }

        /// <summary>
        /// create device combobox.
        /// </summary>
        private void createDeviceComboBox()
        {
            // The control is fully built before it is assigned, so DeviceComboBox stays null when
            // the device query fails.
            var control = new ComboBoxControlViewModel<DeviceComboBoxItem>();
            control.DisplayName = CurrentResourceLoader.GetString("SUL_STRINGID_DEVICE_NAME");
            control.Items = new ObservableCollection<DeviceComboBoxItem>();

            // GetDevices fills this list and returns a result code; the list is read only when the
            // code is None.
            List<DeviceInfo> devices = new List<DeviceInfo>();

            EnumErrorResult result = this.model.GetDevices(devices);
            if (result == EnumErrorResult.None)
            {
                // add items.
                foreach (var item in devices)
                {
                    // Fields are copied one by one, so a new DeviceInfo field reaches the view
                    // only if a matching line is added here.
                    var comboBoxItem = new DeviceComboBoxItem();
                    comboBoxItem.DisplayName = item.DeviceName;
                    comboBoxItem.DeviceType = item.DeviceType;
                    comboBoxItem.Soho = item.Soho;
                    comboBoxItem.Lfp = item.Lfp;
                    comboBoxItem.LLDYear = item.LLDYear;
                    comboBoxItem.WebManual = item.WebManual;
                    comboBoxItem.WebManualDev = item.WebManualDev;
                    comboBoxItem.WebManualTyp = item.WebManualTyp;

                    // Icon choice is ordered: any Lfp value other than the one tested here picks
                    // the LFP icon before DeviceType is looked at. Example: Lfp SU_LFP_NOT_SUPPORT
                    // with DeviceType SU_DEVICE_TYPE_MFP gives Scanner_N, while Lfp
                    // SU_LFP_NOT_SUPPORT with any other type gives Scanner_SFS_N.
                    if (item.Lfp != UicDefinitions.SU_LFP_NOT_SUPPORT)
                    {
                        comboBoxItem.ScannerIcon = "/Assets/Icons/Scanner_LFP_N.png";
                    }
                    else if (item.DeviceType == UicDefinitions.SU_DEVICE_TYPE_MFP)
                    {
                        comboBoxItem.ScannerIcon = "/Assets/Icons/Scanner_N.png";
                    }
                    else
                    {
                        comboBoxItem.ScannerIcon = "/Assets/Icons/Scanner_SFS_N.png";
                    }

                    // Button Visibility
                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_AUTO))
                    {
                        // ButtonInfo maps the control ID fields above to visibility values; an ID
                        // missing from a device's map leaves that item's flag at its default.
                        comboBoxItem.AutoButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_AUTO];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_PHOTO))
                    {
                        comboBoxItem.PhotoButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_PHOTO];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_DOCUMENT))
                    {
                        comboBoxItem.DocumentButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_DOCUMENT];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_DOCUMENT_DUPLEX))
                    {
                        comboBoxItem.DocumentDuplexButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_DOCUMENT_DUPLEX];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_CUSTOM))
                    {
                        comboBoxItem.CustomButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_CUSTOM];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_OCR))
                    {
                        comboBoxItem.OcrButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_OCR];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_MAIL))
                    {
                        comboBoxItem.MailButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_MAIL];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_IMAGEMERGE))
                    {
                        comboBoxItem.StitchButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_IMAGEMERGE];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_SCANGEAR))
                    {
                        comboBoxItem.ScanGearButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_SCANGEAR];
                    }

                    if (item.ButtonInfo.ContainsKey(this.SU_CTRLID_FUNCBUTTON_EXEC_PE))
                    {
                        comboBoxItem.EditPdfButtonVisibility = item.ButtonInfo[this.SU_CTRLID_FUNCBUTTON_EXEC_PE];
                    }

                    // Manual Install
                    if (item.ManualInstall == UicDefinitions.SU_MANUAL_INSTALLED)
                    {
                        // The help flag is only ever set to true, and only for this ManualInstall
                        // value; other values keep the item's default.
                        comboBoxItem.HelpButtonVisibility = true;
                    }

                    // Items keep the order GetDevices returned, and that order decides the
                    // fallback selection below.
                    control.Items.Add(comboBoxItem);
                }

                //Get stored device name.
                var storedDeviceName = this.model.GetStoredDevice();
                // The stored name is compared with DisplayName exactly; a name matching no item
                // leaves CurrentValue null from FirstOrDefault.
                if (!string.IsNullOrEmpty(storedDeviceName))
                {
                    control.CurrentValue = control.Items.FirstOrDefault(
                        x => x.DisplayName == storedDeviceName);
                }

                if(control.CurrentValue == null)
                {
                    // Falls back to the first device; with an empty list FirstOrDefault returns
                    // null and the combo box has no selection, which the casts in showHelpDialog
                    // and WritePEDevTYPInfo read as is.
                    control.CurrentValue = control.Items.FirstOrDefault();
                }

                // Assigned only on success, so closed and other null-conditional readers can tell
                // a failed query by a null DeviceComboBox.
                this.DeviceComboBox = control;
            }
            else
            {
                // dispose window.
                this.IsVisible = false;

                // get error message.
                string message = string.Empty;
                // Each failure code maps to a resource message; Internal, Other and unknown
                // results all share CONTENTS03.
                switch (result)
                {
                    case EnumErrorResult.Internal:
                        message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS03");
                        break;
                    case EnumErrorResult.NotInstalled:
                        message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS04");
                        break;
                    case EnumErrorResult.Configuration:
                        message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS02");
                        break;
                    // OutOfMemory is the only code with CONTENTS01, and NotInstalled the only one
                    // with CONTENTS04.
                    case EnumErrorResult.OutOfMemory:
                        message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS01");
                        break;
                    case EnumErrorResult.Other:
                        message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS03");
                        break;

                    default:
                        message = CurrentResourceLoader.GetString("IDS_STRINGID_ERROR_CONTENTS03");
                        break;
                }

                // not found device.
                string content = CurrentResourceLoader.GetString("SUL_STRINGID_OK");

                // The window was hidden just above, so this dialog is what the user sees; its OK
                // button runs WindowCloseAction when it is set.
                Action action = () => { this.MessageWindowViewModel.WindowCloseAction?.Invoke(); };
                this.MessageWindowViewModel.ShowDialogMessage(
                    message, EnumMessageType.Error, content, action);
            }
        }

        /// <summary>
        /// Scan Utility Process Exited.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event args</param>
        private void onScanUtilityProcessExited(object sender, EventArgs args)
        {
            // Subscribed only in Initialize's success branch; it closes the sub window that a
            // successful scan or preferences command opened.
            this.CloseSubWindowEvent?.Invoke(null, null);
        }
    }
}
