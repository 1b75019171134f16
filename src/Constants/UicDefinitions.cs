namespace ScanUtilityLauncher.Constants
{
    /// <summary>
    /// 定数定義クラス
    /// </summary>
    public static class UicDefinitions
    {
        /// <summary>
        /// アビリティひも付け用（有効）(uicTypes.h SU_VISIBLE_ENABLE)
        /// </summary>
        public const int SU_VISIBLE_ENABLE = 4000;

        /// <summary>
        /// アビリティひも付け用（無効）(uicTypes.h SU_VISIBLE_DISABLE)
        /// </summary>
        public const int SU_VISIBLE_DISABLE = 4001;

        /// <summary>
        /// デバイス接続情報取得用 UICID
        /// </summary>
        public const int SU_UIID_VAL_DEVICE_TYPE = 5 * 0x10000 + 0x40;

        /// <summary>
        /// デバイス接続情報取得用 UICID(SOHO対応)
        /// </summary>
        public const int SU_UIID_VAL_IS_SOHO = 5 * 0x10000 + 0x22;

        /// <summary>
        /// デバイス接続情報取得用 UICID
        /// </summary>
        public const int SU_UIID_VAL_IS_LFP = 1 * 0x10000 + 0x1A;

        /// <summary>
        /// デバイス接続情報取得用 Manual UICID
        /// </summary>
        public const int SU_UIID_VAL_WEBMANUAL = 1 * 0x10000 + 0x18;
        /// <summary>
        /// デバイス接続情報取得用 Manual type UICID
        /// </summary>
        public const int SU_UIID_STR_WEBMANUAL_TYP = 2 * 0x10000 + 0x14;

        /// <summary>
        /// デバイス接続情報取得用 Device type UICID(for LLD)
        /// </summary>
        public const int SU_UIID_VAL_LLD_YEAR = 1 * 0x10000 + 0x17;

        /// <summary>
        /// デバイス接続情報取得用 Manual Dev UICID
        /// </summary>
        public const int SU_UIID_STR_WEBMANUAL_DEV = 2 * 0x10000 + 0x13;

        /// <summary>
        /// Webヘルプ対応(定数定義済み(SU_CONTENTS_ID = 5050)
        /// </summary>
        public const int SU_WEBMANUAL_SUPPORT = 0x13BA;

        /// <summary>
        /// Webヘルプ対応外(definitions.h SU_WEBMANUAL_NOT_SUPPORT = 5051)
        /// </summary>
        public const int SU_WEBMANUAL_NOT_SUPPORT = 0x13BB;

        /// <summary>
        /// アビリティひも付け用（取説インストールされてる）(UICIDに対するObjectivePageの操作 SU_MANUAL_INSTALLED = 4730)
        /// </summary>
        public const int SU_MANUAL_INSTALLED = 0x127A;

        /// <summary>
        /// アビリティひも付け用（取説インストールされてない）(UICIDに対するObjectivePageの操作 SU_MANUAL_NOT_INSTALLED = 4731)
        /// </summary>
        public const int SU_MANUAL_NOT_INSTALLED = 0x127B;

        /// <summary>
        /// デバイス接続情報取得用 Fax対応機のみUICID
        /// </summary>
        public const int SU_DEVICE_TYPE_MFP = 0x120C;

        /// <summary>
        /// デバイス接続情報取得用 Fax対応機以外のみUICID
        /// </summary>
        public const int SU_DEVICE_TYPE_SFS = 0x120D;

        /// <summary>
        /// ICの値を取得する時に使用する UICID
        /// </summary>
        public const int SU_SOHO_NOT_SUPPORT = 0x13EC;

        /// <summary>
        /// ICの値を取得する時に使用する UICID
        /// </summary>
        public const int SU_SOHO_ONESIDE = 0x13ED;

        /// <summary>
        /// ICの値を取得する時に使用する UICID
        /// </summary>
        public const int SU_SOHO_SWITCH_BACK = 0x13EE;

        /// <summary>
        /// ICの値を取得する時に使用する UICID
        /// </summary>
        public const int SU_SOHO_SAME_TIME_DUPLEX = 0x13EF;

        /// <summary>
        /// LFP非対応
        /// </summary>
        public const int SU_LFP_NOT_SUPPORT = 0x157C;

        /// <summary>
        /// LFPタイプ0
        /// </summary>
        public const int SU_LFP_TYPE0 = 0x157D;

        /// <summary>
        /// LFPタイプ1
        /// </summary>
        public const int SU_LFP_TYPE1 = 0x157E;

        /// <summary>
        /// LFPの大きさMAX最大値
        /// </summary>
        public const int SU_LFP_MAX = 3;
    }
}
