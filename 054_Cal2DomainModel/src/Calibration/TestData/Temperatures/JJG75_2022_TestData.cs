using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Humidity;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.STDSTC;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Humidity;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.DeviceProfile;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    //声明本类型是可以序列化的
    [Serializable]
    public class JJG75_2022_TestData : TemperatureTestData
    {
        public JJG75_2022_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting) : base(uutInfo, profile)
        {
            //初始化测试项目
            InitialCalibrationItems(calItemsSetting);
            //初始化各个测试数据项目的样本数据，以及最大值，最小值数量。
            Initialize();           
        }

        /// <summary>
        /// 获取校准测试项目列表
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            // A new collection is built on every read, so adding to or removing from the returned
            // collection has no effect on this object.
            get
            {
                //初始化 测试项目 集合
                ObservableCollection<TestItemBase> calibrateItems = new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicator,
                };
                return calibrateItems;
            }
        }
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get 
            {
                ObservableCollection<TestItemBase> SurfaceInspectionItems = new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                };
                return SurfaceInspectionItems;
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 测试项目：表面检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get {return _TestItemOfAppearanceCheck;}
            set {SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        private JJG75_2022_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 测试项目：示值校准
        /// </summary>
        public JJG75_2022_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        private ObservableCollection<SetPointIndexingDataValue> _IndexingPoints;
        /// <summary>
        /// 获取设定的指数点对象特性参数
        /// </summary>
        public ObservableCollection<SetPointIndexingDataValue> IndexingPoints
        {
            get { return _IndexingPoints; }
            set { SetPropertyValue(ref _IndexingPoints, value, () => IndexingPoints); }
        }

        

        /// <summary>
        /// 初始化检测项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> currentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);
            //表面检查
            if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // FirstOrDefault may pass null when the settings have no matching code, and Initialize
            // receives that null.
            TestItemOfAppearanceCheck.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            //测量系统校准器测温校准
            if (TestItemOfIndicator == null)TestItemOfIndicator = new JJG75_2022_IndicatorTestDataItem(this);
            // The sub-items are created only when indication calibration is selected. Existing
            // instances are kept, so their data survives re-initialisation.
            if (TestItemOfIndicator.IsCheck == true)
            {
                //读数误差（不确定度中的重复性相对B类标准不确定度）
                if (TestItemOfIndicator.TestItemOfReadingError == null) TestItemOfIndicator.TestItemOfReadingError = new STDSTCIndicatorTestItem("ReadingError") { IsCheck= true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                //迟滞
                if (TestItemOfIndicator.TestItemOfHysteresisError ==null) {
                    // Hysteresis is checked only for round-trip measurement. Otherwise it is
                    // created unchecked and does not take part in calculation.
                    if (IsRoundTrip) TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError"){IsCheck=true,TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                //数值差                
                if (TestItemOfIndicator.TestItemOfDataDifference == null) {                 
                    // Data difference needs more than one measurement group to compare, so it is
                    // enabled only when Groups > 1.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference"){IsCheck=true,TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
                //稳定性；
                if (TestItemOfIndicator.TestItemOfStability == null) TestItemOfIndicator.TestItemOfStability = new TestResultItemWithError("Stability");
                TestItemOfIndicator.TestItemOfStability.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfIndicator.TestItemOfStability.CalibrationItemCode).FirstOrDefault());
            }
        }

        /// <summary>
        /// 初始化各个测试数据项目的样本数据，以及最大值，最小值数量
        /// </summary>
        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 初始化配置方案。
        /// </summary>
        public override void InitilizeProfile()
        {
            if (TestItemOfIndicator == null) TestItemOfIndicator = new JJG75_2022_IndicatorTestDataItem(this);
            TestItemOfIndicator.InitializeProfile();

        }

        /// <summary>
        /// 初始化配置方案。
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored and the current Profile stays in place.
            if (profile == null) return;
            Profile = profile;
            if (TestItemOfIndicator != null) TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// 更新配置方案。
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;
            Profile = profile;
            if (TestItemOfIndicator != null) TestItemOfIndicator.Update(profile);
        }

        /// <summary>
        /// 初始化小数点位数
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            // Returns early when there is no device info. Otherwise the info must be STDSTCInfo,
            // or the cast yields null and the next line throws.
            if (UUTInfo == null) return;
            STDSTCInfo uutinfo = UUTInfo as STDSTCInfo;
            // ElectricalResolution sets the digits for electrical values and Resolution sets them
            // for temperatures. Both are truncated to int.
            UUTDecimalDigits = (int)uutinfo.ElectricalResolution;
            UUTDecimalDigits_T = (int)uutinfo.Resolution;
            TestItemOfIndicator.InitializeDecimalDigits();            
        }
        private void InitalizeIndexingPoints()
        {
            // These are the fixed temperatures, 300 to 1600 in steps of 100, at which corrections
            // are reported. They are read in the unit of the instrument's measuring range.
            double[] setPoint = new double[]
            {
                300,
                400,
                500,
                600,
                700,
                800,
                900,
                1000,
                1100,
                1200,
                1300,
                1400,
                1500,
                1600
            };
            // The 'as' cast gives null when UUTInfo is not STDSTCInfo, and the next line then
            // throws.
            STDSTCInfo uutinfo = UUTInfo as STDSTCInfo;
            string Unit = uutinfo.MeasureRange.Unit.ToString();
            IndexingPoints = new ObservableCollection<SetPointIndexingDataValue>();
            // Each point starts with temperature resolution (UUTDecimalDigits_T).
            // CalIndexingPoints overwrites the digits later with the electrical resolution.
            setPoint.ToList().ForEach(t => { IndexingPoints.Add(new SetPointIndexingDataValue(t, Unit, UUTDecimalDigits_T)); });
        }

        /// <summary>
        /// 计算所有数据点的结果：数据差、迟滞等误差
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            //清除result data。
            ClearResultData();
            // A failed appearance check is only written into the notice. Calculation still goes
            // on, so the indication data is evaluated and listed as well.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            CalIndexingPoints();
            NoPassContent = noPassContentStringBuilder.ToString();
            // The overall result passes only if every listed item is Pass or NotCalibration. Any
            // other status, including InCalibration, makes the result UnPass.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            TestResult = CalibrationRecordTestItemStatus.UnPass;
            return false;
        }

        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_UP = 0.5;
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_DOWN = 0.485;
        /// <summary>
        /// The diameter passes only within the inclusive range 0.485 to 0.5.
        /// </summary>
        private bool JudgeElectrodeDiameter(double value)
        {
            return value <= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_UP && value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_DOWN;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // This path checks only the indication item. It leaves TestResult as InCalibration
            // instead of setting Pass or UnPass.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// 清除数据。
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck == true)
            {
               //清理数据及打点lable信息。
               TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// 清除计算数据结果
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck == true)
            {
                //清理数据及打点lable信息
                TestItemOfIndicator.ClearResultData();
            }
            
        }

        /// <summary>
        /// 检测当前检测测试项目数据是否正常。
        /// </summary>
        public override bool IsValidData()
        {
            //如果没有测试，返回false。
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            //检测每个检测项所对应的数据集合。如果外观不合格，则直接返回true。
            if (GetIsVisualTestItemPass() == false) return true;
            if (TestItemOfIndicator.IsValidData() == false) return false;
            return true;
        }


        /// <summary>
        /// 数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

     

        /// <summary>
        /// 将所有的测试项目中的setPointData里面，关联上测试项目TestData的引用，用以计算不确定度
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // Only the round-trip records of checked indication points get the back-reference that
            // uncertainty evaluation needs. Null points and null record lists are skipped.
            base.UpdateAllSetPointDataReferenceToTestData();
            //检查示值校准项目的数据点
            if (TestItemOfIndicator.IsCheck == true)
            {
                if (TestItemOfIndicator.SetPointDatas != null)
                {
                    foreach (var point in TestItemOfIndicator.SetPointDatas)
                    {
                        if (point == null) continue;
                        if (point.RoundTripSetPointData != null)
                        {
                            foreach (var roundtriprecord in point.RoundTripSetPointData)
                            {
                                UpdateSetPointDataReferenceToTestData(roundtriprecord);
                            }
                        }
                    }
                }
            }
        }


        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            //获取通用的indication
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            // Only the FromData and FromRefData sources add values. Any other source leaves Datas
            // unchanged.
            TypeAComponentDataSource typeADataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (typeADataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTTemperatureData.All(t =>
                  {

                      try
                      {//原始数据转换为需要的数据单位数值除去小数点位数显示有问题，采用转换函数修改
                          // Readings are converted from the set point unit to the target unit. If
                          // parsing or conversion fails, the raw value is kept unconverted, so the
                          // collection may mix units.
                          Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                      }
                      catch
                      {
                          Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                      }
                      return true;
                  });
            }
            else if (typeADataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                    {
                        try
                        {
                            //原始数据转换为需要的数据单位数值除去小数点位数显示有问题，采用转换函数修改
                            Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                        }
                        catch
                        {
                            Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                        }
                        return true;
                    });
            }
        }

        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            TypeAComponentDataSource typeADataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (typeADataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                  {

                      try
                      {//原始数据转换为需要的数据单位数值除去小数点位数显示有问题，采用转换函数修改
                          // Device electrical readings are read in the device output signal unit,
                          // and reference readings in the nominal reference unit. On failure the
                          // raw value is used, as with the temperature data.
                          Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit).Value });
                      }
                      catch
                      {
                          Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                      }
                      return true;
                  });
            }
            else if (typeADataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        //原始数据转换为需要的数据单位数值除去小数点位数显示有问题，采用转换函数修改
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }
        /// <summary>
        /// 计算指数点相关参数
        /// </summary>
        private void CalIndexingPoints()
        {
            // The indexing points are rebuilt on every call, so the list is replaced each time
            // Calculate runs rather than added to.
            InitalizeIndexingPoints();
            STCTechnicalIndicator toolCaliBefore = new STCTechnicalIndicator();
            TestItemOfIndicator.SetPointDatas.ToList().ForEach(t =>
            {
                // Each measured set point is matched against the four fixed-point checks in order
                // and only the first match is kept, so its average becomes that metal's value in
                // the pre-calibration indicator. A set point matching none of them is ignored, and
                // a metal with no measured point keeps the default value of a new
                // STCTechnicalIndicator.
                if (STCTechnicalIndicator.IsZincPoint(t.TemperatureSetPoint)) toolCaliBefore.Zinc = t.Average;
                else if (STCTechnicalIndicator.IsAluminumPoint(t.TemperatureSetPoint)) toolCaliBefore.Aluminum = t.Average;
                else if (STCTechnicalIndicator.IsAntimonyPoint(t.TemperatureSetPoint)) toolCaliBefore.Antimony = t.Average;
                else if (STCTechnicalIndicator.IsCopperPoint(t.TemperatureSetPoint)) toolCaliBefore.Copper = t.Average;
            });
            // Two converters are built: one from the measured fixed-point averages and one from a
            // fresh STCTechnicalIndicator with default values. The correction at each indexing
            // point is the gap between them.
            var calcultor = toolCaliBefore.GetConverter();
            STCTechnicalIndicator toolCaliBasic = new STCTechnicalIndicator();
            var calcultor_Standard = toolCaliBasic.GetConverter();
            IndexingPoints.ToList().ForEach(t =>
                {
                    // Value is the electrical signal the measured thermocouple gives at this
                    // temperature. CorrectionValue is the set point minus the temperature the
                    // default converter reads for that same signal. For example, if the default
                    // converter turns a point's signal back into 1000.4 at the 1000 set point, the
                    // correction is -0.4.
                    t.Value = calcultor.TtoE(t.SetPoint);
                    t.CorrectionValue = t.SetPoint - calcultor_Standard.EtoT(t.Value);
                    // The signal value uses the electrical resolution (UUTDecimalDigits), not the
                    // temperature resolution the point was created with.
                    t.DecimalDigits = UUTDecimalDigits;
                    t.EUnit = toolCaliBefore.ElectricySignalUnit.ToString();
                });
        }

        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            List<TestItemType> types = GetTestItemType();
            return GetHistoricalErrorDataInternal(record, TestItemOfIndicator.SetPointDatas, types);
        }

        protected override List<TestItemType> GetTestItemType(bool isSwitch = false)
        {
            List<TestItemType> testItems = new List<TestItemType>();
            // Historical error tracking records only the indication error. isSwitch is ignored.
            testItems.Add(TestItemType.ErrorOfIndication);
            return testItems;
        }

        protected override TestDataBase.ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            // Only STDSTCSetPointDataFinalResult points give an indication error, namely the
            // average and the max-difference unit. Any other type gives NaN.
            if (dataBase is STDSTCSetPointDataFinalResult)
                return new TestDataBase.ErrorResult((dataBase as STDSTCSetPointDataFinalResult).Average, null, (dataBase as STDSTCSetPointDataFinalResult).MaxDifferenceUnitStr);
            else return double.NaN;
        }

        protected override Cal2.MetrologyBase.Accuracy.ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            if (dataBase is STDSTCSetPointDataFinalResult)
            {
                STDSTCSetPointDataFinalResult pointDataBase = dataBase as STDSTCSetPointDataFinalResult;
                if (type == TestItemType.ErrorOfIndication)
                {
                    // Only ErrorOfIndication has a tolerance, the maximum reading error. Other
                    // types and other data give null.
                    return pointDataBase.ToleranceOfMaxReadingError;
                }
            }
            return null;
        }

    }
}
