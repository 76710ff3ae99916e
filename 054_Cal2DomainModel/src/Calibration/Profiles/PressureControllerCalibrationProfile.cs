/*
 * Builds and holds the calibration test items for a pressure controller, each a
 * TestItemCalibrationPointSettings: stability, indicator error, control stability,
 * over/undershoot, stable duration time and control response time. An InitializeTestItemProfile
 * overload creates any missing item from the configuration's calibration items that match the
 * device's service condition, then divides set points over the inherited Range. The item-list
 * methods pick which items run. RoundItemSetPoint re-rounds their points. AutoDivideSetPoints also
 * copies the indicator-error points into the inherited TestProgramPoints, Points and Cycles, which
 * the over-pressure check and ToString then read, so dividing must happen before those are used.
 */
namespace Cal2.DomainModel.Calibration.Profiles
{
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    [Serializable]
    public class PressureControllerCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// Backing fields for the six test items; each stays null until an initialize overload or
        /// LoadHistoryProfile assigns it, which is why every consumer below checks for null first.
        /// </summary>
        private TestItemCalibrationPointSettings _TestItemOfStability;
        private TestItemCalibrationPointSettings _TestItemOfIndicatorError;
        private TestItemCalibrationPointSettings _TestItemOfControlStability;
        private TestItemCalibrationPointSettings _TestItemOfOverUnderShoot;

        private TestItemCalibrationPointSettings _TestItemOfStableDurationTime;
        private TestItemCalibrationPointSettings _TestItemOfControlResponseTime;
        private int _ControlTestItemDelayCollectSecond;

        private int _ControlTestItemStableParamOfLimitDataSize = 50; //默认稳定判断限定数 按测试数据条数
        private int _ControlTestItemStableParamOfLimitCollectionTime = 2500; //默认稳定判断限定数 按测试数据采集时间（ms）


