/*
 * Builds the instrument descriptions that the P23 device uses for pressure calibration tasks, with
 * one method each for digital gauges, pressure switches, transmitters and transducers. Each method
 * creates the concrete instrument and passes it to CreateDIPressureInstrumentTask for shared
 * setup, keeping whatever that call returns. It then reads the UUT's calibration profile from its
 * stored profile data and turns each profile point's set point into a DITPoint, all with one
 * common decimal count. Finally it attaches a DITTestInfo whose process settings carry the
 * profile's cycle count and stroke mode, plus fixed timing. The methods differ in the
 * type-specific fields they fill and in how they choose the supply type and supply value.
 */
#region using directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.Util;

using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.DPC2;




using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;

using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;

using Selbera.Drivers.DriverInstaller;


using Cal2.Wpf.CommonResx;

using Cal2.DomainModel.CalibratorTask;
using UUTSubTypes = Selbera.Comm.Devices.APC2.Data.UUTSubTypes;
#endregion

namespace Cal2.Device.P23
{
    public partial class P23 : MultimeterBase, IPressureSource, ITapper, IHARTTransmitter, IPressureBlowdown, IWaitZero
    {
        /// <summary>
        /// Fills a digital gauge instrument. Decimals comes from the UUT resolution when one is
        /// set, and otherwise falls back to 3 digits.
        /// </summary>
        private void CreateDIPressureDigitalGaugeTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureDigitalGauge { Category = InstrumentCategory.TYPE_DPG_APG };
            // The returned object replaces the local one, so every later cast and assignment acts
            // on what the shared setup returned, not on the object created above.
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);

            // The profile is deserialized from CalProfileData and cast with as. If the stored
            // profile is not a PressureCalibrationProfile, calProfile is null and the next line
            // throws.
            PressureCalibrationProfile calProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
            // A single decimal count is taken across all points so every test point is formatted
            // alike. For example, set points 1.5 and 2.25 would both get the count of the longer
            // one.
            int maxDecimal = GetMaxDecimalLength(calProfile.Points);
            List<DITPoint> testPoint = new List<DITPoint>();
            foreach (CalibrationPointInfo calPoint in calProfile.Points)
                testPoint.Add(new DITPoint(calPoint.SetPoint, maxDecimal));

