/*
 * Gives a fixed number to every kind of activity that settings code records. CModemSettings.Update
 * passes Modem_Changed and CSecuritySettings.Update passes Security_Changed to
 * CActivityTypeSettings.WriteToActivity. Every member has an explicit value, so a member's number
 * does not depend on where it sits in the list, and members can be reordered without changing any
 * value. The using directive above is not referenced by the enum itself.
 */
using BRATEZA.GlobalSettings;

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// Contains the Unique Identifier of all the Activity Types.
    /// </summary>
    #region eActivityTypesID

    public enum eActivityTypesID
    {
        /// <summary>
        /// Numbering starts at 1, so default(eActivityTypesID), which is 0, matches no member.
        /// </summary>
        Account                     = 1,
        Diagnostics                 = 2,
        Operator                    = 3,
        System                      = 4,
        History                     = 5,
        Report                      = 6,
        Import_Export               = 7,
        Acct_New                    = 8,
        Acct_Delete                 = 9,
        Acct_Open                   = 10,
        Acct_Contact                = 11,
        Acct_Change                 = 12,
        Hist_Get_Current            = 13,
        Hist_Get_All                = 14,
        Hist_Set_Pointer            = 15,
        Area_Arm                    = 16,
        Area_Disarm                 = 17,
        Set_Time                    = 18,
        Point_Bypass                = 19,
        Point_Unbypass              = 20,
        Door_Locked                 = 21,
        Door_Unlocked               = 22,
        Door_Secured                = 23,
        Relay_Set                   = 24,
        Relay_Reset                 = 25,
        Template_New                = 26,
        Operator_New                = 27,
        Operator_Delete             = 28,
        Operator_Changed            = 29,
        /// <summary>
        /// This is the value CSecuritySettings.Update logs for each dirty security record it saves.
        /// </summary>
        Security_Changed            = 30,
        Datalock_Changed            = 31,
        /// <summary>
        /// This is the value CModemSettings.Update logs for each dirty panel group modem record it
        /// saves.
        /// </summary>
        Modem_Changed               = 32,
        Report_View                 = 33,
        Report_Print                = 34,
        Import                      = 35,
        Export                      = 36,
        Login                       = 37,
        Logout                      = 38,
        Hist_Complete               = 39,
        Panel_Sync                  = 40,
        Panel_Connect               = 41,
        Panel_Disconnect            = 42,
        Panel_Call                  = 43,
        Connection_Failed           = 44,
        Panel_Connected             = 45,
        Template_Change             = 46,
        Template_Delete             = 47,
        Location_Changed            = 48,
        Door_Unsecured              = 49,
        Zone_Shunt                  = 50,
        Zone_Unshunt                = 51,
        Trip_Set                    = 52,
        Sked_Set                    = 53,
        Combos_Reset                = 54,
        S_Reports_Reset             = 55,
        A_Reports_Reset             = 56,
        Level_Enable                = 57,
        Level_Disable               = 58,
        Apop                        = 59,
        Dpop                        = 60,
        Door_Normal                 = 61,
        Door_Hold_Open              = 62,
        Bell_Silence                = 63,
        Skeds_Check                 = 64,
        Points_Clear                = 65,
        Sensor_Reset                = 66,
        Bell_Test                   = 67,
        Watch_Mode_On               = 68,
        Keypad_Message              = 69,
        Keypad_Buzz                 = 70,
        Point_Shunt                 = 71,
        Point_Unshunt               = 72,
        Panel_Reset                 = 73,
        Panel_Arm                   = 74,
        Panel_Inactivity            = 75,
        App_Start                   = 76,
        App_End                     = 77,
        Template_Open               = 78,
        Late_To_Close               = 79,
        Wwatch_Mode_Off             = 80,
        Relay_Toggle                = 81,
        Zone_Bypass                 = 82,
        Zone_Unbypass               = 83,
        Unattended                  = 84,
        U_Comm_Success              = 85,
        U_Comm_failure              = 86,
        U_Comm_aborted              = 87,
        U_Unprocessed               = 88,
        /// <summary>
        /// The U_ members carry their own values, separate from the similarly named members above;
        /// for example, U_Set_Time is 91 while Set_Time is 18. Code that tests for one of them does
        /// not match the other.
        /// </summary>
        Unattended_Start            = 89,
        Unattended_Stop             = 90,
        U_Set_Time                  = 91,
        U_Panel_Sync                = 92,
        U_Panel_Connect             = 93,
        U_Hist_Complete             = 94,
        U_Hist_Get_All              = 95,
        U_Hist_Get_Current          = 96,
        U_Hist_Set_Pointer          = 97,
        Unattended_Changed          = 98,   //Added with TRAC A829:OP148
        Window_New                  = 99,
        Window_Delete               = 100,
        Window_Change               = 101,
        EncryptionData_Changed      = 102,
        UOM_START                   = 103,
        UOM_STOP                    = 104,
        UOM_ABORT                   = 105,
        UOM_SETTINGS_NOT_CONFIGURED = 106,
        UOM_NEW_ACCOUNT_CREATE      = 107,
        UOM_MODEM_FAILURE           = 108,
        UOM_PASSCODE_FAILURE        = 109,
        UOM_COMM_SUCESS             = 110,
        UOM_COMM_FAILURE            = 111,
        UOM_MASTER_ARM              = 112,
        UOM_PERIMETER_ARM           = 113,
        UOM_NONRESETTABLE_WARNING   = 114,
        UOM_KEYPAD_WARNING          = 115,
        UOM_CLEAR_SYSTEMERROR       = 116,
        UOM_DUPLICATE_ACCOUNT       = 117,
        UOM_NO_ACTIVITY             = 118,
        //P8 UOM ACTIVITIES
        UOM_UNOCCUPIED_PROTECTION_ARM = 119,
        UOM_OCCUPIED_PROTECTION_ARM = 120,
        UOM_CUSTOM_PROTECTION_ARM   = 121,
        UOM_RECV_NOUPDATE           = 122,
        UOM_SEND_NOUPDATE           = 123,
        UOM_PORT_OPEN_FAILURE       =124,
        /// <summary>
        /// The PIUON_ and UON_ members are separate values from the UOM_ ones; for example,
        /// UON_COMM_SUCESS is 130 while UOM_COMM_SUCESS is 110.
        /// </summary>
        PIUON_START                 = 125,
        PIUON_STOP                  = 126,
        PIUON_SETTINGS_NOT_CONFIGURED = 127,
        PIUON_NEW_ACCOUNT_CREATE    = 128,
        PIUON_DUPLICATE_ACCOUNT     = 129,
        UON_COMM_SUCESS             = 130,
        UON_COMM_FAILURE            = 131,
        
        //Activity For Backup and Restore
        BACK_UP                     =132,
        RESTORE                     =133,
        
        //Activities for Firmware Upgrade
        FIRMWARE_UPDATE_ACK            =134,
        /// <summary>
        /// These run consecutively from 134 to 137. The U_FIRMWARE_UPDATE_ members near the end use
        /// 157 to 159, so a check against this group does not catch those.
        /// </summary>
        FIRMWARE_UPDATE_SUCCESS       =135,
        FIRMWARE_UPDATE_ABORTED        =136,
        FIRMWARE_UPDATE_FAILURE        =137,
	 
        /// <summary>
        /// Values jump from 137 to 141, so 138 to 140 belong to no member. Casting one of those
        /// numbers gives a value that Enum.IsDefined rejects and that ToString prints as a bare
        /// number.
        /// </summary>
        VPN_NEW                     =141,       //Create New VPN Activity
        VPN_SETTINGS_CHANGED        =142,       //VPN Setting Changed
        CELLULAR_SETTINGS_CHANGED   =143,       //Cellular Setting Changed
        VPN_SETTINGS_DELETED        =144,       //VPN Settings Deleted
        
        /// <summary>
        /// DEALER_INFO through OPERATOR_PROXY_SETTINGS_CHANGED run consecutively from 145 to 148.
        /// </summary>
        DEALER_INFO = 145,//Dealer Info has been changed Activity
        CLOUD_BASED_SETTINGS_CHANGED = 146,//Cloud Based System Settings changed
        WEB_PROXY_SETTINGS_CHANGED   = 147,//Proxy Setting changed
        OPERATOR_PROXY_SETTINGS_CHANGED = 148,//Operator based proxy setting

        /// <summary>
        /// This begins a second gap: 149 to 156 belong to no member, with numbering resuming at
        /// 157.
        /// </summary>
        U_FIRMWARE_UPDATE_SUCCESS = 157,  //Unattended User FirmWare Update Status success
        U_FIRMWARE_UPDATE_FAILURE = 158,  //Unattended User FirmWare Update Status failure
        U_FIRMWARE_UPDATE_SKIPPED = 159   //Unattended User FirmWare Update Status skipped
    }
    #endregion
}
