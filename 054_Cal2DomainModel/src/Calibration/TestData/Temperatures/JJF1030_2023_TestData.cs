/*
 * Holds the results of a thermostatic bath calibration. Its one top-level test item is a bath item
 * that carries stability, uniformity, heating-rate and cooling-rate sub-items. The constructor
 * fills in any missing sub-items before setting decimal digits, because digit setup reads the bath
 * item. Calculate clears old results, lets the bath item append failure text to a shared
 * StringBuilder, and derives the overall pass from TestItems. DataMapping hands off to the bath
 * item and then fills in missing reference temperatures from electrical readings, and the
 * reference update gathers each set point's devices into the shared device lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase.Temperatures;
using System.ComponentModel.Composition;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Newtonsoft.Json;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1030_2023_TestData : TemperatureTestData
    {
        /// <summary>
        /// The order matters. InitialCalibrationItems creates TestItemOfThermostaticBath, and
        /// Initialize then dereferences it through InitializeDecimalDigits, so swapping the two
        /// calls would hit a null item.
        /// </summary>
        public JJF1030_2023_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        #region 属性

        /// <summary>
        /// A new collection is built on every get, so adding to the returned collection changes
        /// nothing here. It holds just the bath item, which is what Calculate and IsValidData scan.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfThermostaticBath };
            }
        }

        /// <summary>
        /// Always empty, since this test data defines no visual inspection item.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>();
            }
        }

        private JJF1030_2023_ThermostaticBathTestDataItem _TestItemOfThermostaticBath;

        public JJF1030_2023_ThermostaticBathTestDataItem TestItemOfThermostaticBath
        {
            get
            {
                return _TestItemOfThermostaticBath;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfThermostaticBath, value, () => TestItemOfThermostaticBath);
            }
        }

        /// <summary>
        /// Each sub-item is created only when it is null, so items restored from saved data are
        /// kept as they are. Newly created sub-items start checked and InCalibration, so all four
        /// take part in the calculation by default.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> curCalItems = GetCurrentCalItemsSetting(calItemsSetting);
            if (TestItemOfThermostaticBath == null)
                TestItemOfThermostaticBath = new JJF1030_2023_ThermostaticBathTestDataItem(this);
            if (TestItemOfThermostaticBath.TestItemOfStability == null)
                TestItemOfThermostaticBath.TestItemOfStability = new ThermostaticBathStabilityTestItem("Stability")
                {
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                };
            if (TestItemOfThermostaticBath.TestItemOfUniformity == null)
                TestItemOfThermostaticBath.TestItemOfUniformity = new ThermostaticBathUniformityTestItem("Uniformity")
                {
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                };
            if (TestItemOfThermostaticBath.TestItemOfTemperatureIncreasingRate == null)
                TestItemOfThermostaticBath.TestItemOfTemperatureIncreasingRate = new ThermostaticBathControlRateTestItem("TemperatureIncreasingRate")
                {
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                };
            if (TestItemOfThermostaticBath.TestItemOfTemperatureDecreasingRate == null)
                TestItemOfThermostaticBath.TestItemOfTemperatureDecreasingRate = new ThermostaticBathControlRateTestItem("TemperatureDecreasingRate")
                {
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                };
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile is ignored, which leaves the current Profile and the bath item's settings
        /// unchanged.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            Profile = profile;
            TestItemOfThermostaticBath?.Initialize(profile);
        }

        /// <summary>
        /// The digits are fixed at 4 for UUT values and 2 for temperature values, whatever the
        /// profile or UUT says. The bath item then applies its own digits, so it must already
        /// exist, which the constructor ensures.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            UUTDecimalDigits = 4;
            UUTDecimalDigits_T = 2;
            TestItemOfThermostaticBath.InitializeDecimalDigits();
        }
        #endregion

        #region 方法 Method

        /// <summary>
        /// Old results are cleared first so that statuses and failure text from an earlier run do
        /// not leak into this one. For example, if the bath item ends Pass or NotCalibration,
        /// isValid is true and TestResult becomes Pass. If it ends UnPass or is still
        /// InCalibration, TestResult becomes UnPass.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            ClearResultData();
            TestItemOfThermostaticBath.Calculate(noPassContentStringBuilder);
            NoPassContent = noPassContentStringBuilder.ToString();

            // NotCalibration is accepted alongside Pass, so an item that was not calibrated does
            // not fail the record.
            bool isValid = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);//计算合格

            if (isValid)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return isValid;
        }

        /// <summary>
        /// Unlike Calculate, this neither clears earlier results nor sets TestResult or
        /// NoPassContent. It only appends the bath failures to the caller's builder and reports
        /// whether the bath item's status is Pass or NotCalibration.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfThermostaticBath.Calculate(noPassContentStringBuilder);
            return TestItemOfThermostaticBath.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfThermostaticBath.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }


        /// <summary>
        /// Clear wipes the measured data through ClearData, while ClearResultData below keeps the
        /// data and resets only the results.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfThermostaticBath != null)
            {
                TestItemOfThermostaticBath.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfThermostaticBath != null)
            {
                TestItemOfThermostaticBath.ClearResultData();
            }
        }

        /// <summary>
        /// The data is invalid when every item is NotCalibration. When the visual items do not
        /// pass, true is returned without checking the bath data; otherwise the answer comes from
        /// the bath item.
        /// </summary>
        public override bool IsValidData()
        {
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            if (!GetIsVisualTestItemPass())
                return true;
            if (!TestItemOfThermostaticBath.IsValidData()) return false;
            return true;
        }
        public override void AssignmentData()
        {
            TestItemOfThermostaticBath.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfThermostaticBath.DataMapping(this);
            CompatibleTemperatureData();
        }

        /// <summary>
        /// This runs only when the bath item is checked. For each set point, each of the five
        /// device slots is added to its list only if no device with the same DeviceID is already
        /// there, so a device shared by several set points appears once. Both Reference and
        /// Reference2 go into TemperatureReferences.
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            if (TestItemOfThermostaticBath.IsCheck && TestItemOfThermostaticBath.SetPointDatas != null)
            {
                foreach (ThermostaicBathSetPointData item in TestItemOfThermostaticBath.SetPointDatas)
                {
                    if (item.Reference != null)
                    {
                        LabDevice labDevice = TemperatureReferences.FirstOrDefault(t => t.DeviceID == item.Reference.DeviceID);
                        if (labDevice == null)
                            TemperatureReferences.Add(item.Reference);
                    }
                    if (item.Reference2 != null)
                    {
                        LabDevice labDevice = TemperatureReferences.FirstOrDefault(t => t.DeviceID == item.Reference2.DeviceID);
                        if (labDevice == null)
                            TemperatureReferences.Add(item.Reference2);
                    }
                    if (item.EReference != null)
                    {
                        LabDevice labDevice = ElectricalReferences.FirstOrDefault(t => t.DeviceID == item.EReference.DeviceID);
                        if (labDevice == null)
                            ElectricalReferences.Add(item.EReference);
                    }
                    if (item.TemperatureController != null)
                    {
                        LabDevice labDevice = TemperatureControllers.FirstOrDefault(t => t.DeviceID == item.TemperatureController.DeviceID);
                        if (labDevice == null)
                            TemperatureControllers.Add(item.TemperatureController);


                    }
                    if (item.TemperatureField != null)
                    {
                        LabDevice labDevice = TemperatureFields.FirstOrDefault(t => t.DeviceID == item.TemperatureField.DeviceID);
                        if (labDevice == null)
                            TemperatureFields.Add(item.TemperatureField);
                    }



                }
            }
        }

        /// <summary>
        /// 数据兼容处理：参考器温度数据缺失时，由参考器电学数据换算补全
        /// </summary>
        private void CompatibleTemperatureData()
        {
            // Without the bath item or its set point list there is nothing to convert.
            if (TestItemOfThermostaticBath == null || TestItemOfThermostaticBath.SetPointDatas == null)
                return;

            // This is shared by both references and all set points, and it is reassigned before
            // each use, so no indicator carries over between devices.
            TSensorTechnicalIndicator tSensorTechnicalIndicator = null;

            foreach (var ttSetPoint in TestItemOfThermostaticBath.SetPointDatas)
            {
                if (ttSetPoint.PositionSetPointDatas == null)
                    continue;

                foreach (var ttSetPosition in ttSetPoint.PositionSetPointDatas)
                {

                    if (ttSetPosition is null)
                        continue;

                    SetPointDataValue c1 = null;

                    // A position is converted only when it has no temperature readings and its set
                    // point has a reference device. Existing RefData_T is never overwritten, so
                    // mapping twice gives the same result. Each electrical value in RefData
                    // becomes one temperature in the same order. The conversion uses the
                    // reference's sensor indicator, its ElectricUnit and the set point's
                    // temperature unit, and each value is tagged with UniformityDecimalDigits_T.
                    if (ttSetPosition.Ref1.RefData_T == null &&
                        ttSetPoint.Reference != null)
                    {
                        tSensorTechnicalIndicator = ttSetPoint.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();

                        ttSetPosition.Ref1.RefData_T = new ObservableCollection<SetPointDataValue>();
                        foreach (var refData in ttSetPosition.Ref1.RefData)
                        {
                            c1 = new SetPointDataValue();
                            c1.Value = TSensorConverterHelper.GetReferenceSensorTemperature(tSensorTechnicalIndicator, new PhysicalQuantity(refData.Value, ttSetPoint.Reference.ElectricUnit), ttSetPoint.TemperatureSetPoint.Unit).Value;
                            c1.DecimalDigits = ttSetPoint.UniformityDecimalDigits_T;
                            ttSetPosition.Ref1.RefData_T.Add(c1);
                        }
                    }

                    // This repeats the conversion for the second reference channel, using
                    // Reference2's sensor indicator and ElectricUnit in place of the first
                    // reference's.
                    if (ttSetPosition.Ref2.RefData_T == null &&
                        ttSetPoint.Reference2 != null)
                    {
                        tSensorTechnicalIndicator = ttSetPoint.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();

                        ttSetPosition.Ref2.RefData_T = new ObservableCollection<SetPointDataValue>();
                        foreach (var refData in ttSetPosition.Ref2.RefData)
                        {
                            c1 = new SetPointDataValue();
                            c1.Value = TSensorConverterHelper.GetReferenceSensorTemperature(tSensorTechnicalIndicator, new PhysicalQuantity(refData.Value, ttSetPoint.Reference2.ElectricUnit), ttSetPoint.TemperatureSetPoint.Unit).Value;
                            c1.DecimalDigits = ttSetPoint.UniformityDecimalDigits_T;
                            ttSetPosition.Ref2.RefData_T.Add(c1);
                        }
                    }
                }
            }
        }


        #endregion
    }
}
