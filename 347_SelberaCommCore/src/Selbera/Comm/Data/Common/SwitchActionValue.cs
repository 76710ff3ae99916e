using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// One action of a pressure switch: the state it switched to and the pressure it switched at.
    /// </summary>
    [Serializable]
    public class SwitchActionValue
    {
        public SwitchActionValue()
            : this(OpenCloseState.Open, Pressure.Empty)
        {
        }

        public SwitchActionValue(OpenCloseState switchStatus, Pressure actionPressure)
        {
            SwitchStatus = switchStatus;
            ActionPressure = actionPressure;
        }

        /// <summary>
        /// No action.
        /// </summary>
        public static SwitchActionValue Empty
        {
            get { return new SwitchActionValue(); }
        }

        /// <summary>
        /// The switch reads off (open), without an action pressure.
        /// </summary>
        public static SwitchActionValue OFF
        {
            get { return new SwitchActionValue(OpenCloseState.Open, Pressure.Empty); }
        }

        /// <summary>
        /// The switch reads on (closed), without an action pressure.
        /// </summary>
        public static SwitchActionValue ON
        {
            get { return new SwitchActionValue(OpenCloseState.Close, Pressure.Empty); }
        }

        /// <summary>
        /// The switch state could not be read.
        /// </summary>
        public static SwitchActionValue INVALID
        {
            get { return new SwitchActionValue(OpenCloseState.UnKnown, Pressure.Empty); }
        }

        /// <summary>
        /// True when <paramref name="value"/> is no action: null or without a pressure.
        /// </summary>
        public static bool IsEmpty(SwitchActionValue value)
        {
            return value == null || value.ActionPressure == null || value.ActionPressure.IsEmpty();
        }

        /// <summary>
        /// The state the switch went to.
        /// </summary>
        public OpenCloseState SwitchStatus { get; set; }

        /// <summary>
        /// The pressure at which it switched.
        /// </summary>
        public Pressure ActionPressure { get; set; }

        public override string ToString()
        {
            return IsEmpty(this) ? string.Empty : SwitchStatus + " " + ActionPressure;
        }
    }
}
