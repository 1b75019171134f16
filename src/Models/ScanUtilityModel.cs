/*
 * Builds the launcher's device list by asking the native ISE.dll scan module for device names,
 * keeping only devices whose LLD and UI caddis files can be found through the devices registry
 * key, and reading per-device values and button visibility from UIC.dll. The list is cached in
 * m_DeviceList, so only the first call that finds it empty does the native work. The last chosen
 * device is read from a per-user UICOM.xml, with the older binary UICOM.DAT as a fallback, and
 * OnClosed writes it back as XML. CheckMutex probes two named mutexes to see whether the utility
 * is running. Scan and ShowPreferencesDialog start the utility's executable with a formatted
 * command line and pass its exit on through ScanUtilityProcessExited.
 */
#region USING DIRECTIVES
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using ScanUtilityLauncher.Loggers;
#endregion // USING DIRECTIVES

namespace ScanUtilityLauncher.Models
{
    /// <summary>
    /// Scan Utility起動用モデル
    /// </summary>
    public class ScanUtilityModel
    {
        #region FIELDS
        // ScanUtilityDLLファイル名
        private const string SUL_DLLNAME_ISE = "ISE.dll";
        /// <summary>
        /// Both DLL names are constants because DllImport needs compile-time values. The DLLs are
        /// loaded on the first call into them, so a missing file surfaces as DllNotFoundException
        /// inside GetDevices.
        /// </summary>
        private const string SUL_DLLNAME_UIC = "UIC.dll";
        // コマンドライン用フォーマット文字列（EP用）
        private const string EP_SCAN_COMMAND_FORMAT = "-s=\"{0}\" -d=\"{1}\"";
        // コマンドライン用フォーマット文字列(IJ用)
        private const string IJ_SCAN_COMMAND_FORMAT = "-f=\"{2}\" -s=\"{0}\" -d=\"{1}\"";
        // コマンドライン用フォーマット文字列（EP用）
        private const string EP_PREFERENCES_COMMAND_FORMAT = "-o=\"Preferences\" -d=\"{0}\"";
        // コマンドライン用フォーマット文字列(IJ用)
        private const string IJ_PREFERENCES_COMMAND_FORMAT = "-f=\"{1}\" -o=\"Preferences\" -d=\"{0}\"";
        // ミューテックス名
        // キャット0
        private const string EP_SCANUTILITY_MUTEX_NAME_A = "jp.co.selnevel.sateramfp1.scangear.scanutility.mutexByCat0";
        /// <summary>
        /// CheckMutex opens both IJ names. The utility counts as running when either of them cannot
        /// be taken at once.
        /// </summary>
        private const string IJ_SCANUTILITY_MUTEX_NAME_A = "jp.co.selnevel.scangear.ij.scanutility.mutexByCat0";
        // キャット1
        private const string EP_SCANUTILITY_MUTEX_NAME_B = "jp.co.selnevel.sateramfp1.scangear.scanutility.mutexByCat1";
        /// <summary>
        /// The B name is paired with the A name above. Both must be free for CheckMutex to return
        /// true.
        /// </summary>
        private const string IJ_SCANUTILITY_MUTEX_NAME_B = "jp.co.selnevel.scangear.ij.scanutility.mutexByCat1";
        // 保持情報ファイル格納先ディレクトリ相対パス
        // ユーザー別ファイル
        private const string EP_SUL_PREFERENCES_DIR = "\\Selnevel\\MF Scan Utility";
        /// <summary>
        /// Starts with a backslash because it is joined to the ApplicationData path by plain string
        /// concatenation, not with Path.Combine.
        /// </summary>
        private const string IJ_SUL_PREFERENCES_DIR = "\\Selnevel\\IJ Scan Utility";
        // コモンファイル
        private const string EP_SUL_PROGRAMFILES_DIR = "Selnevel\\MF Scan Utility";
        /// <summary>
        /// Has no leading separator because it goes through Path.Combine, which would drop the
        /// Program Files part if this value were rooted.
        /// </summary>
        private const string IJ_SUL_PROGRAMFILES_DIR = "Selnevel\\IJ Scan Utility";
        // 保持情報ファイル名
        private const string SUL_PREFERENCES_FILENAME_XML = "\\UICOM.xml";
        private const string SUL_PREFERENCES_FILENAME_DAT = "\\UICOM.DAT";
        // XMLタグ
        private const string SUL_UICOM_ELEMENT_PROPERTY = "Property";
        private const string SUL_UICOM_ELEMENT_VALUE = "Value";
        private const string SUL_UICOM_ATTRIBUTE_NAME = "Name";
        private const string SUL_UICOM_ATTRIBUTE_NAME_DEVICENAME = "DeviceName";
        // バイナリタグ
        private const uint SUL_TAG_STR_DEVICE = 0x00070000;

        /// <summary>
        /// An instance field rather than a const because XDeclaration is an object. A null
        /// standalone argument leaves that attribute out of the declaration saveFile writes.
        /// </summary>
        private readonly XDeclaration SUL_UICOM_DECLARATION = new XDeclaration("1.0", "utf-8", null);

        // デバイスリスト
        private List<DeviceInfo> m_DeviceList = new List<DeviceInfo>();
        /// <summary>
        /// Sent as the -f argument in both command formats used by Scan and ShowPreferencesDialog.
        /// </summary>
        private string m_appName = String.Empty;
        #endregion // FIELDS

        #region PROPERTIES
        /// <summary>
        /// Scan Utility終了通知イベントデリゲート
        /// </summary>
        public EventHandler ScanUtilityProcessExited { get; set; }
        #endregion // PROPERTIES

        #region BASIC METHODS
        /// <summary>
        /// コンストラクター
        /// </summary>
        public ScanUtilityModel(string appName)
        {
            // Only the application name is stored here; no native or registry work happens until
            // GetDevices is called.
            m_appName = appName;
        }
        #endregion // BASIC METHODS

        #region BASIC PROPERTIES
        #endregion // BASIC PROPERTIES

