/*
 * Prepares the working pressure controller and the parallel collector before a test run and
 * manages the controller's pressure slew rate. InitializeWorkingPressureController does this in
 * order. It first checks the external measure module, the external standard and the inner modules
 * that the controller reports against its ExternalDevices and InnerDevices lists. A new module is
 * looked up by serial number in the database, or a new record is built and saved for it, and the
 * solution devices and WorkingReference are then rebuilt. Next it checks the test configuration,
 * builds a DeviceInitializationArgument and initializes the real device, then derives the switch
 * capabilities, the control ranges and the manual input format.
 * InitializeWorkingPressureControllerRateProfile records the old rate in the configuration's rate
 * profile before applying the new one, so it must run before RestoreWorkingPressureControllerRate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Text;
using Cal2.Device.Base;
using Cal2.Device.Base.Exceptions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Core.Extensions;
using System.Timers;
using System.Windows;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.Helpers;
using System.Windows.Threading;
using System.Windows.Ink;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Windows.Media.Effects;
using Cal2.Wpf.Modules.LabDevices.Views;
using Cal2.Metro;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestProgram;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces.Electrics;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region Common Methods

        /// <summary>
        /// 此方法为align test 页面提供
        /// </summary>
        /// <returns></returns>
        protected virtual bool InitializeWorkingPressureController()
        {
            // The controller may be null; the reconciliation below is then skipped, the
            // configuration checks still run, and device initialization happens only with a
            // non-null, non-virtual comm instance.
            WorkingPressureController = GetWorkingPressureController();
            try
            {
				#region 获取内置模块信息 判断是否需要 加入工作标准
                // These flags record whether this call saw any external device (measure module or
                // standard) or any inner module; at the end they decide whether leftover device
                // lists on the controller are emptied.
                bool existExternalDevice = false;
                bool existInnerModule = false;
                if (WorkingPressureController != null)
                {
                    var commInstance = WorkingPressureController.CommInstance;
                    // Only comm instances that implement IPressureController can report external
                    // modules; other instances go straight to the inner-module step.
                    if (commInstance is IPressureController)
                    {
                        var pressureController = commInstance as IPressureController;
                        
                        IAutoApplyExternalPressureModuleForMeasure autoApplyExternalModule = commInstance as IAutoApplyExternalPressureModuleForMeasure;
                        if (autoApplyExternalModule != null)
                        {
                            // The update flag is switched on before the external module info is
                            // read.
                            autoApplyExternalModule.IsUpdateExternalPressureModuleInfo = true;
                            var pmInfo = pressureController.GetExtenalPressureModuleInfo();
                            // A missing or empty serial number counts as no external module
                            // attached; the serial number is the key used to match lab devices
                            // both in the controller's list and in the database.
                            if (pmInfo != null && !String.IsNullOrEmpty(pmInfo.SerialNumber))
                            {
                                existExternalDevice = true;
                                LabDevice __externalModuleLabDevice = null;
                                if (WorkingPressureController.ExternalDevices != null)
                                {
                                    // Known modules are matched by DeviceNo in the controller's
                                    // own list first, so a module seen before is reused without a
                                    // database lookup.
                                    __externalModuleLabDevice = WorkingPressureController.ExternalDevices.FirstOrDefault(t => t.DeviceNo == pmInfo.SerialNumber);
                                }
                                
                                if (__externalModuleLabDevice == null)
                                {
                                    // Creating the list when it is null keeps the Clear and Add
                                    // calls below from failing on a controller that has never had
                                    // external devices.
                                    if (WorkingPressureController.ExternalDevices == null) WorkingPressureController.ExternalDevices = new List<LabDevice>();

                                    // 当根据模块信息查不到设备名称时，会在列表中清空原有数据，再根据模块信息创建临时设备，不能被重用 
                                    WorkingPressureController.ExternalDevices.Clear();

                                    // 根据序列号查询 指定的 数据库里的设备
                                    __externalModuleLabDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(pmInfo.SerialNumber);
                                    // A database record is attached as it is; the else branch
                                    // builds and stores a new one.
                                    if (__externalModuleLabDevice != null)
                                    {
                                        WorkingPressureController.ExternalDevices.Add(__externalModuleLabDevice);
                                    }
                                    else
                                    {
                                        // 数据库里没有此设备，创建设备
                                        __externalModuleLabDevice = WorkingPressureController.CreateExtenalPressureModuleInstance(pmInfo);
                                        var pressureRanges = GetPressureRangeFromPressureModuleInfo(pmInfo);
                                        // Accuracy indicators for the new record come from the
                                        // ranges the module reports; the ref parameter lets the
                                        // helper replace the instance, and BuildXml then stores
                                        // the indicators as the TechnicalSpecification text.
                                        LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref __externalModuleLabDevice, pressureRanges);
                                        __externalModuleLabDevice.TechnicalSpecification = __externalModuleLabDevice.TechnicalIndicatorManager.BuildXml();

                                        // DeviceNo is set to the serial number so later lookups,
                                        // both FirstOrDefault on the list and
                                        // GetLabDeviceByDeviceNo, find this record.
                                        __externalModuleLabDevice.DeviceNo = pmInfo.SerialNumber;

                                        // The record is attached only when saving succeeds; on a
                                        // failed save the local variable still holds the unsaved
                                        // record, so the reference update below still uses it.
                                        if (LabDeviceDAO.Save(__externalModuleLabDevice))
                                        {
                                            WorkingPressureController.ExternalDevices.Add(__externalModuleLabDevice);
                                        }
                                    }

                                    // The solution devices are rebuilt after the controller's list
                                    // changes, before the working reference is computed from them.
                                    InitializeUsingSolutionDevices();
                                }

                                if (__externalModuleLabDevice != null)
                                {
                                    // The rebuilt reference gets this exact record in its first
                                    // external slot when that slot exists and is non-null;
                                    // WorkingReference is assigned even when the slot could not be
                                    // replaced.
                                    var pressureReference = GetWorkingPressureReferences(null);
                                    if (pressureReference != null && pressureReference.ExternalDevices != null
                                        && pressureReference.ExternalDevices.Count > 0
                                        && pressureReference.ExternalDevices[0] != null)
                                        pressureReference.ExternalDevices[0] = __externalModuleLabDevice;
                                    WorkingReference = pressureReference;
                                }
                            }
                        }

                        //标准器的设备检测
                        var deviceInfo = pressureController.GetExtenalPressureStandardDeviceInfo();

                        // The external standard takes the same steps as the external module and
                        // shares existExternalDevice. It does not need the auto-apply interface
                        // and does not clear ExternalDevices, so a module added above stays
                        // alongside it.
                        if (deviceInfo != null && !String.IsNullOrEmpty(deviceInfo.SerialNumber))
                        {
                            existExternalDevice = true;
                            LabDevice __externalModuleLabDevice = null;
                            if (WorkingPressureController.ExternalDevices != null)
                            {
                                __externalModuleLabDevice = WorkingPressureController.ExternalDevices.FirstOrDefault(t => t.DeviceNo == deviceInfo.SerialNumber);
                            }

                            if (__externalModuleLabDevice == null)
                            {
                                if (WorkingPressureController.ExternalDevices == null) WorkingPressureController.ExternalDevices = new List<LabDevice>();

                                // 根据序列号查询 指定的 数据库里的设备
                                __externalModuleLabDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(deviceInfo.SerialNumber);
                                if (__externalModuleLabDevice != null)
                                {
                                    WorkingPressureController.ExternalDevices.Add(__externalModuleLabDevice);
                                }
                                else
                                {
                                    // 数据库里没有此设备，创建设备
                                    __externalModuleLabDevice = WorkingPressureController.CreateExtenalPressureModuleInstance(deviceInfo);
                                    var pressureRanges = GetPressureRangeFromPressureModuleInfo(deviceInfo);
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref __externalModuleLabDevice, pressureRanges);
                                    __externalModuleLabDevice.TechnicalSpecification = __externalModuleLabDevice.TechnicalIndicatorManager.BuildXml();

                                    __externalModuleLabDevice.DeviceNo = deviceInfo.SerialNumber;

                                    if (LabDeviceDAO.Save(__externalModuleLabDevice))
                                    {
                                        WorkingPressureController.ExternalDevices.Add(__externalModuleLabDevice);
                                    }

                                    
                                }
                                // The rebuild runs whether the record came from the database, was
                                // saved or failed to save.
                                InitializeUsingSolutionDevices();
                            }

                            if (__externalModuleLabDevice != null)
                            {
                                var pressureReference = GetWorkingPressureReferences(null);
                                if (pressureReference != null && pressureReference.ExternalDevices != null
                                    && pressureReference.ExternalDevices.Count > 0
                                    && pressureReference.ExternalDevices[0] != null)
                                    pressureReference.ExternalDevices[0] = __externalModuleLabDevice;
                                WorkingReference = pressureReference;
                            }
                        }
                    }

                    // Inner modules are checked only when the configuration does not pin a
                    // specified reference and asks for inner module info; otherwise
                    // existInnerModule stays false and any old inner devices are dropped below.
                    if (!TestConfiguration.IsUsingSpecifiedReference && TestConfiguration.IsAddInnerModuleInfo)
                    {
                        var innerModule = commInstance as IGetInnerPressureModuleInfo;
                        if (innerModule != null)
                        {
                            var pmInfos = innerModule.GetInnerPressureModuleInfo();
                            if (pmInfos != null && pmInfos.Count > 0)
                            {
                                // Every reported module sets existInnerModule, known or not, but
                                // only unknown ones trigger the lookup, the possible save and a
                                // rebuild. InitializeUsingSolutionDevices is never cleared here,
                                // so known modules stay. Example: if A and B are reported and only
                                // A is listed, only B is looked up and the solution is rebuilt
                                // once.
                                foreach (var pmInfo in pmInfos)
                                {
                                    existInnerModule = true;
                                    LabDevice __innerModuleLabDevice = null;
                                    if (WorkingPressureController.InnerDevices != null && WorkingPressureController.InnerDevices.Count > 0)
                                    {
                                        __innerModuleLabDevice = WorkingPressureController.InnerDevices.FirstOrDefault(t => t.DeviceNo == pmInfo.SerialNumber);
                                    }

                                    if (__innerModuleLabDevice == null)
                                    {
                                        if (WorkingPressureController.InnerDevices == null) WorkingPressureController.InnerDevices = new List<LabDevice>();

                                        // 先查找数据库里 是否已经保存了
                                        __innerModuleLabDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(pmInfo.SerialNumber);
                                        if (__innerModuleLabDevice != null)
                                        {
                                            WorkingPressureController.InnerDevices.Add(__innerModuleLabDevice);
                                        }
                                        else
                                        {
                                            // 数据库无此设备，新建一个
                                            __innerModuleLabDevice = WorkingPressureController.CreateExtenalPressureModuleInstance(pmInfo);
                                            var pressureRanges = GetPressureRangeFromPressureModuleInfo(pmInfo);
                                            LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref __innerModuleLabDevice, pressureRanges);
                                            __innerModuleLabDevice.DeviceNo = pmInfo.SerialNumber;
                                            __innerModuleLabDevice.TechnicalSpecification = __innerModuleLabDevice.TechnicalIndicatorManager.BuildXml();

                                            if(LabDeviceDAO.Save(__innerModuleLabDevice))
                                            {
                                                WorkingPressureController.InnerDevices.Add(__innerModuleLabDevice);
                                            }
                                        }
                                        InitializeUsingSolutionDevices();
                                        // The reference is recomputed after each newly added inner
                                        // module, so two new modules cause two rebuilds.
                                        WorkingReference = GetWorkingPressureReferences(null);
                                    }
                                }
                            }
                        }
                    }
                    // When no inner module was reported in this call, inner devices left from an
                    // earlier call are replaced by an empty list and the solution and reference
                    // are rebuilt without them.
                    if (!existInnerModule && WorkingPressureController.InnerDevices != null
                        && WorkingPressureController.InnerDevices.Count > 0)
                    {
                        WorkingPressureController.InnerDevices = new List<LabDevice>();
                        InitializeUsingSolutionDevices();
                        WorkingReference = GetWorkingPressureReferences(null);
                    }
                    // Likewise, if neither an external module nor a standard was reported,
                    // leftover external devices are dropped and the reference is rebuilt.
                    if (!existExternalDevice && WorkingPressureController.ExternalDevices != null
                        && WorkingPressureController.ExternalDevices.Count > 0)
                    {
                        WorkingPressureController.ExternalDevices = new List<LabDevice>();
                        InitializeUsingSolutionDevices();
                        WorkingReference = GetWorkingPressureReferences(null);
                    }
                }
                #endregion
				
                // These checks run after the reconciliation above, so the controller's device
                // lists may already have changed when the method returns false here.
                if (TestConfiguration == null || UUTTestPanels.Count == 0)
                {
                    DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TESTCONFIGURATIONISNULL"));
                    return false;
                }

                // Defaults only; each branch below overwrites all four values.
                PressureRange adjRange = PressureRange.Empty;
                Pressure adjustmentLowerSetPoint = Pressure.Empty;
                Pressure adjustmentUpperSetPoint = Pressure.Empty;
                PressureSensorType pressureType = PressureSensorType.Unknow;

                // Adjustment mode requires the first panel's UUT to be a PressureGaugeInfo and
                // takes range, set points and sensor type from the adjustment settings;
                // calibration mode requires a profile.
                if (IsStartAdjustment)
                {
                    //Adjust;
                    if (UUTTestPanels[0].UUTInfo == null || !(UUTTestPanels[0].UUTInfo is PressureGaugeInfo))
                    {
                        DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL"));
                        return false;
                    }

                    adjRange = GetAdjustmentRange();
                    adjustmentLowerSetPoint = adjRange.Down;
                    adjustmentUpperSetPoint = adjRange.Up;
                    pressureType = GetAdjustmentPressureType();
                }
                else
                {
                    //CalibrationProfile
                    if (CalibrationProfile == null)
                    {
                        DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL"));
                        return false;
                    }

                    // In calibration mode the UUT range and the set points come from different
                    // sources: the range is the profile union, while the lower and upper set
                    // points are the range of the profile's own points.
                    adjRange = GetProfileRangeUnionOnSolutionInit();

                    var customProfileRange = GetCalibrationProfilePointsPressureRange();
                    adjustmentLowerSetPoint = customProfileRange.Down;
                    adjustmentUpperSetPoint = customProfileRange.Up;
                    pressureType = GetDUTPressureType();
                }

                // The argument restricts the device to IPressureController and carries the range,
                // set points and sensor type chosen above; IsMeetTestRequirements gets it first,
                // then InitializeDevice, which may set InitializeException on failure.
                DeviceInitializationArgument initializationArgument = new DeviceInitializationArgument
                {
                    UUTPressureRange = adjRange,
                    UUTType = TestConfiguration.UUTType,
                    InterfaceTypes = new List<Type>
                {
                    typeof(IPressureController)
                },
                    WorkMode = GlobalParam.Instance.WorkMode,
                    EnabledPressureMultiplexSwitch = EnabledPressureMultiplexSwitch,
                    LowerSetPoint = adjustmentLowerSetPoint,
                    UpperSetPoint = adjustmentUpperSetPoint,
                    PressureType = pressureType
                };

                // The sub-type comes from the first panel only and is set only when its UUT info
                // is a pressure gauge; otherwise SubUUTType stays unset.
                PressureGaugeInfo pressureGauge = UUTTestPanels[0].UUTInfo as PressureGaugeInfo;
                if (pressureGauge != null)
                {
                    initializationArgument.SubUUTType = pressureGauge.SubUUTType;
                }

                // Everything below runs only for a real comm instance; with no controller or a
                // virtual one the method returns true without initializing the device.
                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed) //虚拟设备
                {
                    //目前不可用虚拟设备，只能使用TDAP或TestMode.
                    if (SystemTestDevice.IsTestMode)
                    {
                        // In test mode the method succeeds before any requirement check or
                        // initialization, leaving capability flags, ranges and formats as they
                        // were.
                        return true;
                    }

                    // A data length from the lab device info replaces PressureControllerDataLength
                    // only when it is set and at least 4; otherwise the current value is kept.
                    if (WorkingPressureController.LabDeviceInfo != null && WorkingPressureController.LabDeviceInfo.PressureGauge_DataLength != null
                        && WorkingPressureController.LabDeviceInfo.PressureGauge_DataLength >= 4)
                    {
                        PressureControllerDataLength = (int)WorkingPressureController.LabDeviceInfo.PressureGauge_DataLength;
                    }

                    // Requirements must pass before InitializeDevice is attempted.
                    if (!WorkingPressureController.CommInstance.IsMeetTestRequirements(initializationArgument))
                    {
                        DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS"));
                        return false;
                    }

                    #region 加载控制压力模块切换的数据

                    if (!WorkingPressureController.CommInstance.InitializeDevice(initializationArgument))
                    {
                        // The exception and its Children are flattened into text, each entry
                        // prefixed with the controller's name and sequence number; with no
                        // exception the text is null and the message shows only the localized
                        // line.
                        string initErrmessage = initializationArgument.InitializeException?.AsHierarchical(e => e.Children)
                         .ToString(e => $"{WorkingPressureController.DeviceNameWithSequenceNumber}{System.Environment.NewLine}{e.Message}");

                        string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine + initErrmessage;

                        DispatcherInvoke(() => ACalMessageBox.ShowError(errorMessage));
                        return false;
                    }

                    //判断压控器类型 是否可切换控制/测量模块/量程
                    IsAllowControllerSwitchRangeMode = WorkingPressureController.CommInstance is IManualSwitchPressureControllerRangeMode;
                    IsAllowControllerSwitchControlModule = WorkingPressureController.CommInstance is IManualSwitchControlPressureModule;
                    IsAllowSwitchMeasureModule = WorkingPressureController.CommInstance is IManualSwitchMeasurePressureModule;

                    var manualSwitchController = WorkingPressureController.CommInstance as IManualSwitchControlPressureModule;
                    // Reset on every call so only the control module that is current now is
                    // listed.
                    ControllerUsedExternalControlModules = new List<LabDevice>();
                    if (manualSwitchController != null)
                    {
                        var controlModuleInfo = manualSwitchController.GetCurrentControlModuleInfo();
                        // Only a control module in the Electrical or Optional position with a
                        // serial number is recorded; other positions leave the list empty.
                        if (new PressureModulePosition[] { PressureModulePosition.Electrical, PressureModulePosition.Optional }.Contains(controlModuleInfo.Position)
                            && !String.IsNullOrEmpty(controlModuleInfo.SerialNumber))
                        {
                            // The control module's fields are copied into a single-range
                            // PressureModuleInfo so the same creation and indicator helpers used
                            // for external modules can build its record.
                            PressureModuleInfo pmInfo = new PressureModuleInfo { IsMutilRange = false, Name = controlModuleInfo.Name, Position = controlModuleInfo.Position, Range = controlModuleInfo.Range, SerialNumber = controlModuleInfo.SerialNumber };

                            LabDevice __controlModuleLabDevice = null;
                            if (WorkingPressureController.ExternalDevices != null)
                                __controlModuleLabDevice = WorkingPressureController.ExternalDevices.FirstOrDefault(t => t.DeviceNo == pmInfo.SerialNumber);

                            // The lookup order is the controller's external devices, then the
                            // database, then a new saved record. The result goes only into
                            // ControllerUsedExternalControlModules, not into ExternalDevices, and
                            // the result of Save does not decide whether it is added.
                            if (__controlModuleLabDevice == null)
                            {
                                __controlModuleLabDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(pmInfo.SerialNumber);
                                if (__controlModuleLabDevice == null)
                                {
                                    __controlModuleLabDevice = WorkingPressureController.CreateExtenalPressureModuleInstance(pmInfo);
                                    var pressureRanges = GetPressureRangeFromPressureModuleInfo(pmInfo);
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref __controlModuleLabDevice, pressureRanges);
                                    __controlModuleLabDevice.TechnicalSpecification = __controlModuleLabDevice.TechnicalIndicatorManager.BuildXml();

                                    __controlModuleLabDevice.DeviceNo = pmInfo.SerialNumber;

                                    LabDeviceDAO.Save(__controlModuleLabDevice);
                                }
                            }
                            if (__controlModuleLabDevice != null) ControllerUsedExternalControlModules.Add(__controlModuleLabDevice);
                        }
                    }

                    // The list is new here, so the duplicate check below cannot match; the current
                    // control range is added whenever it is non-null and non-empty.
                    WorkingPressureControllerUsingRange = new List<PressureRange>();
                    if (WorkingPressureController.CommInstance is IMultiControlModuleOrRange)
                    {
                        var currentPressureRange = (WorkingPressureController.CommInstance as IMultiControlModuleOrRange).GetCurrentInnerModuleControlRange();
                        if (currentPressureRange != null && !currentPressureRange.IsEmpty() && WorkingPressureControllerUsingRange.FindIndex(r => r.Up == currentPressureRange.Up && r.Down == currentPressureRange.Down) == -1)
                        {
                            // Stored in the unit of adjRange, the same unit the controller range
                            // is converted to below.
                            WorkingPressureControllerUsingRange.Add(currentPressureRange.ConvertTo(adjRange.Unit));
                        }
                    }


                    #endregion End

                    if (WorkingPressureController.LabDeviceInfo != null && WorkingPressureController.LabDeviceInfo.PressureGauge_DataLength != null
                        && WorkingPressureController.LabDeviceInfo.PressureGauge_DataLength >= 4)
                    {
                        PressureControllerDataLength = (int)WorkingPressureController.LabDeviceInfo.PressureGauge_DataLength;
                    }

                    // Measure-module switching starts a new list of used measure modules and
                    // records the current measure module; control-module switching records the
                    // current control module.
                    if (IsAllowSwitchMeasureModule)
                    {
                        WorkingPressureControllerUsingMeasureModules = new List<SwitchableMeasureModuleInfo>();
                        CurrentMeasureModule = (WorkingPressureController.CommInstance as IManualSwitchMeasurePressureModule).GetCurrentMeasureModuleInfo();
                    }

                    if (IsAllowControllerSwitchControlModule)
                        ControllerCurrentControlModule = (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();

                    // A null set-point range fails the initialization with the generic localized
                    // message and no exception detail.
                    var controllerRange = (WorkingPressureController.CommInstance as IPressureController).SetPointRange;
                    if (controllerRange == null)
                    {
                        string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED");
                        DispatcherInvoke(() => ACalMessageBox.ShowError(errorMessage));
                        return false;
                    }

                    // For ICustomDevice instances the rated range replaces the set-point range,
                    // and a null rated range becomes Empty, which skips the format setup below
                    // instead of failing.
                    if (WorkingPressureController.CommInstance as ICustomDevice != null)
                    {
                        controllerRange = (WorkingPressureController.CommInstance as IPressureController).RatedRange;
                        if (controllerRange == null) controllerRange = PressureRange.Empty;
                    }

                    // With an empty range, ManualControlPressureStringFormat and
                    // ManualControlPressureInputInterval keep their earlier values.
                    if (!controllerRange.IsEmpty())
                    {
                        controllerRange = controllerRange.ConvertTo(adjRange.Unit);
                        // The decimals follow from the controller range in the UUT unit and the
                        // data length; the value indexes both arrays below, which have eight
                        // entries, so it must lie between 0 and 7.
                        PressureControllerDigitDecimals = controllerRange.GetRoundDigits(PressureControllerDataLength);

                        string[] formatWorkControll = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
                        string[] stepWorkControll = new string[] { "0", ".1", ".01", ".001", ".0001", ".00001", ".000001", ".0000001" };

                        // Example: 3 decimals gives the format "0.000" and the input step ".001";
                        // 0 decimals gives "0" and "0".
                        ManualControlPressureStringFormat = formatWorkControll[PressureControllerDigitDecimals];
                        ManualControlPressureInputInterval = stepWorkControll[PressureControllerDigitDecimals];
                    }
                }
                return true;
            }
            catch (MachineException e)
            {
                // Only MachineException is logged and turned into false; other exceptions reach
                // the caller.
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// 设置SlewRate
        /// </summary>
        protected virtual void InitializeWorkingPressureControllerRateProfile()
        {
            // SlewRateValueType picks between a numeric pressure rate and a SlewRateMode; the
            // matching old value is stored in the rate profile for
            // RestoreWorkingPressureControllerRate.
            if (TestConfiguration != null && TestConfiguration.PressureControlRateProfile != null)
            {
                if (TestConfiguration.PressureControlRateProfile.SlewRateValueType)
                {
                    var currentValue = (WorkingPressureController.CommInstance as IPressureController).GetPressureRate<Pressure>();

                    TestConfiguration.PressureControlRateProfile.OldPressureRate = currentValue;
                }
                else
                {
                    var currentMode = (WorkingPressureController.CommInstance as IPressureController).GetPressureRate<SlewRateMode>();
                    TestConfiguration.PressureControlRateProfile.OldSlewRateMode = currentMode;
                }
            }

            // Applied even without a rate profile; the setter then does nothing.
            SetWorkingPressureControllerRate();
        }

        /// <summary>
        /// 设置当前SlewRate
        /// </summary>
        protected virtual void SetWorkingPressureControllerRate()
        {
            if (TestConfiguration != null && TestConfiguration.PressureControlRateProfile != null)
            {
                // ApplyDefaultType sets the default mode and ignores the new values configured in
                // the profile.
                if (TestConfiguration.PressureControlRateProfile.ApplyDefaultType)
                    (WorkingPressureController.CommInstance as IPressureController).SetSlewrate(SlewRateMode.Default);
                else
                {
                    bool setResult = false;
                    if (TestConfiguration.PressureControlRateProfile.SlewRateValueType)
                    {
                        var currentRange = (WorkingPressureController.CommInstance as IPressureController).GetSlewrateRange();
                        // The new rate is a percentage of the device's slew rate range:
                        // NewSlewRatePercent 25 becomes 0.25 passed to GetPressureByPercent.
                        setResult = (WorkingPressureController.CommInstance as IPressureController).SetSlewrateValue(currentRange.GetPressureByPercent(TestConfiguration.PressureControlRateProfile.NewSlewRatePercent / 100d));
                    }
                    else
                        setResult = (WorkingPressureController.CommInstance as IPressureController).SetSlewrate(TestConfiguration.PressureControlRateProfile.NewSlewRateMode);

                    // If the device rejects the chosen value or mode, the controller is set to the
                    // default mode.
                    if (!setResult) (WorkingPressureController.CommInstance as IPressureController).SetSlewrate(SlewRateMode.Default);
                }
            }
        }

        /// <summary>
        /// 还原工作压力控制器的SlewRate
        /// </summary>
        protected virtual void RestoreWorkingPressureControllerRate()
        {
            if (TestConfiguration != null && TestConfiguration.PressureControlRateProfile != null)
            {
                // The same SlewRateValueType flag picks which stored old value to write back; if
                // the flag changed after initialization, the other old field is used.
                if (TestConfiguration.PressureControlRateProfile.SlewRateValueType)
                    (WorkingPressureController.CommInstance as IPressureController).SetSlewrateValue(TestConfiguration.PressureControlRateProfile.OldPressureRate);
                else
                    (WorkingPressureController.CommInstance as IPressureController).SetSlewrate(TestConfiguration.PressureControlRateProfile.OldSlewRateMode);
            }
        }

        /// <summary>
        /// Returns true without doing anything when the parallel collector is disabled or none is
        /// found, so callers treat an absent collector as success.
        /// </summary>
        protected virtual bool InitializeWorkingParallelCollector()
        {

            if (!EnabledParallelCollector) return true;

            WorkingParallelCollector = GetWorkingParallelCollector();

            if (WorkingParallelCollector == null) return true;
            try
            {

                // This check runs only when a collector exists, since the early returns above come
                // first.
                if (TestConfiguration == null || UUTTestPanels.Count == 0)
                {
                    DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TESTCONFIGURATIONISNULL"));
                    return false;
                }

                // Only IParallelCollector is requested; no ranges or set points are passed to the
                // collector.
                DeviceInitializationArgument initArgs = new DeviceInitializationArgument()
                {
                    UUTType = TestConfiguration.UUTType,
                    InterfaceTypes = new List<Type>()
                {
                    typeof (IParallelCollector),
                },
                    WorkMode = GlobalParam.Instance.WorkMode,
                };

                // Virtual collectors are accepted with no requirement check, initialization or
                // keyboard lock.
                if (WorkingParallelCollector != null && WorkingParallelCollector.CommInstance != null && !WorkingParallelCollector.CommInstance.IsVirtualed) //虚拟设备
                {
                    if (!WorkingParallelCollector.CommInstance.IsMeetTestRequirements(initArgs))
                    {
                        DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS"));
                        return false;
                    }

                    initArgs.ParallelBoardParameterList = new ObservableCollection<ParallelCollectorBoardParameterInfo>();

                    foreach (ParallelCollectorBoardParameterViewModel parallelBoardPara in ParallelCollectorBoardParameters)
                    {
                        // Unchecked boards have all channels disabled; checked boards enable only
                        // channels with a DUT assigned. Example: a checked board with three
                        // channels, two with DUTInfo, ends with two enabled.
                        if (!parallelBoardPara.IsChecked)
                        {
                            parallelBoardPara.ChannelInfoList.ForEach(t => t.Enable = false);
                        }
                        else
                        {
                            // Each channel entry is cast to
                            // ParallelCollectorChannelParameterViewModel; another type would throw
                            // InvalidCastException, which the catch below does not handle.
                            parallelBoardPara.ChannelInfoList.ForEach(t => t.Enable = ((ParallelCollectorChannelParameterViewModel)t).DUTInfo == null ? false : true);
                        }

                        // Every board is added, checked or not; unchecked boards go in with all
                        // channels disabled.
                        initArgs.ParallelBoardParameterList.Add(parallelBoardPara);
                    }

                    if (!WorkingParallelCollector.CommInstance.InitializeDevice(initArgs))
                    {
                        // The exception hierarchy is flattened into the message the same way as
                        // for the pressure controller.
                        string initErrmessage = initArgs.InitializeException?.AsHierarchical(e => e.Children)
                         .ToString(e => $"{WorkingPressureController.DeviceNameWithSequenceNumber}{System.Environment.NewLine}{e.Message}");

                        string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine + initErrmessage;

                        DispatcherInvoke(() => ACalMessageBox.ShowError(errorMessage));
                        return false;
                    }

                    // The keyboard is locked only after a successful initialization, and
                    // IsParallelCollectorLockedScreen records that it was.
                    WorkingParallelCollector.CommInstance.LockKeyboard(true);
                    IsParallelCollectorLockedScreen = true;
                }
                return true;
            }
            catch (MachineException e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        protected virtual bool InitializeUUTReadingDevice()
        {
            // The base version does no UUT reading device setup and reports success; derived view
            // models can override it.
            return true;
        }
        #endregion
    }
}
