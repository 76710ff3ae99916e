using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The reading of a pressure switch: its present state and its first and second actions.
    /// </summary>
    [Serializable]
    public class SwitchValue
    {
        public SwitchValue()
            : this(OpenCloseState.Open, SwitchActionValue.Empty, SwitchActionValue.Empty)
        {
        }

        public SwitchValue(OpenCloseState currentSwitchState, SwitchActionValue firstActionValue, SwitchActionValue secondActionValue)
        {
            CurrentStatus = currentSwitchState;
            FitstActionValue = firstActionValue;
            SecondActionValue = secondActionValue;
        }

        /// <summary>
        /// The present state of the switch.
        /// </summary>
        public OpenCloseState CurrentStatus { get; set; }

        /// <summary>
        /// The first action since the reading started.
        /// </summary>
        public SwitchActionValue FitstActionValue { get; set; }

        /// <summary>
        /// The second action since the reading started.
        /// </summary>
        public SwitchActionValue SecondActionValue { get; set; }
    }
}
