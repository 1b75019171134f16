using ScanUtilityLauncher.Constants;

namespace ScanUtilityLauncher.Models
{
    /// <summary>
    /// Keys that GetDevices passes to UIC.dll.
    /// </summary>
    public enum UIC_UcmKey
    {
        /// <summary>Device type.</summary>
        SUL_UICONTROL_DEVCTRL_GETVALUE_DEVICETYPE = UicDefinitions.SU_UIID_VAL_DEVICE_TYPE,
        /// <summary>SOHO support.</summary>
        SUL_UICONTROL_DEVCTRL_GETVALUE_SOHO = UicDefinitions.SU_UIID_VAL_IS_SOHO,
        /// <summary>LFP support.</summary>
        SUL_UICONTROL_DEVCTRL_GETVALUE_LFP = UicDefinitions.SU_UIID_VAL_IS_LFP,
        /// <summary>Discontinued year of the LLD.</summary>
        SUL_UICONTROL_DEVCTRL_GETVALUE_LLD_YEAR = UicDefinitions.SU_UIID_VAL_LLD_YEAR,
        /// <summary>Web manual support.</summary>
        SUL_UICONTROL_DEVCTRL_GETVALUE_WEBMANUAL = UicDefinitions.SU_UIID_VAL_WEBMANUAL,
        /// <summary>Web manual device code.</summary>
        SUL_UICONTROL_DEVCTRL_GETSTRING_WEBMANUAL_DEV = UicDefinitions.SU_UIID_STR_WEBMANUAL_DEV,
        /// <summary>Web manual type code.</summary>
        SUL_UICONTROL_DEVCTRL_GETSTRING_WEBMANUAL_TYP = UicDefinitions.SU_UIID_STR_WEBMANUAL_TYP,
        /// <summary>Visibility value of a hidden function button.</summary>
        SUL_UICONTROL_BUTTON_NON_VISIBLE = UicDefinitions.SU_VISIBLE_DISABLE,
    }
}