        #region PUBLIC METHODS
        /// <summary>
        /// デバイスリストの取得
        /// </summary>
        /// <param name="deviceList">デバイスリスト情報</param>
        /// <returns>エラー情報</returns>
        public Constants.EnumErrorResult GetDevices(List<DeviceInfo> deviceList)
        {
            DeviceInfo deviceInfo;
            // Stays None unless a catch block or the empty-list check below changes it.
            Constants.EnumErrorResult res = Constants.EnumErrorResult.None;

            // 引数チェック
            if (deviceList == null)
            {
                // A null list is rejected before the cache is touched, so no native call is made.
                res = Constants.EnumErrorResult.Other;
                return res;
            }

            // デバイスリストが未作成の場合のみ実行
            if (m_DeviceList?.Count == 0)
            {
                // ポインター
                IntPtr pDeviceList = IntPtr.Zero;
                // リスト要素数
                uint uiListSize = 0;
                // キャドリスのバージョンチェックのためハンドル取得
                IntPtr hHandle = IntPtr.Zero;

                // Runs only while the cache is empty. A build that ends with zero devices is
                // therefore retried on the next call, while a non-empty cache is simply copied
                // out. The ISE module is initialised, its list is fetched, and the finally block
                // always releases that list and terminates the module, even when the loop throws.
                try
                {
                    // スキャンモジュールの初期化
                    NativeMethods.SCM_InitializeScanModule();
                    // デバイスリストの取得
                    NativeMethods.SCM_GetDeviceList(ref pDeviceList, ref uiListSize, IntPtr.Zero);

                    // デバイスリスト作成
                    for (int i = 0; i < uiListSize; i++)
                    {
                        // Entries are read as 4-byte values laid end to end. For example, entry i
                        // = 2 is read at byte offset 8 from the list start.
                        int iOffSet = i * 4;
                        // The value read is a pointer to an ANSI string, and that string becomes
                        // the device name.
                        string targetDevice = Marshal.PtrToStringAnsi((IntPtr)(int)Marshal.PtrToStructure(pDeviceList + iOffSet, typeof(int)));

                        // 各デバイスのUICUI.DLLが存在するかソフトレジスタから判定
                        if (!isExistCaddisFile(targetDevice, 0) || !isExistCaddisFile(targetDevice, 1))
                        {
                            // A device is listed only if both the LLD file (mode 0) and the UI
                            // file (mode 1) resolve to existing files. Any other device is left
                            // out entirely.
                            continue;
                        }
                        // デバイス情報、設定可能ボタン情報を格納
                        deviceInfo = new DeviceInfo();
                        // The raw native name is kept, including any "_network" suffix; that
                        // suffix is stripped only inside the registry lookups.
                        deviceInfo.DeviceName = targetDevice;
                        // This repeats the lookup that isExistCaddisFile just passed, so it
                        // normally returns a non-empty path, which may be a .TBL file found by the
                        // fallback search.
                        deviceInfo.UICaddisFilePath = GetUICaddisFilePath(targetDevice);
                        deviceInfo.LLDCaddisFilePath = GetLLDCaddisFilePath(targetDevice);

                        ButtonInfo[] buttonInfo;
                        uint num = 0;
                        // If Initialize or SetDeviceInformation returns false, the device is still
                        // added below, with only its name and paths set and the remaining members
                        // left at their defaults.
                        if (UIC_NativeMethods.UIController_Initialize(ref hHandle))
                        {
                            if (UIC_NativeMethods.UIController_SetDeviceInformation(hHandle, deviceInfo.LLDCaddisFilePath, deviceInfo.UICaddisFilePath))
                            {
                                // Each value is fetched with an integer key cast from UIC_UcmKey,
                                // after SetDeviceInformation has bound both caddis paths to the
                                // handle.
                                deviceInfo.DeviceType = UIC_NativeMethods.UIController_GetValue(hHandle, (int)UIC_UcmKey.SUL_UICONTROL_DEVCTRL_GETVALUE_DEVICETYPE);
                                deviceInfo.Soho = UIC_NativeMethods.UIController_GetValue(hHandle, (int)UIC_UcmKey.SUL_UICONTROL_DEVCTRL_GETVALUE_SOHO);
                                deviceInfo.Lfp = UIC_NativeMethods.UIController_GetValue(hHandle, (int)UIC_UcmKey.SUL_UICONTROL_DEVCTRL_GETVALUE_LFP);
                                deviceInfo.LLDYear = UIC_NativeMethods.UIController_GetValue(hHandle, (int)UIC_UcmKey.SUL_UICONTROL_DEVCTRL_GETVALUE_LLD_YEAR);
                                deviceInfo.WebManual = UIC_NativeMethods.UIController_GetValue(hHandle, (int)UIC_UcmKey.SUL_UICONTROL_DEVCTRL_GETVALUE_WEBMANUAL);

                                // When WebManual is SU_WEBMANUAL_SUPPORT the registry check is
                                // skipped and ManualInstall gets SU_MANUAL_INSTALLED, the same
                                // value given when the manual key exists. Otherwise
                                // SU_MANUAL_NOT_INSTALLED marks a missing key.
                                if (deviceInfo.WebManual == Constants.UicDefinitions.SU_WEBMANUAL_SUPPORT)
                                {
                                    deviceInfo.ManualInstall = Constants.UicDefinitions.SU_MANUAL_INSTALLED;
                                }
                                else
                                {
                                    // 機種別のマニュアル名
                                    string targetManualDevice = "SOFTWARE\\Selnevel\\Easy Guide Viewer\\" + getManualName(targetDevice);
                                    // The key is opened read-only, and only whether it exists
                                    // matters; getManualName builds its last path segment from the
                                    // device name.
                                    RegistryKey easyguide = Registry.LocalMachine.OpenSubKey(targetManualDevice, false);

                                    if (easyguide != null)
                                    {
                                        deviceInfo.ManualInstall = Constants.UicDefinitions.SU_MANUAL_INSTALLED;
                                        easyguide.Close();
                                    }
                                    else
                                    {
                                        deviceInfo.ManualInstall = Constants.UicDefinitions.SU_MANUAL_NOT_INSTALLED;
                                    }
                                }

                                // UIController_GetString returns a pointer to a UTF-16 string,
                                // which is copied into a managed string. A null pointer gives
                                // null.
                                deviceInfo.WebManualDev = Marshal.PtrToStringUni(UIC_NativeMethods.UIController_GetString(hHandle, (int)UIC_UcmKey.SUL_UICONTROL_DEVCTRL_GETSTRING_WEBMANUAL_DEV));
                                deviceInfo.WebManualTyp = Marshal.PtrToStringUni(UIC_NativeMethods.UIController_GetString(hHandle, (int)UIC_UcmKey.SUL_UICONTROL_DEVCTRL_GETSTRING_WEBMANUAL_TYP));

                                // ファンクションボタン情報
                                if (UIC_NativeMethods.UIController_GetFunctionButtonCount(hHandle, ref num))
                                {
                                    // The count is fetched first so the array can be sized. The
                                    // native call then fills the array and may update num.
                                    buttonInfo = new ButtonInfo[num];

                                    if (UIC_NativeMethods.UIController_GetFunctionButton(hHandle, buttonInfo, ref num))
                                    {
                                        foreach (var item in buttonInfo)
                                        {
                                            // Any visible value other than the non-visible key
                                            // counts as visible. For example, with the non-visible
                                            // key equal to 0, a value of 2 would record true.
                                            deviceInfo.ButtonInfo.Add(item.controlId, (item.visible == (int)UIC_UcmKey.SUL_UICONTROL_BUTTON_NON_VISIBLE) ? false : true);
                                        }
                                    }
                                }
                            }
                            // Each device's handle is released before the next device opens one.
                            UIC_NativeMethods.UIController_Terminate(ref hHandle);
                        }

                        // The device is added whether or not the UIC calls succeeded.
                        m_DeviceList.Add(deviceInfo);
                    }

                    // モデル名でソートしておく
                    m_DeviceList.Sort((DeviceInfo a, DeviceInfo b) => { return String.Compare(a.DeviceName, b.DeviceName); });
                }
                catch (OutOfMemoryException exc)
                {
                    // Exceptions map as follows: OutOfMemory for memory exhaustion, Configuration
                    // for a missing DLL or export, and Internal for anything else. Devices added
                    // before the exception stay in m_DeviceList, so later calls return them
                    // without rebuilding.
                    Logger.WriteError(exc);
                    res = Constants.EnumErrorResult.OutOfMemory;
                }
                catch (DllNotFoundException exc)
                {
                    Logger.WriteError(exc);
                    res = Constants.EnumErrorResult.Configuration;
                }
                catch (EntryPointNotFoundException exc)
                {
                    Logger.WriteError(exc);
                    res = Constants.EnumErrorResult.Configuration;
                }
                catch (Exception exc)
                {
                    Logger.WriteError(exc);
                    res = Constants.EnumErrorResult.Internal;
                }
                finally
                {
                    // 開放処理
                    try
                    {
                        // Teardown order is UI controller, then the device list (released with the
                        // same size it was fetched with), then the scan module.
                        UIC_NativeMethods.UIController_Terminate(ref hHandle);

                        NativeMethods.SCM_ReleaseDeviceList(pDeviceList, uiListSize);

                        NativeMethods.SCM_TerminateScanModule();
                    }
                    catch (DllNotFoundException exc)
                    {
                        Logger.WriteError(exc);
                        // A cleanup failure only overwrites an error already recorded. For
                        // example, if the build succeeds and then Terminate throws
                        // DllNotFoundException, res stays None.
                        if (res != Constants.EnumErrorResult.None)
                        {
                            res = Constants.EnumErrorResult.Configuration;
                        }
                    }
                    catch (EntryPointNotFoundException exc)
                    {
                        Logger.WriteError(exc);
                        if (res != Constants.EnumErrorResult.None)
                        {
                            res = Constants.EnumErrorResult.Configuration;
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.WriteError(exc);
                        if (res != Constants.EnumErrorResult.None)
                        {
                            res = Constants.EnumErrorResult.Internal;
                        }
                    }
                }
                // NotInstalled is reported only when no error occurred and no device passed the
                // caddis file filter.
                if (res == Constants.EnumErrorResult.None)
                {
                    // 対象デバイスが0件の場合は、未インストールを返す
                    if (m_DeviceList?.Count == 0)
                    {
                        res = Constants.EnumErrorResult.NotInstalled;
                    }
                }
            }

            // Cached entries are appended to the caller's list without clearing it, so entries
            // already in that list are kept.
            m_DeviceList?.ForEach(item => deviceList.Add(item));

            return res;
        }

        /// <summary>
        /// 最終選択デバイスの取得
        /// </summary>
        /// <returns>デバイス情報</returns>
        public string GetStoredDevice()
        {
            // Never returns null; "" means no stored device was found.
            string targetDevice = string.Empty;
            string dirText = string.Empty;

            #region SULの動作条件が不明な点が多いため、当初のコードを改変せずにEP/IJの判別条件を変更。EPがRDCWin1H/IJがSeattle。
            // The IJ directory is always used here, matching the one saveFile writes to.
            dirText = IJ_SUL_PREFERENCES_DIR;

            string dirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string xmlFilePath = dirPath + dirText + SUL_PREFERENCES_FILENAME_XML;
            string datFilePath = dirPath + dirText + SUL_PREFERENCES_FILENAME_DAT;
            #endregion

            // XML優先
            if (File.Exists(xmlFilePath))
            {
                try
                {
                    // XDocument.Elements returns only the root element, so a match requires the
                    // root itself to be Property, which is the shape saveFile writes.
                    targetDevice = XDocument.Load(xmlFilePath)
                        // Propertyノード
                        .Elements(SUL_UICOM_ELEMENT_PROPERTY)
                        // Nameタグが'DeviceName'であるPropertyノードを検索
                        .FirstOrDefault(element => element.Attribute(SUL_UICOM_ATTRIBUTE_NAME)?.Value == SUL_UICOM_ATTRIBUTE_NAME_DEVICENAME)
                        // Valueノード
                        ?.Element(SUL_UICOM_ELEMENT_VALUE)
                        // Nameタグの値
                        ?.Attribute(SUL_UICOM_ATTRIBUTE_NAME)
                        ?.Value;
                    // A missing Property, Value or Name along the chain makes the result null.
                    // Turning it into "" sends the lookup on to the DAT fallback.
                    if (targetDevice == null)
                    {
                        targetDevice = string.Empty;
                    }
                }
                catch (FileNotFoundException exc)
                {
                    // Read and parse errors are logged and not rethrown; targetDevice stays empty,
                    // so the DAT file is tried next.
                    Logger.WriteError(exc);
                }
                catch (XmlException exc)
                {
                    Logger.WriteError(exc);
                }
                catch (Exception exc)
                {
                    Logger.WriteError(exc);
                }
            }
            // The DAT file is read only when the XML file is missing, unreadable or holds no name.
            if (string.IsNullOrEmpty(targetDevice))
            {
                // 旧バージョン
                if (File.Exists(datFilePath))
                {
                    try
                    {
                        using (FileStream fStream = new FileStream(datFilePath, FileMode.Open, FileAccess.Read))
                        {
                            // Records are a 4-byte tag, then a 4-byte byte length, then that many
                            // bytes, decoded by BitConverter in platform byte order. For example,
                            // a size of 20 gives 10 UTF-16 code units, and trailing NULs are
                            // trimmed.
                            while (fStream.Position < fStream.Length)
                            {
                                byte[] tagNameBytes = new byte[4];
                                byte[] tagValueBytes = new byte[4];
                                fStream.Read(tagNameBytes, 0, 4);
                                fStream.Read(tagValueBytes, 0, 4);
                                int tagSize = BitConverter.ToInt32(tagValueBytes, 0);
                                int tagName = BitConverter.ToInt32(tagNameBytes, 0);

                                // A negative size makes this allocation throw; the general catch
                                // logs it and the result stays empty.
                                byte[] tagValue = new byte[tagSize];
                                fStream.Read(tagValue, 0, tagSize);

                                if (tagName == SUL_TAG_STR_DEVICE)
                                {
                                    targetDevice = Encoding.Unicode.GetString(tagValue).TrimEnd('\0');
                                    // The first record whose tag equals SUL_TAG_STR_DEVICE is
                                    // used, and any later records are not read.
                                    break;
                                }
                            }
                        }
                    }
                    catch (FileNotFoundException exc)
                    {
                        Logger.WriteError(exc);
                    }
                    catch (Exception exc)
                    {
                        Logger.WriteError(exc);
                    }
                }
            }
            return targetDevice;
        }

        /// <summary>
        /// ミューテックスチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckMutex()
        {
            // Returns true only when both mutexes are taken at once, meaning no holder exists. Any
            // exception is treated as a holder existing.
            bool res = true;
            Mutex mutexA = null;
            Mutex mutexB = null;
            bool waitedA = false;
            bool waitedB = false;
            try
            {
                // initiallyOwned is false, so creating the mutex does not take it; only the
                // zero-timeout WaitOne calls below try to acquire it.
                mutexA = new Mutex(false, IJ_SCANUTILITY_MUTEX_NAME_A);
                mutexB = new Mutex(false, IJ_SCANUTILITY_MUTEX_NAME_B);
                // A timeout of 0 tests and returns immediately instead of blocking while another
                // process holds the mutex.
                waitedA = mutexA.WaitOne(0, false);
                waitedB = mutexB.WaitOne(0, false);
                if ((!waitedA) || (!waitedB))
                {
                    res = false;
                }
            }
            catch (Exception exc)
            {
                Logger.WriteError(exc);
                res = false;
            }
            finally
            {
                // Only a mutex that was actually acquired is released, since releasing an unowned
                // mutex throws. Releasing right away means this check does not itself block the
                // utility from starting.
                if (mutexA != null)
                {
                    if (waitedA)
                    {
                        mutexA.ReleaseMutex();
                    }
                    mutexA.Close();

                    mutexA = null;
                }
                if (mutexB != null)
                {
                    if (waitedB)
                    {
                        mutexB.ReleaseMutex();
                    }
                    mutexB.Close();

                    mutexB = null;
                }
            }
            return res;
        }

        /// <summary>
        /// 最終選択デバイスの更新
        /// </summary>
        /// <param name="deviceName">選択デバイス名</param>
        public void OnClosed(string deviceName)
        {
            // Saving happens only here, and saveFile ignores a null or empty name.
            saveFile(deviceName);
        }

        /// <summary>
        /// スキャン処理
        /// </summary>
        /// <param name="scanMode">ScanMode</param>
        /// <param name="deviceName">選択デバイス名</param>
        /// <returns>エラー情報</returns>
        public Constants.EnumErrorResult Scan(string scanMode, string deviceName)
        {
            Constants.EnumErrorResult res = Constants.EnumErrorResult.None;
            // コマンドライン
            string command = string.Empty;
            // The arguments fill {0} with scanMode, {1} with deviceName and {2} with m_appName.
            // For example, "Auto", "Dev" and "App" give -f="App" -s="Auto" -d="Dev".
            command = string.Format(IJ_SCAN_COMMAND_FORMAT, scanMode, deviceName, m_appName);
            // Process用パラメータ
            ProcessStartInfo psi = new ProcessStartInfo(Constants.Registries.GetAppFilePath(), command);

            // The executable path comes from Constants.Registries.GetAppFilePath, and the launcher
            // does not wait for the process to finish.
            try
            {
                // スキャン実行
                Process proc = new Process()
                {
                    StartInfo = psi,
                    EnableRaisingEvents = true,
                };
                // Exited fires only because EnableRaisingEvents is true. Subscribing before Start
                // means an early exit is still reported.
                proc.Exited += scanUtilityProcessExited;
                // Start returns as soon as the process is launched. If the executable cannot be
                // started it throws Win32Exception, which maps to Configuration.
                proc.Start();
            }
            catch (Win32Exception exc)
            {
                Logger.WriteError(exc);
                // A launch failure is reported through the return value only;
                // ScanUtilityProcessExited is never raised for it.
                res = Constants.EnumErrorResult.Configuration;
            }
            catch (Exception exc)
            {
                Logger.WriteError(exc);
                res = Constants.EnumErrorResult.Internal;
            }
            return res;
        }

        /// <summary>
        /// 環境設定ダイアログ表示
        /// </summary>
        /// <param name="deviceName">選択デバイス名</param>
        /// <returns>エラー情報</returns>
        public Constants.EnumErrorResult ShowPreferencesDialog(string deviceName)
        {
            Constants.EnumErrorResult res = Constants.EnumErrorResult.None;
            // コマンドライン
            string command = string.Empty;
            // Here {0} is deviceName and {1} is m_appName. For example, "Dev" and "App" give
            // -f="App" -o="Preferences" -d="Dev".
            command = string.Format(IJ_PREFERENCES_COMMAND_FORMAT, deviceName, m_appName);
            // Process用パラメータ
            ProcessStartInfo psi = new ProcessStartInfo(Constants.Registries.GetAppFilePath(), command);

            try
            {
                Process proc = new Process()
                {
                    StartInfo = psi,
                    EnableRaisingEvents = true
                };
                // Scan and the preferences dialog share this handler, so subscribers cannot tell
                // which of the two exited.
                proc.Exited += scanUtilityProcessExited;
                proc.Start();
            }
            catch (Win32Exception exc)
            {
                Logger.WriteError(exc);
                res = Constants.EnumErrorResult.Configuration;
            }
            catch (Exception exc)
            {
                Logger.WriteError(exc);
                res = Constants.EnumErrorResult.Internal;
            }
            return res;
        }
        #endregion // PUBLIC METHODS

        #region PRIVATE METHODS
        /// <summary>
        /// 最終選択デバイスの保存
        /// </summary>
        /// <param name="deviceName">選択デバイス名</param>
        private void saveFile(string deviceName)
        {
            // Returning here leaves any earlier saved file unchanged.
            if (string.IsNullOrEmpty(deviceName))
            {
                return;
            }
            string dirText = string.Empty;
            #region SULの動作条件が不明な点が多いため、当初のコードを改変せずにEP/IJの判別条件を変更。EPがRDCWin1H/IJがSeattle。
            dirText = IJ_SUL_PREFERENCES_DIR;

            // The path is built by concatenation, and the directory is not created here. If it
            // does not exist, Save throws, the error is logged, and nothing is written.
            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + dirText + SUL_PREFERENCES_FILENAME_XML;
            #endregion

            // The whole file is replaced with a single Property root holding only the device name,
            // the exact shape GetStoredDevice reads back.
            try
            {
                // ルート要素を作成
                new XDocument(
                    SUL_UICOM_DECLARATION,
                    new XElement(SUL_UICOM_ELEMENT_PROPERTY,
                        new XAttribute(SUL_UICOM_ATTRIBUTE_NAME, SUL_UICOM_ATTRIBUTE_NAME_DEVICENAME),
                        new XElement(SUL_UICOM_ELEMENT_VALUE,
                            new XAttribute(SUL_UICOM_ATTRIBUTE_NAME, deviceName))
                    )
                ).Save(filePath);
            }
            catch (Exception exc)
            {
                Logger.WriteError(exc);
                // Save failures are logged and swallowed, so OnClosed never throws for them.
                return;
            }
        }

        /// <summary>
        /// ScanUtilityプロセス終了通知
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void scanUtilityProcessExited(object sender, EventArgs e)
        {
            // The event is forwarded with null sender and arguments. Process.Exited is raised on a
            // thread-pool thread, so WPF subscribers must marshal to the dispatcher before
            // touching UI.
            ScanUtilityProcessExited?.Invoke(null, null);
        }
        #endregion // PRIVATE METHODS

        #region UNMANAGED CODE
        // デバイスリスト取得用API
        private class NativeMethods
        {
            /// <summary>
            /// These use default marshaling, so each bool return maps to a 4-byte Win32 BOOL.
            /// </summary>
            [DllImport(SUL_DLLNAME_ISE)]
            internal static extern bool SCM_InitializeScanModule();

            [DllImport(SUL_DLLNAME_ISE)]
            internal static extern bool SCM_TerminateScanModule();

            /// <summary>
            /// This fills a pointer to the name array and its count. The same pointer and count
            /// must be passed to SCM_ReleaseDeviceList.
            /// </summary>
            [DllImport(SUL_DLLNAME_ISE)]
            internal static extern bool SCM_GetDeviceList(ref IntPtr ppszDeviceList, ref System.UInt32 puiListSize, IntPtr hWnd);

            [DllImport(SUL_DLLNAME_ISE)]
            internal static extern bool SCM_ReleaseDeviceList(IntPtr pszDeviceList, System.UInt32 kuiListSize);
        }
        #endregion // UNMANAGED CODE
        #region Unmanaged Code キャド依頼リスト取得用API
        /// <summary>
        /// These calls are handle based: Initialize creates the handle, SetDeviceInformation binds
        /// the LLD and UI paths, the Get calls read from it, and Terminate releases it.
        /// </summary>
        private class UIC_NativeMethods
        {
            [DllImport(SUL_DLLNAME_UIC)]
            internal static extern bool UIController_Initialize(ref IntPtr handle);

            [DllImport(SUL_DLLNAME_UIC)]
            internal static extern bool UIController_Terminate(ref IntPtr handle);

            [DllImport(SUL_DLLNAME_UIC, CharSet = CharSet.Unicode)]
            internal static extern bool UIController_GetFunctionButtonCount(IntPtr handle, ref System.UInt32 buttonInfoSize);

            /// <summary>
            /// [In, Out] copies the elements filled by native code back into the managed array.
            /// </summary>
            [DllImport(SUL_DLLNAME_UIC, CharSet = CharSet.Unicode)]
            internal static extern bool UIController_GetFunctionButton(IntPtr handle, [In, Out] ButtonInfo[] buttonInfo, ref System.UInt32 buttonInfoSize);

            [DllImport(SUL_DLLNAME_UIC)]
            internal static extern int UIController_GetValue(IntPtr handle, int value);

            [DllImport(SUL_DLLNAME_UIC, CharSet = CharSet.Unicode)]
            internal static extern IntPtr UIController_GetString(IntPtr handle, int value);

            /// <summary>
            /// With CharSet.Unicode, both paths are passed as UTF-16 strings.
            /// </summary>
            [DllImport(SUL_DLLNAME_UIC, CharSet = CharSet.Unicode)]
            internal static extern bool UIController_SetDeviceInformation(IntPtr handle, string lldcaddisPath, string uicaddisPath);
        }
        /// <summary>
        /// This is laid out sequentially as two 4-byte ints, matching each element
        /// UIController_GetFunctionButton writes.
        /// </summary>
        public struct ButtonInfo
        {
            public int controlId;
            public int visible;
        }
        #endregion // Unmanaged Code キャド依頼リスト取得用API

        /// <summary>
        /// 対象機のキャドリスのファイルが存在するかチェック
        /// </summary>
        /// <param name="targetDeviceName">対象機器名</param>
        /// <returns></returns>
        bool isExistCaddisFile(string targetDeviceName, int mode)
        {
            // Mode 0 checks the LLD file under the System folder; any other mode checks the UI
            // file. The result is true only when the resolved path exists.
            bool isExist = false;
            string targetDeviceVal = targetDeviceName;

            try
            {
                string deviceRegistryKey = string.Empty;
                string caddisFilePath = string.Empty;

                deviceRegistryKey = "SOFTWARE\\Selnevel\\ScanGear\\Devices";
                caddisFilePath = IJ_SUL_PROGRAMFILES_DIR;

                // ネットワークプリンタ判別（_Network文字をカットする
                targetDeviceVal = Regex.Replace(targetDeviceVal, "_network", "", RegexOptions.IgnoreCase);

                // 対象デバイスの型番を取得
                RegistryKey deviceKey = Registry.LocalMachine.OpenSubKey(deviceRegistryKey, false);
                // Subkeys are scanned for a ProductName equal to the name after removing
                // "_network" in any case, so "ABC_Network" becomes "ABC". On a match, the subkey
                // name replaces the product name. With no match, the product name itself is used
                // as the subkey name below.
                if (deviceKey != null)
                {
                    string subKeyVal;
                    foreach (string subKey in new List<string>(deviceKey.GetSubKeyNames()))
                    {
                        RegistryKey env = deviceKey.OpenSubKey(subKey, false);

                        if (env != null)
                        {
                            // 相手先情報に型番情報が入っている場合、情報をセットしbreak
                            subKeyVal = (string)env.GetValue("ProductName");
                            // The comparison is ordinal and case-sensitive, so "abc" does not
                            // match "ABC".
                            if ((!string.IsNullOrEmpty(subKeyVal)) && (subKeyVal == targetDeviceVal))
                            {
                                targetDeviceVal = subKey;
                                env.Close();
                                break;
                            }
                            else
                            {
                                env.Close();
                            }
                        }
                    }
                    deviceKey.Close();
                }

                // 対象デバイスの型番が取得できなかった場合、ファイルは存在しない
                if (string.IsNullOrEmpty(targetDeviceVal))
                {
                    return false;
                }

                string filePathVal = "";

                string sysRootPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string programFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), caddisFilePath);

                // 対象ホットプリンタのファイルパス取得
                string productRegistryKey = deviceRegistryKey + "\\" + targetDeviceVal;
                // A missing product key leaves filePathVal empty, so the result is false.
                RegistryKey productKey = Registry.LocalMachine.OpenSubKey(productRegistryKey, false);
                if (productKey != null)
                {
                    if (mode == 0)
                    {
                        string val = (string)productKey.GetValue("CaddisLLDPath");
                        // 取得した情報が有効ならキャドリスのパス情報格納
                        if (!string.IsNullOrEmpty(val))
                        {
                            // Path.Combine returns val unchanged when it is already a rooted path.
                            filePathVal = Path.Combine(sysRootPath, val);
                        }
                    }
                    else
                    {
                        string val = (string)productKey.GetValue("CaddisUIPath");
                        // 取得した情報が有効ならキャドリスのパス情報格納
                        if (!string.IsNullOrEmpty(val))
                        {
                            // The UI file is searched first next to the running assembly, then in
                            // the Program Files directory, and then through the TBL search below.
                            filePathVal = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), val);
                            // ファイルが存在しない場合、最新のUIDITファイルをセット(UICUI%03d.DLLだけでなくUICUI%02d.DLLにも対応する)
                            if (!File.Exists(filePathVal))
                            {
                                filePathVal = Path.Combine(programFilePath, val);
                            }
                            // ファイルが存在しない場合、最新のUICUI%03d.DLLを探す
                            if (!File.Exists(filePathVal))
                            {
                                int currDeviceType = 0;
                                // A val shorter than 4 characters, or shorter than 7 in the parses
                                // below, throws. The outer catch then makes the result false.
                                if (val.Substring(0, 4).ToUpper() == "CNUI")
                                {
                                    // if文内で型指定で取得した場合、型は存在しないため入らない。
                                    if (!Int32.TryParse(val.Substring(4, 3), out currDeviceType) && !Int32.TryParse(val.Substring(5, 2), out currDeviceType))
                                    {
                                        // A prefix followed by neither 3 nor 2 digits leaves the
                                        // current number at 0, so any numbered TBL file can be
                                        // chosen.
                                        currDeviceType = 0;
                                    }
                                }
                                else
                                {
                                    currDeviceType = 0;
                                }
                                // 機器ブロックの最小値
                                int minDeviceType = int.MaxValue;
                                // 下位から走査し、最小値が取りうる値よりも大きな場合は、DLLファイルのパス情報格納
                                foreach (var tblFilePath in new List<string>(Directory.EnumerateFiles(programFilePath, "CNUI*.TBL", SearchOption.TopDirectoryOnly)))
                                {
                                    int targetMinDeviceType = 0;
                                    string targetMinDeviceVal = Path.GetFileName(tblFilePath);

                                    // TryParse leaves targetMinDeviceType at 0 on failure, so an
                                    // unparsable file name is never chosen while currDeviceType is
                                    // not negative.
                                    if (!Int32.TryParse(targetMinDeviceVal.Substring(4, 3), out targetMinDeviceType) && !Int32.TryParse(targetMinDeviceVal.Substring(5, 2), out targetMinDeviceType))
                                    {
                                        targetMinDeviceType = 0;
                                    }
                                    // This picks the smallest TBL number above the current one.
                                    // For example, with current 120 and files numbered 110, 125
                                    // and 130: 110 is rejected, 125 is taken, and 130 loses to
                                    // 125.
                                    if ((currDeviceType < targetMinDeviceType) && (targetMinDeviceType < minDeviceType))
                                    {
                                        minDeviceType = targetMinDeviceType;
                                        // The chosen path is a .TBL file, and its existence is
                                        // checked below as the UI file.
                                        filePathVal = Path.Combine(programFilePath, targetMinDeviceVal);
                                    }
                                }
                            }
                        }
                    }
                    // The product key is closed on both the LLD and the UI paths.
                    productKey.Close();
                }

