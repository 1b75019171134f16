using System.Collections.Generic;

namespace ScanUtilityLauncher.Models
{
    /// <summary>
    /// デバイス情報管理のデータクラス
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>デバイス名</summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// デバイスタイプ
        /// </summary>
        public int DeviceType { get; set; }
        /// <summary>
        /// SOHO
        /// </summary>
        public int Soho { get; set; }
        /// <summary>
        /// LFP
        /// </summary>
        public int Lfp { get; set; }
        /// <summary>
        /// 廃版年次(LLD)
        /// </summary>
        public int LLDYear { get; set; }
        /// <summary>
        /// 付属CAddisLite対応有無(UIDeviceCAddis.csv)
        /// </summary>
        public string UICaddisFilePath { get; set; }
        /// <summary>
        /// 付属CAddisLite対応有無(LLDeviceCAddis.csv)
        /// </summary>
        public string LLDCaddisFilePath { get; set; }
        /// <summary>
        /// マニュアル
        /// </summary>
        public int WebManual { get; set; }
        /// <summary>
        /// ローカルマニュアル
        /// </summary>
        public int ManualInstall { get; set; }
        /// <summary>
        /// パス(マニュアル)
        /// </summary>
        public string WebManualDev { get; set; }
        /// <summary>
        /// パス(ローカルマニュアル)
        /// </summary>
        public string WebManualTyp { get; set; }
        /// <summary>
        /// ボタン情報
        /// </summary>
        public Dictionary<int, bool> ButtonInfo { get; set; } = new Dictionary<int, bool>();
    }
}
