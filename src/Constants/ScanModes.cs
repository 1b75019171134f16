namespace ScanUtilityLauncher.Constants
{
    /// <summary>
    /// スキャンモードの定数クラス
    /// </summary>
    public static class ScanModes
    {
        /// <summary>
        /// 自動スキャンモード
        /// </summary>
        public const string Auto = "Auto";

        /// <summary>
        /// ドキュメントスキャンモード
        /// </summary>
        public const string Document = "Document";

        /// <summary>
        /// 両面スキャンモード
        /// </summary>
        public const string Documentduplex = "Documentduplex";

        /// <summary>
        /// 写真スキャンモード
        /// </summary>
        public const string Photo = "Photo";

        /// <summary>
        /// カスタムスキャンモード
        /// </summary>
        public const string Custom = "Custom";

        /// <summary>
        /// スキャンして送信モード
        /// </summary>
        public const string Mail = "Mail";

        /// <summary>
        /// スキャンしてドキュメント化モード
        /// </summary>
        public const string Ocr = "Ocr";

        /// <summary>
        /// 画像結合モード
        /// </summary>
        public const string Stitch = "Stitch";

        /// <summary>
        /// Scan Gearモード
        /// </summary>
        public const string ScanGear = "ScanGear";

        /// <summary>
        /// PDFEditorモード
        /// </summary>
        public const string PDFEditor = "PDFEditor";
    }
}
