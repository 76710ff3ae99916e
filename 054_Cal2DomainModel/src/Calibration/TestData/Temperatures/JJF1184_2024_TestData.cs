/*
 * Keeps one calibration record's data around a single furnace test item and passes each lifecycle
 * step through to it: creation of the item and its uniformity sub-items, profile and decimal-digit
 * set-up, calculation, clearing, data mapping and reference collection. The constructor's order
 * creates the item before anything reads it. Calculate resets earlier results, has the item
 * compute into one StringBuilder of fail messages, and derives TestResult from the item's status.
 * Reference devices of the item's set points are merged into the base class's lists, one entry per
 * device ID.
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
    /// <summary>
    /// 根据JJF1184_2024校准规范实现的测试数据
    /// </summary>
    [Serializable]
    public class JJF1184_2024_TestData : TemperatureTestData
    {
        /// <summary>
        /// Calling InitialCalibrationItems first guarantees TestItemOfCalibrationFurnace exists,
        /// since Initialize reaches InitializeDecimalDigits, which calls a method on it directly
        /// and would throw a NullReferenceException if it were still null.
        /// </summary>
        public JJF1184_2024_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        /// <summary>
        /// Each read builds a new one-element collection holding the furnace item, so edits to the
        /// returned collection are lost; the pass and validity checks over TestItems therefore
        /// reduce to that single item.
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
        /// The record has no visual inspection items; an empty collection is returned on every
        /// read.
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
        /// Backing field of the furnace item; assignments go through the property and its
        /// SetPropertyValue call.
        /// </summary>
        private JJF1184_2024_CalibrationFurnaceTestDataItem _TestItemOfCalibrationFurnace;
        /// <summary>
        /// 在不同温场使用不同激励温度点校准的测试项
        /// </summary>
        public JJF1184_2024_CalibrationFurnaceTestDataItem TestItemOfCalibrationFurnace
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
            // A furnace item that already exists is reused with its data; a new one, given this
            // record, is made only when none is present.
            if (TestItemOfCalibrationFurnace == null)
                TestItemOfCalibrationFurnace = new JJF1184_2024_CalibrationFurnaceTestDataItem(this);

            // Built only when missing. It starts checked and InCalibration only when the item's
            // profile casts to CalibrationFurnaceCalibrationItem, the axial field test is on, and
            // its point list is non-null with at least one point whose IsEnable is true; for
            // example, an empty point list leads to the plain item below.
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
                    // Plain sub-item carrying only its name; IsCheck and TestItemStatus keep their
                    // constructor values.
                    TestItemOfCalibrationFurnace.TestItemOfAxialUniformity = new TestResultItemWithError("AxialUniformity");
                }
            }

            // Mirrors the axial block with the radial flag and point list; each direction is
            // judged on its own configuration.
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
        /// Nothing changes for a null profile. Otherwise Profile is stored and the furnace item, if
        /// present, is initialized from the same profile.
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
            // The record's own digits are constant, 4 and 2, independent of the profile; the
            // furnace item then applies its own digit settings.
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

            // Results of a previous calculation are wiped before recomputing, so the status and
            // fail text reflect only this run.
            ClearResultData();

            TestItemOfCalibrationFurnace.Calculate(noPassContentStringBuilder);

            NoPassContent = noPassContentStringBuilder.ToString(); //更新不合格显示内容

            // A status of Pass or NotCalibration is accepted. With the furnace item as the only
            // member of TestItems, the record is Pass exactly when that item is Pass or
            // NotCalibration, and UnPass for any other status.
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
            // Computes without clearing earlier results and leaves TestResult and NoPassContent
            // unchanged; messages are appended to the caller's builder, and the result uses the
            // same Pass-or-NotCalibration test on the furnace item.
            TestItemOfCalibrationFurnace.Calculate(noPassContentStringBuilder);

            return TestItemOfCalibrationFurnace.TestItemStatus == CalibrationRecordTestItemStatus.Pass
                || TestItemOfCalibrationFurnace.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// 清除结果
        /// </summary>
        public override void Clear()
        {
            // Both Clear and ClearResultData reset TestResult and NoPassContent; they differ in
            // which clearing method of the furnace item they call, ClearData here and
            // ClearResultData below, and both skip a null item.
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
            // A record whose items are all NotCalibration holds no measurement and is invalid. If
            // GetIsVisualTestItemPass returns false, true is returned without checking the furnace
            // item; otherwise the furnace item's IsValidData decides.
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
            // The base class maps its part first; the furnace item then maps its data, receiving
            // this record.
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

            // Collection happens only while the furnace item is checked and has set points.
            // Temperature references from Reference and Reference2 share one list and electrical
            // references from EReference go into another, each skipped when a device with the same
            // DeviceID is already there; two set points with Reference "T1" and Reference2 "T1"
            // add "T1" once.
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
