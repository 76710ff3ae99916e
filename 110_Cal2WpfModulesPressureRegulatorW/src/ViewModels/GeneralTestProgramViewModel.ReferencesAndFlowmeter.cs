/*
 * Supplies the reference, flowmeter and validation logic for a pressure regulator with flowmeter
 * test program. It sorts two pressure references into high and low by their upper range limits,
 * and both validation overrides then check those two ranges against the unit's Range and Range2.
 * Range problems are appended to _ValidateDeviceMessageFragments rather than returned as failures.
 * Background loops poll the flow reference and compare the live reference pressure with the
 * current set point until the program status or an exception ends them. Dialogs and panel changes
 * go through DispatcherInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base;
using System.Windows;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.VolFlow;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    /// <summary>
    /// 10007102 LLJQT 流量计精密压力调节器 通用测试程序
    /// </summary>
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// 初始化工作需要使用的参考器
        /// </summary>
        private void InitializeWorkingPressureReferencesDic(ConfigurableDevice reference1, ConfigurableDevice reference2)
        {
            // All four fields are cleared first, so a null argument or an unreadable range leaves
            // both references null instead of keeping the pairing from an earlier call.
            highPressureReference = null;
            highPressureReferenceRange = null;
            lowPressureReference = null;
            lowPressureReferenceRange = null;
            // Both references are required; if either is missing the method returns with the
            // fields cleared and no connection is touched.
            if (reference1 == null || reference2 == null) return;

            //取得参考器的量程，并且找到上下限参考器
            PressureRange pressureRange1 = ConfigurableDeviceHelper.GetPressureReferenceRange(reference1);
            PressureRange pressureRange2 = ConfigurableDeviceHelper.GetPressureReferenceRange(reference2);

            // Pairing happens only when both ranges and both upper limits are non-empty; otherwise
            // the fields stay null and the loop below finds nothing to close.
            if (!pressureRange1.IsEmpty() && pressureRange1.Up != null && !pressureRange1.Up.IsEmpty()
                && !pressureRange2.IsEmpty() && pressureRange2.Up != null && !pressureRange2.Up.IsEmpty())
            {
                // The device with the larger upper limit becomes the high reference; for example
                // with limits of 2000 kPa and 100 kPa, reference1 is high and reference2 is low,
                // and a tie also makes reference1 high.
                if (pressureRange1.Up >= pressureRange2.Up)
                {
                    highPressureReference = reference1;
                    highPressureReferenceRange = pressureRange1;

                    lowPressureReference = reference2;
                    lowPressureReferenceRange = pressureRange2;
                }
                else
                {
                    highPressureReference = reference2;
                    highPressureReferenceRange = pressureRange2;

                    lowPressureReference = reference1;
                    lowPressureReferenceRange = pressureRange1;
                }
            }

            // Each paired real (non-virtual) device is closed if online and has its script
            // contract unloaded when it is a custom device, so both paired references are
            // disconnected when this method returns.
            ConfigurableDevice[] configurableDevices = new ConfigurableDevice[] { highPressureReference, lowPressureReference };
            foreach (ConfigurableDevice configurableDevice in configurableDevices)
            {
                if (configurableDevice != null && configurableDevice.CommInstance != null && !configurableDevice.CommInstance.IsVirtualed)
                {
                    if (configurableDevice.CommInstance.Online)
                        configurableDevice.CommInstance.Close();

                    //卸载脚本
                    if (configurableDevice.CommInstance is ICustomDevice)
                        (configurableDevice.CommInstance as ICustomDevice).UnloadScriptContract();
                }
            }
        }

        #region 重载函数成员

        /// <summary>
        /// With both references paired, the base check is skipped and the result is true even on a
        /// range mismatch; the mismatch only adds a message fragment for the caller to show.
        /// </summary>
        protected override bool ValidWorkingReferencer()
        {
            // 流量计建标使用参考器则判断上下限参考器量程是否包含需建标流量计量程
            if (highPressureReference != null && lowPressureReference != null)
            {
                if (UUTTestPanels[0] != null)
                {
                    // Only the first panel's unit information is checked against the references.
                    var pinfo = (UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo);
                    // A mismatch is either the high reference range, converted to the unit of
                    // Range, not covering Range, or the low reference range, converted to the unit
                    // of Range2, not covering Range2; an empty or null reference range is never
                    // counted as a mismatch.
                    if ((highPressureReferenceRange != null && !highPressureReferenceRange.IsEmpty() && !highPressureReferenceRange.ConvertTo(pinfo.Range.Unit).IsOverrideRange(pinfo.Range))
                     || (lowPressureReferenceRange != null && !lowPressureReferenceRange.IsEmpty() && !lowPressureReferenceRange.ConvertTo(pinfo.Range2.Unit).IsOverrideRange(pinfo.Range2)))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUTREF")); //量程超出
                        sb.AppendLine(string.Format("{0}: {1}, {2}: {3},", LanguageHelper.Instance.GetString("LANG_UUT_RANGE_HIGH")
                            , pinfo.Range, LanguageHelper.Instance.GetString("LANG_UUT_RANGE_LOW"), pinfo.Range2));
                        sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCERANGE"), string.Format("{0}, {1}", highPressureReferenceRange, lowPressureReferenceRange)));
                        // The fragment holds three lines: the resource heading, the unit's high
                        // and low ranges, and the two reference ranges inserted into the format
                        // string.
                        _ValidateDeviceMessageFragments.Add(sb);
                    }
                }
                return true;
            }
            else
            {
                return base.ValidWorkingReferencer();
            }
        }

        /// <summary>
        /// Always returns an empty dictionary, so no external pressure module is ever reported out
        /// of range for any device or set point range.
        /// </summary>
        protected override Dictionary<string, PressureRange> GetOutRangeExternalPressureModule(ConfigurableDevice configurableDevice, PressureRange dutSetpointRange)
        {
            return new Dictionary<string, PressureRange>();
        }

        /// <summary>
        /// The base initialization runs first, and a failure there returns at once without touching
        /// the valve.
        /// </summary>
        protected override bool InitializeWorkingPressureController()
        {
            bool isSuccess = base.InitializeWorkingPressureController();
            if (!isSuccess)
                return isSuccess;

            if (WorkingPressureController != null)
            {
                //如果是排液阀需要调用排液阀的初始化,由调用的接口进行判断
                if (WorkingPressureController.CommInstance is IDriveSolenoidValve)
                {
                    // The valve result is ANDed in, so a successful controller start still reports
                    // failure if the solenoid valve on TestConfiguration.SolenoidValvePortId fails
                    // to initialize.
                    isSuccess &= (WorkingPressureController.CommInstance as IDriveSolenoidValve).InitializeSolenoidValve(TestConfiguration.SolenoidValvePortId);
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Same range test as ValidWorkingReferencer, but the message uses the continue-prompt and
        /// controller-range resources. When both references are paired, controllerRange is not
        /// checked; it is passed to the base method only when a reference is missing.
        /// </summary>
        protected override void ValidPressureControllerRange(PressureRange controllerRange)
        {
            // 流量计建标使用参考器则判断上下限参考器量程是否包含需建标流量计量程
            if (highPressureReference != null && lowPressureReference != null)
            {
                if (UUTTestPanels[0] != null)
                {
                    var pinfo = (UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo);
                    if ((highPressureReferenceRange != null && !highPressureReferenceRange.IsEmpty() && !highPressureReferenceRange.ConvertTo(pinfo.Range.Unit).IsOverrideRange(pinfo.Range))
                     || (lowPressureReferenceRange != null && !lowPressureReferenceRange.IsEmpty() && !lowPressureReferenceRange.ConvertTo(pinfo.Range2.Unit).IsOverrideRange(pinfo.Range2)))
                    {
                        //压力调节器的量程,流量计量程，压力参考器上下限量程不匹配，是否继续?  Yes OR NO
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUT_CONTINUE")); //量程超出
                        sb.AppendLine(string.Format("{0}: {1}, {2}: {3},", LanguageHelper.Instance.GetString("LANG_UUT_RANGE_HIGH")
                           , pinfo.Range, LanguageHelper.Instance.GetString("LANG_UUT_RANGE_LOW"), pinfo.Range2));
                        sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLLERRANGE"), string.Format("{0}, {1}", highPressureReferenceRange, lowPressureReferenceRange)));
                        _ValidateDeviceMessageFragments.Add(sb);
                    }
                }
            }
            else
            {
                base.ValidPressureControllerRange(controllerRange);
            }
        }
        #endregion

        /// <summary>
        /// 获取流量参考器
        /// </summary>
        private ConfigurableDevice GetWorkingFlowReferences(CalibrationPointInfo calPoint)
        {
            //参考器上限、下限
            foreach (InterfaceDeviceConfigViewModel viewModel in TestConfiguration.TestSolution.SolutionConfigs)
            {
                // A solution entry is selected when its interface ID equals the name of the
                // IFlowmeter interface type.
                if (viewModel.InterfaceInfo.InterfaceID.Equals(typeof(IFlowmeter).Name))
                {
                    // An IFlowmeter entry with no devices ends the search at once with null, even
                    // if later entries exist.
                    if (viewModel.InterfaceSolutionDevices == null || viewModel.InterfaceSolutionDevices.Count == 0)
                        return null;

                    // Only an entry with exactly one device gives a result; with two or more
                    // devices the scan moves on and may end with null.
                    if (viewModel.InterfaceSolutionDevices.Count == 1)              //判断是单参还是多参
                    {
                        return viewModel.InterfaceSolutionDevices[0];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 读取参考器流量
        /// </summary>
        private void ReadReferenceLiveFlow()
        {
            // Every pass sleeps first for RealReferenceReadingInterval; while paused the loop
            // keeps sleeping without reading.
            while (true)
            {
                DispatcherSleeper.Sleep(RealReferenceReadingInterval);
                if (ProgramStatus == TestProgramStatus.Paused)
                {
                    continue;
                }

                // The loop ends for good when there is no flow reference or it is virtual, leaving
                // RealReferenceFlow at its last value.
                if (WorkingFlowReference == null)
                {
                    return;
                }
                if (WorkingFlowReference.CommInstance.IsVirtualed)
                {
                    return;
                }
                try
                {
                    // In test mode the loop keeps running but never reads, so RealReferenceFlow is
                    // not updated.
                    if (!SystemTestDevice.IsTestMode)
                    {
                        if (!WorkingFlowReference.CommInstance.IsVirtualed)
                            RealReferenceFlow = (WorkingFlowReference.CommInstance as IFlowmeter).GetFlow();
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {    //用户强行终止线程 
                    // A thread abort or UserException clears the flow reading and ends the loop.
                    RealReferenceFlow = VolFlow.Empty;
                    return;
                }
                catch (UserException)
                {
                    RealReferenceFlow = VolFlow.Empty;
                    return;
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged only while the program is still running. If the
                    // device has also gone offline, the user is asked on the UI thread to retry or
                    // stop.
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);

                        if (WorkingFlowReference.CommInstance != null && !WorkingFlowReference.CommInstance.Online)
                        {
                            MessageBoxResult mbresult = MessageBoxResult.None;
                            DispatcherInvoke(() =>
                            {
                                string sInfomation = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                string sCommDisconnectedQuestion = string.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEDISCONNECTEDRRETRY"),
                                    WorkingFlowReference.DeviceModel);
                                ACalMessageBoxButton buttonOk = new ACalMessageBoxButton()
                                {
                                    Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"),
                                    ClickResult = MessageBoxResult.Yes
                                };
                                ACalMessageBoxButton buttonCancel = new ACalMessageBoxButton()
                                {
                                    Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                                    ClickResult = MessageBoxResult.Cancel,
                                    IsDefault = true
                                };
                                List<ACalMessageBoxButton> buttons = new List<ACalMessageBoxButton> { buttonOk, buttonCancel };
                                // Cancel is the default result, so closing the dialog follows the
                                // same path as the stop button.
                                mbresult = ACalMessageBox.ShowQuestion(sInfomation, sCommDisconnectedQuestion, buttons, MessageBoxResult.Cancel, 0);
                            });

                            // Retry changes nothing and the loop simply reads again on its next
                            // pass; stop or any other result calls StopCalibration(false) and the
                            // loop still goes on.
                            switch (mbresult)
                            {
                                case MessageBoxResult.Yes:
                                    break;

                                case MessageBoxResult.Cancel:
                                default:
                                    StopCalibration(false);
                                    break;
                            }
                        }
                    }
                    // After any other exception the reading is cleared, whatever the status, and
                    // the loop keeps going.
                    RealReferenceFlow = VolFlow.Empty;
                }
            }
        }

        #region 流量计确认标定数据

        private void RedoFlowmeterCurrentPoint()
        {
        }

        #endregion 流量计确认标定数据

        /// <summary>
        /// 确认标定数据输入
        /// </summary>
        private void ConfirmFlowmeterDataInput()
        {
            //确认输入数据
            ReverseFlowmeterCalDataInput();
        }

        /// <summary>
        /// 反向计算流量计的电压值
        /// </summary>
        public void ReverseFlowmeterCalDataInput()
        {
            // Each panel collects its own flowmeter value; every panel is expected to be a
            // PressureRegulatorWithFlowmeterTestPanelViewModel.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var uutTestPanelVM = UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel;
                uutTestPanelVM.CollectFlowmeterUUTValue();
            }
        }

        /// <summary>
        /// 判断排液是否把酒精打掉了
        /// </summary>
        /// <returns></returns>
        public bool JudgeVentFinish(Pressure ventPressure)
        {
          
            // In test mode the method returns true at once without waiting.
            if (SystemTestDevice.IsTestMode) return true;
            DateTime vnt1 = DateTime.Now;
            // A G-type sensor allows an extra exit condition, when the reference pressure falls
            // below 1 kPa.
            bool isGGuageSensor = false;
            if (UUTTestPanels[0] != null)
            {
                PressureRegulatorWithFlowmeterInfo pinfo = UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo;
                if (pinfo != null)
                    isGGuageSensor = pinfo.SensorType == PressureSensorType.G;
            }
            // Polls every 100 ms. The 15 s timeout counts from the last time the reference
            // pressure exceeded ventPressure, because vnt1 is reset whenever it does. For example,
            // with ventPressure 5 kPa, a reading that drops below it at 3 s, an unstable
            // controller and no G sensor, the loop exits near 18 s. The result is true on every
            // exit path.
            while (true)
            {
                if (ventPressure != null && !ventPressure.IsEmpty() && RealReferencePressure > ventPressure) vnt1 = DateTime.Now;
                // The loop exits on a stable controller value, on a G-type sensor reading below 1
                // kPa, or on the timeout.
                if ((RealControllerValue!= null && RealControllerValue.StableState) || (isGGuageSensor && RealReferencePressure!=null && RealReferencePressure < new Pressure(1, "kPa")) || (DateTime.Now - vnt1).TotalSeconds > 15)
                    break;
                System.Threading.Thread.Sleep(100);
            } 
            return true;
        }

        /// <summary>
        /// Loops every 100 ms until the program is finished, stopping or stopped. It does nothing
        /// while there is no current set point, and it ends for good when the working reference is
        /// missing or virtual.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;
                System.Threading.Thread.Sleep(100);
                try
                {
                    if (CurrentSetPoint != null)
                    {
                        if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                            return;
                        foreach (var uutTestPanel in UUTTestPanels)
                        {
                            PressureGaugeInfo pinfo = uutTestPanel.UUTInfo as PressureGaugeInfo;
                            // The tolerance is taken as an absolute value at the current set point
                            // and compared with the deviation.
                            double tolerenct = Math.Abs(pinfo.GetTolerance(CurrentSetPoint.SetPoint, CurrentSetPoint.SetPoint));
                            //计算tapping时三点间的误差
                            double vaccumSetpointInnoteRefe1 = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            double vaccumInnoteRefeSp1 = CurrentSetPoint.SetPoint - vaccumSetpointInnoteRefe1;
                            double vaccumSetpointInnoteRefe2 = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            double vaccumInnoteRefeSp2 = CurrentSetPoint.SetPoint - vaccumSetpointInnoteRefe2;

                            // With tapping, both the not-tapped and tapped flags are set;
                            // otherwise only the tapped flag is updated and the other keeps its
                            // previous value.
                            if (CalibrationProfile.IsTapping)
                            {
                                (uutTestPanel as PressureRegulatorWithFlowmeterTestPanelViewModel).IsNotTappedIndicationWithinTolerance = (Math.Abs(vaccumSetpointInnoteRefe1) <= tolerenct) ? true : false;
                                (uutTestPanel as PressureRegulatorWithFlowmeterTestPanelViewModel).IsTappedIndicationWithinTolerance = (Math.Abs(vaccumSetpointInnoteRefe2) <= tolerenct) ? true : false;
                            }
                            else
                            {
                                (uutTestPanel as PressureRegulatorWithFlowmeterTestPanelViewModel).IsTappedIndicationWithinTolerance = (Math.Abs(vaccumSetpointInnoteRefe2) <= tolerenct) ? true : false;
                            }
                        }//work   
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {    //用户强行终止线程
                    // A thread abort or UserException ends the loop quietly.
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged only while the program is running, and the loop
                    // continues.
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// The base result is returned unchanged; this override only derives the flow input step
        /// and display format from the first panel's flowmeter resolution.
        /// </summary>
        protected override bool InitializeWorkingReference()
        {
            bool result = base.InitializeWorkingReference();
            double flowmeterResolution = UUTTestPanels[0].UUTInfo.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.Resolution;
            double flowmeterEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy;
            // The product of resolution and estimated accuracy is rounded to 7 places before its
            // digit count is taken.
            int decimalDigitsRound = Cal2.Util.DecimalDigitsRound.GetDataDigits(Math.Round(flowmeterResolution * flowmeterEstimatedAccuracy, 7));
            // One more decimal place than the product is used. If GetDataDigits yields 2, this is
            // 3, the interval becomes ".001" and the format becomes "0.000".
            int decimalDigitsRound2 = decimalDigitsRound + 1;

            // The pattern array covers 0 to 7 decimals, so decimalDigitsRound2 has to stay within
            // 0 to 7.
            string[] formatPatterns = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // The leading "0." of the rounded step is replaced by ".".
            FlowReferenceDataInputInterval = Cal2.Util.DecimalDigitsRound.Round(Math.Pow(10, -decimalDigitsRound2), decimalDigitsRound2).Replace("0.", ".");
            FlowReferenceDataInputFormat = formatPatterns[decimalDigitsRound2];
            return result;
        }

        private void CloseStepPromptInfo()
        {
            IsShowStepPromptInfo = false;
        }

        /// <summary>
        /// Sets the current UUT text to "---" and closes both data input panels on the UI thread.
        /// It then waits 500 ms on the calling thread and shows the tip dialog modally, returning
        /// the dialog result.
        /// </summary>
        private bool? OpenTipImage(bool isOver = false)
        {
            CurrentUUTString = "---";
            DispatcherInvoke(() =>
            {
                this.IsOpenDataInputPanel = false;
                IsOpenFlowmeterDataInputPanel = false;
            });
            System.Threading.Thread.Sleep(500);
            return DispatcherInvoke(() =>
            {
                PressureRegulatorWithFlowmeterCalibrationProfile calibrationProfile = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                bool isOpenPosPressureGauge = !calibrationProfile.IsIgnoreLowPressureGauge;
                bool isFlowmeter = CurrentCal == CalibrationType.Flowmeter1 || CurrentCal == CalibrationType.Flowmeter2;
                ImageTipViewModel imageTipViewModel;
                // At the end stage, only the low pressure gauge flag is passed. Otherwise the
                // dialog also receives whether the current stage is Flowmeter1 or Flowmeter2, and
                // whether it is the Low stage.
                if (isOver)
                {
                    imageTipViewModel = new ImageTipViewModel(isOpenPosPressureGauge);
                }
                else
                {
                    imageTipViewModel = new ImageTipViewModel(isOpenPosPressureGauge, isFlowmeter, CurrentCal== CalibrationType.Low);
                }
                return this._uiVisualizer.ShowDialog(imageTipViewModel.ViewKey, imageTipViewModel, MyViewWindow);
            });
        }

        /// <summary>
        /// Shows the exercise variant of the tip dialog, which is configured through
        /// SetExerciseTipInfo instead of the constructor.
        /// </summary>
        private bool? OpenExerciseTipImage()
        {
            return DispatcherInvoke(() =>
            {
                PressureRegulatorWithFlowmeterCalibrationProfile calibrationProfile = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                bool isOpenPosPressureGauge = !calibrationProfile.IsIgnoreLowPressureGauge;
                ImageTipViewModel imageTipViewModel = new ImageTipViewModel();
                imageTipViewModel.SetExerciseTipInfo(isOpenPosPressureGauge);
                return this._uiVisualizer.ShowDialog(imageTipViewModel.ViewKey, imageTipViewModel, MyViewWindow);
            });
        }

        /// <summary>
        /// 初始化每个Panel需要用到的属性,此时要保存Fitting的值
        /// </summary>
        /// <returns></returns>
        public override bool InitDUTCalibrationProfile(UUTTestPanelViewModelBase dutPanel)
        {
            // The verifier is saved before the base call. If the base call leaves it null where it
            // was set before, it is restored. A different non-null value set by the base call is
            // kept.
            string oldVerifier = this.CalibrationProfile?.Verifier;
            bool isScessful = base.InitDUTCalibrationProfile(dutPanel);
            if (oldVerifier != null && this.CalibrationProfile != null && this.CalibrationProfile.Verifier == null)
                this.CalibrationProfile.Verifier = oldVerifier;
            return isScessful;
        }

        protected override ObservableCollection<PressureStationInfo> GetAllowedInitializationStationNumber()
        {
            // Only the first enabled station is offered; if no station is enabled, the collection
            // holds a single null element.
            return new ObservableCollection<PressureStationInfo>() { TestConfiguration.PressureStationInfomation.FirstOrDefault(i => i.IsEnable) };
        }

        public override bool ValidDUTProfile()
        {
            bool result = false;
            // A single panel is always consistent; with several panels every panel's profile is
            // compared with the first panel's.
            if (UUTTestPanels.Count == 1)
                result = true;
            else
            {
                Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile = UUTTestPanels[0].UUTInfo.DUTProfile;
                int pointCount = profile.Points.Count;
                // Here created means a mismatch was found: first any difference in point count,
                // then any set point that differs at the same index.
                bool created = UUTTestPanels.Any(t => t.UUTInfo.DUTProfile.Points.Count != pointCount);
                if (!created)
                {
                    for (int i = 0; i < pointCount; i++)
                    {
                        created = UUTTestPanels.Any((UUTTestPanelViewModelBase t) =>
                        {
                            // Without unit conversion, set points are compared exactly.
                            if (!IsSameRangeDifferentUnit)
                            {
                                return t.UUTInfo.DUTProfile.Points[i].SetPoint != profile.Points[i].SetPoint;
                            }
                            else
                            {
                                // If either unit is missing or unknown, that point is treated as
                                // matching.
                                if (!string.IsNullOrEmpty(t.UUTInfo.DUTProfile.Points[i].Unit) && !string.IsNullOrEmpty(profile.Points[i].Unit))
                                {
                                    Unit tunit = Unit.GetUnit(t.UUTInfo.DUTProfile.Points[i].Unit);
                                    Unit toUnit = Unit.GetUnit(profile.Points[i].Unit);
                                    if (!Unit.IsEmpty(tunit) && !Unit.IsEmpty(toUnit))
                                    {
                                        // The other panel's set point is converted to the first
                                        // panel's unit and rounded to 7 places; for example, 1 bar
                                        // against 100 kPa converts to 100 and matches.
                                        double value = Math.Round(UnitConverter.TransferUnit(t.UUTInfo.DUTProfile.Points[i].SetPoint, tunit, toUnit), 7);
                                        return value != profile.Points[i].SetPoint;
                                    }
                                }
                                return false;
                            }
                        });
                        // The scan stops at the first mismatching index.
                        if (created) break;
                    }
                    if (!created)
                        result = true;
                }
            }
            return result;
        }

        public override void OpenDataCenter()
        {
            // The data center view is opened filtered to the configured UUT type.
            Cal2.Wpf.Modules.DataCenter.ViewModels.SpecifyUUTDataCenterViewModel specifyUUTTypeViewModel = new Cal2.Wpf.Modules.DataCenter.ViewModels.SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", specifyUUTTypeViewModel, this.View, MyWindow);
        }

        public override bool OtherUUTDataValid()
        {
            // With no stations there is nothing to validate, so the method returns true.
            if (this.TestProgramStations == null || this.TestProgramStations.Count == 0)
                return true;
            else
            {
                bool valid = true;
                bool valid1 = true, valid3 = true;
                Cal2.DomainModel.UUT uut = this.TestProgramStations[0].UUT;
                // Range2 is checked only when IsIgnoreLowPressureGauge is explicitly false; a null
                // value skips that check like true does.
                if (uut.IsIgnoreLowPressureGauge.HasValue && !uut.IsIgnoreLowPressureGauge.Value)
                {
                    valid = uut.IsValialRange2();
                }
                valid1 = uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.IsValialData();
                // The second flowmeter is validated only when the unit includes one.
                if (uut.PressureRegulatorWithFlowmeterExtendInfo.IsIncludeFlowmeter2)  
                {
                    valid3 = uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.IsValialData();
                }
                // The non-short-circuit & combines the low-range, first-flowmeter and optional
                // second-flowmeter checks.
                return valid & valid1 & valid3;
            }
        }

        protected override void PlayUnPassSound(List<string> unPassRecordStation)
        {
            // The same fixed resource message is spoken for any failing stations.
            Wpf.Business.Helper.ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_EXISIT_UNPASS"), true, 80, 1);
        }
    }
}
