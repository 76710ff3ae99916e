/*
 * Adds hysteresis and repeatability tolerances, each for temperature and for humidity, to the
 * thermohygrometer UUT info. Each tolerance is a double paired with a cached display string
 * rounded by DecimalDigitsRound to TemperatureDataDigits or HumidityDataDigits. Setting the double
 * rebuilds the string, and a string still null or empty is built on first read. ParseUUT and
 * ConvertToUUT keep the four tolerances in the UUT's first and second output-signal LRV/URV
 * fields, so both methods must use the same field for each tolerance.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 机械式温湿度驱动所需UUTInfo接口
    /// </summary>
    [Serializable]
    public class MechanicalThermohygrometerInfo : ThermohygrometerDUTInfo
    {
        /// <summary>
        /// Defaults to 0.5 until a setter or ParseUUT replaces it.
        /// </summary>
        private double _HystersisTemperatureToleranceValue = 0.5;
        /// <summary>
        /// Cached rounded text. It stays null until the numeric setter or the first read of the
        /// string property fills it.
        /// </summary>
        private string _HystersisTemperatureToleranceValueString;
        public double HystersisTemperatureToleranceValue
        {
            get { return _HystersisTemperatureToleranceValue; }
            set
            {
                SetPropertyValue(ref _HystersisTemperatureToleranceValue, value, "HystersisTemperatureToleranceValue");
                // Recomputing here keeps the text in step with the number; once the cache is
                // filled, the getter never rebuilds it.
                HystersisTemperatureToleranceValueString = DecimalDigitsRound.Round(HystersisTemperatureToleranceValue, TemperatureDataDigits);
            }
        }

        public string HystersisTemperatureToleranceValueString
        {
            get
            {
                // The lazy fill covers the field default, which never passes through the setter.
                // Once the text is filled, a change to TemperatureDataDigits alone does not alter
                // it.
                if (string.IsNullOrEmpty(_HystersisTemperatureToleranceValueString))
                {
                    _HystersisTemperatureToleranceValueString = DecimalDigitsRound.Round(HystersisTemperatureToleranceValue, TemperatureDataDigits);
                }
                return _HystersisTemperatureToleranceValueString;
            }
            // Private, so the text changes only through the numeric setter or the lazy fill.
            private set
            {
                SetPropertyValue(ref _HystersisTemperatureToleranceValueString, value, "HystersisTemperatureToleranceValueString");
            }
        }

        /// <summary>
        /// Defaults to 3 and is rounded with HumidityDataDigits rather than TemperatureDataDigits.
        /// </summary>
        private double _HystersisHumidityToleranceValue = 3;
        private string _HystersisHumidityToleranceValueString;
        public double HystersisHumidityToleranceValue
        {
            get { return _HystersisHumidityToleranceValue; }
            set
            {
                SetPropertyValue(ref _HystersisHumidityToleranceValue, value, "HystersisHumidityToleranceValue");
                HystersisHumidityToleranceValueString = DecimalDigitsRound.Round(HystersisHumidityToleranceValue, HumidityDataDigits);
            }
        }

        public string HystersisHumidityToleranceValueString
        {
            get
            {
                if (string.IsNullOrEmpty(_HystersisHumidityToleranceValueString))
                {
                    _HystersisHumidityToleranceValueString = DecimalDigitsRound.Round(HystersisHumidityToleranceValue, HumidityDataDigits);
                }
                return _HystersisHumidityToleranceValueString;
            }
            private set
            {
                SetPropertyValue(ref _HystersisHumidityToleranceValueString, value, "HystersisHumidityToleranceValueString");
            }
        }

        /// <summary>
        /// Repeatability tolerances use the same number-plus-cached-text pattern; this temperature
        /// one defaults to 0.5.
        /// </summary>
        private double _RepeatTemperatureToleranceValue = 0.5;
        private string _RepeatTemperatureToleranceValueString;
        public double RepeatTemperatureToleranceValue
        {
            get { return _RepeatTemperatureToleranceValue; }
            set
            {
                SetPropertyValue(ref _RepeatTemperatureToleranceValue, value, "RepeatTemperatureToleranceValue");
                RepeatTemperatureToleranceValueString = DecimalDigitsRound.Round(RepeatTemperatureToleranceValue, TemperatureDataDigits);
            }
        }

        public string RepeatTemperatureToleranceValueString
        {
            get
            {
                if (string.IsNullOrEmpty(_RepeatTemperatureToleranceValueString))
                {
                    _RepeatTemperatureToleranceValueString = DecimalDigitsRound.Round(RepeatTemperatureToleranceValue, TemperatureDataDigits);
                }
                return _RepeatTemperatureToleranceValueString;
            }
            private set
            {
                SetPropertyValue(ref _RepeatTemperatureToleranceValueString, value, "RepeatTemperatureToleranceValueString");
            }
        }

        /// <summary>
        /// Defaults to 2 and is rounded with HumidityDataDigits.
        /// </summary>
        private double _RepeatHumidityToleranceValue = 2;
        private string _RepeatHumidityToleranceValueString;
        public double RepeatHumidityToleranceValue
        {
            get { return _RepeatHumidityToleranceValue; }
            set
            {
                SetPropertyValue(ref _RepeatHumidityToleranceValue, value, "RepeatHumidityToleranceValue");
                RepeatHumidityToleranceValueString = DecimalDigitsRound.Round(RepeatHumidityToleranceValue, HumidityDataDigits);
            }
        }

        public string RepeatHumidityToleranceValueString
        {
            get
            {
                if (string.IsNullOrEmpty(_RepeatHumidityToleranceValueString))
                {
                    _RepeatHumidityToleranceValueString = DecimalDigitsRound.Round(RepeatHumidityToleranceValue, HumidityDataDigits);
                }
                return _RepeatHumidityToleranceValueString;
            }
            private set
            {
                SetPropertyValue(ref _RepeatHumidityToleranceValueString, value, "RepeatHumidityToleranceValueString");
            }
        }

        public MechanicalThermohygrometerInfo()
            : base()
        {
        }

        public MechanicalThermohygrometerInfo(UUT uut)
            : base(uut)
        {

        }

        public override void ParseUUT(UUT uut)
        {
            // The base parse runs first. Each tolerance then goes through its setter, so its
            // display string is rebuilt from the UUT value.
            base.ParseUUT(uut);

            // Layout: hysteresis temperature in OutputSignalLRV, hysteresis humidity in
            // OutputSignalURV, repeat temperature in OutputSignalLRV2 and repeat humidity in
            // OutputSignalURV2. ConvertToUUT writes them back in the same layout.
            HystersisTemperatureToleranceValue = (double)uut.OutputSignalLRV;
            HystersisHumidityToleranceValue = (double)uut.OutputSignalURV;
            RepeatTemperatureToleranceValue = (double)uut.OutputSignalLRV2;
            RepeatHumidityToleranceValue = (double)uut.OutputSignalURV2;
        }

        public override UUT ConvertToUUT()
        {
            // The four assignments below overwrite whatever the base conversion put in those
            // signal fields.
            UUT uut = base.ConvertToUUT();
            uut.OutputSignalLRV = HystersisTemperatureToleranceValue;
            uut.OutputSignalURV = HystersisHumidityToleranceValue;
            uut.OutputSignalLRV2 = RepeatTemperatureToleranceValue;
            uut.OutputSignalURV2 = RepeatHumidityToleranceValue;
            return uut;
        }

    }
}
