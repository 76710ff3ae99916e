/*
 * Gathers live pressure-switch states for the general test program from either a pressure
 * multiplex switch or a parallel collector, and adjusts how the pressure calibration profile is
 * built and applied for switch testing. ReadPressureMultiplexSwitchUUTLiveData runs
 * ReadSwitchValueLiveData on a background thread until the program finishes or stops.
 * ReadParallelCollectorUUTLiveData polls GetParalellSwitchValue the same way. Both write each UUT
 * panel's SwitchValue, which the rest of the program reads as that unit's current and action
 * states. In test mode, both loops produce switch values from the reference pressure rather than
 * from device readings.
 */
using Cal2.Exceptions;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Media = System.Windows.Media;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// True only when controller auto calibration is in use, so data collection sets the
        /// multiplex channel only in that mode.
        /// </summary>
        protected override bool NeedToSetMultiplexSwitchChannelWhenCollectData
        {
            get
            {
                if (IsUseControllerAutoCalibrate)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Unconditionally true, so the pilot lamps of the multiplex switch channels are always
        /// set.
        /// </summary>
        protected override bool NeedToSetMultiplexSwitchChannelPilotLamps
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Defers wholly to the base initialization and passes its result through unchanged.
        /// </summary>
        protected override bool InitializePressureMultiplexSwitch()
        {
            bool success = false;

            success = base.InitializePressureMultiplexSwitch();

            if (success == false)
            {
                return success;
            }           

            return success;
        }
        
        /// <summary>
        /// Blocks the caller until the program is finished, stopping or stopped, while a separate
        /// thread does the actual reading.
        /// </summary>
        public void ReadPressureMultiplexSwitchUUTLiveData()
        {
            Thread multiplexSwitchReadSwitchValue = null;

            multiplexSwitchReadSwitchValue = new Thread(new ThreadStart(this.ReadSwitchValueLiveData));
            // A background thread does not keep the process alive if the program exits while the
            // reader is still looping.
            multiplexSwitchReadSwitchValue.IsBackground = true;
            multiplexSwitchReadSwitchValue.Name = "MultiplexReadSwitchValue";
            // The culture is applied before Start so that text produced on the reader thread
            // matches the UI language.
            LanguageHelper.Instance.SetNonUIThreadCulture(multiplexSwitchReadSwitchValue);
            multiplexSwitchReadSwitchValue.Start();

            // Polls the program state every 50 ms instead of waiting on the thread, because the
            // reader loop only checks that state between its own sleeps.
            while (true)
            {
                if (this.IsTestProgramFinishedOrStoppingOrStopped)
                {
                    break;
                }

                Thread.Sleep(50);
            }
            
            // Any exception raised while aborting a reader that is already ending is swallowed, so
            // shutdown never fails here.
            try
            {
                if (multiplexSwitchReadSwitchValue != null && multiplexSwitchReadSwitchValue.IsAlive)
                {
                    multiplexSwitchReadSwitchValue.Abort();
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs once per ReadPressureMultiplexSwitchStatusInterval until the program leaves the
        /// running states. Each pass gathers one SwitchValue per panel, queries the multiplex
        /// switch, then stores a clone of each matching result back on its panel.
        /// </summary>
        private void ReadSwitchValueLiveData()
        {
            // Reference states for the test-mode branch. Both start Off and keep that value for
            // the whole loop.
            SwitchStatus lastSwitchStatus = SwitchStatus.Off;
            SwitchStatus lastSwitchStatusL = SwitchStatus.Off;

            while (true)
            {
                if (this.IsTestProgramFinishedOrStoppingOrStopped)
                {
                    return;
                }

                Thread.Sleep(this.ReadPressureMultiplexSwitchStatusInterval);
                
                try
                {
                    if (SystemTestDevice.IsTestMode)
                    {
                            // The list holds the panels' own SwitchValue objects, each created
                            // from the panel's device index, channel and board when missing, so
                            // the query fills the same instances the panels refer to.
                            List<SwitchValue> switchValues = new List<SwitchValue>();
                            foreach (PressureSwitchTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                if (uutPanel.SwitchValue == null)
                                    uutPanel.SwitchValue = new SwitchValue(uutPanel.DeviceIndex, uutPanel.ChannelNum, uutPanel.BoardNum);
                                switchValues.Add(uutPanel.SwitchValue);
                            }

                            this.GetPressureMultiplexSwitchValue(switchValues);
                            // Test mode only: values are taken in pairs, with a one-second pause
                            // before each even index. For example, four panels add a two-second
                            // delay to the pass.
                            for (int i = 0; i < switchValues.Count; i++)
                            {
                                if (i % 2 == 0)
                                {
                                    Thread.Sleep(1000);
                                }
                               
                                SwitchValue switchValue = switchValues[i];
                                // An Unknown reading is replaced by the reference state, so it
                                // never counts as an action.
                                if (switchValue.CurrentStatus == SwitchStatus.Unknown)
                                {
                                    switchValue.CurrentStatus = lastSwitchStatus;
                                }
                                else
                                {
                                    // When the reported state differs from the reference, the
                                    // previous second action moves into the first slot. The
                                    // reference state and the current reference pressure then
                                    // become the new second action.
                                    if (switchValue.CurrentStatus != lastSwitchStatus)
                                    {
                                        switchValue.Status1 = switchValue.Status2;
                                        switchValue.ActionPressure1 = switchValue.ActionPressure2;                                        
                                        switchValue.CurrentStatus = switchValue.Status2 = lastSwitchStatus;
                                        switchValue.ActionPressure2 = this.RealReferencePressure;
                                    }
                                }

                                // Repeats the same handling for the L-suffixed status and
                                // action-pressure fields.
                                if (switchValue.CurrentStatusL == SwitchStatus.Unknown)
                                {
                                    switchValue.CurrentStatusL = lastSwitchStatusL;
                                }
                                else
                                {
                                    if (switchValue.CurrentStatusL != lastSwitchStatusL)
                                    {
                                        switchValue.Status1L = switchValue.Status2L;
                                        switchValue.ActionPressure1L = switchValue.ActionPressure2L;
                                        switchValue.CurrentStatusL = switchValue.Status2L = lastSwitchStatusL;
                                        switchValue.ActionPressure2L = this.RealReferencePressure;
                                    }
                                }
                            }

                        // Matches results to panels by channel, board and device index. A panel
                        // with no match gets null and is recreated on the next pass.
                        foreach (PressureSwitchTestPanelViewModel uutPanel in this.UUTTestPanels)
                        {
                            SwitchValue switchValue = System.Linq.Enumerable.FirstOrDefault(from t in switchValues
                                                                                            where (t.ChannelNum == uutPanel.ChannelNum && t.BoardNum == uutPanel.BoardNum && t.DeviceIndex == uutPanel.DeviceIndex)
                                                                                            select t);
                            if (switchValue != null)
                                uutPanel.SwitchValue = (SwitchValue)switchValue.Clone();
                            else
                                uutPanel.SwitchValue = null;
                        }

                    }
                    else
                    {
                            List<SwitchValue> switchValues = new List<SwitchValue>();
                            foreach (PressureSwitchTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                if (uutPanel.SwitchValue == null)
                                    uutPanel.SwitchValue = new SwitchValue(uutPanel.DeviceIndex, uutPanel.ChannelNum, uutPanel.BoardNum);
                                switchValues.Add(uutPanel.SwitchValue);
                            }

                            this.GetPressureMultiplexSwitchValue(switchValues);

                            foreach (PressureSwitchTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                SwitchValue switchValue = System.Linq.Enumerable.FirstOrDefault(from t in switchValues
                                                                                                where (t.ChannelNum == uutPanel.ChannelNum && t.BoardNum == uutPanel.BoardNum && t.DeviceIndex == uutPanel.DeviceIndex)
                                                                                                select t);
                                // A panel keeps a clone only if it has a match and still holds a
                                // value at this point; otherwise it is set to null.
                                if(switchValue!=null&&uutPanel.SwitchValue!=null)
                                    uutPanel.SwitchValue = (SwitchValue)switchValue.Clone();
                                else
                                    uutPanel.SwitchValue = null;
                            }
                    }
                }
                catch (ThreadAbortException) { return; }
                catch (UserException) { return; }
                catch (Exception ex)
                {
                    // Other errors are logged only while the program is still running. The loop
                    // then carries on, so one failed read does not end live reading.
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Polls every 10 ms until the program is finished, stopping or stopped. Switch states are
        /// updated only while the adjustment controller panel is shown or a set point is active.
        /// </summary>
        public override void ReadParallelCollectorUUTLiveData()
        {
            while (true)
            {
                if (this.IsTestProgramFinishedOrStoppingOrStopped)
                {
                    return;
                }

                Thread.Sleep(10);
                
                try
                {
                    if (this.IsShowAdjustmentControllerPanel||this.CurrentSetPoint!=null)
                    {
                        if (SystemTestDevice.IsTestMode)
                        {
                            foreach (PressureSwitchTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                // A fresh SwitchValue on each pass means a simulated action
                                // disappears again once the pressure falls back to the target.
                                uutPanel.SwitchValue = new SwitchValue();
                                double value = 0;
                                // Manual adjustment takes priority over the current set point. If
                                // neither applies, the target stays at 0.
                                if(this.IsStartAdjustment)
                                    value = this.ManualControlPressureValue;
                                else if(this.CurrentSetPoint!=null)
                                    value = this.CurrentSetPoint.SetPoint;

                                // Simulates a switch turning On once the reference is more than
                                // 0.001 above the target. For example, a target of 10 and a
                                // reference of 10.002 give 0.002, so the action is recorded at the
                                // current reference pressure.
                                if (this.RealReferencePressure.P - value > 0.001)
                                {
                                    uutPanel.SwitchValue.Status1 = SwitchStatus.Unknown;
                                    uutPanel.SwitchValue.Status2 = SwitchStatus.On;
                                    uutPanel.SwitchValue.ActionPressure1 = Pressure.Empty;
                                    uutPanel.SwitchValue.ActionPressure2 = this.RealReferencePressure;
                                }
                            }
                        }
                        else
                        {
                            GetParalellSwitchValue();
                        }
                    }
                }
                catch (ThreadAbortException) { return; }
                catch (UserException) { return; }
                catch (Exception ex)
                {
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 读取方波采集通道值
        /// </summary>
        public void GetParalellSwitchValue()
        {
            // Reads every board of the working parallel collector once. Each panel then picks its
            // channel by the positions of its selected board and channel.
            IParallelCollector parallelCollector = this.WorkingParallelCollector.CommInstance as IParallelCollector;
            List<ParallelCollectorBoardInfo> parallelCollectorBoaredInfoList = new List<ParallelCollectorBoardInfo>();
            Pressure pressureValue = this.RealReferencePressure;
            parallelCollectorBoaredInfoList = (this.WorkingParallelCollector.CommInstance as IParallelCollector).GetAllBoardInfo();

            foreach (PressureSwitchTestPanelViewModel panel in this.UUTTestPanels)
            {
#pragma warning disable
                // First throws when no board or channel matches the panel's selected positions.
                // When called from ReadParallelCollectorUUTLiveData, that exception is logged by
                // the loop.
                double currentValue = (from p in (from t in parallelCollectorBoaredInfoList where t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin select t).First().ChannelInfoList where p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin select p).First().Value;
                // Per-channel data kept on the panel's selected board info, not in the freshly
                // read list. It therefore holds the original state and the recorded action
                // pressure across passes.
                ParallelCollectorChannelInfo boardDataInfo = (from t in panel.SelectedParallelCollectorBoardParameterInfo.ChannelInfoList where t.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin select t.ChannelDataInfo).First();
                SwitchValue switchValue = (from p in (from t in parallelCollectorBoaredInfoList where t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin select t).First().ChannelInfoList where p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin select p).First().CurrentSwitchValue;
#pragma warning restore

                // Any reading within 0.001 of zero counts as Off, and anything else as On. For
                // example, 0.0004 gives Off and 0.5 gives On.
                if (Math.Abs(currentValue - 0d) < 0.001)
                {
                    switchValue.CurrentStatus = SwitchStatus.Off;
                }
                else
                {
                    switchValue.CurrentStatus = SwitchStatus.On;
                }

                // The first known reading on a channel becomes its original state, which later
                // readings are compared against.
                if (boardDataInfo.OriginalStatus == SwitchStatus.Unknown)//得到初始开关量
                    boardDataInfo.OriginalStatus = switchValue.CurrentStatus;

                // A reading that differs from the original state is recorded as the action state
                // in Status2.
                if (boardDataInfo.OriginalStatus != SwitchStatus.Unknown && switchValue.CurrentStatus != boardDataInfo.OriginalStatus)
                {
                    switchValue.Status2 = switchValue.CurrentStatus;
                }

                // The pressure is captured only when Status2 changes from what the panel last
                // held. This means the reference pressure at the moment of the transition is kept,
                // not a later one.
                if (switchValue.Status2 != SwitchStatus.Unknown)//动作
                {
                    if (panel.SwitchValue.Status2 != switchValue.Status2)
                        boardDataInfo.CurrentSwitchValue.ActionPressure2 = pressureValue;                  
                }

                // While the action state differs from the original state, the stored transition
                // pressure is copied onto the result so each pass reports it again.
                if (boardDataInfo.OriginalStatus != SwitchStatus.Unknown && boardDataInfo.OriginalStatus != switchValue.Status2 && switchValue.Status2 != SwitchStatus.Unknown)
                {
                    switchValue.ActionPressure2 = boardDataInfo.CurrentSwitchValue.ActionPressure2;
                }

                if (switchValue != null)
                    panel.SwitchValue = (SwitchValue)switchValue.Clone();
                else
                    panel.SwitchValue = null;
            }
        }

        protected override Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile InitializePressureCalibrationProfile()
        {
            // The base profile is used only when it is a switch profile. Otherwise the result of
            // the cast, null, is returned unchanged.
            PressureSwitchCalibrationProfile profile = base.InitializePressureCalibrationProfile() as PressureSwitchCalibrationProfile;

            if (profile != null)
            {
                // Accuracy is taken from the first UUT object in the test configuration.
                PressureSwitchInfo psInfo = this.TestConfiguration.UUTObjects.FirstOrDefault() as PressureSwitchInfo;

                profile.Accuracy = psInfo.Accuracy;

                // The tolerance is computed once, after Accuracy is set, and applied to every
                // point.
                double setPointDeviationTolerance = profile.GetSetPointDeviationTolerance();

                for (int i = 0; i < profile.Points.Count; i++)
                {
                    SwitchCalibrationPointInfo point = profile.Points[i] as SwitchCalibrationPointInfo;
                    // Each point is reinitialized through a ref parameter and then written back to
                    // its slot in the list.
                    profile.InitializeCalibrationPointInfo(ref point, point.SetPoint, setPointDeviationTolerance);
                    profile.Points[i] = point;
                }

                // Set points are rounded only after every point has been reinitialized.
                profile.RoundSetPoint(profile.Points);

                profile.CanControllerAutoCalibration = false;
                // Auto calibration is allowed only when a real controller that implements
                // IPressureSwitchAutoMeasure is also listed among the multimeters.
                if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed && this.WorkingPressureController.CommInstance is IPressureSwitchAutoMeasure && this.AllMultimeters.Contains(this.WorkingPressureController))
                {
                    profile.CanControllerAutoCalibration = true;
                }

                // With the multiplex switch enabled, the profile is limited to two set points.
                if (this.EnabledPressureMultiplexSwitch)
                {
                    profile.MaximunSetPointNumber = 2;
                }

            }
            

            return profile;
        }

        protected override void ShowingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
            base.ShowingPressureProfile(profileViewModel);

        }

        /// <summary>
        /// The base profile is applied first. After that, the multiplex switch is enabled when a
        /// non-virtual one is present, but a profile whose calibration mode config is disabled
        /// turns it off again. That check runs last, so it takes precedence.
        /// </summary>
        protected override void ApplyingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
            base.ApplyingPressureProfile(profileViewModel);
            PressureSwitchCalibrationProfile profile = profileViewModel.SavedProfile as PressureSwitchCalibrationProfile;

            if (this.WorkingPressureMultiplexSwitch != null && !this.WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
            {
                this.EnabledPressureMultiplexSwitch = true;
            }
            
            if (!profile.IsCalibrationModeConfigEnabled)
            {
                this.EnabledPressureMultiplexSwitch = false;
            }

        }
    }
}
