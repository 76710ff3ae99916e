/*
 * Computes the result of one trip of an infrared body thermometer at a single calibration point.
 * The constructor makes one error-carrying reading slot per cycle. Calculate validates the data,
 * takes the tolerance from the UUT info at the set point, averages the readings and derives the
 * reference values. It then sets each reading's absolute error and pass flag, the largest error,
 * the signed deviation of the UUT average and the overall pass. MaxLabError keeps a rounded string
 * copy in step with its number, and ClearTestData resets it to NaN.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class InfraredBodyThermometerSetPointData : ThermometerSetPointDataBase
    {
        private double _MaxLabError = Double.NaN;
        public double MaxLabError
        {
            get { return _MaxLabError; }
            set
            {
                // The string copy is rounded to the test data's UUT digit count, so TestData must
                // be a TemperatureTestData before this setter runs, or the cast throws.
                MaxLabErrorStr = value.Round(((TemperatureTestData)TestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _MaxLabError, value);
            }
        }

        private string _MaxLabErrorStr;

        public string MaxLabErrorStr
        {
            get { return _MaxLabErrorStr; }
            set { SetPropertyValue(ref _MaxLabErrorStr, value); }
        }

        public InfraredBodyThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            UUTData = new ObservableCollection<SetPointDataValue>();
            // One slot per cycle keeps UUTData[i] paired with RefData[i] in Calculate; with zero
            // cycles the collection stays empty.
            for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
            {
                UUTData.Add(new SetPointDataValueWithError());
            }
        }

        public override bool Calculate()
        {

            // On invalid data the reference temperatures are still computed before returning
            // false, and errors and pass state keep their old values.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }

            TemperatureUUTInfo UUTInfo = (TemperatureUUTInfo)TestData.UUTInfo;
            Temperature SP = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange UUTSpec = UUTInfo.GetTolerance(SP);
            ToleranceValue.SetToleranceValue(UUTSpec, TestData.UUTDecimalDigits);

            //计算平均值
            CalculateAverage();

            //计算参考值
            if (!CalculateRefData())
            {
                return false;
            }

            //计算误差
            for (int i = 0; i < UUTData.Count; i++)
            {
                SetPointDataValueWithError uut = UUTData[i] as SetPointDataValueWithError;
                // The error is absolute. A reading of 36.62 against a reference of 36.50 gives
                // 0.12 at two digits, so MaxLabError is the largest magnitude. RefData needs at
                // least as many entries as UUTData.
                uut.Error = CalculatorWithDigitsRound.RoundDouble(Math.Abs(uut.Value - RefData[i].Value), TestData.UUTDecimalDigits);
                uut.Pass = UUTSpec.Contains(new Temperature(uut.Error, TemperatureUnit.Parse(CalibrationPoint.Unit)));
            }

            //计算最大偏差
            MaxLabError = UUTData.Max(t => (t as SetPointDataValueWithError).Error);
            // The overall deviation uses the UUT average and keeps its sign: an average of 36.70
            // and a real temperature of 36.50 give Delta_t 0.20 and Corrected_t -0.20.
            Delta_t = UUTAverage - RealTemperature;
            Corrected_t = -Delta_t;
            var tempDelta_t = new Temperature(Delta_t, TemperatureUnit.Parse(CalibrationPoint.Unit));
            // The overall pass is judged on this signed deviation, not on the per-reading Pass
            // flags.
            Passed = UUTSpec.Contains_Span(tempDelta_t).Value;
            return true;
        }

        public override void ClearTestData()
        {
            //清空数据
            base.ClearTestData();

            // Going through the setter also refreshes MaxLabErrorStr from NaN.
            MaxLabError = Double.NaN;
        }
    }
}