        /// <summary>
        /// Each item setter passes its own property name as a string literal to the inherited
        /// SetPropertyValue, so renaming a property also needs that literal changed.
        /// </summary>
        public TestItemCalibrationPointSettings TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set
            {
                SetPropertyValue(ref _TestItemOfStability, value, "TestItemOfStability");
            }
        }
        public TestItemCalibrationPointSettings TestItemOfIndicatorError
        {
            get { return _TestItemOfIndicatorError; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicatorError, value, "TestItemOfIndicatorError");
            }
        }
        public TestItemCalibrationPointSettings TestItemOfControlStability
        {
            get { return _TestItemOfControlStability; }
            set
            {
                SetPropertyValue(ref _TestItemOfControlStability, value, "TestItemOfControlStability");
            }
        }
        public TestItemCalibrationPointSettings TestItemOfOverUnderShoot
        {
            get { return _TestItemOfOverUnderShoot; }
            set
            {
                SetPropertyValue(ref _TestItemOfOverUnderShoot, value, "TestItemOfOverUnderShoot");
            }
        }


        public TestItemCalibrationPointSettings TestItemOfStableDurationTime
        {
            get { return _TestItemOfStableDurationTime; }
            set
            {
                SetPropertyValue(ref _TestItemOfStableDurationTime, value, "TestItemOfStableDurationTime");
            }
        }

        public TestItemCalibrationPointSettings TestItemOfControlResponseTime
        {
            get { return _TestItemOfControlResponseTime; }
            set
            {
                SetPropertyValue(ref _TestItemOfControlResponseTime, value, "TestItemOfControlResponseTime");
            }
        }

        /// <summary>
        /// Fixed item ID used in place of an enum member; AutoDivideSetPoints and RoundItemSetPoint
        /// compare TestItemID against it to send response-time items down the step-range path
        /// instead of the set-point path.
        /// </summary>
        public static string ControlResponseTimeTestItemID { get { return "ControlResponseTime";} }
       //采集延时
        /// <summary>
        /// 采集延时
        /// </summary>
        public int ControlTestItemDelayCollectSecond
        {
            get { return _ControlTestItemDelayCollectSecond; }
            set
            {
                // Unlike the test item setters, this passes the property as an expression rather
                // than a string literal, which is why System.Linq.Expressions is imported.
                SetPropertyValue(ref _ControlTestItemDelayCollectSecond, value, () => ControlTestItemDelayCollectSecond);
            }
        }


         /// <summary>
        /// 设备稳定设置-判断算法
        /// </summary>
        public int ControlTestItemStableParamOfLimitDataSize
        {
            get
            {
                return _ControlTestItemStableParamOfLimitDataSize;
            }
            set
            {
                SetPropertyValue(ref _ControlTestItemStableParamOfLimitDataSize, value, () => ControlTestItemStableParamOfLimitDataSize);
            }
        }


           /// <summary>
        /// 设备稳定设置-判断算法
        /// </summary>
        public int ControlTestItemStableParamOfLimitCollectionTime
        {
            get
            {
                return _ControlTestItemStableParamOfLimitCollectionTime;
            }
            set
            {
                SetPropertyValue(ref _ControlTestItemStableParamOfLimitCollectionTime, value, () => ControlTestItemStableParamOfLimitCollectionTime);
            }
        }

        /// <summary>
        /// 使用数据中心的测试项目
        /// </summary>
        public void InitializeTestItemProfile(UUTConfiguration configuration, UUTBaseInfo uutInfo)
        {
            // When Range is null or empty the method returns before any item is created, so all
            // item properties can stay null and later calls must tolerate that.
            if (Range == null || Range.IsEmpty())
                return;
            // uutInfo must be a PressureControllerInfo: the cast result is dereferenced below
            // without a check, both in the service-condition filter and in the accuracy
            // comparisons.
            PressureControllerInfo pcInfo = uutInfo as PressureControllerInfo;
            // Only calibration items whose ServiceCondition matches the device's are kept.
            // Building the collection runs the query once, and every item below is then looked up
            // by Code against the enum name and counts as selected only when its
            // SelectedStatus.StatusID equals InCalibration's.
            var calItemsList = new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
            bool isPressureVacuumRange = false; if (this.Range.RangeType == PressureRangeType.PressureVacuumRange) isPressureVacuumRange = true;
            //稳定性：稳定性满足条件时出发件数为2执行该项目
            if (TestItemOfStability == null)
            {
                // Created only when missing, so an item already set, for example by
                // LoadHistoryProfile, keeps its settings and only gets its name refreshed and its
                // points re-divided.
                TestItemOfStability = new TestItemCalibrationPointSettings { TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.Stability.ToString(), Enabled = false, IsPointsItem = false, IsChecked = false };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.Stability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // Stability is enabled only for a device listed as in calibration with an FS
                    // accuracy of 0.05 percent or better: 0.05 enables it, 0.1 leaves it disabled
                    // and unchecked.
                    if (pcInfo.Accuracy.FSPercent <= 0.05)
                    {
                        TestItemOfStability.Enabled = true;
                        TestItemOfStability.IsChecked = true;
                    } 
                    else
                    {
                        TestItemOfStability.Enabled = false;
                        TestItemOfStability.IsChecked = false;
                    }
                }
            }
            // The name is reapplied on every call, outside the null check, so an existing item
            // picks up the current language text.
            TestItemOfStability.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABILITY");

            #region 示值误差
            if (TestItemOfIndicatorError == null)
            {
                // This writes the inherited profile-level SetPointNumber as a side effect.
                // Accuracies of 0.1 percent or worse take the ZeroPointOne count; anything below,
                // such as 0.08 or 0.05, takes the ZeroPointZeroFive count.
                if (pcInfo.Accuracy.FSPercent >= 0.1)
                    SetPointNumber = GlobalParam.Instance.PressureController.ZeroPointOneAccuracySetPointNumber;
                else
                    SetPointNumber = GlobalParam.Instance.PressureController.ZeroPointZeroFiveAccuracySetPointNumber;
                // For a pressure-vacuum range two of the configured points move to the negative
                // side: if the global count were 7, the item gets SetPointNumber 5 and
                // NegativeSetPointNumber 2; otherwise it keeps all 7 positive.
                TestItemOfIndicatorError = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.ReadingError.ToString(),
                    IsPointsItem = true,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 2,     //默认循环次数
                    SetPointNumber = isPressureVacuumRange ? SetPointNumber - 2 : SetPointNumber,
                    NegativeSetPointNumber = 2
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ReadingError.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfIndicatorError.Enabled = true;
                    TestItemOfIndicatorError.IsChecked = true;
                }
            }
            TestItemOfIndicatorError.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR");
            // Runs for new and existing items alike, so Points are always regenerated from the
            // current Range. Because this item is ReadingError, the call also overwrites the
            // profile-level TestProgramPoints, Points and Cycles.
            AutoDivideSetPoints(TestItemOfIndicatorError);//根据范围和点数进行自动分点
            #endregion

            #region 控制稳定性
            //默认点数  可以向上兼容：扩展真空型量程为负正测试点 取值为带入压力型量程方法计算的点数+2
            if (TestItemOfControlStability == null)
            {
                // Control stability defaults to 6 positive points, or 4 positive plus 3 negative
                // on a pressure-vacuum range. ContainPercent10 makes AutoDivideSetPoints replace a
                // zero set point with 10 percent of the upper range value.
                TestItemOfControlStability = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.ControlStability.ToString(),
                    TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLSTABILITY"),
                    IsPointsItem = true,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 2,    //循环次数
                    SetPointNumber = isPressureVacuumRange ? 4 : 6, //测试点(向上兼容：扩展真空型量程为负正测试点)
                    NegativeSetPointNumber = 3,
                    ContainPercent10 = true
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ControlStability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlStability.Enabled = true;
                    TestItemOfControlStability.IsChecked = true;
                }
            }
            TestItemOfControlStability.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLSTABILITY");
            // Dividing this item leaves the profile-level points alone, since only Stability and
            // ReadingError IDs copy into TestProgramPoints.
            AutoDivideSetPoints(TestItemOfControlStability);//根据范围和点数进行自动分点
            #endregion

            if (TestItemOfOverUnderShoot == null)
            {
                // Over/undershoot is not a points item and is never divided; its selection instead
                // pulls the control stability item into GetSetPointItemList's result.
                TestItemOfOverUnderShoot = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.OverUnderShoot.ToString(),
                    Enabled = false,
                    IsPointsItem = false,
                    IsChecked = false
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.OverUnderShoot.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfOverUnderShoot.Enabled = true;
                    TestItemOfOverUnderShoot.IsChecked = true;
                }
            }
            TestItemOfOverUnderShoot.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_OVERUNDERSHOOT");

            if (TestItemOfStableDurationTime == null)
            {
                // Single-cycle points item with 3 positive and 2 negative set points, and like
                // control stability its zero point is lifted to 10 percent of the upper range
                // value.
                TestItemOfStableDurationTime = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.StableDurationTime.ToString(),
                    TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABLEDURATIONTIME"),
                    Enabled = false,
                    IsPointsItem = true,
                    IsChecked = false,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 1,     //默认循环次数
                    SetPointNumber = 3, //默认5个测试点
                    NegativeSetPointNumber = 2,
                    ContainPercent10 = true
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.StableDurationTime.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfStableDurationTime.Enabled = true;
                    TestItemOfStableDurationTime.IsChecked = true;
                }
            }

            TestItemOfStableDurationTime.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABLEDURATIONTIME");
            AutoDivideSetPoints(TestItemOfStableDurationTime);//根据范围和点数进行自动分点

            if (TestItemOfControlResponseTime == null)
            {
                // Uses the fixed ControlResponseTimeTestItemID, which both the lookup below and
                // AutoDivideSetPoints rely on; its points become step ranges rather than single
                // set points.
                TestItemOfControlResponseTime = new TestItemCalibrationPointSettings
                {
                    TestItemID = ControlResponseTimeTestItemID,
                    TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLRESPONSETIME"),
                    Enabled = false,
                    IsPointsItem = true,
                    IsChecked = false,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 1,     //默认循环次数
                    SetPointNumber = 3, //默认5个测试点
                    NegativeSetPointNumber = 2
                };
                var tmp = calItemsList.Where(t => t.Code == ControlResponseTimeTestItemID).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlResponseTime.Enabled = true;
                    TestItemOfControlResponseTime.IsChecked = true;
                }
            }

            TestItemOfControlResponseTime.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLRESPONSETIME");
            // Divided last, through the step-range branch, so it never touches the profile-level
            // TestProgramPoints.
            AutoDivideSetPoints(TestItemOfControlResponseTime);//根据范围和点数进行自动分点
        }
        /// <summary>
        /// 使用数据中心的测试项目
        /// </summary>
        public void InitializeTestItemProfile(UUTConfiguration configuration, UUT uutInfo)
        {
            // Same flow as the overload above, but the service condition and tolerance come from
            // the UUT's ServiceCondition and ToleranceLevelSelectedItem instead of a
            // PressureControllerInfo.
            if (Range == null || Range.IsEmpty())
                return;
            var calItemsList = new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == uutInfo.ServiceCondition));
            bool isPressureVacuumRange = false; if (this.Range.RangeType == PressureRangeType.PressureVacuumRange) isPressureVacuumRange = true;
            //稳定性：稳定性满足条件时出发件数为2执行该项目
            if (TestItemOfStability == null)
            {
                // Differs from the other overload: a new stability item starts with IsChecked
                // true. If stability is not in calibration it stays disabled, and because the item
                // lists require Enabled and IsChecked together it still does not run.
                TestItemOfStability = new TestItemCalibrationPointSettings { TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.Stability.ToString(), Enabled = false, IsPointsItem = false, IsChecked = true };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.Stability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // Same threshold as the other overload: a ToleranceLevelSelectedItem of 0.05
                    // or less enables stability, anything larger disables and unchecks it.
                    if (uutInfo.ToleranceLevelSelectedItem <= 0.05)
                    {
                        TestItemOfStability.Enabled = true;
                        TestItemOfStability.IsChecked = true;
                    }
                    else
                    {
                        TestItemOfStability.Enabled = false;
                        TestItemOfStability.IsChecked = false;
                    }
                }
            }
            TestItemOfStability.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABILITY");

            #region 示值误差
            if (TestItemOfIndicatorError == null)
            {
                // Sets the inherited SetPointNumber as in the other overload: 0.1 or more selects
                // the ZeroPointOne count, smaller tolerances the ZeroPointZeroFive count.
                if (uutInfo.ToleranceLevelSelectedItem >= 0.1)
                    SetPointNumber = GlobalParam.Instance.PressureController.ZeroPointOneAccuracySetPointNumber;
                else
                    SetPointNumber = GlobalParam.Instance.PressureController.ZeroPointZeroFiveAccuracySetPointNumber;
                TestItemOfIndicatorError = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.ReadingError.ToString(),
                    IsPointsItem = true,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 2,     //默认循环次数
                    SetPointNumber = isPressureVacuumRange ? SetPointNumber - 2 : SetPointNumber,
                    NegativeSetPointNumber = 2
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ReadingError.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfIndicatorError.Enabled = true;
                    TestItemOfIndicatorError.IsChecked = true;
                }
            }
            TestItemOfIndicatorError.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR");
            // Regenerates the indicator-error points and, through the ReadingError ID, the
            // profile-level TestProgramPoints, Points and Cycles.
            AutoDivideSetPoints(TestItemOfIndicatorError);//根据范围和点数进行自动分点
            #endregion

            #region 控制稳定性
            //默认点数  可以向上兼容：扩展真空型量程为负正测试点 取值为带入压力型量程方法计算的点数+2
            if (TestItemOfControlStability == null)
            {
                TestItemOfControlStability = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.ControlStability.ToString(),
                    TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLSTABILITY"),
                    IsPointsItem = true,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 2,    //循环次数
                    SetPointNumber = isPressureVacuumRange ? 4 : 6, //测试点(向上兼容：扩展真空型量程为负正测试点)
                    NegativeSetPointNumber = 3,
                    ContainPercent10 = true
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ControlStability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlStability.Enabled = true;
                    TestItemOfControlStability.IsChecked = true;
                }
            }
            TestItemOfControlStability.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLSTABILITY");
            // Re-divides control stability from its own counts; the profile-level points stay as
            // the indicator-error division left them.
            AutoDivideSetPoints(TestItemOfControlStability);//根据范围和点数进行自动分点
            #endregion

            if (TestItemOfOverUnderShoot == null)
            {
                TestItemOfOverUnderShoot = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.OverUnderShoot.ToString(),
                    Enabled = false,
                    IsPointsItem = false,
                    IsChecked = false
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.OverUnderShoot.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfOverUnderShoot.Enabled = true;
                    TestItemOfOverUnderShoot.IsChecked = true;
                }
            }
            // Only the name is refreshed here, since over/undershoot has no points of its own.
            TestItemOfOverUnderShoot.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_OVERUNDERSHOOT");

            if (TestItemOfStableDurationTime == null)
            {
                TestItemOfStableDurationTime = new TestItemCalibrationPointSettings
                {
                    TestItemID = TestItemCalibrationPointSettings.EnumTestItemID.StableDurationTime.ToString(),
                    TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABLEDURATIONTIME"),
                    Enabled = false,
                    IsPointsItem = true,
                    IsChecked = false,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 1,     //默认循环次数
                    SetPointNumber = 3, //默认5个测试点
                    NegativeSetPointNumber = 2,
                    ContainPercent10 = true
                };
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.StableDurationTime.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfStableDurationTime.Enabled = true;
                    TestItemOfStableDurationTime.IsChecked = true;
                }
            }

            TestItemOfStableDurationTime.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABLEDURATIONTIME");
            // Stable duration points are regenerated on each call from the item's stored counts,
            // with a zero point lifted to 10 percent.
            AutoDivideSetPoints(TestItemOfStableDurationTime);//根据范围和点数进行自动分点

            if (TestItemOfControlResponseTime == null)
            {
                TestItemOfControlResponseTime = new TestItemCalibrationPointSettings
                {
                    TestItemID = ControlResponseTimeTestItemID,
                    TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLRESPONSETIME"),
                    Enabled = false,
                    IsPointsItem = true,
                    IsChecked = false,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles = 1,     //默认循环次数
                    SetPointNumber = 3, //默认5个测试点
                    NegativeSetPointNumber = 2
                };
                var tmp = calItemsList.Where(t => t.Code == ControlResponseTimeTestItemID).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlResponseTime.Enabled = true;
                    TestItemOfControlResponseTime.IsChecked = true;
                }
            }

            TestItemOfControlResponseTime.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLRESPONSETIME");
            // Step-range division for the response-time item, selected by its fixed ID.
            AutoDivideSetPoints(TestItemOfControlResponseTime);//根据范围和点数进行自动分点
        }


        /// <summary>
        /// Builds the run list from the items' own Enabled and IsChecked flags, in a fixed order:
        /// indicator error, control stability, stable duration time, control response time. It
        /// returns an empty collection when none qualify.
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            var retVal = new ObservableCollection<TestItemCalibrationPointSettings>();
            // Stability has no points of its own, so choosing either stability or indicator error
            // adds the single indicator-error item, and it is added only once even when both are
            // chosen.
            if ((TestItemOfStability != null && TestItemOfStability.Enabled && TestItemOfStability.IsChecked) ||
                (TestItemOfIndicatorError != null && TestItemOfIndicatorError.Enabled && TestItemOfIndicatorError.IsChecked))
            {
                retVal.Add(TestItemOfIndicatorError);
            }

            if ((TestItemOfControlStability != null && TestItemOfControlStability.Enabled && TestItemOfControlStability.IsChecked) ||
               (TestItemOfOverUnderShoot != null && TestItemOfOverUnderShoot.Enabled && TestItemOfOverUnderShoot.IsChecked))
            {//超调测试在调用测量控制稳定性时根据结果 此处只要该项目被选中即可
                retVal.Add(TestItemOfControlStability);
            }

            // Stable duration and response time depend only on their own flags.
            if (TestItemOfStableDurationTime != null && TestItemOfStableDurationTime.Enabled && TestItemOfStableDurationTime.IsChecked)
            {
                retVal.Add(TestItemOfStableDurationTime);
            }

            if (TestItemOfControlResponseTime != null && TestItemOfControlResponseTime.Enabled && TestItemOfControlResponseTime.IsChecked)
                retVal.Add(TestItemOfControlResponseTime);

            return retVal;
        }

        /// <summary>
        /// 使用数据中心的测试项目
        /// </summary>
        /// <param name="pcInfo"></param>
        public ObservableCollection<TestItemCalibrationPointSettings> GetDataCenterSetPointItemList(PressureControllerInfo pcInfo, UUTConfiguration configuration)
        {
            // Unlike the parameterless GetSetPointItemList, this derives selection from the
            // configuration's calibration items, filtered by pcInfo's service condition, rather
            // than from IsChecked. pcInfo must not be null.
            var calItemsList = new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
            var retVal = new ObservableCollection<TestItemCalibrationPointSettings>();
            // Stability or reading error being in calibration sets Enabled on the indicator-error
            // item. This block only ever sets Enabled true, so an item already enabled is returned
            // even when neither code is in calibration now.
            if (TestItemOfIndicatorError != null)
            {
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.Stability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfIndicatorError.Enabled = true;
                }
                tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ReadingError.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfIndicatorError.Enabled = true;
                }
                if (TestItemOfIndicatorError.Enabled)
                    retVal.Add(TestItemOfIndicatorError);
            }

            // Control stability is likewise enabled by either its own code or the over/undershoot
            // code, and is added whenever Enabled is true, including a value left from earlier.
            if (TestItemOfControlStability != null)
            {
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ControlStability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlStability.Enabled = true;
                }
                tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.OverUnderShoot.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlStability.Enabled = true;
                }
                if (TestItemOfControlStability.Enabled)
                    retVal.Add(TestItemOfControlStability);
            }
            // These two items are added only when their own code is in calibration in this
            // configuration; an earlier Enabled value alone does not add them.
            if (TestItemOfStableDurationTime != null)
            {
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.StableDurationTime.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfStableDurationTime.Enabled = true;
                    retVal.Add(TestItemOfStableDurationTime);
                }
            }
            if (TestItemOfControlResponseTime != null)
            {
                var tmp = calItemsList.Where(t => t.Code == ControlResponseTimeTestItemID).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlResponseTime.Enabled = true;
                    retVal.Add(TestItemOfControlResponseTime);
                }
            }

            return retVal;
        }

        /// <summary>
        /// 使用数据中心的测试项目
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList(UUT uut, UUTConfiguration configuration)
        {
            // Same selection rules as GetDataCenterSetPointItemList, with the service condition
            // taken from the UUT; Enabled is only ever raised to true here, never cleared.
            var calItemsList = new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == uut.ServiceCondition));
            var retVal = new ObservableCollection<TestItemCalibrationPointSettings>();
            if (TestItemOfIndicatorError != null)
            {
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.Stability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfIndicatorError.Enabled = true;
                }
                tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ReadingError.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfIndicatorError.Enabled = true;
                }
                if (TestItemOfIndicatorError.Enabled)
                    retVal.Add(TestItemOfIndicatorError);
            }

            if (TestItemOfControlStability != null)
            {
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.ControlStability.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlStability.Enabled = true;
                }
                tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.OverUnderShoot.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlStability.Enabled = true;
                }
                if (TestItemOfControlStability.Enabled)
                    retVal.Add(TestItemOfControlStability);
            }
            if (TestItemOfStableDurationTime != null)
            {
                var tmp = calItemsList.Where(t => t.Code == TestItemCalibrationPointSettings.EnumTestItemID.StableDurationTime.ToString()).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfStableDurationTime.Enabled = true;
                    retVal.Add(TestItemOfStableDurationTime);
                }
            }
            if (TestItemOfControlResponseTime != null)
            {
                var tmp = calItemsList.Where(t => t.Code == ControlResponseTimeTestItemID).FirstOrDefault();
                if (tmp != null && tmp.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfControlResponseTime.Enabled = true;
                    retVal.Add(TestItemOfControlResponseTime);
                }
            }

            return retVal;
        }

        /// <summary>
        /// 加载历史测试项目
        /// </summary>
        /// <param name="profile"></param>
        public void LoadHistoryProfile(PressureControllerCalibrationProfile profile)
        {
            // A null profile leaves the current items untouched.
            if (profile == null)
                return;
            // Only the four points items are taken over, each marked checked. Stability and
            // over/undershoot keep their current values. If this runs before
            // InitializeTestItemProfile, the loaded items pass its null checks, but their Points
            // are still regenerated there from their stored counts.
            if (profile.TestItemOfIndicatorError != null)
            {
                TestItemOfIndicatorError = profile.TestItemOfIndicatorError;
                TestItemOfIndicatorError.IsChecked = true;
            }
            if (profile.TestItemOfControlStability != null)
            {
                TestItemOfControlStability = profile.TestItemOfControlStability;
                TestItemOfControlStability.IsChecked = true;
            }

            if (profile.TestItemOfStableDurationTime != null)
            {
                TestItemOfStableDurationTime = profile.TestItemOfStableDurationTime;
                TestItemOfStableDurationTime.IsChecked = true;
            }

            if (profile.TestItemOfControlResponseTime != null)
            {
                TestItemOfControlResponseTime = profile.TestItemOfControlResponseTime;
                TestItemOfControlResponseTime.IsChecked = true;
            }
        }
   

        /// <summary>
        /// 根据范围和点数进行自动分点
        /// </summary>
        public void AutoDivideSetPoints(TestItemCalibrationPointSettings cpSettings)
        {
            // Without a usable Range the item keeps whatever Points it had.
            if (Range == null || Range.IsEmpty())
                return;
          
            var retVal = new ObservableCollection<CalibrationPointInfo>();
            // Every item except the control response time gets single set points; response time
            // takes the step-range branch further down.
            if (!cpSettings.TestItemID.Equals(ControlResponseTimeTestItemID))
            {
                if (this.Range.RangeType == PressureRangeType.PressureVacuumRange)
                {//扩展负正测试点
                    Pressure lowerPressure = Range.GetLowerPressure(); Pressure upPressure = Range.GetHigherPressure();
                    // The negative side is requested with one more point than
                    // NegativeSetPointNumber, for example 2 becomes 3. The two one-way lists are
                    // built over ranges that meet at 0.
                    ObservableCollection<CalibrationPointInfo> downList = GetOneWayCalibrationPoints(lowerPressure.P, 0, lowerPressure.SUnit, cpSettings.NegativeSetPointNumber + 1);
                    ObservableCollection<CalibrationPointInfo> upList = GetOneWayCalibrationPoints(0, upPressure.P, upPressure.SUnit, cpSettings.SetPointNumber);

                    // The negative list is appended in reverse order, then the positive list
                    // without its first entry, so the result has one fewer point than the two
                    // lists together.
                    for (int i = downList.Count - 1; i >= 0; i--)
                    {
                        retVal.Add(downList[i]);
                    }
                    for (int j = 1; j < upList.Count; j++)
                    {
                        retVal.Add(upList[j]);
                    }

                }
                else

                {
                    // Pressure-only and vacuum-only ranges are divided in one pass from Range.Down
                    // to Range.Up, using Range.Down's unit.
                    ObservableCollection<CalibrationPointInfo> xList = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, cpSettings.SetPointNumber);
                    foreach (CalibrationPointInfo item in xList)
                    {
                        retVal.Add(item);
                    }
                }
                // Sequence numbers start at 1 in list order. A set point exactly equal to 0
                // becomes Range.Up.P / 10, rounded to 7 decimals, when ContainPercent10 is set: an
                // upper value of 2.5 gives 0.25.
                for (int i = 0; i < retVal.Count; i++)
                {
                    retVal[i].SequenceNumber = i + 1;
                    if (retVal[i].SetPoint == 0)
                    {
                        if (cpSettings.ContainPercent10)
                        {//控制稳定性测试的0点增加10%
                            retVal[i].SetPoint = Math.Round(this.Range.Up.P / 10, 7); //加解决精度问题
                        }
                    }
                }
                // Rounding follows the zero replacement, so the 10 percent point is rounded
                // together with the rest before the list is assigned to the item.
                RoundSetPoint(retVal);
                cpSettings.Points = retVal;

                // Only the Stability and ReadingError IDs publish their points and cycles to the
                // profile-level TestProgramPoints, Points and Cycles;
                // RequiredExecuteOverPressureOfIndicatorItem and ToString read those values.
                if (cpSettings.TestItemID.Equals(TestItemCalibrationPointSettings.EnumTestItemID.Stability.ToString()) || cpSettings.TestItemID.Equals(TestItemCalibrationPointSettings.EnumTestItemID.ReadingError.ToString()))
                {
                    TestProgramPoints = cpSettings.Points;
                    Points = cpSettings.Points;
                    Cycles = cpSettings.Cycles;
                }
            }
            else
            {
                if (this.Range.RangeType == PressureRangeType.PressureVacuumRange)
                {//扩展负正测试点
                    Pressure lowerPressure = Range.GetLowerPressure(); Pressure upPressure = Range.GetHigherPressure();
                    // Response-time steps use NegativeSetPointNumber as given, with no extra
                    // point, and both lists are appended in their own order with nothing skipped.
                    ObservableCollection<CalibrationPointInfo> downList = GetControlResponseTimeCalbrationPoints(lowerPressure.P, 0, lowerPressure.SUnit, cpSettings.NegativeSetPointNumber);
                    ObservableCollection<CalibrationPointInfo> upList = GetControlResponseTimeCalbrationPoints(0, upPressure.P, upPressure.SUnit, cpSettings.SetPointNumber);
                    foreach (CalibrationPointInfo item in downList)
                        retVal.Add(item);
                    foreach (CalibrationPointInfo item in upList)
                        retVal.Add(item);
                }
                else
                {
                    ObservableCollection<CalibrationPointInfo> xList = GetControlResponseTimeCalbrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, cpSettings.SetPointNumber);
                    foreach (CalibrationPointInfo item in xList)
                        retVal.Add(item);
                }

                // Step points are numbered from 1 but never get the 10 percent zero replacement;
                // their rounding is written to the binding fields instead.
                for (int i = 0; i < retVal.Count; i++)
                {
                    retVal[i].SequenceNumber = i + 1;
                }
                RoundControlResponseTimePoints(retVal);
                cpSettings.Points = retVal;
            }
        }

        /// <summary>
        /// 控制响应时间阶跃量程四舍五入
        /// </summary>
        public static void RoundControlResponseTimePoints(IEnumerable<CalibrationPointInfo> points)
        {
            // Two passes: the first finds the largest digit count DecimalDigitsRound.GetDataDigits
            // reports over every step's upper and lower bound, the second rounds every bound to
            // that shared count. Points that are not StepRangeCalbrationPointInfo are skipped in
            // both passes.
            int maxDataDigits = 0;
            if (points == null)
                return;
            //检验测试数值小数点后的最大位数
            foreach (var testPoint in points)
            {
                StepRangeCalbrationPointInfo testPoint1 = testPoint as StepRangeCalbrationPointInfo;
                if (testPoint1 == null)
                {
                    continue;
                }
                int tmp = DecimalDigitsRound.GetDataDigits(testPoint1.StepRangeUp);
                maxDataDigits = maxDataDigits > tmp ? maxDataDigits : tmp;
                tmp = DecimalDigitsRound.GetDataDigits(testPoint1.StepRangeDown);
                maxDataDigits = maxDataDigits > tmp ? maxDataDigits : tmp;
            }

            //统一小数点后参加计算的位数
            foreach (var testPoint in points)
            {
                StepRangeCalbrationPointInfo testPoint1 = testPoint as StepRangeCalbrationPointInfo;
                if (testPoint1 == null)
                {
                    continue;
                }
                // The rounded values go to the Binding properties while StepRangeUp and
                // StepRangeDown keep their raw values; with no step points, maxDataDigits stays 0
                // and nothing is written.
                testPoint1.BindingStepRangeUp = DecimalDigitsRound.Round45(testPoint1.StepRangeUp, maxDataDigits);
                testPoint1.BindingStepRangeDown = DecimalDigitsRound.Round45(testPoint1.StepRangeDown, maxDataDigits);
            }
        }

        public ObservableCollection<CalibrationPointInfo> GetControlResponseTimeCalbrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            // A range lying entirely at or below zero is flipped so the steps run from 0 outward.
            // For (-100, 0), min becomes 0 and max -100, so distance and triggerDistance come out
            // negative.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                double tmp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = tmp;
            }
            var retVal = new ObservableCollection<CalibrationPointInfo>();
            // Each step is two trigger distances wide, that is 20 percent of the range; a single
            // step reaches one trigger distance, 10 percent, either side of the midpoint.
            var triggerDistance = (pressureMax - pressureMin) * 0.1;
            if (pointCount == 1)
            {
                // A single step is centered on the range midpoint. For example, 0..100 gives down 40
                // and up 60.
                var tmp = (pressureMax + pressureMin) / 2;
                var StepRangeUp = Math.Round(tmp + triggerDistance, 4);
                var StepRangeDown = Math.Round(tmp - triggerDistance, 4);
                retVal.Add(new StepRangeCalbrationPointInfo(StepRangeUp, StepRangeDown, unit));
            }
            else if (pointCount > 1 && pointCount <= 5)
            {
                var distance = pressureMax - pressureMin;
                // Gap between steps: the range minus the steps' total width, shared over
                // pointCount - 1 gaps. For 0..100 with 3 points, trigger 10 and gap 20 give steps
                // 0 to 20, 40 to 60 and 80 to 100. With 5 points the gap is 0 and the steps touch.
                var tmp = distance * (1 - 0.2 * pointCount) / (pointCount - 1);
                for (int i = 0; i < pointCount; i++)
                {
                    var StepRangeDown = Math.Round(pressureMin + tmp * i + triggerDistance * 2 * i, 4);
                    var StepRangeUp = Math.Round(StepRangeDown + triggerDistance * 2, 4);
                    retVal.Add(new StepRangeCalbrationPointInfo(StepRangeUp, StepRangeDown, unit));
                }
                // Ordering by lower bound gives ascending order for flipped ranges too: (-100, 0)
                // with 2 points yields down -100 with up -80, then down 0 with up -20. A
                // pointCount of 0 or above 5 returns an empty list.
                retVal = new ObservableCollection<CalibrationPointInfo>(retVal.OrderBy(t => (t as StepRangeCalbrationPointInfo).StepRangeDown));
            }
            return retVal;
        }

        /// <summary>
        /// 是否需要执行超压
        /// 部分量程 从零到正常调试点最大值不会有超压
        /// </summary>
        /// <param name="testItem"></param>
        /// <param name="pointIndex"></param>
        /// <returns></returns>
        public bool RequiredExecuteOverPressureOfIndicatorItem(TestItemCalibrationPointSettings testItem, int pointIndex)
        {
            // Nothing runs when the inherited IsOverPressure is off; otherwise only the extreme
            // point of the range side being tested qualifies.
            if (!IsOverPressure)
                return false;
            if (Range.RangeType == PressureRangeType.PressureVacuumRange)
            {
                // On a pressure-vacuum range a negative point qualifies only at the lowest
                // TestProgramPoints entry, and a positive point only at the item's highest set
                // point. pointIndex must be valid for both lists.
                if (testItem.Points[pointIndex].SetPoint < 0)
                {//负正
                    if (TestProgramPoints[pointIndex].SetPoint != TestProgramPoints.Min(t => t.SetPoint))
                        return false;
                }
                else
                {//扩展负正
                    if (testItem.Points[pointIndex].SetPoint != testItem.Points.Max(t => t.SetPoint))
                        return false;
                }
            }
            else if (Range.RangeType == PressureRangeType.VacuumRange)
            {//负
                // Vacuum ranges compare against the profile-level TestProgramPoints, which match
                // the item only when AutoDivideSetPoints last published the indicator-error
                // points.
                if (TestProgramPoints[pointIndex].SetPoint != TestProgramPoints.Min(t => t.SetPoint))
                    return false;
            }
            else
            {
                // Pressure ranges qualify only at the highest set point, compared with exact
                // equality: points 0, 25, 50, 75, 100 return true only for the index holding 100.
                if (testItem.Points[pointIndex].SetPoint != testItem.Points.Max(t => t.SetPoint))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 压力控制器测试项目点规整小数点位数
        /// </summary>
        public void RoundItemSetPoint()
        {
            // Only items GetSetPointItemList selects are rounded, so disabled or unchecked items
            // keep their current values.
            var retVal = GetSetPointItemList();
            foreach (TestItemCalibrationPointSettings testItem in retVal)
            {
                if (testItem.TestItemID.Equals(ControlResponseTimeTestItemID))
                {
                    RoundControlResponseTimePoints(testItem.Points);
                }
                else
                {
                    RoundSetPoint(testItem.Points);
                }
                // Refreshes the item's text from the points just rounded.
                testItem.SetPointsText(testItem.Points);
            }
        }

        public override string ToString()
        {
            // Returns an empty string when the profile-level Points are null or empty,
            // DivisionMethod is null or Cycles is 0. The text shows the profile-level Points, that
            // is the last points published by AutoDivideSetPoints.
            if (Points == null || Points.Count == 0 || DivisionMethod == null || Cycles == 0)
                return string.Empty;
            string tmpInfo = string.Empty;
            for (int i = 0; i < Points.Count; i++)
            {
                // Points are joined with ", ", with no separator before the first one.
                if (i == 0)
                    tmpInfo = Points[i].ToString();
                else
                    tmpInfo = tmpInfo + ", " + Points[i].ToString();
            }
            string strRet = string.Empty;
            strRet += string.Format("{0}{1}:{2};   {3}:{4}  ", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATIONERROR"),
                LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), tmpInfo,
                LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles);
            return strRet;
        }

        public bool isPointsInAscOrder(TestItemCalibrationPointSettings testItem)
        {
            // Returns true only for two or more points that never decrease; equal neighbours count
            // as ascending, and null, empty or single-point lists return false.
            if (testItem.Points != null && testItem.Points.Count > 1)
            {
                for (int i = 1; i < testItem.Points.Count; i++)
                {
                    if (testItem.Points[i].SetPoint < testItem.Points[i - 1].SetPoint)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

      
        public ObservableCollection<CalibrationPointInfo> GetPoints(TestItemCalibrationPointSettings testItem, int startPointIndex, int endpointIndex)
        {
            // Both indices must be below Count, otherwise the result is null. When start is after
            // end, the inclusive slice from end to start is sorted by descending SetPoint: start 3
            // and end 1 give elements 1 to 3, highest first.
            if (testItem.Points != null && testItem.Points.Count > 0 && startPointIndex < testItem.Points.Count && endpointIndex < testItem.Points.Count)
            {
                if (startPointIndex > endpointIndex)
                {//降序
                    return new ObservableCollection<CalibrationPointInfo>(
                        testItem.Points.Skip(endpointIndex).Take(startPointIndex - endpointIndex + 1).OrderByDescending(item => item.SetPoint));
                }
                else
                {//升序
                    // An ascending request returns the inclusive slice in stored order without
                    // re-sorting, so it is ascending only when the item's points are already
                    // ascending.
                    return new ObservableCollection<CalibrationPointInfo>(
                        testItem.Points.Skip(startPointIndex).Take(endpointIndex - startPointIndex + 1));
                }
            }
            return null;
        }
    }
}
