/*
 * Polls live transmitter readings for the pressure test program's UUT panels. Readings come either
 * continuously from a parallel collector or on demand through a multiplexer switch and multimeter.
 * The polling method blocks in a loop, sleeping 100 ms per pass, while the program status is not
 * Finished, Stopping or Stopped. Each pass reads all board data once and gives each panel its
 * channel value plus a reference value derived from RealReferencePressure. The switch method
 * serves one panel: it selects the panel's channel, sets the multimeter's measuring gear when
 * needed, marks the panel as collecting and calls DelayedDataCollection for the given stroke. In
 * SystemTestDevice test mode both paths make readings near the active set point instead of using
 * hardware.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Exceptions;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    /// <summary>
    /// 压力固定点实验ViewModel
    /// </summary>
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Methods
        #region ReadParallelPanelData
        /// <summary>
        /// 读取Parllel工作盒中的UUT数据
        /// </summary>
        public override void ReadParallelCollectorUUTLiveData()
        {
            // The loop ends when the status check below reaches its else branch, or when a
            // ThreadAbortException or UserException returns from the method.
            while (true)
            {
                // Finished, Stopping and Stopped end polling; any other status, such as
                // Exercising, keeps it going.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                {
                    // The sleep runs on every pass, even when no set point is active, so each idle
                    // pass still waits 100 ms.
                    Thread.Sleep(100);
                    try
                    {
                        #region
                        // Data is read only while an adjustment is in progress, a set point is
                        // active, or an exercise set point is active during Exercising; otherwise
                        // the pass does nothing.
                        if ((IsStartAdjustment || CurrentSetPoint != null) || (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null))//开始调整和增加取数据
                        {
                            // A missing or virtual collector skips the whole pass, so the panels
                            // keep their last values.
                            if (WorkingParallelCollector.CommInstance != null && !WorkingParallelCollector.CommInstance.IsVirtualed)
                            {
                                IParallelCollector workParallel = WorkingParallelCollector.CommInstance as IParallelCollector;
                                // The list stays empty in test mode, where made-up values replace
                                // board lookups.
                                List<ParallelCollectorBoardInfo> boardInfolist = new List<ParallelCollectorBoardInfo>();
                                if (!SystemTestDevice.IsTestMode)
                                {
                                    // One bulk read per pass serves every panel; each panel then
                                    // picks its own board and channel out of this list.
                                    boardInfolist = workParallel.GetAllBoardInfo();
                                }
                                foreach (ISO17025_PressureTransmitterTestPanelViewModel panel in UUTTestPanels)
                                {
                                    // TDAP panels are not fed from the collector.
                                    if (panel.IsTDAPDevice)
                                    {
                                        continue;
                                    }
                                    if (SystemTestDevice.IsTestMode)
                                    {
                                        // The generator is seeded with the current millisecond, a
                                        // value from 0 to 999.
                                        Random ra = new Random(DateTime.Now.Millisecond);
                                        double a = 0;
                                        // The value adds up to 0.01 of noise to the pressure in
                                        // effect and rounds it to 4 decimals: a set point of 10
                                        // with NextDouble 0.37 gives 10.0037. Manual adjustment
                                        // takes priority over the set point, and the set point
                                        // over the exercise set point.
                                        if (IsStartAdjustment) { a = Math.Round(ManualControlPressureValue + ra.NextDouble() * 0.01, 4); }
                                        else if (CurrentSetPoint != null) { a = Math.Round(CurrentSetPoint.SetPoint + ra.NextDouble() * 0.01, 4); }
                                        else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null) { a = Math.Round(CurrentExerciseSetPoint.SetPoint + ra.NextDouble() * 0.01, 4); }
                                        PressureTransmitterInfo info = panel.UUTInfo as PressureTransmitterInfo;
                                        // For electric-signal UUTs both the reference and the UUT
                                        // value go through PressureToEMF, so they are in signal
                                        // units; otherwise both stay in pressure units.
                                        if (info.IsElectricSignalData)
                                        {
                                            panel.RefValue = info.PressureToEMF(RealReferencePressure.P);
                                            panel.UUTValue = info.PressureToEMF(a);
                                            panel.UUTValueString = panel.UUTValue.ToString();
                                        }
                                        else
                                        {
                                            panel.RefValue = RealReferencePressure.P;
                                            panel.UUTValue = a;
                                            panel.UUTValueString = a.ToString();
                                        }
                                    }
                                    else
                                    {
                                        PressureTransmitterInfo info = panel.UUTInfo as PressureTransmitterInfo;
                                        // The digit count sets display precision: with digitsint =
                                        // 3 the reference string uses format F4 and the UUT string
                                        // F3, so the reference always shows one more decimal.
                                        int digitsint = DecimalDigitsRound.GetDataDigits(info.Resolution);
                                        // Only type IDs 10030010 and 10030020 are read here;
                                        // 10030030 is skipped and any other ID leaves the panel
                                        // unchanged.
                                        if (info.TransmitterType.UUTTypeID == 10030010)
                                        {
                                            #region Electric_模拟
                                            // Any exception in this block is caught here so the
                                            // remaining panels still update, including one thrown
                                            // when First finds no board at the panel's position or
                                            // no channel at its channel position.
                                            try
                                            {
                                                // The reference is the expected output signal for
                                                // the current real reference pressure, rounded one
                                                // digit finer than the UUT value.
                                                panel.RefValue = DecimalDigitsRound.RoundDouble(info.PressureToEMF(RealReferencePressure.P), digitsint + 1);
                                                // A NaN reference leaves RefValueString with its
                                                // previous text.
                                                if (!double.IsNaN(panel.RefValue)) { panel.RefValueString = panel.RefValue.ToString("F" + (digitsint + 1)); }
                                                // The board is matched on Position and the channel
                                                // on Positioin, taken from the panel's selected
                                                // board and channel parameter info.
                                                if (panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == ParallelCollectorDUTMeasureType.Type_12V_Transmitter.ID)
                                                {
                                                    // For a 12V transmitter shown in mV the channel
                                                    // value is multiplied by 1000, so 0.0125 becomes
                                                    // 12.5.
                                                    if (panel.UUTUnitString == "mV")
                                                        panel.UUTValue = boardInfolist.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First().ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value * 1000;
                                                    else
                                                        panel.UUTValue = boardInfolist.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First().ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value;
                                                }
                                                else
                                                {
                                                    panel.UUTValue = boardInfolist.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First().ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value;
                                                }
                                                panel.UUTValueString = panel.UUTValue.ToString("F" + digitsint);
                                            }
                                            catch
                                            {
                                            }
                                            #endregion
                                        }
                                        else if (info.TransmitterType.UUTTypeID == 10030020)
                                        {
                                            #region Hart_模拟
                                            // HART panels are read from the collector only when
                                            // the process item is LOOP; other process items leave
                                            // the panel untouched.
                                            if (info.HARTProcessItem == HART.LOOP)
                                            {
                                                try
                                                {
                                                    panel.RefValue = DecimalDigitsRound.RoundDouble(info.PressureToEMF(RealReferencePressure.P), digitsint + 1);
                                                    if (!double.IsNaN(panel.RefValue)) { panel.RefValueString = panel.RefValue.ToString("F" + (digitsint + 1)); }
                                                    if (panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == ParallelCollectorDUTMeasureType.Type_12V_Transmitter.ID)
                                                    {
                                                        if (panel.UUTUnitString == "mV")
                                                            panel.UUTValue = boardInfolist.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First().ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value * 1000;
                                                        else
                                                            panel.UUTValue = boardInfolist.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First().ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value;
                                                    }
                                                    else
                                                    {
                                                        panel.UUTValue = boardInfolist.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First().ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value;
                                                    }
                                                    panel.UUTValueString = panel.UUTValue.ToString("F" + digitsint);
                                                }
                                                catch
                                                {

                                                }
                                            }
                                            #endregion
                                        }
                                        else if (info.TransmitterType.UUTTypeID == 10030030)
                                        {
                                            // Panels of this type are not fed from the parallel
                                            // collector.
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    catch (ThreadAbortException)
                    {
                        // ThreadAbortException and UserException end polling for good, unlike
                        // other exceptions.
                        return;
                    }
                    catch (UserException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Other errors are logged only while the program is still running, and
                        // then the loop continues; errors raised during shutdown are dropped
                        // without logging.
                        if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// 读取复用开关的UUT数据
        /// </summary>
        /// <param name="panel"></param>
        private void ReadPressureMultiplexSwitchUUTData(ISO17025_PressureTransmitterTestPanelViewModel panel, RoundTripPressureTransmitterSetPointData dpgData, TestStroke currStroke)
        {
            // TDAP panels are never collected through the switch.
            if (panel.IsTDAPDevice)
            {
                return;
            }
            //如果连接了万用表
            if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && !panel.WorkingMultimeter.CommInstance.IsVirtualed)
            {
                // This point is reached only with a connected multimeter that is not virtual; a
                // missing or virtual one makes the whole call do nothing.
                PressureTransmitterInfo info = panel.UUTInfo as PressureTransmitterInfo;
                int digitsint = DecimalDigitsRound.GetDataDigits(info.Resolution);
                // Each type ID takes its own path: 10030010 also drives the multimeter's gear,
                // while the others only switch the channel, or for 10030040 not even that.
                if (info.TransmitterType.UUTTypeID == 10030010)
                {
                    IMultimeter multimeter = panel.WorkingMultimeter.CommInstance as IMultimeter;
                    // If the comm instance is not an IMultimeter, nothing is collected.
                    if (multimeter != null)
                    {
                        if (SystemTestDevice.IsTestMode)
                        {
                            // The switch channel must be set before IsCollectingData is raised; if
                            // setting it fails, the method returns and the flag keeps its previous
                            // value.
                            if (!this.SetPressureMultiplexSwitchChannel(panel))
                            {
                                return;
                            }
                            panel.IsCollectingData = true;
                            // Even the simulated path waits through DelayedDataCollection for this
                            // stroke before the made-up value is produced.
                            this.DelayedDataCollection(currStroke);
                            Random ra = new Random(DateTime.Now.Millisecond);
                            double a = 0;
                            // The same noise and priority rules as the collector loop apply: a set
                            // point of 10 with NextDouble 0.37 gives 10.0037.
                            if (IsStartAdjustment) { a = Math.Round(ManualControlPressureValue + ra.NextDouble() * 0.01, 4); }
                            else if (CurrentSetPoint != null) { a = Math.Round(CurrentSetPoint.SetPoint + ra.NextDouble() * 0.01, 4); }
                            else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null) { a = Math.Round(CurrentExerciseSetPoint.SetPoint + ra.NextDouble() * 0.01, 4); }
                            if (info.IsElectricSignalData)
                            {
                                panel.RefValue = info.PressureToEMF(RealReferencePressure.P);
                                panel.UUTValue = info.PressureToEMF(a);
                                panel.UUTValueString = panel.UUTValue.ToString();
                            }
                            else
                            {
                                panel.RefValue = RealReferencePressure.P;
                                panel.UUTValue = a;
                                panel.UUTValueString = a.ToString();
                            }
                            // Any stroke other than Asc is treated as the descending stroke.
                            if (currStroke == TestStroke.Asc)
                            {
                                dpgData.AscRefValue = RealReferencePressure.P;
                                // The reference EMF is derived from the reference pressure stored
                                // just above, so the two stay consistent.
                                dpgData.AscRefEMF = info.PressureToEMF(dpgData.AscRefValue);
                                dpgData.AscUUTValue = panel.UUTValue;
                                // With DefaultDescEqualAsc set, the ascending reading also fills
                                // the descending fields, so one ascending pass fills both strokes.
                                if (this.DefaultDescEqualAsc)
                                {
                                    dpgData.DescRefValue = dpgData.AscRefValue;
                                    dpgData.DescRefEMF = dpgData.AscRefEMF;
                                    dpgData.DescUUTValue = dpgData.AscUUTValue;
                                }
                            }
                            else
                            {
                                dpgData.DescRefValue = RealReferencePressure.P;
                                dpgData.DescRefEMF = info.PressureToEMF(dpgData.DescRefValue);
                                dpgData.DescUUTValue = panel.UUTValue;
                            }
                            // AssignmentData runs before Calculate, and the finish time is stamped
                            // after both.
                            dpgData.AssignmentData();
                            dpgData.Calculate();
                            dpgData.FinishTestDate = DateTime.Now;
                            return;
                        }
                        else
                        {
                            if (!this.SetPressureMultiplexSwitchChannel(panel))
                            {
                                return;
                            }
                            panel.IsCollectingData = true;
                            // The gear is changed only for electric-signal UUTs, in three cases.
                            // The gear is neither current nor voltage; it is current while the
                            // unit contains V; or it is voltage while the unit is mA in any letter
                            // case. For example, unit "mV" upper-cases to "MV", so a current gear
                            // gets switched.
                            string unitStr = info.OutputSignal.Unit;
                            //设置测量类型
                            if ((info.IsElectricSignalData) && (!(multimeter.PresentMeasuringGear is CurrentMeasuringGear || multimeter.PresentMeasuringGear is VoltageMeasuringGear) || (multimeter.PresentMeasuringGear is CurrentMeasuringGear && unitStr.ToUpper().Contains("V")) || (multimeter.PresentMeasuringGear is VoltageMeasuringGear && unitStr.ToUpper() == "MA")))
                            {
                                bool success = false;
                                // MeasuringGearBase.ParseByUnit picks the gear from the output
                                // signal's unit.
                                success = multimeter.SetMeasureGear(MeasuringGearBase.ParseByUnit(info.OutputSignal.Unit));

                                // When the gear cannot be set, a localized prompt is stored on the
                                // panel and shown as an error, and no collection takes place.
                                if (!success)
                                {
                                    panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                    // The message box is queued through DispatcherBeginInvoke
                                    // instead of being shown directly.
                                    DispatcherBeginInvoke(new Action(() =>
                                    {
                                        ACalMessageBox.ShowError(panel.NoSupportMultimeterPrompt);
                                    }));
                                    return;
                                }
                            }
                            // This point is reached when the gear already matched or was set
                            // successfully; non-electric UUTs never change gear.
                            this.DelayedDataCollection(currStroke);
                        }
                    }
                }
                else if (info.TransmitterType.UUTTypeID == 10030020)
                {
                    #region Hart_模拟
                    // In test mode HART types return without producing any made-up data.
                    if (SystemTestDevice.IsTestMode)
                    {
                        return;
                    }
                    else
                    {
                        if (!this.SetPressureMultiplexSwitchChannel(panel))
                        {
                            return;
                        }
                        panel.IsCollectingData = true;
                        this.DelayedDataCollection(currStroke);
                    }
                    #endregion
                }
                else if (info.TransmitterType.UUTTypeID == 10030030)
                {
                    #region Hart_模拟
                    if (SystemTestDevice.IsTestMode)
                    {
                        return;
                    }
                    else
                    {
                        if (!this.SetPressureMultiplexSwitchChannel(panel))
                            return;
                        panel.IsCollectingData = true;
                        this.DelayedDataCollection(currStroke);
                    }
                    #endregion
                }
                else if (info.TransmitterType.UUTTypeID == 10030040)
                {
                    #region Hart_模拟
                    if (SystemTestDevice.IsTestMode)
                    {
                        return;
                    }
                    else
                    {
                        // Type 10030040 starts collecting without selecting a switch channel.
                        panel.IsCollectingData = true;
                        this.DelayedDataCollection(currStroke);
                    }
                    #endregion
                }
            }
        }
        #endregion
    }
}