            (instrument as DIPressureDigitalGauge).Decimals = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
            // Timing is fixed rather than taken from the profile: one reading per point, a 5 s
            // dwell and a 2 s reading interval. ProcessMode is single stroke only for OneWay
            // division; any other division method gives a double stroke.
            instrument.TestInfo = new DITTestInfo
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITDialGaugeProcessTestSettings
                {
                    ReadoutFormat = ReadoutFormatType.Pressure,
                    TapEnable = calProfile.IsTapping,
                    Repeats = (ushort)calProfile.Cycles,
                    ProcessMode = calProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.TYPE_SINGLE : DIStroke.TYPE_DOUBLE,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TestPointList = testPoint
                }
            };
        }

        /// <summary>
        /// Fills a pressure switch instrument. Its switching settings come from the first profile
        /// point only, while every point still becomes a test point.
        /// </summary>
        private void CreateDIPressureSwitchTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureSwitch { Category = InstrumentCategory.TYPE_PRESSURE_SWITCH };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
            PressureSwitchCalibrationProfile calProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureSwitchCalibrationProfile;

            // The switch fields are set only when the profile is a
            // PressureSwitchCalibrationProfile whose first point is a SwitchCalibrationPointInfo.
            // Otherwise they keep whatever value the shared setup left.
            if (calProfile != null)
            {
                // FirstOrDefault yields null on an empty point list, which skips the block below.
                SwitchCalibrationPointInfo calPoint = calProfile.Points.FirstOrDefault() as SwitchCalibrationPointInfo;

                if (calPoint != null)
                {
                    (instrument as DIPressureSwitch).SetPoint = calPoint.SetPoint;
                    (instrument as DIPressureSwitch).SetpointDecimals = DecimalDigitsRound.GetDataDigits(calPoint.SetPoint);
                    (instrument as DIPressureSwitch).SetActionType = SwitchSetActionType.Rising;
                    (instrument as DIPressureSwitch).SwitchCategory = SwitchCategory.Closed;

                    (instrument as DIPressureSwitch).DeadbandMin = calPoint.DeadBandMin;
                    (instrument as DIPressureSwitch).DeadbandMax = calPoint.DeadBandMax;
                }
            }

            // Test points are built from the same profile as above, but outside the null check.
            int maxDecimal = GetMaxDecimalLength(calProfile.Points);
            List<DITPoint> testPoint = new List<DITPoint>();
            foreach (CalibrationPointInfo calPoint in calProfile.Points)
                testPoint.Add(new DITPoint(calPoint.SetPoint, maxDecimal));

            // The switch task runs with a milliampere supply type at value 0, with loop power off.
            instrument.TestInfo = new DITTestInfo
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITWithSupplyProcessTestSettings
                {
                    RunningSupplyType = SupplyType.TYPE_MILLIAMPERES,
                    ESourceLoopPower = false,
                    RunningSupplyValue = 0,
                    Repeats = (ushort)calProfile.Cycles,
                    ProcessMode = calProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.TYPE_SINGLE : DIStroke.TYPE_DOUBLE,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TestPointList = testPoint
                }
            };
        }

        /// <summary>
        /// Fills a pressure transmitter instrument. It derives the transmitter kind, the HART
        /// quantity to read, and the wiring and supply voltage from the UUT and its profile.
        /// </summary>
        private void CreateDIPressureTransmitterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureTransmitter { Category = InstrumentCategory.TYPE_PRESSURE_TRANSMITTER };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
            PressureTransmitterCalibrationProfile calProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureTransmitterCalibrationProfile;

            TransmitterType transmitterType = TransmitterType.Transmitter;
            // Subtype IDs not matched below keep the Transmitter default.
            switch (calTask.UUT.UUTSubType.UUTTypeID)
            {
                case (int)UUTSubTypes.TRANSMITTER: transmitterType = TransmitterType.Transmitter; break;
                case (int)UUTSubTypes.TRANSDUCER: transmitterType = TransmitterType.Transducer; break;
                case (int)UUTSubTypes.PRESSURE_GAUGE: transmitterType = TransmitterType.Gauge; break;
            }
            (instrument as DIPressureTransmitter).TransmitterType = transmitterType;

            //HART通讯测量类型
            HARTProcessType hartType = HARTProcessType.Ma;
            // Without HART, or when the selected HART ID matches none of the four known IDs, the
            // process type stays Ma.
            if (calProfile.IsHART)
            {
                if (calProfile.SelectedHART.ID.Equals(HART.PV.ID))
                    hartType = HARTProcessType.Pv;
                else if (calProfile.SelectedHART.ID.Equals(HART.AO.ID))
                    hartType = HARTProcessType.Ao;
                else if (calProfile.SelectedHART.ID.Equals(HART.Percent.ID))
                    hartType = HARTProcessType.Percent;
                else if (calProfile.SelectedHART.ID.Equals(HART.LOOP.ID))
                    hartType = HARTProcessType.Ma;
            }
            (instrument as DIPressureTransmitter).HartProcessType = hartType;

            //计算压力点
            int maxDecimal = GetMaxDecimalLength(calProfile.Points);
            List<DITPoint> testPoint = new List<DITPoint>();
            foreach (CalibrationPointInfo calPoint in calProfile.Points)
                testPoint.Add(new DITPoint(calPoint.SetPoint, maxDecimal));

            // Defaults used when the subtype is not TRANSMITTER or no supply type is set: two-wire
            // using power with a value of 0.
            TransmitterWireType wireType = TransmitterWireType.TYPE_TWO_USE_POWER;
            double wireValue = 0;
            // Only the TRANSMITTER subtype reads a wiring type. Transducer and gauge subtypes keep
            // the defaults above.
            if (calTask.UUT.UUTSubType.UUTTypeID == (int)UUTSubTypes.TRANSMITTER)
            {
                if (calTask.UUT.PressureTransimitterPowerSupplyType != null)
                {
                    //二线制无电源供电
                    if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID)
                    {
                        wireType = TransmitterWireType.TYPE_TWO_NO_POWER;
                        wireValue = 0;
                    }
                    // 二线制有电源供电
                    else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithPowerSuppluy.ID)
                    {
                        wireType = TransmitterWireType.TYPE_TWO_USE_POWER;
                        // Two-wire with supply always uses 24 and ignores PowerSupplyValue.
                        wireValue = 24;
                    }
                    //三线制
                    else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.Three.ID)
                    {
                        wireType = TransmitterWireType.TYPE_THREE;
                        // Three-wire and four-wire wiring take the UUT's own supply value and fall
                        // back to 24 when none is stored.
                        wireValue = (calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 24);
                    }
                    // 四线制
                    else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.Four.ID)
                    {
                        wireType = TransmitterWireType.TYPE_FOUR;
                        wireValue = (calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 24);;
                    }
                }

            }

            // RunningSupplyValue accepts only 0 to 30. Anything outside that range is replaced by
            // 24, so a stored 36 becomes 24 and a stored -5 also becomes 24.
            instrument.TestInfo = new DITTestInfo
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITTransmitterProcessTestSettings
                {
                    WireType = wireType,
                    RunningSupplyValue =((wireValue >= 0 && wireValue <=30) ? wireValue : 24),
                    Repeats = (ushort)calProfile.Cycles,
                    ProcessMode = calProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.TYPE_SINGLE : DIStroke.TYPE_DOUBLE,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TestPointList = testPoint
                }
            };
        }

        /// <summary>
        /// Fills a pressure transducer instrument as a DIPressureSensor. The output range, transfer
        /// function and supply depend on whether the product company value equals 200.
        /// </summary>
        private void CreateDIPressureTransducerTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureSensor { Category = InstrumentCategory.TYPE_PRESSURE_TRANSDUCER };
            // The same flag decides both the output-range branch here and the supply branch
            // further down.
            bool isExternal = (int)ACalProductInfo.Company == 200;
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);

            // In this branch the UUT's own output range, unit and transfer function are used
            // unchanged.
            if (isExternal)
            {
                (instrument as DIPressureSensor).OutputRange =
                    GetOutputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV,
                        calTask.UUT.OutputSignalUnit);
                (instrument as DIPressureSensor).XferFunction =
                    GetDIXferFunction(calTask.UUT.TransferFunctionObject);
            }
            else
            {
                // Otherwise the output range is fixed by unit, and the fixed values are written
                // back into calTask.UUT. The caller therefore sees its UUT's LRV and URV changed
                // after this call. ToUpper makes the match case-insensitive, so "mA" and "MA" both
                // reach the first case.
                switch (calTask.UUT.OutputSignalUnit.ToUpper())
                {
                    case "MA":
                        calTask.UUT.OutputSignalLRV = 4;
                        calTask.UUT.OutputSignalURV = 20;
                        (instrument as DIPressureSensor).OutputRange =
                                    GetOutputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV,
                                                      calTask.UUT.OutputSignalUnit);
                        break;

                    case "MV":
                        calTask.UUT.OutputSignalLRV = 0;
                        calTask.UUT.OutputSignalURV = 100;

                        (instrument as DIPressureSensor).OutputRange =
                                    GetOutputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV,
                                                      calTask.UUT.OutputSignalUnit);
                        break;

                    case "V":
                        calTask.UUT.OutputSignalLRV = 1;
                        calTask.UUT.OutputSignalURV = 5;

                        (instrument as DIPressureSensor).OutputRange =
                                    GetOutputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV,
                                                      calTask.UUT.OutputSignalUnit);
                        break;

                    // Any unit other than mA, mV or V gets a zero-width range from 0 to 0, and the
                    // unit is still passed through unchanged.
                    default:
                        calTask.UUT.OutputSignalLRV = 0;
                        calTask.UUT.OutputSignalURV = 0;

                        (instrument as DIPressureSensor).OutputRange =
                                    GetOutputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV,
                                                      calTask.UUT.OutputSignalUnit);
                        break;
                }

                (instrument as DIPressureSensor).XferFunction =
                        GetDIXferFunction(TransferFunction.Linear);
            }

            // Only a standard transfer function is tied to the ranges. It copies InputRange as it
            // stands after the shared setup, together with the OutputRange set above.
            if ((instrument as DIPressureSensor).XferFunction is DIStandardXferFunction)
            {
                ((instrument as DIPressureSensor).XferFunction as DIStandardXferFunction).InputInfo =
                    (instrument as DIPressureSensor).InputRange;
                ((instrument as DIPressureSensor).XferFunction as DIStandardXferFunction).OutputInfo =
                    (instrument as DIPressureSensor).OutputRange;
            }

            // Points are read after the ranges are set. As in the gauge method, a profile of
            // another type makes calProfile null.
            PressureCalibrationProfile calProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;

            int maxDecimal = GetMaxDecimalLength(calProfile.Points);
            List<DITPoint> testPoint = new List<DITPoint>();
            foreach (CalibrationPointInfo calPoint in calProfile.Points)
            {
                testPoint.Add(new DITPoint(calPoint.SetPoint, maxDecimal));
            }

            // The supply stays TYPE_NONE with value 0 unless the company check above holds and a
            // known supply unit is found.
            SupplyType sourceType = SupplyType.TYPE_NONE;
            double sourceValue = 0;

            if (isExternal)
            {
                // Supply units other than mA, V and mV leave the supply as none.
                string unit = calTask.UUT.PowerSupplyUnit.ToUpper();
                if (unit == "MA")
                {
                    sourceType = SupplyType.TYPE_MILLIAMPERES;
                    // A current above 25 mA, or below 0, sets the supply type but leaves the value
                    // at 0.
                    double value = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 0;
                    if (value >= 0 && value <= 25)
                        sourceValue = value;
                }
                else if (unit == "V")
                {
                    sourceType = SupplyType.TYPE_VOLTAGE;
                    double value = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 0;
                    if (value >= 0 && value <= 16)
                        sourceValue = value;
                }
                else if (unit == "MV")
                {
                    sourceType = SupplyType.TYPE_VOLTAGE;
                    // Millivolts are converted to volts before the 16 V limit check. For example,
                    // 5000 mV becomes 5 V and is used, while 20000 mV becomes 20 V and leaves the
                    // value at 0.
                    double value = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value / 1000 : 0;
                    if (value >= 0 && value <= 16)
                        sourceValue = value;
                }
            }

            // The supply type and value chosen above go into the run settings, and timing and
            // stroke follow the same rules as the other instruments.
            instrument.TestInfo = new DITTestInfo
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITWithSupplyProcessTestSettings
                {
                    RunningSupplyType = sourceType,
                    ESourceLoopPower = false,
                    RunningSupplyValue = sourceValue,
                    Repeats = (ushort)calProfile.Cycles,
                    ProcessMode = calProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.TYPE_SINGLE : DIStroke.TYPE_DOUBLE,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TestPointList = testPoint
                }
            };
        }
    }
}
