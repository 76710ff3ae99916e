using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;
using Cal2;
using Newtonsoft.Json;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// The round trip wrapper creates MedicalElectronicThermometerSetPointData for each trip type
    /// through SetPointDataReflectionType.
    /// </summary>
    [Serializable]
    // 医用电子体温计往返测数据
    public class MedicalElectronicThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
    {
        [JsonIgnore]
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(MedicalElectronicThermometerSetPointData);
            }
        }

        public MedicalElectronicThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {

        }
    }

    /// <summary>
    /// 医用电子体温计数据
    /// </summary>
    [Serializable]
    public class MedicalElectronicThermometerSetPointData : ThermometerSetPointDataBase
    {
        public MedicalElectronicThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            
        }

        public override bool Calculate()
        {
            // Reference temperatures are still calculated for invalid data so they can be shown,
            // but the point reports failure.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }

            TemperatureUUTInfo uutInfo = this.TestData.UUTInfo as TemperatureUUTInfo;

            Temperature sp = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            // The tolerance is looked up at the set point in its own unit, before any averaging.
            TemperatureRange tolerance = uutInfo.GetTolerance(sp);
            ToleranceValue.SetToleranceValue(tolerance, this.TestData.UUTDecimalDigits);

            CalculateAverage();

            if (!CalculateRefData())
                return false;

            // Error is the reading average minus the reference, e.g. 37.05 against 37.00 gives
            // 0.05 and a correction of -0.05.
            this.Delta_t = UUTAverage - RealTemperature;
            this.Corrected_t = -Delta_t;
            
            Temperature deltaT = new Temperature(Delta_t, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            // The error is checked as a span in the set point unit, so it is compared with the
            // tolerance width, not an absolute temperature.
            Passed = tolerance.Contains_Span(deltaT);

            return true;
        }

       
    }

    [Serializable]
    public class MedicalElectronicThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        [JsonIgnore]
        public override Type SetPointDataFinalResultReflectionType
        {
            get
            {
                return typeof(MedicalElectronicThermometerRoundTripSetPointData);
            }
        }

        public MedicalElectronicThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
        }

        protected override void AfterCalculateIndicatorResult()
        {
            // The final result passes only on the reading error check.
            Passed = IsReadingErrorPassed;
        }

        protected override void ClearResult()
        {
            base.ClearResult();
            Passed = null;
        }
    }
}
