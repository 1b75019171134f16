/*
 * Runs the launcher as a single copy and picks which tool its main window opens. Main creates a
 * named semaphore: if the name already exists, it finds the earlier process with the same
 * executable, restores and raises that process's main window through user32 calls, and exits.
 * Otherwise it builds the App, reads the tool name from a "-f=" switch, and runs a MainWindow
 * built with that name. The semaphore is held until Run returns, and any unhandled UI-thread
 * exception is logged as critical and ends the process.
 */
using ScanUtilityLauncher.Models;
using ScanUtilityLauncher.Views;
using SM = ScanUtilityLauncher.Models;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SP = ScanUtilityLauncher.Properties;
using ScanUtilityLauncher.Loggers;
using Xml = System.Xml;

namespace ScanUtilityLauncher
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        #region Constants

        /// <summary>
        /// Window state - Restore
        /// </summary>
        private const int SW_RESTORE = 9;
        /// <summary>
        /// Startup application name
        /// </summary>
        private const string STARTUP_APPLICATION = "SULA";

        #endregion

        #region メソッド

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public App()
        {
            //未処理の例外処理
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(
                App_DispatcherUnhandledException);
        }

        /// <summary>
        /// main処理
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            //セマフォ作成
            bool result;
            // Every copy must use this exact name, because a later copy detects the first one only
            // by finding that the semaphore under this name already exists.
            string SemafoName = "ScanUtilityLauncher_MultipleLaunchPrevention";
            // result comes back false when the named semaphore already existed, meaning another
            // copy holds it. Run sits inside the using block, so this copy keeps the name until
            // its window closes.
            using (Semaphore semapho = new Semaphore(1, 1, SemafoName, out result))
            {
                // 複数起動の確認
                if (!result)
                {
                    // セマフォが取得できなかったら（既に起動されていたら）終了
                    // 起動済みのタスクを前面表示
                    Process previousProcess = getPreviousProcess();
                    // getPreviousProcess returns null when no match is found or an error was
                    // logged. This copy still exits, just without raising any window.
                    if (previousProcess != null)
                    {
                        showForegroundPreviousWindow(previousProcess);
                    }
                    // Returns before any App or window is created, so the second copy never starts
                    // a dispatcher.
                    return;
                }

                var app = new App();
                // Loads App.xaml before Run, so its resources exist when the window is shown.
                app.InitializeComponent();
                // For example, args {"-x", "-F=Scan"} pass "Scan", and no args pass "SULA".
                var win = new MainWindow(AnalysisOption(args));
                app.Run(win);
            }
        }

        /// <summary>
        /// 自プロセスを除く、自身の実行ファイルを使って起動したプロセスを返却する
        /// </summary>
        /// <returns>先に起動されていたプロセス</returns>
        private static Process getPreviousProcess()
        {
            Process ret = null;
            // Reading MainModule of another process can throw, for example when access is refused.
            // That aborts the whole loop and returns null, even if a later process in the list
            // would have matched.
            try
            {
                // 自プロセスのインスタンス
                Process thisProcess = Process.GetCurrentProcess();

                // 自プロセス名から同じプロセスを取得
                foreach (Process prevProcess in Process.GetProcessesByName(thisProcess.ProcessName))
                {
                    // 自プロセスでない & ファイルパスが一致する場合は見つかったと判断
                    if (prevProcess.Id != thisProcess.Id &&
                        string.Compare(prevProcess.MainModule.FileName, thisProcess.MainModule.FileName, true) == 0)
                    {
                        // The match needs a different Id and the same executable path, compared
                        // case-insensitively. The first such process wins.
                        ret = prevProcess;
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // エラーログ出力
                Logger.WriteError(ex);
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// 指定したプロセスの前面に表示させる
        /// </summary>
        /// <param name="previousProcess"></param>
        private static void showForegroundPreviousWindow(Process previousProcess)
        {
            try
            {
                // メインウィンドウのハンドルを取得
                IntPtr hWnd = previousProcess.MainWindowHandle;

                // 最小化されている場合は元に戻す
                if (NativeMethods.IsIconic(hWnd) || NativeMethods.IsZoomed(hWnd))
                {
                    // Runs for both minimized and maximized windows, so a maximized earlier copy
                    // comes back at its normal size. ShowWindowAsync posts the request without
                    // waiting for it.
                    NativeMethods.ShowWindowAsync(hWnd, SW_RESTORE);
                }
                // ハンドルを持つウィンドウを前面に表示する
                NativeMethods.SetForegroundWindow(hWnd);
            }
            catch (System.Exception ex)
            {
                // エラーログ出力
                Logger.WriteError(ex);
            }
        }

        /// <summary>
        /// [ハンドルされていない例外]の処理
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント</param>
        private static void App_DispatcherUnhandledException
            (object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // クリティカルログ出力
            Logger.WriteCritical(e);

            // Marks the exception handled so WPF does not rethrow it before Environment.Exit ends
            // the process. The exit code is 0, the same as a normal exit.
            e.Handled = true;
            // 強制終了
            Environment.Exit(0);
        }

        /// <summary>
        /// Returns the text after the first argument that starts with "-f=", ignoring case, or
        /// "SULA" when there is no such argument. A bare "-f=" yields an empty string.
        /// </summary>
        private static string AnalysisOption(string[] args)
        {
            string AppName = STARTUP_APPLICATION;
            string AppSpecified = "-f=";

            if ((args != null) && (0 < args.Length))
            {
                foreach (string arg in args)
                {
                    // The prefix test uses the current culture's case rules.
                    if (arg.StartsWith(AppSpecified, StringComparison.CurrentCultureIgnoreCase))
                    {
                        AppName = arg.Substring(AppSpecified.Length);
                        // Only the first switch counts: "-f=A -f=B" gives "A".
                        break;
                    }
                }
            }

            return AppName;
        }

        #endregion

        /// <summary>
        /// Native methods class
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// 指定ウィンドウを最前面に表示 
            /// ※WPFにはWindow.Topmost でできないことはないが、プロセスが異なるので、
            /// 違うプロセスから起動した場合など、これがないと表示できない
            /// </summary>
            /// <param name="hWnd">指定のウィンドウハンドル</param>
            /// <returns>実行結果(実行成功：true / 失敗：false)</returns>
            [DllImport("user32.dll")]
            internal static extern bool SetForegroundWindow(IntPtr hWnd);

            /// <summary>
            /// 指定されたウィンドウをどのように表示するか制御する
            /// </summary>
            /// <param name="hWnd">指定のウィンドウハンドル</param>
            /// <param name="nCmdShow">指定したウィンドウに実行する指示</param>
            /// <returns>実行結果(実行成功：true / 失敗：false)</returns>
            [DllImport("user32.dll")]
            internal static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

            /// <summary>
            /// 指定したウィンドウが最小化(アイコン化)されているか調べる
            /// </summary>
            /// <param name="hWnd">ウィンドウハンドル</param>
            /// <returns>最小化時はtrue</returns>
            [DllImport("user32.dll")]
            internal static extern bool IsIconic(IntPtr hWnd);

            /// <summary>
            /// 指定したウィンドウが最大化されているかを調べる関数
            /// </summary>
            /// <param name="hWnd">ウィンドウのハンドル</param>
            /// <returns>最大化時はTrue</returns>
            [DllImport("user32.dll")]
            internal static extern bool IsZoomed(IntPtr hWnd);
        };    //NativeMethods
    }     //class
}

namespace ScanUtilityLauncher.Properties
{
    /// <summary>
    /// 設定
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        /// <summary>
        /// 設定情報
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// デフォルトインスタンスを取得します。
        /// </summary>
        public static Settings Default
        {
            get
            {
                // defaultInstance is built once in the static initializer and wrapped by
                // ApplicationSettingsBase.Synchronized, so every caller shares that one wrapped
                // instance.
                return defaultInstance;
            }
        }
    }
}
