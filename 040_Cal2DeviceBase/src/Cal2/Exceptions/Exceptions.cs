using System;
using System.Text;

namespace Cal2.Exceptions
{
    public class MachineArgumentInvalidatedException : System.Exception
    {
        public MachineArgumentInvalidatedException(string message)
            : base(message)
        { }
    }

    public class MissingCommSettingException : System.Exception
    {
        public MissingCommSettingException(string message)
            : base(message)
        { }
    }

    public class TemperatureControllerSetPressureException : ApplicationException
    {
        /// <summary>
        /// 异常类型
        /// </summary>
        public TemperatureControlExceptionType ExceptionType { get; set; }

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public TemperatureControllerSetPressureException()
        {
        }

        /// <summary>
        /// 异常类型构造
        /// </summary>
        /// <param name="type"></param>
        public TemperatureControllerSetPressureException(TemperatureControlExceptionType type)
        {
            ExceptionType = type;
        }

        /// <summary>
        /// 异常类型与提示头构造
        /// </summary>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        public TemperatureControllerSetPressureException(TemperatureControlExceptionType type, string msg) : base(msg)
        {
            ExceptionType = type;
        }

        public enum TemperatureControlExceptionType
        {
            BeyondSetPointRange,
            Communication
        }
    }

    public class PressureControllerSetPressureException : System.ApplicationException
    {
        public enum ControlExceptionType
        {
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            SetDeadZeroPressure,
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            ReadSetPointRange,
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            BeyondSetPointRange,
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_COMMUNICATION")]
            Communication
        }

        public ControlExceptionType ExceptionType { get; set; }

        public PressureControllerSetPressureException()
        {
        }

        public PressureControllerSetPressureException(ControlExceptionType type) : base(GetControlExceptionTypeDescription(type))
        {
            ExceptionType = type;
        }

        public PressureControllerSetPressureException(ControlExceptionType type, string msg) : base(msg)
        {
            ExceptionType = type;
        }


        private static string GetControlExceptionTypeDescription(ControlExceptionType type)
        {
            string srtCode = Cal2.Util.EnumHelper<ControlExceptionType>.GetDescription(type);
            string srtValue = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(srtCode);
            return srtValue;
        }

    }
    public class SwitchContinuousCommunicationException : System.Exception
    {
        public SwitchContinuousCommunicationException(string message)
            : base(message)
        { }
    }

    public class UserException : System.Exception
    {
        public UserException() { }
        public UserException(string message) : base(message) { }
    }

    public class MachineException : System.Exception
    {
        public MachineException() { }
        public MachineException(string message) : base(message) { }

    }
}
