/*
 * Provides the pressure-controller device's calibrator-task builders, HART and PROFIBUS
 * process-value reads, remote HART communication, the extra transmitter supply and the switching
 * between control pressure modules, mostly by passing requests to _DeviceCommInstance. The
 * interface members that call _DeviceCommInstance directly hold _lock, so each request/reply
 * exchange finishes before another starts, and nested calls on the same thread re-enter that lock.
 * Module queries first run InitDeviceVersion, whose comparison of the firmware version with
 * supplyMultiRangeVersion sets _supplyMultiRange, and that flag chooses between the multi-range
 * and single-range command sets. Process-value reads connect a transmitter type, read, then
 * disconnect, and module replies are translated from PressureModel to PressureModulePosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Devices.DPC2;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Hart;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Selbera.Comm.HartProtocal;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Extends;
using Selbera.Drivers.DriverInstaller;
using Selbera.Comm.Devices;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using Unit = Selbera.Domain.Unit;
using PressureModuleInfo = Selbera.Comm.Devices.APC2.Data.PressureModuleInfo;
using PowerSupplyMode = Selbera.Comm.HartProtocal.PowerSupplyMode;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;

namespace Cal2.Device.P23
{
    /// <summary>
    /// P23 压力控制器
    /// </summary>
    public partial class P23 : MultimeterBase, IPressureSource, IPressureController, IPressureGauge, IMultiPressureRange, ITapper, IHARTTransmitter, IFieldbusTransmitter, IGetInnerPressureModuleInfo, IGetMultipleExternalPressureModuleInfo, IPressureSwitchAutoMeasure, IProfibusTransmitter, IPressureControlRate, IManualSwitchControlPressureModule, IMultiControlModuleOrRange, ICalibratorTask, IHartProcessValue, IProfibusProcessValue, IHartTransmitterRemoteComm, IPressureTransmitterAdditionalPowerSupply
    {
        /// <summary>
        /// Type id passed to ConnectTransmitter/DisconnectTransmitter for HART reads;
        /// SetAdditionalPowersupply also uses it to decide whether the Open24V(false) call is
        /// skipped.
        /// </summary>
        private const int HartTransmitterTypeId = 10030020;
        /// <summary>
        /// PROFIBUS counterpart of HartTransmitterTypeId, used only to connect and disconnect
        /// around a PROFIBUS process-value read.
        /// </summary>
        private const int ProfibusTransmitterTypeId = 10030030;

        /// <summary>
        /// Builds the I/P converter instrument: the pressure builder fills the common part, the UUT
        /// signal limits give the output and input ranges, the transfer function receives both
        /// ranges, and the calibration profile supplies the test points and process settings.
        /// </summary>
        private void CreateDIIPConverterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            DIInstrument diinstrument = new DIIPConverter { Category = InstrumentCategory.IPConverter };
            instrument = diinstrument;
            // The return value of CreateDIPressureInstrumentTask replaces instrument, so every
            // later assignment goes to the object that builder returns.
            instrument = this.CreateDIPressureInstrumentTask(calTask, instrument);
            instrument.OutputRange = GetInputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV, calTask.UUT.PressureSensorType, calTask.UUT.OutputSignalUnit);
            // When GetOutputDITRange yields null the input range falls back to the output range,
            // so InputRange is not left null for the transfer function below.
            instrument.InputRange = this.GetOutputDITRange(calTask.UUT.InputSignalLRV, calTask.UUT.InputSignalURV, calTask.UUT.InputSignalUnit) ?? instrument.OutputRange;

            // Only a standard transfer function carries range information; other transfer-function
            // types are left as the builder produced them.
            if (instrument.XferFunction is DIStandardXferFunction)
            {
                (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
            }

            // The profile data is expected to hold a PressureCalibrationProfile; the lines below
            // read profile.Points and its settings without a null check.
            PressureCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
            // One decimal count, computed over all points, is handed to every DITPoint so that all
            // setpoints share the same formatting.
            int maxDecimals = GetMaxDecimalLength(profile.Points);

            List<DITPoint> testPointList = new List<DITPoint>();
            foreach (var testPoint in profile.Points)
            {
                testPointList.Add(new DITPoint(testPoint.SetPoint, maxDecimals));
            }

            // Only indication is tested. Cycles becomes Repeats as a ushort, and OneWay maps to an
            // Up stroke while every other division method maps to DownUp; for example Cycles 3
            // with OneWay gives three upward runs. Each point takes one reading after a 5 s dwell,
            // with a 2 s reading interval.
            instrument.TestInfo = new DITTestInfo
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITDialGaugeProcessTestSettings
                {
                    ReadoutFormat = ReadoutFormatType.PointPressure, //默认采用压力点的精度读取
                    TapEnable = profile.IsTapping,
                    Repeats = (ushort)profile.Cycles,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Up : DIStroke.DownUp,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TestPointList = testPointList,
                }
            };
        }

        /// <summary>
        /// The I/I converter goes through the general CreateDIInstrumentTask only; no pressure
        /// ranges, transfer-function ranges or test points are set here.
        /// </summary>
        private void CreateDIIIConverterTask(CalibratorTaskInfo calTask, out  DIInstrument instrument)
        {
            DIIIConverter diinstrument = new DIIIConverter();
            diinstrument.Category = InstrumentCategory.IIConverter;
            instrument = diinstrument;
            instrument = CreateDIInstrumentTask(calTask, instrument);
        }

        /// <summary>
        /// The valve opening meter gets only the pressure builder's setup, with no range or
        /// test-point step after it.
        /// </summary>
        private void CreateDIValveOpeningMeterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            DIValveOpeningMeter diinstrument = new DIValveOpeningMeter { Category = InstrumentCategory.ValveOpeningMeter };
            instrument = diinstrument;
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
        }

        #region ICalibratorTask 成员

        /// <summary>
        /// Resolves each id in TASK_TYPE_IDS under _lock and keeps the types that resolve to a
        /// non-null UUTType with SupportTaskManagement set, in the order of TASK_TYPE_IDS.
        /// </summary>
        public List<UUTType> GetSupportUUTTaskTypes()
        {
            List<UUTType> supportUUTTypes = new List<UUTType>();
            lock (_lock)
            {
                foreach (int uutTypeId in TASK_TYPE_IDS)
                {
                    UUTType uutType = UUTTypeHelper.GetUUTType(uutTypeId);
                    if (uutType != null && uutType.SupportTaskManagement)
                    {
                        supportUUTTypes.Add(uutType);
                    }
                }
            }

            return supportUUTTypes;
        }

        /// <summary>
        /// Returns -1 for any task type; the task and record members below keep no state and return
        /// without contacting the device.
        /// </summary>
        public int GetTaskCount(UUTType taskType)
        {
            return -1;
        }

        public void GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
        }

        public void RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
        }

        public bool RemoveAllTasks()
        {
            return true;
        }

        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
        }

        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
        }

        bool ICalibratorTask.RemoveAllRecords()
        {
            return true;
        }

        #endregion



        #region 压力控制器接口

        #region 压力源接口

        /// <summary>
        /// The pressure source reports air as its work medium.
        /// </summary>
        string IPressureSource.WorkMedium
        {
            get { return WorkMediumHelper.Air; }
        }

        #endregion

        #endregion

        #region IHartProcessValue 成员

        /// <summary>
        /// Connects as a HART transmitter and applies each parameter in turn, returning
        /// PhysicalQuantity.Empty as soon as the connect or any SetHARTParameter call fails. After
        /// that it reads the process value, switches the multimeter back to the current gear and
        /// disconnects.
        /// </summary>
        PhysicalQuantity IHartProcessValue.GetHARTProcessValue(string dutId, int hartProcessTypeID, Dictionary<string, string> parameters)
        {
            PhysicalQuantity result = PhysicalQuantity.Empty;

            if (!((IFieldbusTransmitter)this).ConnectTransmitter(HartTransmitterTypeId, true, null))
                return result;
            //设置参数
            foreach (var keyValue in parameters)
            {
                if (!((IHARTTransmitter)this).SetHARTParameter(keyValue.Key, keyValue.Value))
                    return result;
            }
            // The value is read before the gear is restored, so the retries below do not change
            // what is returned.
            result = ((IHARTTransmitter)this).GetHARTProcessValue(hartProcessTypeID);
            int errorIndex = 0;
            bool isSuccess;
            
            // Runs at most six attempts: errorIndex is 1 after the first try, and the loop stops
            // once it reaches 6 or an attempt succeeds; the result is returned whether or not any
            // attempt succeeds.
            do
            {
                isSuccess = ((IMultimeterWithLoopPower)this).SetMeasureGear(MeasuringGearBase.ParseByUnit("MA"), true);
                errorIndex++;
            }
            while (!isSuccess && errorIndex <= 5);
            

            ((IFieldbusTransmitter)this).DisconnectTransmitter(HartTransmitterTypeId);

            return result;
        }

        #region PROFIBUS

        /// <summary>
        /// Same connect, read, disconnect sequence as the HART read, but it sets no parameters and
        /// does not change the measuring gear.
        /// </summary>
        PhysicalQuantity IProfibusProcessValue.GetProfibusProcessValue(string dutId, int profibusProcessTypeID)
        {
            PhysicalQuantity result = PhysicalQuantity.Empty;
            if (!((IFieldbusTransmitter)this).ConnectTransmitter(ProfibusTransmitterTypeId, true, null))
                return result;

            result = ((IProfibusTransmitter)this).GetProfibusProcessValue(profibusProcessTypeID);

            ((IFieldbusTransmitter)this).DisconnectTransmitter(ProfibusTransmitterTypeId);

            return result;
        }

        #endregion

        #endregion

        #region IHARTTransmitter 接口

        /// <summary>
        /// Exposes the _supplyRemoteMode field as it stands; this getter does not query the device.
        /// </summary>
        bool IHartTransmitterRemoteComm.SupplyRemoteMode
        {
            get { return _supplyRemoteMode; }
        }

        /// <summary>
        /// Callers get LiquidCrystalMode as the default supply mode and RemoteMode when the channel
        /// is multiplexed; both are fixed values.
        /// </summary>
        PowerSupplyMode IHartTransmitterRemoteComm.GetDefaultPowerSupplyMode
        {
            get
            {
                return PowerSupplyMode.LiquidCrystalMode;
            }
        }


        PowerSupplyMode IHartTransmitterRemoteComm.GetPowerSupplyModeWithMultiplex
        {
            get
            {
                return PowerSupplyMode.RemoteMode;
            }
        }

        /// <summary>
        /// The device's answer to StartRemoteMode is returned unchanged as true or false, under
        /// _lock.
        /// </summary>
        bool IHartTransmitterRemoteComm.StartRemoteMode(PowerSupplyMode supplyMode)
        {
            lock (_lock)
            {
                bool boolean = _DeviceCommInstance.StartRemoteMode(supplyMode);

                if (boolean)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Reports success without sending anything to the device.
        /// </summary>
        bool IHartTransmitterRemoteComm.CloseRemoteMode()
        {
            return true;
        }

        /// <summary>
        /// Polls under _lock and returns the device's identifier as received, including a null one.
        /// </summary>
        HartIdentifier IHartTransmitterRemoteComm.Polling()
        {
            lock (_lock)
            {
                HartIdentifier identifier = _DeviceCommInstance.Polling();
                return identifier;
            }
        }

        /// <summary>
        /// Wraps the raw device information together with the identifier that was used; when the
        /// device returns no information the result is null.
        /// </summary>
        HartDeviceInfo IHartTransmitterRemoteComm.GetDeviceInfo(HartIdentifier identifier)
        {
            lock (_lock)
            {
                var info = _DeviceCommInstance.GetDeviceInfo(identifier);
                if (info != null)
                {
                    return new HartDeviceInfo(identifier, info);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the device's quantity as a Cal2 PhysicalQuantity from its numeric value and
        /// unit text; an empty device reply yields PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IHartTransmitterRemoteComm.GetHARTProcessValue(HartIdentifier identifier, HartProcessItem item)
        {
            lock (_lock)
            {
                PhysicalQuantity result = PhysicalQuantity.Empty;
                var temPhysicalQuantity = _DeviceCommInstance.GetHARTProcessValue(identifier, item);
                if (!temPhysicalQuantity.IsEmpty())
                {
                    string unit = temPhysicalQuantity.Unit.ToString();
                    result = PhysicalQuantity.CreateRightInstance(temPhysicalQuantity.Value, temPhysicalQuantity.Unit.ToString());
                }
                return result;
            }
        }

        #endregion

        #region 变送器通用接口 IPressureTransmitterAdditionalPowerSupply 成员

        /// <summary>
        /// For any type other than HartTransmitterTypeId, Open24V(false) runs first and a failure
        /// returns false before the source is touched; the HART type goes straight to the source.
        /// Then the source is set to 24 V: for example ProfibusTransmitterTypeId calls
        /// Open24V(false), then SetSourceValue(24 V).
        /// </summary>
        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            if (transmitterType != HartTransmitterTypeId)
            {
                if (!((I24VPower)this).Open24V(false))
                    return false;
            }
            return ((IMultiSource)this).SetSourceValue(PhysicalQuantity.CreateRightInstance(24, Unit.Parse("V")));//外加电源统一24V
        }

        #endregion

        #region IManualSwitchControlPressureModule 成员

        /// <summary>
        /// Makes three device calls under _lock: the active control module name, the range of the
        /// current module and that module's serial information. It returns null when either of the
        /// first two replies fails, when the range is empty, or when an exception is thrown, and
        /// logs the exception.
        /// </summary>
        SwitchableControlModuleInfo IManualSwitchControlPressureModule.GetCurrentControlModuleInfo()
        {
            lock (_lock)
            {
                try
                {
                    iResponse<string> response = _DeviceCommInstance.GetControlPressureModel();
                    if (!response.IsCorrect)
                        return null;

                    // Reply text beginning with "H" selects the inner module, "A-CTRL" module A
                    // and "B-CTRL" module B; empty or other text keeps the InnerModule default.
                    PressureModulePosition position = PressureModulePosition.InnerModule;
                    if (!string.IsNullOrEmpty(response.Result))
                    {
                        if (response.Result.StartsWith("H"))
                            position = PressureModulePosition.InnerModule;
                        else if (response.Result.StartsWith("A-CTRL"))
                            position = PressureModulePosition.ExternalModuleA;
                        else if (response.Result.StartsWith("B-CTRL"))
                            position = PressureModulePosition.ExternalModuleB;
                    }

                    iResponse<PressureModuleInfo> x = _DeviceCommInstance.GetControlPressureModelRange(PressureModel.Current);
                    if (!x.IsCorrect || x.Result.PressureRange.IsEmpty())
                        return null;

                    string sn = string.Empty;
                    // The serial number is the first comma-separated field of the reply, so
                    // "abc,def" gives "abc"; a failed reply leaves it as an empty string and the
                    // result is still returned.
                    iResponse<string> snResponse = _DeviceCommInstance.GetControlPressureModelInfo(x.Result.Position);
                    if (snResponse.IsCorrect)
                    {
                        string[] infos = snResponse.Result.Split(",".ToCharArray());
                        sn = infos[0];
                    }

                    PressureModuleInfo xValue = x.Result;
                    return new SwitchableControlModuleInfo()
                    {
                        SerialNumber = sn,
                        Position = position,
                        RangeIndex = xValue.RangeIndex,
                        IsAuto = xValue.IsAuto,
                        Range = xValue.PressureRange.ToACal()
                    };
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Lists the control modules under _lock. With multi-range support it lists every valid
        /// range of the three positions, with serial numbers and the currently selected entry
        /// marked. Otherwise it lists each module from the plain range query with RangeIndex 1 and
        /// IsAuto false.
        /// </summary>
        List<SwitchableControlModuleInfo> IManualSwitchControlPressureModule.GetControllerControlModulesInfo()
        {
            lock (_lock)
            {
                List<SwitchableControlModuleInfo> resultInfoList = new List<SwitchableControlModuleInfo>();
                InitDeviceVersion();
                if (_supplyMultiRange)
                {
                    iResponse<List<PressureModuleInfo>> x = _DeviceCommInstance.GetControllerPressureModelRange(PressureModel.All);
                    if (x.IsCorrect && x.Result != null && x.Result.Count > 0)
                    {
                        // This nested call takes _lock again on the same thread, which
                        // Monitor-based lock permits; a null result just leaves every entry
                        // unselected.
                        SwitchableControlModuleInfo currentModuleInfo = (this as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                        // Entries reported for any other position are dropped in this branch.
                        PressureModel[] supportPositions = new PressureModel[] { PressureModel.Inside, PressureModel.OutsideA, PressureModel.OutsideB };
                        //APC2缓存sn
                        Dictionary<PressureModel, string> snInfos = new Dictionary<PressureModel, string>();
                        foreach (PressureModuleInfo info in x.Result)
                        {
                            // Entries whose range equals the default PressureRange are skipped.
                            if (info.PressureRange != default(Selbera.Domain.Mechanics.PressureRange) && supportPositions.Contains(info.Position))
                            {
                                PressureModulePosition position = PressureModulePosition.InnerModule;
                                switch (info.Position)
                                {
                                    case PressureModel.Inside:
                                        position = PressureModulePosition.InnerModule;
                                        break;
                                    case PressureModel.OutsideA:
                                        position = PressureModulePosition.ExternalModuleA;
                                        break;
                                    case PressureModel.OutsideB:
                                        position = PressureModulePosition.ExternalModuleB;
                                        break;
                                }

                                string sn = string.Empty;
                                if (!snInfos.ContainsKey(info.Position))
                                {
                                    iResponse<string> snResponse = _DeviceCommInstance.GetControlPressureModelInfo(info.Position);
                                    if (snResponse.IsCorrect)
                                    {
                                        string[] infos = snResponse.Result.Split(",".ToCharArray());
                                        sn = infos[0];
                                        snInfos.Add(info.Position, sn);
                                    }
                                }
                                else
                                {
                                    sn = snInfos[info.Position];
                                }

                                // An entry is selected only when its position, range index and
                                // auto flag all equal those of the current module.
                                bool isSelected = currentModuleInfo != null && currentModuleInfo.IsAuto == info.IsAuto
                                    && currentModuleInfo.RangeIndex == info.RangeIndex && currentModuleInfo.Position == position;

                                resultInfoList.Add(new SwitchableControlModuleInfo()
                                {
                                    SerialNumber = sn,
                                    Position = position,
                                    RangeIndex = info.RangeIndex,
                                    IsAuto = info.IsAuto,
                                    Range = info.PressureRange.ToACal(),
                                    IsSelected = isSelected
                                });
                            }
                        }
                    }
                }
                else
                {
                    // In this branch every reported entry is listed without a serial number or
                    // selection flag; a position outside the three cases keeps the InnerModule
                    // default.
                    iResponse<List<PressureModuleInfo>> x = _DeviceCommInstance.GetPressureModelRange(PressureModel.All);
                    if (x.IsCorrect)
                    {
                        PressureModel[] supportPositions = new PressureModel[] { PressureModel.Inside, PressureModel.OutsideA, PressureModel.OutsideB };
                        foreach (PressureModuleInfo info in x.Result)
                        {
                            PressureModulePosition position = PressureModulePosition.InnerModule;
                            switch (info.Position)
                            {
                                case PressureModel.Inside:
                                    position = PressureModulePosition.InnerModule;
                                    break;
                                case PressureModel.OutsideA:
                                    position = PressureModulePosition.ExternalModuleA;
                                    break;
                                case PressureModel.OutsideB:
                                    position = PressureModulePosition.ExternalModuleB;
                                    break;
                            }

                            resultInfoList.Add(new SwitchableControlModuleInfo()
                            {
                                Position = position,
                                Range = info.PressureRange.ToACal(),
                                RangeIndex = 1,
                                IsAuto = false
                            });
                        }
                    }
                }
                return resultInfoList;
            }
        }

        /// <summary>
        /// Chooses the range-list command by _supplyMultiRange and returns the device's list, or an
        /// empty list when the reply fails or holds no entries, so callers can iterate without a
        /// null check.
        /// </summary>
        List<PressureModuleInfo> GetPressureModules(PressureModel model)
        {
            InitDeviceVersion();
            iResponse<List<PressureModuleInfo>> x = null;
            if (_supplyMultiRange)
                x = _DeviceCommInstance.GetPressureModelRangeList(model);
            else
                x = _DeviceCommInstance.GetPressureModelRange(model);

            if (x.IsCorrect && x.Result.Count > 0)
            {
                return x.Result;
            }

            return new List<PressureModuleInfo>();
        }

        /// <summary>
        /// Maps the requested position to a PressureModel; with multi-range support the module's
        /// RangeIndex is sent as well, otherwise only the model. The reply's IsCorrect is the
        /// result.
        /// </summary>
        bool IManualSwitchControlPressureModule.SetControllerControlModule(SwitchableControlModuleInfo module)
        {
            lock (_lock)
            {
                InitDeviceVersion();

                PressureModel model = PressureModel.Inside;
                switch (module.Position)
                {
                    case PressureModulePosition.InnerModule:
                        model = PressureModel.Inside;
                        break;
                    case PressureModulePosition.ExternalModuleA:
                        model = PressureModel.OutsideA;
                        break;
                    case PressureModulePosition.ExternalModuleB:
                        model = PressureModel.OutsideB;
                        break;
                }

                iResponse resultResponse;
                if (_supplyMultiRange)
                    resultResponse = _DeviceCommInstance.SetControlPressureModelRange(model, module.RangeIndex);
                else
                    resultResponse = _DeviceCommInstance.SetControlPressureModel(model);
                return resultResponse.IsCorrect;
            }
        }

        #endregion

        #region IModuleOrRange 成员

        /// <summary>
        /// Returns the current control range only while the inner module is active. It returns null
        /// when the reply fails or an external module is active, and PressureRange.Empty when the
        /// range read fails or gives an empty range.
        /// </summary>
        PressureRange IMultiControlModuleOrRange.GetCurrentInnerModuleControlRange()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetControlPressureModel();
                if (response.IsCorrect)
                {
                    PressureModulePosition position = PressureModulePosition.InnerModule;
                    // Unlike GetCurrentControlModuleInfo this compares whole strings, so any text
                    // other than "A-CTRL" or "B-CTRL" counts as the inner module.
                    switch (response.Result)
                    {
                        case "H":
                            position = PressureModulePosition.InnerModule;
                            break;
                        case "A-CTRL":
                            position = PressureModulePosition.ExternalModuleA;
                            break;
                        case "B-CTRL":
                            position = PressureModulePosition.ExternalModuleB;
                            break;
                    }
                    if (position == PressureModulePosition.InnerModule)
                    {
                        PressureRange pr = PressureRange.Empty;
                        iResponse<PressureModuleInfo> x = _DeviceCommInstance.GetControlPressureModelRange(PressureModel.Current);
                        if (x.IsCorrect && !x.Result.PressureRange.IsEmpty())
                            pr = new PressureRange(x.Result.PressureRange.LowerValue, x.Result.PressureRange.UpperValue, x.Result.PressureRange.Unit.ToString());

                        return pr;
                    }
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Sets _supplyMultiRange from the firmware version string; nothing happens once
        /// isRangeAlreadyRead is true or when the version is null or empty.
        /// </summary>
        private void InitDeviceVersion()
        {
            if (!isRangeAlreadyRead)
            {
                string version = ((ISolutionDevice)this).GetDeviceVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    // The text is upper-cased and split on 'V': "v2.10" becomes ["", "2.10"],
                    // while text with no 'V' or with more than one gives a different length and
                    // leaves the flag unchanged.
                    string[] infos = version.ToUpper().Split('V');
                    if (infos.Length == 2)
                    {
                        Version cs = new Version(supplyMultiRangeVersion);
                        Version lg = new Version(infos[1]);
                        // System.Version compares components as integers, so a device at 2.10
                        // counts as newer than a threshold of 2.9, and a version equal to the
                        // threshold enables multi-range commands.
                        _supplyMultiRange = lg.CompareTo(cs) >= 0;

                    }
                }

            }



        }
    }
}
