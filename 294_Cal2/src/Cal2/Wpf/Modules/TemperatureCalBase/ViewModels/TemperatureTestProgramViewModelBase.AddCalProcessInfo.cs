/*
 * Builds localized text for the calibration process log of a temperature test program and passes
 * it on to AddProcessRecordInfo, which lives elsewhere in the class. The public AddCalProcessInfo
 * uses the state type's ID to choose which live readings to append: current, target and standard
 * temperatures, fluctuation from the data collectors, and countdowns. Private helpers format other
 * messages: control-deviation warnings, switch-action captures across DUT panels,
 * standard-stability checks, hold-time extensions, channel rescans and per-sample collection data.
 * The helpers read shared view-model state such as CurrentSetPoint, dataCollector,
 * StandardTemperature and switchActionCount rather than taking it as arguments. The rest of the
 * part holds bound UI flags that raise change notification through SetPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    ///     The view model of the temperature test program.
    /// </summary>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region Calibration

        /// <summary>
        ///     Add the calibration process info to the log
        /// </summary>
        /// <param name="calType"></param>
        public void AddCalProcessInfo(CalProcessStateType calType, string info = "", bool isVerifyTime = true)
        {
            #region 异常捕获

            // Any exception raised while composing the text, such as dereferencing a null
            // CurrentSetPoint or CalibrationTask, is swallowed by the empty catch. That call then
            // writes no record at all, and the caller carries on as if it had succeeded.
            try
            {
                // isVerify starts from the caller's flag. The heat-preserving and collecting
                // branches force it to false, so those records always reach AddProcessRecordInfo
                // with verification off, whatever the caller asked for.
                bool isVerify = isVerifyTime;

                double recordTime = double.NaN;

                // The numeric ID decides which suffix is built onto info. An ID with no case falls
                // to default, which leaves info exactly as passed in, and the record is still
                // written with the caller's flag.
                switch (calType.ID)
                {
                    case 10: // PrepareTest
                        // The preparation text is appended to any caller-supplied info, giving for
                        // example "TaskInfo(name|type), " followed by the later parts.
                        info += string.Format(
                            "{0}({1}|{2}), ",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASKINFO"),
                            CalibrationTask.TaskName,
                            CalibrationTask.UUTType);

                        // Only switch items carry an action recognition range, so the cast of
                        // CurrentSetPoint to TemperatureSwitchCalPointInfo happens only inside
                        // this type check.
                        if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
                        {
                            info += string.Format(
                                "{0} {1}, ",
                                LanguageHelper.Instance.GetString("LANG_PROFILE_MOTIONDETECTIONRANGE"),
                                ((TemperatureSwitchCalPointInfo)CurrentSetPoint).ActionRecognizationRange.ToString());
                        }

                        // Direction label: ascending runs get the positive-trip abbreviation, and
                        // all others get the reverse-trip one.
                        info += string.Format(
                            "{0}, ",
                            IsAscCalibration
                                ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POSITIVETRIPABBR")
                                : LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_REVERSETRIPABBR"));

                        // Group progress is shown as index over total. For example,
                        // CurrentGroupIndex 2 with Groups 5 yields "(2/5)".
                        info += string.Format(
                            "{0}({1})",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTGROUP"),
                            CurrentGroupIndex + "/" + CurrentCalibrationItem.Groups);

                        break;
                    case 15: // SelectTestTarget
                        info += string.Format(
                            "{0}({1}), ", LanguageHelper.Instance.GetString("LANG_PROFILE_SOLUTIONNAME"),
                            WorkingTestSolution.Name);

                        info += string.Format(
                            "{0}({1}), ", LanguageHelper.Instance.GetString("LANG_PROFILE_SOLUTIONCODE"),
                            WorkingTestSolution.Code);

                        // Device names are joined with ", " and the trailing separator is then
                        // removed. "A, B, " becomes "A, B" because TrimEnd() strips the space and
                        // TrimEnd(',') strips the comma. An empty device list yields "()".
                        string deviceNames = "";
                        foreach (ConfigurableDevice item in WorkingTestSolution.SolutionDeviceList)
                        {
                            deviceNames += string.Format("{0}, ", item.DeviceNameWithSequenceNumber);
                        }

                        info += string.Format(
                            "{0}({1}), ", LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_EQUIPMENTLIST"),
                            deviceNames.TrimEnd().TrimEnd(','));

                        // The run-mode label depends only on IsEnabledDeviceSharingMode: the
                        // shared wording when it is on, the private wording when it is off.
                        if (IsEnabledDeviceSharingMode)
                        {
                            info += LanguageHelper.Instance.GetString(
                                "LANG_MODULES_TESTSOLUTION_CONFIG_OTHERS_TSOLUTION_RUNMODE_SHARE");
                        }
                        else
                        {
                            info += LanguageHelper.Instance.GetString(
                                "LANG_MODULES_TESTSOLUTION_CONFIG_OTHERS_TSOLUTION_RUNMODE_PRIVATE");
                        }

                        // Only indicator calibration items expose a standard collection mode. For
                        // any other item type the as-cast gives null and this suffix is skipped.
                        TemperatureIndicatorCalibrationItem item2 = CurrentCalibrationItem as TemperatureIndicatorCalibrationItem;
                        if (item2 != null)
                        {
                            info = info + ", " + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STDCOLLECTIONMODE") + "(" + item2.STDCollectionMode.Description + ")";
                        }

                        break;
                    case 20: // ReadTemperature
                        info += string.Format(
                            "{0}({1}), ",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CURRENT_TEMPERATURE"),
                            GetTemperatureString(CurrentTemperature));
                        // The target falls back to blankContent when the controller set
                        // temperature is null or empty, so the log shows a consistent marker
                        // instead of an empty reading.
                        info += string.Format(
                            "{0}({1}), ",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TARGET_TEMPERATURE"),
                            ((ControllerSetTemperature != null) && !ControllerSetTemperature.IsEmpty())
                                ? GetTemperatureString(ControllerSetTemperature)
                                : this.blankContent);
                        info += string.Format(
                            "{0}({1})", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SECONDARY_TEMPERATURE_TOLERANCE"),
                            CurrentControlDeviationLimitStr);
                        break;
                    case 30: // LookAtFluctuation
                        // Fluctuation is read from dataCollector and shown in the set point's
                        // unit. blankContent is shown instead when no collector exists.
                        info += string.Format(
                            "{0}({1}), ",
                            LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_FLUCTUATION"),
                            dataCollector != null
                                ? GetTemperatureString(dataCollector.ActualFluctuateValue, CurrentSetPoint.Unit)
                                : this.blankContent);
                        info += string.Format(
                            "{0}({1})",
                            LanguageHelper.Instance.GetString("LANG_PROFILE_ANEROIDBAROMETER_TEMPERATURESTABILITYCONDITION"),
                            CurrentFluctuationLimitStr);
                        break;
                    case 40: // StartHeatPreservation
                        info += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STARTHEATINSULATION");
                        // The custom TimeSpan format needs escaped colons. "hh" is the hours
                        // component, so a span of 25 hours prints as "01:00:00".
                        info += string.Format(
                            ", {0}({1})",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TIME_LEFT"),
                            HeatPreservationTimeSpan.ToString("hh\\:mm\\:ss"));
                        break;
                    case 50: // HeatPreserving
                        // Fluctuation above three times the limit counts as severe. For example, a
                        // limit of 0.05 and an actual value of 0.2 exceed 0.15 and take this
                        // branch. Both branches turn verification off.
                        if (dataCollector.ActualFluctuateValue > 3 * dataCollector.LimitFluctuateValue)
                        {
                            info += string.Format(
                                "{0}({1}), ",
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFLUCTUATION"),
                                dataCollector != null
                                    ? GetTemperatureString(dataCollector.ActualFluctuateValue, CurrentSetPoint.Unit)
                                    : this.blankContent);
                            info += string.Format(
                                " {0}",
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFIELD_FLUCTUATION_SEVERE"));
                            isVerify = false;
                        }
                        else
                        {
                            // This milder branch assigns info instead of appending to it, so any
                            // caller text is discarded. It reports the fluctuation, the
                            // HEAT_PRESERVATION_EXTENDED_TIME_S extension in seconds, and the
                            // remaining HeatPreservationCountdown.
                            info = string.Format(
                                "{0}({1}), ",
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFLUCTUATION"),
                                dataCollector != null
                                    ? GetTemperatureString(dataCollector.ActualFluctuateValue, CurrentSetPoint.Unit)
                                    : this.blankContent);
                            info += string.Format(
                                "{0}({1}s), ",
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFIELD_FLUCTUATION_SLIGHT"),
                                HEAT_PRESERVATION_EXTENDED_TIME_S);
                            info += string.Format(
                                "{0}({1})",
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TIME_LEFT"),
                                HeatPreservationCountdown.ToString("hh\\:mm\\:ss"));
                            isVerify = false;
                        }

                        break;
                    case 70: // Collectiong
                        info += string.Format(
                            "{0}({1}), ",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFLUCTUATION"),
                            dataCollector != null
                                ? GetTemperatureString(dataCollector.ActualFluctuateValue, CurrentSetPoint.Unit)
                                : this.blankContent);
                        // The standard temperature is shown as read, or as blankContent when there
                        // is none.
                        info += string.Format(
                            "{0}({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE_TEMPERATURE"),
                            StandardTemperature != null ? GetTemperatureString(StandardTemperature) : blankContent);
                        // The deviation is appended only for a present, non-empty standard
                        // reading. It is the standard minus the bound calibration point
                        // temperature, so 100.12 against 100.00 reports 0.12 in the set point's
                        // unit.
                        if ((StandardTemperature != null) && !StandardTemperature.IsEmpty())
                        {
                            info += string.Format(
                                ", {0}({1})",
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION"),
                                StandardTemperature != null
                                    ? GetTemperatureString(
                                        (StandardTemperature - CurrentSetPoint.BindingCalPointTemperature).Value,
                                        CurrentSetPoint.Unit)
                                    : this.blankContent);
                        }

                        // Collecting-state records are always sent with verification off.
                        isVerify = false;
                        break;
                    case 80: // Over
                        info += string.Format(
                            "{0}({1})",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTELAPSEDTIME"),
                            TestElapsedTimeSpan.ToString("hh\\:mm\\:ss"));
                        break;
                    case 110: // 二次确认温度场温度稳定性状态
                        // Like the milder heat-preservation branch, this case replaces info rather
                        // than appending to it. It reads dataCollectorForStablity, the stability
                        // collector, instead of dataCollector.
                        info = string.Format(
                            "{0}({1})  ",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFLUCTUATION"),
                            this.dataCollectorForStablity != null
                                ? GetTemperatureString(
                                    this.dataCollectorForStablity.ActualFluctuateValue,
                                    CurrentSetPoint.Unit)
                                : this.blankContent);
                        info += string.Format(
                            "{0}",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFIELD_KEEPTEMPERATURE_AGAIN"));
                        break;
                    default:
                        break;
                }

                if (double.IsNaN(recordTime))
                {
                    AddProcessRecordInfo(calType, info, "", isVerify);
                }
                else
                {
                    AddProcessRecordInfo(calType, info, "", isVerify, recordTime);
                }
            }
            catch
            {
            }

            #endregion
        }

        /// <summary>
        ///  添加控温偏差达限提示信息
        /// </summary>
        /// <param name="calType"></param>
        /// <param name="isStandard"></param>
        /// <param name="currentValue"></param>
        /// <param name="targetValue"></param>
        /// <param name="deviationValue"></param>
        /// <param name="allowableValue"></param>
        private void AddControlDeviationInfo(CalProcessStateType calType, bool isStandard, Temperature currentValue, Temperature targetValue, double deviationValue, double allowableValue)
        {
            // The prefix names the source of the reading: the reference label when isStandard is
            // true, and the temperature-field label otherwise.
            string info = LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE");
            if (!isStandard)
                info = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATUREFIELD");
            // The localized template receives four values in order: current, target, allowable
            // limit and deviation. The allowable value goes through DecimalDigitsRound.Round with
            // 2 digits and the deviation with ControllerDisplayDecimals, and both get the current
            // value's unit display appended.
            info += string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURECONTROL_DEVIATION"), GetTemperatureString(currentValue),
                            GetTemperatureString(targetValue),
                           DecimalDigitsRound.Round(allowableValue, 2) + currentValue.Unit.Display, DecimalDigitsRound.Round(deviationValue, ControllerDisplayDecimals) + currentValue.Unit.Display);
            // For the standard with a multi-point temperature-field source, fluctuation comes from
            // the stability collector and is left out when that collector is null. Every other
            // combination reads dataCollector without a null check.
            if (isStandard && CurrentTemperatureDataSource == TemperatureDataSource.TemperatureFieldMulti)
            {
                if (this.dataCollectorForStablity != null)
                {
                    info += string.Format(" {0}({1})  ",
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFLUCTUATION"),
                        GetTemperatureString(this.dataCollectorForStablity.ActualFluctuateValue, CurrentSetPoint.Unit));
                }
            }
            else
            {
                info += string.Format(" {0}({1})  ",
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFLUCTUATION"),
                    GetTemperatureString(this.dataCollector.ActualFluctuateValue, CurrentSetPoint.Unit));

            }
            AddProcessRecordInfo(calType, info, "");
        }



        /// <summary>
        ///  添加模拟节点校准数据
        /// </summary>
        /// <param name="dutPanels"></param>
        private void AddSwitchCalProcessInfo(ObservableCollection<TemperatureDUTTestPanel> dutPanels)
        {
            // Counts the panels that are calibrating the current set point and whose switch has
            // acted. All with a lambda that always returns true serves only to visit every
            // matching panel.
            int _currentSwitchActionCount = 0;
            dutPanels.Where(t => t.IsCalibrating(CurrentSetPoint)).All(t =>
                {
                    if (t.IsSwitchAction)
                    {
                        _currentSwitchActionCount++;
                    }

                    return true;
                });

            // With no actions yet, every call writes a record with verification on. Once actions
            // exist, a record is written only when the count differs from the previous call, with
            // verification off. For example, successive counts 0, 1, 1, 2 log on the first, second
            // and fourth calls.
            if (_currentSwitchActionCount == 0)
            {
                AddCalProcessInfo(CalProcessStateType.CollectingData, dutPanels, true);
            }
            else if (switchActionCount != _currentSwitchActionCount)
            {
                AddCalProcessInfo(CalProcessStateType.CollectingData, dutPanels, false);
            }

            // switchActionCount carries the count between calls, so it must be updated after the
            // comparison above or changes would never be detected.
            switchActionCount = _currentSwitchActionCount;
        }

        /// <summary>
        /// Builds one block per calibrating panel: a new line, the panel's binding sequence number,
        /// its switch status, then either the captured action temperature or the still-capturing
        /// message.
        /// </summary>
        private void AddCalProcessInfo(CalProcessStateType calType, ObservableCollection<TemperatureDUTTestPanel> dutPanels, bool verifyTime)
        {
            string info = "";
            // Panels not calibrating CurrentSetPoint contribute nothing. If none match, info stays
            // empty and an empty record is still written.
            dutPanels.Where(t => t.IsCalibrating(CurrentSetPoint)).All(t =>
                {
                    info += string.Format("{0}{1}:", System.Environment.NewLine, t.UUTInfo.BindingSequenceNumber);
                    info += string.Format("{0}({1}), ", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SWITCH_STATUS"), t.SwitchStatus.Description);
                    if (t.IsSwitchAction)
                    {
                        info += string.Format("{0}({1})", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_CAPTURED_SWITCH_ACTION"), GetTemperatureString(t.TemperatureValue as Temperature));
                    }
                    else
                    {
                        info += string.Format("{0}", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_CAPTURING_SWITCH_ACTION"));

                    }
                    return true;
                });
            AddProcessRecordInfo(calType, info, "", verifyTime, int.MaxValue);// 捕获节点的记录比较多，特殊调整
        }

        /// <summary>
        ///  添加校准过程中需要记录的日志
        /// </summary>
        /// <param name="calType"></param>
        public void AddCalProcessInfo(CalProcessStateType calType, string info)
        {
            // Forwards straight to the two-argument AddProcessRecordInfo without adding any text.
            // AddCollectionDataInfo and its null-data path log through here.
            AddProcessRecordInfo(calType, info);
        }

        /// <summary>
        ///  AddSecondControlCalProcessInfo
        /// </summary>
        private void AddSecondControlCalProcessInfo()
        {
            // Reports the standard temperature converted to the set point's unit and its deviation
            // from the bound calibration point. For a non-empty reading it then adds the stability
            // label, and the whole line is logged as JudgeControlDeviation.
            string info = "";
            info += string.Format(
                "{0}({1}), ", LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE_TEMPERATURE"),
                StandardTemperature != null
                    ? GetTemperatureString(StandardTemperature.Value, CurrentSetPoint.Unit)
                    : this.blankContent);
            info += string.Format(
                "{0}({1})", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION"),
                StandardTemperature != null
                    ? GetTemperatureString(
                        (StandardTemperature - CurrentSetPoint.BindingCalPointTemperature).Value,
                        CurrentSetPoint.Unit)
                    : this.blankContent);
            if ((StandardTemperature != null) && !StandardTemperature.IsEmpty())
            {
                info += string.Format(
                    ", {0}",
                    LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE_TEMPERATURE_STABILITY"));
            }

            AddProcessRecordInfo(CalProcessStateType.JudgeControlDeviation, info, "");
        }

        /// <summary>
        ///  添加温度场延长保温时间记录
        /// </summary>
        private void AddHeatExpandTimeSpanCalProcessInfo()
        {
            // Logged when the hold time is extended. The line holds the current fluctuation, then
            // the localized template filled with HEAT_PRESERVATION_EXTENDED_TIME_S, then the
            // remaining countdown.
            string info = string.Format(
                "{0}({1}), ",
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREFLUCTUATION"),
                dataCollector != null
                    ? GetTemperatureString(dataCollector.ActualFluctuateValue, CurrentSetPoint.Unit)
                    : this.blankContent);
            info += string.Format(
                LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_EXTENDTHEHOLDINGTIME_SECOND"),
                HEAT_PRESERVATION_EXTENDED_TIME_S);
            info += string.Format(
                ", {0}({1})", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TIME_LEFT"),
                HeatPreservationCountdown.ToString("hh\\:mm\\:ss"));
            AddProcessRecordInfo(CalProcessStateType.TemperatureKeepingDelay, info);
        }

        /// <summary>
        ///  添加重新扫描校准通道记录
        /// </summary>
        /// <param name="description"></param>
        /// <param name="error"></param>
        /// <param name="solution"></param>
        /// <param name="commContent"></param>
        /// <param name="channelName"></param>
        /// <param name="panel"></param>
        private void AddReScanChannelCalProcessInfo(string description, string error, string solution, string commContent, string channelName, string panel)
        {
            // Failures while building the entry, for example a null CurrentSetPoint, are
            // swallowed, and nothing is logged.
            try
            {
                // Builds a CommError process entry stamped with the current time, the bound
                // calibration point temperature and its unit, the program status name, the
                // direction and the group. Only its CommErrorNote text is logged.
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now, CurrentSetPoint.BindingCalPointTemperature.Value, CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                                                         ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.CommError,
                    ErrorInfo = error,
                    Details = solution,
                    CommContent = commContent,
                    ChannelName = channelName,
                    PanelName = panel,
                    CycleIndex = ProgramStatus == TemperatureTestProgramStatus.CollectingData ? CurrentCycle : -1
                };
                AddProcessRecordInfo(CalProcessStateType.CollectingData, info.CommErrorNote);
            }
            catch
            {
            }
        }

        /// <summary>
        ///  添加校准数据记录
        /// </summary>
        /// <param name="data"></param>
        protected void AddCollectionDataInfo(CollectionDataBase data)
        {
            // Null data, or data without a test panel, still produces a record, so the missing
            // sample stays visible in the log.
            if (data == null || data.currentTestPanel == null)
            {
                AddCalProcessInfo(CalProcessStateType.CollectingData, "data is null!");
            }
            else
            {

                TemperatureDUTTestPanel dut = data.currentTestPanel as TemperatureDUTTestPanel;
                // Fields are prepended, so the final order is the reverse of how they are added.
                // Start with "CYC:3", add T, then E, then for RTD Rb and Ra, then the panel label,
                // giving "SN, Ra:x, Rb:y, E:e, T:t, CYC:3".
                string collectionRecord = string.Format("CYC:{0}", data.CollectionIndex);
                if (!data.TemperatureValue.IsEmpty())
                    collectionRecord = "T:" + data.TemperatureValue + ", " + collectionRecord;
                if (!data.ElectricalValue.IsEmpty())
                    collectionRecord = "E:" + data.ElectricalValue + ", " + collectionRecord;

                // A thermocouple sample always adds its OriginalElectricalValue and CoolTempValue.
                // The RTD resistances are checked only when the sample is not a thermocouple one,
                // and each is added only if non-empty.
                var cdTc = data as CollectionDataTC;
                if (cdTc != null)
                {
                    collectionRecord = "EMF:" + cdTc.OriginalElectricalValue + ", CJC:" + cdTc.CoolTempValue + ", " +
                                       collectionRecord;
                }
                else
                {
                    var cdRtd = data as CollectionDataRTD;
                    if (cdRtd != null)
                    {
                        if (!cdRtd.Rb.IsEmpty())
                            collectionRecord = "Rb:" + cdRtd.Rb + ", " + collectionRecord;
                        if (!cdRtd.Ra.IsEmpty())
                            collectionRecord = "Ra:" + cdRtd.Ra + ", " + collectionRecord;
                    }
                }

                // Samples whose panel is not a DUT panel are labelled with the standard text in
                // place of a sequence number.
                if (dut != null)
                {
                    collectionRecord = dut.UUTInfo.BindingSequenceNumber + ", " + collectionRecord;
                }
                else
                {
                    collectionRecord = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MYSETTING_AUDITMODE_STANDARD") + ", " + collectionRecord;
                }

                AddCalProcessInfo(CalProcessStateType.CollectingData, collectionRecord);
            }
        }

        #endregion

        /// <summary>
        /// Base-class hook. Here it only closes LogViewModel when one exists.
        /// </summary>
        protected override void BeforeWaitDialog()
        {
            if (LogViewModel != null)
                LogViewModel.Closed();
        }

        /// <summary>
        /// 设置当前正在测试的项目
        /// </summary>
        /// <param name="item">项目文本</param>
        protected void SetCurrentCalibrationItemText(string item)
        {
            // Null and empty input both map to "", so the bound text is never null.
            if (string.IsNullOrEmpty(item))
                CurrentTestItemText = "";
            else
                CurrentTestItemText = item;
        }

        #region Properties


        #endregion

        /// <summary>
        /// Bound flags store into backing fields through SetPropertyValue, which takes the field by
        /// ref and an expression naming the property to notify.
        /// </summary>
        public bool IsShowMonitorPanel
        {
            get { return _IsShowMonitorPanel; }
            set { this.SetPropertyValue(ref _IsShowMonitorPanel, value, () => IsShowMonitorPanel); }
        }

        /// <summary>
        /// Toggles the panel by going through the property setter, so the view receives a change
        /// notification.
        /// </summary>
        private void ShowMoniterPanel()
        {
            IsShowMonitorPanel = !IsShowMonitorPanel;
        }

        public bool IsExpandBriefView
        {
            get { return _IsExpandBriefView; }
            set { this.SetPropertyValue(ref _IsExpandBriefView, value, () => IsExpandBriefView); }
        }

        public double BriefViewHeight
        {
            get { return _BriefViewHeight; }
            set { this.SetPropertyValue(ref _BriefViewHeight, value, () => BriefViewHeight); }
        }

        /// <summary>
        /// A virtual no-op. Derived view models override it to record their own process messages.
        /// </summary>
        public virtual void AddCalibrateProcessLog(string message) { }

        public bool IsShowDUTDataPanels
        {
            get { return _IsShowDUTDataPanels; }
            set { this.SetPropertyValue(ref _IsShowDUTDataPanels, value, () => IsShowDUTDataPanels); }
        }

        public bool IsShowSetPoint
        {
            get { return _IsShowSetPoint; }
            set { this.SetPropertyValue(ref _IsShowSetPoint, value, () => IsShowSetPoint); }
        }

        public bool IsShowSecondReference
        {
            get { return _IsShowSecondReference; }
            set { this.SetPropertyValue(ref _IsShowSecondReference, value, () => IsShowSecondReference); }
        }

        public bool EnabledContinueCollection
        {
            get { return _EnabledContinueCollection; }
            set { this.SetPropertyValue(ref _EnabledContinueCollection, value, () => EnabledContinueCollection); }
        }

        /// <summary>
        /// Reports the general test type unless a derived view model overrides it.
        /// </summary>
        public virtual TemperatureTestType TemperatureTestType
        {
            get { return TemperatureTestType.General; }
        }

        public Visibility ConSTCollapsedVisibility
        {
            get
            {
                // The visibility is recomputed on every read from ACalProductInfo.Company and
                // raises no change notification. It is collapsed for one configured company value
                // and visible for all others.
                return ACalProductInfo.Company == CompanyName.Tellelin ? Visibility.Collapsed : Visibility.Visible;
            }
        }



    }
}
