/*
 * Holds user-facing message strings as public static fields, each filled by calling
 * CommonMessageManager.GetMessage with a key identical to the field's own name. The calls run
 * once, during type initialization on first use of CommonMessage, so the text is fixed from then
 * on unless code assigns a field directly, which is possible because none of the fields is
 * readonly.
 */
namespace Telveria.FW.Common
{
    public class CommonMessage
    {
        /// <summary>
        /// To add a message, declare another field here and pass its key to GetMessage; static
        /// initializers run top to bottom at type initialization.
        /// </summary>
        public static string MESSAGE_I_ENTER_ITEM_BEFORE_PROCEEDING = CommonMessageManager.GetMessage("MESSAGE_I_ENTER_ITEM_BEFORE_PROCEEDING");
        public static string MESSAGE_I_EDIT_NO_SELECTED = CommonMessageManager.GetMessage("MESSAGE_I_EDIT_NO_SELECTED");
        public static string MESSAGE_I_DELETE_NO_SELECTED = CommonMessageManager.GetMessage("MESSAGE_I_DELETE_NO_SELECTED");
        public static string MESSAGE_I_SAVE_NO_SELECTED = CommonMessageManager.GetMessage("MESSAGE_I_SAVE_NO_SELECTED");
        public static string MESSAGE_I_LOAD_DATA_CHECK_THE_ITEM = CommonMessageManager.GetMessage("MESSAGE_I_LOAD_DATA_CHECK_THE_ITEM");
        public static string MESSAGE_Q_DELETE_ITEM = CommonMessageManager.GetMessage("MESSAGE_Q_DELETE_ITEM");
        public static string MESSAGE_Q_UPLOAD_ITEM = CommonMessageManager.GetMessage("MESSAGE_Q_UPLOAD_ITEM");
        public static string MESSAGE_Q_DOWNLOAD_ITEM = CommonMessageManager.GetMessage("MESSAGE_Q_DOWNLOAD_ITEM");
        public static string MESSAGE_I_ADD_TASK_TO_INSTRUMENT = CommonMessageManager.GetMessage("MESSAGE_I_ADD_TASK_TO_INSTRUMENT");
        public static string MESSAGE_I_EDIT_TASK_ON_INSTRUMENT = CommonMessageManager.GetMessage("MESSAGE_I_EDIT_TASK_ON_INSTRUMENT");
        public static string MESSAGE_I_DELETE_TASK_FROM_INSTRUMENT = CommonMessageManager.GetMessage("MESSAGE_I_DELETE_TASK_FROM_INSTRUMENT");
        public static string MESSAGE_E_FILES_MISSING = CommonMessageManager.GetMessage("MESSAGE_E_FILES_MISSING");
        public static string MESSAGE_E_INITIAL_DATA_IS_NULL = CommonMessageManager.GetMessage("MESSAGE_E_INITIAL_DATA_IS_NULL");
        public static string MESSAGE_P_INDICATOR_ERROR = CommonMessageManager.GetMessage("MESSAGE_P_INDICATOR_ERROR");
        public static string MESSAGE_P_HYSTERESIS_ERROR = CommonMessageManager.GetMessage("MESSAGE_P_HYSTERESIS_ERROR");
        public static string MESSAGE_P_TAPPING = CommonMessageManager.GetMessage("MESSAGE_P_TAPPING");
        public static string MESSAGE_P_TOLERANCE = CommonMessageManager.GetMessage("MESSAGE_P_TOLERANCE");
        public static string MESSAGE_P_MAX = CommonMessageManager.GetMessage("MESSAGE_P_MAX");
        public static string MESSAGE_P_SETPOINT_ERROR = CommonMessageManager.GetMessage("MESSAGE_P_SETPOINT_ERROR");
        public static string MESSAGE_P_CYCLE_ERROR = CommonMessageManager.GetMessage("MESSAGE_P_CYCLE_ERROR");
        public static string MESSAGE_P_DEADBAND = CommonMessageManager.GetMessage("MESSAGE_P_DEADBAND");
        /// <summary>
        /// An exception thrown by GetMessage during these initializers would surface as a
        /// TypeInitializationException on every later access to CommonMessage.
        /// </summary>
        public static string MESSAGE_P_DEADBAND_ERROR = CommonMessageManager.GetMessage("MESSAGE_P_DEADBAND_ERROR");
    }
}
