/*
 * One uncertainty entry of a device under test: a numeric set point with its unit, an optional
 * expanded uncertainty with its own unit, and a coverage factor K that starts at 2. EUncertainty
 * shows the expanded value together with K, and Uncertainty shows that value divided by K. Both
 * are empty while no usable value is set. ConvertToTemperaure turns the entry into a
 * TemperatureMeasuringUncertaintySetPoint, filling missing values on this instance first.
 */
using System;
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.Uncertainty
{
    [Serializable]
    public class DUTMeasuringUncertaintySetPoint : SimpleViewModel, ISequencedObject
    {
        private double _SetPoint;

        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref this._SetPoint, value, () => this.SetPoint); }
        }

        private double? _UncertaintyValue;

        public double? UncertaintyValue
        {
            get { return _UncertaintyValue; }
            set { SetPropertyValue(ref this._UncertaintyValue, value, () => this.UncertaintyValue); }
        }

        private string _Unit;

        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref this._Unit, value, () => this.Unit); }
        }

        public string _EUnit;

        public string EUnit
        {
            get { return _EUnit; }
            set { SetPropertyValue(ref this._EUnit, value, () => this.EUnit); }
        }

        private double _K = 2;
        public double K
        {
            get { return _K; }
            set { SetPropertyValue(ref this._K, value, () => this.K); }
        }

        /// <summary>
        /// Marked NonSerialized, so binary serialization drops it and a deserialized point comes
        /// back with 0.
        /// </summary>
        [NonSerialized]
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref this._SequenceNumber, value, () => this.SequenceNumber); }
        }

        public string EUncertainty
        {
            get
            {
                // A null or NaN uncertainty gives an empty string; the number is formatted with
                // the current culture.
                if (UncertaintyValue.HasValue && !double.IsNaN(UncertaintyValue.Value))
                    return string.Format("U = {0}{1} , K = {2}", UncertaintyValue.Value, EUnit, K);
                return "";
            }
        }

        public string Uncertainty
        {
            get 
            {
                // Gives the standard uncertainty U / K: with U = 0.5 and K = 2 the text shows
                // 0.25. A K of 0 gives an infinite or NaN figure rather than an empty string.
                if (UncertaintyValue.HasValue && !double.IsNaN(UncertaintyValue.Value))
                    return string.Format("u = {0}{1}", UncertaintyValue.Value / K, EUnit);
                return "";
            }
        }

        /// <summary>
        /// Converts this point to a <see cref="TemperatureMeasuringUncertaintySetPoint"/>; a missing uncertainty
        /// becomes zero and missing units become ℃.
        /// </summary>
        public TemperatureMeasuringUncertaintySetPoint ConvertToTemperaure()
        {
            // These defaults are written back onto this point itself, so after the call it no
            // longer reports a missing uncertainty or unit.
            if (!UncertaintyValue.HasValue) UncertaintyValue = 0D;
            if (string.IsNullOrEmpty(Unit)) Unit = "℃";
            if (string.IsNullOrEmpty(EUnit)) EUnit = "℃";

            return new TemperatureMeasuringUncertaintySetPoint()
            {
                SequenceNumber = SequenceNumber,
                SetPoint = new Temperature()
                {
                    Value = SetPoint,
                    Unit = Selbera.Domain.Unit.Parse(Unit)
                },
                Uncertainty = new Temperature()
                {
                    Value = UncertaintyValue.Value,
                    Unit = Selbera.Domain.Unit.Parse(EUnit)
                },
                K = K
            };
        }
    }
}
