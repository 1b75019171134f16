namespace ScanUtilityLauncher.Constants
{
    /// <summary>
    /// 文字列リソースのID定義クラス
    /// </summary>
    public static class ResourceIds
    {
        /// <summary>
        /// ヘルプURL(-webhelpオプションで設定)
        /// </summary>
        public const string helpURL = "helpURL";

        #region 設定画面ラベル
        /// <summary>
        /// 設定画面のタイトル
        /// </summary>
        public const string SUL_STRINGID_SETTING_TITLE = "SUL_STRINGID_SETTING_TITLE";
        /// <summary>
        /// スキャン設定ラベルの文言
        /// </summary>
        public const string SUL_STRINGID_SCAN_SETTING = "SUL_STRINGID_SCAN_SETTING";
        /// <summary>
        /// デバイス名ラベルの文言
        /// </summary>
        public const string SUL_STRINGID_DEVICE_NAME = "SUL_STRINGID_DEVICE_NAME";
        /// <summary>
        /// 今すぐスキャンラベルの文言
        /// </summary>
        public const string SUL_STRINGID_SCANNOW_TITLE = "SUL_STRINGID_SCANNOW_TITLE";
        /// <summary>
        /// ドキュメント種プルダウンの文言
        /// </summary>
        public const string SUL_STRINGID_DOCUMENTTYPE_TITLE = "SUL_STRINGID_DOCUMENTTYPE_TITLE";
        /// <summary>
        /// 自動スキャンモードの表示文言
        /// </summary>
        public const string SUL_STRINGID_AUTO = "SUL_STRINGID_AUTO";
        /// <summary>
        /// 自動スキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_AUTO = "SUL_CTRLID_FUNCBUTTON_AUTO";
        /// <summary>
        /// 写真モードの表示文言
        /// </summary>
        public const string SUL_STRINGID_PHOTO = "SUL_STRINGID_PHOTO";
        /// <summary>
        /// 写真スキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_PHOTO = "SUL_CTRLID_FUNCBUTTON_PHOTO";
        /// <summary>
        /// ドキュメントモードの表示文言
        /// </summary>
        public const string SUL_STRINGID_DOCUMENT = "SUL_STRINGID_DOCUMENT";
        /// <summary>
        /// ドキュメントスキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_DOCUMENT = "SUL_CTRLID_FUNCBUTTON_DOCUMENT";
        /// <summary>
        /// 両面スキャンモードの表示文言
        /// </summary>
        public const string SUL_STRINGID_DOCUMENTDUPLEX = "SUL_STRINGID_DOCUMENTDUPLEX";
        /// <summary>
        /// 両面スキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_DOCUMENTDUPLEX = "SUL_CTRLID_FUNCBUTTON_DOCUMENTDUPLEX";
        /// <summary>
        /// カスタム設定モードの表示文言
        /// </summary>
        public const string SUL_STRINGID_CUSTOM = "SUL_STRINGID_CUSTOM";
        /// <summary>
        /// カスタム設定スキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_CUSTOM = "SUL_CTRLID_FUNCBUTTON_CUSTOM";
        /// <summary>
        /// メールモードの表示文言
        /// </summary>
        public const string SUL_STRINGID_FUNC_MAIL = "SUL_STRINGID_FUNC_MAIL";
        /// <summary>
        /// メールスキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_MAIL = "SUL_CTRLID_FUNCBUTTON_MAIL";
        /// <summary>
        /// OCRモードの表示文言
        /// </summary>
        public const string SUL_STRINGID_FUNC_OCR = "SUL_STRINGID_FUNC_OCR";
        /// <summary>
        /// OCRスキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_OCR = "SUL_CTRLID_FUNCBUTTON_OCR";
        /// <summary>
        /// 画像結合モードの表示文言
        /// </summary>
        public const string SUL_STRINGID_IMAGEMERGE = "SUL_STRINGID_IMAGEMERGE";
        /// <summary>
        /// 画像結合スキャンボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_IMAGEMERGE = "SUL_CTRLID_FUNCBUTTON_IMAGEMERGE";
        /// <summary>
        /// Scan Gearモードの表示文言
        /// </summary>
        public const string SUL_STRINGID_SCANGEAR = "SUL_STRINGID_SCANGEAR";
        /// <summary>
        /// Scan Gear起動ボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_SCANGEAR = "SUL_CTRLID_FUNCBUTTON_SCANGEAR";
        /// <summary>
        /// Edit PDFの表示文言
        /// </summary>
        public const string SUL_STRINGID_EDIT_PDF = "SUL_STRINGID_EDIT_PDF";
        /// <summary>
        /// Edit PDF起動ボタンのコントロールID
        /// </summary>
        public const string SUL_CTRLID_FUNCBUTTON_EDIT_PDF = "SUL_CTRLID_FUNCBUTTON_EDIT_PDF";
        /// <summary>
        /// 目的ラベルの文言
        /// </summary>
        public const string SUL_STRINGID_OBJECTIVE_TITLE = "SUL_STRINGID_OBJECTIVE_TITLE";
        /// <summary>
        /// 機能ラベルの文言
        /// </summary>
        public const string SUL_STRINGID_FUNCTIONS_TITLE = "SUL_STRINGID_FUNCTIONS_TITLE";
        /// <summary>
        /// エラーメッセージ56の本文文言
        /// </summary>
        public const string IDS_STRINGID_ERROR_CONTENTS56 = "IDS_STRINGID_ERROR_CONTENTS56";
        /// <summary>
        /// OKボタンの文言
        /// </summary>
        public const string SUL_STRINGID_OK = "SUL_STRINGID_OK";
        /// <summary>
        /// キャンセルボタンの文言
        /// </summary>
        public const string SUL_STRINGID_CANCEL = "SUL_STRINGID_CANCEL";

        /// <summary>
        /// スキャンユーティリティのタイトル
        /// </summary>
        public const string SUL_STRINGID_SCANUTILITY_TITLE = "SUL_STRINGID_SCANUTILITY_TITLE";

        /// <summary>
        /// IJscanUtilityのタイトル
        /// </summary>
        public const string SUL_STRINGID_IJSCANUTILITY_TITLE = "SUL_STRINGID_IJSCANUTILITY_TITLE";

        /// <summary>
        /// エラーメッセージ38の本文文言
        /// </summary>
        public const string IDS_STRINGID_ERROR_CONTENTS38 = "IDS_STRINGID_ERROR_CONTENTS38";
        /// <summary>
        /// エラーメッセージ03の本文文言
        /// </summary>
        public const string IDS_STRINGID_ERROR_CONTENTS03 = "IDS_STRINGID_ERROR_CONTENTS03";
        /// <summary>
        /// エラーメッセージ04の本文文言
        /// </summary>
        public const string IDS_STRINGID_ERROR_CONTENTS04 = "IDS_STRINGID_ERROR_CONTENTS04";
        /// <summary>
        /// エラーメッセージ02の本文文言
        /// </summary>
        public const string IDS_STRINGID_ERROR_CONTENTS02 = "IDS_STRINGID_ERROR_CONTENTS02";
        /// <summary>
        /// Webヘルプボタンのコントロールid
        /// </summary>
        public const string SUL_CTRLID_BUTTON_WEBHELP = "SUL_CTRLID_BUTTON_WEBHELP";

        /// <summary>
        /// Aboutボタンのキャプション
        /// </summary>
        public const string IDS_ABOUTBOX = "IDS_ABOUTBOX";
        /// <summary>
        /// Aboutボタンの表示
        /// </summary>
        public const string IDS_STRINGID_ABOUT = "IDS_STRINGID_ABOUT";
        #endregion

        #region loginitdialog
        /// <summary>
        /// 言語選択プルダウンの表示のための言語リソースキーの接頭語
        /// </summary>
        public const string SUL_STRINGID_LANGUAGE_NAME = "SUL_STRINGID_LANGUAGE_NAME";

        /// <summary>
        /// エラーメッセージ01の本文文言
        /// </summary>
        public const string IDS_STRINGID_ERROR_CONTENTS01 = "IDS_STRINGID_ERROR_CONTENTS01";

        /// <summary>
        /// IJSLANGに対応する言語リソースキーの取得のための文字列書式
        /// </summary>
        public const string SUL_STRINGID_IJSLANG = "SUL_STRINGID_IJSLANG";
        /// <summary>
        /// ネイティブ言語の表示のための言語リソースキー
        /// </summary>
        public const string SUL_STRINGID_NATIVELANG = "SUL_STRINGID_NATIVELANG_{0}";
        /// <summary>
        /// 言語選択プルダウンの表示のための言語リソースキーの接尾語
        /// </summary>
        public const string SUL_DROPDOWN_ITEMID_LANG = "SUL_DROPDOWN_ITEMID_LANG_{0}";
        #endregion
    }
}
