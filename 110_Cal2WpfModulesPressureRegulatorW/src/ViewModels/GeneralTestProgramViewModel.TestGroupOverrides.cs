/*
 * Supplies the pressure-regulator-with-flowmeter overrides of the test-group workflow: it checks
 * that the selected UUTs agree, prepares and shows the calibration profile dialog, builds exercise
 * points, stops calibration or adjustment, and chooses the working pressure reference.
 * OpenCalibrationProfile first runs ValidUUTInfo. It then syncs the profile's ranges and rated
 * pressures from the first panel's UUT info and shows the dialog. If the user confirms, the new
 * profile is committed and test data is reinitialized; otherwise a clone taken beforehand is put
 * back. OpenCalibrationProfile and InitCalibrationProfile apply the same rule, based on the
 * working controller, to set the special-calibrator and module-switch flags.
 * GetWorkingPressureReferences fills the high and low reference fields, and OnStoppingCalibration
 * closes those same fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    /// <summary>
    /// This class is test view model class for test program module.
    /// </summary>
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Overrides of TestGroupViewModelBase

        /// <summary>
        /// Open calibration profile window, and calibration profile would take effect to calibration for next point or whenever it is changed.
        /// </summary>
        /// <returns>Status of open calibration profile window.</returns>
        public override bool OpenCalibrationProfile()
        {
            // ValidUUTInfo shows its own warning, so a false result here just leaves the profile
            // untouched and opens no dialog. A true result guarantees at least one panel and that
            // every panel's UUTInfo is a PressureRegulatorWithFlowmeterInfo, which the casts below
            // rely on.
            if (!ValidUUTInfo())
                return false;
            // TestConfiguration is pointed at the current profile before it is adjusted. The
            // dialog view model is built from TestConfiguration, so it sees these adjustments
            // unless a saved profile replaces it further down.
            TestConfiguration.Profile = CalibrationProfile;
            PressureRegulatorWithFlowmeterCalibrationProfile backupCalibrationProfile = null;
            if (CalibrationProfile != null)
            {
                // The clone is taken before any range sync. It serves as the baseline for the
                // range comparisons below, for IsProfileChangeHasInfluenceToData, and as the value
                // restored on cancel. With no current profile the backup stays null, so cancelling
                // sets both profile references to null.
                backupCalibrationProfile = CalibrationProfile.Clone() as PressureRegulatorWithFlowmeterCalibrationProfile;


                //no test panel
                if (UUTTestPanels == null || UUTTestPanels.Count <= 0)
                {
                    // With no panels, the range is reset to empty rather than left from a previous
                    // UUT.
                    CalibrationProfile.Range = PressureRange.Empty;
                    (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).Range = PressureRange.Empty;
                }
                else
                {
                    // Only the first panel is read. ValidUUTInfo has already required every panel
                    // to share Range and Range2, so panel 0 stands for all of them.
                    CalibrationProfile.Range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
                    // Set points are regenerated only when the range actually changed. Reopening
                    // the dialog with the same UUT range keeps the points the user edited earlier,
                    // while switching from one range to another re-divides them.
                    if (backupCalibrationProfile.Range != CalibrationProfile.Range)
                    {
                        CalibrationProfile.Points = CalibrationProfile.AutoDivideSetPoints(TestConfiguration.Configuration);
                    }

                    (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).Range2 = ((UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo).Range2);
                    // The same rule applies to the low-pressure gauge: Points2 is rebuilt only
                    // when Range2 differs from the backup.
                    if (backupCalibrationProfile.Range2 != (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).Range2)
                    {
                        (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).Points2 = (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).AutoDivideLowPressureGaugeSetPoints(TestConfiguration.Configuration);
                    }
                    (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).IsIgnoreLowPressureGauge = (UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo).IgnoreLowPressureGauge();
                    (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).RatedInletPressure = (UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo).GetRatedInletPressure();
                    (CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).RatedOutletPressure = (UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo).GetRatedOutletPressure();
                }
            }

            // The UUT list is rebuilt on every call, in panel order, so the dialog and later steps
            // see exactly the panels currently loaded.
            TestConfiguration.UUTObjects.Clear();
            foreach (UUTTestPanelViewModelBase uutTestPanelViewModel in UUTTestPanels)
            {
                TestConfiguration.UUTObjects.Add(uutTestPanelViewModel.UUTInfo);
            }
            ;
            //检查器具中是否保存有校准曲线数据，有的话恢复到测试配置中去
            if (UUTTestPanels != null && UUTTestPanels.Count > 0 && UUTTestPanels[0].UUTInfo.UUT != null && UUTTestPanels[0].UUTInfo.UUT.CalProfileData != null)
            {
                // When the first UUT carries stored profile data, it replaces
                // TestConfiguration.Profile for the dialog. Environment info, the calibration date
                // (set to now) and the verifier (set to the logged-in user) are refreshed so the
                // restored profile is stamped for this session. CalibrationProfile and the backup
                // are not changed by this.
                var savedProfile = Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), UUTTestPanels[0].UUTInfo.UUT.CalProfileData) as CalibrationProfileBase;
                GlobalDAO.GetEnvironmentInfo(savedProfile);
                savedProfile.CalibrationDate = DateTime.Now;
                savedProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                TestConfiguration.Profile = savedProfile;
            }

            // When the global setting is on, the save option is preselected: as-left if every
            // panel already holds valid as-found data, otherwise as-found. For example, with two
            // panels where only one has valid as-found data, the loop breaks with hadAsFounded
            // false and IsAsFoundSaveOption is set.
            if (GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                bool hadAsFounded = true;
                foreach (UUTTestPanelViewModelBase uutTestPanelViewModel in this.UUTTestPanels)
                {
                    if (!(uutTestPanelViewModel.CalRecord != null && uutTestPanelViewModel.CalRecord.AsFoundData != null && uutTestPanelViewModel.CalRecord.AsFoundData.IsValidData()))
                    {
                        hadAsFounded = false;
                        break;
                    }
                }
                if (TestConfiguration.Profile != null)
                {
                    if (hadAsFounded)
                    {
                        TestConfiguration.Profile.IsAsLeftSaveOption = true;
                    }
                    else
                    {
                        TestConfiguration.Profile.IsAsFoundSaveOption = true;
                    }
                }
            }

            // The window view model wraps TestConfiguration. At this point that holds either the
            // synced CalibrationProfile or the restored saved profile.
            PressureProfileWindowViewModel profileWindowViewModel =
                new PressureProfileWindowViewModel(TestConfiguration);
            profileWindowViewModel.ProfileData.IsCalibrationMode = this.IsCalibrationMode;
            // Rule: the constant special calibrator is allowed only with a non-virtual working
            // controller that drives a solenoid valve, and automatic module switching additionally
            // needs ISwitchPressureModule. Any other case clears both flags.
            if (profileWindowViewModel.ProfileData.Profile is PressureRegulatorWithFlowmeterCalibrationProfile)
            {
                if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed && this.WorkingPressureController.CommInstance is IDriveSolenoidValve)
                {
                    (profileWindowViewModel.ProfileData.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanUseConstSpecialCalibrator = true;
                    (profileWindowViewModel.ProfileData.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanAutoSwitchPressureModule = this.WorkingPressureController.CommInstance is ISwitchPressureModule;

                }
                else
                {
                    (profileWindowViewModel.ProfileData.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanUseConstSpecialCalibrator = false;
                    (profileWindowViewModel.ProfileData.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanAutoSwitchPressureModule = false;
                }
            }

            // The modal result is true only when the user confirmed; false or null falls to the
            // restore branch.
            bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UIPressureProfileView",
                                                                 profileWindowViewModel, View, MyWindow);


            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The saved profile passes through UpdateUUTCalProfileData before it becomes
                // current. The same instance is then assigned to both TestConfiguration.Profile
                // and CalibrationProfile.
                PressureCalibrationProfile newProfile = profileWindowViewModel.SavedProfile as PressureCalibrationProfile;
                UpdateUUTCalProfileData(newProfile);
                TestConfiguration.Profile = newProfile;
                this.CalibrationProfile = newProfile;
                //根据曲线参数类型，判断现有的测试数据List中的测试数据记录，是否需要清除之
                //如果需要，则清除测试数据后重新初始化UUT的测试数据记录列表
                //如果不需要，则仅重新初始化UUT的测试数据记录列表
                if (IsProfileChangeHasInfluenceToData(backupCalibrationProfile))
                {
                    foreach (UUTTestPanelViewModelBase uutTestPanelViewModel in this.UUTTestPanels)
                    {
                        if (uutTestPanelViewModel.CalRecord != null)
                        {
                            // Both result sets are dropped together. Panels without a record skip
                            // this clearing but are still reinitialized.
                            uutTestPanelViewModel.CalRecord.AsFoundData = null;
                            uutTestPanelViewModel.CalRecord.AsLeftData = null;
                        }
                        uutTestPanelViewModel.InitializeTestData();
                    }
                }
                else
                {
                    foreach (var uutTestPanelViewModel in this.UUTTestPanels)
                    {
                        uutTestPanelViewModel.InitializeTestData();

                    }
                }

                // These settings are copied only after the profile has been committed, so they
                // reflect the confirmed dialog and not the backup.
                DefaultDescEqualAsc = CalibrationProfile.IsDefaultDescEqualAsc;
                BusinessType = profileWindowViewModel.ProfileData.BusinessType;
                TestConfiguration.WorkMedium = profileWindowViewModel.ProfileData.WorkMedium;
                // If RunCalibraion is set, calibration starts and the method returns true. If the
                // dialog was confirmed without it, the method returns false like a cancel, but the
                // new profile stays committed.
                if (profileWindowViewModel.RunCalibraion)
                {
                    StartCalibrate();
                }
                else
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Cancel puts back the clone. This discards the range sync, the regenerated points
                // and any stored profile restored above.
                TestConfiguration.Profile = backupCalibrationProfile;
                this.CalibrationProfile = backupCalibrationProfile;
                return false;
            }
        }


        /// <summary>
        /// The base result is returned unchanged. The capability flags are adjusted only when the
        /// base succeeded, panels exist, and the profile is of the regulator-with-flowmeter type,
        /// using the same rule as OpenCalibrationProfile.
        /// </summary>
        public override bool InitCalibrationProfile()
        {
            bool result = base.InitCalibrationProfile();
            if (result && UUTTestPanels != null && UUTTestPanels.Count > 0 && this.TestConfiguration.Profile != null)
            {
                if (this.TestConfiguration.Profile is PressureRegulatorWithFlowmeterCalibrationProfile)
                {
                    if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed && this.WorkingPressureController.CommInstance is IDriveSolenoidValve)
                    {
                        (this.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanUseConstSpecialCalibrator = true;
                        (this.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanAutoSwitchPressureModule = this.WorkingPressureController.CommInstance is ISwitchPressureModule;
                    }
                    else
                    {
                        (this.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanUseConstSpecialCalibrator = false;
                        (this.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).CanAutoSwitchPressureModule = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: panels exist, no mixed
        /// low-gauge ignoring, each UUT has the right type and usable resolutions, the sensor type
        /// matches, and Range and Range2 match. Every failure except a wrong UUT type shows a
        /// warning before returning false.
        /// </summary>
        public override bool ValidUUTInfo()
        {
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                           LanguageHelper.Instance.GetString(
                                               "LANG_MODULE_TESTPROGRAME_SELECTUUTBEFORECALIBRATION"));
                return false;
            }

            //如果有多个待测压力计，判定是否有压力计忽略低压值，
            if (UUTTestPanels.Count > 1 &&
                this.UUTTestPanels.Any(t => (t.UUTInfo as PressureRegulatorWithFlowmeterInfo).IgnoreLowPressureGauge()) &&
                this.UUTTestPanels.Any(t => !(t.UUTInfo as PressureRegulatorWithFlowmeterInfo).IgnoreLowPressureGauge()))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                           LanguageHelper.Instance.GetString(
                                               "LANG_MODULE_TESTCENTER_IGNORELOWPRESSUREGAUGETIP"));
                return false;
            }
            var uutRangeList = new List<PressureRange>();
            List<PressureRange> uutRangeList2 = new List<PressureRange>();
            var sensorTypeList = new List<PressureSensorType>();

            foreach (var uutTestPanelViewModel in UUTTestPanels)
            {
                var pressureRegulatorWithFlowmeterInfo = uutTestPanelViewModel.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                if (pressureRegulatorWithFlowmeterInfo == null)
                {
                    // A UUT of another type fails the check silently, with no message.
                    return false;
                }

                // Resolution must be a non-zero number, and so must Resolution2 unless the
                // low-pressure gauge is ignored; a null ignore flag counts as false. Example:
                // Resolution 0.01, Resolution2 NaN and IsIgnoreLowPressureGauge true passes; the
                // same values with the flag null fail.
                if (((double.IsNaN(pressureRegulatorWithFlowmeterInfo.Resolution) || pressureRegulatorWithFlowmeterInfo.Resolution == 0))||(((double.IsNaN(pressureRegulatorWithFlowmeterInfo.Resolution2) || pressureRegulatorWithFlowmeterInfo.Resolution2== 0)) && (!pressureRegulatorWithFlowmeterInfo.IsIgnoreLowPressureGauge.GetValueOrDefault())))
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                        string.Format(
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULLCONNOTSTART"),
                            pressureRegulatorWithFlowmeterInfo.UUTName));
                    return false;
                }
                uutRangeList.Add(pressureRegulatorWithFlowmeterInfo.Range);
                uutRangeList2.Add(pressureRegulatorWithFlowmeterInfo.Range2);
                sensorTypeList.Add(pressureRegulatorWithFlowmeterInfo.SensorType);
            }

            // This counts the entries that differ from the first, so any non-zero count means
            // mixed types. For example, [A, A, B] gives 1 and is rejected.
            int repeatCount = sensorTypeList.Count(sensorType => sensorType != sensorTypeList[0]);
            if (repeatCount > 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR"));
                return false;
            }

            // Both ranges must match panel 0, and Range2 is compared even for UUTs that ignore the
            // low-pressure gauge. This equality is what lets OpenCalibrationProfile read the
            // ranges from the first panel only.
            repeatCount = uutRangeList.Count(range => range != uutRangeList[0]);
            int repeatCount2 = uutRangeList2.Count(range => range != uutRangeList2[0]);
            if (repeatCount > 0 || repeatCount2 > 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                           LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 生成预压点。
        /// </summary>
        public override void GenerateVerificationPoints()
        {
            // The list is built inside DispatcherInvoke and is replaced with a new collection
            // rather than cleared in place.
            DispatcherInvoke(
                delegate
                {
                    PressureRegulatorWithFlowmeterCalibrationProfile profileData = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                    ExercisePoints = new ObservableCollection<CalibrationPointInfo>();

                    // The order follows the range type. Positive gives the rated inlet pressure,
                    // then Range.Down. Negative gives Range.Down, then the rated inlet pressure.
                    // Any other type gives Range.Down, the rated inlet pressure, then zero. The
                    // rated inlet value is wrapped in the range's unit, so it is read as being in
                    // that unit.
                    if (CalibrationProfile.Range.RangeType == PressureRangeType.Positive)
                    {
                        ExercisePoints.Add(new CalibrationPointInfo(new Pressure(profileData.RatedInletPressure , CalibrationProfile.Range.Unit.Name)));
                        ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down));
                    }
                    else if (CalibrationProfile.Range.RangeType == PressureRangeType.Negative)
                    {
                        ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down));
                        ExercisePoints.Add(new CalibrationPointInfo(new Pressure(profileData.RatedInletPressure, CalibrationProfile.Range.Unit.Name)));
                    }
                    else
                    {
                        ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down));
                        ExercisePoints.Add(new CalibrationPointInfo(new Pressure(profileData.RatedInletPressure, CalibrationProfile.Range.Unit.Name)));
                        ExercisePoints.Add(new CalibrationPointInfo(new Pressure(0, CalibrationProfile.Range.Unit.Name)));
                    }
                });
        }

        /// <summary>
        /// 校准中止
        /// </summary>
        public override void OnStoppingCalibration()
        {

            // Every cleanup step sits inside the try and any exception is only logged.
            // base.OnStoppingCalibration runs in finally, so a device error here cannot keep the
            // base stop from running.
            try
            {
                //恢复压力模块模式
                PressureRegulatorWithFlowmeterCalibrationProfile profileData = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                // The module mode is restored only when the profile asked for automatic switching,
                // the system is not in test mode, the controller is non-virtual and online, and it
                // implements ISwitchPressureModule.
                if (profileData != null && profileData.IsAutoSwitchPressureModule)
                {
                    if (!SystemTestDevice.IsTestMode)
                    {
                        if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed && this.WorkingPressureController.CommInstance.Online)
                        {
                            if (this.WorkingPressureController.CommInstance is ISwitchPressureModule)
                                (this.WorkingPressureController.CommInstance as ISwitchPressureModule).RestorePressureModuleMode();
                        }
                    }
                }

                //上层未设置此属性，导致再次进入校准的时候，状态不对了
                IsShowStepPromptInfo = false;

                // These are the same high and low fields that GetWorkingPressureReferences reads
                // and resets. Null or virtual devices are skipped; a real device is closed if it
                // is online, and its script contract is unloaded if it is an ICustomDevice.
                ConfigurableDevice[] devs = { highPressureReference, lowPressureReference };
                foreach (var configurableDevice in devs)
                {
                    if (configurableDevice != null && configurableDevice.CommInstance != null && !configurableDevice.CommInstance.IsVirtualed)
                    {
                        if (configurableDevice.CommInstance.Online) configurableDevice.CommInstance.Close();
                        if (configurableDevice.CommInstance is ICustomDevice) (configurableDevice.CommInstance as ICustomDevice).UnloadScriptContract();
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                base.OnStoppingCalibration();
            }



        }



        /// <summary>
        /// *【自动和手动】*  
        ///停止校准，重置所有资源，清理后台数据等。
        /// </summary>
        /// <param name="normalFinished">标记声明是否正常关闭。</param>
        protected override void StopCalibration(bool normalFinished)
        {         
            //stop read live thread
            if (readLiveFlowThread != null && readLiveFlowThread.ThreadState != ThreadState.Stopped)
            {
                // The live flow reader is aborted before the base stop runs, so it stops polling
                // the flow device while the base releases resources.
                readLiveFlowThread.Abort();
            }
            //restore display
            CurrentUUTString = "---";


            // base.StopCalibration runs on a background thread, so this override returns at once.
            // Because the thread is a background thread, it does not keep the process alive on
            // exit.
            var methord = new Action(() => base.StopCalibration(normalFinished));
            var runner = new Thread(new ThreadStart(methord));
            runner.IsBackground = true;
            runner.Start();

       

        }

        protected override void StopAdjustment()
        {
            // Same pattern as StopCalibration: the base adjustment stop runs on a background
            // thread and this call returns immediately.
            var methord = new Action(() => base.StopAdjustment());
            var runner = new Thread(new ThreadStart(methord));
            runner.IsBackground = true;
            runner.Start();
        }

        public override void GetWorkingSolutionDevice(CalibrationPointInfo pointInfo)
        {
            // The base selection runs first, then the flow reference is chosen for the same point.
            base.GetWorkingSolutionDevice(pointInfo);
            //flow by profile

            WorkingFlowReference = GetWorkingFlowReferences(pointInfo);

        }

        /// <summary>
        /// Gets the calibration devices NOTE: when connot get a special device from DB
        /// // we could creat an new one as the sepcial device to functioning next step job;
        /// </summary>
        /// <returns></returns>       
        public override ConfigurableDevice GetWorkingPressureReferences(CalibrationPointInfo calPoint)
        {
            // Only the first solution config whose interface is IPressureGauge is used; if none
            // exists the result is null. Its device count selects the case: 0 returns null, 1
            // derives high and low devices from inner and external devices, 2 uses the pair
            // directly, and more clears the references.
            foreach (InterfaceDeviceConfigViewModel model in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (model.InterfaceInfo.InterfaceID.Equals(typeof(IPressureGauge).Name))
                {
                    // An empty list returns null without touching the stored references.
                    if (model.InterfaceSolutionDevices == null || model.InterfaceSolutionDevices.Count == 0) return null;
                    if(model.InterfaceSolutionDevices.Count==1)
                    {
                        var deviceRef = model.InterfaceSolutionDevices[0];
                        ConfigurableDevice highDevice = null;
                        ConfigurableDevice lowDevice = null;
                        if (!TestConfiguration.IsUsingSpecifiedReference)
                        {
                            // Inner modules are queried only when InnerDevices has not been filled
                            // yet and the device can report them. Once filled, the list is reused
                            // on later calls.
                            if(deviceRef.InnerDevices==null&& deviceRef.CommInstance is IGetInnerPressureModuleInfo)
                            {
                                var innerModueleInfo = deviceRef.CommInstance as IGetInnerPressureModuleInfo;
                                if(innerModueleInfo!=null)
                                {
                                  var innerRange=  innerModueleInfo.GetInnerPressureModuleInfo();
                                    if(innerRange!=null&& innerRange.Count>0)
                                    {
                                        if(deviceRef.InnerDevices==null)
                                        {
                                            deviceRef.InnerDevices = new List<LabDevice>();
                                        }

                                        foreach(var item in innerRange)
                                        {
                                            // Because of the break below, only the first module
                                            // with a serial number is registered, and any later
                                            // modules in the list are skipped.
                                            if(item!=null&& !string.IsNullOrEmpty(item.SerialNumber))
                                            {
                                                // The module is looked up by its serial number as
                                                // device number. If it is not found, a lab device is
                                                // created from the module info, given indicators for
                                                // its ranges, and saved. It is added to InnerDevices
                                                // only if the save succeeds.
                                                var labDevice=   LabDeviceDAO.GetLabDeviceByDeviceNo(item.SerialNumber);
                                                if(labDevice!=null)
                                                {
                                                    deviceRef.InnerDevices.Add(labDevice);
                                                }
                                                else
                                                {
                                                   var labDev= deviceRef.CreateExtenalPressureModuleInstance(item);
                                                   var pressureRanges= new List<PressureRange>();
                                                   // A single-range module contributes its one range; a
                                                   // multi-range module contributes every non-auto
                                                   // range. For example, ranges {auto, R1, R2} give
                                                   // [R1, R2].
                                                   if(!item.IsMutilRange)
                                                   {
                                                       pressureRanges.Add(item.Range);
                                                   }
                                                   else
                                                   {
                                                        foreach (var range in item.Ranges)
                                                        {
                                                            if (range != null && !range.IsAuto)
                                                            {
                                                                pressureRanges.Add(range.Range);
                                                            }
                                                        }
                                                   }
                                                   LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDev,pressureRanges);
                                                   labDev.TechnicalSpecification = labDev.TechnicalIndicatorManager.BuildXml();
                                                   labDev.DeviceNo = item.SerialNumber;
                                                   if(LabDeviceDAO.Save(labDev))
                                                   {
                                                       deviceRef.InnerDevices.Add(labDev);
                                                   }
                                                }      
                                                break;                                
                                            }
                                        }

                                    }
                                }
                            }

                            // The high device is the first non-virtual device from the inner list
                            // that acts as an IPressureGauge. The low device is found the same way
                            // from the external list. Either one may stay null.
                            if (deviceRef.InnerDevices != null)
                            {
                                var configDevices = LabDeviceDAO.GetConfigurableDevices(
                                    new ObservableCollection<LabDevice>(deviceRef.InnerDevices));
                                if (configDevices != null)
                                {
                                    foreach (ConfigurableDevice device in configDevices)
                                    {
                                        if (device.CommInstance != null && !device.CommInstance.IsVirtualed && device.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                        {
                                            highDevice = device;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (deviceRef.ExternalDevices != null)
                            {
                                var configDevices = LabDeviceDAO.GetConfigurableDevices(
                                    new ObservableCollection<LabDevice>(deviceRef.ExternalDevices));
                                if (configDevices != null)
                                {
                                    foreach (ConfigurableDevice device in configDevices)
                                    {
                                        if (device.CommInstance != null && !device.CommInstance.IsVirtualed && device.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                        {
                                            lowDevice = device;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        //设置referece 信息；
                        InitializeWorkingPressureReferencesDic(highDevice, lowDevice);  
                    }
                 else if (model.InterfaceSolutionDevices.Count == 2)
                    {
                        // The pair is re-registered, with [0] as high and [1] as low, only when
                        // the current pair is not already in the list, so repeated calls keep an
                        // existing assignment.
                        if (!model.InterfaceSolutionDevices.Contains(highPressureReference) ||
                       !model.InterfaceSolutionDevices.Contains(lowPressureReference))
                            InitializeWorkingPressureReferencesDic(model.InterfaceSolutionDevices[0], model.InterfaceSolutionDevices[1]);
                        // The high stage uses the high-pressure reference. Any other calibration
                        // type uses the low-pressure reference.
                        if (highPressureReference != null && lowPressureReference != null)
                            return CurrentCal == CalibrationType.High
                                       ? highPressureReference
                                       : lowPressureReference;
                        
                    }
                    else
                    {
                        // With more than two devices, both references and their ranges are cleared
                        // and the first device is returned.
                        highPressureReference = null;
                        highPressureReferenceRange = null;
                        lowPressureReference = null;
                        lowPressureReferenceRange = null;
                    }
                    // This is reached for a single device, for two devices when either reference
                    // is null, and for more than two.
                    return model.InterfaceSolutionDevices[0];

                }
            }
            return null;
        }
        #endregion
    }
}
