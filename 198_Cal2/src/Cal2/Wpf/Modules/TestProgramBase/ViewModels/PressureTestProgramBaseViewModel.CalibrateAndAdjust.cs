/*
 * Prepares the pressure calibration profile from the DUT panels, then runs calibration or
 * adjustment runs and shuts them down. A starter method resets state and starts two background
 * reader threads, for reference and UUT live data. It then starts a procedure thread and polls
 * every 100 ms until that thread ends or ProgramStatus becomes Stopping, and finally calls the
 * matching stop routine. The stop routines share ProgramStatus, the thread fields and the
 * _IsHandStop flag with the starters. When the instrument recognizer is enabled, a stop request
 * only sets _IsHandStop, and the polling loop carries it out. SetGlobalParam copies controller
 * settings from a per-UUT-type INI file into GlobalParam.
 */
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.Interfaces.Pressure;
using System.Threading.Tasks;
using System.Threading;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 压力标定程序模块的根控制模型
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Returns true when there are no panels, since then nothing is checked. It returns false
        /// when any panel lacks a usable point list or the panels' set points differ. In that first
        /// case the active profile is also cleared. Otherwise it installs the active profile,
        /// records the DUT info and business type, and applies custom business configuration.
        /// </summary>
        public virtual bool InitCalibrationProfile()
        {
            if (UUTTestPanels != null && UUTTestPanels.Count != 0)
            {
                // Walks the panels from last to first, so panel 0 is handled last. With panels A
                // and B, B is set up first and then A, so CalibrationProfile ends as a clone of
                // A's profile (when A passes validation).
                for (int i = UUTTestPanels.Count - 1; i >= 0; i--)
                {
                    InitDUTCalibrationProfile(UUTTestPanels[i]);
                }

                //当两个DUT的标定点不一致时，不允许开始标定
                bool validate = UUTTestPanels.All(t => ValidateDUTProfilePoints(t));

                // Validation passes only if every panel has a DUT profile whose Points list is
                // null or non-empty.
                if (validate)
                {
                    // Also requires all panels to have equal point counts and equal set points,
                    // index by index.
                    if (ValidDUTProfile())
                    {
                        // Only the first panel's UUTInfo is kept in UUTObjects, however many
                        // panels there are.
                        TestConfiguration.UUTObjects.Clear();
                        TestConfiguration.UUTObjects.Add(UUTTestPanels[0].UUTInfo);
                        // In traditional mode, or without station support, a new profile is built.
                        // Otherwise the DUT profile object itself becomes the active profile, with
                        // no clone made.
                        if (TestConfiguration.UsingTraditionalModel || !this.IsSupportStation)
                        {
                            PressureCalibrationProfile profile = InitializePressureCalibrationProfile();
                            this.TestConfiguration.Profile = profile;
                            this.CalibrationProfile = profile;
                        }
                        else
                        {
                            // Validation required every panel to have a DUT profile, so this
                            // filter keeps all panels and FirstOrDefault yields panel 0.
                            var dutpanels = UUTTestPanels.Where(t => t.UUTInfo.DUTProfile != null);
                            var dutpanel = dutpanels.FirstOrDefault();
                            var dutprofile = dutpanel.UUTInfo.DUTProfile;
                            GlobalDAO.GetEnvironmentInfo(dutprofile);
                            if (TestConfiguration.UsingTraditionalModel || !this.IsSupportStation)
                            {
                                dutprofile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                            // The 'as' cast gives null if the DUT profile is not a
                            // PressureCalibrationProfile, and that null then becomes
                            // TestConfiguration.Profile.
                            this.CalibrationProfile = dutprofile as PressureCalibrationProfile;
                            this.TestConfiguration.Profile = this.CalibrationProfile;
                        }

                        // The view model is built from the configuration here only so its
                        // ProfileData can supply BusinessType.
                        PressureProfileWindowViewModel profileViewModel = new PressureProfileWindowViewModel(TestConfiguration);

                        // Reads the descending-equals-ascending default from whichever profile the
                        // branch above installed.
                        this.DefaultDescEqualAsc = (this.TestConfiguration.Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc;

                        if (profileViewModel.ProfileData != null)
                            BusinessType = profileViewModel.ProfileData.BusinessType;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // On a failed point check, both the view model's profile and the
                    // configuration's profile are cleared before returning false.
                    CalibrationProfile = null;
                    this.TestConfiguration.Profile = CalibrationProfile;

                    return false;
                }

                // Runs only on the success path, after the profile and business type are in place.
                ChangeCalibrationProfileByCutomBusinessConfig();
            }

            return true;
        }

        public virtual bool InitDUTCalibrationProfile(UUTTestPanelViewModelBase dutPanel)
        {

            // A null panel is the only input that returns false. A panel that fails the point
            // check is skipped, but the method still returns true.
            if (dutPanel == null)
                return false;

            if (ValidateDUTProfilePoints(dutPanel))
            {
                // Empty test program points are rebuilt before the profile is cloned, so the clone
                // carries the synced points.
                ValidateAndInitDUTProfileTestProgramPoints(dutPanel);

                // The clone becomes the active profile for both the view model and the
                // configuration before the panel's data, other test items and graph are
                // initialized.
                CalibrationProfile = dutPanel.UUTInfo.DUTProfile.Clone() as PressureCalibrationProfile;
                TestConfiguration.Profile = CalibrationProfile;
                dutPanel.InitializeTestData();
                dutPanel.InitializeOtherItemTestData();
                dutPanel.InitialGraph();

            }

            return true;
        }

        /// <summary>
        /// 判断是否进行了DUT的标定点是否合理
        /// </summary>
        /// <param name="dutPanel"></param>
        /// <returns></returns>
        protected virtual bool ValidateDUTProfilePoints(UUTTestPanelViewModelBase dutPanel)
        {
            // Examples: DUTProfile null gives false; Points null gives true; Points empty gives
            // false; Points with one or more entries gives true.
            return dutPanel.UUTInfo.DUTProfile != null && !(dutPanel.UUTInfo.DUTProfile.Points != null && dutPanel.UUTInfo.DUTProfile.Points.Count == 0);
        }

        /// <summary>
        /// Validate dutprofile testprogram points and init them if test program points invalidated.
        /// </summary>
        /// <param name="dutPanel"></param>
        protected virtual void ValidateAndInitDUTProfileTestProgramPoints(UUTTestPanelViewModelBase dutPanel)
        {
            // The null-conditional makes a null TestProgramPoints compare as not equal to 0. So
            // only an existing, empty list triggers SyncPoints.
            if (dutPanel.UUTInfo.DUTProfile.TestProgramPoints?.Count == 0)
            {
                dutPanel.UUTInfo.DUTProfile.SyncPoints();
            }
        }


        /// <summary>
        /// A single panel is accepted without comparison. Otherwise every panel is compared against
        /// panel 0, first by point count and then by SetPoint at each index.
        /// </summary>
        public virtual bool ValidDUTProfile()
        {
            var result = false;

            if (UUTTestPanels.Count == 1)
                result = true;
            else
            {
                var dutprofile = UUTTestPanels[0].UUTInfo.DUTProfile;
                var pointcount = dutprofile.Points.Count;
                // A count mismatch skips the per-index loop and leaves the result false.
                var isnotpointequal = UUTTestPanels.Any(t => !(t.UUTInfo.DUTProfile.Points.Count == pointcount));

                if (!isnotpointequal)
                {
                    for (int i = 0; i < pointcount; i++)
                    {
                        // SetPoint values are compared with ==, so they must match exactly.
                        // Example: panel 0 has [0, 50, 100] and another panel has [0, 60, 100];
                        // the loop stops at index 1 and the result is false.
                        isnotpointequal = UUTTestPanels.Any(t => !(t.UUTInfo.DUTProfile.Points[i].SetPoint == dutprofile.Points[i].SetPoint));
                        if (isnotpointequal)
                        {
                            break;
                        }
                    }

                    if (!isnotpointequal)
                        result = true;
                }
            }

            return result;
        }


        private void SetGlobalParam()
        {
            // The path is the calibration config folder, then the UUT type's DefaultName, then
            // "CalibrationConfig.ini". Every key below is read from the PressureControllerSetting
            // section.
            string calibrationConfigfilePath = Cal2FileSystem.Instance.CalibrationConfigPath + this.TestConfiguration.UUTType.DefaultName + "CalibrationConfig.ini";
            string delayTime = Cal2.Util.INIFile.ReadINIValue(calibrationConfigfilePath, "PressureControllerSetting", "DelayAfterStablity");
            string exerciseDelayTime = Cal2.Util.INIFile.ReadINIValue(calibrationConfigfilePath, "PressureControllerSetting", "ExerciseDelayAfterStablity");
            string isAddManualControlPressureDiff = Cal2.Util.INIFile.ReadINIValue(calibrationConfigfilePath, "PressureControllerSetting", "IsAddManualControlPressureDiff");
            string isAutoBackToPressureControlValuePanel = Cal2.Util.INIFile.ReadINIValue(calibrationConfigfilePath, "PressureControllerSetting", "IsAutoBackToPressureControlValuePanel");
            string workModeSelectedIndex = Cal2.Util.INIFile.ReadINIValue(calibrationConfigfilePath, "PressureControllerSetting", "WorkModeSelectedIndex");
            string stepValue = Cal2.Util.INIFile.ReadINIValue(calibrationConfigfilePath, "PressureControllerSetting", "StepControllerStepValue");

            int delaytime;
            // Only DelayAfterStablity falls back to a default when its value does not parse. A
            // transmitter gets 10; sensors, controllers, digital gauges, barometers and scanners
            // get 5; every other type gets 0.
            if (int.TryParse(delayTime, out delaytime))
            {
                GlobalParam.Instance.DelayAfterStablity = delaytime;
            }
            else
            {
                if (this.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                {
                    GlobalParam.Instance.DelayAfterStablity = 10;
                }
                else if (this.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR || this.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER || this.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE || this.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER || this.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER)//上海仪电数显E压力表
                {
                    GlobalParam.Instance.DelayAfterStablity = 5;
                }
                else
                {
                    GlobalParam.Instance.DelayAfterStablity = 0;
                }
            }
            int exerciseDelayTimeValue;
            // For this and the keys below, a missing or unparsable value leaves the current
            // GlobalParam setting unchanged.
            if (int.TryParse(exerciseDelayTime, out exerciseDelayTimeValue))
            {
                GlobalParam.Instance.ExerciseDelayAfterStablity = exerciseDelayTimeValue;
            }

            if (isAddManualControlPressureDiff != string.Empty)
            {
                // The match is exact and case-sensitive against bool.TrueString ("True"). So
                // "true" in lower case, or any other non-empty text, sets the flag to false.
                GlobalParam.Instance.IsAddManualControlPressureDiff = (isAddManualControlPressureDiff == bool.TrueString ? true : false);
            }

            if (isAutoBackToPressureControlValuePanel != string.Empty)
            {
                GlobalParam.Instance.IsAutoBackToPressureControlValuePanel = (isAutoBackToPressureControlValuePanel == bool.TrueString ? true : false);
            }

            int workModeValue;
            if (int.TryParse(workModeSelectedIndex, out workModeValue))
            {
                GlobalParam.Instance.WorkMode = workModeValue;
            }

            double stepValueValue;
            // A step value of 0 is treated like a missing value and does not overwrite the current
            // step value.
            if (double.TryParse(stepValue, out stepValueValue) && stepValueValue != 0)
            {
                GlobalParam.Instance.StepControllerStepValue = stepValueValue;
            }
        }

       
        /// <summary>
        /// 开始调节
        /// </summary>
        protected virtual void StartAdjustment()
        {
            // Nothing is shown or started unless the UUT info passes validation.
            if (!ValidUUTInfo()) return;

            // Adjustment needs the first panel to carry PressureGaugeInfo. The error box is raised
            // through DispatcherInvoke.
            if (UUTTestPanels[0].UUTInfo == null || !(UUTTestPanels[0].UUTInfo is PressureGaugeInfo))
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL");
                });
                return;
            }

            PressureRange range = GetAdjustmentRange();
            this.LowerPointPressure = range.Down.ToString();
           
            double middlePressure;
            // For a back-pressure range the midpoint is fixed at 0. Otherwise it is the mean of
            // the two ends' P values; for example, 0 and 100 give 50. The unit text is taken from
            // the lower end.
            if (range.RangeType == PressureRangeType.BackPressure) middlePressure = 0;
            else middlePressure = (range.Down.P + range.Up.P) / 2;
            MiddlePointPressure = middlePressure.ToString() + range.Down.SUnit;
           
            this.UpperPointPressure = range.Up.ToString();
           
            this.DUTUnitString = range.Down.SUnit;

            // Adjustment runs on a background thread, so the caller returns at once. The thread
            // does not keep the process alive, and it gets the UI language through
            // SetNonUIThreadCulture.
            adjustmentMainThread = new Thread(Adjustment);
            adjustmentMainThread.IsBackground = true;
            adjustmentMainThread.Name = "adjustmentMainThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentMainThread);
            adjustmentMainThread.Start();

            this.IsStartAdjustment = true;
        }

        public virtual void Calibrate()
        {
           
            try
            {
                // Resets the panel flags, any manual pressure offset and the junction-board
                // venting flag before a new run.
                IsShowTestFlow = false;
                PressureControllerRunState = true;
                this.IsShowManualControlPressurePanel = false;
                ManualControlPressureDiff = 0;
                this.IsUnknownRealControllerValueTargetPressurePressureStringValue = false;
                // UUT live data is shown only when a multiplex switch is enabled or its panel is
                // visible, and there is more than one panel.
                IsShowUUTLiveData = (EnabledPressureMultiplexSwitch || IsShowPressureMultiplexSwitchPanel) && UUTTestPanels.Count > 1;
                _IsVentingPressureJunctionBoard = false;
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                InitializeCalibration();

                ReferenceAccuracy sourceAccuracy = null;
                // The reference accuracy comes from the in-use reference whose DeviceID equals
                // MeasurementReferenceDeviceID. If none matches, null is passed to every panel.
                var dev = UsingReferences.FirstOrDefault(t => t.LabDeviceInfo != null && t.LabDeviceInfo.DeviceID.Equals(MeasurementReferenceDeviceID));
                if (dev != null && dev.LabDeviceInfo != null)
                {
                    sourceAccuracy = dev.LabDeviceInfo.PressureGauge_AccuracyObject;
                }
                foreach (var panel in this.UUTTestPanels)
                {
                    panel.SetReferenceAccuracyOfTestData(sourceAccuracy);
                }

                //校验标定设备，可能包含如：软件加密狗、标气连接等信息检查
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                // A failed device check stops the run as an abnormal stop, before any worker
                // thread is created.
                if (!ValidateAndInitializeTestSolution())
                {
                    this.StopCalibration(false);
                    return;
                }

                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));

                // Both reader threads start before BeforeCalibrationProcess, so live data already
                // flows during the preparation steps. A false result leaves the method, but the
                // finally block still reports Stopped.
                this.readLiveDataThread = new Thread(ReadReferenceLiveData); 
                readLiveDataThread.IsBackground = true;
                readLiveDataThread.Name = "ReferenceReadLiveDataThread"; 
                LanguageHelper.Instance.SetNonUIThreadCulture(readLiveDataThread);
                readLiveDataThread.Start();

                this.uutLiveDataThread = new Thread(ReadUUTLiveData); 
                uutLiveDataThread.IsBackground = true;
                uutLiveDataThread.Name = "UUTReadLiveDataThread"; 
                LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                uutLiveDataThread.Start();

                if (!BeforeCalibrationProcess())
                    return;
                // Exercise cycles run one after another on this thread, ExerciseCount times,
                // before the calibration procedure starts. A count of 0 runs none.
                if (CalibrationProfile.EnableExercise)
                {
                    for (int i = 0; i < CalibrationProfile.ExerciseCount; i++)
                    {
                        ExerciseCalibration();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    // A hand stop during exercising is performed here. The flag is cleared in
                    // finally, so it resets even when the stop throws.
                    if (_IsHandStop)
                    {
                        try
                        {
                            StopCalibration(false);
                        }
                        finally
                        {
                            _IsHandStop = false;
                        }
                        return;
                    }
                }

                // The procedure runs on its own thread while this thread only watches it and then
                // decides how to stop.
                this.calibrationProcedureThread = new Thread(CalibrationProcess);
                calibrationProcedureThread.IsBackground = true;
                calibrationProcedureThread.Name = "CalibrationProcedureThread"; 
                LanguageHelper.Instance.SetNonUIThreadCulture(calibrationProcedureThread);
                calibrationProcedureThread.Start();

                // The start time is recorded only after the procedure thread has started, and the
                // finish time is cleared so the elapsed time restarts.
                FinishTestDate = null;
                this.TestElapsedTime = "";
                StartTestDate = DateTime.Now;
             
                RaiseSetFocusRequest();
                Thread.Sleep(100); 

                // With the recognizer enabled, parameterless StopCalibration only sets
                // _IsHandStop, and this loop performs the stop. An exception inside the loop is
                // logged, the flag is cleared and polling goes on.
                if (this.EnabledInstrumentReconginer)
                {
                    while (calibrationProcedureThread.IsAlive &&
                        calibrationProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        try
                        {
                            if (_IsHandStop)
                            {
                                StopCalibration(false);
                                _IsHandStop = false;
                                return;
                            }
                            Thread.Sleep(100);
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            _IsHandStop = false;
                        }
                        finally
                        {
                        }
                    }
                }
                else
                {
                    while (calibrationProcedureThread.IsAlive &&
                       calibrationProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        Thread.Sleep(100);
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                    }
                }


                // Finished leads to a normal stop. Stopping or Stopped means a stop is already
                // under way or done, so nothing is called. Any other status leads to an abnormal
                // stop.
                if (ProgramStatus == TestProgramStatus.Finished)
                {
                    StopCalibration(true);
                }
                else if (ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                {
                    StopCalibration(false);
                }
            }
            catch (MachineException)
            {
                StopCalibration(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                StopCalibration(false);
            }
            finally
            {
                // Runs on every exit, including the early returns, and reports
                // AIRTestStatus.Stopped with a null sender.
                if (NotifyAIRTestStatusChanged != null)
                    NotifyAIRTestStatusChanged(null, new AIRTaskEventArgs(AIRTestStatus.Stopped));
            }
        }

        /// <summary>
        /// Follows the same steps as Calibrate but without reference accuracy, exercise cycles,
        /// test timing or the AIR status notification.
        /// </summary>
        public virtual void Adjustment()
        {
            try
            {
                IsShowTestFlow = false;
                PressureControllerRunState = true;

                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                //传统标定执行程序的初始化过程
                InitializeCalibration();

                //校验标定设备，可能包含如：软件加密狗、标气连接等信息检查
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                if (!ValidateAndInitializeTestSolution())
                {
                    this.StopAdjustment(false);
                    return;
                }

                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));

                this.readLiveDataThread = new Thread(ReadReferenceLiveData);
                readLiveDataThread.IsBackground = true;
                readLiveDataThread.Name = "ReferenceReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(readLiveDataThread);
                readLiveDataThread.Start();

                this.uutLiveDataThread = new Thread(ReadUUTLiveData);
                uutLiveDataThread.IsBackground = true;
                uutLiveDataThread.Name = "UUTReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                uutLiveDataThread.Start();

                if (!BeforeCalibrationProcess())
                    return;

                this.adjustmentProcedureThread = new Thread(AdjustmentProcess);
                adjustmentProcedureThread.IsBackground = true;
                adjustmentProcedureThread.Name = "AdjustmentProcedureThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentProcedureThread);
                adjustmentProcedureThread.Start();

                RaiseSetFocusRequest();

                Thread.Sleep(100);

                // As in Calibrate, a recognizer-triggered run takes stop requests through
                // _IsHandStop, which this loop checks every 100 ms.
                if (this.EnabledInstrumentReconginer)
                {
                    //当前标定过程通过sensor触发
                    while (adjustmentProcedureThread.IsAlive &&
                            adjustmentProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        try
                        {
                            if (_IsHandStop)
                            {
                                StopAdjustment(false);
                                _IsHandStop = false;
                                return;
                            }
                            Thread.Sleep(100);
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            _IsHandStop = false;
                            Cal2Logger.Instance.Exception(ex);
                        }
                        finally
                        {
                        }
                    }
                }
                else
                    while (adjustmentProcedureThread.IsAlive &&
                        adjustmentProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        Thread.Sleep(100);
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                    }

                if (ProgramStatus == TestProgramStatus.Finished)
                {
                    StopAdjustment(true);
                }
                else if (ProgramStatus != TestProgramStatus.Stopping)
                {
                    StopAdjustment(false);
                }
            }
            catch (MachineException)
            {
                StopAdjustment(false);
            }
            catch (Exception ex)
            {

                Cal2Logger.Instance.Exception(ex);

                StopAdjustment(false);
            }
        }

        /// <summary>
        /// 停止标定程序
        /// </summary>
        protected virtual void StopCalibration()
        {
            // With the recognizer enabled, this only raises the flag, and the polling loop in
            // Calibrate calls StopCalibration(false). Otherwise it stops at once.
            if (this.EnabledInstrumentReconginer)
            {
                _IsHandStop = true;
            }
            else
                StopCalibration(false);

        }
        /// <summary>
        /// 停止调节控制
        /// </summary>
        protected virtual void StopAdjustment()
        {
            // Mirrors StopCalibration(): the flag is handled by the polling loop in Adjustment.
            if (this.EnabledInstrumentReconginer)
            {
                _IsHandStop = true;
            }
            else
                StopAdjustment(false);
        }

        /// <summary>
        /// 停止标定程序
        /// </summary>
        protected virtual void StopCalibration(bool normalFinished)
        {
            // Setting Stopping first makes the polling loops in Calibrate and Adjustment return
            // instead of calling a stop themselves.
            if (!normalFinished)
            {
                ProgramStatus = TestProgramStatus.Stopping;
            }

            try
            {
                // The stop action is waited on for at most 180 seconds. The WaitOne result is
                // ignored, so the method goes on either way.
                var task=this.StartCommunicateAction(OnStoppingCalibration);
                TimeSpan timeout=TimeSpan.FromSeconds(180);
                task.AsyncWaitHandle.WaitOne(timeout);
                int waitIndex = 0;

                // Since && binds tighter than ||, each clause reads "this thread exists and is not
                // Stopped". The loop sleeps until all three have stopped or 11 sleeps have passed.
                while (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped||
                        uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped ||
                        calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
                {
                    DispatcherSleeper.Sleep(0.1);
                    if (++waitIndex > 10) break;
                }

                // waitIndex exceeds 10 only when the loop broke on its limit. Only then are the
                // threads that are still running aborted.
                if (waitIndex > 10)
                {
                    if (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped)
                    {
                        readLiveDataThread.Abort();
                    }

                    if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
                    {
                        uutLiveDataThread.Abort();
                    }

                    if (calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        calibrationProcedureThread.Abort();
                    }

                }

                // Only an abnormal stop aborts the main calibration thread. A normal finish leaves
                // it to return by itself.
                if (!normalFinished)
                {
                    calibrationMainThread.Abort();
                }

                if (normalFinished)
                {
                    RaiseSetFocusRequest();
                    Thread.Sleep(100);
                }
            }
            catch (ThreadAbortException)
            {
                //关闭控制器、标气的逻辑都是异步，所以这里会引发此异常
            }
            catch (UserException)
            {
            }
            catch (MachineException)
            {
            }
            catch (Exception ex)
            {
                //由于切换线程，UI可能已经无法访问了
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message + ex.StackTrace);
                });
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // A normal finish keeps its status, while an abnormal stop ends as Stopped. The UI
                // flags and finish date below are reset in both cases.
                if (!normalFinished)
                    ProgramStatus = TestProgramStatus.Stopped;
                 
                IsStartCalibration = false;

                IsShowManualControlPressurePanel = false;
                IsShowAdjustmentControllerPanel = false;
                 
                IsOpenCycleStabilityDataPanel = false;
                FinishTestDate = DateTime.Now;
                IsShowTestFlow = true;

                //完成标定后播放音乐提示
                if (normalFinished)
                {
                    //最终显示结果
                    DispatcherInvoke(() =>
                    {                       
                        //播放提示
                        if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                        {
                            try
                            {
                                AudioHelper.PlayMusic();
                            }
                            catch
                            {
                            }
                        }

                        // For a Gen2 recognizer, every auto reader is set to AG3 connectors on a
                        // separate task, so this dispatcher call does not wait for it.
                        if (IsGen2Recognizer)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                AutoReaderVmList.ForEach(t => t.SetGaugeConnectorsType(GaugeConnectorsType.AG3));
                            });
                        }
                        
                        BuildAndSaveCalibrationRecord(this.UUTTestPanels, false, normalFinished);
                        //标定工作站
                        if (!this.TestConfiguration.UsingTraditionalModel && IsSupportStation && TestProgramStations != null && TestProgramStations.Count > 0)
                        {
                            // Only enabled stations with test data are counted, and results other
                            // than Pass and UnPass go in neither list. Any UnPass station takes
                            // precedence: the pass music plays only when no station failed, and
                            // each sound needs its GlobalParam switch.
                            var passrecordStation = new List<string>();
                            var unpassrecordStation = new List<string>();
                            foreach (var stationVM in TestProgramStations)
                            {
                                if (stationVM.Enabled)
                                {
                                    if (stationVM.UUTPanel != null && stationVM.UUTPanel.UUTTestData != null)
                                    {
                                        if (stationVM.UUTPanel.UUTTestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                                        {
                                            passrecordStation.Add(stationVM.Name);
                                        }
                                        else if (stationVM.UUTPanel.UUTTestData.TestResult == CalibrationRecordTestItemStatus.UnPass)
                                        {
                                            unpassrecordStation.Add(stationVM.Name);
                                        }
                                    }
                                }
                            }

                            if (unpassrecordStation.Count > 0)
                            {
                                if (GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound)
                                {
                                    PlayUnPassSound(unpassrecordStation);
                                }
                            }
                            else if (passrecordStation.Count > 0)
                            {
                                if (GlobalParam.Instance.EnableStationCalFinishPassPromptSound)
                                {
                                    try
                                    {
                                        AudioHelper.PlayMusic();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                        }
                    });
                }

                // When the business type can be set, the station save mode goes back to "as
                // found".
                if (CanSetBizType)
                {
                    IsStationSaveAsFound = true;
                    IsStationSaveAsLeft = false;
                }

                this.lastCalibratingTime = DateTime.Now;

                // Live data is stopped only after status, records and flags are settled, whatever
                // way the run ended.
                StopGetLiveData();

                RaiseSetFocusRequest();
            }

        }

        protected virtual void PlayUnPassSound(List<string> unPassRecordStation)
        {
            //播放前奏音乐
            if (System.IO.File.Exists(Cal2FileSystem.Instance.StationTestUnPassPromptPrelude))
            {
                // The prelude plays only if its file exists. The 2-second sleep happens in either
                // case and runs on the thread that called this method.
                AudioHelper.PlayMusic(Cal2FileSystem.Instance.StationTestUnPassPromptPrelude);
            }
            System.Threading.Thread.Sleep(2000);
            // Station names are joined with commas and inserted into the localized message that is
            // then spoken.
            string message = string.Join(",", unPassRecordStation);
            ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_EXISIT_UNPASS"), message), true, 80, 1);
        }

        public void CloseTapper()
        {
            try
            {
                // The tapper is stopped only when the in-use devices include both a tapper and an
                // instrument recognizer. If there are several tappers, the last one found is used,
                // and any exception is logged and swallowed.
                if (UsingSolutionDevices != null && UsingSolutionDevices.Count > 0)
                {
                    bool isHaveAirDevice = false;
                    bool isHaveTapper = false;
                    ITapper tapper = null;
                    foreach (ConfigurableDevice device in UsingSolutionDevices)
                    {
                        if (device.CommInstance is ITapper)
                        {
                            isHaveTapper = true;
                            tapper = device.CommInstance as ITapper;
                        }
                        if (device.CommInstance is IInstrumentRecognizer)
                        {
                            isHaveAirDevice = true;
                        }
                    }

                    if (isHaveAirDevice && isHaveTapper && tapper != null) tapper.StopTap();
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
         }

        /// <summary>
        /// 停止调节控制
        /// </summary>
        protected virtual void StopAdjustment(bool normalFinished)
        {
            // Follows StopCalibration(bool), but waits CloseSolutionDevicesWaitTimeout and watches
            // the adjustment procedure thread. It saves no record, plays no sound and does not
            // stop live data.
            if (!normalFinished)
            {
                ProgramStatus = TestProgramStatus.Stopping;
            }

            try
            {
              var  task=this.StartCommunicateAction(OnStoppingCalibration);
              task.AsyncWaitHandle.WaitOne(this.CloseSolutionDevicesWaitTimeout);
                int waitIndex = 0;

                // The same 11-sleep wait as in StopCalibration, after which the threads still
                // running are aborted.
                while (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped ||
                        uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped ||
                        adjustmentProcedureThread != null && adjustmentProcedureThread.ThreadState != ThreadState.Stopped)
                {
                    DispatcherSleeper.Sleep(0.1);
                    if (++waitIndex > 10) break;
                }


                if (waitIndex > 10)
                {
                    if (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped)
                    {
                        readLiveDataThread.Abort();
                    }

                    if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
                    {
                        uutLiveDataThread.Abort();
                    }

                    if (adjustmentProcedureThread != null && adjustmentProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        adjustmentProcedureThread.Abort();
                    }

                }
                // Only an abnormal stop aborts the thread started by StartAdjustment.
                if (!normalFinished)
                {
                    adjustmentMainThread.Abort();
                }

                if (normalFinished)
                    RaiseSetFocusRequest();
            }
            catch (ThreadAbortException)
            {
                //关闭控制器、标气的逻辑都是异步，所以这里会引发此异常
            }
            catch (UserException)
            {
            }
            catch (MachineException)
            {
            }
            catch (Exception ex)
            {
                // Unlike StopCalibration, the error box is shown directly rather than through
                // DispatcherInvoke.
                ACalMessageBox.ShowError(ex.Message + ex.StackTrace);
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // As in StopCalibration, only an abnormal stop ends as Stopped. The adjustment
                // flag and the test flow panel are reset in every case.
                if (!normalFinished)
                    ProgramStatus = TestProgramStatus.Stopped;

                IsStartAdjustment = false;
                IsShowTestFlow = true;
            }
        }
    }
}
