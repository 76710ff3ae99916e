/*
 * Checks and prepares the pressure controller and the pressure reference device before a
 * calibration or adjustment run. ValidPressureController assigns WorkingPressureController, sets
 * its pressure type, checks its ranges against the calibration profile points or the adjustment
 * range, then sets its unit and locks its keyboard. ValidPressureControllerRange compares the
 * controller range, with any overpressure margin, against the profile points.
 * InitializeWorkingReference finds or creates the reference's lab device record, initializes the
 * reference and derives the reference decimal places and input format. Hard failures show an error
 * box and return false, while range shortfalls only add text to _ValidateDeviceMessageFragments
 * and let the run continue.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System;
using Cal2.MetrologyBase;
using Cal2.DataAccess.Config;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using CalneVia.Windows.Drawing;
using Cal2.UserPlugin;
using Cal2.Device.Base;
using Cal2.Core.Extensions;
using Cal2.Device.Base.Exceptions;
using Cal2.Util;
using Cal2.Exceptions;
using Cal2.Device.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// 验证压力控制器设备是否可以工作。 
        /// （设备是否具备数据调整校准要求的压力范围，是否支持压力标准的单位进行工作）
        /// 不支持返回false
        /// 设备限制信息打印在LoadMessageFragments集合里。
        /// </summary>
        /// <returns></returns>
        protected virtual Boolean ValidPressureController()
        {
            // Assigned before anything else, because InitializeWorkingReference later compares
            // WorkingReference against this field to decide on keyboard locking and decimal
            // places.
            WorkingPressureController = GetWorkingPressureController(null);

            // Virtual or missing controllers skip every check below, and the method then returns
            // true.
            if (WorkingPressureController != null
                && WorkingPressureController.CommInstance != null
                && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                // Only the first UUT panel is inspected, and its UUTInfo must be a
                // PressureGaugeInfo.
                if (UUTTestPanels[0].UUTInfo == null || !(UUTTestPanels[0].UUTInfo is PressureGaugeInfo))
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL");
                    });

                    return false;
                }

                // The controller's communication instance is used as an IPressureController for
                // everything that follows.
                IPressureController pressureController = WorkingPressureController.CommInstance as IPressureController;

                // Calibration mode means not adjusting and having a profile, and it uses the DUT
                // pressure type. Adjustment, or a missing profile, uses the adjustment pressure
                // type.
                if (!IsStartAdjustment && CalibrationProfile != null)
                {
                    pressureController.SetPressureType(GetDUTPressureType());
                }
                else
                {
                    pressureController.SetPressureType(GetAdjustmentPressureType());
                }

                // Devices that also implement ICustomDevice skip all range validation, but they
                // still get the unit and keyboard setup below.
                ICustomDevice customDevice = pressureController as ICustomDevice;
                if (customDevice == null)
                {
                    if (!IsStartAdjustment && CalibrationProfile != null)
                    {
                        // If the current profile's points fail validation, the profile is replaced
                        // by the first gauge's DUTProfile and then validated again.
                        if (!ValidateCalibrationProfilePoints())
                        {
                            PressureGaugeInfo gaugeInfo = UUTTestPanels[0].UUTInfo as PressureGaugeInfo;
                            CalibrationProfile = gaugeInfo.DUTProfile as PressureCalibrationProfile;
                        }

                        // 新需求校准采集点设置范围为所有DUT设置范围的并集
                        if (!ValidateCalibrationProfilePoints())
                        {
                            // If the fallback profile also fails, the run is aborted with an
                            // error.
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TESTPROGRAMPOINTSISNULL");
                            });

                            return false;
                        }

                        // The controller may expose several ranges, for example from external
                        // modules. These are merged into one union range that represents what the
                        // controller can reach.
                        List<PressureRange> pressureRangesInExternalModule = pressureController.ControllerRanges.ToList();

                        PressureRange unionRange = GetUnionRange(pressureRangesInExternalModule);

                        // A null or empty union means the controller reports no usable range, so
                        // the run stops here.
                        if (unionRange == null || unionRange.IsEmpty())
                        {
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_SETPOINTRANGEISNULL");
                            });

                            return false;
                        }

                        // The pressure type is read back after SetPressureType above, so the union
                        // range is expressed in the mode the controller is actually in.
                        PressureSensorType type = pressureController.GetPressureType();
                        //根据压力标准和控制器所处的模式来调整设置点压力的单位
                        unionRange = TransformPressureTypeToFirstDutPressureType(unionRange, type);

                        // 已知问题：关联外扩范围、超压满足
                        ValidPressureControllerRange(unionRange);
                    }
                    else
                    {
                        //压力调整状态
                        PressureRange controllerRange = pressureController.RatedRange;

                        // In adjustment mode the controller's rated range is required. A null or
                        // empty rated range is fatal.
                        if (controllerRange == null || controllerRange.IsEmpty())
                        {
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_RATEDRANGEISNULL");
                            });

                            return false;
                        }


                        PressureSensorType systemType = pressureController.GetPressureType();
                        // Converts the rated range between gauge and absolute pressure so it
                        // matches the adjustment pressure type before the coverage check.
                        controllerRange = TransformPressureTypeBetweenGaugeAndAbsolute(controllerRange, systemType, GetAdjustmentPressureType());

                        // Not covering the adjustment range only adds a warning fragment.
                        if (!controllerRange.IsOverrideRange(GetAdjustmentRange()))
                        {
                            //增加未满足计量调整点压力范围的提示信息
                            StringBuilder validateInfoFragment = new StringBuilder();
                            validateInfoFragment.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUT_CONTINUE"));
                            _ValidateDeviceMessageFragments.Add(validateInfoFragment);
                        }

                        // 已知问题：外扩满足
                        Dictionary<string, PressureRange> outRanges =
                            GetOutRangeExternalPressureModule(WorkingPressureController, GetAdjustmentRange());
                        // All external modules that do not cover the adjustment range are listed
                        // in one fragment, one line per module key.
                        if (outRanges != null && outRanges.Count > 0)
                        {
                            StringBuilder validateInfoFragment = new StringBuilder();
                            foreach (KeyValuePair<string, PressureRange> outRange in outRanges)
                            {
                                validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUTEXMODULE_CONTINUE"),
                                    outRange.Key));
                            }
                            _ValidateDeviceMessageFragments.Add(validateInfoFragment);
                        }
                    }
                }

                // Calibration uses the unit of the lower bound of the profile range union, and
                // adjustment uses the unit of the adjustment range's lower bound. If the
                // controller rejects the unit, the run is aborted.
                if (!IsStartAdjustment && CalibrationProfile != null)
                {
                    if (!pressureController.SetPressureControllerUnit(GetProfileRangeUnionOnSolutionInit().Down.SUnit))
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CONTROLORUNITSETERROR");
                        });

                        return false;
                    }
                    // In calibration the keyboard lock follows the profile's IsPositiveVerify
                    // flag, while adjustment always locks the keyboard.
                    WorkingPressureController.CommInstance.LockKeyboard(CalibrationProfile.IsPositiveVerify);
                }
                else
                {
                    if (!pressureController.SetPressureControllerUnit(GetAdjustmentRange().Down.SUnit))
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CONTROLORUNITSETERROR");
                        });
                        return false;
                    }
                    WorkingPressureController.CommInstance.LockKeyboard(true);
                }
            }
            return true;
        }

        /// <summary>
        /// 验证额定程调范制器是否为校准范围的关联设置范围
        /// 外扩模块对应额定量程是否为校准范围的关联设置范围
        /// 校准校准情况
        /// 校准：调整压力范围 == 采集点压力范围
        /// 调整：调整压力范围 == 控制器设定值范围
        /// 多压力模块取第一个校准DUT的单位作为标准，然后转换到其他模块相应的单位
        /// </summary>
        /// <param name="controllerRange">控制器 额定范围 </param>
        protected virtual void ValidPressureControllerRange(PressureRange controllerRange)
        {
            // The lower and upper values and the unit of the profile points range form the test
            // range that the controller range must cover.
            PressureRange calibrationProfilePointsRange = GetCalibrationProfilePointsPressureRange();
            double lower = calibrationProfilePointsRange.Down.P;
            double upper = calibrationProfilePointsRange.Up.P;
            string unit = calibrationProfilePointsRange.Unit.Name;

            // With overpressure enabled, only Positive or Bidirectional point ranges are checked.
            // Any other range type adds no messages in this branch.
            if (CalibrationProfile.IsOverPressure)
            {
                if (calibrationProfilePointsRange.RangeType == PressureRangeType.Positive ||
                    calibrationProfilePointsRange.RangeType == PressureRangeType.Bidirectional)
                {
                    // Only the upper bound is extended by OverPercent. For example, points 0 to 10
                    // with OverPercent 10 give an outer range of 0 to 10 × 1.1 = 11 in the same
                    // unit.
                    PressureRange outerRange = new PressureRange(lower, upper * (1 + CalibrationProfile.OverPercent * 0.01), unit);
                    // A null or empty controller range skips this check, but the external module
                    // check below still runs.
                    if (controllerRange != null && !controllerRange.IsEmpty()
                        && !controllerRange.IsOverrideRange(outerRange))
                    {
                        StringBuilder validateInfoFragment = new StringBuilder();
                        validateInfoFragment.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERPRESSUREFLOWOUT_CONTINUE"));
                        validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERPRESSURE"),
                            SetPointPressureRangeToString(outerRange)));
                        validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLLERRANGE"),
                            controllerRange.ToString()));

                        _ValidateDeviceMessageFragments.Add(validateInfoFragment);
                    }

                    // Asks which external pressure modules of the working controller cannot reach
                    // the outer range. Each entry maps a module key to that module's range.
                    Dictionary<string, PressureRange> outRanges
                        = GetOutRangeExternalPressureModule(WorkingPressureController, outerRange);

                    // In the overpressure case, every failing module is written into one shared
                    // fragment.
                    if (outRanges != null && outRanges.Count > 0)
                    {
                        StringBuilder validateInfoFragment = new StringBuilder();
                        foreach (KeyValuePair<string, PressureRange> item in outRanges)
                        {
                            validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERPRESSUREFLOWOUTEXMODULE_CONTINUE"), item.Key));
                            validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERPRESSURE"),
                                SetPointPressureRangeToString(outerRange)));
                            validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLLEREXMODULERANGE"),
                                item.Value.ToString()));
                            validateInfoFragment.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHECK_EXMODULE"));
                        }
                        _ValidateDeviceMessageFragments.Add(validateInfoFragment);
                    }
                }
            }
            else
            {
                // Without overpressure, the plain point range is the requirement.
                PressureRange collectPointRange = new PressureRange(lower, upper, unit);
                if (controllerRange != null && !controllerRange.IsEmpty()
                    && !controllerRange.IsOverrideRange(collectPointRange))
                {
                    StringBuilder validateInfoFragment = new StringBuilder();
                    validateInfoFragment.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUT_CONTINUE"));
                    validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTSETPOINT"),
                        SetPointPressureRangeToString(collectPointRange)));
                    validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLLERRANGE"),
                        controllerRange.ToString()));

                    _ValidateDeviceMessageFragments.Add(validateInfoFragment);
                }

                Dictionary<string, PressureRange> outRanges
                    = GetOutRangeExternalPressureModule(WorkingPressureController, collectPointRange);

                if (outRanges != null && outRanges.Count > 0)
                {
                    // Unlike the overpressure branch, each failing module gets its own fragment
                    // here.
                    foreach (KeyValuePair<string, PressureRange> item in outRanges)
                    {
                        StringBuilder validateInfoFragment = new StringBuilder();
                        validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUTEXMODULE_CONTINUE"),
                            item.Key));
                        validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTSETPOINT"),
                            SetPointPressureRangeToString(collectPointRange)));
                        validateInfoFragment.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLLEREXMODULERANGE"),
                            item.Value.ToString()));
                        validateInfoFragment.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHECK_EXMODULE"));
                        _ValidateDeviceMessageFragments.Add(validateInfoFragment);
                    }
                }
            }
        }

        /// <summary>
        /// 验证压力标准器设备是否可以工作。
        /// （设备是否具备数据调整校准要求的压力范围，是否支持压力标准的单位进行工作）
        /// 不支持返回false
        /// 设备限制信息打印在LoadMessageFragments集合里。
        /// </summary>
        /// <returns></returns>
        protected virtual Boolean InitializeWorkingReference()
        {
            // Only MachineException is caught and turned into false. Other exceptions propagate to
            // the caller.
            try
            {
                // Checking the panel count here protects the UUTTestPanels[0] access in the
                // adjustment branch below.
                if (TestConfiguration == null || UUTTestPanels.Count == 0)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TESTCONFIGURATIONISNULL");
                    });

                    return false;
                }

                // Holds the range the reference must serve: the adjustment range when adjusting,
                // otherwise the union of the profile ranges.
                PressureRange workPressureRange = PressureRange.Empty;

                if (IsStartAdjustment)
                {
                    if (UUTTestPanels[0].UUTInfo == null || !(UUTTestPanels[0].UUTInfo is PressureGaugeInfo))
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL");
                        });

                        return false;
                    }

                    workPressureRange = GetAdjustmentRange();
                }
                else
                {
                    if (CalibrationProfile == null)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                        });

                        return false;
                    }

                    workPressureRange = GetProfileRangeUnionOnSolutionInit();
                }

                // The same argument object is used both for the requirements check and for
                // InitializeDevice. InitializeDevice can store a failure in its
                // InitializeException.
                DeviceInitializationArgument deviceArgument = new DeviceInitializationArgument
                {
                    UUTPressureRange = workPressureRange,
                    UUTType = TestConfiguration.UUTType,
                    InterfaceTypes = new List<Type>()
                    {
                        typeof(IPressureGauge),
                    },
                    WorkMode = GlobalParam.Instance.WorkMode,
                };

                // A real, non-virtual reference is set up through its device. Otherwise only the
                // display precision is derived, in the else branch further down.
                if (WorkingReference != null
                    && WorkingReference.CommInstance != null
                    && !WorkingReference.CommInstance.IsVirtualed)
                {
                    // Test mode returns at once, so no decimal places are set and
                    // SetUUTTestPanelReferenceDecimalDigits is not called.
                    if (SystemTestDevice.IsTestMode)
                    {
                        return true;
                    }

                    // Contains is a substring test against the stored DeviceNo. If the device
                    // reports a code the stored record does not hold, the record is looked up
                    // again by reference ID and code.
                    string deviceNo = WorkingReference.CommInstance.GetDeviceCode();
                    if (!WorkingReference.LabDeviceInfo.DeviceNo.Contains(deviceNo))
                    {
                        WorkingReference.LabDeviceInfo
                            = LabDeviceDAO.GetLabDeviceByDeviceNo(WorkingReference.ID, deviceNo);
                        // When no record exists, a new one is built from the device itself. Inner
                        // module ranges are tried first, then a multi-range or single gauge range
                        // if PressureGauge_Range is still empty.
                        if (WorkingReference.LabDeviceInfo == null)
                        {
                            LabDevice testLabDevice = WorkingReference.CreateLabDeviceInstance();
                            testLabDevice.DeviceNo = deviceNo;

                            // 如果从没获取过 
                            if (string.IsNullOrEmpty(testLabDevice.PressureGauge_Range))
                            {
                                // 自动获取外扩模块量程
                                IGetInnerPressureModuleInfo pressureController
                                    = WorkingReference.CommInstance as IGetInnerPressureModuleInfo;
                                // Not every reference exposes inner module information, so this
                                // source is optional.
                                if (pressureController != null)
                                {
                                    List<PressureModuleInfo> pressureModuleInfos
                                        = pressureController.GetInnerPressureModuleInfo();
                                    List<PressureRange> modulePressureRanges
                                        = GetPressureRangeFromPressureModuleInfo(pressureModuleInfos);
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref testLabDevice, modulePressureRanges);
                                }

                            }

                            // 如果从没获取过 
                            if (string.IsNullOrEmpty(testLabDevice.PressureGauge_Range))
                            {
                                // 额定量程，需要先初始化，才能得到额定量程（比如一体机）.实验室无法获取
                                IMultiPressureRange multiPressureRange
                                    = WorkingReference.CommInstance as IMultiPressureRange;
                                IPressureGauge pressureGauge = WorkingReference.CommInstance as IPressureGauge;
                                // Multi-range devices supply all their ranges at once. A plain
                                // gauge is initialized first, then its single range is read.
                                if (multiPressureRange != null)
                                {
                                    MultiPressureRange multiRange = multiPressureRange.GetMultiPressureRange();
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref testLabDevice, multiRange.Ranges);
                                }
                                else if (pressureGauge != null)
                                {
                                    ISolutionDevice solutionDevice = WorkingReference.CommInstance;
                                    if (solutionDevice != null)
                                    {
                                        DeviceInitializationArgument deviceArgumentforlocaldevice = new DeviceInitializationArgument()
                                        {
                                            InterfaceTypes = new List<Type>()
                                            {
                                                typeof(IPressureGauge),
                                            },
                                            WorkMode = GlobalParam.Instance.WorkMode,
                                        };

                                        solutionDevice.InitializeDevice(deviceArgument);
                                    }
                                    PressureRange pressureRange = pressureGauge.GetPressureRange();
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref testLabDevice,
                                        new List<PressureRange>()
                                    {
                                        pressureRange
                                    });
                                }
                            }
                            // Serializes the technical indicators into the record. The new record
                            // replaces LabDeviceInfo only if the save succeeds, so on failure
                            // LabDeviceInfo stays null from the lookup above.
                            testLabDevice.TechnicalSpecification =
                            testLabDevice.TechnicalIndicatorManager.BuildXml();
                            // 20151209 数据保存无效，先这样解决，临时方案
                            if (LabDeviceDAO.Save(testLabDevice))
                                WorkingReference.LabDeviceInfo = testLabDevice; //将对象再封装会WorkingReference.LabDeviceInfo
                        }
                    }

                    // By default the reference's own record supplies the data length. The first
                    // real external device that acts as a pressure gauge takes its place and is
                    // flagged for the decimal places logic below.
                    bool hasExternalDevice = false;

                    LabDevice labDevice = WorkingReference.LabDeviceInfo;
                    if (WorkingReference.ExternalDevices != null && WorkingReference.ExternalDevices.Count > 0)
                    {
                        //将外部关联设备信息IEnumerable<LabDevice>，转换成ObservableCollection<ConfigurableDevice>
                        ObservableCollection<ConfigurableDevice> outsideConfigurableDevices = LabDeviceDAO.
                            GetConfigurableDevices(new ObservableCollection<LabDevice>(WorkingReference.ExternalDevices));
                        // The loop stops at the first match, so later external gauges are ignored.
                        if (outsideConfigurableDevices != null)
                        {
                            foreach (ConfigurableDevice cdevice in outsideConfigurableDevices)
                            {
                                if (cdevice.CommInstance != null && !cdevice.CommInstance.IsVirtualed)
                                {
                                    if (cdevice.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                    {
                                        labDevice = cdevice.LabDeviceInfo;
                                        hasExternalDevice = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // A data length is adopted only when it is present and at least 4. Otherwise
                    // PressureReferenceDataLength keeps its earlier value.
                    if (labDevice != null
                        && labDevice.PressureGauge_DataLength != null
                        && labDevice.PressureGauge_DataLength >= 4)
                    {
                        PressureReferenceDataLength = labDevice.PressureGauge_DataLength.Value;
                    }

                    // A reference that fails the requirements for the work range, UUT type and
                    // IPressureGauge interface aborts before initialization.
                    if (!WorkingReference.CommInstance.IsMeetTestRequirements(deviceArgument))
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS");
                        });

                        return false;
                    }

                    if (!WorkingReference.CommInstance.InitializeDevice(deviceArgument))
                    {
                        // Flattens the nested initialization exceptions into text, one device name
                        // line plus message per exception, for the error box.
                        string deviceDisplayName = deviceArgument.InitializeException == null
                            ? null
                            : deviceArgument.InitializeException.AsHierarchical(e => e.Children)
                            .ToString(e => WorkingPressureController.DeviceNameWithSequenceNumber + System.Environment.NewLine + e.Message, false);

                        string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED")
                            + System.Environment.NewLine + deviceDisplayName;

                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowError(errorMessage);
                        });

                        return false;
                    }

                    // When the reference is the controller itself, its keyboard was already
                    // handled in ValidPressureController.
                    if (WorkingPressureController != WorkingReference)
                    {
                        WorkingReference.CommInstance.LockKeyboard(true);
                    }

                    // 控制器和压力标准是一个对象
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null
                        && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController == WorkingReference
                        && !hasExternalDevice)
                    {
                        // A reference that is the controller, with no external gauge, reuses the
                        // controller's decimal places.
                        PressureReferenceDigitDecimals = PressureControllerDigitDecimals;
                    }
                    else
                    {
                        // With an external gauge, the controller decimals are only a default. They
                        // are replaced below whenever the gauge reports a non-empty range.
                        if (hasExternalDevice)
                            PressureReferenceDigitDecimals = PressureControllerDigitDecimals;
                        // 标准器和控制器是不一个对象
                        (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit(workPressureRange.Unit.Name);

                        PressureRange controllerRange
                            = (WorkingReference.CommInstance as IPressureGauge).GetPressureRange();
                        if (!controllerRange.IsEmpty())
                        {
                            // The gauge range is converted to the work unit, and decimal places
                            // are derived from that range together with the data length.
                            controllerRange = controllerRange.ConvertTo(workPressureRange.Unit);

                            // 标准器小数位
                            PressureReferenceDigitDecimals
                                = controllerRange.GetRoundDigits(PressureReferenceDataLength);
                        }
                    }
                }
                else
                {
                    // Without a real device, the data length defaults to 6 unless the selected
                    // measurement reference's record gives a value of at least 4.
                    int pressureReferenceDataLength = 6;
                    if (!string.IsNullOrEmpty(this.MeasurementReferenceDeviceID))
                    {
                        // Looks for the configured reference by DeviceID among UsingReferences. If
                        // there is no match, the default stays.
                        ConfigurableDevice referenceDevice = UsingReferences.FirstOrDefault(
                            t => t.LabDeviceInfo != null && t.LabDeviceInfo.DeviceID.Equals(MeasurementReferenceDeviceID));
                        LabDevice pressureReference = referenceDevice == null ? null : referenceDevice.LabDeviceInfo;
                        if (pressureReference != null && pressureReference.PressureGauge_DataLength != null
                        && pressureReference.PressureGauge_DataLength.Value >= 4)
                        {
                            pressureReferenceDataLength = pressureReference.PressureGauge_DataLength.Value;
                        }
                    }

                    PressureReferenceDataLength = pressureReferenceDataLength;

                    // Vacuum ranges use a fixed 4 decimal places, while other types derive them
                    // from the work range and the data length.
                    if (workPressureRange.RangeType != PressureRangeType.Vacuum)
                    {
                        PressureReferenceDigitDecimals = workPressureRange.GetRoundDigits(PressureReferenceDataLength);
                    }
                    else
                    {
                        PressureReferenceDigitDecimals = 4;//2020-05 衡器小数位太大
                    }
                    //20160321 根据PressureReferenceDigitDecimals
                    String[] dataInputFormats = new String[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
                    // The input step is 10 to the power of minus the decimals. For 3 decimals this
                    // is 0.001, with its leading "0." replaced by "." to give ".001".
                    PressureReferenceDataInputInterval =
                        DecimalDigitsRound.Round(Math.Pow(10, -PressureReferenceDigitDecimals), PressureReferenceDigitDecimals).Replace("0.", ".");
                    // The decimals index an eight-entry table, so they must lie between 0 and 7.
                    // For example, 3 selects "0.000".
                    PressureReferenceDataInputFormat = dataInputFormats[PressureReferenceDigitDecimals];
                }

                // 被动绑定，抽象层不知道校准数据界面，向下传递小数最大位数
                SetUUTTestPanelReferenceDecimalDigits();

                return true;
            }
            catch (Cal2.Exceptions.MachineException ex)
            {
                // The exception is logged, and the caller sees only false, without an error box.
                Cal2Logger.Instance.Exception(ex);

                return false;
            }
        }
    }
}
