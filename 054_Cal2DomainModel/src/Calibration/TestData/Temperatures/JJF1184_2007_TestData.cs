/*
 * Holds the test data of one calibration record built around a single furnace test item, and
 * drives that item through set-up, calculation, clearing and reference collection. The constructor
 * creates the item and its axial and radial uniformity sub-items, then sets decimal digits, so
 * later calls may assume the item exists. Calculate clears earlier results, lets the item compute
 * and write fail messages into a shared StringBuilder, and turns the item's status into the
 * record's TestResult. Reference devices used by the item's set points are merged into the base
 * class's temperature and electrical reference lists without duplicate device IDs.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using NPOI.SS.UserModel;
using System.Text;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using System.Xaml;
using System.Windows.Markup;
using Cal2.Device.Interfaces;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1184_2007_TestData : TemperatureTestData
    {
        /// <summary>
        /// InitialCalibrationItems must run before Initialize, because InitializeDecimalDigits
        /// dereferences TestItemOfCalibrationFurnace, which only InitialCalibrationItems creates;
        /// in the other order the call would throw a NullReferenceException.
        /// </summary>
        public JJF1184_2007_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        /// <summary>
        /// A new collection is built on each read, so changing the returned collection does not
        /// change the record. It always holds just the furnace item, which makes the All checks in
        /// Calculate and IsValidData depend on that one item's status.
        /// </summary>
        public override ObservableCollection<Calibration.TestItem.TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<Calibration.TestItem.TestItemBase>() 
                {
                    TestItemOfCalibrationFurnace
                };
            }
        }

        /// <summary>
        /// No visual inspection items exist for this record; each read returns a fresh empty
        /// collection.
        /// </summary>
        public override ObservableCollection<Calibration.TestItem.TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<Calibration.TestItem.TestItemBase>();
            }
        }

        #region 测试数据项
        /// <summary>
        /// Backing field for the furnace item; it is written through the property so every change
        /// goes through SetPropertyValue.
        /// </summary>
        private JJF1184_2007_CalibrationFurnaceTestDataItem _TestItemOfCalibrationFurnace;
        /// <summary>
        /// 在不同温场使用不同激励温度点校准的测试项
        /// </summary>
        public JJF1184_2007_CalibrationFurnaceTestDataItem TestItemOfCalibrationFurnace
        {
            get
            {
                return _TestItemOfCalibrationFurnace;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfCalibrationFurnace, value, () => this.TestItemOfCalibrationFurnace);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化校准项
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> curCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            #region 初始化测试数据项
            // An existing furnace item is kept, so calling this method again does not discard its
            // data; only a missing item is created, with this record passed to its constructor.
            if (TestItemOfCalibrationFurnace == null)
                TestItemOfCalibrationFurnace = new JJF1184_2007_CalibrationFurnaceTestDataItem(this);

            // The axial sub-item is created only when absent. It is marked checked and
            // InCalibration only if the item's profile is a CalibrationFurnaceCalibrationItem with
            // the axial field test switched on and at least one enabled test point; a profile with
            // the test switched on but every point having IsEnable false falls to the else branch.
            if (TestItemOfCalibrationFurnace.TestItemOfAxialUniformity == null)
            {
                var calItemConfig = TestItemOfCalibrationFurnace.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
                if (calItemConfig != null && calItemConfig.IsEnableAxialTemperatureFieldTest && calItemConfig.AxialTemperatureFieldTestPoints != null
                    && calItemConfig.AxialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    TestItemOfCalibrationFurnace.TestItemOfAxialUniformity = new TestResultItemWithError("AxialUniformity")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                }
                else
                {
                    // Otherwise the sub-item is built with only its name, leaving IsCheck and
                    // TestItemStatus as its constructor sets them.
                    TestItemOfCalibrationFurnace.TestItemOfAxialUniformity = new TestResultItemWithError("AxialUniformity");
                }
            }

            // Same rule as the axial case, using the radial flag and points; the two sub-items are
            // decided independently, so one can be checked while the other is not.
            if (TestItemOfCalibrationFurnace.TestItemOfRadialUniformity == null)
            {
                var calItemConfig = TestItemOfCalibrationFurnace.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
                if (calItemConfig != null && calItemConfig.IsEnableRadialTemperatureFieldTest && calItemConfig.RadialTemperatureFieldTestPoints != null
                    && calItemConfig.RadialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    TestItemOfCalibrationFurnace.TestItemOfRadialUniformity = new TestResultItemWithError("RadialUniformity")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                }
                else
                {
                    TestItemOfCalibrationFurnace.TestItemOfRadialUniformity = new TestResultItemWithError("RadialUniformity");
                }
            } 
            #endregion
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile leaves Profile and the furnace item untouched; otherwise the record
        /// stores the profile first and then hands the same profile to the furnace item so both
        /// read one configuration.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;

            this.Profile = profile;

            if (TestItemOfCalibrationFurnace != null)
                TestItemOfCalibrationFurnace.Initialize(profile);
        }

        public override void InitializeDecimalDigits()
        {
            #region 对话框中数值的小数位数
            // Record-level digits are fixed at 4 and 2 whatever the profile says; the furnace item
            // then sets its own digits.
            UUTDecimalDigits = 4;
            UUTDecimalDigits_T = 2;
            #endregion

            #region 测试数据项
            TestItemOfCalibrationFurnace.InitializeDecimalDigits();
            #endregion
        }

        /// <summary>
        /// 计算
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            // Earlier results are cleared first so statuses and messages from a previous run
            // cannot leak into this one; the builder starts empty for the same reason.
            ClearResultData();

            TestItemOfCalibrationFurnace.Calculate(noPassContentStringBuilder);

            NoPassContent = noPassContentStringBuilder.ToString(); //更新不合格显示内容

            // Pass and NotCalibration both count as passing. Since TestItems holds only the
            // furnace item, the record passes exactly when that item is Pass or NotCalibration;
            // any other status, such as InCalibration or UnPass, gives UnPass.
            bool result = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (result == true)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return result;
        }

        /// <summary>
        /// 计算所有激励点,用于不确定度计算时需要的平均值，此时不能有中途退出机制
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Unlike Calculate, this neither clears earlier results nor sets TestResult or
            // NoPassContent; fail messages go into the caller's builder, and the return value
            // applies the same Pass-or-NotCalibration rule to the furnace item alone.
            TestItemOfCalibrationFurnace.Calculate(noPassContentStringBuilder);

            return TestItemOfCalibrationFurnace.TestItemStatus == CalibrationRecordTestItemStatus.Pass
                || TestItemOfCalibrationFurnace.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// 清除结果
        /// </summary>
        public override void Clear()
        {
            // Clear resets the record status and text and calls the item's ClearData, whereas
            // ClearResultData below calls the item's ClearResultData; both skip the item when it
            // is null.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            //清除测试数据
            if (TestItemOfCalibrationFurnace != null)
            {
                TestItemOfCalibrationFurnace.ClearData();
            }
        }

        /// <summary>
        ///  清除结果数据，包括所有测试数据，误差数据和结果状态
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfCalibrationFurnace != null)
            {
                TestItemOfCalibrationFurnace.ClearResultData();
            }
        }

        public override bool IsValidData()
        {
            // If every item is NotCalibration, nothing was measured and the data is reported
            // invalid. When GetIsVisualTestItemPass returns false the method returns true without
            // asking the furnace item; otherwise validity comes from the furnace item's own
            // IsValidData.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfCalibrationFurnace.IsValidData())
                return false;
            return true;
        }

        public override void AssignmentData()
        {
            TestItemOfCalibrationFurnace.AssignmentData();
        }

        /// <summary>
        /// 数据赋值
        /// </summary>
        public override void DataMapping()
        {
            // Base mapping runs first, then the furnace item maps its data, receiving this record.
            base.DataMapping();

            TestItemOfCalibrationFurnace.DataMapping(this);
        }

        /// <summary>
        /// 更新所有校准点数据的参考标准器数据到测试数据
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            //处理参考标准器
            base.UpdateAllSetPointDataReferenceToTestData();

            // Set points are read only while the furnace item is checked and has a set-point list.
            // Reference and Reference2 both go into TemperatureReferences and EReference into
            // ElectricalReferences, each added only if no entry with the same DeviceID is present;
            // three set points all using device "T1" as Reference add it once.
            if (TestItemOfCalibrationFurnace.IsCheck && TestItemOfCalibrationFurnace.SetPointDatas != null)
            {
                foreach (var spData in TestItemOfCalibrationFurnace.SetPointDatas)
                {
                    if (spData.Reference != null)
                    {
                        var existsTmpRef = TemperatureReferences.FirstOrDefault(t => t.DeviceID == spData.Reference.DeviceID);
                        if (existsTmpRef == null)
                            TemperatureReferences.Add(spData.Reference);
                    }
                    if (spData.Reference2 != null)
                    {
                        var existsTmpRef = TemperatureReferences.FirstOrDefault(t => t.DeviceID == spData.Reference2.DeviceID);
                        if (existsTmpRef == null)
                            TemperatureReferences.Add(spData.Reference2);
                    }
                    if (spData.EReference != null)
                    {
                        var existsEReference = ElectricalReferences.FirstOrDefault(t => t.DeviceID == spData.EReference.DeviceID);
                        if (existsEReference == null)
                            ElectricalReferences.Add(spData.EReference);
                    }
                }
            }
        }
        #endregion
    }
}
