/*
 * Records one cycle of a pressure switch test: the set and reset readings, the set-point and
 * dead-band tolerances, the deviations of the set point, set value and reset value with percent
 * forms, plus the dead band and its deviation. SwitchPressureSetPointResult uses it as its
 * per-cycle type. Each measurement is a nullable double starting null; the class derives nothing.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class PressureSwitchSetPointData
    {
        /// <summary>
        /// CycleIndex is a non-nullable int, so it reads 0 on a new instance and cannot mark a
        /// cycle as unnumbered.
        /// </summary>
        private int _CycleIndex;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { _CycleIndex = value; }
        }

        private double? _SetValue;
        public double? SetValue
        {
            get { return _SetValue; }
            set { _SetValue = value; }
        }

        private double? _ResetValue;
        public double? ResetValue
        {
            get { return _ResetValue; }
            set { _ResetValue = value; }
        }

        private double? _ToleranceOfSetPoint;
        public double? ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }
            set { _ToleranceOfSetPoint = value; }
        }

        /// <summary>
        /// The dead band has a lower and an upper tolerance, unlike the set point's single
        /// ToleranceOfSetPoint; nothing here checks that Min is not above Max.
        /// </summary>
        private double? _ToleranceOfDeadBandMin;
        public double? ToleranceOfDeadBandMin
        {
            get { return _ToleranceOfDeadBandMin; }
            set { _ToleranceOfDeadBandMin = value; }
        }

        private double? _ToleranceOfDeadBandMax;
        public double? ToleranceOfDeadBandMax
        {
            get { return _ToleranceOfDeadBandMax; }
            set { _ToleranceOfDeadBandMax = value; }
        }

        /// <summary>
        /// SetPointDeviation sits beside SetPointSetValueDeviation and SetPointResetValueDeviation;
        /// each is filled on its own, and nothing here derives the first from the other two.
        /// </summary>
        private double? _SetPointDeviation;
        public double? SetPointDeviation
        {
            get { return _SetPointDeviation; }
            set { _SetPointDeviation = value; }
        }

        private double? _SetPointDeviationPercent;
        public double? SetPointDeviationPercent
        {
            get { return _SetPointDeviationPercent; }
            set { _SetPointDeviationPercent = value; }
        }

        private double? _SetPointSetValueDeviation;
        public double? SetPointSetValueDeviation
        {
            get { return _SetPointSetValueDeviation; }
            set { _SetPointSetValueDeviation = value; }
        }

        private double? _SetPointSetValueDeviationPercent;
        public double? SetPointSetValueDeviationPercent
        {
            get { return _SetPointSetValueDeviationPercent; }
            set { _SetPointSetValueDeviationPercent = value; }
        }

        private double? _SetPointResetValueDeviation;
        public double? SetPointResetValueDeviation
        {
            get { return _SetPointResetValueDeviation; }
            set { _SetPointResetValueDeviation = value; }
        }

        private double? _SetPointResetValueDeviationPercent;
        public double? SetPointResetValueDeviationPercent
        {
            get { return _SetPointResetValueDeviationPercent; }
            set { _SetPointResetValueDeviationPercent = value; }
        }

        /// <summary>
        /// SetPointDeadBand is not computed from SetValue and ResetValue here, and
        /// SetPointDeadBandDeviation is likewise stored independently of it.
        /// </summary>
        private double? _SetPointDeadBand;
        public double? SetPointDeadBand
        {
            get { return _SetPointDeadBand; }
            set { _SetPointDeadBand = value; }
        }

        private double? _SetPointDeadBandDeviation;
        public double? SetPointDeadBandDeviation
        {
            get { return _SetPointDeadBandDeviation; }
            set { _SetPointDeadBandDeviation = value; }
        }
    }
}
