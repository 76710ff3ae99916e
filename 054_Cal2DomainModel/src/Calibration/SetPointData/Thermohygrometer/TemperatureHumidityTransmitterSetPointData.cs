/*
 * Calibrates a temperature-humidity transmitter whose UUT readings are in ESV units, working each
 * result out in both ESV and physical units. The conversions come from
 * TemperatureHumidityTransmitterInfo. CalculateCorrectionValue converts each standard reading to
 * ESV, averages the standard and UUT readings, and converts the UUT average back into
 * UUTAverageReadingValueConverted. It then forms correction values in both unit systems, handling
 * humidity only for HumidityPoint. TestData.UUTInfo must be a TemperatureHumidityTransmitterInfo,
 * because every conversion casts to it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;


namespace Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer
{
    /// <summary>
    /// 溫濕度點資料
    /// </summary>
    [Serializable]
    public class TemperatureHumidityTransmitterSetPointData : ThermohygrometerSetPointData
    {
        #region Properties

        /// <summary>
        /// Physical-unit form of UUTAverageReadingValue. CalculateCorrectionValue fills its
        /// temperature every time and its humidity only on humidity points.
        /// </summary>
        private ThermohygrometerSetointValue _UUTAverageReadingValueConverted;
        /// <summary>
        /// 現場測試器平均讀值經ESV轉換的資料
        /// </summary>
        public ThermohygrometerSetointValue UUTAverageReadingValueConverted
        {
            get { return _UUTAverageReadingValueConverted; }
            set
            {
                SetPropertyValue(ref _UUTAverageReadingValueConverted, value, () => UUTAverageReadingValueConverted);
            }
        }
        #endregion

        #region constructor

        public TemperatureHumidityTransmitterSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            :base(testData, calPoint)
        {
            UUTAverageReadingValueConverted = new ThermohygrometerSetointValue();
        }

        #endregion

        /// <summary>
        /// Runs the base setup first, then gives the converted average the same digit counts as the
        /// raw values: DataDigits for temperature and dew point, and HumidityDataDigits for
        /// humidity. It relies on the constructor having created UUTAverageReadingValueConverted.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            base.InitializeDecimalDigits();
            UUTAverageReadingValueConverted.TemperatureValue.DecimalDigits = this.DataDigits;
            UUTAverageReadingValueConverted.HumidityValue.DecimalDigits = this.HumidityDataDigits;
            UUTAverageReadingValueConverted.DewPointTemperature.DecimalDigits = this.DataDigits;
        }

        public override void CalculateCorrectionValue()
        {
            #region StandardReadingValues & Conversion

            // A null StandardReadingValues skips only this loop. Each standard reading gets a
            // fresh converted slot, so values from an earlier run are replaced rather than reused.
            foreach (ThermohygrometerSetointValue pt in StandardReadingValues ?? new ObservableCollection<ThermohygrometerSetointValue>())
            {
                pt.TemperatureValueConverted = new Temperatures.SetPointDataValue
                {
                    DecimalDigits = DataDigits
                };
                // Standard readings go from physical units to ESV, the opposite direction to the
                // UUT readings below.
                pt.TemperatureValueConverted.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).TemperatureToESV(pt.TemperatureValue.Value);

                // Humidity is converted only on humidity points. On other point types the readings
                // keep whatever HumidityValueConverted they already had.
                if (this.PointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.HumidityPoint)
                {
                    pt.HumidityValueConverted = new Temperatures.SetPointDataValue
                    {
                        DecimalDigits = HumidityDataDigits
                    };
                    pt.HumidityValueConverted.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).HumidityToESV(pt.HumidityValue.Value);
                }
            }

            // The average is rounded to DataDigits before it is converted, so the ESV figure is
            // derived from the rounded value.
            StandardAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(StandardReadingValues.Select(t => t.TemperatureValue.Value), DataDigits);//take the average value
            StandardAverageReadingValue.TemperatureValueConverted = new Temperatures.SetPointDataValue
            {
                DecimalDigits = DataDigits
            };
            StandardAverageReadingValue.TemperatureValueConverted.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).TemperatureToESV(StandardAverageReadingValue.TemperatureValue.Value);
            #endregion

            #region UUTReadingValues & Conversion
            // The UUT average is taken in ESV and only then converted.
            // UUTAverageReadingValueConverted is therefore the conversion of the mean, not the
            // mean of the per-reading conversions made below.
            UUTAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(UUTReadingValues.Select(t => t.TemperatureValue.Value),DataDigits);//take the average value
            UUTAverageReadingValueConverted.TemperatureValue.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).ESVToTemperature(UUTAverageReadingValue.TemperatureValue.Value).Value;

            // Every UUT reading gets a fresh converted slot in physical units. The correction
            // values below use only the averages, not these per-reading results.
            foreach (ThermohygrometerSetointValue pt in UUTReadingValues)
            {
                pt.TemperatureValueConverted = new Temperatures.SetPointDataValue
                {
                    DecimalDigits = DataDigits
                };
                pt.TemperatureValueConverted.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).ESVToTemperature(pt.TemperatureValue.Value).Value;
            }

            // Repeats the average-then-convert steps for humidity, on humidity points only. On
            // other point types the humidity averages keep their previous values.
            if (this.PointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.HumidityPoint)
            {
                StandardAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(StandardReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);//take the average value
                StandardAverageReadingValue.HumidityValueConverted = new Temperatures.SetPointDataValue
                {
                    DecimalDigits = DataDigits
                };
                StandardAverageReadingValue.HumidityValueConverted.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).HumidityToESV(StandardAverageReadingValue.HumidityValue.Value);

                // As with temperature, the UUT humidity mean is taken in ESV and the mean is
                // converted afterwards.
                UUTAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(UUTReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);//take the average value
                UUTAverageReadingValueConverted.HumidityValue.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).ESVToHumidity(UUTAverageReadingValue.HumidityValue.Value).Value;
                foreach (ThermohygrometerSetointValue pt in UUTReadingValues)
                {
                    pt.HumidityValueConverted = new Temperatures.SetPointDataValue
                    {
                        DecimalDigits = HumidityDataDigits
                    };
                    pt.HumidityValueConverted.Value = (this.TestData.UUTInfo as TemperatureHumidityTransmitterInfo).ESVToHumidity(pt.HumidityValue.Value).Value;
                }
            }
            #endregion

            // Correction in physical units is the standard average minus the converted UUT
            // average. Example: a standard of 25.00 and a converted UUT value of 24.80 give 0.20.
            StandardCorrectionValue.TemperatureValue.Value = StandardAverageReadingValue.TemperatureValue.Value - UUTAverageReadingValueConverted.TemperatureValue.Value;
            StandardCorrectionValue.TemperatureValueConverted = new Temperatures.SetPointDataValue
            {
                DecimalDigits = DataDigits
            };
            // Correction in ESV units is the standard's ESV equivalent minus the raw UUT average,
            // so both corrections describe the same offset in different units. Example: 12.40 -
            // 12.35 = 0.05.
            StandardCorrectionValue.TemperatureValueConverted.Value = StandardAverageReadingValue.TemperatureValueConverted.Value - UUTAverageReadingValue.TemperatureValue.Value;

            if (this.PointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.HumidityPoint)
            {
                // The same pair of corrections for humidity, set only on humidity points. On other
                // point types the humidity corrections are left as they were.
                StandardCorrectionValue.HumidityValue.Value = StandardAverageReadingValue.HumidityValue.Value - UUTAverageReadingValueConverted.HumidityValue.Value;
                StandardCorrectionValue.HumidityValueConverted = new Temperatures.SetPointDataValue
                {
                    DecimalDigits = HumidityDataDigits
                };
                StandardCorrectionValue.HumidityValueConverted.Value = StandardAverageReadingValue.HumidityValueConverted.Value - UUTAverageReadingValue.HumidityValue.Value;
            }
        }

    }
}
