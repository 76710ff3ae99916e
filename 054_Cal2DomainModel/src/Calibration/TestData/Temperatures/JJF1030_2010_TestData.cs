/*
 * Holds the calibration test data for a thermostatic bath, which has one sub-item that carries the
 * stability and uniformity tests. The constructor first builds the sub-items and then sets decimal
 * digits, because the digit setup reads the bath item without a null check. Calculate clears old
 * results, lets the bath item evaluate and append failure text, and then derives the overall pass
 * state. DataMapping maps base and bath data, then fills any missing converted temperature
 * readings from the references' electrical readings. The collections of reference devices,
 * controllers and fields are filled from the bath set points, with duplicates removed by DeviceID.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Temperature test data whose only test item is the thermostatic bath; it has no visual check
    /// items.
    /// </summary>
    [Serializable()]
    public class JJF1030_2010_TestData : TemperatureTestData
    {
        #region 子測試項目
        /// <summary>
        /// 恆溫槽測試項目
        /// </summary>
        JJF1030_2010_ThermostaticBathTestDataItem _TestItemOfThermostaticBath;
        #endregion

        #region 建構子
        /// <summary>
        /// The base constructor runs first with the UUT info and profile. InitialCalibrationItems
        /// must come before Initialize, since InitializeDecimalDigits calls into
        /// TestItemOfThermostaticBath and would throw if it were still null.
        /// </summary>
        public JJF1030_2010_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            //创建校正项目
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }
        #endregion

        #region 屬性
        /// <summary>
        ///  測試項目集合
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // Builds a new collection on every read, so adding to or removing from the
                // returned collection does not change this object. It holds exactly one entry,
                // which is null if the bath item has not been created.
                return new ObservableCollection<TestItemBase>() 
                {
                    TestItemOfThermostaticBath,
                };
            }
        }

        /// <summary>
        /// 外觀檢查的測試項目
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            // Always a new empty collection: this test data defines no visual inspection items.
            get { return new ObservableCollection<TestItemBase>(); }
        }

        /// <summary>
        /// 恆溫槽測試項目
        /// </summary>
        public JJF1030_2010_ThermostaticBathTestDataItem TestItemOfThermostaticBath
        {
            get { return _TestItemOfThermostaticBath; }
            set
            {
                // Assigns through the base SetPropertyValue helper, passing an expression that
                // names this property, instead of writing the field directly.
                SetPropertyValue(ref _TestItemOfThermostaticBath, value, () => TestItemOfThermostaticBath);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 按照校準項目創建校正項目
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            var currentItems = GetCurrentCalItemsSetting(calItemsSetting);

            #region 恆溫槽檢定項目
            // Each part is created only when null, so repeated calls keep existing items and their
            // data and add only what is missing. New stability and uniformity items start checked
            // and in the InCalibration state.
            if (TestItemOfThermostaticBath == null)
                TestItemOfThermostaticBath = new JJF1030_2010_ThermostaticBathTestDataItem(this);

            if (TestItemOfThermostaticBath.TestItemOfStability == null)
                TestItemOfThermostaticBath.TestItemOfStability = new ThermostaticBathStabilityTestItem("Stability")
                { 
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration 
                };

            if (TestItemOfThermostaticBath.TestItemOfUniformity == null)
                TestItemOfThermostaticBath.TestItemOfUniformity = new ThermostaticBathUniformityTestItem("Uniformity")
                { 
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration 
                };
            #endregion
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 設定Profile數據後的方法
        /// </summary>
        /// <param name="profile"></param>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves the current Profile and the sub-item profiles unchanged.
            if (profile == null)
                return;
            Profile = profile;

            #region 初始化所有子測試項目的 Profile

            // The bath item receives the same profile so its own setup follows the new settings.
            if (this.TestItemOfThermostaticBath != null)
                this.TestItemOfThermostaticBath.Initialize(profile);

            #endregion
        }

        /// <summary>
        /// 初始化所有小數位數
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            // UUT values get 4 decimal digits and the _T values get 2; the bath item then sets its
            // own digits.
            this.UUTDecimalDigits = 4; //UUT的儲存對象物件的溫度都是使用攝氏
            this.UUTDecimalDigits_T = 2;

            //恆溫槽
            this.TestItemOfThermostaticBath.InitializeDecimalDigits();
        }

        /// <summary>
        /// 計算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Resets TestResult to InCalibration, empties NoPassContent and clears the bath item's
            // results, so nothing from an earlier run carries into this one.
            this.ClearResultData();

            #region 計算各測試項目

            // The bath item sets its own TestItemStatus and appends the description of any failure
            // to the shared builder.
            TestItemOfThermostaticBath.Calculate(noPassContentStringBuilder);

            #endregion

            #region 計算成功與失敗

            NoPassContent = noPassContentStringBuilder.ToString();

            // Passes only if every item is Pass or NotCalibration; any other status, InCalibration
            // included, counts as a failure. For example, a bath item left UnPass gives false, and
            // TestResult becomes UnPass.
            bool result = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                                             t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (result)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// 計算所有設定點的結果數據(包含子計算方法)
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            #region 計算各測試項目

            // Unlike Calculate, this clears nothing and does not set TestResult or NoPassContent.
            // It only returns whether the bath item ended Pass or NotCalibration, and the failure
            // text goes to the caller's builder.
            TestItemOfThermostaticBath.Calculate(noPassContentStringBuilder);

            #endregion

            return TestItemOfThermostaticBath.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                   TestItemOfThermostaticBath.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// 清除實驗數據
        /// </summary>
        public override void Clear()
        {
            // Clear resets the overall status and the bath item through ClearData, while
            // ClearResultData below calls the bath item's ClearResultData instead.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            if (this.TestItemOfThermostaticBath != null)
            {
                this.TestItemOfThermostaticBath.ClearData();
            }
        }

        /// <summary>
        /// 清除计算结果数据
        /// </summary>
        public override void ClearResultData()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            if (this.TestItemOfThermostaticBath != null)
            {
                this.TestItemOfThermostaticBath.ClearResultData();
            }
        }

        /// <summary>
        /// 判斷資料是否可結案
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // With every item NotCalibration there is nothing to close, so the data is rejected
            // first.
            if (this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) //所有測試項目都沒有檢定
                return false;

            // When the visual check does not pass, the data counts as closable without validating
            // the bath data; only after a passing visual check does the bath item's own validation
            // decide.
            if (!GetIsVisualTestItemPass())
                return true;

            if (!this.TestItemOfThermostaticBath.IsValidData())
                return false;

            return true;
        }

        /// <summary>
        /// 測試數據賦值
        /// </summary>
        public override void AssignmentData()
        {
            this.TestItemOfThermostaticBath.AssignmentData();
        }

        /// <summary>
        /// 映射子类与父类值
        /// </summary>
        public override void DataMapping()
        {
            // Order matters: base mapping first, then the bath item maps from this object, and the
            // temperature fill-in last, since it walks the bath set points that mapping provides.
            base.DataMapping();

            this.TestItemOfThermostaticBath.DataMapping(this);

            CompatibleTemperatureData();
        }

        /// <summary>
        /// 更新所有的 setPoint数据引用 到 TestData
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Runs only for a checked bath item. Each device is added only if no entry with the
            // same DeviceID is already there, so a reference used at three set points is added
            // once, and the first instance met is the one kept.
            if (this.TestItemOfThermostaticBath.IsCheck && this.TestItemOfThermostaticBath.SetPointDatas != null)
            {
                foreach (ThermostaicBathSetPointData spData in TestItemOfThermostaticBath.SetPointDatas)
                {
                    if (spData.Reference != null)
                    {
                        var reference = this.TemperatureReferences.FirstOrDefault(t => t.DeviceID == spData.Reference.DeviceID);
                        if (reference == null) this.TemperatureReferences.Add(spData.Reference);
                    }

                    if (spData.Reference2 != null)
                    {
                        var reference = this.TemperatureReferences.FirstOrDefault(t => t.DeviceID == spData.Reference2.DeviceID);
                        if (reference == null) this.TemperatureReferences.Add(spData.Reference2);
                    }

                    if (spData.EReference != null)
                    {
                        var reference = this.ElectricalReferences.FirstOrDefault(t => t.DeviceID == spData.EReference.DeviceID);
                        if (reference == null) this.ElectricalReferences.Add(spData.EReference);
                    }

                    if (spData.TemperatureController != null)
                    {
                        var obj = this.TemperatureControllers.FirstOrDefault(t => t.DeviceID == spData.TemperatureController.DeviceID);
                        if (obj == null) this.TemperatureControllers.Add(spData.TemperatureController);
                    }

                    if (spData.TemperatureField != null)
                    {
                        var obj = this.TemperatureFields.FirstOrDefault(t => t.DeviceID == spData.TemperatureField.DeviceID);
                        if (obj == null) this.TemperatureFields.Add(spData.TemperatureField);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 溫度兼容方法
        /// </summary>
        private void CompatibleTemperatureData()
        {
            // Fills RefData_T (readings in temperature) only where it is null, so conversions that
            // already exist are never recomputed or overwritten.
            if (TestItemOfThermostaticBath != null && TestItemOfThermostaticBath.SetPointDatas != null)
            {
                // The technical indicator is fetched again for each reference before use, so one
                // variable serves both Ref1 and Ref2.
                TSensorTechnicalIndicator technicalIndicator = null;
                foreach (ThermostaicBathSetPointData setPointData in TestItemOfThermostaticBath.SetPointDatas)
                {
                    // Set points without position data and null position entries are skipped
                    // instead of failing the whole mapping.
                    if (setPointData.PositionSetPointDatas == null)
                    {
                        continue;
                    }
                    foreach (ThermostaicBathPositionSetPointData item in setPointData.PositionSetPointDatas)
                    {
                        if (item == null)
                        {
                            continue;
                        }

                        SetPointDataValue temp = null;

                        // Ref1 readings are converted only when a first reference device is set,
                        // because its sensor data and electrical unit drive the conversion.
                        if (item.Ref1.RefData_T == null && setPointData.Reference != null)
                        {
                            technicalIndicator = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                            item.Ref1.RefData_T = new ObservableCollection<SetPointDataValue>();
                            foreach(SetPointDataValue value in item.Ref1.RefData)
                            {
                                temp = new SetPointDataValue();

                                // Each raw reading is taken as a quantity in the reference's
                                // ElectricUnit and converted through the sensor's technical
                                // indicator into the set point's temperature unit. The converted
                                // values keep the reading order and take the uniformity decimal
                                // digits.
                                temp.Value = (double)TSensorConverterHelper.GetReferenceSensorTemperature(
                                                technicalIndicator, new PhysicalQuantity(value.Value, setPointData.Reference.ElectricUnit),
                                                setPointData.TemperatureSetPoint.Unit).Value;
                                temp.DecimalDigits = setPointData.UniformityDecimalDigits_T;

                                item.Ref1.RefData_T.Add(temp);
                            }
                        }

                        // Same conversion for the second reference, driven by Reference2's sensor
                        // data and electrical unit.
                        if (item.Ref2.RefData_T == null && setPointData.Reference2 != null)
                        {
                            technicalIndicator = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                            item.Ref2.RefData_T = new ObservableCollection<SetPointDataValue>();
                            foreach (SetPointDataValue value in item.Ref2.RefData)
                            {
                                temp = new SetPointDataValue();

                                temp.Value = (double)TSensorConverterHelper.GetReferenceSensorTemperature(
                                                technicalIndicator, new PhysicalQuantity(value.Value, setPointData.Reference2.ElectricUnit),
                                                setPointData.TemperatureSetPoint.Unit).Value;
                                // The Ref2 values take the same uniformity decimal digits as those
                                // of Ref1.
                                temp.DecimalDigits = setPointData.UniformityDecimalDigits_T;

                                item.Ref2.RefData_T.Add(temp);
                            }
                        }
                    }
                }
            }
        }
    }
}
