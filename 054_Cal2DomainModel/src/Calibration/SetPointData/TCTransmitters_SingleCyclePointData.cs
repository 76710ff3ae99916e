using System;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Readings for one rising and one falling pass of a thermocouple transmitter, kept as
    /// <see cref="RTDTransmitters_SingleCyclePointData"/> keeps them for resistance thermometers:
    /// reference values are converted to EMF through the unit-under-test gauge (its
    /// PressureToEMF) before being compared with the UUT readings.
    /// </summary>
    [Serializable]
    public class TCTransmitters_SingleCyclePointData : SetPointDataBase
    {
        public TCTransmitters_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // This assignment repeats the base constructor's, so TestData is set however the base
            // handles it.
            this.TestData = testData;
        }

        /// <summary>
        /// This constructor skips the base constructor that takes a calibration point, leaving the
        /// point details at their defaults.
        /// </summary>
        public TCTransmitters_SingleCyclePointData(TestDataBase testData)
        {
            this.TestData = testData;
        }

        public TCTransmitters_SingleCyclePointData()
        { }

        /// <summary>
        /// Like the UUT readings, this starts at NaN, so ValidData treats it as missing until a
        /// value is assigned.
        /// </summary>
        double _AscRefValue = double.NaN;
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
                // The cast result is used without a null check. TestData.UUTInfo must be a
                // TransmitterGaugeParaBase, or the next line throws.
                var gauge = TestData.UUTInfo as UUTInfo.Process.TransmitterGaugeParaBase;
                // The EMF value is set through its property, so AscReadingError and the
                // hysteresis are recomputed here as well.
                AscRefEMFValue = gauge.PressureToEMF(value);
            }
        }

        string _AscRefValueStr = string.Empty;
        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefValueStr, value, "AscRefValueStr");
                var gauge = TestData.UUTInfo as UUTInfo.Process.TransmitterGaugeParaBase;
                double val;
                // If the text does not parse, the EMF display is cleared instead of keeping a
                // stale value.
                if (double.TryParse(value, out val))
                    AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(gauge.PressureToEMF(val), TestData.ReferenceDecimalDigits);
                else
                    AscRefEMFValueStr = string.Empty;
            }
        }


        double _DescRefValue = double.NaN;
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
                var gauge = TestData.UUTInfo as UUTInfo.Process.TransmitterGaugeParaBase;
                DescRefEMFValue = gauge.PressureToEMF(value);
            }
        }

        string _DescRefValueStr = string.Empty;
        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                SetPropertyValue(ref _DescRefValueStr, value, "DescRefValueStr");
                var gauge = TestData.UUTInfo as UUTInfo.Process.TransmitterGaugeParaBase;
                double val;
                if (double.TryParse(value, out val))
                    DescRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(gauge.PressureToEMF(val), TestData.ReferenceDecimalDigits);
                else
                    DescRefEMFValueStr = string.Empty;
            }
        }
        double _AscRefEMFValue;
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValue, value, "AscRefEMFValue");
                // This branch runs only when the EMF value is NaN.
                if (double.IsNaN(_AscRefEMFValue))
                {
                    var gauge = TestData.UUTInfo as UUTInfo.Process.TransmitterGaugeParaBase;
                    AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(gauge.PressureToEMF(_AscRefEMFValue), TestData.ReferenceDecimalDigits);
                }
                // Both the EMF value and the UUT reading must be present. The result is absolute,
                // so ascending errors are never negative here.
                if (!double.IsNaN(AscUUTValue) && !double.IsNaN(AscRefEMFValue))
                {
                    SetPropertyValue(ref _AscReadingError, Math.Abs(AscUUTValue - AscRefEMFValue), "AscReadingError");
                }
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _AscRefEMFValueStr = string.Empty;
        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValueStr, value, "AscRefEMFValueStr");
            }
        }
        double _DescRefEMFValue;
        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValue, value, "DescRefEMFValue");
                if (double.IsNaN(_DescRefEMFValue))
                {
                    DescRefEMFValueStr = _DescRefEMFValue.ToString();
                }
                if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                {
                    SetPropertyValue(ref _DescReadingError, Math.Abs(_DescUUTValue - _DescRefEMFValue), "DescReadingError");
                }
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _DescRefEMFValueStr = string.Empty;
        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValueStr, value, "DescRefEMFValueStr");
            }
        }
        double _AscUUTValue = double.NaN;
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
                // Recomputing both errors here means the hysteresis follows whichever reading
                // arrives last. For example, ascending error 0.2 and descending error 0.5 give
                // 0.3.
                if (!double.IsNaN(AscUUTValue) && !double.IsNaN(AscRefEMFValue))
                {
                    SetPropertyValue(ref _AscReadingError, Math.Abs(AscUUTValue - AscRefEMFValue), "AscReadingError");
                }
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _AscUUTValueStr = string.Empty;
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set
            {
                SetPropertyValue(ref _AscUUTValueStr, value, "AscUUTValueStr");
            }
        }
        double _DescUUTValue = double.NaN;
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");
                if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                {
                    SetPropertyValue(ref _DescReadingError, Math.Abs(_DescUUTValue - _DescRefEMFValue), "DescReadingError");
                }
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _DescUUTValueStr = string.Empty;
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set
            {
                SetPropertyValue(ref _DescUUTValueStr, value, "DescUUTValueStr");
            }
        }
        /// <summary>
        /// There is no setter. It is only written through the field by the UUT and EMF setters.
        /// </summary>
        double _AscReadingError = double.NaN;
        public double AscReadingError
        {
            get { return _AscReadingError; }

        }
        double _AscReadingErrorPercent = double.NaN;
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                // The numeric field is assigned without a change notification. Only the
                // two-decimal text notifies.
                _AscReadingErrorPercent = value;
                SetPropertyValue(ref _AscReadingErrorPercentStr, Cal2.Util.DecimalDigitsRound.Round(value, 2), "AscReadingErrorPercentStr");
            }
        }
        string _AscReadingErrorStr = string.Empty;
        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorStr, Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), "AscReadingErrorStr");
            }
        }
        string _AscReadingErrorPercentStr = "";
        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
        }
        string _DescReadingErrorPercentStr = "";
        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
        }

        double _DescReadingError = double.NaN;
        public double DescReadingError
        {
            get { return _DescReadingError; }

        }
        /// <summary>
        /// The "Pencent" spelling is part of the public name. Renaming it would break any bindings
        /// that use it.
        /// </summary>
        double _DescReadingErrorPencent = double.NaN;
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                _DescReadingErrorPencent = value;
                SetPropertyValue(ref _DescReadingErrorPercentStr, Cal2.Util.DecimalDigitsRound.Round(value, 2), "DescReadingErrorPercentStr");
            }
        }
        string _DescReadingErrorStr = string.Empty;
        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorStr, Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), "DescReadingErrorStr");
            }
        }
        double _HysterisisError = double.NaN;
        public double HysterisisError
        {
            get { return _HysterisisError; }
            set
            {
                SetPropertyValue(ref _HysterisisError, value, "HysterisisError");
                if (!double.IsNaN(_HysterisisError))
                    SetPropertyValue(ref _HysterisisErrorStr, _HysterisisError.ToString(), "HysterisisErrorStr");
            }
        }
        string _HysterisisErrorStr = string.Empty;
        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _HysterisisErrorStr, value, "HysterisisErrorStr");
            }
        }

        /// <summary>
        /// Only the four raw readings are checked. The EMF values and errors may still be NaN.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue)
                 || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
                return false;
            else
                return true;
        }
    }
}