                // An empty path means no registry value or candidate was found, so the file counts
                // as absent.
                if (!string.IsNullOrEmpty(filePathVal))
                {
                    isExist = File.Exists(filePathVal);
                }
                else
                {
                    isExist = false;
                }
            }
            catch (Exception exc)
            {
                // Registry, path or parse errors all make the file count as absent, after logging.
                isExist = false;
                Logger.WriteError(exc);
            }
            return isExist;
        }

        /// <summary>
        /// 対象機のスキャニング用キャドリスファイル名取得
        /// </summary>
        /// <param name="targetDeviceName">対象機器名</param>
        /// <returns></returns>
        public string GetLLDCaddisFilePath(string targetDeviceName)
        {
            // Uses the same lookup as isExistCaddisFile mode 0 but returns the full path, or ""
            // when the file is absent or anything fails.
            string caddisFileName = "";
            bool isExist = false;
            string targetDeviceVal = targetDeviceName;

            try
            {
                string deviceRegistryKey = string.Empty;
                string caddisFilePath = string.Empty;

                deviceRegistryKey = "SOFTWARE\\Selnevel\\ScanGear\\Devices";
                caddisFilePath = IJ_SUL_PROGRAMFILES_DIR;

                // ネットワークプリンタ判別（_Network文字をカットする
                targetDeviceVal = Regex.Replace(targetDeviceVal, "_network", "", RegexOptions.IgnoreCase);

                // 対象デバイスの型番を取得
                RegistryKey deviceKey = Registry.LocalMachine.OpenSubKey(deviceRegistryKey, false);
                // A missing devices key skips the search, and the product name is then used as the
                // subkey name.
                if (deviceKey != null)
                {
                    string subKeyVal;
                    foreach (var subKey in new List<string>(deviceKey.GetSubKeyNames()))
                    {
                        RegistryKey env = deviceKey.OpenSubKey(subKey, false);

                        if (env != null)
                        {
                            // 相手先情報に型番情報が入っている場合、情報をセットしbreak
                            subKeyVal = (string)env.GetValue("ProductName");
                            if ((!string.IsNullOrEmpty(subKeyVal)) && (subKeyVal == targetDeviceVal))
                            {
                                targetDeviceVal = subKey;
                                env.Close();
                                break;
                            }
                            else
                            {
                                env.Close();
                            }
                        }
                    }
                    deviceKey.Close();
                }

                // 対象デバイスの型番が取得できなかった場合、ファイルは存在しない
                if (string.IsNullOrEmpty(targetDeviceVal))
                {
                    // Only an empty input name reaches here.
                    return "";
                }

                string sysRootPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string programFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), caddisFilePath);

                // 対象ホットプリンタのファイルパス取得
                string productRegistryKey = deviceRegistryKey + "\\" + targetDeviceVal;
                RegistryKey productKey = Registry.LocalMachine.OpenSubKey(productRegistryKey, false);
                if (productKey != null)
                {
                    // A missing or empty CaddisLLDPath leaves caddisFileName empty, so isExist
                    // stays false.
                    string val = (string)productKey.GetValue("CaddisLLDPath");
                    if (!string.IsNullOrEmpty(val))
                    {
                        caddisFileName = Path.Combine(sysRootPath, val);
                    }
                    if (!string.IsNullOrEmpty(caddisFileName))
                    {
                        // The path is returned only if the file exists at the time of this check.
                        isExist = File.Exists(caddisFileName);
                    }
                    productKey.Close();
                }
            }
            catch (Exception exc)
            {
                isExist = false;
                Logger.WriteError(exc);
            }

            // The empty string covers every failure: a missing key, a missing file or an
            // exception.
            if (!isExist)
            {
                return "";
            }

            return caddisFileName;
        }

        /// <summary>
        /// 対象機のキャドリスのファイル名取得
        /// </summary>
        /// <param name="targetDeviceName">対象機器名</param>
        /// <returns></returns>
        public string GetUICaddisFilePath(string targetDeviceName)
        {
            // Uses the same three-step search as isExistCaddisFile mode 1 and returns the path it
            // settles on, which may be a .TBL file, or "" when that path does not exist.
            string caddisFileName = "";
            bool isExist = false;
            string targetDeviceVal = targetDeviceName;

            try
            {
                string deviceRegistryKey = string.Empty;
                string caddisFilePath = string.Empty;

                deviceRegistryKey = "SOFTWARE\\Selnevel\\ScanGear\\Devices";
                caddisFilePath = IJ_SUL_PROGRAMFILES_DIR;

                // ネットワークプリンタ判別（_Network文字をカットする
                targetDeviceVal = Regex.Replace(targetDeviceVal, "_network", "", RegexOptions.IgnoreCase);

                // 対象デバイスの型番を取得
                RegistryKey deviceKey = Registry.LocalMachine.OpenSubKey(deviceRegistryKey, false);
                // The "_network" removal and the ProductName-to-subkey mapping work as in
                // isExistCaddisFile.
                if (deviceKey != null)
                {
                    string subKeyVal;
                    foreach (var subKey in new List<string>(deviceKey.GetSubKeyNames()))
                    {
                        RegistryKey env = deviceKey.OpenSubKey(subKey, false);

                        if (env != null)
                        {
                            // 相手先情報に型番情報が入っている場合、情報をセットしbreak
                            subKeyVal = (string)env.GetValue("ProductName");
                            if ((!string.IsNullOrEmpty(subKeyVal)) && (subKeyVal == targetDeviceVal))
                            {
                                targetDeviceVal = subKey;
                                env.Close();
                                break;
                            }
                            else
                            {
                                env.Close();
                            }
                        }
                    }
                    deviceKey.Close();
                }

                // 対象デバイスの型番が取得できなかった場合、ファイルは存在しない
                if (string.IsNullOrEmpty(targetDeviceVal))
                {
                    // Only an empty input name reaches here.
                    return "";
                }

                string sysRootPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string programFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), caddisFilePath);

                // 対象ホットプリンタのファイルパス取得
                string productRegistryKey = deviceRegistryKey + "\\" + targetDeviceVal;
                RegistryKey productKey = Registry.LocalMachine.OpenSubKey(productRegistryKey, false);
                if (productKey != null)
                {
                    string val = (string)productKey.GetValue("CaddisUIPath");
                    // 取得した情報が有効ならキャドリスのパス情報格納
                    if (!string.IsNullOrEmpty(val))
                    {
                        // The folder of the running assembly is tried first, so a UI file shipped
                        // beside the launcher takes precedence over the one in Program Files.
                        caddisFileName = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), val);
                        // ファイルが存在しない場合、最新のUIDITファイルをセット(UICUI%03d.DLLだけでなくUICUI%02d.DLLにも対応する)
                        if (!File.Exists(caddisFileName))
                        {
                            caddisFileName = Path.Combine(programFilePath, val);
                        }
                        // ファイルが存在しない場合、最新のUICUI%03d.DLLを探す
                        if (!File.Exists(caddisFileName))
                        {
                            int currDeviceType = 0;
                            // The number after the four-character prefix is read as 3 digits, or
                            // else as 2 digits starting one character later. A val too short for
                            // these substrings throws, and the method returns "".
                            if (val.Substring(0, 4).ToUpper() == "CNUI")
                            {
                                // if文内で型指定で取得した場合、型は存在しないため入らない。
                                if (!Int32.TryParse(val.Substring(4, 3), out currDeviceType) && !Int32.TryParse(val.Substring(5, 2), out currDeviceType))
                                {
                                    currDeviceType = 0;
                                }
                            }
                            else
                            {
                                currDeviceType = 0;
                            }
                            // 機器ブロックの最小値
                            int minDeviceType = int.MaxValue;
                            // 下位から走査し、最小値が取りうる値よりも大きな場合は、DLLファイルのパス情報格納
                            foreach (var tblFilePath in new List<string>(Directory.EnumerateFiles(programFilePath, "CNUI*.TBL", SearchOption.TopDirectoryOnly)))
                            {
                                int targetMinDeviceType = 0;
                                string targetMinDeviceVal = Path.GetFileName(tblFilePath);

                                // A file name that parses neither way keeps 0 and is never chosen.
                                if (!Int32.TryParse(targetMinDeviceVal.Substring(4, 3), out targetMinDeviceType) && !Int32.TryParse(targetMinDeviceVal.Substring(5, 2), out targetMinDeviceType))
                                {
                                    targetMinDeviceType = 0;
                                }
                                // For example, with current 7 and files numbered 5, 9 and 12,
                                // number 9 is picked as the smallest above 7.
                                if ((currDeviceType < targetMinDeviceType) && (targetMinDeviceType < minDeviceType))
                                {
                                    minDeviceType = targetMinDeviceType;
                                    caddisFileName = Path.Combine(programFilePath, targetMinDeviceVal);
                                }
                            }
                        }
                    }
                    // Every candidate path is checked once more here, so a non-existent choice
                    // still yields "".
                    if (!string.IsNullOrEmpty(caddisFileName))
                    {
                        isExist = File.Exists(caddisFileName);
                    }
                    productKey.Close();
                }
            }
            catch (Exception exc)
            {
                isExist = false;
                Logger.WriteError(exc);
            }

            // Exceptions and missing files both end here with "".
            if (!isExist)
            {
                return "";
            }

            return caddisFileName;
        }

        /// <summary>
        /// Easy-Guideレジストリキーで使用するデバイス名を取得
        /// </summary>
        /// <param name="deviceName">デバイス情報/param>
        /// <returns></returns>
        public string getManualName(string deviceName)
        {
            // This removes every " Network" with a leading space, case-sensitively, unlike the
            // "_network" pattern used in the registry lookups. A null name throws here.
            string manualName = deviceName.Replace(" Network", "");

            // Names without the scanner-series marker get " Printer" appended, so "ABC Network"
            // becomes "ABC Printer". Scanner names are kept, except one that is mapped to a
            // shorter form.
            if (!manualName.Contains("CanoScan"))
            {
                manualName = manualName + " Printer";
            }
            else if (manualName.Equals("CanoScan 9000F Mark II"))
            {
                manualName = "CanoScan 9000F II";
            }

            // The result is used as the last segment of the manual registry key that GetDevices
            // checks for.
            return manualName;
        }
    }
}
