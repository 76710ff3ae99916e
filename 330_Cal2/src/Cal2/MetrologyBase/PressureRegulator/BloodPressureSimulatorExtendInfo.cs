/*
 * Holds four optional readings for a blood pressure simulator, with each setter going through the
 * base class's SetPropertyValue. IsValid reports whether all four are filled in with a number.
 */
using System;

namespace Cal2.MetrologyBase.PressureRegulator
{
    [Serializable]
    public class BloodPressureSimulatorExtendInfo : Windows.Mvvm.SimpleViewModel
    {
        private double? _RepetitiveTolerance;
        private double? _PulseRateErrorRD;
        private double? _PulseRateErrorConst;
        private double? _GasTightness;

        public double? RepetitiveTolerance
        {
            get { return this._RepetitiveTolerance; }
            set { this.SetPropertyValue(ref this._RepetitiveTolerance, value, () => this.RepetitiveTolerance); }
        }

        public double? PulseRateErrorRD
        {
            get { return this._PulseRateErrorRD; }
            set { this.SetPropertyValue(ref this._PulseRateErrorRD, value, () => this.PulseRateErrorRD); }
        }

        public double? PulseRateErrorConst
        {
            get { return this._PulseRateErrorConst; }
            set { this.SetPropertyValue(ref this._PulseRateErrorConst, value, () => this.PulseRateErrorConst); }
        }

        public double? GasTightness
        {
            get { return this._GasTightness; }
            set { this.SetPropertyValue(ref this._GasTightness, value, () => this.GasTightness); }
        }

        /// <summary>
        /// Returns false if any of the four values is null or NaN, and true otherwise. Sign and
        /// infinity are not checked, so -1.0 or double.PositiveInfinity still passes. For example,
        /// all four set to 1.0 except a null GasTightness gives false.
        /// </summary>
        public bool IsValid()
        {
            if (!RepetitiveTolerance.HasValue || !PulseRateErrorRD.HasValue || !PulseRateErrorConst.HasValue || !GasTightness.HasValue
                || double.IsNaN(RepetitiveTolerance.Value) || double.IsNaN(PulseRateErrorRD.Value) || double.IsNaN(PulseRateErrorConst.Value) || double.IsNaN(GasTightness.Value))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
