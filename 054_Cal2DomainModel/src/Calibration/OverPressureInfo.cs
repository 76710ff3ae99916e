/*
 * Keeps each value of one over-pressure cycle in its own property: the cycle index, the set point
 * and set duration, two mode switches, the over-pressure, the start and end times, a duration and
 * the start, end and leakage pressures. Every setter goes through SetPropertyValue from
 * SimpleViewModel and names its property with a lambda rather than a string literal. No member
 * reads or derives another, so the class checks nothing and computes nothing itself.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// Stores the data of one over-pressure cycle.
    /// </summary>
    [Serializable]
    public class OverPressureInfo : SimpleViewModel
    {
        private Int32 _CycleIndex;
        public Int32 CycleIndex
        {
            get { return this._CycleIndex; }
            set { this.SetPropertyValue(ref this._CycleIndex, value, () => this.CycleIndex); }
        }

        /// <summary>
        /// SetDuration, like Duration, is a bare double and carries no unit, unlike the
        /// Pressure-typed members.
        /// </summary>
        private double _SetDuration;
        public double SetDuration
        {
            get { return this._SetDuration; }
            set { this.SetPropertyValue(ref this._SetDuration, value, () => this.SetDuration); }
        }

        private Pressure _SetPoint;
        public Pressure SetPoint
        {
            get { return this._SetPoint; }
            set { this.SetPropertyValue(ref this._SetPoint, value, () => this.SetPoint); }
        }

        private Boolean _IsAutoOverPressure;
        public Boolean IsAutoOverPressure
        {
            get { return this._IsAutoOverPressure; }
            set { this.SetPropertyValue(ref this._IsAutoOverPressure, value, () => this.IsAutoOverPressure); }
        }

        private Boolean _IsSwitchMeasureMode;
        public Boolean IsSwitchMeasureMode
        {
            get { return this._IsSwitchMeasureMode; }
            set { this.SetPropertyValue(ref this._IsSwitchMeasureMode, value, () => this.IsSwitchMeasureMode); }
        }

        private Pressure _OverPressure;
        public Pressure OverPressure
        {
            get { return this._OverPressure; }
            set { this.SetPropertyValue(ref this._OverPressure, value, () => this.OverPressure); }
        }

        /// <summary>
        /// Nullable, so a new instance holds null here until a time is assigned, which is distinct
        /// from DateTime.MinValue.
        /// </summary>
        private DateTime? _StartTime;
        public DateTime? StartTime
        {
            get { return this._StartTime; }
            set { this.SetPropertyValue(ref this._StartTime, value, () => this.StartTime); }
        }

        /// <summary>
        /// Also null until assigned. Nothing in this class links it to StartTime or Duration, so
        /// whoever sets them must keep the three consistent.
        /// </summary>
        private DateTime? _EndTime;
        public DateTime? EndTime
        {
            get { return this._EndTime; }
            set { this.SetPropertyValue(ref this._EndTime, value, () => this.EndTime); }
        }

        private double _Duration;
        /// <summary>
        /// Not computed from StartTime and EndTime here; it holds only what is assigned to it.
        /// </summary>
        public double Duration
        {
            get { return this._Duration; }
            set { this.SetPropertyValue(ref this._Duration, value, () => this.Duration); }
        }

        private Pressure _StartPressure;
        public Pressure StartPressure
        {
            get { return this._StartPressure; }
            set { this.SetPropertyValue(ref this._StartPressure, value, () => this.StartPressure); }
        }

        private Pressure _EndPressure;
        public Pressure EndPressure
        {
            get { return this._EndPressure; }
            set { this.SetPropertyValue(ref this._EndPressure, value, () => this.EndPressure); }
        }

        private Pressure _LeakagePressure;
        public Pressure LeakagePressure
        {
            get { return this._LeakagePressure; }
            set { this.SetPropertyValue(ref this._LeakagePressure, value, () => this.LeakagePressure); }
        }
    }
}
