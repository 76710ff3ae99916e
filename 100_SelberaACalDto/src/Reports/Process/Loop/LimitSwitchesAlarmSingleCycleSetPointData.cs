/*
 * Holds one set point's switch or alarm readings for a single cycle: the set and reset values,
 * their difference, and the set point error. All four are nullable and stored exactly as assigned,
 * with no computation or checking.
 */
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class LimitSwitchesAlarmSingleCycleSetPointData
    {
        private double? _SetValue;
        private double? _ResetValue;
        private double? _SetResetDiffValue;
        private double? _SetPointError;

        /// <summary>
        /// 设定值
        /// </summary>
        public double? SetValue
        {
            get { return _SetValue; }
            set { _SetValue = value; }
        }

        /// <summary>
        /// ResetValue is kept apart from SetValue. SetResetDiffValue is not recalculated here when
        /// either of them changes, so a caller that edits one must reassign the difference too.
        /// </summary>
        public double? ResetValue
        {
            get { return _ResetValue; }
            set { _ResetValue = value; }
        }

        /// <summary>
        /// 设定复位误差
        /// </summary>
        public double? SetResetDiffValue
        {
            get { return _SetResetDiffValue; }
            set { _SetResetDiffValue = value; }
        }

        /// <summary>
        /// 设定点误差
        /// </summary>
        public double? SetPointError
        {
            get { return _SetPointError; }
            set { _SetPointError = value; }
        }
    }
}
