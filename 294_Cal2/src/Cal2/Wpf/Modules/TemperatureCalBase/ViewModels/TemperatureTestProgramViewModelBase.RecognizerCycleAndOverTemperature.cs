/*
 * Provides the cycle-by-cycle reading routine and the over-temperature state machine of the
 * temperature test program view model, together with the switch-related properties and the entry
 * that picks automatic or manual switch calibration. RecognizerCollectOneCycleDataOfIndicator
 * reads the reference standard and every calibrating DUT panel for one cycle, and the order of
 * reading depends on whether the cycle number is odd or even. ExecuteOverTemperature computes an
 * offset setpoint, drives the controller to it and then polls a loop on
 * CurrentPointCalibrateProcess until the dwell time ends, the task stops or a forced skip is set.
 * Both routines set a shared flag for their whole run and clear it in a finally block:
 * isAppliedChannelReadingDelay for the reading routine and RunningOverTemperatureTest for the
 * over-temperature test.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpaceModel;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.MetrologyBase;
using System;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Cal2Chart;
using System.Windows.Threading;
using Microsoft.Win32;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Device.Interfaces;
using NPOI.XSSF.UserModel;
using System.Text;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel;
using Cal2.Dongles.Client.Interfaces;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region 超温

        /// <summary>
        /// Collects one cycle of readings for the given calibration point; currentCycle also tags
        /// each new record through CollectionIndex, so placeholders and results of the same cycle
        /// can be matched by that index.
        /// </summary>
        public virtual void RecognizerCollectOneCycleDataOfIndicator(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            // Odd cycles count as rising and even cycles as falling, so cycle 1 reads the standard
            // first and the DUTs in list order, while cycle 2 reads the DUTs in reverse order and
            // the standard last.
            bool isRiseCycle = currentCycle % 2 == 1;
            // Returns before the try block, so isAppliedChannelReadingDelay is left untouched when
            // the task is not running.
            if (!this.IsTaskRunning())
                return;

            try
            {
                // Stays true for the whole read sequence and is reset in the finally block, even
                // on an early return or an exception.
                isAppliedChannelReadingDelay = true;

                #region 上升中读数据
                if (isRiseCycle)
                {
                    // The external cold-junction temperature is read before any other reading, in
                    // both the rising and the falling branch.
                    if (CoolTestDataPanel.IsNeedConfigChannel) //记录外部冷端温度值
                    {
                        ReadExternalCJCTemperature();
                    }
                    // Checked after the cold-junction reading and before the standard is read, so
                    // a stop request here skips every reading for this cycle.
                    if (!IsContinueCollectingData())
                        return;

                    CollectionDataBase refStandardData;
                    #region 标准器自动读数
                    if (StandardTestDataPanel.SupportAutoReadingReference)
                    {
                        // An existing record with the same cycle index acts as a placeholder: it
                        // is flagged as collecting now, then flagged as failed if the read returns
                        // null.
                        CollectionDataBase needUpdateIndicatorData = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (needUpdateIndicatorData != null)
                            needUpdateIndicatorData.IsCollecting = true;

                        IsExistCollectionUnusual = false;
                        // A null result counts as a failed read; a valid result gets this cycle's
                        // index and is appended to the standard panel's list through
                        // DispatcherInvoke.
                        refStandardData = ReadStandardValue(false);
                        if (refStandardData != null)
                        {
                            refStandardData.CollectionIndex = currentCycle;
                            //创建起来很耗时
                            DispatcherInvoke(() =>
                            {
                                StandardTestDataPanel.CollectDataList.Add(refStandardData);
                            });
                        }
                        else
                        {
                            if (needUpdateIndicatorData != null)
                            {
                                needUpdateIndicatorData.IsCollecting = false;//表示数据采集异常
                                // While a channel is being verified, a failed read only clears the
                                // collecting flag and does not mark the placeholder as an
                                // exception.
                                if (!IsVerifyingChannel) needUpdateIndicatorData.IsExistException = true;
                            }
                        }
                    }
                    #endregion

                    #region DUT具体设备读数
                    // DUT panels are walked in ascending order during a rising cycle, and the task
                    // state is checked again before each panel so a stop takes effect between
                    // devices.
                    for (int i = 0; i < DUTTestPanelList.Count; i++)
                    {
                        if (!IsContinueRunningTask())
                            return;

                        // Panels that are not calibrating this point are skipped; only the panels
                        // that are calibrating it get readings for the cycle.
                        TemperatureDUTWebcamTestPanel testPanel = DUTTestPanelList[i] as TemperatureDUTWebcamTestPanel;
                        //==================不是当前检定
                        if (!testPanel.IsCalibrating(point))
                            continue;
                        CollectionDataBase needUpdateDUTData = testPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (needUpdateDUTData != null)
                            needUpdateDUTData.IsCollecting = true;
                        //==================吸电读数
                        IsExistCollectionUnusual = false;
                        // The electrical reading comes first, and a non-null result is added to
                        // the panel with the current cycle index.
                        CollectionDataBase collectionData = ReadDutElectricy(testPanel);
                        if (collectionData != null)
                        {
                            collectionData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                testPanel.CollectDataList.Add(collectionData);
                            });
                        }
                        else
                        {
                            if (needUpdateDUTData != null)
                            {
                                // In the rising branch a failed electrical read marks the
                                // exception but leaves IsCollecting set; the image step below
                                // clears it.
                                if (!IsVerifyingChannel) needUpdateDUTData.IsExistException = true;
                            }
                        }
                        //==================读图像
                        collectionData = ReadDutImage(testPanel, collectionData);//在获取吸电数据后获取Image(目前支持一起保存)
                        if (collectionData != null)
                        {
                            collectionData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                testPanel.CollectDataList.Add(collectionData);
                                // The placeholder's collecting flag is cleared inside the same
                                // dispatcher call that adds the image record, so the flag drops
                                // only once the record is in the list.
                                if (needUpdateDUTData != null)
                                    needUpdateDUTData.IsCollecting = false;
                            });
                        }
                        else
                        {
                            if (needUpdateDUTData != null)
                                needUpdateDUTData.IsCollecting = false;
                        }
                        //==================
                    }
                    #endregion
                }
                #endregion

                #region 下降中读数据，放温度是为了减少上升冷热板温差，更真实反映现场温度
                else
                {
                    // The falling branch has no IsContinueCollectingData check before the DUT
                    // loop; that check comes only before the standard reading.
                    if (CoolTestDataPanel.IsNeedConfigChannel) //记录外部冷端温度值
                    {
                        ReadExternalCJCTemperature();
                    }

                    // Walks the DUT panels from last to first, the reverse of the rising order, so
                    // each device is read at roughly the mirror position in time.
                    for (int i = DUTTestPanelList.Count - 1; i >= 0; i--)
                    {
                        if (!IsContinueRunningTask())
                            return;

                        TemperatureDUTWebcamTestPanel testPanel = DUTTestPanelList[i] as TemperatureDUTWebcamTestPanel;
                        //==================不是当前检定
                        if (!testPanel.IsCalibrating(point))
                            continue;
                        CollectionDataBase needUpdateDUTData = testPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (needUpdateDUTData != null)
                            needUpdateDUTData.IsCollecting = true;
                        //==================吸电读数
                        CollectionDataBase collectionData = ReadDutElectricy(testPanel);
                        if (collectionData != null)
                        {
                            collectionData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                testPanel.CollectDataList.Add(collectionData);
                            });
                        }
                        else
                        {
                            if (needUpdateDUTData != null)
                            {
                                // Unlike the rising branch, a failed electrical read here clears
                                // IsCollecting immediately, besides marking the exception when no
                                // channel is being verified.
                                needUpdateDUTData.IsCollecting = false;
                                if (!IsVerifyingChannel) needUpdateDUTData.IsExistException = true;
                            }
                        }
                        //==================读图像
                        collectionData = ReadDutImage(testPanel, collectionData);//在获取吸电数据后获取Image(目前支持一起保存)
                        if (collectionData != null)
                        {
                            collectionData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                testPanel.CollectDataList.Add(collectionData);
                                if (needUpdateDUTData != null)
                                    needUpdateDUTData.IsCollecting = false;
                            });
                        }
                        else
                        {
                            if (needUpdateDUTData != null)
                                needUpdateDUTData.IsCollecting = false;
                        }
                    }

                    // Checked after all DUTs are read, so stopping at this point still keeps the
                    // DUT readings of this cycle but skips the standard.
                    if (!IsContinueCollectingData())
                        return;

                    #region 标准器读数
                    if (StandardTestDataPanel.SupportAutoReadingReference)
                    {
                        CollectionDataBase needUpdateIndicatorData = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (needUpdateIndicatorData != null)
                            needUpdateIndicatorData.IsCollecting = true;
                        // The standard is read last in a falling cycle; the handling of null
                        // results and placeholders mirrors the rising branch.
                        CollectionDataBase refStandardData = ReadStandardValue(false);
                        if (refStandardData != null)
                        {
                            refStandardData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                StandardTestDataPanel.CollectDataList.Add(refStandardData);
                            });
                        }
                        else
                        {
                            if (needUpdateIndicatorData != null)
                            {
                                needUpdateIndicatorData.IsCollecting = false;
                                if (!IsVerifyingChannel) needUpdateIndicatorData.IsExistException = true;
                            }
                        }

                        #region 添加每次实际温度到图表
                        // A chart point is added only in falling cycles, only when the panel
                        // supports automatic reference reading, and only when the temperature data
                        // source is the reference.
                        if (CurrentTemperatureDataSource == TemperatureDataSource.Reference)
                            AddChartPoint();
                        #endregion
                    }
                    #endregion
                }
                #endregion

            }
            finally
            {
                isAppliedChannelReadingDelay = false;
            }
        }

        #region 基本-状态机流程

        /// <summary>
        /// 过温
        /// </summary>
        /// <param name="point"></param>
        public void ExecuteOverTemperature(GeneralTemperatureTaskCalPointInfo point)
        {

            // Logs the start of the over-temperature step before anything else, so the entry is
            // recorded even if the range check below ends the method.
            AddProcessInfo(CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_OVERTEMPERATURE"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STARTOVERTEMPERATURETEST")), false);
            try
            {
                // The waiting time before stability is judged is derived from FluctuateMinutes by
                // DelayMinutesBeforeJudegBalance, and it is compared against dwellBeginTime in the
                // loop.
                double fluctuateNeedCollectingTotalMinutes = this.DelayMinutesBeforeJudegBalance(CurrentCalibrationParameter.FluctuateMinutes);
                // The over-temperature span is first converted to the point's unit and then added;
                // for example, a 100 °C point with a 5 °C span gives a 105 °C setpoint, or 95 °C
                // when the descending order applies.
                Temperature overTemperatureSetPoint = point.BindingCalPointTemperature + CurrentCalibrationParameter.OverTemperatureValue.ToOtherUnit_Span(point.BindingCalPointTemperature.Unit) as Temperature;

                if (CalibrationTask.CalSetting.DescOrderPriority)
                {
                    // In descending order the setpoint goes below the point instead of above it.
                    // The span is converted to the point's unit, as for the default target.
                    overTemperatureSetPoint = point.BindingCalPointTemperature - CurrentCalibrationParameter.OverTemperatureValue.ToOtherUnit_Span(point.BindingCalPointTemperature.Unit) as Temperature;
                }
                #region 判断是否超过温度控制器的最大范围
                // An empty controller range skips the check. A setpoint outside a non-empty range
                // is allowed only if it falls inside the setpoint range and the user does not
                // answer No; otherwise the method returns without controlling.
                if (!ControlTemperatureRange.IsEmpty() && !ControlTemperatureRange.Contains(overTemperatureSetPoint))
                {
                    if (!ControlSetPointTemperatureRange.IsEmpty() && ControlSetPointTemperatureRange.Contains(overTemperatureSetPoint))
                    {
                        MessageBoxResult result = ShowModalQuestion(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_SETPONTRANGE"), ControlTemperatureRange.ToString()), MessageBoxResult.No, 10);
                        if (result == MessageBoxResult.No)
                        {
                            // Returning here still runs the finally block, which clears
                            // RunningOverTemperatureTest.
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                #endregion
                DispatcherInvoke(() =>
                {
                    // Draws the over-temperature setpoint as a mark line on the chart, using the
                    // same line name as the normal setpoint line.
                    AddMarkLine(setValueLineName, overTemperatureSetPoint.Value, "", targetSetPointLineBrush);
                });

                // Set before control starts, and cleared by the finally block however the method
                // exits.
                RunningOverTemperatureTest = true;
                DateTime overTempertureDurationBeginTime = DateTime.Now;
                // The setpoint is stored on the point because the second-control branch computes
                // its corrected target from ReallySetTempearture.
                point.ReallySetTempearture = overTemperatureSetPoint;
                SetCurrentCalibrationItemText(TemperatureTestProgramStatus.OverTemperature.Name);
                // Starts the state machine at SetTemperature; if FullSpeedAutoControlTemperature
                // returns false, the loop never runs and the method ends.
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SetTemperature;
                if (FullSpeedAutoControlTemperature(overTemperatureSetPoint, false))
                {
                    AddProcessInfo(CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_OVERTEMPERATURE"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SETOVERTEMPERATURE") + GetTemperatureString(overTemperatureSetPoint)), false);

               
                    DateTime dwellBeginTime = DateTime.Now;

                    // Each pass handles one state and then sleeps with
                    // DispatcherSleeper.Sleep(0.9); the loop exits on a task stop, on
                    // ForceSkipOverTemperature, or when the state becomes Over.
                    while (true)
                    {
                        if (!IsContinueRunningTask())
                            break;

                        if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceSkipOverTemperature)
                            break;
                        switch (CurrentPointCalibrateProcess)
                        {
                            case SetPointCalibrateProcess.SetTemperature:
                            case SetPointCalibrateProcess.DelayAfterSetTemperature:
                                {
                                    // Without the stability requirement the collector starts on
                                    // the first pass; with it, the loop waits until the derived
                                    // delay has passed since dwellBeginTime.
                                    if (!CurrentCalibrationParameter.IsOverTemperatureNeedWaitingStability || DateTime.Now - dwellBeginTime > TimeSpan.FromMinutes(fluctuateNeedCollectingTotalMinutes))
                                    {
                                        // Starts the data collector with the control fluctuation
                                        // limit and a window of FluctuateMinutes, and its IsStable
                                        // and DataList are read in the later states.
                                        BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;
                                    }
                                    break;
                                }
                            case SetPointCalibrateProcess.BeforeCalFluctuationLimits:
                                {
                                    // Without the stability requirement, getting close to the
                                    // setpoint is enough to start the dwell timer, and the
                                    // stability and lock steps are skipped.
                                    if (!CurrentCalibrationParameter.IsOverTemperatureNeedWaitingStability)
                                    {
                                        double diff = Math.Abs((CurrentTemperature - overTemperatureSetPoint).Value);
                                        // The closeness threshold is 10 % of the over-temperature
                                        // span in the current unit, with a minimum of 0.1: a 5 °C
                                        // span gives 0.5, and a 0.5 °C span gives 0.05, which is
                                        // raised to 0.1.
                                        double overTempDiffThreshold = CurrentCalibrationParameter.OverTemperatureValue.ToOtherUnit_Span(CurrentTemperature.Unit).Value * 0.1;
                                        if (overTempDiffThreshold < 0.1)
                                            overTempDiffThreshold = 0.1;
                                        if (diff < overTempDiffThreshold)
                                        {
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.OverTemperatureDurationTimne;
                                            overTempertureDurationBeginTime = DateTime.Now;
                                            break;
                                        }
                                    }

                                    if (dataCollector.IsStable)
                                    {
                                        // Waits for a stable collector and then for the
                                        // shared-device lock; if the lock fails, the state stays
                                        // the same and both are tried again on the next pass.
                                        bool isLock = LockSharingDevice();
                                        if (isLock)
                                        {
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.JudgeControlDeviation;
                                        }
                                    }
                                    break;
                                }
                            case SetPointCalibrateProcess.JudgeControlDeviation:
                                {
                                    // Passing the deviation check starts the dwell timer; failing
                                    // it leads either to second control or back to the delay
                                    // state, depending on the profile.
                                    if (!IsWithinAllowableControlDeviation(overTemperatureSetPoint, true))
                                    {
                                        if (!IsContinueRunningTask())
                                            break;
                                        // When automatic second control is disabled, a deviation
                                        // always goes to SecondControlTemperature, where the user
                                        // is asked to confirm the correction.
                                        if (!CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsEnableAutoSecondControlTemperature)
                                        {
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;
                                        }
                                        else
                                        {
                                            double standardAndRealTemperatureDiffValue = (StandardTemperature - CurrentSetPoint.BindingCalPointTemperature).Value;
                                            Temperature autoControlTemperatureLimit = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.AutoSecondControlTemperatureLimitValue;
                                            double theDiffValue = autoControlTemperatureLimit.ToOtherUnit_Span(StandardTemperature.Unit).Value;
                                            //二次控温判断方式：对比标准温度与设定温度相差大于控制公差或者标温都在理论温度以上(比如冷量特别充足的情况下)
                                            if (Math.Abs(standardAndRealTemperatureDiffValue) > theDiffValue || dataCollector.DataList.All(t => t.Value > CurrentSetPoint.SetPoint))
                                            {
                                                // The delay state in this loop is timed from
                                                // dwellBeginTime, which is not reset here, so the
                                                // collector can restart on the very next pass.
                                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.DelayAfterSetTemperature;
                                                PointCalDelayBeginTime = DateTime.Now;
                                            }
                                            else
                                            {
                                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.OverTemperatureDurationTimne;
                                        overTempertureDurationBeginTime = DateTime.Now;
                                    }
                                    break;
                                }
                            case SetPointCalibrateProcess.OverTemperatureDurationTimne:
                                {
                                    // Once OverTemperatureDurationMinutes have passed since the
                                    // dwell timer started, the state becomes Over and the loop
                                    // ends.
                                    if (DateTime.Now - overTempertureDurationBeginTime > TimeSpan.FromMinutes(CurrentCalibrationParameter.OverTemperatureDurationMinutes))
                                    {
                                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                                    }
                                    else
                                    {
                                        // With the stability requirement, losing stability during
                                        // the dwell sends the state back to
                                        // BeforeCalFluctuationLimits, and the dwell timer restarts
                                        // when that state is passed again.
                                        if (CurrentCalibrationParameter.IsOverTemperatureNeedWaitingStability && !dataCollector.IsStable)
                                        {
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;
                                        }
                                    }
                                    break;
                                }
                            case SetPointCalibrateProcess.SecondControlTemperature:
                                {
                                    // The target is shifted by the gap between the point and the
                                    // standard; for example, a set value of 105, a point of 100
                                    // and a standard of 104.6 give 105 + 100 − 104.6 = 100.4.
                                    Temperature needControlTemp = point.ReallySetTempearture + point.BindingCalPointTemperature - StandardTemperature as Temperature;

                                    if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsEnableAutoSecondControlTemperature)
                                    {
                                        // In automatic mode the computed target is only shown as
                                        // information, and no user choice is asked for.
                                        ShowModalInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SECONDARY_TEMPERATURE_CONTROL_MSG"), needControlTemp.Value, needControlTemp.Unit.Display), minorTipCountDownSecond);
                                    }
                                    else
                                    {
                                        #region 点运行过程中执行二次控温
                                        SecondControlTempMessageBoxViewModel viewmodel = new SecondControlTempMessageBoxViewModel()
                                        {
                                            ContentText = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SECONDARY_TEMPERATURE_CONTROL_MSG"), "", ""),
                                            RefTemperatureString = StandardTemperature.ToString(ControllerDisplayDecimals),
                                            ControlDeviationString = (StandardTemperature - point.BindingCalPointTemperature).ToString(ControllerDisplayDecimals),
                                            ToleranceOfControlDeviationString = "±" + CurrentCalibrationParameter.AllowableControlDeviation,
                                            Value = Selbera.ACal.Dto.Base.Rounds.DecimalDigitsRound.RoundDouble(needControlTemp.Value, ControllerDisplayDecimals),
                                            Unit = needControlTemp.Unit.Display,
                                            Decimals = ControllerDisplayDecimals
                                        };

                                        // Yes, OK and None count as confirmation; any other
                                        // result, such as No or Cancel, skips the correction and
                                        // returns to the delay state.
                                        MessageBoxResult questionResult = ShowModalQuestion(viewmodel, MessageBoxResult.No, 120);
                                        //未确认二次控温则直接进入延时
                                        bool isCancelSecondControl = questionResult != MessageBoxResult.Yes && questionResult != MessageBoxResult.OK && questionResult != MessageBoxResult.None;
                                        if (isCancelSecondControl)
                                        {
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.DelayAfterSetTemperature;
                                            PointCalDelayBeginTime = DateTime.Now;
                                            break;
                                        }
                                        // The value entered in the dialog replaces the computed
                                        // target, so the user can adjust it before control.
                                        needControlTemp.Value = viewmodel.Value;
                                        #endregion
                                    }

                                    // In developer mode no control command is sent, but the new
                                    // set value is still stored and the state still moves on.
                                    if (!TemperatureCalTaskManager.Instance.IsDeveloperMode)
                                    {
                                        // The command is sent only if a working controller exists
                                        // and its communication instance reports that it exists.
                                        if (WorkingTemperatureController != null && WorkingTemperatureController.CommInstance != null && WorkingTemperatureController.CommInstance.IsExist())
                                            FullSpeedAutoControlTemperature(needControlTemp, false);
                                    }
                                    // The corrected target is stored on CurrentSetPoint, not on
                                    // the method's point argument.
                                    CurrentSetPoint.ReallySetTempearture = needControlTemp;
                                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.DelayAfterSetTemperature;
                                    // Resetting dwellBeginTime makes the delay state wait the full
                                    // derived delay again before a new collector starts.
                                    dwellBeginTime = DateTime.Now;
                                    break;
                                }
                        }
                        if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.Over)
                            break;
                        // Pauses between passes so the timing checks are re-evaluated at a steady
                        // interval.
                        DispatcherSleeper.Sleep(0.9); //减小检查时间误差
                    }
                }
            }
            finally
            {
                // Clears the over-temperature flag on every exit path, including the early returns
                // from the range check and any exception.
                RunningOverTemperatureTest = false;
            }
        }
        #endregion
        #endregion

        #region 切换、等待切换

        /// <summary>
        /// 获取或设置 手动等待按钮 是否有效
        /// </summary>
        /// <remarks>自动跳转和过温都是按钮无效，正常程序运行状态为按钮有效</remarks>
        public bool EnabledManualCaptureSwitchAction
        {
            get { return _EnabledManualCaptureSwitchAction; }
            // Stored through SetPropertyValue, whose lambda names this property for the change.
            set { this.SetPropertyValue(ref _EnabledManualCaptureSwitchAction, value, () => this.EnabledManualCaptureSwitchAction); }
        }

        public bool IsDetectingAscSwitchValue
        {
            get { return _IsDetectingAscSwitchValue; }
            // Uses the same SetPropertyValue pattern, with a backing field that is not declared
            // among these members.
            set { this.SetPropertyValue(ref _IsDetectingAscSwitchValue, value, () => this.IsDetectingAscSwitchValue); }

        }

        private int _CurrentSwtichCycleIndex;
        /// <summary>
        /// 当前切换序号 （整点、半点）
        /// </summary>
        public int CurrentSwtichCycleIndex
        {
            get { return _CurrentSwtichCycleIndex; }
            // Holds the index of the current switch cycle, stored through SetPropertyValue.
            set { this.SetPropertyValue(ref _CurrentSwtichCycleIndex, value, () => this.CurrentSwtichCycleIndex); }
        }

        private int _MaxNumberOfSwitchDataAcquistion;
        public int MaxNumberOfSwitchDataAcquistion
        {
            get { return _MaxNumberOfSwitchDataAcquistion; }
            // Holds the maximum count of switch data acquisitions, stored through SetPropertyValue
            // like the other properties.
            set { this.SetPropertyValue(ref _MaxNumberOfSwitchDataAcquistion, value, () => this.MaxNumberOfSwitchDataAcquistion); }
        }



        /// <summary>
        /// 温度校准流程图
        /// </summary>
        /// <returns>结束返回形式（通过，失败，长时间不稳定等）</returns>
        public virtual SetPointCalibrationReturnType SwitchPointCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // Hides the manual collect-data button before either switch process starts, so both
            // branches begin with it collapsed.
            CollectDataButtonVisibility = Visibility.Collapsed;//点击采集数据按钮失效 
            // When the manual calibration switch is disabled in the task settings the automatic
            // process runs; otherwise the manual one runs, and either result is returned
            // unchanged.
            if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                return AutoSwitchPointCalibrationProcess(point);
            else
                return ManualSwitchPointCalibrationProcess(point);
        }
        #endregion
    }
}
