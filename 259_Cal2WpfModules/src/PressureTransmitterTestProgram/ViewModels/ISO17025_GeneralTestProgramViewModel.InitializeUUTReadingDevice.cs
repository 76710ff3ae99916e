/*
 * Decides, for each UUT test panel of a pressure transmitter test, whether its working multimeter
 * can read the unit under test automatically, and prepares that device for reading. Instrument
 * recognition and parallel collection modes return early. The normal path first requires HART
 * support and, when a pressure multiplex switch is used, powers the transmitter through the first
 * panel's multimeter. It then walks every panel: it resets the panel's results, checks device
 * requirements, sets the measuring gear, connects fieldbus transmitters or polls HART, applies the
 * power supply and locks the keyboard. After the loop it checks the multiplex communication
 * results across all panels and sends measuring gear settings to the multiplex switch. Each
 * panel's outcome is left in IsValidMultimeter and NoSupportMultimeterPrompt, and any abort
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
#region CAL2 Devices
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Transmitter;
#endregion

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    /// <summary> 
    /// Pressure Transmitter Test Program 
    /// </summary> 
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Methods
        /// <summary>
        /// Initializes the UUT reading device.
        /// </summary>
        /// <returns>Initialize success or not</returns>
        protected override bool InitializeUUTReadingDevice()
        {
            // With instrument recognition enabled the method reports success without touching any
            // panel, so panel flags and prompts keep whatever values they already had.
            if (this.EnabledInstrumentReconginer)
            {
                return true;
            }
            if (this.EnabledParallelCollector)
            {
                // In parallel collector mode no device is queried; validity comes only from the
                // transmitter type ID. For example, a panel whose type ID is 10030020 ends with
                // IsValidMultimeter true, and one with 10030030 ends with false.
                foreach (var item in UUTTestPanels)
                {
                    var vm = item as ISO17025_PressureTransmitterTestPanelViewModel;
                    var uutInfo = item.UUTInfo as PressureTransmitterInfo;
                    if (uutInfo.TransmitterType.UUTTypeID == 10030010 || uutInfo.TransmitterType.UUTTypeID == 10030020)
                    {
                        vm.IsValidMultimeter = true;
                    }
                    else
                    {
                        vm.IsValidMultimeter = false;
                    }
                }
                // Parallel collection succeeds whether or not any panel was marked valid.
                return true;
            }

            try
            {
                // HART support of the working multimeter is a precondition for the whole normal
                // path. Without it an error is shown and initialization fails before any panel is
                // reset.
                if (!WorkingMultimeterSupportCalHART)
                {
                    base.DispatcherBeginInvoke(() =>
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CANTCHECKHARTTRANS"));
                    });
                    return false;
                }

                // Both stay null unless the first panel's multimeter has a real, non-virtual comm
                // instance that implements the matching interface. Later steps use them for
                // multiplex remote communication, and to decide whether the first panel reconnects
                // a fieldbus transmitter directly.
                IHartTransmitterRemoteComm hartComm = null;
                IFieldbusTransmitterWithTransmission fieldbusComm = null;
                // Only the first panel's multimeter is consulted here. With a multiplex switch it
                // acts as the shared communication host for all channels.
                var ipcCommandModule = (UUTTestPanels[0] as ISO17025_PressureTransmitterTestPanelViewModel).WorkingMultimeter;
                if (ipcCommandModule != null && ipcCommandModule.CommInstance != null && !ipcCommandModule.CommInstance.IsVirtualed)
                {
                    hartComm = ipcCommandModule.CommInstance as IHartTransmitterRemoteComm;
                    fieldbusComm = ipcCommandModule.CommInstance as IFieldbusTransmitterWithTransmission;
                }

                // MultiPlex Switch
                if (EnabledPressureMultiplexSwitch && ipcCommandModule != null && ipcCommandModule.CommInstance != null && !ipcCommandModule.CommInstance.IsVirtualed)
                {
                    // Powering through the multiplex host is best effort. Any exception is passed
                    // to ExceptionHelper and initialization continues with the panels.
                    try
                    {
                        var tp = UUTTestPanels[0] as ISO17025_PressureTransmitterTestPanelViewModel;
                        if (tp != null)
                        {
                            var transmitterUUTInfo = tp.UUTInfo as PressureTransmitterInfo;
                            if (transmitterUUTInfo != null)
                            {
                                // Powering happens only when the profile is a
                                // PressureTransmitterCalibrationProfile whose supply type is not
                                // manual.
                                var transmitterPowerProfile = this.CalibrationProfile as PressureTransmitterCalibrationProfile;
                                if (transmitterPowerProfile != null)
                                {
                                    if (transmitterPowerProfile.PowerSupplyType != PressureTransmitterSupplyType.ManualPowerSupply)
                                    {
                                        // Connect pressure transmit additional powersupply when host connected pressure transmit power
                                        var powerSupply = tp.WorkingMultimeter.CommInstance as IPressureTransmitterAdditionalPowerSupply;
                                        if (powerSupply != null)
                                        {
                                            // The additional supply is selected by the first
                                            // panel's transmitter type ID.
                                            powerSupply.SetAdditionalPowersupply(transmitterUUTInfo.TransmitterType.UUTTypeID);
                                        }

                                        // For a voltage output supply, the multimeter sources the
                                        // profile value only if it supports the source type parsed
                                        // from the profile unit. A NaN value leaves the source
                                        // untouched.
                                        if (transmitterPowerProfile.PowerSupplyType == PressureTransmitterSupplyType.VoltageOutputSuppluy)
                                        {
                                            var multimeter1 = tp.WorkingMultimeter.CommInstance as IMultiSource;
                                            if (multimeter1 != null && multimeter1.IsContainSourceType(SourceType.ParseByUnit(transmitterPowerProfile.PowerSupplyUnit)) && !double.IsNaN(transmitterPowerProfile.PowerSupplyValue))
                                            {
                                                multimeter1.SetSourceValue(PhysicalQuantity.CreateRightInstance(transmitterPowerProfile.PowerSupplyValue, Selbera.Domain.Unit.Parse(transmitterPowerProfile.PowerSupplyUnit)));
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                }

                // HART remote communication over the multiplex switch needs a device that supports
                // remote mode. Remote mode starts with the multiplex power supply mode reported by
                // the same device. Otherwise a firmware upgrade error names the base working
                // multimeter and initialization fails.
                if (EnabledPressureMultiplexSwitch_HARTRemoteComm)
                {
                    if (hartComm.SupplyRemoteMode)
                    {
                        hartComm.StartRemoteMode(hartComm.GetPowerSupplyModeWithMultiplex);
                    }
                    else
                    {
                        base.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_PLEASEUPGRADETHEFIRMWAREVERSION") + System.Environment.NewLine + base.WorkingMultimeter.DeviceNameWithSequenceNumber);
                        });
                        return false;
                    }
                }
                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                {
                    // Live UUT data display is turned off as soon as fieldbus remote communication
                    // is enabled, even if the transmission check below then fails.
                    base.IsShowUUTLiveData = false;
                    if (!fieldbusComm.SupplyTransmission)
                    {
                        base.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_PLEASEUPGRADETHEFIRMWAREVERSION") + System.Environment.NewLine + base.WorkingMultimeter.DeviceNameWithSequenceNumber);
                        });
                        return false;
                    }
                }

                // num counts panels from zero so the loop can tell the first panel apart. It is
                // incremented before the TDAP skip, so it always matches the panel's position in
                // UUTTestPanels.
                int num = -1;
                foreach (var item in UUTTestPanels)
                {
                    //是否重新连接设备
                    var hasConneceted = false;

                    // hasConneceted becomes true only after a successful direct fieldbus reconnect
                    // for this panel. In that case the power supply step further down is skipped.
                    num++;

                    ISO17025_PressureTransmitterTestPanelViewModel testPanelViewModel = item as ISO17025_PressureTransmitterTestPanelViewModel;
                    // Results are reset before any check, so values from an earlier initialization
                    // do not survive. TDAP panels are skipped right after the reset and end
                    // invalid with an empty prompt.
                    testPanelViewModel.NoSupportMultimeterPrompt = "";
                    testPanelViewModel.HartIdentifier = null;
                    testPanelViewModel.IsValidMultimeter = false;
                    if (item.IsTDAPDevice)
                    {
                        continue;
                    }
                    // Only a real comm instance is probed. A missing or virtual one falls to the
                    // final else branch and gets the "no auto reading" prompt.
                    if (testPanelViewModel.WorkingMultimeter != null &&
                        testPanelViewModel.WorkingMultimeter.CommInstance != null &&
                        !testPanelViewModel.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        var tranUUTInfo = item.UUTInfo as PressureTransmitterInfo;
                        var ipc = testPanelViewModel.WorkingMultimeter.CommInstance as IMultimeter;

                        // Panels with the A11 comm type are accepted without requirement checks,
                        // gear setting, connection, power setup or keyboard lock.
                        if (testPanelViewModel.TransmitterCommType == PressureTransmitterCommType.A11)
                        {
                            testPanelViewModel.IsValidMultimeter = true;
                        }
                        else
                        {
                            //Can be used commands to initialize the UUT pressure range of multimeter
                            var argument = new DeviceInitializationArgument();
                            // Outside adjustment, and when a profile exists, the profile's range
                            // is used. During adjustment, or with no profile, the UUT info's own
                            // range is used.
                            if (!base.IsStartAdjustment && base.CalibrationProfile != null)
                                argument.UUTPressureRange = base.CalibrationProfile.Range;
                            else
                                argument.UUTPressureRange = tranUUTInfo.Range;
                            argument.UUTType = base.TestConfiguration.UUTType;
                            argument.SubUUTType = tranUUTInfo.TransmitterType;
                            argument.PressureTransmitterOutputSignal = tranUUTInfo.OutputSignal;
                            // The device is asked only whether it meets the requirements as an
                            // IMultimeter.
                            argument.InterfaceTypes = new List<Type> { typeof(IMultimeter) };
                            argument.WorkMode = GlobalParam.Instance.WorkMode;
                            testPanelViewModel.IsValidMultimeter = false;
                            testPanelViewModel.IsValidMultimeter = ipc.IsMeetTestRequirements(argument);
                            if (base.EnabledPressureMultiplexSwitch)
                            {
                                // With a multiplex switch, a panel also needs a non-zero channel
                                // number. For example, a device that meets the requirements on a
                                // panel with ChannelNum 0 still ends invalid.
                                testPanelViewModel.IsValidMultimeter &= testPanelViewModel.ChannelNum != 0;
                            }
                            if (!testPanelViewModel.IsValidMultimeter)
                            {
                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                            }
                            else
                            {
                                // In system test mode, valid panels skip all hardware setup below,
                                // including the keyboard lock.
                                if (SystemTestDevice.IsTestMode)
                                    continue;

                                //设置电流挡位
                                if (tranUUTInfo.TransmitterType.UUTTypeID == 10030010)
                                {
                                    if (testPanelViewModel.TransmitterCommType != PressureTransmitterCommType.A11)
                                    {
                                        // For type ID 10030010 with at most one UUT on the
                                        // multiplex switch, an electric-signal UUT gets its
                                        // measuring gear set from its output signal unit; a
                                        // non-electric one is marked unsupported. With more than
                                        // one UUT the gear is not set here, and only non-electric
                                        // UUTs are marked unsupported.
                                        if (!base.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                        {
                                            if (tranUUTInfo.IsElectricSignalData)
                                            {
                                                bool localSetSuccessState = false;
                                                //环路供电
                                                if (ipc is IMultimeterWithLoopPower)
                                                {
                                                    // Loop-power multimeters get back the loop power
                                                    // state just read, so the gear change is requested
                                                    // with the loop power as it currently is.
                                                    bool currentState = (ipc as IMultimeterWithLoopPower).GetLoopPowerState();
                                                    localSetSuccessState = (ipc as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(tranUUTInfo.OutputSignal.Unit), currentState);
                                                }
                                                else
                                                {
                                                    localSetSuccessState = ipc.SetMeasureGear(MeasuringGearBase.ParseByUnit(tranUUTInfo.OutputSignal.Unit));
                                                }
     
                                                // A failed gear change aborts the whole
                                                // initialization. Unsupported results elsewhere only
                                                // mark the panel.
                                                if (!localSetSuccessState)
                                                {
                                                    testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                                    base.DispatcherBeginInvoke(() =>
                                                    {
                                                        ACalMessageBox.ShowError(testPanelViewModel.NoSupportMultimeterPrompt);
                                                    });
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                testPanelViewModel.IsValidMultimeter = false;
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                                            }
                                        }
                                        else
                                        {
                                            if (!tranUUTInfo.IsElectricSignalData)
                                            {
                                                testPanelViewModel.IsValidMultimeter = false;
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For type IDs 10030030 and 10030040, a device that implements
                                    // the matching interface but reports the function disabled
                                    // marks the panel invalid. The loop then moves to the next
                                    // panel, skipping connection, power and keyboard lock. Devices
                                    // that do not implement the interface pass through.
                                    if (tranUUTInfo.TransmitterType.UUTTypeID == 10030030)
                                    {
                                        var profibusTransmitter = testPanelViewModel.WorkingMultimeter.CommInstance as IProfibusTransmitter;
                                        if (profibusTransmitter != null)
                                        {
                                            if (!profibusTransmitter.IsProfibusEnabled())
                                            {
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTPROFIBUSMEASURE");
                                                testPanelViewModel.IsValidMultimeter = false;
                                                continue;
                                            }
                                        }
                                    }

                                    if (tranUUTInfo.TransmitterType.UUTTypeID == 10030040)
                                    {
                                        var ffTransmitter = testPanelViewModel.WorkingMultimeter.CommInstance as IFFTransmitter;
                                        if (ffTransmitter != null)
                                        {
                                            if (!ffTransmitter.IsFFEnabled())
                                            {
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTFFMEASURE");
                                                testPanelViewModel.IsValidMultimeter = false;
                                                continue;
                                            }
                                        }
                                    }

                                    // Direct fieldbus reconnection runs when there is no multiplex
                                    // switch. With a switch, it runs only for the first panel, and
                                    // only when the host offered neither HART nor fieldbus remote
                                    // communication.
                                    if (!EnabledPressureMultiplexSwitch || (num == 0 && hartComm == null && fieldbusComm == null))
                                    {
                                        var fieldbusTransmitter = testPanelViewModel.WorkingMultimeter.CommInstance as IFieldbusTransmitter;
                                        if (fieldbusTransmitter != null)
                                        {
                                            // The transmitter is disconnected, given 500 ms, then
                                            // reconnected by type ID. Success sets hasConneceted;
                                            // failure aborts initialization. Comm instances
                                            // without IFieldbusTransmitter skip this step
                                            // silently.
                                            fieldbusTransmitter.DisconnectTransmitter(tranUUTInfo.TransmitterType.UUTTypeID);
                                            Thread.Sleep(500);
                                            var state = fieldbusTransmitter.ConnectTransmitter(tranUUTInfo.TransmitterType.UUTTypeID, true, null);
                                            if (state)
                                            {
                                                hasConneceted = true;
                                            }
                                            else
                                            {
                                                testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTRANSIMTTERDEVICE");
                                                base.DispatcherBeginInvoke(() =>
                                                {
                                                    ACalMessageBox.ShowError(testPanelViewModel.NoSupportMultimeterPrompt);
                                                });
                                                return false;
                                            }
                                        }
                                    }
                                    else if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                    {
                                        // In fieldbus remote mode, a panel with a comm address is
                                        // connected only if it is not already online. Panels with
                                        // empty addresses are skipped here and reported together
                                        // after the loop.
                                        if (!string.IsNullOrEmpty(testPanelViewModel.CommAddress) && !fieldbusComm.IsTransmitterOnline(tranUUTInfo.TransmitterType.UUTTypeID, testPanelViewModel.CommAddress))
                                        {
                                            if (!fieldbusComm.ConnectTransmitter(tranUUTInfo.TransmitterType.UUTTypeID, testPanelViewModel.CommAddress))
                                            {
                                                base.DispatcherBeginInvoke(() =>
                                                {
                                                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICECONNECTFAILED"), testPanelViewModel.PanelName));
                                                });
                                                return false;
                                            }
                                        }
                                    }
                                    else if (EnabledPressureMultiplexSwitch_HARTRemoteComm)
                                    {
                                        // After switching the multiplex channel, HART polling runs
                                        // up to four times (m from 0 to 3) and stops at the first
                                        // non-null identifier. If the channel switch or every poll
                                        // fails, HartIdentifier stays null and is reported after
                                        // the loop.
                                        if (SetPressureMultiplexSwitchChannel(testPanelViewModel))
                                        {
                                            for (var m = 0; m <= 3; m++)
                                            {
                                                testPanelViewModel.HartIdentifier = hartComm.Polling();
                                                if (testPanelViewModel.HartIdentifier != null)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The power supply is configured only without a multiplex switch,
                                // and only when no direct fieldbus reconnect happened for this
                                // panel. Exceptions here are handled and do not fail
                                // initialization.
                                if (!base.EnabledPressureMultiplexSwitch && !hasConneceted)
                                {
                                    try
                                    {
                                        var power = CalibrationProfile as PressureTransmitterCalibrationProfile;
                                        if (power != null)
                                        {
                                            // With a 24 V supply, the 24 V output is switched on
                                            // and a supported source is set to 0 in the profile
                                            // unit. With a voltage output supply, 24 V is switched
                                            // off and the source is set to the profile value
                                            // unless it is NaN.
                                            if (power.PowerSupplyType == PressureTransmitterSupplyType.PowerSupply24V)
                                            {
                                                var open24V = testPanelViewModel.WorkingMultimeter.CommInstance as I24VPower;
                                                if (open24V != null)
                                                {
                                                    open24V.Open24V(true);
                                                }
                                                var multimeter1 = testPanelViewModel.WorkingMultimeter.CommInstance as IMultiSource;
                                                if (multimeter1 != null && multimeter1.IsContainSourceType(SourceType.ParseByUnit(power.PowerSupplyUnit)))
                                                {
                                                    multimeter1.SetSourceValue(PhysicalQuantity.CreateRightInstance(0, Selbera.Domain.Unit.Parse(power.PowerSupplyUnit)));
                                                }
                                            }
                                            else if (power.PowerSupplyType == PressureTransmitterSupplyType.VoltageOutputSuppluy)
                                            {
                                                var open24V = testPanelViewModel.WorkingMultimeter.CommInstance as I24VPower;
                                                if (open24V != null)
                                                {
                                                    open24V.Open24V(false);
                                                }
                                                var multimeter1 = testPanelViewModel.WorkingMultimeter.CommInstance as IMultiSource;
                                                if (multimeter1 != null && multimeter1.IsContainSourceType(SourceType.ParseByUnit(power.PowerSupplyUnit)) && !double.IsNaN(power.PowerSupplyValue))
                                                {
                                                    multimeter1.SetSourceValue(PhysicalQuantity.CreateRightInstance(power.PowerSupplyValue, Selbera.Domain.Unit.Parse(power.PowerSupplyUnit)));
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionHelper.HandleException(ex);
                                    }
                                }
                                // Every valid panel that reaches this point gets its device
                                // keyboard locked. Panels skipped by test mode or by a disabled
                                // fieldbus function are not locked.
                                ipc.LockKeyboard(true);
                            }
                        }
                    }
                    else
                    {
                        // A missing or virtual multimeter leaves the panel invalid. It does not
                        // abort initialization.
                        testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }

                // Remote communication results are checked across all panels once the loop ends.
                // For example, panels "A" and "C" with empty comm addresses produce one error that
                // lists "A,C".
                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                {
                    if (UUTTestPanels.Any(t => string.IsNullOrEmpty((t as ISO17025_PressureTransmitterTestPanelViewModel).CommAddress)))
                    {
                        var panelNameList = UUTTestPanels.Where(t => string.IsNullOrEmpty((t as ISO17025_PressureTransmitterTestPanelViewModel).CommAddress)).Select(t => t.PanelName);
                        base.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(string.Format("{0}:{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TRAN_ADDRESS_EMPTY"), System.Environment.NewLine, string.Join(",", panelNameList)));
                        });
                        return false;
                    }
                }
                else if (EnabledPressureMultiplexSwitch_HARTRemoteComm)
                {
                    // In HART remote mode, any panel without a polled identifier fails
                    // initialization. All such panel names are listed in one error.
                    if (UUTTestPanels.Any(t => (t as ISO17025_PressureTransmitterTestPanelViewModel).HartIdentifier == null))
                    {
                        var panelNameList = UUTTestPanels.Where(t => (t as ISO17025_PressureTransmitterTestPanelViewModel).HartIdentifier == null).Select(t => t.PanelName);
                        base.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(string.Format("{0}:{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECT_HART_FAILED"), System.Environment.NewLine, string.Join(",", panelNameList)));
                        });
                        return false;
                    }
                }

                // When the multiplex switch needs measuring gear, one config per panel with type
                // ID 10030010 is built from its channel, board and output unit. All configs are
                // sent in a single call, and other types are left out. The list is still sent when
                // it is empty, and a refusal aborts initialization.
                if (this.WorkingPressureMultiplexSwitch?.CommInstance is IMultiSwitchOfMeasuringGear && (this.WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).IsNeedSetMeasuringGear)
                {
                    var configs = new List<MeasuringGearConfig>();
                    foreach (var item in UUTTestPanels)
                    {
                        var tranUUTInfo = item.UUTInfo as PressureTransmitterInfo;
                        if (tranUUTInfo.TransmitterType.UUTTypeID != 10030010) continue;

                        var measureGear = new MeasuringGearConfig();
                        measureGear.ChannelNum = item.ChannelNum;
                        measureGear.BoardNum = item.BoardNum;
                        measureGear.MeasuringGear = MeasuringGearBase.ParseByUnit(tranUUTInfo.OutputSignal.Unit);
                        configs.Add(measureGear);
                    }
                    var state = (this.WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).SetMeasuringGear(configs);
                    if (!state)
                    {
                        base.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED"));
                        });
                        return false;
                    }
                }

                // Success means every abort check passed. Individual panels may still be invalid,
                // with their prompt explaining why.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions escaping the inner handlers are logged and turn into failure, without
                // a message box.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        #endregion
    }
}
