/*
 * Handles the pressure controller test program's live readings, its UUT panels, and its device
 * start, pause and stop steps. A polling loop runs until the program finishes or stops. Depending
 * on whether the control function is being calibrated, it either reads the DUT controller into
 * DUTRealControllerValue and the DUT panel, or reads each panel's gauge. Most ways of adding UUTs
 * refuse to go past one panel, and the first panel in UUTTestPanels always becomes DUTTestPanel.
 * Pause and stop vent the online, non-virtual controllers, and resuming puts them back in measure
 * mode.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Cal2.Core;
using Cal2.Wpf.Modules.PressureControllerTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Polls every 100 ms until ProgramStatus is Finished, Stopping or Stopped, and does
        /// nothing while CurrentSetPoint is null. The target unit for DUT readings comes from the
        /// calibration profile range. When an adjustment is starting or there is no profile, it
        /// comes from the first panel's gauge range instead. The same rule picks the range in
        /// InitializeUUTReadingDevice.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            PressureRange pressureRange = PressureRange.Empty;
            if (!IsStartAdjustment && CalibrationProfile != null)
                pressureRange = CalibrationProfile.Range;
            else
                pressureRange = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            // Another thread changes the status that ends this loop, so the loop is meant to run
            // on a worker thread of its own.
            while (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping
                   && ProgramStatus != TestProgramStatus.Stopped)
            {
                {
                    Thread.Sleep(100);
                    try
                    {
                        if (CurrentSetPoint != null)
                        {
                            // In control-function mode, every auto-communicating panel triggers a
                            // read of the shared DUTPressureController, not of the panel's own
                            // device. The result is written to the single DUT panel.
                            if (IsCalibrationControlFunction)
                            {
                                PressureControllerMeasureValue res = null;
                                foreach (PressureControllerTestPanelViewModel panel in UUTTestPanels)
                                {
                                    if (panel.CanAutoCommunication)
                                    {
                                        if (!SystemTestDevice.IsTestMode)
                                        {
                                            // Outside test mode, the live data comes straight from
                                            // the DUT controller.
                                            res = ((IPressureController)DUTPressureController.CommInstance).GetPressureControllerLiveData();
                                        }
                                        else if (CurrentSetPoint != null)
                                        {
                                            // In test mode, a reading is simulated as the set
                                            // point plus a random offset in [0, 0.1), rounded to 4
                                            // decimals. For example, a set point of 100 gives a
                                            // value between 100 and 100.1.
                                            var random = new Random(DateTime.Now.Millisecond);
                                            double pressureValue = Math.Round(CurrentSetPoint.SetPoint + random.NextDouble() * 0.1, 4);
                                            bool reachPointSteady = false;
                                            // testPointCount is post-incremented, so the first
                                            // steady reading is produced when the old count is
                                            // 200, which is the 201st simulated reading.
                                            if (testPointCount++ >= 200)
                                            {
                                                reachPointSteady = true;
                                            }
                                            if (reachPointSteady)
                                            {
                                                // Once the point is steady, every fourth count
                                                // narrows the offset to below 0.0001. After rounding
                                                // to 4 decimals, that usually gives the set point
                                                // itself.
                                                if (testPointCount % 4 == 0)
                                                {
                                                    pressureValue = Math.Round(CurrentSetPoint.SetPoint + random.NextDouble() * 0.0001, 4);
                                                }
                                            }
                                            // The simulated value is built with the set point as
                                            // target, steady flag reachPointSteady, and Control
                                            // mode, all in the set point's unit.
                                            res = new PressureControllerMeasureValue(new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit),
                                                new Pressure(pressureValue, CurrentSetPoint.Unit) { PressureStringValue = pressureValue.ToString() },
                                                            null, null, reachPointSteady, PressureControlMode.Control, false, false);
                                        }
                                        // A missing reading or one that fails
                                        // ValidateReceiveIOData clears DUTRealControllerValue, so
                                        // nothing downstream sees stale data. The DUT panel keeps
                                        // its last displayed value.
                                        if (res == null || !res.ValidateReceiveIOData())
                                        {
                                            DUTRealControllerValue = null;
                                        }
                                        else
                                        {
                                            // DUT返回数据转换为与UUT相同单位
                                            res.CurrentPressure = new Pressure(UnitConverter.TransferUnit(res.CurrentPressure.P, res.CurrentPressure.Unit,
                                                pressureRange.Unit), pressureRange.Unit.Name);
                                            // The converted result is published both as the raw
                                            // controller value and as the DUT panel's value,
                                            // rounded text, and range unit name.
                                            DUTRealControllerValue = res;
                                            DUTTestPanel.UUTValue = res.CurrentPressure.P;
                                            DUTTestPanel.UUTValueString = RoundDUTPressureControllerData(res.CurrentPressure.P);
                                            DUTTestPanel.UUTUnitString = pressureRange.Unit.Name;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In gauge mode, each panel reads its own device and converts the
                                // result into the current set point's unit.
                                foreach (PressureControllerTestPanelViewModel panel in UUTTestPanels)
                                {
                                    if (panel.CanAutoCommunication)
                                    {
                                        if (SystemTestDevice.IsTestMode)
                                        {
                                            // Simulated gauge readings are the set point plus a
                                            // random offset in [0, 0.01), rounded to 4 decimals.
                                            var random = new Random(DateTime.Now.Millisecond);
                                            double pressureValue = Math.Round(CurrentSetPoint.SetPoint + random.NextDouble() * 0.01, 4);
                                            panel.UUTValue = pressureValue;
                                            panel.UUTValueString = RoundDUTPressureControllerData(panel.UUTValue);
                                            panel.UUTUnitString = CurrentSetPoint.Unit;
                                        }
                                        else
                                        {
                                            // A panel whose communication instance does not
                                            // implement IPressureGauge is left unchanged for this
                                            // cycle.
                                            IPressureGauge pressureGauge = panel.DUTPressureController.CommInstance as IPressureGauge;
                                            if (pressureGauge != null)
                                            {
                                                Pressure res = pressureGauge.GetPressure();
                                                panel.UUTValue = UnitConverter.TransferUnit(res.P, res.Unit, PressureUnit.Parse(CurrentSetPoint.Unit));
                                                panel.UUTValueString = RoundDUTPressureControllerData(panel.UUTValue);
                                                panel.UUTUnitString = CurrentSetPoint.Unit;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // A thread abort or a UserException ends polling for good, not just for
                        // this cycle.
                        return;
                    }
                    catch (UserException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Other errors are logged only while the program is still running, and the
                        // loop carries on. Errors raised during shutdown are ignored.
                        if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped
                               && ProgramStatus != TestProgramStatus.Stopping)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 确认使用最后循环数据
        /// </summary>
        public override void ConfirmStabilityLatestCycleData()
        {
            foreach (PressureControllerTestPanelViewModel panel in UUTTestPanels)
            {
                // All panels are processed in order. If one panel's latest-cycle data cannot be
                // assigned, an error box is shown and the method returns with the stability panel
                // still open. Panels before it have already been recalculated by then.
                JJG1107_2015_TestData uutTestData = panel.UUTTestData as JJG1107_2015_TestData;
                if (!uutTestData.AssignmentStabilityLatestCycleData())
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_INPUTLASTCYCLEDATA");
                    return;
                }
                // The StringBuilder is a fresh one, and its contents are not used afterwards.
                uutTestData.CalculateStabilityData(new StringBuilder());
            }
            // The stability panel is closed only after every panel assigned its data successfully.
            IsOpenCycleStabilityDataPanel = false;
        }
        /// <summary>
        /// 跳过使用最后循环数据
        /// </summary>
        public override void SkipStabilityLatestCycleData()
        {
            // Closes the stability panel without assigning or recalculating any data.
            IsOpenCycleStabilityDataPanel = false;
        }
        protected override void OpenDataInputPanel()
        {
            // The local IsOpenDataInputPanel below hides the property of the same name. It stays
            // true only while every panel has a real, non-virtual communication device.
            base.OpenDataInputPanel();
            bool IsOpenDataInputPanel = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureControllerTestPanelViewModel uutTestPanel = UUTTestPanels[i] as PressureControllerTestPanelViewModel;
                if (uutTestPanel.DUTPressureController != null && uutTestPanel.DUTPressureController.CommInstance != null && !uutTestPanel.DUTPressureController.CommInstance.IsVirtualed)
                {
                    // A panel with a real device only has its reading confirmed; no value is typed
                    // in for it.
                    uutTestPanel.IsConfirmUUTValue = true;
                }
                else
                {
                    // A panel without a real device gets the current set point as a starting value
                    // for manual entry, and the manual input panel will be needed.
                    uutTestPanel.UUTValue = CurrentSetPoint.SetPoint;
                    IsOpenDataInputPanel = false;
                }
            }
            // The input panel opens when at least one panel lacks a real device. With no panels at
            // all, the local flag stays true, so the panel stays closed.
            this.IsOpenDataInputPanel = !IsOpenDataInputPanel;
        }
        public override void SetCurrentTestItemText()
        {
            // A null status clears the text. A non-null status with no control item leaves the
            // previous text as it was.
            if (ProgramStatus == null)
            {
                CurrentTestItemText = "";
                return;
            }
            else if (CurrentControlTestItem != null)
            {
                CurrentTestItemText = string.Format("[{0}]\r\n", CurrentControlTestItem.TestItemName);
            }
        }

        /// <summary>
        /// Marks the DUT as controlling pressure and shows only the enter-stable button.
        /// </summary>
        private void SetDUTControlPressure()
        {
            DUTPressureControllerControlState = true;
            ExitDUTStableStatusVisibility = Visibility.Collapsed;
            EnterDUTStableStatusVisibility = Visibility.Visible;
        }
        private void SetDUTPressureControllerStability()
        {
            DUTPressureControllerStableState = true;
            // Only the StableDurationTime item switches the buttons to the exit state. For other
            // items, the enter button stays visible and the exit button's visibility is left as it
            // was.
            if (CurrentControlTestItem.TestItemID == "StableDurationTime")
            {
                ExitDUTStableStatusVisibility = Visibility.Visible;
                EnterDUTStableStatusVisibility = Visibility.Collapsed;
            }
            else
            {
                EnterDUTStableStatusVisibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Leaves the stable state and returns to showing only the enter-stable button.
        /// </summary>
        private void ExitDUTPressureControllerStability()
        {
            DUTPressureControllerStableState = false;
            ExitDUTStableStatusVisibility = Visibility.Collapsed;
            EnterDUTStableStatusVisibility = Visibility.Visible;
        }


        /// <summary>
        /// Zips the process data folder named after the DUT test data ID into ProcessData.zip, in a
        /// folder the user picks, then opens that folder. Any failure, including from the zip or
        /// the dialog, is only logged.
        /// </summary>
        private void ExportProcessData()
        {
            try
            {
                string para = this.DUTTestPanel.UUTTestData.ID;
                string txtFile = Path.Combine(Cal2FileSystem.Instance.PRESSURECONTROLLER_CALPROCESSDATAS_DIR, para);
           
                // The folder must already exist. An empty ID or a missing folder shows a
                // data-not-found error instead of the dialog.
                if (!string.IsNullOrEmpty(para) && !string.IsNullOrEmpty(txtFile) && Directory.Exists(txtFile))
                {
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    dialog.ShowNewFolderButton = true;
                    if (dialog.ShowDialog() == DialogResult.Cancel)//选择为取消时
                        return;
                    var saveFolderPath = Path.Combine(dialog.SelectedPath, "ProcessData.zip");
                    ZipHelper.ZipFileDirectory(txtFile, saveFolderPath);
                    // Opens the chosen folder in the shell so the user can see the new zip file.
                    System.Diagnostics.Process.Start(dialog.SelectedPath);
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATADOESNOTEXIST"));
                }

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #region

        /// <summary>
        /// Returns false, and shows an info message on the UI thread, when there is no working
        /// reference, it has no communication instance, or that instance is virtual. Otherwise it
        /// returns true.
        /// </summary>
        private bool IsCommuncationReference()
        {
            if (WorkingReference == null
        || WorkingReference.CommInstance == null
        || WorkingReference.CommInstance.IsVirtualed)
            {
                DispatcherInvoke(()=>{  ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_NOSUPPORTREFERENCENOCOMMFUNC");});
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks the calling thread for the whole pause. Before the pause, it vents both the
        /// working controller and the DUT controller. After the pause, it returns them to measure
        /// mode. Each device is handled only if it exists, is not virtual and is online, and none
        /// are handled in test mode.
        /// </summary>
        protected override void SetPauseStatus()
        {
            try
            {
                if (!SystemTestDevice.IsTestMode)
                {
                    // When a stop is already under way, the pause is skipped entirely, so no vent
                    // is issued.
                    if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                    {
                        ((IPressureController)WorkingPressureController.CommInstance).Vent();
                    }
                    if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed && DUTPressureController.CommInstance.Online)
                    {
                        ((IPressureController)DUTPressureController.CommInstance).Vent();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed vent is logged, and the program still goes into the Paused state.
                Cal2Logger.Instance.Exception(ex);
            }

            if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
            {
                return;
            }

            // Setting Paused and then waiting means another thread must change ProgramStatus to
            // resume or stop. The status is checked every 300 ms.
            ProgramStatus = TestProgramStatus.Paused;
            while (ProgramStatus == TestProgramStatus.Paused)
            {
                Thread.Sleep(300);
            }

            if (!SystemTestDevice.IsTestMode)
            {
                // If the pause ended in a stop, the devices are left vented instead of being
                // returned to measure mode.
                if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }
                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                {
                    ((IPressureController)WorkingPressureController.CommInstance).SetMeasureMode();
                }
                if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed && DUTPressureController.CommInstance.Online)
                {
                    ((IPressureController)DUTPressureController.CommInstance).SetMeasureMode();
                }
            }
        }
        #endregion
        public override void ScanUUT()
        {
            // The flag is true when there is no DUT panel yet. When a DUT panel already exists,
            // the first scanned device is attached to it. Otherwise, every scanned device becomes
            // a new panel.
            bool singleReading = DUTTestPanel == null;
            ScanPressureControllerViewModel scanPressureControllerVM = new ScanPressureControllerViewModel(UsingSolutionDevices, TestConfiguration.Configuration, singleReading);
            bool? Ext = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_ScanPressureControllerView",
                scanPressureControllerVM, View, MyWindow);
            // Nothing happens unless the scan dialog returns true.
            if (Ext.HasValue && Ext.Value)
            {
                if (scanPressureControllerVM.AvailableList.Count > 0)
                {
                    ScanedDevice info = scanPressureControllerVM.AvailableList[0];
                    // 单台读取
                    if (!singleReading)
                    {
                        // Only the device and its communication settings are replaced on the
                        // existing panel, and the panel is told to re-evaluate
                        // CanAutoCommunication. No other panels are touched.
                        DUTTestPanel.DUTPressureController = info.DeviceInfo;
                        DUTTestPanel.DUTPressureController.CurrentCommunicationConfig = info.CommConfig;
                        DUTTestPanel.RaiseCanAutoCommunicationProperty();
                        return;
                    }
                    else
                    {
                        // With no DUT panel, the list is cleared so that the scanned devices
                        // replace whatever was there.
                        UUTTestPanels.Clear();
                    }
                }

                // 多台读取
                List<AccuracyType> configTypes = TestConfiguration.Configuration.GetAccuracyTypeList();
                // outofList collects the gauges that were rejected. cannotAddingType collects
                // their accuracy types once each, so the report lists every type a single time.
                List<PressureGaugeInfo> outofList = new List<PressureGaugeInfo>();
                List<AccuracyType> cannotAddingType = new List<AccuracyType>();
                foreach (ScanedDevice info in scanPressureControllerVM.AvailableList)
                {
                    PressureControllerTestPanelViewModel panel;
                    if (info.UUTInfo is PressureGaugeInfo)
                    {
                        PressureGaugeInfo pressureGaugeUUTInfo = info.UUTInfo as PressureGaugeInfo;
                        // A gauge is filtered only when it has a known accuracy type that the test
                        // configuration does not include. Gauges with no accuracy, gauges with an
                        // unknown type, and non-gauge devices are always added.
                        if (pressureGaugeUUTInfo.Accuracy != null && !pressureGaugeUUTInfo.Accuracy.Type.IsUnknown())
                        {
                            if (!configTypes.Contains(pressureGaugeUUTInfo.Accuracy.Type))
                            {
                                if (!cannotAddingType.Contains(pressureGaugeUUTInfo.Accuracy.Type))
                                    cannotAddingType.Add(pressureGaugeUUTInfo.Accuracy.Type);
                                outofList.Add(pressureGaugeUUTInfo);
                                continue;
                            }
                        }
                    }
                    panel = CreateUUTTestPanel(info.UUTInfo) as PressureControllerTestPanelViewModel;
                    panel.DUTPressureController = info.DeviceInfo;
                    panel.DUTPressureController.CurrentCommunicationConfig = info.CommConfig;
                    UUTTestPanels.Add(panel);
                }
                // Reports the rejected devices. It then marks the profile as coming from the UUT
                // and rebuilds it. This also happens when the accepted scan found no devices.
                ShowCannotAddingUUTList(configTypes, cannotAddingType, outofList);
                _IsProfileFromUUT = true;
                InitCalibrationProfile();
            }
        }
        public override void StartCalibration()
        {
            // Calibration starts only when there is at most one panel. With two or more, an info
            // message is shown instead.
            if (!ValidUUTTestPanelCount(1))
                return;
            //chart赋值
            chartInstance = ((GeneralTestProgramView)MyWindow).chartWinFormHost.Child as Cal2.Wpf.Modules.TestProgramBase.UcChart;
            // The chart control is taken from the WinForms host of the view before the base start
            // runs.
            base.StartCalibration();
        }
        /// <summary>
        /// For each auto-communicating panel, the DUT controller is vented, unless the program
        /// never started. Each vent is tried up to four times and stops at the first success. Then
        /// fast reading on the reference is turned off. Errors are logged, and the base stop always
        /// runs afterwards.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                foreach (UUTTestPanelViewModelBase uutPanel in UUTTestPanels)
                {
                    PressureControllerTestPanelViewModel panel = uutPanel as PressureControllerTestPanelViewModel;
                    if (panel.CanAutoCommunication)
                    {
                        IPressureController autoControllerInstance = panel.DUTPressureController.CommInstance as IPressureController;
                        if (ProgramStatus != TestProgramStatus.NoStartup)
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                if (autoControllerInstance.Vent())
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Panels that cannot read automatically get a localized prompt saying so.
                        panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }
                CloseFastReading();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            base.OnStoppingCalibration();
        }
        /// <summary>
        /// Turns fast reading off on the working reference under fastReadingLock, and only if it is
        /// on. The flag is cleared before the device call, so a failing call still leaves the mode
        /// marked off.
        /// </summary>
        private void CloseFastReading()
        {
            lock (fastReadingLock)
            {
                if (IsFastReadingMode)
                {
                    IsFastReadingMode = false;
                    IFastReadingPressure fastReadingPressure = WorkingReference.CommInstance as IFastReadingPressure;
                    //如果设置了快速读数,但是通讯实例并为实现该接口,则尝试使用级联的Comm进行设置
                    if (fastReadingPressure == null)
                    {
                        // When the reference's own communication object does not support fast
                        // reading, its host device is tried instead. If neither supports it, only
                        // the flag changes.
                        if (WorkingReference.CommInstance.HostDevice is IFastReadingPressure)
                        {
                            fastReadingPressure = WorkingReference.CommInstance.HostDevice as IFastReadingPressure;
                        }
                    }
                    if (fastReadingPressure != null)
                    {
                        fastReadingPressure.SetFastReadingMode(false, PressureUnit.kPa);
                    }
                }
            }
        }
        /// <summary>
        /// The four commands are created before the base initialization runs.
        /// </summary>
        public override void InitializeTestProgram()
        {
            SetDUTControlPressureCommand = new DelegateCommand(SetDUTControlPressure);
            SetDUTPressureControllerStabilityCommand = new DelegateCommand(SetDUTPressureControllerStability);
            ExitDUTPressureControllerStabilityCommand = new DelegateCommand(ExitDUTPressureControllerStability);
            ExportProcessDataCommand = new DelegateCommand(ExportProcessData);
            base.InitializeTestProgram();
        }

        /// <summary>
        /// Prepares every auto-communicating panel's DUT controller. It opens the connection,
        /// initializes the device with the range, UUT type, work mode and sensor type, vents, waits
        /// 2 s, then sets measure mode. Venting and measure mode are each tried up to four times.
        /// It returns true even when a device fails to open or every try fails. It returns false
        /// only when an exception is raised, which is also logged.
        /// </summary>
        protected override bool InitializeUUTReadingDevice()
        {
            try
            {
                foreach (UUTTestPanelViewModelBase uutPanel in UUTTestPanels)
                {
                    PressureControllerTestPanelViewModel panel = uutPanel as PressureControllerTestPanelViewModel;
                    // Any earlier no-auto-reading prompt is cleared first, so that only panels
                    // that still cannot communicate show it.
                    panel.NoSupportMultimeterPrompt = "";
                    if (panel.CanAutoCommunication)
                    {
                        // A device that fails to open is skipped without any message.
                        if (panel.DUTPressureController.CommInstance.Open())
                        {
                            PressureControllerInfo uut_ = uutPanel.UUTInfo as PressureControllerInfo;
                            //加入初始化信息-量程
                            DeviceInitializationArgument arg = new DeviceInitializationArgument()
                            {
                                UUTPressureRange = !IsStartAdjustment && CalibrationProfile != null ? CalibrationProfile.Range : uut_.Range,
                                UUTType = TestConfiguration.UUTType,
                                InterfaceTypes = new System.Collections.Generic.List<System.Type>() { typeof(IPressureController) },
                                WorkMode = GlobalParam.Instance.WorkMode,
                                PressureType = uut_.SensorType
                            };
                            IPressureController dutPressureController = panel.DUTPressureController.CommInstance as IPressureController;
                            dutPressureController.InitializeDevice(arg);
                            for (int i = 0; i < 4; i++)
                            {
                                if (dutPressureController.Vent())
                                {
                                    break;
                                }
                            }
                            // The 2-second wait sits between the vent tries and the switch to
                            // measure mode.
                            Thread.Sleep(2000);
                            for (int i = 0; i < 4; i++)
                            {
                                if (dutPressureController.SetMeasureMode())
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        public override void GetWorkingSolutionDevice(CalibrationPointInfo pointInfo)
        {
            base.GetWorkingSolutionDevice(pointInfo);
            // The reference panel is shown only when the base class selected a working reference
            // for this point.
            IsShowReferencePanel = WorkingReference != null;
        }
        
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Every panel in this program is a PressureControllerTestPanelViewModel linked back to
            // this view model. The casts elsewhere in this class rely on that.
            PressureControllerTestPanelViewModel panel = new PressureControllerTestPanelViewModel(uutInfo, TestConfiguration,this);
            return panel;
        }
        /// <summary>
        /// Shows the add-UUT dialog for the current configuration, and adds its list when the
        /// dialog is confirmed. This path calls the base list handling directly, so the one-panel
        /// check in the override below is not applied here.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(this.TestConfiguration);
                bool? res = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (res.HasValue && res.Value)
                {
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Works the same way, but the dialog is pre-filled with the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(uutList);
                bool? res = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (res.HasValue && res.Value)
                {
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Fills in DUT details that a user plugin sent, using its UUT and unique-number lists, and
        /// adds the confirmed list through the base handling.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(Cal2.UserPlugin.UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? res = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (res.HasValue && res.Value)
                {
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        protected override void UUTTestPanels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

            // Export is hidden on every change to the panel list.
            this.IsShowExportProccessData = false;
            base.UUTTestPanels_CollectionChanged(sender, e);
            // The first panel always becomes the DUT panel.
            if (this.UUTTestPanels != null && this.UUTTestPanels.Count > 0)
                this.DUTTestPanel = this.UUTTestPanels[0] as PressureControllerTestPanelViewModel;
            else
            {
                //清除图表数据
                if (chartInstance != null)
                    chartInstance.Clear();
                // When the list becomes empty, the chart, the DUT references, the profile and the
                // test item status are all reset, so that a new UUT starts from a clean state.
                chartInstance = null;
                DUTTestPanel = null;
                DUTPressureController = null;
                TestConfiguration.Profile = CalibrationProfile = null;
                InitializeTestItemStatus();
            }
            this.IsShowDUTTestPanel = this.UUTTestPanels != null && this.UUTTestPanels.Count > 0;
            if (this.DUTTestPanel != null)
            {
                PressureControllerInfo uutInfo = this.DUTTestPanel.UUTInfo as PressureControllerInfo;
                // The number of decimals shown for DUT readings comes from the DUT's resolution.
                DUTPressureControllerDigitDecimals = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            }
        }

        /// <summary>
        /// Opens the UUT editor in add-only mode, with the UUT type fixed. It returns true when the
        /// user confirms, even if no panel ends up being added. A missing resolution only brings up
        /// a warning.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            RefreshUUTHandler handler = this.AddUUTPanel;
            EditUUTViewModel vm = new EditUUTViewModel(uut, handler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType=false
            };
            bool? res = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, View, MyWindow);
            if (res.HasValue && res.Value)
            {
                if (!vm.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // In batch mode, each UUT goes through AddUUTPanel. With an empty list, only the
                // first one is added; each later one shows the not-supported message.
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT uutInfo in vm.BatchUUTList)
                        {
                            AddUUTPanel(uutInfo);
                        }
                    }
                }

                return true;
            }
            return false;
        }
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // The panel is added only when no panel exists yet.
            if (!ValidUUTTestPanelCount(0))
                return;
            PressureControllerTestPanelViewModel testPanel =
                new PressureControllerTestPanelViewModel(uut, TestConfiguration,this);
            this.UUTTestPanels.Add(testPanel);
        }
        protected override void ProcessAddingUUTList(ObservableCollection<UUTBaseInfo> uutInfoList)
        {
            // Adding is refused, with a message, when any panel already exists. It is also refused
            // when the combined count would be more than one. For example, an empty list plus two
            // new UUTs gives 2, which is more than 1, so none are added.
            if (!ValidUUTTestPanelCount(0)) 
                return;
            if (UUTTestPanels != null && UUTTestPanels.Count + uutInfoList.Count > 1)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_NOSUPPORTMULTITEST");
                });
            }
            else
                base.ProcessAddingUUTList(uutInfoList);
        }

        /// <summary>
        /// Returns true when the list is null or has at most allowDUTCount panels. Otherwise it
        /// shows the multi-test-not-supported message on the UI thread. For example, allowDUTCount
        /// 0 with one existing panel returns false.
        /// </summary>
        private bool ValidUUTTestPanelCount(int allowDUTCount)
        {
            if (UUTTestPanels != null && UUTTestPanels.Count > allowDUTCount)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_NOSUPPORTMULTITEST");
                });
                return false;
            }
            return true;
        }
    }
}
