/*
 * Declares the exception types that device code throws, most of them carrying only a message. The
 * two controller exceptions also carry a failure category from a nested enum, so a handler can
 * branch on ExceptionType instead of parsing text. For the pressure controller, many alternative
 * names map onto four base categories. Its constructor that takes only a category builds the
 * message by resolving the category's Description key through LanguageHelper.
 */
using System;
using System.Text;

namespace Cal2.Exceptions
{
    /// <summary>
    /// Like the other message-only types here, it derives directly from System.Exception and adds
    /// no fields, so handlers can tell these types apart only by type.
    /// </summary>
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

    /// <summary>
    /// Derives from ApplicationException, unlike the message-only types above, so a catch of
    /// ApplicationException also receives it. The parameterless and type-only constructors leave
    /// the base class default message; only the two-argument form sets the text.
    /// </summary>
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

        /// <summary>
        /// Values are implicit and start at 0 with BeyondSetPointRange, so an exception built
        /// without a type reports BeyondSetPointRange. Inserting a member anywhere but the end
        /// renumbers the members after it.
        /// </summary>
        public enum TemperatureControlExceptionType
        {
            BeyondSetPointRange,
            Communication,
            /// <summary>The controller refused the target temperature.</summary>
            SetTemperature,
            /// <summary>The controller refused the target temperature or rate.</summary>
            ControllerError,
            /// <summary>The controller could not be driven to the temperature.</summary>
            ControlTemperatureError,
            /// <summary>A refused target that stops the control loop until the operator decides.</summary>
            FatalError,
            /// <summary>The controller did not reach the target in time.</summary>
            TimeOutException
        }
    }

    /// <summary>
    /// Also an ApplicationException. Its category can be turned into localized message text, and
    /// the nested enum gives many alias names for the same four categories.
    /// </summary>
    public class PressureControllerSetPressureException : System.ApplicationException
    {
        /// <summary>
        /// Only SetDeadZeroPressure (0), ReadSetPointRange (1), BeyondSetPointRange (2) and
        /// Communication (3) are distinct codes, followed by SetPointFlowOut (4) and OtherError
        /// (5); every other member is an alias with its base's value. An alias and its base cannot
        /// be told apart at run time. For example, ExceptionType == OverRange is true for an
        /// exception built with BeyondSetPointRange, and ToString may print any of the names
        /// sharing that value. Each alias repeats its base's Description key, so whichever name a
        /// lookup resolves to gives the same localized text.
        /// </summary>
        public enum ControlExceptionType
        {
            /// <summary>
            /// The Description value is a localization key, not display text;
            /// GetControlExceptionTypeDescription passes it to LanguageHelper.
            /// </summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            SetDeadZeroPressure,
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            ReadSetPointRange,
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            BeyondSetPointRange,
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_COMMUNICATION")]
            Communication,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            TargetPressureOutofControllerRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            OverRanage = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            OutOfSetPointRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            OutOfLimitRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            OverRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            PressureRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            PressureValueIsOutOfRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            ExceedMaxRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            SetPointOutOfRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            SetPointNotInInputRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            SetPointNotInSetPointRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            OutOfRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            NotInSetRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            DeviceWissensRange = BeyondSetPointRange,
            /// <summary>Same as <see cref="BeyondSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_BEYONDSETPOINTRANGE")]
            NotOnWorkingPoint = BeyondSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            GetControllerRangeFailure = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            CannotGetValidRange = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            SetPointRangeIsNotFound = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            CantGetMaxRange = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            PRESSURECONTROLLER_GET_RANGE_FAILED = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            SetPointRangeCouldNotAquire = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            SetPointRangeIsNull = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            GetRangeFail = ReadSetPointRange,
            /// <summary>Same as <see cref="ReadSetPointRange"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_READSETPOINTRANGE")]
            UnknowSetPointRange = ReadSetPointRange,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            InvaildPressure = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            OutOfInvalidRange = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            InvalidRange = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            DeviceForbiddenValue = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            WithInProhibition = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            PressureValueInInvalidRange = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            PointInvalidRange = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            PRESSURECONTROLLER_INVALID_RANGE = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            SetPointInForbiddenRange = SetDeadZeroPressure,
            /// <summary>Same as <see cref="SetDeadZeroPressure"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_SETDEADZEROPRESSURE")]
            InvalidPoint = SetDeadZeroPressure,
            /// <summary>Same as <see cref="Communication"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_COMMUNICATION")]
            DeviceException = Communication,
            /// <summary>Same as <see cref="Communication"/>.</summary>
            [System.ComponentModel.Description("LANG_MODULE_TESTPROGRAME_CONTROLEXCEPTIONTYPE_COMMUNICATION")]
            PRESSURECONTROLLER_SET_FAILED = Communication,
            /// <summary>A failure the test-program base (198) names; the next free value.</summary>
            SetPointFlowOut = 4,
            /// <summary>A failure the test-program base (198) names; the next free value.</summary>
            OtherError = 5,
        }

        /// <summary>
        /// Defaults to SetDeadZeroPressure when the parameterless constructor is used, since that
        /// member is the enum's zero value.
        /// </summary>
        public ControlExceptionType ExceptionType { get; set; }

        public PressureControllerSetPressureException()
        {
        }

        /// <summary>
        /// The message is built before the body runs, from the category's Description key
        /// translated by LanguageHelper. For example, BeyondSetPointRange and all its aliases
        /// produce the text for the BEYONDSETPOINTRANGE key.
        /// </summary>
        public PressureControllerSetPressureException(ControlExceptionType type) : base(GetControlExceptionTypeDescription(type))
        {
            ExceptionType = type;
        }

        /// <summary>
        /// Uses msg as given, with no localization lookup.
        /// </summary>
        public PressureControllerSetPressureException(ControlExceptionType type, string msg) : base(msg)
        {
            ExceptionType = type;
        }


        /// <summary>
        /// Works in two steps: EnumHelper reads the Description key for the value, then
        /// LanguageHelper maps that key to text in the current language. SetPointFlowOut and
        /// OtherError carry no Description attribute.
        /// </summary>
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

    /// <summary>
    /// Offers a parameterless constructor as well as the message one; neither adds data beyond the
    /// message.
    /// </summary>
    public class UserException : System.Exception
    {
        public UserException() { }
        public UserException(string message) : base(message) { }
    }

    /// <summary>
    /// Has the same two constructors as UserException and likewise adds no fields.
    /// </summary>
    public class MachineException : System.Exception
    {
        public MachineException() { }
        public MachineException(string message) : base(message) { }

    }
}
