using System;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.APC2.Data;

namespace Selbera.Comm.Devices.APC2
{
    /// <summary>
    /// The numbers and texts the APC2's SCPI commands use for its module positions, unit display,
    /// control modes and electrical functions. None of them is given in the code base (no caller,
    /// comment or table names one): a number asked for is <see cref="NotKnownIndex"/>, and a text
    /// or a reply field that would have to be mapped is refused with an exception, which the
    /// callers turn into a refused call or an unread field.
    /// </summary>
    public static class ParameterMapping
    {
        /// <summary>
        /// Stands for a command number the code base does not give.
        /// </summary>
        public const int NotKnownIndex = -1;

        /// <summary>
        /// The number of a module position in the commands. Not known from the code.
        /// </summary>
        public static int PressureModel2Index(PressureModel model)
        {
            return NotKnownIndex;
        }

        /// <summary>
        /// The number that asks for units as codes (Value) or as display text. Not known from the
        /// code.
        /// </summary>
        public static int CommandUnitStatus2Index(CommandUnitStatus status)
        {
            return NotKnownIndex;
        }

        /// <summary>
        /// The module position argument of the control module command. Not known from the code:
        /// refused (<see cref="ArgumentOutOfRangeException"/>) before anything is sent.
        /// </summary>
        public static string PressureModel2ControlModelString(PressureModel model)
        {
            throw new ArgumentOutOfRangeException("model", model, "The APC2's text for this module is not known from the code.");
        }

        /// <summary>
        /// The module position of a module number in a reply. Not known from the code.
        /// </summary>
        public static PressureModel String2PressureModel(string modelIndex)
        {
            throw new ArgumentOutOfRangeException("modelIndex", modelIndex, "The APC2's module numbers are not known from the code.");
        }

        /// <summary>
        /// The control mode of its text in a reply. Not known from the code.
        /// </summary>
        public static PressureControlMode String2PressureControlMode(string controlMode)
        {
            throw new ArgumentOutOfRangeException("controlMode", controlMode, "The APC2's control mode texts are not known from the code.");
        }

        /// <summary>
        /// The electrical function of its number in a reply. Not known from the code.
        /// </summary>
        public static ElectricMeasureFunction String2ElectricMeasureFunction(string function)
        {
            throw new ArgumentOutOfRangeException("function", function, "The APC2's function numbers are not known from the code.");
        }
    }
}
