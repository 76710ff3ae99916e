/*
 * Adds set and reset values to a single-cycle row; both start as NaN rather than null, so HasValue
 * is already true on a new object and ordered comparisons with them return false.
 */
using System;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    public class TempSwitchSingleCycleSetPointData : SingleCycleSetPointData
    {
        public double? SetValue
        {
            get
            {
                return _SetValue;
            }
            set
            {
                _SetValue = value;
            }
        }

        public virtual double? ResetValue
        {
            get
            {
                return _ResetValue;
            }
            set
            {
                _ResetValue = value;
            }
        }

        private double? _SetValue = Double.NaN;

        private double? _ResetValue = Double.NaN;
    }
}
