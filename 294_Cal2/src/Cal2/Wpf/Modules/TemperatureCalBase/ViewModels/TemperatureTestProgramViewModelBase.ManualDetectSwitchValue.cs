/*
 * Adds four things to the temperature test program. The first is developer-mode manual
 * switch-value detection. The second is a finish hook that inserts a full-range contrast run
 * before a point counts as finished. The third is the handler that cools and restarts the item
 * once comparing stops. The fourth is a continue override that returns the run to the
 * set-temperature step. ManualDetectSwitchValue selects the first usable point; without an auto
 * controller it only sets up manual ascending detection at cycle 1, and with one it stores three
 * delegates in fields.
 */
using System;
using System.Diagnostics;
using System.Dynamic;
using System.Text;
using System.Windows;

using Cal2.Device.Base;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using Selbera.Domain;
using System.ComponentModel.Composition;
using Selbera.Comm.Data.Common;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region DetectSwitchValue
        /// <summary>
        /// Delegates set up by ManualDetectSwitchValue when an auto controller is in use.
        /// </summary>
        Func<TemperatureDUTTestPanel, bool> DetectSwitchValuePointAction;
        Func<TemperatureDUTTestPanel, bool> DutManualDetectAction;
        Func<bool> DetectSwitchValueFinishAction;

        /// <summary>
        /// 手动开始探测开关值
        /// </summary>
        [DeveloperModeCommand]
        public void ManualDetectSwitchValue()
        {
            if (CalibrationTask == null)
                return;
            if (!CheckSwitchDeviceValid(true))
            {
                return;
            }
            // Starts at the first matrix point and falls back to the first bound point when that
            // one has no pending group.
            CalibrationPointInfo point = CalibrationTask.CalibrationPointMatrix[0, 0];
            if (!point.HasNextTestGroup())
            {
                point = GetFirstBindingCalibrationPoint();
            }
            if (point == null)
            {
                ShowModalInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DAQCALIBRATION_NOT_FOUND_PT_DATA"),  10);
                return;
            }
            CalibrationPoint = point.BindingCalPointTemperature;
            SwitchCalProcess = SetSwitchCalProcess.CollectData;
            // Without an auto controller, detection starts manually in the ascending direction at
            // cycle 1.
            if (!UseAutoTempController)
            {
                EnabledManualCaptureSwitchAction = false;
                IsDetectingAscSwitchValue = true;
                CurrentSwtichCycleIndex = 1;
            }
            else
            {
                DispatcherInvoke(() =>
                {
                    AddMarkLine(setValueLineName, CalibrationPoint.Value, CalibrationPoint.ToString(), targetSetPointLineBrush);
                });
                CurrentSetPoint = point as GeneralTemperatureTaskCalPointInfo;

                // The current set point and test group must be set before the delegates run,
                // because they test panels against CurrentSetPoint.
                SetCurrentTestGroup(point as GeneralTemperatureTaskCalPointInfo);
                DetectSwitchValuePointAction = t =>
                {
                    if (t.IsCalibrating(CurrentSetPoint) && t.IsSwitchAction)
                    {
                        // The cycle index is 1-based, so cycle 1 maps to the first collected
                        // record.
                        CollectionDataSwitch collectData = t.CollectDataList[CurrentSwtichCycleIndex - 1] as CollectionDataSwitch;
                        if (IsDetectingAscSwitchValue)
                            collectData.AscSwitchValue = t.TemperatureValue;
                        else
                            collectData.DescSwitchValue = t.TemperatureValue;

                        // Direction and group are taken from the detection state so the save files
                        // the value under the right cycle. The manual-save flags are on only for
                        // this one save.
                        IsAscCalibration = IsDetectingAscSwitchValue;
                        CurrentGroupIndex = CurrentSwtichCycleIndex;
                        EnableManualCollectData = true;
                        IsSaveManualCollectData = true;
                        SaveOnePointData();
                        EnableManualCollectData = false;
                        IsSaveManualCollectData = false;
                    }
                    // Always returns true, whether or not anything was recorded.
                    return true;
                };

                DutManualDetectAction = t => t.IsSwitchAction && t.IsCalibrating(CurrentSetPoint);
                // The assignment evaluates to false, so this delegate clears the capture flag and
                // always returns false.
                DetectSwitchValueFinishAction = () => this.EnabledManualCaptureSwitchAction = false;
            }
        }
        #endregion

        protected override bool OnOneCalPointIsCalibrationFinish(CalibrationPointInfo point)
        {
            if (!base.OnOneCalPointIsCalibrationFinish(point))
                return false;
            // Outside cooling, an item with full-range contrast and no contrast history does not
            // finish yet while the Third-criterion check is not done. The trailing call runs the
            // check function that CheckTemperatureOrRateIsFinish returns. In that case the
            // point-completed hook runs first, comparing starts as a task with the task's
            // ascending/descending variation, and false is returned.
            if (this.CalProcess != TestProgramRunningProcess.Cooling && CurrentCalibrationItem.FullRangeContrast && !HasContrastHistory() && !CheckTemperatureOrRateIsFinish(t => t.UUTInfo.UUTType.TestedCriterions.HasFlag(Cal2.DomainModel.Profiles.UUTTestedCriterion.Third))())
            {
                OnOnePointCalibrationCompleted();
                ExecuteTask(() =>
                {
                    SetCurrentCalibrationItemText(TemperatureTestProgramStatus.Contrasting.Name);
                    ActivateCompareData(TestProgramRunningProcess.Comparing,
                        ComparingStoppedAction,
                        (CalibrationTask.CalSetting as TemperatureCalibrationTaskSettings).VariationAscDescDegree);
                });
                return false;
            }
            return true;
        }

        #region 校准

        /// <summary>
        /// 对比探测值
        /// </summary>
        protected void ComparingStoppedAction()
        {
            // When comparing stops, the status is set to Cooling, cooling runs with an empty
            // callback, and then the current calibration item restarts.
            SetCurrentCalibrationItemText(TemperatureTestProgramStatus.Cooling.Name);
            CoolingProcess(() =>
            {
            });
            BeginCurrentCalibrationItem();
        }
        #endregion

        #region 继续校准

        protected override bool OnContinueCalibrationAction()
        {
            if (base.OnContinueCalibrationAction())
            {
                // Only switch calibration or an ascending pass goes back to the set-temperature
                // step. With an auto controller the setpoint line is drawn again; either way the
                // base result, true, is returned.
                if(this.Process== TestProgramRunningProcess.SwitchCaltibrating || this.ProcessCalData.IsAscCalibrating())
                {
                    this.CalProcess = TestProgramRunningProcess.SetTemperature;
                    if (UseAutoTempController)
                    {
                        DispatcherInvoke(()=>AddMarkLine(setValueLineName, ((GeneralTemperatureTaskCalPointInfo)CurrentSetPoint).BindingCalPointTemperature.Value, CurrentSetPoint.ToString(), targetSetPointLineBrush));
                    }
                }
                return true;
            }
            else return false;
        }
        #endregion
    }
}
