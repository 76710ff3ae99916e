/*
 * Specializes thermohygrometer set-point data for a humidity sensor whose raw readings, for
 * sub-UUT type ID 60004001, are converted through ESVToHumidity on the UUT info before they are
 * compared with the standard. InitializeDecimalDigits fixes display digits for the raw and
 * converted values. CalculateCorrectionValue averages the standard and UUT humidity readings.
 * CalculateIndicationError converts each UUT reading, recomputes the averages and sets
 * HumidityIndicationError and Passed. Other sub-types use the base class for digits and indication
 * error.
 */
using System;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer
{
    /// <summary>
    /// 濕度點資料
    /// </summary>
    [Serializable]
    public class HumiditySensorSetPointData : ThermohygrometerSetPointData
    {
        #region constructor

        public HumiditySensorSetPointData(Calibration.TestData.TestDataBase testData, Calibration.CalibrationPoint.CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }

        #endregion

        /// <summary>
        /// Runs the base digit setup first. Then, for sub-type 60004001 only, it overrides the
        /// digits on every UUT reading and on the UUT average, so these settings replace whatever
        /// the base assigned.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            base.InitializeDecimalDigits();
            //HumiditySensor 的現場資料內容要轉換
            if (TestData.UUTInfo.SubUUTType.UUTTypeID == 60004001)
            {
                foreach (var ei in UUTReadingValues)
                {
                    ei.HumidityValue.DecimalDigits = 5;//double.NaN 無法給"F5"，不知道為什麼，乾脆使用"N5"比較妥當，順便限制5碼
                    // The converted value is in humidity units, so it takes HumidityDataDigits
                    // rather than the fixed five used for the raw reading.
                    ei.HumidityValueConverted.DecimalDigits = HumidityDataDigits;
                }

                UUTAverageReadingValue.HumidityValue.DecimalDigits = 5;
                UUTAverageReadingValue.HumidityValueConverted.DecimalDigits = HumidityDataDigits;
            }
        }

        /// <summary>
        /// Sets averages only, not a correction value. For sub-type 60004001,
        /// CalculateIndicationError recomputes the standard average with RefHumidityDataDigits, so
        /// a later call to it replaces the value set here.
        /// </summary>
        public override void CalculateCorrectionValue()
        {
            StandardAverageReadingValue.HumidityValue.Value = Temperatures.CalculatorWithDigitsRound.AverageWithDigitsRound(StandardReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);
            UUTAverageReadingValue.HumidityValue.Value = Temperatures.CalculatorWithDigitsRound.AverageWithDigitsRound(UUTReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);
        }

        public override void CalculateIndicationError()
        {
            if (TestData.UUTInfo.SubUUTType.UUTTypeID == 60004001)
            {
                //Set tolerance value
                SetToleranceValue();

                foreach (var pt in this.UUTReadingValues)
                {
                    // Creates the converted slot when a reading has none, so the assignment below
                    // never dereferences null.
                    pt.HumidityValueConverted = pt.HumidityValueConverted ?? new Temperatures.SetPointDataValue();
                    pt.HumidityValueConverted.Value = (this.TestData.UUTInfo as UUTInfo.HumiditySensorInfo).ESVToHumidity(pt.HumidityValue.Value).Value;
                }

                // The standard uses RefHumidityDataDigits while the UUT averages use
                // HumidityDataDigits, so each side is rounded to its own resolution.
                StandardAverageReadingValue.HumidityValue.Value = Temperatures.CalculatorWithDigitsRound.AverageWithDigitsRound(StandardReadingValues.Select(t => t.HumidityValue.Value), RefHumidityDataDigits);
                // The standard's actual value is its rounded average plus its correction, for
                // example 49.8 + 0.2 = 50.0.
                StandardActualValue.HumidityValue.Value = StandardAverageReadingValue.HumidityValue.Value + StandardCorrectionValue.HumidityValue.Value;
                UUTAverageReadingValue.HumidityValue.Value = Temperatures.CalculatorWithDigitsRound.AverageWithDigitsRound(UUTReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);
                if (UUTAverageReadingValue.HumidityValueConverted == null) UUTAverageReadingValue.HumidityValueConverted = new Temperatures.SetPointDataValue();
                // The converted average is the mean of the per-reading conversions made above, not
                // the conversion of the raw mean.
                UUTAverageReadingValue.HumidityValueConverted.Value = Temperatures.CalculatorWithDigitsRound.AverageWithDigitsRound(UUTReadingValues.Select(t => t.HumidityValueConverted.Value), HumidityDataDigits);
                // Compares the UUT in humidity units against the corrected standard. Example: a
                // converted UUT average of 50.3 against an actual value of 50.0 gives an error of
                // 0.3.
                HumidityIndicationError = UUTAverageReadingValue.HumidityValueConverted.Value - StandardActualValue.HumidityValue.Value;
                // Any NaN input makes the error NaN, and then Passed keeps the value it had
                // before.
                if (!double.IsNaN(HumidityIndicationError))
                {
                    Passed = HumidityTolerance.IsPassed(HumidityIndicationError);
                }
            }
            else
            {
                base.CalculateIndicationError();
            }
        }
    }
}
