/*
 * Prepares the meter that reads each unit under test in a pressure transmitter test program, and
 * reports whether testing can go on. When the instrument recognizer is on, it returns true at
 * once. In parallel-collector mode it only flags panels by transmitter type. Otherwise it checks
 * HART support and may power the transmitter through the first panel's meter. It checks
 * remote-communication firmware for the multiplex-switch modes, then walks every panel to validate
 * its meter, set the measuring gear, connect fieldbus or poll HART, apply supply power and lock
 * the meter keyboard. After the loop it checks addresses or HART identifiers and may send one
 * measuring-gear batch to the switch; any failure queues an error message and returns false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Selbera.Domain;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DataAccess;
using System.Threading;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    public abstract partial class PressureTransmitterTestProgramViewModelBase : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Returns false only after queuing an error for display or catching an exception. Along
        /// the way it rewrites each panel's IsValidMultimeter, NoSupportMultimeterPrompt and
        /// HartIdentifier, which stay set for the rest of the program.
        /// </summary>
        protected override bool InitializeUUTReadingDevice()
        {
            // Recognizer mode skips every check and leaves all panel flags as they already were.
            if (this.EnabledInstrumentReconginer)
                return true;
            else if (base.EnabledParallelCollector)
            {
                // In parallel-collector mode only the transmitter type decides validity.
                // General and HART panels are marked readable and all others are not,
                // with no device queried and no power or range set.
                foreach (UUTTestPanelViewModelBase item in base.UUTTestPanels)
                {
                    var testPanelViewModel = item as PressureTransmitterTestPanelViewModelBase;
                    var uutInfo = item.UUTInfo as PressureTransmitterInfo;
                    if (uutInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_GENERAL || uutInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART)
                    {
                        testPanelViewModel.IsValidMultimeter = true;
                    }
                    else
                    {
                        testPanelViewModel.IsValidMultimeter = false;
                    }
                }
                // Returns true whatever flags were set, even when no panel ended up readable.
                return true;
            }
            // Device-call exceptions that the inner handlers do not catch end in the outer catch,
            // which logs them and returns false.
            try
            {
                // This check runs before any device is touched. A working multimeter without HART
                // calibration support therefore stops the whole setup with no power applied.
                if (!this.WorkingMultimeterSupportCalHART)
                {
                    // DispatcherBeginInvoke only queues the message box, so the method returns
                    // false without waiting for the user to close it.
                    this.DispatcherBeginInvoke(() =>
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CANTCHECKHARTTRANS"));
                    });
                    return false;
                }
                // Both handles stay null unless the first panel's meter is a real, non-virtual
                // device that implements the matching interface. The HART and fieldbus multiplex
                // branches below call through them.
                IHartTransmitterRemoteComm hart = null;
                IFieldbusTransmitterWithTransmission fieldBus = null;
                // Only the first panel's meter is used for the remote-comm handles and the
                // additional supply. An empty panel list or a first panel of another type throws
                // here, and the outer catch turns that into false.
                var wkPressureRemoteCommC = ((PressureTransmitterTestPanelViewModelBase)this.UUTTestPanels[0]).WorkingMultimeter;
                if (wkPressureRemoteCommC != null
                && wkPressureRemoteCommC.CommInstance != null
                && !wkPressureRemoteCommC.CommInstance.IsVirtualed)
                {
                    hart = wkPressureRemoteCommC.CommInstance as IHartTransmitterRemoteComm;
                    fieldBus = wkPressureRemoteCommC.CommInstance as IFieldbusTransmitterWithTransmission;
                }
                //附加电源输出
                if (base.EnabledPressureMultiplexSwitch && wkPressureRemoteCommC != null
                    && wkPressureRemoteCommC.CommInstance != null
                    && !wkPressureRemoteCommC.CommInstance.IsVirtualed)
                {
                    // Failures while applying the additional supply are passed to ExceptionHelper
                    // and do not stop initialization.
                    try
                    {
                        var testPanelViewModel = this.UUTTestPanels[0] as PressureTransmitterTestPanelViewModelBase;
                        // Manual supply skips this block. For any other supply type, the device
                        // first selects its additional supply for the transmitter type ID, and
                        // only VoltageOutputSuppluy also sources a value.
                        if (testPanelViewModel != null
                        && (testPanelViewModel.UUTInfo as PressureTransmitterInfo) != null
                        && (this.CalibrationProfile as PressureTransmitterCalibrationProfile) != null
                        && (this.CalibrationProfile as PressureTransmitterCalibrationProfile).PowerSupplyType != PressureTransmitterSupplyType.ManualPowerSupply)
                        {
                            IPressureTransmitterAdditionalPowerSupply pressureAdditional = testPanelViewModel.WorkingMultimeter.CommInstance as IPressureTransmitterAdditionalPowerSupply;
                            if (pressureAdditional != null)
                            {
                                pressureAdditional.SetAdditionalPowersupply((testPanelViewModel.UUTInfo as PressureTransmitterInfo).TransmitterType.UUTTypeID);
                            }
                            if ((this.CalibrationProfile as PressureTransmitterCalibrationProfile).PowerSupplyType == PressureTransmitterSupplyType.VoltageOutputSuppluy)
                            {
                                IMultiSource multiSource = testPanelViewModel.WorkingMultimeter.CommInstance as IMultiSource;
                                // A value is sourced only when the device offers a source for the
                                // profile's unit and the value is not NaN. For example, a value of
                                // 24 with a unit of V gives a 24 V output only if
                                // IsContainSourceType accepts that unit.
                                if (multiSource != null && multiSource.IsContainSourceType(SourceType.ParseByUnit((this.CalibrationProfile as PressureTransmitterCalibrationProfile).PowerSupplyUnit))
                                    && !double.IsNaN((this.CalibrationProfile as PressureTransmitterCalibrationProfile).PowerSupplyValue))
                                {
                                    multiSource.SetSourceValue(PhysicalQuantity.CreateRightInstance((this.CalibrationProfile as PressureTransmitterCalibrationProfile).PowerSupplyValue, Unit.Parse((this.CalibrationProfile as PressureTransmitterCalibrationProfile).PowerSupplyUnit)));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                }
                // HART remote-comm multiplex mode needs a device that supports remote supply mode,
                // which is started with its multiplex power-supply mode. Without that support, the
                // user sees a firmware message naming the device and setup stops.
                if (this.EnabledPressureMultiplexSwitch_HARTRemoteComm)
                {
                    if (hart.SupplyRemoteMode)
                    {
                        hart.StartRemoteMode(hart.GetPowerSupplyModeWithMultiplex);
                    }
                    else
                    {
                        this.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_PLEASEUPGRADETHEFIRMWAREVERSION") + System.Environment.NewLine + base.WorkingMultimeter.DeviceNameWithSequenceNumber);
                        });
                        return false;
                    }

                }
                if (this.EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                {
                    this.IsShowUUTLiveData = false;   //双通道下要关闭瞬时数据
                    // Fieldbus remote-comm mode needs a device that supports transmission. Without
                    // it, the same firmware message is shown and nothing per panel is done.
                    if (!fieldBus.SupplyTransmission)
                    {
                        this.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_PLEASEUPGRADETHEFIRMWAREVERSION") + System.Environment.NewLine + base.WorkingMultimeter.DeviceNameWithSequenceNumber);
                        });
                        return false;
                    }
                }
                // index is incremented before any continue, so it counts skipped TDAP panels too,
                // and 0 always means the first entry of UUTTestPanels.
                var index = -1;
                foreach (UUTTestPanelViewModelBase item in base.UUTTestPanels)
                {
                    var connecte = false;
                    index++;
                    var testPanelViewModel = item as PressureTransmitterTestPanelViewModelBase;
                    //初始化Panel上的参数
                    testPanelViewModel.NoSupportMultimeterPrompt = "";
                    testPanelViewModel.HartIdentifier = null;
                    testPanelViewModel.IsValidMultimeter = false;
                    // TDAP panels keep the reset values: not valid, with an empty prompt and no
                    // HART identifier.
                    if (item.IsTDAPDevice)
                        continue;
                    // A panel with no meter, no comm instance or only a virtual one goes to the
                    // else branch and gets the no-automatic-reading prompt.
                    if (testPanelViewModel.WorkingMultimeter != null
                        && testPanelViewModel.WorkingMultimeter.CommInstance != null
                        && !testPanelViewModel.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        PressureTransmitterInfo transmitterInfo = item.UUTInfo as PressureTransmitterInfo;
                        IMultimeter wkMultimeterCommInstance = testPanelViewModel.WorkingMultimeter.CommInstance as IMultimeter;
                        // The A11 comm type counts as valid without asking the meter. None of the
                        // gear, connection, power or keyboard steps run for it.
                        if (testPanelViewModel.TransmitterCommType == PressureTransmitterCommType.A11)
                        {
                            testPanelViewModel.IsValidMultimeter = true;
                        }
                        else
                        {
                            DeviceInitializationArgument args = new DeviceInitializationArgument();
                            // Normal runs with a profile use the profile's range. During
                            // adjustment, or with no profile, the transmitter's own range is used;
                            // for example, IsStartAdjustment true always picks
                            // transmitterInfo.Range.
                            if (!IsStartAdjustment && CalibrationProfile != null)
                                args.UUTPressureRange = this.CalibrationProfile.Range;
                            else
                                args.UUTPressureRange = transmitterInfo.Range;
                            args.UUTType = TestConfiguration.UUTType;
                            args.SubUUTType = transmitterInfo.TransmitterType;
                            args.PressureTransmitterOutputSignal = transmitterInfo.OutputSignal;
                            // The requirement check asks only about the IMultimeter interface,
                            // together with the unit type, sub type, output signal and work mode.
                            args.InterfaceTypes = new List<Type> { typeof(IMultimeter) };
                            args.WorkMode = GlobalParam.Instance.WorkMode;
                            testPanelViewModel.IsValidMultimeter = false;
                            testPanelViewModel.IsValidMultimeter = wkMultimeterCommInstance.IsMeetTestRequirements(args);

                            if (base.EnabledPressureMultiplexSwitch)
                            {
                                // On a pressure multiplex switch, a panel on channel 0 is invalid
                                // even when the meter passes: for ChannelNum 0, true & false gives
                                // false.
                                testPanelViewModel.IsValidMultimeter &= testPanelViewModel.ChannelNum != 0;
                            }
                            //设置量程
                            if (testPanelViewModel.IsValidMultimeter == false)
                            {
                                // The meter failed the requirement check, so it gets the prompt
                                // and no gear, connection, power or keyboard step.
                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                            }
                            else
                            {
                                // In system test mode, a valid panel stops here, so no gear,
                                // connection, power or keyboard lock is applied to its meter.
                                if (SystemTestDevice.IsTestMode)
                                    continue;
                                if (transmitterInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_GENERAL)
                                {
                                    if (testPanelViewModel.TransmitterCommType != PressureTransmitterCommType.A11)
                                    {
                                        // The meter's own gear is set only when the switch is not
                                        // carrying more than one unit. Otherwise only an
                                        // electric-signal check runs here, and the per-channel
                                        // batch after the loop sets gears when the switch asks for
                                        // it.
                                        if (!base.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                        {
                                            if (transmitterInfo.IsElectricSignalData)
                                            {
                                                var isSetMeasuringSuccessfully = false;
                                                // Meters with loop power read the current loop power
                                                // state first and pass it back, so the gear change
                                                // is requested with the power state they already
                                                // had.
                                                if (wkMultimeterCommInstance is IMultimeterWithLoopPower)
                                                {
                                                    var isOpenPower = (wkMultimeterCommInstance as IMultimeterWithLoopPower).GetLoopPowerState();
                                                    isSetMeasuringSuccessfully = (wkMultimeterCommInstance as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(transmitterInfo.OutputSignal.Unit), isOpenPower);
                                                }
                                                else
                                                {
                                                    isSetMeasuringSuccessfully = wkMultimeterCommInstance.SetMeasureGear(MeasuringGearBase.ParseByUnit(transmitterInfo.OutputSignal.Unit));
                                                }
                                                // A failed gear set aborts the whole method at once.
                                                // Panels after this one are not visited and keep
                                                // whatever values they had before.
                                                if (!isSetMeasuringSuccessfully)
                                                {
                                                    testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                                    this.DispatcherBeginInvoke(() =>
                                                    {
                                                        ACalMessageBox.ShowError(testPanelViewModel.NoSupportMultimeterPrompt);
                                                    });
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                // A general transmitter without an electric output
                                                // signal cannot be read automatically, even though
                                                // the meter passed the requirement check.
                                                testPanelViewModel.IsValidMultimeter = false;
                                                // This panel still goes on to the supply step and
                                                // the keyboard lock below, although it is now marked
                                                // invalid.
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                                            }
                                        }
                                        else
                                        {
                                            // 双通道模式下
                                            if (!transmitterInfo.IsElectricSignalData)
                                            {
                                                // With several units on the switch, an
                                                // electric-signal general transmitter keeps its
                                                // valid flag, and its gear is left to the switch
                                                // batch.
                                                testPanelViewModel.IsValidMultimeter = false;
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A Profibus or FF transmitter whose module reports the bus as
                                    // disabled is marked invalid. The connection, power and
                                    // keyboard steps are skipped for that panel only, and the loop
                                    // goes on. A meter without that module interface is not
                                    // checked.
                                    if (transmitterInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS)
                                    {
                                        var profibusModule = testPanelViewModel.WorkingMultimeter.CommInstance as IProfibusTransmitter;
                                        if (profibusModule != null)
                                        {
                                            if (!profibusModule.IsProfibusEnabled())
                                            {
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTPROFIBUSMEASURE");
                                                testPanelViewModel.IsValidMultimeter = false;
                                                continue;
                                            }
                                        }

                                    }
                                    else if (transmitterInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_FF)
                                    {
                                        var ffModule = testPanelViewModel.WorkingMultimeter.CommInstance as IFFTransmitter;
                                        if (ffModule != null)
                                        {
                                            if (!ffModule.IsFFEnabled())
                                            {
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTFFMEASURE");
                                                testPanelViewModel.IsValidMultimeter = false;
                                                continue;
                                            }
                                        }

                                    }
                                    //确保使用压力切换装置时，同一时刻只有一个变送器是处于连接状态的(可能由于总线测试期间只有从前面板切换才行)
                                    //更新工位能够在不切换设备时与下位通信，之前更新工位需要双通道设备模块
                                    if (!base.EnabledPressureMultiplexSwitch || (index == 0 && hart == null && fieldBus == null))
                                    {
                                        //如果是Fieldbus通讯方式的变送器，设置线路通讯状态
                                        var fieldbusModule = testPanelViewModel.WorkingMultimeter.CommInstance as IFieldbusTransmitter;
                                        // This branch runs without a switch, or for the first
                                        // panel when neither remote-comm handle exists. A
                                        // fieldbus-capable meter is disconnected and then
                                        // reconnected for this transmitter type.
                                        if (fieldbusModule != null)
                                        {
                                            fieldbusModule.DisconnectTransmitter(transmitterInfo.TransmitterType.UUTTypeID);
                                            // The 500 ms pause between disconnect and connect
                                            // blocks the calling thread for every panel that takes
                                            // this path.
                                            Thread.Sleep(500);
                                            bool isConnected = fieldbusModule.ConnectTransmitter(transmitterInfo.TransmitterType.UUTTypeID, true, null);
                                            if (isConnected)
                                            {
                                                // Marking the panel connected skips the 24 V or
                                                // voltage supply step below for it.
                                                connecte = true;
                                            }
                                            else
                                            {
                                                // A failed reconnect aborts the whole method, and
                                                // the remaining panels are not processed.
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTRANSIMTTERDEVICE");
                                                this.DispatcherBeginInvoke(() =>
                                                {
                                                    ACalMessageBox.ShowError(testPanelViewModel.NoSupportMultimeterPrompt);
                                                });
                                                return false;
                                            }
                                        }
                                    }
                                    else if (this.EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                    {
                                        // A panel with no address is skipped here and reported by
                                        // the address check after the loop. Only transmitters not
                                        // already online get a connect call.
                                        if (!string.IsNullOrEmpty(testPanelViewModel.CommAddress)
                                            && !fieldBus.IsTransmitterOnline(transmitterInfo.TransmitterType.UUTTypeID,
                                                    testPanelViewModel.CommAddress))
                                        {
                                            if (!fieldBus.ConnectTransmitter(transmitterInfo.TransmitterType.UUTTypeID,
                                                    testPanelViewModel.CommAddress))
                                            {
                                                this.DispatcherBeginInvoke(() =>
                                                {
                                                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICECONNECTFAILED"), testPanelViewModel.PanelName));
                                                });
                                                return false;
                                            }
                                        }
                                    }
                                    else if (this.EnabledPressureMultiplexSwitch_HARTRemoteComm)
                                    {
                                        // Polling happens only after the switch channel for this
                                        // panel was set. The loop runs at most four times (i from
                                        // 0 to 3) and stops at the first non-null identifier. If
                                        // all four polls return null, the identifier stays null
                                        // and the HART check after the loop fails.
                                        if (SetPressureMultiplexSwitchChannel(testPanelViewModel))
                                        {
                                            //可能变送器刚开启还没上线，所以这里轮询几次
                                            for (int i = 0; i <= 3; i++)
                                            {
                                                //读取变送器HART Indentifier
                                                testPanelViewModel.HartIdentifier = hart.Polling();
                                                if (testPanelViewModel.HartIdentifier != null) { break; }
                                            }
                                        }
                                    }
                                }
                                // Supply power is applied only without a switch, and only when no
                                // fieldbus connection was made for this panel.
                                if (!base.EnabledPressureMultiplexSwitch && !connecte)
                                {
                                    try
                                    {
                                        var profile = this.CalibrationProfile as PressureTransmitterCalibrationProfile;
                                        if (profile != null)
                                        {
                                            // PowerSupply24V opens the 24 V output and sets the
                                            // multi-source to 0 in the profile's unit.
                                            // VoltageOutputSuppluy closes 24 V and sources the
                                            // configured value unless it is NaN. Any other supply
                                            // type, such as manual, changes nothing here.
                                            if (profile.PowerSupplyType == PressureTransmitterSupplyType.PowerSupply24V)
                                            {
                                                var power24V = testPanelViewModel.WorkingMultimeter.CommInstance as I24VPower;
                                                if (power24V != null)
                                                {
                                                    power24V.Open24V(true);
                                                }
                                                IMultiSource multiSource = testPanelViewModel.WorkingMultimeter.CommInstance as IMultiSource;
                                                if (multiSource != null && multiSource.IsContainSourceType(SourceType.ParseByUnit(profile.PowerSupplyUnit)))
                                                {
                                                    multiSource.SetSourceValue(PhysicalQuantity.CreateRightInstance(0d, Unit.Parse(profile.PowerSupplyUnit)));
                                                }
                                            }
                                            else if (profile.PowerSupplyType == PressureTransmitterSupplyType.VoltageOutputSuppluy)
                                            {
                                                var power24V = testPanelViewModel.WorkingMultimeter.CommInstance as I24VPower;
                                                if (power24V != null)
                                                {
                                                    power24V.Open24V(false);
                                                }
                                                IMultiSource multiSource = testPanelViewModel.WorkingMultimeter.CommInstance as IMultiSource;
                                                if (multiSource != null && multiSource.IsContainSourceType(SourceType.ParseByUnit(profile.PowerSupplyUnit))
                                                    && !double.IsNaN(profile.PowerSupplyValue))
                                                {
                                                    multiSource.SetSourceValue(PhysicalQuantity.CreateRightInstance(profile.PowerSupplyValue, Unit.Parse(profile.PowerSupplyUnit)));
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Power errors are handled and logged; the panel keeps its
                                        // flags and the loop continues.
                                        ExceptionHelper.HandleException(ex);
                                    }
                                }
                                // Every panel that reaches this line has its meter keyboard
                                // locked, including panels marked invalid in the
                                // general-transmitter branch.
                                wkMultimeterCommInstance.LockKeyboard(true);
                            }
                        }
                    }
                    else
                    {
                        // No real device is attached to this panel, so it stays invalid with the
                        // no-automatic-reading prompt.
                        testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }

                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                {
                    // In fieldbus remote-comm mode, every panel must have a CommAddress. The names
                    // of those without one are joined with commas in a single message, and setup
                    // fails.
                    if (UUTTestPanels.Any(t => string.IsNullOrEmpty((t as PressureTransmitterTestPanelViewModelBase).CommAddress)))
                    {
                        var panelNameList = UUTTestPanels.Where(t => string.IsNullOrEmpty((t as PressureTransmitterTestPanelViewModelBase).CommAddress)).Select(t => t.PanelName);
                        this.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(string.Format("{0}:{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TRAN_ADDRESS_EMPTY"), System.Environment.NewLine,
                            string.Join(",", panelNameList)));
                        });
                        return false;
                    }
                }
                else if (this.EnabledPressureMultiplexSwitch_HARTRemoteComm)
                {
                    // In HART remote-comm mode, every panel must have a HART identifier from
                    // polling. Panels without one are listed by name the same way, and setup
                    // fails.
                    if (UUTTestPanels.Any(t => (t as PressureTransmitterTestPanelViewModelBase).HartIdentifier == null))
                    {
                        var panelNameList = UUTTestPanels.Where(t => (t as PressureTransmitterTestPanelViewModelBase).HartIdentifier == null).Select(t => t.PanelName);

                        this.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(string.Format("{0}:{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECT_HART_FAILED"), System.Environment.NewLine,
                            string.Join(",", panelNameList)));
                        });
                        return false;
                    }
                }
                // A switch that sets measuring gears per channel gets one batch covering every
                // general transmitter panel that has a channel name. Other panels are left out.
                if (this.WorkingPressureMultiplexSwitch?.CommInstance is IMultiSwitchOfMeasuringGear && (this.WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).IsNeedSetMeasuringGear)
                {
                    // If no panel qualifies, the empty list is still passed to SetMeasuringGear.
                    List<MeasuringGearConfig> measuringGearList = new List<MeasuringGearConfig>();
                    foreach (var item in this.UUTTestPanels)
                    {
                        var transmitterInfo = item.UUTInfo as PressureTransmitterInfo;
                        if (transmitterInfo.TransmitterType.UUTTypeID != SubUUTTypeConstant.P_TRANSMITTER_GENERAL || string.IsNullOrEmpty(item.ChannelName))
                        {
                            continue;
                        }
                        MeasuringGearConfig gearConfig = new MeasuringGearConfig();
                        gearConfig.ChannelNum = item.ChannelNum;
                        gearConfig.BoardNum = item.BoardNum;
                        // Each channel's gear comes from its transmitter's output-signal unit,
                        // which is the same mapping used in the single-meter case.
                        gearConfig.MeasuringGear = Cal2.Device.Base.Multimeters.MeasuringGearBase.ParseByUnit(transmitterInfo.OutputSignal.Unit);
                        measuringGearList.Add(gearConfig);
                    }
                    // The whole batch goes in one call, and a false result aborts the method with
                    // the gear-setting error.
                    bool isSetSuccessfully = ((this.WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).SetMeasuringGear(measuringGearList));
                    if (!isSetSuccessfully)
                    {
                        this.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED"));
                        });
                        return false;
                    }
                }


                // Reaching this point returns true even if some panels ended invalid; their flags
                // and prompts carry the per-panel result.
                return true;
            }
            catch (Exception ex)
            {
                // The exception is only logged here; no message box is queued on this path.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
    }
}
