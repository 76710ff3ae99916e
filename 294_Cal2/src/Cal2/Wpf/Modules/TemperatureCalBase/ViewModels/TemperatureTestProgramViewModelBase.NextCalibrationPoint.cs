/*
 * Chooses which calibration set point and direction to test next, starts it, and keeps the
 * countdown and elapsed-time values the view binds to. GetNextCalibrationPoint walks groups from 1
 * upward and returns the first point with a pending up or down test. IsChangingTripForNextSetPoint
 * and ShowSetPointTemperatureArrow call it as a dry run; the former first marks the current
 * direction done for a moment. SetNextCalibrationPoint accepts a point only if it keeps the test
 * solution and, where required, the group. ExecuteSinglePointCalibrationProcess then runs the
 * item's per-point routine by name and releases the shared device afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using System.Timers;
using Cal2.Wpf.Modules.TestProgramBase;
using System.Reflection;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel;
using System.Windows;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Common;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region 属性

        /// <summary>
        /// Reference moment for the state timer; the keep-temperature branch moves it to now
        /// whenever its countdown restarts at full length.
        /// </summary>
        private DateTime _StartStateTime;
        public DateTime StartStateTime
        {
            get 
            {
                return _StartStateTime;
            }
            set
            {
                SetPropertyValue(ref _StartStateTime, value, () => StartStateTime);
            }
        }

        /// <summary>
        /// Value shown for the current state: time left while keeping temperature or waiting before
        /// reading, otherwise time spent in the state.
        /// </summary>
        private TimeSpan _StateTimeSpan;
        public TimeSpan StateTimeSpan
        {
            get
            {
                return _StateTimeSpan;
            }
            set
            {
                SetPropertyValue(ref _StateTimeSpan, value, () => StateTimeSpan);
            }
        }

        #endregion 属性

        #region private method
        /// <summary>
        /// 时钟计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Nothing is updated while EnabledStateTime is false, so the last shown value stays.
            if (EnabledStateTime)
            {
                if (ProgramStatus == Modules.TemperatureCalBase.TemperatureTestProgramStatus.KeepTemperature)
                {
                    // Remaining hold time plus any extension, e.g. a 10 min hold, 3 min elapsed
                    // and no extension gives 7 min; a 5 min extension instead gives 12 min.
                    TimeSpan tempTimeSpan = HeatPreservationTimeSpan - (DateTime.Now - StartStateTime) + HeatPreservationExpandTimeSpan;

                    // Reached when the extension is at least the elapsed time: the countdown
                    // restarts at the full span from now and the extension is used up, so the 12
                    // min case shows 10 min again.
                    if (tempTimeSpan >= HeatPreservationTimeSpan)
                    {
                        StateTimeSpan = HeatPreservationTimeSpan;
                        StartStateTime = DateTime.Now;

                        HeatPreservationExpandTimeSpan = TimeSpan.Zero;
                    }
                    else
                    {
                        StateTimeSpan = tempTimeSpan;
                    }

                    // Only this state copies the value into HeatPreservationCountdown.
                    HeatPreservationCountdown = StateTimeSpan;
                }
                else if (ProgramStatus == Modules.TemperatureCalBase.TemperatureTestProgramStatus.WaiteTimeBeforeReading)
                {
                    // Same countdown without the extension; a StartStateTime later than now would
                    // give more than the full span, so the value is capped at it. Nothing here
                    // clamps it at zero once time runs out.
                    TimeSpan tempTimeSpan = HeatPreservationTimeSpan - (DateTime.Now - StartStateTime);

                    if (tempTimeSpan >= HeatPreservationTimeSpan)
                        StateTimeSpan = HeatPreservationTimeSpan;
                    else
                        StateTimeSpan = tempTimeSpan;
                }
                else
                {
                    // Any other state counts up from StartStateTime.
                    StateTimeSpan = DateTime.Now - StartStateTime;
                }
            }
        }

        private void TestTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            // StartTestDate must hold a value while the task continues, because Value is read
            // directly.
            if (IsContinueRunningTask())
                TestElapsedTimeSpan = DateTime.Now - StartTestDate.Value;
        }

        #endregion

        #region method

        /// <summary>
        /// Returns the first point, group by group, with a pending test, and reports its direction
        /// through isAscCalibration; null means no enabled point has anything left.
        /// </summary>
        protected virtual CalibrationPointInfo GetNextCalibrationPoint(out bool isAscCalibration)
        {
            // Stays true unless a down-trip point is chosen.
            isAscCalibration = true;

            #region 自动排序
            if (CalibrationTask.CalSetting.AutoSortingSetPoint)
            {
                // Max needs at least one test item, otherwise it throws; groups are numbered from
                // 1.
                int maxGroupCount = CalibrationTask.CalProfile.TestItems.Max(t => t.Groups);
                for (int groupIndex = 1; groupIndex <= maxGroupCount; groupIndex++)
                {
                    // Rebuilt on each group pass from the points of every enabled item.
                    List<GeneralTemperatureTaskCalPointInfo> allPoints = new List<GeneralTemperatureTaskCalPointInfo>();
                    foreach (var item in CalibrationTask.CalProfile.TestItems)
                    {
                        if (item.IsEnable == false)
                        {
                            continue;
                        }
                        allPoints.AddRange(item.Points);
                    }
                    // Ascending by set point; OrderBy is stable, so equal set points keep item
                    // order.
                    allPoints = allPoints.OrderBy(t => t.SetPoint).ToList();

                    if (CalibrationTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay)
                    {
                        if (CalibrationTask.CalSetting.DescOrderPriority)
                            allPoints.Reverse();

                        // Up-trip search, lowest set point first, or highest first when
                        // DescOrderPriority reversed the list.
                        var temp = allPoints.FirstOrDefault(t => t.HasNextTestGroup(groupIndex, true, EnabledContinueCollection, CalibrationTask));
                        if (temp != null)
                        {
                            return temp;
                        }

                        // Reversing again makes the down-trip search run opposite to the up-trip
                        // one, e.g. ascending after a descending up-trip pass.
                        allPoints.Reverse();
                        // In one-way division only temperature switch points get a down-trip test.
                        var psw = allPoints.FirstOrDefault(t => t is TemperatureSwitchCalPointInfo && t.HasNextTestGroup(groupIndex, false, EnabledContinueCollection, CalibrationTask));
                        if (psw != null)
                        {
                            isAscCalibration = false;
                            return psw;
                        }
                    }
                    else if (CalibrationTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                    {
                        if (CalibrationTask.CalSetting.DescOrderPriority)
                            allPoints.Reverse();

                        var temp = allPoints.FirstOrDefault(t => t.HasNextTestGroup(groupIndex, true, EnabledContinueCollection, CalibrationTask));
                        if (temp == null)
                        {
                            allPoints.Reverse();
                            // Symmetric down trip skips points flagged IsExcludeDownTripPoint.
                            temp = allPoints.FirstOrDefault(t => t.HasNextTestGroup(groupIndex, false, EnabledContinueCollection, CalibrationTask) && t.IsExcludeDownTripPoint == false);
                            if (temp != null)
                            {
                                var item = CalibrationTask.CalProfile.GetTestItem(temp);
                                // A down-trip point is accepted only when its item is Normal or
                                // Direct.
                                if (item != null && (item.Type == TemperatureCalibrationItemType.Normal ||
                                                     item.Type == TemperatureCalibrationItemType.Direct))
                                {
                                    isAscCalibration = false;
                                }
                                else
                                {
                                    // Rejected down-trip point: this group yields nothing and the
                                    // next group is tried.
                                    temp = null;
                                }
                            }
                        }

                        if (temp != null)
                        {
                            return temp;
                        }
                    }
                }
            }
            else
            {
                #region 手动排序

                // Manual order keeps the item order and each item's own point order instead of
                // sorting by set point.
                int maxGroupCount = CalibrationTask.CalProfile.TestItems.Max(t => t.Groups);

                for (int groupIndex = 1; groupIndex <= maxGroupCount; groupIndex++)
                {
                    foreach (var item in CalibrationTask.CalProfile.TestItems)
                    {
                        if (item.IsEnable == false)
                        {
                            continue;
                        }

                        // An item with fewer groups is skipped for this group index. Items after it
                        // are still looked at, so this does not rely on item order.
                        if (item.Groups < groupIndex)
                        {
                            continue;
                        }

                        // Copied so that Reverse does not reorder item.Points.
                        var points = new List<GeneralTemperatureTaskCalPointInfo>(item.Points);
                        if (CalibrationTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay)
                        {
                            if (CalibrationTask.CalSetting.DescOrderPriority)
                                points.Reverse();

                            // Unlike automatic sorting, one-way division here has no down-trip
                            // search for switch points.
                            var temp = points.FirstOrDefault(t => t.HasNextTestGroup(groupIndex, true, EnabledContinueCollection, CalibrationTask));
                            if (temp != null)
                            {
                                return temp;
                            }
                        }
                        else if (CalibrationTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                        {
                            if (CalibrationTask.CalSetting.DescOrderPriority)
                                points.Reverse();

                            var temp = points.FirstOrDefault(t => t.HasNextTestGroup(groupIndex, true, EnabledContinueCollection, CalibrationTask));
                            if (temp == null)
                            {
                                points.Reverse();
                                temp = points.FirstOrDefault(t => t.HasNextTestGroup(groupIndex, false, EnabledContinueCollection, CalibrationTask) && t.IsExcludeDownTripPoint == false);
                                if (temp != null)
                                {
                                    // Only Normal items take a down trip here; Direct is accepted
                                    // only in automatic sorting.
                                    if (item.Type == TemperatureCalibrationItemType.Normal)
                                    {
                                        isAscCalibration = false;
                                    }
                                    else
                                    {
                                        temp = null;
                                    }
                                }
                            }

                            if (temp != null)
                            {
                                return temp;
                            }
                        }
                    }
                }
                #endregion 手动排序
            }
            #endregion 自动排序

            return null;
        }

        /// <summary>
        /// 在对称测试时，继续进行的测试点是否进行换边测试
        /// </summary>
        /// <param name="currentCalPoint"></param>
        /// <param name="isAscCalibration"></param>
        /// <returns></returns>
        protected virtual bool IsChangingTripForNextSetPoint(GeneralTemperatureTaskCalPointInfo currentCalPoint, bool isAscCalibration)
        {
            // Returns true only in symmetric division, when the opposite direction of the current
            // point is still pending and the selection would pick this same point again.
            if (currentCalPoint == null)
            {
                return false;
            }

            if (CalibrationTask.CalProfile.PointDivisionMethod != CalibrationPointDivisionMethod.Symmetric)
            {
                return false;
            }

            if (isAscCalibration && currentCalPoint.HasNextTestGroup(CurrentGroupIndex, false) == false)
            {
                return false;
            }
            if (isAscCalibration == false && currentCalPoint.HasNextTestGroup(CurrentGroupIndex, true) == false)
            {
                return false;
            }

            // Holds the current direction's state so it can be put back.
            bool baseState = false;
            try
            {
                if (isAscCalibration)
                {
                    baseState = currentCalPoint.HasNextTestGroup(CurrentGroupIndex, true);
                    // Marks the current direction done for the current group so the dry run sees
                    // the state after this reading.
                    currentCalPoint.SetTestGroupState(CurrentGroupIndex, true, false);
                }
                else
                {
                    baseState = currentCalPoint.HasNextTestGroup(CurrentGroupIndex, false);
                    currentCalPoint.SetTestGroupState(CurrentGroupIndex, false, false);
                }

                bool tempIsAsc;
                // The direction found is not used; only the identity of the point matters.
                var temp = GetNextCalibrationPoint(out tempIsAsc);
                // Points are compared by InnerID, so a different instance of the same point still
                // counts as a match.
                if (temp == null || temp.InnerID != currentCalPoint.InnerID)
                {
                    return false;
                }

                return true;
            }
            finally
            {
                // Restored in finally so an exception in the dry run cannot leave the test state
                // altered.
                if (isAscCalibration)
                    currentCalPoint.SetTestGroupState(CurrentGroupIndex, true, baseState);
                else
                    currentCalPoint.SetTestGroupState(CurrentGroupIndex, false, baseState);
            }
        }

        /// <summary>
        /// 开始一个测试点的测试
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public virtual bool SetNextCalibrationPoint(GeneralTemperatureTaskCalPointInfo point, out bool isNeedChangeSolution)
        {
            // The flag tells the caller the point was refused because the solution or group would
            // change.
            isNeedChangeSolution = false;

            try
            {
                #region 切换平均时间的边带

                // An empty LastSolutionID means no point has run yet, so the first point always
                // passes this check.
                if (!string.IsNullOrEmpty(LastSolutionID))
                {
                    if (LastSolutionID != point.TestSolutionID)
                    {
                        ShowModalInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SOLUTION_CHANGE_MSG"), point.BindingCalPointTemperature.ToString(), point.SubscribedTestSolution.Name), vitalTipCountDownSecond);
                        isNeedChangeSolution = true;
                        return false;
                    }
                }

                #endregion

                #region 初始化信息

                // Assigned before the group check, so CurrentSetPoint already holds the new point
                // when that check returns false.
                CurrentSetPoint = point;

                // Group index is taken for the direction in IsAscCalibration.
                int groupIndex = CurrentSetPoint.GetTestGroupIndex(IsAscCalibration);

                if (!UUTConfigurationIDManager.IsRepeatabilityConfiguration(CalibrationTask.CalConfigurationID))
                {
                    if (EnabledContinueCollection == false)
                    {
                        // -1 means no group has started; otherwise a new group is refused unless
                        // continuous collection is on or the configuration is a repeatability one.
                        if (CurrentGroupIndex != -1 && CurrentGroupIndex != groupIndex)
                        {
                            ShowModalInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GROUP_TEST_COMPLETED"), CurrentGroupIndex), vitalTipCountDownSecond);
                            isNeedChangeSolution = true;
                            return false;
                        }
                    }
                }

                CurrentGroupIndex = groupIndex;
                // Group details are shown only when the item has more than one group.
                IsShowTestGroupInfo = CurrentCalibrationItem.Groups > 1;

                #region ControlRate

                // Because a differing non-empty LastSolutionID already returned above, this flag
                // can be true only when no solution is recorded yet.
                InitCurrentSetPoint(LastSolutionID != CurrentSetPoint.TestSolutionID);
                InitControlRatePanel();
                if (LastSolutionID != CurrentSetPoint.TestSolutionID)
                {
                    //apply solution config
                    ApplySolutionConfigToCalStrategy();
                }
                // Updated last, since both comparisons above need the previous value.
                LastSolutionID = CurrentSetPoint.TestSolutionID;

                #endregion

                #endregion 初始化信息

                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                // Developer mode reports success even after an exception; isNeedChangeSolution
                // stays false then.
                if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                    return true;
                return false;
            }
        }

        private void InitControlRatePanel()
        {
            // A missing controller, or one not implementing ITemperatureController, hides the
            // panel.
            var temperatureController = WorkingTemperatureController?.CommInstance as ITemperatureController;
            if (temperatureController != null && temperatureController.SupportSetControlRate)
            {
                // A slew-rate PWM controller shows the panel only for Direct items.
                if (temperatureController is ITemperatureSlewratePWM && CurrentCalibrationItem.Type != TemperatureCalibrationItemType.Direct)
                {
                    IsShowSetControlRatePanel = false;
                }
                else
                {
                    IsShowSetControlRatePanel = true;
                }
            }
            else
            {
                IsShowSetControlRatePanel = false;
            }
        }

   
        /// <summary>
        /// 显示设定点的温度的箭头
        /// </summary>
        private void ShowSetPointTemperatureArrow()
        {
            bool tempIsAscCalibration;
            
            // Dry run of the selection; it changes no point state.
            var temp = GetNextCalibrationPoint(out tempIsAscCalibration);
            if (temp != null)
            {
                // Switch and thermal simulation points never show a direction arrow.
                if (temp is TemperatureSwitchCalPointInfo || temp is ThermalSimulationCalPointInfo)
                {
                    IsShowDescTemperatureArrow = IsShowAscTemperatureArrow = false;
                }
                else
                {
                    // Only symmetric division shows an arrow, one per direction; one-way division
                    // and no next point hide both.
                    if (CalibrationTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                    {
                        IsShowAscTemperatureArrow = tempIsAscCalibration;
                        IsShowDescTemperatureArrow = !tempIsAscCalibration;
                    }
                    else
                    {
                        IsShowDescTemperatureArrow = IsShowAscTemperatureArrow = false;
                    }
                }
            }
            else
            {
                IsShowDescTemperatureArrow = IsShowAscTemperatureArrow = false;
            }
        }


        /// <summary>
        /// 执行单个读数点的测试方法
        /// </summary>
        /// <param name="item"></param>
        /// <param name="point"></param>
        public virtual SetPointCalibrationReturnType
            ExecuteSinglePointCalibrationProcess(TemperatureCalibrationItem item, GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                // Invokes the method named by SinglePointCalibrationProcessMethod on this instance
                // with the point as its only argument and casts its result.
                return (SetPointCalibrationReturnType)this.GetType().InvokeMember(item.SinglePointCalibrationProcessMethod, BindingFlags.InvokeMethod, null,
                                                              this, new object[] { point });
            }
            finally
            {
                // Runs whether the routine returns or throws, so the point's shared device is
                // always released.
                UnLockCurrentPointSharingDevice();
            }
        }
        #endregion
    }
}
