/*
 * Runs a repeatability test. It picks the next point that still has an unfinished group, and after
 * each point it cools the chamber by a configured variation so the next repetition approaches from
 * below. GetNextCalibrationPoint walks the enabled test items in profile order and returns the
 * first point with a pending group. OnOnePointCalibrationCompleted hands off to
 * ExecuteCoolingProcess. That method checks the cooling setpoint against the control ranges,
 * drives the controller to it, then polls until the temperature is close, the task stops or
 * cooling is force-skipped. RunningCooling is true only while that method runs; its finally block
 * resets it.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Data.Common;
using Cal2.DomainModel.Calibration.SetPointData;
using Selbera.Domain;
using Cal2.DataAccess.DataClass;
// <summary> 重复性测试页面业务基类 </summary>

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract class RepeatabilityTestProgramViewModelBase : TemperatureSensorTestProgramViewModelBase
    {
        /// <summary>
        ///   获取是否可见源数据按钮
        /// </summary>
        public override bool IsVisibleSourceDataModeButton
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 获取一个温度指标(目标温度,目标所在校准项)待校准的校准点
        /// </summary>
        /// <returns>待校准的校准点,有可能为null,null表示此温度指标(目标温度,目标所在校准项)已校准完成</returns>
        protected override CalibrationPointInfo GetNextCalibrationPoint(out bool isAscCalibration)
        {
            isAscCalibration = true;
            // The loop bound is the largest group count over all items, disabled ones included.
            // Items with fewer groups stop early through the break below. Max throws if TestItems
            // is empty.
            int maxGroupCount = CalibrationTask.CalProfile.TestItems.Max(t => t.Groups);
            foreach (var testItem in CalibrationTask.CalProfile.TestItems)
            {

                if (testItem.IsEnable == false)
                {
                    continue;
                }
                // A copy is needed so that Reverse changes only the local order and leaves the
                // item's own point list untouched.
                var points = new List<GeneralTemperatureTaskCalPointInfo>(testItem.Points);
                if (CalibrationTask.CalSetting.DescOrderPriority)
                {
                    points.Reverse();
                }
                foreach (var point in points)
                {
                    // This checks groups 1 to Groups for this item. For example, an item with
                    // Groups = 3 when the maximum is 5 checks groups 1, 2 and 3, then breaks at i
                    // = 4.
                    for (int i = 1; i <= maxGroupCount; i++)
                    {
                        if (testItem.Groups < i)
                        {
                            break;
                        }
                        if (point.HasNextTestGroup(i, true, false, null))
                        {
                            return point;
                        }
                    }
                }

            }
            // No enabled item has a point with a pending group, so every point counts as done.
            return null;
        }

        /// <summary>
        /// 执行冷却过程
        /// </summary>
        public override void OnOnePointCalibrationCompleted()
        {
            this.ExecuteCoolingProcess();
        }

        /// <summary>
        /// 执行冷却过程
        /// </summary>
        protected void ExecuteCoolingProcess()
        {
            // After the last group of the item no further repetition follows, so no cooling is
            // done.
            if (CurrentGroupIndex == CurrentCalibrationItem.Groups)
                return;

            RunningCooling = true;
            var point = CurrentSetPoint;
            try
            {
                // The cooling target is the point temperature minus the repeatability variation,
                // converted as a span into the point's unit. For example, 100 °C with a variation
                // of 5 °C gives 95 °C.
                Temperature coolingSetPoint = (point.BindingCalPointTemperature - CurrentCalibrationParameter.VariationOfRepeatabilityTest.ToOtherUnit_Span(point.BindingCalPointTemperature.Unit)) as Temperature;
                // A target outside a non-empty control range is cooled to only if it lies inside
                // the setpoint range and the user does not answer No. Otherwise the method returns
                // without cooling, and the finally block still clears RunningCooling.
                if (!this.ControlTemperatureRange.IsEmpty() && !this.ControlTemperatureRange.Contains(coolingSetPoint))
                {
                    if (!this.ControlSetPointTemperatureRange.IsEmpty() && this.ControlSetPointTemperatureRange.Contains(coolingSetPoint))
                    {
                        var msgResult = ShowModalQuestion(String.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_SETPONTRANGE"), this.ControlTemperatureRange.ToString()), MessageBoxResult.No, 10);
                        if (msgResult == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    else
                        return;
                }

                DispatcherInvoke(() =>
                {
                    AddMarkLine(setValueLineName, coolingSetPoint.Value, "", targetSetPointLineBrush);
                });

                // Records the temperature actually commanded for this point. It differs from the
                // bound calibration temperature.
                point.ReallySetTempearture = coolingSetPoint;
                SetCurrentCalibrationItemText(TemperatureTestProgramStatus.ControllingTemperature.Name);
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SetTemperature;
                // The settle wait runs only when the controller call reports success. On false,
                // cooling ends at once.
                if (FullSpeedAutoControlTemperature(coolingSetPoint, false))
                {
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;
                    // Polls every 100 ms. It exits on a task stop, on ForceSkipCooling set from
                    // outside this loop, or when the temperature is close enough, which marks the
                    // step Over.
                    while (true)
                    {
                        if (!IsContinueRunningTask())
                        {
                            break;
                        }
                        if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceSkipCooling)
                        {
                            break;
                        }

                        var gap = Math.Abs((CurrentTemperature - coolingSetPoint).Value);
                        // The settle threshold is 10 % of the variation in the current reading's
                        // unit, with a floor of 0.1. A variation of 5 gives 0.5; a variation of
                        // 0.5 gives 0.05, which is raised to 0.1.
                        double EstimatedGap = CurrentCalibrationParameter.VariationOfRepeatabilityTest.ToOtherUnit_Span(CurrentTemperature.Unit).Value * 0.1;
                        if (EstimatedGap < 0.1) EstimatedGap = 0.1;
                        if (gap < EstimatedGap)
                        {
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                            break;
                        }
                        Thread.Sleep(100);
                    }
                }
            }
            finally
            {
                RunningCooling = false;
            }
        }
    }
}
