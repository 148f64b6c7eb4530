/*
 * Declares the value types that describe one log entry: its importance level, its outcome type, a
 * title code and its text. LogItemStruct carries one value of each enum alongside an index, a
 * preformatted time string and the message content. LogTittleType gives every title an explicit
 * hexadecimal value, grouped by range, and its declaration order does not follow numeric order.
 */
using System;

namespace EvveLin
{
    /// <summary>
    /// No values are assigned, so System is 0 and is what a default LogItemStruct holds.
    /// </summary>
    public enum LogImportanceType
    {
        System,
        Operation,
        Detail
    }

    /// <summary>
    /// As a struct it is copied on assignment; a default instance has Index 0, Importance System,
    /// Type Info, Tittle DISCONNECTED and null strings.
    /// </summary>
    public struct LogItemStruct
    {
        public int Index;
        public LogImportanceType Importance;
        public LogTypeType Type;
        public LogTittleType Tittle;
        /// <summary>
        /// The time is kept as already formatted text, so entries cannot be ordered by time without
        /// parsing it back.
        /// </summary>
        public string TimeStr;
        public string Content;
    }

    /// <summary>
    /// Info is 0 and so is the type of a default LogItemStruct.
    /// </summary>
    public enum LogTypeType
    {
        Info,
        Notic,
        Success,
        Failure
    }

    /// <summary>
    /// Because values are explicit, casting a stored number to this enum yields a named member only
    /// for listed codes; any other number still converts but prints as a plain number.
    /// </summary>
    public enum LogTittleType
    {
        DISCONNECTED                    = 0X00,
        UNDER_INIT                      = 0X01,
        STAND_BY                        = 0X02,
        UNDER_EXPOSURE                  = 0X03,
        UNDER_TRANSFER                  = 0X04,
        CMD_TEST_FAIL                   = 0X05,
        RECOVER_SENT                    = 0X06,
        RECOVER_FAIL                    = 0X07,

        DEVICE_CNT                      = 0X08,
        OPEN_DEVICE                     = 0X09,
        CLASS_CONSTRUCTED               = 0X10,
        CLASS_DISPOSE                   = 0X11,
        OPEN_DEVICE_SUCCESS             = 0X12,
        SET_WORKINGMODE_SUCCESS         = 0X13,
        SET_BINNINGSTATE_SUCCESS        = 0X14,
        SET_TRIGGERSOURCETYPE_SUCCESS   = 0X15,
        SET_EXPOSUREBASICSETTING_SUCCESS = 0X16,
        SET_USERGAIN_SUCCESS            = 0X18,
        SET_EXPOSUREINTENSITY_SUCCESS   = 0X19,
        SET_OTHER_SETTING_SUCCESS       = 0X20,
        LOG_LEVEL_SET                   = 0X21,

        XFER_TH_ABORT                   = 0X30,
        XFER_TH_INIT_FAIL               = 0X31,
        XFER_TH_WAIT_XFER_TIMEOUT       = 0X32,
        XFER_TH_FINISH_XFER_FAIL        = 0X33,

        CORE_CMD_FAIL                   = 0X40,

        GET_INSTANCE_ID_FAIL            = 0X50,
        DEVICE_OCCUPIED                 = 0X51,
        GET_INIT_STATE_FAIL             = 0X52,

        TRIGGER_SEND_SUCCESS            = 0X60,
        TRIGGER_SEND_COM_FAIL           = 0X61,
        TRIGGER_CHECK_COM_FAIL          = 0X62,
        TRIGGER_CHECK_DIFFER            = 0X63,

        SNAP_ENTER                      = 0X70,
        SNAP_FAIL                       = 0X71,
        SNAP_OK                         = 0X72,

        C_HD_RESET_ENA                  = 0X130,
        C_HD_RESET_DIS                  = 0X131,
        C_HD_RESET_SUCCESS              = 0X132,
        C_HD_RESET_FAIL                 = 0X133,

        CHK_STATE_XFER_FAIL             = 0X140,
        CHK_STATE_XPOSE_FAIL            = 0X141,
        CHK_STATE_INIT_ERR_FAIL         = 0X142,

        //Headpack
        CHK_HEADPACK_TEMPERATURE_FAIL   = 0X160,
        CHK_HEADPACK_INIT_STATES_FAIL = 0X161,
        CHK_HEADPACK_SETTING_VALIDATION_FAIL = 0X162,

        //callback
        DATA_CALLBACK_ENTER             = 0X2000,
        DATA_CALLBACK_EXIT              = 0X2001,

        RECIEVE_ZLP                     = 0X1000,
        RECIEVE_NZLP                    = 0X1001,
        RECIEVE_PACK_UNDER_INIT         = 0X1010,
        RECIEVE_PACK_STANDBY            = 0X1011,
        RECIEVE_PACK_SNAP_START         = 0X1012,
        RECIEVE_PACK_UNDER_SNAP         = 0X1013,
        RECIEVE_PACK_TRANSFER_START     = 0X1014,
        RECIEVE_PACK_DATA_HEAD          = 0X1015,
        RECIEVE_PACK_ACK_REQ            = 0X1016,
        RECIEVE_DATA                    = 0X101A,
        COMMIT_DATA                     = 0X101B,
        DATA_TOO_BIG                    = 0X101C,
        READ_OFFLINE_DATA               = 0X101D,
        READ_OFFLINE_DATA_FAIL          = 0X101E,
        RECIEVE_INVALID_HEAD            = 0X101F,
        ACK_SENT                        = 0X1020,
        NAK_SENT                        = 0X1021,
        RECIEVE_FRAME_FAIL              = 0X1022,

        /// <summary>
        /// Declared at the end but numerically right after the 0X140 to 0X142 group.
        /// </summary>
        GET_HARD_TIMES                  = 0X143,

        USER_LOG                        = 0xFF00
    }
}
