/*
 * Drives the per-UUT side of an electric contact pressure gauge test: it fills each panel's
 * pressure values before the next point, checks indications against tolerance, and runs background
 * threads that poll contact switch states. ReadUUTLiveData first loops on the tolerance check
 * while test item 0 is selected. It then starts either one multiplex-switch reader or one reader
 * per panel with a valid multimeter, waits until the program is finished, stopping or stopped, and
 * aborts them. The readers and the UI share each panel's SwitchValue, CurrentSetPoint and
 * RealReferencePressure. Other members add UUT panels through dialogs, pair panels with
 * multimeters and prepare those meters before a run.
 */
namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using Cal2.Device.Base;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.Exceptions;
    using Cal2.MetrologyBase;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using System.Collections.ObjectModel;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.Util;
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.MetrologyBase.Electricity;
    using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
    using Cal2.Wpf.ModuleBase;
    using Cal2.UserPlugin;
    using Cal2.Wpf.Modules.TestProgramBase;

    /// <summary>
    /// ISO17025 dial pressure gauge electric contact pressure test program view model.
    /// </summary>
    public partial class ISO17025_ElectricContactTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        ///  更新数据
        /// </summary>
        /// <param name="currStroke"></param>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            // Each panel first gets the current set point, rounded to that gauge's resolution, as
            // all three of its values. Recorded results then replace those values where they
            // exist, and ConfirmDataInput(true) runs once after every panel is filled.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ElectricContactPressureGaugeInfo uutInfo = this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo;
                // The rounding uses the gauge's Resolution together with the global default
                // estimated accuracy for dial gauges.
                double pressureValue = DecimalDigitsRound.RoundDoubleDataByResolution(base.CurrentSetPoint.SetPoint, uutInfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                // The result row is chosen by PointIndex and then by CycleIndex - 1, so cycle 1
                // reads element 0. A NaN field in this row marks a value that was never recorded.
                var currPointPressure = ((ISO17025_DialPressureGauge_TestData)this.UUTTestPanels[i].UUTTestData).PressureDataFinalResult[this.PointIndex][this.CycleIndex - 1];

                ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).UUTValue = pressureValue;
                ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).NotTappedUUTValue = pressureValue;
                ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).TappedUUTValue = pressureValue;

                // RealReferencePressure is reset to the nominal set point only when a reference
                // device with a live comm instance exists. It is set again on each pass of the
                // panel loop.
                if (this.WorkingReference != null && this.WorkingReference.CommInstance != null)
                    this.RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);

                // Ascending results come first. With tapping, the not-tapped and tapped values are
                // filled separately. Without tapping, the ascending tapped value is written to
                // both UUTValue and TappedUUTValue.
                if (this.CalibrationProfile.IsTapping)
                {
                    if (!double.IsNaN(currPointPressure.AscNotTappedValue))
                        ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).NotTappedUUTValue = currPointPressure.AscNotTappedValue;
                    if (!double.IsNaN(currPointPressure.AscTappedValue))
                        ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).TappedUUTValue = currPointPressure.AscTappedValue;
                }
                else
                {
                    if (!double.IsNaN(currPointPressure.AscTappedValue))
                        ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).UUTValue = currPointPressure.AscTappedValue;
                    if (!double.IsNaN(currPointPressure.AscTappedValue))
                        ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).TappedUUTValue = currPointPressure.AscTappedValue;
                }

                // When descending values are kept apart from ascending ones, a recorded descending
                // value overrides the ascending one. If no descending value was recorded and the
                // stroke is Desc, the ascending value is carried over. For example, with tapping,
                // AscTapped 10.02, DescTapped NaN and stroke Desc, TappedUUTValue stays 10.02.
                if (!this.DefaultDescEqualAsc)
                {
                    if (this.CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(currPointPressure.DescNotTappedValue))
                            ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).NotTappedUUTValue = currPointPressure.DescNotTappedValue;
                        else if (currStroke == TestStroke.Desc
                            && !double.IsNaN(currPointPressure.AscNotTappedValue))
                            ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).NotTappedUUTValue = currPointPressure.AscNotTappedValue;

                        if (!double.IsNaN(currPointPressure.DescTappedValue))
                            ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).TappedUUTValue = currPointPressure.DescTappedValue;
                        else if (currStroke == TestStroke.Desc
                            && !double.IsNaN(currPointPressure.AscTappedValue))
                            ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).TappedUUTValue = currPointPressure.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(currPointPressure.DescTappedValue))
                            ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).UUTValue = currPointPressure.DescTappedValue;
                        else if (currStroke == TestStroke.Desc
                            && !double.IsNaN(currPointPressure.AscTappedValue))
                            ((ISO17025_ElectricContactTestPanelViewModel)this.UUTTestPanels[i]).UUTValue = currPointPressure.AscTappedValue;
                    }
                }
            }
            this.ConfirmDataInput(true);
        }

        /// <summary>
        /// 步骤正常停止step 3
        /// </summary>
        protected override void StopCalibration()
        {
            // The base stop runs first. Then both test-item flags are cleared, and every panel
            // stops collecting data. Per-panel switch readers that use a real multiplex switch
            // skip reading while IsCollectingData is false.
            base.StopCalibration();
            // The assignment chains, so IsPressureTestItem and IsElectricContactPointTestItem both
            // become false.
            this.IsPressureTestItem = this.IsElectricContactPointTestItem = false;
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ISO17025_ElectricContactTestPanelViewModel uutTestPanel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                uutTestPanel.IsCollectingData = false;
            }
        }

        /// <summary>
        /// 读设备输出
        /// </summary>
        public override void ReadUUTLiveData()
        {
            /////// Step 1. 根据标准压力判断示值是否在允差内
            while (this.SelectedTestItemIndex == 0)
            {
                // A finished, stopping or stopped program ends the whole method here, so no switch
                // reader threads are started.
                if (this.IsTestProgramFinishedOrStoppingOrStopped)
                {
                    return;
                }
                try
                {
                    if (CurrentSetPoint != null)
                    {
                        // Without a real reference (none, no comm instance, or a virtual one), the
                        // check leaves the loop and moves on to the switch readers.
                        if (this.WorkingReference == null || this.WorkingReference.CommInstance == null || this.WorkingReference.CommInstance.IsVirtualed)
                        {
                            break;
                        }
                        foreach (UUTTestPanelViewModelBase uutPanel in UUTTestPanels)
                        {
                            ElectricContactPressureGaugeInfo dialPressureGaugeInfo = uutPanel.UUTInfo as ElectricContactPressureGaugeInfo;
                            // The tolerance comes from the gauge info at the set point, with NaN
                            // as the second argument. Its absolute value is used.
                            double tolerance = Math.Abs(dialPressureGaugeInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN));

                            // The deviation is the reference reading minus the set point. For
                            // example, set point 1.0, reference 1.012 and tolerance 0.016 give
                            // |0.012| <= 0.016, so the indication is within tolerance.
                            double diffVal = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            double uutVal = CurrentSetPoint.SetPoint - diffVal;

                            double diffTappedVal = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            double uutTappedVal = CurrentSetPoint.SetPoint - diffTappedVal;

                            // With tapping, both the not-tapped and the tapped flags are updated.
                            // Without tapping, only the tapped flag is updated.
                            if (this.CalibrationProfile.IsTapping)
                            {
                                ((ISO17025_ElectricContactTestPanelViewModel)uutPanel).IsNotTappedIndicationWithinTolerance = Math.Abs(diffVal) <= tolerance;
                                ((ISO17025_ElectricContactTestPanelViewModel)uutPanel).IsTappedIndicationWithinTolerance = Math.Abs(diffTappedVal) <= tolerance;
                            }
                            else
                            {
                                ((ISO17025_ElectricContactTestPanelViewModel)uutPanel).IsTappedIndicationWithinTolerance = Math.Abs(diffTappedVal) <= tolerance;
                            }

                        }
                    }
                }
                catch (ThreadAbortException) { break; }
                catch (UserException) { break; }
                catch (Exception ex)
                {
                    // ThreadAbortException and UserException end the check loop. Any other error
                    // is logged only while the program is still running, and the loop then
                    // continues.
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped
                     && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }

            /////// Step 2. 读压力开关转换器
            List<Thread> theThreadsReadSwitchValue = null;
            Thread switchThr = null;
            ElectricContactPressureGaugeCalibrationProfile profile = this.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            // A single reader serves all panels through the multiplex switch, unless the profile
            // uses controller auto calibration. In that case each panel gets its own reader
            // thread.
            if (this.EnabledPressureMultiplexSwitch && !profile.IsControllerAutoCalibration)
            {
                switchThr = new Thread(new ThreadStart(this.ReadSwitchValueLiveData));
                switchThr.IsBackground = true;
                switchThr.Name = "MultiplexReadSwitchValue";
                // Worker threads get the UI language culture, so any text they produce is
                // localised like the UI.
                ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(switchThr);
                switchThr.Start();
            }
            else
            {
                theThreadsReadSwitchValue = new List<Thread>();
                foreach (ISO17025_ElectricContactTestPanelViewModel uutPanel in this.UUTTestPanels)
                {
                    // Panels whose multimeter failed the checks in InitializeUUTReadingDevice get
                    // no reader thread.
                    if (!uutPanel.IsValidMultimeter) continue;
                    switchThr = new Thread(new ParameterizedThreadStart(this.ReadSwitchValueLiveData));
                    switchThr.IsBackground = true;
                    switchThr.Name = "ReadSwitchValue" + uutPanel.UUTNumber;
                    ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(switchThr);
                    theThreadsReadSwitchValue.Add(switchThr);
                    // Each panel is passed as the thread argument to the parameterised
                    // ReadSwitchValueLiveData overload.
                    switchThr.Start(uutPanel);
                }
            }

            /////// Step 3. 当停止进程时，终止所有读线程
            while (true)
            {
                // The loop polls the program state every 50 ms. It blocks the calling thread until
                // the program is finished, stopping or stopped.
                if (this.IsTestProgramFinishedOrStoppingOrStopped)
                {
                    break;
                }
                Thread.Sleep(50);
            }

            if (this.EnabledPressureMultiplexSwitch)
            {
                try
                {
                    if (switchThr != null && switchThr.IsAlive)
                    {
                        // Thread.Abort raises ThreadAbortException inside the reader, and the
                        // reader's catch turns it into a loop exit. Errors from aborting are
                        // swallowed.
                        switchThr.Abort();
                    }
                }
                catch { }
            }
            else
            {
                foreach (Thread thr in theThreadsReadSwitchValue)
                {
                    try
                    {
                        if (thr != null && thr.IsAlive)
                        {
                            thr.Abort();
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 读单个UUT的开关状态
        /// </summary>
        /// <param name="obj"></param>
        private void ReadSwitchValueLiveData(object obj)
        {
            // The thread argument is cast to this panel type. The loop ends on a program stop, on
            // ThreadAbortException or on UserException.
            ISO17025_ElectricContactTestPanelViewModel uutPanel = obj as ISO17025_ElectricContactTestPanelViewModel;
            while (true)
            {
                if (this.IsTestProgramFinishedOrStoppingOrStopped)
                {
                    break;
                }

                // With a real multiplex switch present, a panel that is not collecting data skips
                // reading entirely and jumps straight back to the stop check.
                if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed
                    && uutPanel.IsCollectingData == false)
                    continue;
                Thread.Sleep(10);

                try
                {
                    if (CurrentSetPoint != null)
                    {
                        // In test mode, no device is read. A fixed reading is used instead: status
                        // On, an empty first action pressure, and the set point as the second
                        // action pressure.
                        if (SystemTestDevice.IsTestMode)
                        {
                            var testSwitchValue = new SwitchValue();
                            testSwitchValue.CurrentStatus = SwitchStatus.On;
                            testSwitchValue.ActionPressure1 = new Pressure();
                            testSwitchValue.ActionPressure2 = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                            uutPanel.SwitchValue = testSwitchValue;
                        }
                        else
                        {
                            // The previous Status2 is kept so that a change in contact state can
                            // be detected. It stays Unknown until the panel has a reading.
                            SwitchStatus oldStatus = SwitchStatus.Unknown;
                            if (uutPanel.SwitchValue != null)
                                oldStatus = uutPanel.SwitchValue.Status2;
                            var workiongMultimeter = uutPanel.WorkingMultimeter.CommInstance as IMultimeter;
                            var switchValue = workiongMultimeter.GetSwitchValue();
                            // The reference pressure is stamped only when a reference exists that
                            // is a different device from this panel's multimeter. It is also
                            // stamped only when Status2 moved between two known states, for
                            // example Off to On. That reference value then becomes
                            // ActionPressure2.
                            if (WorkingReference != null && WorkingReference != uutPanel.WorkingMultimeter
                                && switchValue != null)
                            {
                                if (oldStatus != SwitchStatus.Unknown
                                    && switchValue.Status2 != SwitchStatus.Unknown
                                    && oldStatus != switchValue.Status2)
                                {
                                    switchValue.ActionPressure2 = RealReferencePressure;
                                }
                            }
                            // The panel stores the object returned by Clone, not the reading
                            // itself. A null reading clears the panel's value.
                            if (switchValue != null)
                                uutPanel.SwitchValue = switchValue.Clone() as SwitchValue;
                            else
                                uutPanel.SwitchValue = null;
                        }
                    }
                }
                catch (ThreadAbortException) { break; }
                catch (UserException) { break; }
                catch (Exception ex)
                {
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped
                         && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 读设备输出
        /// </summary>
        private void ReadSwitchValueLiveData()
        {
            // This overload polls every 10 ms and reads all panels in one call to
            // GetPressureMultiplexSwitchValue.
            SwitchStatus oldStatus = SwitchStatus.Off;
            SwitchStatus oldSelStatus = SwitchStatus.Off;
            while (true)
            {
                if (this.IsTestProgramFinishedOrStoppingOrStopped)
                {
                    break;
                }
                Thread.Sleep(10);

                try
                {
                    if (CurrentSetPoint != null)
                    {
                        if (SystemTestDevice.IsTestMode)
                        {
                            // Each panel without a SwitchValue is first given one built from its
                            // DeviceIndex, ChannelNum and BoardNum. All panel values are then
                            // gathered into one list for the multiplex read.
                            List<SwitchValue> testSwitchValues = new List<SwitchValue>();
                            foreach (ISO17025_ElectricContactTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                if (uutPanel.SwitchValue == null)
                                    uutPanel.SwitchValue = new SwitchValue(uutPanel.DeviceIndex, uutPanel.ChannelNum, uutPanel.BoardNum);
                                testSwitchValues.Add(uutPanel.SwitchValue);
                            }
                            this.GetPressureMultiplexSwitchValue(testSwitchValues);
                            foreach (ISO17025_ElectricContactTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                // Results are matched back to panels by ChannelNum and DeviceIndex
                                // only, and the first match wins. A panel with no match gets null.
                                var switchValue = testSwitchValues
                                    .Where(t => t.ChannelNum == uutPanel.ChannelNum && t.DeviceIndex == uutPanel.DeviceIndex)
                                    .FirstOrDefault();
                                if (switchValue != null)
                                    uutPanel.SwitchValue = (SwitchValue)switchValue.Clone();
                                else
                                    uutPanel.SwitchValue = null;
                            }
                        }
                        else
                        {
                            List<SwitchValue> switchValues = new List<SwitchValue>();
                            foreach (ISO17025_ElectricContactTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                if (uutPanel.SwitchValue == null)
                                    uutPanel.SwitchValue = new SwitchValue(uutPanel.DeviceIndex, uutPanel.ChannelNum, uutPanel.BoardNum);
                                switchValues.Add(uutPanel.SwitchValue);
                            }
                            this.GetPressureMultiplexSwitchValue(switchValues);
                            foreach (ISO17025_ElectricContactTestPanelViewModel uutPanel in this.UUTTestPanels)
                            {
                                var switchValue = switchValues
                                    .Where(t => t.ChannelNum == uutPanel.ChannelNum && t.DeviceIndex == uutPanel.DeviceIndex)
                                    .FirstOrDefault();
                                // In the device path, a matched result is stored only if the panel
                                // still holds a SwitchValue. Otherwise the panel's value is set to
                                // null.
                                if (switchValue != null && uutPanel.SwitchValue != null)
                                    uutPanel.SwitchValue = (SwitchValue)switchValue.Clone();
                                else
                                    uutPanel.SwitchValue = null;
                            }
                        }
                    }
                }
                catch (ThreadAbortException) { break; }
                catch (UserException) { break; }
                catch (Exception ex)
                {
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped
                         && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// New panels always start on test item 0, which is the indication tolerance check.
        /// </summary>
        public override Cal2.Wpf.Modules.TestProgramBase.ViewModels.UUTTestPanelViewModelBase CreateUUTTestPanel(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            ISO17025_ElectricContactTestPanelViewModel uutPanel = new ISO17025_ElectricContactTestPanelViewModel(uutInfo, this.TestConfiguration, this);
            uutPanel.SelectedTestItemIndex = 0;
            return uutPanel;
        }

        /// <summary>
        /// 开启数据录入界面
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            // The flag is set only when the instrument recogniser is disabled.
            base.OpenDataInputPanel();
            if (!this.EnabledInstrumentReconginer)
                IsOpenDataInputPanel = true;
        }

        /// <summary>
        /// The add-UUT dialog opens for this test configuration. The list it builds is processed
        /// only when the dialog returns true. A false or null result adds nothing, and any
        /// exception goes to ExceptionHelper.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                var autoViewModel = new AddUUTViewModel(this.TestConfiguration);
                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", autoViewModel);
                if (isOk.HasValue && isOk.Value)
                {
                    this.ProcessAddingUUTList(autoViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow as the parameterless overload, but the dialog is seeded with the given UUT
        /// list instead of the configuration.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<UUT> uutList)
        {
            try
            {
                var autoViewModel = new AddUUTViewModel(uutList);
                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", autoViewModel);
                if (isOk.HasValue && isOk.Value)
                {
                    this.ProcessAddingUUTList(autoViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// The dialog is built from the plugin message's UUT list and unique-number list with a
        /// true flag. The lists are processed only when the dialog is confirmed.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                var supplementInfoViewModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", supplementInfoViewModel);
                if (isOk.HasValue && isOk.Value)
                {
                    this.ProcessAddingUUTList(supplementInfoViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// New UUTs are added through the edit dialog with the UUT type locked. It returns true
        /// whenever the dialog is confirmed, even if the batch list is empty, and false otherwise.
        /// </summary>
        public override bool AddUUT(UUT uut)
        {
            RefreshUUTHandler refreshHandler = new RefreshUUTHandler(this.AddUUTPanel);
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, refreshHandler, this.TestConfiguration.Configuration, false)
            {
                Title = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? isOk = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, this.View, this.MyWindow);
            if (isOk.HasValue && isOk.Value)
            {
                // A UUT without a resolution only raises a warning. It is still added, and
                // GoNextPointConfirmDataInput later rounds set points with this resolution.
                if (!editUUTViewModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), 
                        ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!editUUTViewModel.IsBatchMode)
                {
                    this.AddUUTPanel(editUUTViewModel.UUT);
                }
                else
                {
                    //多只压力规加入以读取读集中管理方式进行处理
                    if (editUUTViewModel.BatchUUTList != null && editUUTViewModel.BatchUUTList.Count > 0)
                    {
                        // In batch mode, each UUT in BatchUUTList gets its own panel, in list
                        // order.
                        foreach (var _uut in editUUTViewModel.BatchUUTList)
                        {
                            this.AddUUTPanel(_uut);
                        }
                    }
                }
                return true;
            }
            else return false;
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // The panel is bound to this program and its test configuration, then appended to
            // UUTTestPanels. Panel order is what SetUUTMultimeters uses to pair panels with
            // meters.
            ISO17025_ElectricContactTestPanelViewModel uutTestPanelViewModel = new ISO17025_ElectricContactTestPanelViewModel(uut,
                                this.TestConfiguration, this);
            this.UUTTestPanels.Add(uutTestPanelViewModel);
        }

        protected override bool InitializeUUTReadingDevice()
        {
            try
            {
                // Test mode skips all device checks and reports success.
                if (SystemTestDevice.IsTestMode)
                {
                    return true;
                }

                foreach (var tp in this.UUTTestPanels)
                {
                    ISO17025_ElectricContactTestPanelViewModel uutTestPanel = tp as ISO17025_ElectricContactTestPanelViewModel;
                    // The prompt is cleared first, so only problems found in this pass are shown.
                    uutTestPanel.NoSupportMultimeterPrompt = "";

                    if (uutTestPanel.WorkingMultimeter != null
                        && uutTestPanel.WorkingMultimeter.CommInstance != null && !uutTestPanel.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        ElectricContactPressureGaugeInfo dialPressureGaugeInfo = tp.UUTInfo as ElectricContactPressureGaugeInfo;
                        // The UUT range comes from the calibration profile, unless adjustment has
                        // started or there is no profile. In those cases the gauge info's range is
                        // used.
                        DeviceInitializationArgument argument = new DeviceInitializationArgument()
                        {
                            UUTPressureRange = !this.IsStartAdjustment && this.CalibrationProfile != null
                                                ? CalibrationProfile.Range
                                                : dialPressureGaugeInfo.Range 
                                                ,
                            UUTType = this.TestConfiguration.UUTType,
                            InterfaceTypes = new List<Type> { typeof(IMultimeter) },
                            WorkMode = GlobalParam.Instance.WorkMode
                        };

                        // The panel is marked invalid before the device check, so an exception
                        // thrown during the check leaves it invalid.
                        uutTestPanel.IsValidMultimeter = false;
                        var workingMultimeter = uutTestPanel.WorkingMultimeter.CommInstance as IMultimeter;
                        uutTestPanel.IsValidMultimeter = (workingMultimeter as ISolutionDevice).IsMeetTestRequirements(argument);
                        if (uutTestPanel.IsValidMultimeter)
                        {
                            // Meters that find their channel count on their own are left as they
                            // are. Every other valid meter is set to auto range.
                            if ((workingMultimeter is IPressureSwitchOfChannelCount) && (workingMultimeter as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)
                            {
                                continue;
                            }
                            workingMultimeter.SetMeasureGear(SwitchMeasuringGear.AutoRange);
                        }
                        else
                        {
                            uutTestPanel.NoSupportMultimeterPrompt = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                        }
                    }
                    else
                    {
                        // A panel without a real multimeter gets the not-supported prompt. The
                        // exception is when a multiplex switch is enabled, because that switch
                        // reads the contacts instead.
                        if (this.EnabledPressureMultiplexSwitch)
                            continue;

                        uutTestPanel.NoSupportMultimeterPrompt = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any error stops the loop, is logged, and makes initialisation report failure.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        public override void InitializeUUTTestPanel()
        {
            // Multimeters are reassigned after the base panel setup, so the pairing matches the
            // current panel list.
            base.InitializeUUTTestPanel();
            this.SetUUTMultimeters();
        }

        protected override bool BeforeCalibrationProcess()
        {
            // True is returned whatever the base call yields. Before that, a zero pressure is
            // stored in the profile range's unit, and the multiplex switch is put into test mode
            // when it is enabled.
            base.BeforeCalibrationProcess();
            ZERO_PRESSURE = new Pressure(0, this.CalibrationProfile.Range.Unit.Name);
            if (this.EnabledPressureMultiplexSwitch)
                this.SetPressureMultiplexSwitchTestMode();
            return true;
        }

        public override void SetUUTMultimeters()
        {
            // Panel i gets multimeter i. For example, with 3 panels and 2 meters, panel 2 gets the
            // first meter when a multiplex switch is enabled, and stays null otherwise. With no
            // meters at all, FirstOrDefault also leaves it null.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                (this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).WorkingMultimeter = null;
                if (this.EnabledPressureMultiplexSwitch)
                {
                    if (i < AllMultimeters.Count)
                        (this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).WorkingMultimeter = AllMultimeters[i];
                    else
                        (this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).WorkingMultimeter = AllMultimeters.FirstOrDefault();
                }
                else
                {
                    if (i < AllMultimeters.Count)
                    {
                        (this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).WorkingMultimeter = AllMultimeters[i];
                    }
                }
            }
        }

        /// <summary>
        /// Every panel is given the program's currently selected test item index.
        /// </summary>
        private void SetCurrentTestItem()
        {
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                (this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).SelectedTestItemIndex = this.SelectedTestItemIndex;
            }
        }

        /// <summary>
        /// This override does nothing and does not call the base method.
        /// </summary>
        protected override void BeforeSaveCalibrationData()
        {
        }

        /// <summary>
        /// A null profile is treated as having no effect. Otherwise existing data is affected if
        /// the base rules say so, if the tapping setting changed, or if the electric contact set
        /// point lists differ.
        /// </summary>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            if (profile == null)
                return false;

            ElectricContactPressureGaugeCalibrationProfile thisProfile = this.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;

            return base.IsProfileChangeHasInfluenceToData(profile)
                || profile.IsTapping != this.CalibrationProfile.IsTapping
                || !thisProfile.IsElectricSetPointsListEqual(profile as ElectricContactPressureGaugeCalibrationProfile);
        }

        /// <summary>
        /// 如果是反向校准，先录入UUTValue
        /// </summary>
        public override void ReverseCalDataInput()
        {
            // For a reverse calibration, each panel collects its not-tapped value and then its
            // tapped value before data entry.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ISO17025_ElectricContactTestPanelViewModel utp = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                utp.CollectNotTappedUUTValue();
                utp.CollectTappedUUTValue();
            }
        }

        protected override void RestoreWorkingPressureControllerRate()
        {
            // After the base restore, a controller that supports work modes is set back to
            // fast mode. Other controllers are left alone.
            base.RestoreWorkingPressureControllerRate();
            (this.WorkingPressureController.CommInstance as IParticularPressureController)?.SetWorkMode(Cal2.MetrologyBase.WorkMode.FAST);
        }

        /// <summary>
        /// The condition is checked against RealReferencePressure once per period until the timeout
        /// passes on the wall clock. For example, a 10 s timeout with a 500 ms period gives about
        /// 20 checks. The method returns true on the first match and false on timeout or when
        /// stopping.
        /// </summary>
        private bool WaitRealReferencePressureUntil(
            Predicate<Cal2.MetrologyBase.Pressure> condition,
            TimeSpan timeout, TimeSpan period)
        {
            var start = DateTime.Now;
            var end = start + timeout;
            while (DateTime.Now <= end)
            {
                // A pausing state is handled first, then stopping. A stop returns false without
                // checking the condition again.
                if (ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                {
                    this.SetPauseStatus();
                }
                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                    return false;
                if (condition(RealReferencePressure))
                    return true;
                System.Threading.Thread.Sleep(period);
            }
            return false;
        }
    }
}
