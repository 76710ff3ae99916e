/*
 * Maps the controller pressure module and the tapping output onto the application's pressure
 * interfaces. Most members take _lock, send one request for the controller module through
 * _DeviceCommInstance, and turn a failed response into an empty or default value instead of an
 * exception. After the device accepts a type or unit change, _ControllerRanges and _SetPointRange
 * are reset to null. Range listing reads the external modules. SwitchConvert turns a
 * communication-layer switch record into the metrology SwitchValue. Tapping pulses the 24 V output
 * with DispatcherSleeper waits, and the tapping mode is limited to the entries of
 * _SupportTapingMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using DomainModel_Unit = Cal2.MetrologyBase.Unit;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Util;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.P23
{
    public partial class P23 : MultimeterBase,
        IPressureSource, ISolutionDevice, IDevice, IDisposable, IPressureController, IPressureGauge, IMultiPressureRange, ITapper,
        IHARTTransmitter, IFieldbusTransmitter, IGetInnerPressureModuleInfo, IGetMultipleExternalPressureModuleInfo, IPressureSwitchAutoMeasure,
        IProfibusTransmitter, IPressureControlRate, IManualSwitchControlPressureModule, IMultiControlModuleOrRange, ICalibratorTask,
        IMultimeter, I24VPower, IMultimeterWithLoopPower, IMultiSource, IMeasuringCapability, IInstallDriver, ICalibrationTaskCapability,
        IHartProcessValue, IProfibusProcessValue, IHartTransmitterRemoteComm, IPressureTransmitterAdditionalPowerSupply,
        IPressureBlowdown, IWaitZero, IDriveCPS
    {
        #region Private Method
        /// <summary>
        /// Returns null for null input. Open maps to On, Close to Off and any other state to
        /// Unknown, alike for the current state and both action points. Each action pressure is
        /// copied with its unit passed as text.
        /// </summary>
        private Cal2.MetrologyBase.Electricity.SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            if (switchValue == null) return null;
            Cal2.MetrologyBase.Electricity.SwitchValue value = new Cal2.MetrologyBase.Electricity.SwitchValue();
            if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                value.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                value.CurrentStatus = SwitchStatus.Off;
            else
                value.CurrentStatus = SwitchStatus.Unknown;

            if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                value.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                value.Status1 = SwitchStatus.Off;
            else value.Status1 = SwitchStatus.Unknown;
            // FitstActionValue and SecondActionValue are dereferenced without a null check, so
            // both must be set whenever switchValue is not null.
            value.ActionPressure1 = new Pressure(switchValue.FitstActionValue.ActionPressure.Value, switchValue.FitstActionValue.ActionPressure.Unit.ToString());

            if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                value.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                value.Status2 = SwitchStatus.Off;
            else
                value.Status2 = SwitchStatus.Unknown;

            value.ActionPressure2 = new Pressure(switchValue.SecondActionValue.ActionPressure.Value, switchValue.SecondActionValue.ActionPressure.Unit.ToString());
            return value;
        }
        #endregion

        #region IPressureController Members

        /// <summary>
        /// C# lock is reentrant, so the GetPressureType call inside can take _lock again on the
        /// same thread without blocking.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                //如果当前类型和设置的类型一样，就没必要重新设置
                if (((IPressureController)this).GetPressureType() == sensorType)
                {
                    return true;
                }
                // A sensor type other than G, D or A is sent to the device as
                // PressureType.Unknown.
                Selbera.Comm.Data.Common.PressureType type = Selbera.Comm.Data.Common.PressureType.Unknown;
                if (sensorType == PressureSensorType.G)
                    type = Selbera.Comm.Data.Common.PressureType.G;
                else if (sensorType == PressureSensorType.D)
                    type = Selbera.Comm.Data.Common.PressureType.D;
                else if (sensorType == PressureSensorType.A)
                    type = Selbera.Comm.Data.Common.PressureType.A;
                // Only the controller module's type changes. On success both range fields are
                // nulled, as SetPressureUnit also does. On failure they keep their values and
                // false is returned.
                iResponse response = _DeviceCommInstance.SetPressureModelPressureType(PressureModel.ControllerModel, type);
                if (response.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                // Any value other than G, D or A, and any failed query, comes back as
                // PressureSensorType.Unknow.
                iResponse<Selbera.Comm.Data.Common.PressureType> response = _DeviceCommInstance.GetPressureModelPressureType(PressureModel.ControllerModel);

                if (response.IsCorrect)
                {
                    if (response.Result == Selbera.Comm.Data.Common.PressureType.G) return PressureSensorType.G;
                    else if (response.Result == Selbera.Comm.Data.Common.PressureType.D) return PressureSensorType.D;
                    else if (response.Result == Selbera.Comm.Data.Common.PressureType.A) return PressureSensorType.A;
                    else
                        return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Unit> response = _DeviceCommInstance.GetPressureModelUnit(PressureModel.ControllerModel);

                if (response.IsCorrect)
                {
                    Selbera.Domain.Unit result = response.Result;
                    return result.ToString();
                }
                // An empty string signals a failed query. On success the unit's ToString text is
                // returned.
                return string.Empty;
            }
        }

        Cal2.MetrologyBase.PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            // Delegates to the multi-module query without taking _lock here. Returns the first
            // entry, or null when the list is empty.
            var infoList = ((IGetMultipleExternalPressureModuleInfo)this).GetMultipleExternalPressureModuleInfo();
            return infoList.FirstOrDefault();
        }

        Cal2.MetrologyBase.PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// The Pressure is cast to T through object, so T must be Pressure or a type a Pressure
        /// converts to by a plain cast, otherwise InvalidCastException is thrown.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                Pressure result = new Pressure();
                iResponse<bool> lrateresponse = _DeviceCommInstance.GetOpenMaxControlPressureSpeed();
                if (lrateresponse.IsCorrect)
                {
                    // When the max-speed flag reads false, the upper end of the rate range is
                    // returned as the rate, with its unit taken from the range unit's ToString
                    // text.
                    if (!lrateresponse.Result)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> rangeResponse = _DeviceCommInstance.GetPressureControlRateRange();
                        if (rangeResponse.IsCorrect)
                        {
                            result.P = rangeResponse.Result.Upper.Value;
                            result.Unit = DomainModel_Unit.GetUnit(rangeResponse.Result.Unit.ToString());
                            return (T)(object)result;
                        }
                    }
                }


                // Reached when the flag query fails, the flag is true, or the range query fails.
                // The current rate is read with its unit's Display text. If this read also fails,
                // a default Pressure is returned.
                iResponse<Selbera.Domain.Mechanics.Pressure> response = _DeviceCommInstance.GetPressureControlRate();
                if (response.IsCorrect)
                {

                    result.P = response.Result.Value;
                    result.Unit = DomainModel_Unit.GetUnit(response.Result.Unit.Display);
                }

                return (T)(object)result;
            }
        }
        #endregion

        #region IPressureGauge Members

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Only stores the channel. No device command is sent and _lock is not taken.
            _PressureChannelType = channelType;
        }

        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // Reads the controller module, and a failed read yields Pressure.Empty.
                iResponse<RoundedPressure> response = _DeviceCommInstance.GetPressure(PressureModel.ControllerModel);
                if (response.IsCorrect)
                {
                    double value = response.Result.pressure.Value;
                    var unit = response.Result.pressure.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                PressureRange range = PressureRange.Empty;
                iResponse<Selbera.Comm.Devices.APC2.Data.PressureModuleInfo> response = _DeviceCommInstance.GetControlPressureModelRange(Selbera.Comm.Devices.APC2.Data.PressureModel.ControllerModel);
                // An empty module range is treated like a failed query and leaves
                // PressureRange.Empty.
                if (response.IsCorrect && !(response.Result.PressureRange.IsEmpty()))
                    range = new PressureRange(response.Result.PressureRange.LowerValue, response.Result.PressureRange.UpperValue, response.Result.PressureRange.Unit.ToString());

                return range;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // The unit text is parsed to a PressureUnit and passed through UnitConversion
                // before it is sent. Success resets the same two range fields as SetPressureType.
                iResponse response = _DeviceCommInstance.SetPressureModelUnit(Selbera.Comm.Devices.APC2.Data.PressureModel.ControllerModel, UnitConversion(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)));

                if (response.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                // The result reflects only whether the device acknowledged the clear command for
                // the controller module.
                iResponse response = _DeviceCommInstance.ClearPressureModel(Selbera.Comm.Devices.APC2.Data.PressureModel.ControllerModel);

                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Builds ranges from external modules only. Ranges is assigned only when at least one
        /// module is found. Auto modules and modules whose range equals the default value are
        /// skipped, so Ranges can end up as an empty list.
        /// </summary>
        MultiPressureRange IMultiPressureRange.GetMultiPressureRange()
        {
            lock (_lock)
            {
                MultiPressureRange multipleRangs = new MultiPressureRange();

                //获取外置模块
                List<Selbera.Comm.Devices.APC2.Data.PressureModuleInfo> plist = GetPressureModules(PressureModel.ExternalModel);
                if (plist.Count > 0)
                {
                    multipleRangs.Ranges = new List<PressureRange>();
                    foreach (Selbera.Comm.Devices.APC2.Data.PressureModuleInfo info in plist)
                    {
                        if (!info.IsAuto && info.PressureRange != default(Selbera.Domain.Mechanics.PressureRange))
                        {
                            multipleRangs.Ranges.Add(info.PressureRange.ToACal());
                        }
                    }
                }

                return multipleRangs;
            }
        }

        #region ITapper 成员

        bool ITapper.SwitchTapper(string tapperID)
        {
            return false;
        }

        /// <summary>
        /// Each tap turns the 24 V supply on through I24VPower, waits eachTapSecond, sends
        /// SetElectricSourceFunction(DC24, 0), then waits 1 before the next tap. With tapCount 3
        /// that is three such cycles. A tapCount of 0 or less sends nothing yet still returns true,
        /// and device responses do not affect the result.
        /// </summary>
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            // False is returned only when there is no communication instance.
            if (_DeviceCommInstance == null) return false;

            for (int i = 0; i < tapCount; i++)
            {
                ((I24VPower)this).Open24V(true);
                DispatcherSleeper.Sleep(eachTapSecond);
                _DeviceCommInstance.SetElectricSourceFunction(ElectricSourceFunction.DC24, 0);

                DispatcherSleeper.Sleep(1);
            }

            return true;
        }

        bool ITapper.StopTap()
        {
            if (_DeviceCommInstance == null) return false;

            // Sends the same DC24 call that ends each cycle in Tap, then waits 1.
            _DeviceCommInstance.SetElectricSourceFunction(ElectricSourceFunction.DC24, 0);

            DispatcherSleeper.Sleep(1);

            return true;
        }

        List<TappingMode> ITapper.SupportTapingModeList
        {
            get { return _SupportTapingMode; }
        }

        TappingMode ITapper.CurrentTapingMode
        {
            get
            {
                return _CurrentTapingMode;
            }
            set
            {
                // A mode not in _SupportTapingMode is ignored without error, and the current mode
                // stays unchanged.
                if (_SupportTapingMode.Contains(value))
                    _CurrentTapingMode = value;
            }
        }

        #endregion
    }
}
