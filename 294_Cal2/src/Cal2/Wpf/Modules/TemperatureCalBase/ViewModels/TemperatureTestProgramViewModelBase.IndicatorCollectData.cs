/*
 * Collects readings at one calibration set point for indicator-type instruments, in automatic,
 * manual, automatic-then-manual and recognizer variants. Each outer method repeatedly runs one
 * collection cycle or polls every 100 ms, then checks control deviation and fluctuation through
 * dataCollector. When a check fails, it sets CurrentPointCalibrateProcess to a follow-up state,
 * unlocks the shared devices and leaves the loop, so the caller acts on the new state. One
 * production cycle reads the reference and device panels in an order that flips with cycle parity
 * and appends each reading to the panel's CollectDataList on the dispatcher. The methods share
 * CurrentCycle, CurrentPointCalibrateProcess, dataCollector and the panels' lists.
 */
using System;
using System.Linq;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DynamicDataDisplay;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// Runs automatic cycles until CurrentCalibrationItem.Cycles is reached or a check ends the
        /// loop early. The exits leave different states: a stop request unlocks the devices and
        /// resets CurrentCycle; reaching the cycle count sets Over; a control deviation out of
        /// range sets SecondControlTemperature; a fluctuation over the measuring limit sets
        /// BeforeCalFluctuationLimits. The caller reads CurrentPointCalibrateProcess to decide what
        /// happens next.
        /// </summary>
        public virtual void AutoCollectDataProcessOfIndicator(GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                // These UI flags are set before the loop, so the stop button and the data tab are
                // shown while the cycles run.
                StopCollectDataButtonVisibility = Visibility.Visible;
                EnableAutoCollectData = true;
                SelectedListViewTabIndex = 1;

                // The counter starts at 0 so that the first increment gives cycle 1, which the
                // production cycle treats as odd, rising order.
                CurrentCycle = 0;
                // Clears the r value of every panel channel before new readings are taken.
                SetWire3RTD_r();
                // Starts a new log collection for this point, so entries from an earlier point are
                // not carried over.
                CollectingLogs = new ObservableCollection<TemperatureTaskLogProcessInfo>();
                // If the multiplex switch can reverse current, it is forced to positive direction
                // first, so every cycle starts from the same polarity.
                if (HasCommunicationCapability(WorkingMultiplexChannelSwitch))
                {
                    if ((WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation) != null && (WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).IsSupportCurrentCommutationCommand)
                        (WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).CurrentCommunicate(DirectionOfCurrent.Positive);
                }
                // Pre-fills the standard panel with the set point temperature when the reference
                // cannot be read automatically.
                SetStandartPanelValueWhenNotSupportAutoReadingReference();
                // There is no sleep between cycles; the pace comes from the device reads inside
                // each cycle.
                while (true)
                {
                    // The counter is incremented before the call, so cycle numbers are 1-based and
                    // match the CollectionIndex stored on readings.
                    CurrentCycle++;
                    AutoCollectOneCycleDataOfIndicator(point, CurrentCycle);
                    // After each cycle, the fluctuation and deviation figures are refreshed and a
                    // CollectingData entry is logged, before any exit check.
                    UpdateFluctuationAndControlDeviation();
                    AddCalProcessInfo(CalProcessStateType.CollectingData);

                    // The stop check comes before the cycle-count check. A stop during the last
                    // cycle therefore leaves the state as StopCollectingData and does not set
                    // Over.
                    if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.StopCollectingData || !IsContinueCollectingData())
                    {
                        UnLockCurrentPointSharingDevice();
                        CurrentCycle = 0;
                        break;
                    }

                    // With Cycles = 4, cycles 1 to 4 run and the loop ends after the fourth. If
                    // Cycles is 0 or less, exactly one cycle still runs, because the check follows
                    // the collection.
                    if (CurrentCycle >= CurrentCalibrationItem.Cycles)
                    {
                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                        break;
                    }

                    //If It is in the developer mode.do not restrict temperature.
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode || CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    {
                    }
                    else if (!IsWithinAllowableControlDeviation(CurrentSetPoint.BindingCalPointTemperature))
                    {
                        // If the task is no longer running, the loop ends with the state unchanged
                        // and no unlock is done here.
                        if (!IsContinueRunningTask())
                        {
                            break;
                        }

                        // Sends the point back to temperature control. The collector is stopped
                        // and the cycle count is reset, so collection restarts from cycle 1 once
                        // the temperature is back in range.
                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;

                        //解锁控温设备、标准温度设备
                        UnLockCurrentPointSharingDevice();

                        StopDataCollector();
                        CurrentCycle = 0;
                        break;
                    }
                    else
                    {
                        // The collector is created lazily, with the measuring fluctuation limit
                        // and no time bound (TimeSpan.MaxValue).
                        if (dataCollector == null)
                        {
                            BeginDataCollector(CurrentCalibrationParameter.MeasuringFluctuationLimits.Value, TimeSpan.MaxValue);
                        }

                        // The absolute value is compared, so a negative swing counts too. With a
                        // limit of 0.01 and an actual value of -0.015, the absolute value 0.015
                        // exceeds the limit and the branch is taken.
                        if (Math.Abs(dataCollector.ActualFluctuateValue) > CurrentCalibrationParameter.MeasuringFluctuationLimits.Value)
                        {
                            // Shows a timed notice that closes after minorTipCountDownSecond.
                            ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVER_TEMPERATURE_FLUCTUATE_LIMIT_MSG"), minorTipCountDownSecond);
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;

                            //解锁控温设备、标准温度设备
                            UnLockCurrentPointSharingDevice();

                            // Restarts the collector with the looser control fluctuation limit
                            // over a window of FluctuateMinutes. For example, 10 gives a 10-minute
                            // window before collection is tried again.
                            BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                            CurrentCycle = 0;
                            break;
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                //ManualAutoBtn_Click_1 快速点击时有奇葩的异常
            }
            catch (Exception ex)
            {
                // Logs the exception, then rethrows it with `throw;`, which keeps the original
                // stack trace for the caller.
                Cal2Logger.Instance.Exception(ex);
                throw;
            }
        }
        /// <summary>
        /// Sets ChannelInfo.r to NaN on the standard panel, on every DUT panel and on the cool
        /// panel. Null panels and null channel infos are skipped.
        /// </summary>
        private void SetWire3RTD_r()
        {
            if (StandardTestDataPanel != null && StandardTestDataPanel.ChannelInfo != null)
                StandardTestDataPanel.ChannelInfo.r = double.NaN;
            if (DUTTestPanelList != null)
            {
                foreach (var item in DUTTestPanelList)
                {
                    if (item != null && item.ChannelInfo != null)
                        item.ChannelInfo.r = double.NaN;
                }
            }
            if (CoolTestDataPanel != null && CoolTestDataPanel.ChannelInfo != null)
                CoolTestDataPanel.ChannelInfo.r = double.NaN;
        }
        /// <summary>
        /// Only acts when the reference instrument is a temperature gauge that the panel cannot
        /// read automatically. Every row already in the standard panel's list is then given the set
        /// point temperature. Neither WorkingTemperatureReference nor StandardTestDataPanel is
        /// null-checked, so both must be set before this is called.
        /// </summary>
        public virtual void SetStandartPanelValueWhenNotSupportAutoReadingReference()
        {
            if (WorkingTemperatureReference.CommInstance is ITemperatureGauge && !StandardTestDataPanel.SupportAutoReadingReference)
            {
                foreach (var item in StandardTestDataPanel.CollectDataList)
                {
                    item.TemperatureValue = CurrentSetPoint.BindingCalPointTemperature;
                }
            }

        }
        /// <summary>
        /// Runs one cycle in production or developer mode. IsAutoCollectingOneCycleData is raised
        /// for the duration, except while a channel is being verified.
        /// </summary>
        public virtual void AutoCollectOneCycleDataOfIndicator(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            if (!IsVerifyingChannel)
                IsAutoCollectingOneCycleData = true;
            // Developer mode goes to a hook that is empty here; subclasses override it to supply
            // their own collection.
            if (!TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                AutoCollectOneCycleDataOfIndicator_ProductionMode(point, currentCycle);
            }
            else
            {
                AutoCollectOneCycleDataOfIndicator_DeveloperMode(point, currentCycle);
            }
            if (!IsVerifyingChannel)
                IsAutoCollectingOneCycleData = false;
        }
        /// <summary>
        /// Reads every participating panel once for the given cycle. Odd cycles read the primary
        /// reference, then the DUTs in ascending order, then the second reference. Even cycles read
        /// the second reference, then the DUTs in descending order, then the primary reference
        /// last. The reversal puts the references at both ends of the sequence across a pair of
        /// cycles.
        /// </summary>
        public virtual void AutoCollectOneCycleDataOfIndicator_ProductionMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            //奇数为升温
            bool isRisingTemperatureOrder = currentCycle % 2 == 1;

            // This return happens before the delay flag is set, so the finally block has nothing
            // to undo here.
            if (!IsTaskRunning())
                return;
            try
            {
                // The flag stays true for the whole cycle. The finally block clears it on every
                // exit, including the early returns.
                isAppliedChannelReadingDelay = true;
                if (isRisingTemperatureOrder)
                {
                    // In both orders, the external cold-junction temperature is read first when
                    // the cool panel needs channel configuration.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }

                    // IsContinueCollectingData is checked before and after each device read, so a
                    // stop request takes effect between reads instead of at the end of the cycle.
                    if (!IsContinueCollectingData())
                    {
                        return;
                    }

                    if (StandardTestDataPanel.SupportAutoReadingReference)
                    {
                        // Looks for an existing row for this cycle (matched by CollectionIndex)
                        // and marks it as collecting, so the UI shows which row is in progress.
                        var refChannelData = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (refChannelData != null)
                            refChannelData.IsCollecting = true;
                        IsExistCollectionUnusual = false;
                        // A null result means the read failed. The matching row is then un-marked
                        // and flagged with an exception, unless a channel is being verified.
                        CollectionDataBase refChannelData2 = ReadStandardValue(false);

                        if (!IsContinueCollectingData())
                        {
                            return;
                        }

                        if (refChannelData2 != null)
                        {
                            // Tags the reading with the cycle number before adding it, because
                            // that tag is how rows are later matched to cycles.
                            refChannelData2.CollectionIndex = currentCycle;
                            // The list is modified through DispatcherInvoke, on the dispatcher
                            // thread and not on this worker thread.
                            DispatcherInvoke(() =>
                            {
                                StandardTestDataPanel.CollectDataList.Add(refChannelData2);
                            });
                        }
                        else
                        {
                            if (refChannelData != null)
                            {
                                refChannelData.IsCollecting = false;
                                if (!IsVerifyingChannel)
                                    refChannelData.IsExistException = true;
                            }
                        }
                        // AddCollectionDataInfo is called whether or not the read succeeded, so a
                        // null reading reaches it as well.
                        AddCollectionDataInfo(refChannelData2);

                    }

                    // DUTs are read in ascending index order on rising cycles.
                    for (int i = 0; i < DUTTestPanelList.Count; i++)
                    {
                        // Reports progress on a 0 to 4 scale using integer division. For example,
                        // with 3 DUTs, i = 0, 1, 2 gives 0, 1, 3.
                        if (SVPositionChanged != null)
                            SVPositionChanged(i * 5 / DUTTestPanelList.Count);

                        if (!IsContinueCollectingData())
                        {
                            return;
                        }

                        // Panels that do not calibrate this point are skipped, but progress is
                        // still reported for them.
                        if (!DUTTestPanelList[i].IsCalibrating(point)) continue;

                        var dutChannelData = DUTTestPanelList[i].CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (dutChannelData != null)
                            dutChannelData.IsCollecting = true;
                        IsExistCollectionUnusual = false;
                        var collectionData = ReadDutElectricy(DUTTestPanelList[i]);

                        if (!IsContinueCollectingData())
                        {
                            return;
                        }

                        if (collectionData != null)
                        {
                            collectionData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                DUTTestPanelList[i].CollectDataList.Add(collectionData);
                            });

                        }
                        else
                        {
                            if (dutChannelData != null)
                            {
                                dutChannelData.IsCollecting = false;
                                if (!IsVerifyingChannel)
                                    dutChannelData.IsExistException = true;
                            }
                        }
                        AddCollectionDataInfo(collectionData);
                    }

                    // On rising cycles, the second reference is read after all DUTs, and only when
                    // it is shown.
                    if (IsShowSecondReference)
                    {

                        if (StandardTestDataPanel2.SupportAutoReadingReference)
                        {
                            var refChannelData = StandardTestDataPanel2.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                            if (refChannelData != null)
                                refChannelData.IsCollecting = true;
                            IsExistCollectionUnusual = false;
                            // The second panel is filled from the same ReadStandardValue(false)
                            // call as the primary panel; only the target list differs.
                            CollectionDataBase refChannelData2 = ReadStandardValue(false);

                            if (!IsContinueCollectingData())
                            {
                                return;
                            }

                            if (refChannelData2 != null)
                            {
                                refChannelData2.CollectionIndex = currentCycle;
                                DispatcherInvoke(() =>
                                {
                                    StandardTestDataPanel2.CollectDataList.Add(refChannelData2);
                                });
                            }
                            else
                            {
                                if (refChannelData != null)
                                {
                                    refChannelData.IsCollecting = false;
                                    if (!IsVerifyingChannel)
                                        refChannelData.IsExistException = true;
                                }
                            }
                            AddCollectionDataInfo(refChannelData2);

                        }

                    }
                }
                else //降温过程时，先采被检仪表读数
                {
                    // The falling branch also reads the cold junction first. It then reads the
                    // second reference, the DUTs and finally the primary reference, in that order.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }

                    if (IsShowSecondReference)
                    {
                        if (StandardTestDataPanel2.SupportAutoReadingReference)
                        {
                            var refChannelData3 = StandardTestDataPanel2.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                            if (refChannelData3 != null)
                                refChannelData3.IsCollecting = true;
                            CollectionDataBase refChannelData2 = ReadStandardValue(false);

                            if (!IsContinueCollectingData())
                            {
                                return;
                            }

                            if (refChannelData2 != null)
                            {
                                refChannelData2.CollectionIndex = currentCycle;

                                DispatcherInvoke(() =>
                                {
                                    StandardTestDataPanel2.CollectDataList.Add(refChannelData2);
                                });

                            }
                            else
                            {
                                if (refChannelData3 != null)
                                {
                                    refChannelData3.IsCollecting = false;
                                    if (!IsVerifyingChannel)
                                        refChannelData3.IsExistException = true;
                                }
                            }
                            AddCollectionDataInfo(refChannelData2);


                        }

                    }

                    // Descending order: with 3 DUTs, indices 2, 1, 0 are read and progress reports
                    // 3, 1, 0.
                    for (var i = DUTTestPanelList.Count - 1; i >= 0; i--)
                    {
                        if (SVPositionChanged != null)
                            SVPositionChanged(i * 5 / DUTTestPanelList.Count);

                        if (!IsContinueCollectingData())
                        {

                            return;
                        }

                        if (!DUTTestPanelList[i].IsCalibrating(point)) continue;

                        var dutChannelData = DUTTestPanelList[i].CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (dutChannelData != null)
                            dutChannelData.IsCollecting = true;
                        var collectionData = ReadDutElectricy(DUTTestPanelList[i]);

                        if (!IsContinueCollectingData())
                        {
                            return;
                        }

                        if (collectionData != null)
                        {
                            collectionData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                DUTTestPanelList[i].CollectDataList.Add(collectionData);
                            });

                        }
                        else
                        {
                            if (dutChannelData != null)
                            {
                                dutChannelData.IsCollecting = false;
                                if (!IsVerifyingChannel)
                                    dutChannelData.IsExistException = true;
                            }
                        }
                        AddCollectionDataInfo(collectionData);



                    }

                    // An extra stop check runs before the primary reference read, which is the
                    // last read of a falling cycle.
                    if (!IsContinueCollectingData())
                    {
                        return;
                    }

                    if (StandardTestDataPanel.SupportAutoReadingReference)
                    {
                        var refChannelData = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (refChannelData != null)
                            refChannelData.IsCollecting = true;
                        // No stop check follows this read, so a reading that completes here is
                        // stored even if a stop was requested during it.
                        CollectionDataBase refChannelData2 = ReadStandardValue(false);
                        if (refChannelData2 != null)
                        {

                            refChannelData2.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                StandardTestDataPanel.CollectDataList.Add(refChannelData2);
                            });
                        }
                        else
                        {
                            if (refChannelData != null)
                            {
                                refChannelData.IsCollecting = false;
                                if (!IsVerifyingChannel)
                                    refChannelData.IsExistException = true;
                            }
                        }
                        AddCollectionDataInfo(refChannelData2);
                        // A chart point is added only at the end of a falling cycle, and only when
                        // the temperature source is the reference (_1990ITS_Refer).
                        if (CurrentTemperatureDataSource == TemperatureDataSource._1990ITS_Refer)
                            AddChartPoint();
                    }
                }
            }
            finally
            {
                // Clears the delay flag whether the cycle finished, returned early or threw.
                isAppliedChannelReadingDelay = false;
            }
        }
        /// <summary>
        /// Empty in this class; developer-mode collection comes only from an override.
        /// </summary>
        public virtual void AutoCollectOneCycleDataOfIndicator_DeveloperMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
        }
        /// <summary>
        /// Waits for the operator to enter and save data, polling every 100 ms. It ends on save or
        /// redo (state Over), when the task stops, when deviation is out of range
        /// (SecondControlTemperature) or when fluctuation is over the limit
        /// (DelayAfterSetTemperature). Unlike the automatic loop, developer mode does not bypass
        /// the checks here.
        /// </summary>
        public virtual void ManualCollectDataProcessOfIndicator(GeneralTemperatureTaskCalPointInfo point)
        {
            // Subclass hook that runs before the manual flags are set; it is empty in this class.
            BeforeManualCollectDataProcessOfIndicator();
            SelectedListViewTabIndex = 1;
            EnableManualCollectData = true;
            // Clearing the save flag first means a save left over from an earlier point cannot end
            // this loop at once.
            IsSaveManualCollectData = false;
            try
            {
                while (true)
                {
                    if (!IsContinueRunningTask())
                    {

                        break;
                    }

                    // Either a save or a redo click from the collection panel ends the wait as
                    // Over.
                    if (IsSaveManualCollectData || IsCollectionPanelClickRedo)
                    {
                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                        break;
                    }

                    // A forced collection skips both the deviation and fluctuation checks and
                    // simply keeps polling.
                    if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    {
                    }
                    else if (!IsWithinAllowableControlDeviation(CurrentSetPoint.BindingCalPointTemperature))
                    {
                        if (!IsContinueRunningTask())
                        {

                            break;
                        }

                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;

                        //解锁控温设备、标准温度设备
                        UnLockCurrentPointSharingDevice();

                        // Stops the collector before leaving, so a running collector does not
                        // outlive the return to temperature control.
                        StopDataCollector();
                        break;
                    }
                    else
                    {
                        if (dataCollector == null)
                        {
                            BeginDataCollector(CurrentCalibrationParameter.MeasuringFluctuationLimits.Value, TimeSpan.MaxValue);
                        }

                        if (Math.Abs(dataCollector.ActualFluctuateValue) > CurrentCalibrationParameter.MeasuringFluctuationLimits.Value)
                        {
                            ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVER_TEMPERATURE_FLUCTUATE_LIMIT_MSG"), minorTipCountDownSecond);
                            // Manual mode moves to DelayAfterSetTemperature here, where the
                            // automatic paths use BeforeCalFluctuationLimits.
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.DelayAfterSetTemperature;
                            //解锁控温设备、标准温度设备
                            UnLockCurrentPointSharingDevice();

                            BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                            break;
                        }
                    }

                    // The 100 ms sleep keeps the polling loop from spinning while it waits for the
                    // operator.
                    System.Threading.Thread.Sleep(100);
                }

            }
            catch
            {
                throw;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Empty hook called at the start of manual collection; subclasses may override it.
        /// </summary>
        public virtual void BeforeManualCollectDataProcessOfIndicator()
        {

        }
        /// <summary>
        /// First runs automatic cycles, then waits for the operator as in manual mode. Unlike
        /// AutoCollectDataProcessOfIndicator, the first loop logs no process state and does not
        /// check for a stop request. Every break out of the first loop, including the deviation and
        /// fluctuation exits, leads into the second loop, where the task, deviation and fluctuation
        /// are checked again.
        /// </summary>
        public virtual void AutoManualCollectDataProcessOfIndicator(GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                SelectedListViewTabIndex = 1;
                CurrentCycle = 0;
                EnableManualCollectData = true;
                if (HasCommunicationCapability(WorkingMultiplexChannelSwitch))
                {
                    if ((WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation) != null && (WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).IsSupportCurrentCommutationCommand)
                        (WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).CurrentCommunicate(DirectionOfCurrent.Positive);
                }
                SetStandartPanelValueWhenNotSupportAutoReadingReference();
                while (true)
                {
                    CurrentCycle++;
                    AutoCollectOneCycleDataOfIndicator(point, CurrentCycle);
                    UpdateFluctuationAndControlDeviation();
                    // The count is checked right after the cycle, before the deviation check. The
                    // last cycle therefore ends the first loop without a deviation or fluctuation
                    // check and without setting Over.
                    if (CurrentCycle >= CurrentCalibrationItem.Cycles)
                    {
                        break;
                    }
                    //If It is in the developer mode.do not restrict temperature.
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode || CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    {
                    }
                    else if (!IsWithinAllowableControlDeviation(CurrentSetPoint.BindingCalPointTemperature))
                    {
                        if (!IsContinueRunningTask())
                        {

                            break;
                        }

                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;

                        //解锁控温设备、标准温度设备
                        UnLockCurrentPointSharingDevice();

                        StopDataCollector();
                        CurrentCycle = 0;
                        break;
                    }
                    else
                    {
                        if (dataCollector == null)
                        {
                            BeginDataCollector(CurrentCalibrationParameter.MeasuringFluctuationLimits.Value, TimeSpan.MaxValue);
                        }

                        if (Math.Abs(dataCollector.ActualFluctuateValue) > CurrentCalibrationParameter.MeasuringFluctuationLimits.Value)
                        {
                            ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVER_TEMPERATURE_FLUCTUATE_LIMIT_MSG"), minorTipCountDownSecond);
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;

                            //解锁控温设备、标准温度设备
                            UnLockCurrentPointSharingDevice();

                            BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                            CurrentCycle = 0;
                            break;
                        }
                    }
                }

                // The manual-phase flags are reset here, so a save made during the automatic phase
                // does not end the wait at once.
                SelectedListViewTabIndex = 1;
                EnableManualCollectData = true;
                IsSaveManualCollectData = false;

                while (true)
                {
                    if (!IsContinueRunningTask())
                    {

                        break;
                    }

                    if (IsSaveManualCollectData || IsCollectionPanelClickRedo)
                    {
                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                        break;
                    }

                    // With the meteorological device function on, the deviation and fluctuation
                    // checks are skipped. The wait ends on its own once every row of every DUT
                    // panel and of the standard panel has a temperature or an electrical value.
                    // Empty lists satisfy All, so empty panels end the wait at the first poll.
                    if (MeteorologicalDeviceFunctionEnable)
                    {
                        //5通道联动时采取这个策略.所有通道数据都已读到时就结束读数.
                        if (DUTTestPanelList.All(t => t.CollectDataList.All(x => !x.TemperatureValue.IsEmpty() || !x.ElectricalValue.IsEmpty())) && StandardTestDataPanel.CollectDataList.All(t => !t.TemperatureValue.IsEmpty() || !t.ElectricalValue.IsEmpty()))
                        {
                            // Sets the save flag as if the operator had saved, so code that reads
                            // it treats the point as saved.
                            IsSaveManualCollectData = true;
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                            break;
                        }
                    }
                    else if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    {

                    }
                    else if (!IsWithinAllowableControlDeviation(CurrentSetPoint.BindingCalPointTemperature))
                    {
                        if (!IsContinueRunningTask())
                        {

                            break;
                        }

                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;

                        //解锁控温设备、标准温度设备
                        UnLockCurrentPointSharingDevice();
                        StopDataCollector();
                        break;
                    }
                    else
                    {
                        if (dataCollector == null)
                        {
                            BeginDataCollector(CurrentCalibrationParameter.MeasuringFluctuationLimits.Value, TimeSpan.MaxValue);
                        }

                        if (Math.Abs(dataCollector.ActualFluctuateValue) > CurrentCalibrationParameter.MeasuringFluctuationLimits.Value)
                        {
                            ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVER_TEMPERATURE_FLUCTUATE_LIMIT_MSG"), minorTipCountDownSecond);
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;
                            //解锁控温设备、标准温度设备
                            UnLockCurrentPointSharingDevice();

                            BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                            break;
                        }
                    }

                    // Polls at 100 ms intervals until one of the exits above is taken.
                    System.Threading.Thread.Sleep(100);
                }


            }
            catch (ThreadAbortException)
            {
                //手动采集数据时，按【停止测量】与任务线程退出时会抛出此异常。需要先保存数据

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                throw;
            }
            finally
            { }

        }
        /// <summary>
        /// Runs recognizer-based cycles, then either finishes the point or falls back to a manual
        /// wait. After the last cycle, if AllTestPanelWithRecognizer is true, it sets Over and
        /// returns at once; otherwise it continues into the same manual wait loop used elsewhere.
        /// No fluctuation update or process log runs after each cycle.
        /// </summary>
        public virtual void RecognizerCollectDataProcessOfIndicator(GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                SelectedListViewTabIndex = 1;
                // Also switches the default view tab, which the other collection methods leave
                // unchanged.
                SelectedDefaultViewTabIndex = 1;
                CurrentCycle = 0;
                EnableManualCollectData = true;
                if (HasCommunicationCapability(WorkingMultiplexChannelSwitch))
                {
                    if ((WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation) != null && (WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).IsSupportCurrentCommutationCommand)
                        (WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).CurrentCommunicate(DirectionOfCurrent.Positive);
                }
                SetStandartPanelValueWhenNotSupportAutoReadingReference();

                while (true)
                {
                    CurrentCycle++;
                    // Each cycle uses the recognizer read instead of the production read, with the
                    // same 1-based cycle number.
                    RecognizerCollectOneCycleDataOfIndicator(point, CurrentCycle);
                    // As in the combined method, the count is checked before the deviation check,
                    // so the last cycle is not checked.
                    if (CurrentCycle >= CurrentCalibrationItem.Cycles)
                    {
                        if (AllTestPanelWithRecognizer)//任一个panel设置了电阻识别板，全部panel都认为是电阻识别板采集的数据
                        {
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                            return;
                        }
                        else
                        {
                            break;
                        }

                    }

                    //If It is in the developer mode.do not restrict temperature.
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode || CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    {
                    }
                    else if (!IsWithinAllowableControlDeviation(CurrentSetPoint.BindingCalPointTemperature))
                    {
                        // When the task has stopped, this break still leads into the manual loop,
                        // which then breaks at its own task check.
                        if (!IsContinueRunningTask())
                        {

                            break;
                        }

                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;

                        //解锁控温设备、标准温度设备
                        UnLockCurrentPointSharingDevice();

                        StopDataCollector();
                        CurrentCycle = 0;
                        break;
                    }
                    else
                    {
                        if (dataCollector == null)
                        {
                            BeginDataCollector(CurrentCalibrationParameter.MeasuringFluctuationLimits.Value, TimeSpan.MaxValue);
                        }

                        if (Math.Abs(dataCollector.ActualFluctuateValue) > CurrentCalibrationParameter.MeasuringFluctuationLimits.Value)
                        {
                            ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVER_TEMPERATURE_FLUCTUATE_LIMIT_MSG"), minorTipCountDownSecond);
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;

                            //解锁控温设备、标准温度设备
                            UnLockCurrentPointSharingDevice();

                            BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                            CurrentCycle = 0;
                            break;
                        }
                    }
                }
                // The save flag is reset before the manual wait, so only a save made from here on
                // ends it.
                SelectedListViewTabIndex = 1;
                EnableManualCollectData = true;
                IsSaveManualCollectData = false;

                while (true)
                {
                    if (!IsContinueRunningTask())
                    {

                        break;
                    }

                    if (IsSaveManualCollectData || IsCollectionPanelClickRedo)
                    {
                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                        break;
                    }

                    // Only a forced collection bypasses the checks in this wait; developer mode
                    // does not.
                    if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    {
                    }
                    else if (!IsWithinAllowableControlDeviation(CurrentSetPoint.BindingCalPointTemperature))
                    {
                        if (!IsContinueRunningTask())
                        {

                            break;
                        }

                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;

                        //解锁控温设备、标准温度设备
                        UnLockCurrentPointSharingDevice();

                        StopDataCollector();
                        break;
                    }
                    else
                    {
                        if (dataCollector == null)
                        {
                            BeginDataCollector(CurrentCalibrationParameter.MeasuringFluctuationLimits.Value, TimeSpan.MaxValue);
                        }

                        if (Math.Abs(dataCollector.ActualFluctuateValue) > CurrentCalibrationParameter.MeasuringFluctuationLimits.Value)
                        {
                            ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVER_TEMPERATURE_FLUCTUATE_LIMIT_MSG"), minorTipCountDownSecond);
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;

                            //解锁控温设备、标准温度设备
                            UnLockCurrentPointSharingDevice();

                            // Restarts the collector with the control limit over FluctuateMinutes
                            // before leaving, so the caller finds a fresh fluctuation window.
                            BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                            break;
                        }
                    }

                    // Polls every 100 ms while the operator enters data.
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (ThreadAbortException)
            {
                //手动采集数据时，按【停止测量】与任务线程退出时会抛出此异常。需要先保存数据
            }
            catch (Exception ex)
            {
                // Logs and rethrows any exception except ThreadAbortException, which is swallowed
                // above.
                Cal2Logger.Instance.Exception(ex);
                throw;
            }
            finally
            {
            }
        }
    }

}
