/*
 * Evaluates a thermal-simulation calibration point from two sets of readings, one taken at 9
 * minutes and one at 45 minutes, each held in a sub set point created in the constructor.
 * AssignmentData and ValidData prepare and check the readings in both sub set points. Calculate
 * then averages them, obtains their reference temperatures, and derives the thermal simulation
 * error and the 9-to-45-minute rise ratio that together decide Passed. Each numeric result has a
 * string twin formatted through TestData.UUTDecimalDigits, so TestData must be set before any
 * formatting setter runs. Device, reference and clearing calls are forwarded to both sub set
 * points, 9-minute first.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// Holds no readings of its own; every result here is derived from the two sub set points plus
    /// CurrentPointInfo.
    /// </summary>
    [Serializable]
    public class TemperatureThermalSimulationCurrentSetPointDataBase : TemperatureSetPointDataBase
    {

        /// <summary>
        /// 9分钟采样点数据
        /// </summary>
        private TemperatureThermalSimulationSubSetPointDataBase _SubSetPointData9Mins;

        /// <summary>
        /// 45分钟采样点数据
        /// </summary>
        private TemperatureThermalSimulationSubSetPointDataBase _SubSetPointData45Mins;

        /// <summary>
        /// 热模拟误差是否合格
        /// </summary>
        private Boolean? _IsThermalSimulationErrorPassed;

        /// <summary>
        /// 热模拟误差
        /// </summary>
        private double _ThermalSimulationError = double.NaN;

        /// <summary>
        /// 热模拟误差字符串
        /// </summary>
        private string _ThermalSimulationErrorString;

        /// <summary>
        /// 允许的最大热模拟误差
        /// </summary>
        private double _ToleranceOfMaxThermalSimulationError;

        /// <summary>
        /// 允许的最大热模拟误差字符串
        /// </summary>
        private string _ToleranceOfMaxThermalSimulationErrorString;

        /// <summary>
        /// 时间常数是否合格
        /// </summary>
        private Boolean? _IsTimeConstantPassed;

        /// <summary>
        /// 附加温度变化量
        /// </summary>
        private double _addTActual9Mins;

        /// <summary>
        /// 附加温度变化量字符串
        /// </summary>
        private string _addTActual9MinsString;

        /// <summary>
        /// 附加温度上升比率
        /// </summary>
        private double _AdditionalTemperatureRiseRatio;

        /// <summary>
        /// 附加温度上升比率字符串
        /// </summary>
        private string _AdditionalTemperatureRiseRatioString;

        /// <summary>
        /// 允许的最大时间常数误差
        /// </summary>
        private double _ToleranceOfAdditionalTemperatureRiseRatio = 0.632;

        /// <summary>
        /// 允许的最大时间常数误差字符串
        /// </summary>
        private string _ToleranceOfAdditionalTemperatureRiseRatioString;


        /// <summary>
        /// Supplies AdditionTemperature, the rise Calculate treats as expected; Calculate reads it
        /// without a null check, so it must be set before calculating.
        /// </summary>
        private Calibration.CalibrationPoint.Temperatures.ThermalSimulationCurrentPointInfo _CurrentPointInfo;

        public TemperatureThermalSimulationSubSetPointDataBase SubSetPointData9Mins
        {
            get { return _SubSetPointData9Mins; }
            set { SetPropertyValue(ref _SubSetPointData9Mins, value, () => SubSetPointData9Mins); }
        }

        public TemperatureThermalSimulationSubSetPointDataBase SubSetPointData45Mins
        {
            get { return _SubSetPointData45Mins; }
            set { SetPropertyValue(ref _SubSetPointData45Mins, value, () => SubSetPointData45Mins); }
        }

        public Boolean? IsThermalSimulationErrorPassed
        {
            get { return _IsThermalSimulationErrorPassed; }
            set { SetPropertyValue(ref _IsThermalSimulationErrorPassed, value, () => IsThermalSimulationErrorPassed); }
        }

        public double ThermalSimulationError
        {
            get { return _ThermalSimulationError; }
            set
            {
                // NaN, the initial and cleared value, is shown as "/" instead of being rounded;
                // any other value is rounded to the UUT decimal digits.
                if(double.IsNaN(value))
                {
                    ThermalSimulationErrorString = "/";
                }
                else
                {
                    ThermalSimulationErrorString = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }
                SetPropertyValue(ref _ThermalSimulationError, value, () => ThermalSimulationError);
            }
        }

        public String ThermalSimulationErrorString
        {
            get { return _ThermalSimulationErrorString; }
            set
            {
                SetPropertyValue(ref _ThermalSimulationErrorString, value, () => ThermalSimulationErrorString);
            }
        }

        public double ToleranceOfMaxThermalSimulationError
        {
            get { return _ToleranceOfMaxThermalSimulationError; }
            set
            {
                // NaN must be caught before the decimal cast, because casting NaN to decimal
                // throws OverflowException. Other values are shown unrounded after a "±", e.g. 0.5
                // becomes "±0.5".
                if (double.IsNaN(value))
                {
                    ToleranceOfMaxThermalSimulationErrorString = "";

                }
                else
                {
                    ToleranceOfMaxThermalSimulationErrorString = string.Format("±{0}",((decimal)value).ToString());
                }
                SetPropertyValue(ref _ToleranceOfMaxThermalSimulationError, value, () => ToleranceOfMaxThermalSimulationError);
            }
        }

        public String ToleranceOfMaxThermalSimulationErrorString
        {
            get { return _ToleranceOfMaxThermalSimulationErrorString; }
            set
            {
                SetPropertyValue(ref _ToleranceOfMaxThermalSimulationErrorString, value,
                    () => ToleranceOfMaxThermalSimulationErrorString);
            }
        }

        public Boolean? IsTimeConstantPassed
        {
            get { return _IsTimeConstantPassed; }
            set { SetPropertyValue(ref _IsTimeConstantPassed, value, () => IsTimeConstantPassed); }
        }

        public double addTActual9Mins
        {
            get { return _addTActual9Mins; }
            set
            {
                // Formatting reads TestData.UUTDecimalDigits, so TestData has to be assigned
                // before this setter is used.
                addTActual9MinsString = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _addTActual9Mins, value, () => addTActual9Mins);
            }
        }

        public String addTActual9MinsString
        {
            get { return _addTActual9MinsString; }
            set
            {
                SetPropertyValue(ref _addTActual9MinsString, value,
                    () => addTActual9MinsString);
            }
        }


        public double AdditionalTemperatureRiseRatio
        {
            get { return _AdditionalTemperatureRiseRatio; }
            set
            {
                // The ratio string is rounded with the UUT reading digits, not with a separate
                // ratio precision.
                AdditionalTemperatureRiseRatioString = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AdditionalTemperatureRiseRatio, value, () => AdditionalTemperatureRiseRatio);
            }
        }

        public String AdditionalTemperatureRiseRatioString
        {
            get { return _AdditionalTemperatureRiseRatioString; }
            set
            {
                SetPropertyValue(ref _AdditionalTemperatureRiseRatioString, value,
                    () => AdditionalTemperatureRiseRatioString);
            }
        }

        /// <summary>
        /// The 0.632 default comes from the field initializer, which bypasses this setter, so the
        /// string twin stays null until a value is assigned here. Calculate compares the ratio with
        /// this value using a strict greater-than.
        /// </summary>
        public double ToleranceOfAdditionalTemperatureRiseRatio
        {
            get { return _ToleranceOfAdditionalTemperatureRiseRatio; }
            set
            {
                ToleranceOfAdditionalTemperatureRiseRatioString = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _ToleranceOfAdditionalTemperatureRiseRatio, value, () => ToleranceOfAdditionalTemperatureRiseRatio);
            }
        }

        public String ToleranceOfAdditionalTemperatureRiseRatioString
        {
            get { return _ToleranceOfAdditionalTemperatureRiseRatioString; }
            set
            {
                SetPropertyValue(ref _ToleranceOfAdditionalTemperatureRiseRatioString, value,
                    () => ToleranceOfAdditionalTemperatureRiseRatioString);
            }
        }

        public Calibration.CalibrationPoint.Temperatures.ThermalSimulationCurrentPointInfo CurrentPointInfo
        {
            get { return _CurrentPointInfo; }
            set
            {
                SetPropertyValue(ref _CurrentPointInfo, value, () => CurrentPointInfo);
            }
        }


        /// <summary>
        /// Both sub set points receive the same calibration point and test data and the ascending
        /// trip type. TestData is assigned first so that anything formatted afterwards can read its
        /// digit settings.
        /// </summary>
        public TemperatureThermalSimulationCurrentSetPointDataBase(Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo point, Calibration.CalibrationPoint.Temperatures.ThermalSimulationCurrentPointInfo currentPointInfo, Cal2.DomainModel.Calibration.TestData.TestDataBase testData)
        {
            TestData = testData;

            CalibrationPoint = point;
            SetPoint = point.SetPoint;

            CurrentPointInfo = currentPointInfo;

            SubSetPointData9Mins = new TemperatureThermalSimulationSubSetPointDataBase(point, testData, SetPointDataTripType.Asc);
            SubSetPointData45Mins = new TemperatureThermalSimulationSubSetPointDataBase(point, testData, SetPointDataTripType.Asc);

        }

        /// <summary>
        /// Only the sub set points' common data is copied, 9-minute to 9-minute and 45-minute to
        /// 45-minute. A source of any other type is ignored, and the results on this object are
        /// left as they are.
        /// </summary>
        public override void ImportCommonData(TemperatureSetPointDataBase spData)
        {
            var d = spData as TemperatureThermalSimulationCurrentSetPointDataBase;
            if (d == null) return;
            SubSetPointData9Mins.ImportCommonData(d.SubSetPointData9Mins);
            SubSetPointData45Mins.ImportCommonData(d.SubSetPointData45Mins);
        }

        /// <summary>
        /// Clears the readings in both sub set points, then their results. The results held on this
        /// object itself (errors, ratio, pass flags) are reset as well.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            SubSetPointData9Mins.ClearTestData();
            SubSetPointData45Mins.ClearTestData();
            // Each sub set point's ClearTestData already clears its own results, so this call
            // repeats that for them before resetting the values held on this object.
            ClearResultData();
        }

        public override void ClearResultData()
        {
            
            SubSetPointData9Mins.ClearResultData();
            SubSetPointData45Mins.ClearResultData();
            IsThermalSimulationErrorPassed = null;
            // Assigning NaN through the setter also sets ThermalSimulationErrorString to "/".
            // ToleranceOfMaxThermalSimulationError and the ratio tolerance are not reset here.
            ThermalSimulationError = double.NaN;
            IsTimeConstantPassed = null;
            // These two values are reset through SetPropertyValue rather than their setters, which
            // would format 0 into the string twins. The strings are then set to null, so cleared
            // rows show nothing.
            SetPropertyValue(ref _addTActual9Mins, 0, () => addTActual9Mins);
            addTActual9MinsString = null;
            SetPropertyValue(ref _AdditionalTemperatureRiseRatio, 0, () => AdditionalTemperatureRiseRatio);
            AdditionalTemperatureRiseRatioString = null;
            Passed = null;
        }

        /// <summary>
        /// Only the sub set points' UUT readings get new digits. Strings already formatted on this
        /// object keep their old rounding until their values are set again.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            SubSetPointData9Mins.SetDataDecimalDigits();
            SubSetPointData45Mins.SetDataDecimalDigits();
        }

        public override bool ValidData()
        {
            // Normally both sub set points must hold complete readings. For the two JBT8450 test
            // data types, when the time constant item is NotCalibration, only the 45-minute
            // readings are checked. Every other test data type always needs both.
            var t = SubSetPointData9Mins.ValidData() && SubSetPointData45Mins.ValidData();
            if (TestData is TestData.Temperatures.JBT8450_2005_TestData)
            {
                TestData.Temperatures.JBT8450_2005_TestData x = TestData as TestData.Temperatures.JBT8450_2005_TestData;
                if (x.TestItemOfThermalSimulation.TestItemOfTimeConstant.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
                    t = SubSetPointData45Mins.ValidData();
             
            }
            else if (TestData is TestData.Temperatures.JBT8450_2016_TestData)
            {
                TestData.Temperatures.JBT8450_2016_TestData x = TestData as TestData.Temperatures.JBT8450_2016_TestData;
                if (x.TestItemOfThermalSimulation.TestItemOfTimeConstant.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
                    t = SubSetPointData45Mins.ValidData();
            }


            return t;
        }

        public override void AssignmentData()
        {

            SubSetPointData9Mins.AssignmentData();
            SubSetPointData45Mins.AssignmentData();
        }

        public override bool Calculate()
        {
            // TestData.UUTInfo must be a TemperatureUUTInfo, because the as-cast result is
            // dereferenced.
            var uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temp = new Temperature(CalibrationPoint.SetPoint,
                                                Selbera.Domain.Thermology.TemperatureUnit.Parse(
                                                    CalibrationPoint.Unit));

            // The tolerance is looked up at the set point in its own unit. Its upper bound only
            // feeds the displayed maximum error, while the pass decision below tests against the
            // whole tolerance.
            var tolerance = uutInfo.GetTolerance(temp);
            ToleranceOfMaxThermalSimulationError = tolerance.Upper.Value;

            // Averages are computed before CalculateRefData. If either reference calculation
            // fails, the method returns false with the tolerance and averages already updated and
            // the previous results untouched.
            SubSetPointData9Mins.CalculateAverage();
            SubSetPointData45Mins.CalculateAverage();

            if (!SubSetPointData9Mins.CalculateRefData()
                || !SubSetPointData45Mins.CalculateRefData())
                return false;


            var addTChamber = CurrentPointInfo.AdditionTemperature;

            // Rise at 45 minutes is the UUT average minus the reference temperature. Example: UUT
            // 52.0 and reference 40.0 give 12.0; with AdditionTemperature 11.8 the thermal
            // simulation error is 0.2.
            var addTActual = SubSetPointData45Mins.UUTAverage - SubSetPointData45Mins.RealTemperature;

            ThermalSimulationError =
                addTActual - addTChamber;

            Temperature errTe = new Temperature(ThermalSimulationError,
                                                 Selbera.Domain.Thermology.TemperatureUnit.Parse(
                                                     CalibrationPoint.Unit));

            // The error is wrapped in a Temperature with the point's unit so the tolerance can
            // test it in matching units.
            IsThermalSimulationErrorPassed = tolerance.Contains_Span(errTe);

            // Rise at 9 minutes is computed the same way. Example: UUT 48.0 and reference 40.0
            // give 8.0.
            addTActual9Mins = SubSetPointData9Mins.UUTAverage -
                              SubSetPointData9Mins.RealTemperature;

            // Continuing the example, 8.0 / 12.0 ≈ 0.667, which is above 0.632, so the time
            // constant passes; a ratio exactly equal to the tolerance fails.
            AdditionalTemperatureRiseRatio = addTActual9Mins / addTActual;

            IsTimeConstantPassed = AdditionalTemperatureRiseRatio >
                                   ToleranceOfAdditionalTemperatureRiseRatio;
            // Both checks must be true; a null flag counts as not passed.
            Passed = IsThermalSimulationErrorPassed == true && IsTimeConstantPassed == true;
            return true;
        }

        /// <summary>
        /// The same device is forwarded to each sub set point that exists.
        /// </summary>
        public override void SetReference_T(TestConfiguration.LabDevice device)
        {
            if (SubSetPointData9Mins != null)
            {
                SubSetPointData9Mins.SetReference_T(device);
            }
            if (SubSetPointData45Mins != null)
            {
                SubSetPointData45Mins.SetReference_T(device);
            }
        }

        public override void SetReference_E(TestConfiguration.LabDevice device)
        {
            if (SubSetPointData9Mins != null)
            {
                SubSetPointData9Mins.SetReference_E(device);
            }
            if (SubSetPointData45Mins != null)
            {
                SubSetPointData45Mins.SetReference_E(device);
            }
        }

        /// <summary>
        /// The lists join the 9-minute devices and then the 45-minute ones without removing
        /// duplicates, so a device used by both appears twice.
        /// </summary>
        public override void GetReferences(out List<TestConfiguration.LabDevice> devices_T, out List<TestConfiguration.LabDevice> devices_E)
        {
            devices_T = new List<TestConfiguration.LabDevice>();
            devices_E = new List<TestConfiguration.LabDevice>();
            List<TestConfiguration.LabDevice> temp_T;
            List<TestConfiguration.LabDevice> temp_E;
            if (SubSetPointData9Mins != null)
            {
                SubSetPointData9Mins.GetReferences(out temp_T, out temp_E);
                devices_T.AddRange(temp_T);
                devices_E.AddRange(temp_E);
            }
            if (SubSetPointData45Mins != null)
            {
                SubSetPointData45Mins.GetReferences(out temp_T, out temp_E);
                devices_T.AddRange(temp_T);
                devices_E.AddRange(temp_E);
            }
        }

        /// <summary>
        /// From each sub set point, the first out list goes to the controller list and the second
        /// to the field list, 9-minute entries first.
        /// </summary>
        public override void GetOtherDevices(out List<TestConfiguration.LabDevice> devices_Controller, out List<TestConfiguration.LabDevice> devices_Field)
        {
            devices_Controller = new List<TestConfiguration.LabDevice>();
            devices_Field = new List<TestConfiguration.LabDevice>();
            List<TestConfiguration.LabDevice> temp_T;
            List<TestConfiguration.LabDevice> temp_E;
            if (SubSetPointData9Mins != null)
            {
                SubSetPointData9Mins.GetOtherDevices(out temp_T, out temp_E);
                devices_Controller.AddRange(temp_T);
                devices_Field.AddRange(temp_E);
            }
            if (SubSetPointData45Mins != null)
            {
                SubSetPointData45Mins.GetOtherDevices(out temp_T, out temp_E);
                devices_Controller.AddRange(temp_T);
                devices_Field.AddRange(temp_E);
            }
        }

        public override bool IsValidReference()
        {
            // True only when both sub set points exist and each reports a valid reference.
            return SubSetPointData9Mins != null && SubSetPointData9Mins.IsValidReference() && SubSetPointData45Mins != null && SubSetPointData45Mins.IsValidReference();
        }

        public override void RefreshSetPointDatasReference(TestConfiguration.LabDevice device)
        {
            // The device is forwarded to each sub set point that exists.
            if (SubSetPointData9Mins != null)
            {
                SubSetPointData9Mins.RefreshSetPointDatasReference(device);
            }
            if (SubSetPointData45Mins != null)
            {
                SubSetPointData45Mins.RefreshSetPointDatasReference(device);
            }
        }

        public override void RefreshSetPointDatasOtherDevices(List<TestConfiguration.LabDevice> devices)
        {
            // The same device list is passed to both existing sub set points.
            if (SubSetPointData9Mins != null)
            {
                SubSetPointData9Mins.RefreshSetPointDatasOtherDevices(devices);
            }
            if (SubSetPointData45Mins != null)
            {
                SubSetPointData45Mins.RefreshSetPointDatasOtherDevices(devices);
            }
        }
    }
}
