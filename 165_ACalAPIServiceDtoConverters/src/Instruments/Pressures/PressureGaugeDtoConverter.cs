/*
 * Converts three pressure instrument kinds in both directions between the domain UUT info and
 * calibration profiles and the service's DTO instruments and test profiles: locomotive dial
 * gauges, I/P converters and sphygmomanometers. Each converter extends PressureGaugeDtoConverter,
 * calls its base Convert or ConvertProfile overload for the shared part, and then maps the
 * type-specific fields, sub-type IDs and enums itself. Converting a DTO profile reads the UUT held
 * in UUTDtoConverter._ACalUUTBaseInfo, so that UUT must be set before profiles are converted.
 * Unknown enum values and IDs fall back to fixed defaults, so a round trip does not always give
 * back the input value.
 */
using System;
using System.Linq;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using Cal2.Wpf.ModuleBase;
using LocomotivePressureGaugeType = Selbera.ACal.Dto.Instruments.Pressures.Data.LocomotivePressureGaugeType;
using TransferFunction = Selbera.ACal.Dto.Data.TransferFunction;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using SignalType = Cal2.DomainModel.SignalType;
using TestStroke = Selbera.ACal.Dto.Data.TestStroke;
using Unit = Selbera.ACal.Dto.Unit;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    /// <summary>
    /// The attribute pairs the domain locomotive pressure gauge type constant with the DTO
    /// instrument type this converter handles.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE,InstrumentType.Pressure_LocomotiveDialPressureGauge)]
    public class LocomotiveDialPressureGaugeDtoConverter : PressureGaugeDtoConverter
    {
        /// <summary>
        /// Builds the DTO from domain info, which is cast with as and used without a null check, so
        /// the input must be a LocomotivePressureGaugeInfo.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            LocomotivePressureGaugeInfo acalIns =uutInfo as LocomotivePressureGaugeInfo;
            LocomotiveDialPressureGauge dtoIns = new LocomotiveDialPressureGauge();
            // The base overload handles the part common to all pressure gauges before the
            // locomotive-specific fields are written onto the same DTO.
            base.Convert(uutInfo,dtoIns);

            dtoIns.Shotpin = acalIns.StopPin;
            // The estimated accuracy sent is the value stored on the instrument, and the incoming
            // direction copies the service's value onto the instrument.
            dtoIns.EstimatedAccuracy=acalIns.EstimatedAccuracy;

            // Sub-type ID 100100010 maps to Common and 100100020 to DoublePipe. Any other ID is
            // also sent as Common, so it comes back as 100100010 on the reverse conversion.
            switch (acalIns.SubUUTType.UUTTypeID)
            {
                case 100100010:
                    dtoIns.GaugeType= LocomotivePressureGaugeType.Common;
                    break;
                case 100100020:
                    dtoIns.GaugeType = LocomotivePressureGaugeType.DoublePipe;
                    break;
                default:
                    dtoIns.GaugeType = LocomotivePressureGaugeType.Common;
                    break;
            }

            return dtoIns;
        }

        /// <summary>
        /// Builds a new domain object tagged with the locomotive pressure gauge UUT type, then
        /// fills it from the DTO. The DTO must be a LocomotiveDialPressureGauge, because the cast
        /// result is used without a check.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            LocomotiveDialPressureGauge dtoLocoDialGau = dtoIns as LocomotiveDialPressureGauge;

            LocomotivePressureGaugeInfo acalLocoDialGau =
                new LocomotivePressureGaugeInfo() {UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)};

            // The base copy runs before the specific fields, so the stop pin, accuracy and
            // sub-type set below take the last word on these properties.
            base.Convert(dtoIns,acalLocoDialGau);

            // The DTO's Shotpin property carries the domain StopPin value; the outgoing conversion
            // maps it the same way in reverse.
            acalLocoDialGau.StopPin = dtoLocoDialGau.Shotpin;
            acalLocoDialGau.EstimatedAccuracy = dtoLocoDialGau.EstimatedAccuracy;

            // Each recognised gauge type sets both the sub-type and the matching domain gauge
            // enum, so the two stay consistent.
            switch (dtoLocoDialGau.GaugeType)
            {
                    // An unset gauge type (the enum's zero value) is treated like Common and gets
                    // sub-type 100100010.
                    case default(LocomotivePressureGaugeType):
                    case LocomotivePressureGaugeType.Common:
                        acalLocoDialGau.SubUUTType =
                            UUTTypeHelper.GetUUTSubType(100100010);
                        acalLocoDialGau.LocomotivePressureInstrumentType= Cal2.DomainModel.LocomotivePressureGaugeType.GeneralGauge;
                    break;
                    case LocomotivePressureGaugeType.DoublePipe:
                    acalLocoDialGau.SubUUTType =
                        UUTTypeHelper.GetUUTSubType(100100020);
                    acalLocoDialGau.LocomotivePressureInstrumentType = Cal2.DomainModel.LocomotivePressureGaugeType.DoublePipe;
                    break;
                    // Any other enum value leaves both SubUUTType and
                    // LocomotivePressureInstrumentType at whatever the new object holds by
                    // default.
                    default:
                    break;
            }
            return acalLocoDialGau;
        }

        #region override profile methods
        /// <summary>
        /// Returns null when no UUT is held in the shared converter state. Otherwise it starts from
        /// the profile that UUTCalibrationProfileHelper builds for that UUT, or from an empty one
        /// if that profile is not of the locomotive type.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            LocomotiveDialPressureGaugeTestProfile dtoPressureProfile;
            LocomotivePressureGaugeCalibrationProfile acalProfile;
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null)
                return null;
            acalProfile = null;
            var profileHelper = new UUTCalibrationProfileHelper(UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, false, null);
            acalProfile = profileHelper.Profile as LocomotivePressureGaugeCalibrationProfile;
            if (acalProfile == null)
            {
                acalProfile = new LocomotivePressureGaugeCalibrationProfile();
            }
            // A DTO profile of another type is not an error: the starting profile is returned
            // without change.
            dtoPressureProfile = dtoProfile as LocomotiveDialPressureGaugeTestProfile;
            if (dtoPressureProfile == null)
            {
                return acalProfile;
            }
            // Calls the base overload for the shared profile fields before the interval points are
            // handled here.
            ConvertProfile(dtoPressureProfile, acalProfile);
            // Interval points are replaced only when the DTO sends at least one. A null or empty
            // list keeps the points the starting profile already had.
            if (dtoPressureProfile.CommonIntervalPoints != null && dtoPressureProfile.CommonIntervalPoints.Count > 0)
            {
                acalProfile.CommonIntervalPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // Sequence numbers start at 1 and follow list order, so set points [0.5, 1.0, 1.6]
                // become points 1, 2 and 3. Each point takes the display text of the profile unit.
                int index = 1;
                // All is used only to visit every element; the lambda always returns true, so no
                // element is skipped.
                dtoPressureProfile.CommonIntervalPoints.All(t =>
                                                            {
                                                                CalibrationPointInfo calibrationPoint =
                                                                    new CalibrationPointInfo(t)
                                                                        {
                                                                            SequenceNumber = index++,
                                                                            Unit = dtoPressureProfile.Unit.Display
                                                                        };
                                                                acalProfile.CommonIntervalPoints.Add(calibrationPoint);
                                                                return true;
                                                            });
            }
            return acalProfile;
        }

        /// <summary>
        /// Returns null for a null profile or a profile of another type. Otherwise it builds a
        /// fresh DTO profile and lets the base overload fill the shared fields.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            
            if (dutProfile == null) return null;
            var acalProfile = dutProfile as LocomotivePressureGaugeCalibrationProfile;
            if (acalProfile == null) return null;
            LocomotiveDialPressureGaugeTestProfile dtoProfile = new LocomotiveDialPressureGaugeTestProfile();
            ConvertProfile(acalProfile, dtoProfile);
            // Only the set point of each interval point is sent; the sequence numbers and
            // per-point units are dropped, and the incoming direction renumbers the points from 1.
            if (acalProfile.CommonIntervalPoints != null && acalProfile.CommonIntervalPoints.Count > 0)
            {
                
                dtoProfile.CommonIntervalPoints = new System.Collections.Generic.List<double>();
                acalProfile.CommonIntervalPoints.All(t =>
                                                           {
                                                               dtoProfile.CommonIntervalPoints.Add(t.SetPoint);
                                                               return true;
                                                           });
            }
            return dtoProfile;
        }

        #endregion
    }

    /// <summary>
    /// The attribute pairs the domain I/P converter type constant with the DTO I/P converter
    /// instrument type.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.P_IPCONVERTERS,InstrumentType.Pressure_IPConverter)]
    public class IPConverterDtoConverter : PressureGaugeDtoConverter
    {
        /// <summary>
        /// The input must be an IPConvertersInfo. The DTO's Range comes from the input signal's
        /// LRV, URV and unit, and OutputSignalRange comes from the output signal's Down.P and Up.P
        /// and its unit.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            IPConvertersInfo acalIns = uutInfo as IPConvertersInfo;
            IPConverter dtoIns = new IPConverter();
            base.Convert(uutInfo, dtoIns);
            //默认压力测量范围
            if(acalIns.InputSignal!=null)
            dtoIns.Range = new PhysicalQuantityRange(acalIns.InputSignal.LRV, acalIns.InputSignal.URV, Unit.Parse(acalIns.InputSignal.Unit));
            // When the output signal is empty, OutputSignalRange is not assigned. This if governs
            // only the assignment below the comment line.
            if(!acalIns.OutputSignal.IsEmpty())
            //默认电流
            dtoIns.OutputSignalRange = new PhysicalQuantityRange(acalIns.OutputSignal.Down.P, acalIns.OutputSignal.Up.P, Unit.Parse(acalIns.OutputSignal.Unit.ToString()));
            //传递函数
            switch (acalIns.TransferFunction.ID)
            {
                // Transfer function IDs map 1 to Linear, 2 to SquareRoot and 3 to Square. Any
                // other ID becomes None, which the incoming direction turns into Unknow.
                case 1:
                    dtoIns.Function = TransferFunction.Linear;
                    break;
                case 2:
                    dtoIns.Function = TransferFunction.SquareRoot;
                    break;
                case 3:
                    dtoIns.Function = TransferFunction.Square;
                    break;
                default:
                    dtoIns.Function = TransferFunction.None;
                    break;
            }
            return dtoIns;
        }

        /// <summary>
        /// Builds domain info tagged with the I/P converter UUT type. The input must be an
        /// IPConverter, because the cast result is used without a check.
        /// </summary>
        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            IPConverter dtoIpconverter = dtoIns as IPConverter;
            IPConvertersInfo ipConverterInfo = new IPConvertersInfo(){UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_IPCONVERTERS)};
            // An empty DTO range leaves InputSignal unset. Otherwise the signal is marked as an
            // electric signal and carries the range's limits and display unit.
            if (!dtoIpconverter.Range.IsEmpty())
                ipConverterInfo.InputSignal = new Cal2.DomainModel.Signal()
                    {LRV = dtoIpconverter.Range.LowerValue, URV = dtoIpconverter.Range.UpperValue, Unit = dtoIpconverter.Range.Unit.Display, Type = SignalType.ElectricSignal};
            // Only the assignment below belongs to this if. The transfer function switch that
            // follows always runs, whatever the output range holds.
            if (!dtoIpconverter.OutputSignalRange.IsEmpty())
                ipConverterInfo.OutputSignal = new PressureRange(dtoIpconverter.OutputSignalRange.LowerValue, dtoIpconverter.OutputSignalRange.UpperValue, dtoIpconverter.OutputSignalRange.Unit.ToString());
                // None becomes Unknow, and a value outside the listed cases becomes Linear.
                switch (dtoIpconverter.Function)
                {
                    case TransferFunction.None:
                        ipConverterInfo.TransferFunction = Cal2.DomainModel.TransferFunction.Unknow;
                        break;
                    case TransferFunction.Linear:
                        ipConverterInfo.TransferFunction = Cal2.DomainModel.TransferFunction.Linear;
                        break;
                    case TransferFunction.SquareRoot:
                        ipConverterInfo.TransferFunction = Cal2.DomainModel.TransferFunction.SquareRoot;
                        break;
                    case TransferFunction.Square:
                        ipConverterInfo.TransferFunction = Cal2.DomainModel.TransferFunction.Square;
                        break;
                    default:
                        ipConverterInfo.TransferFunction = Cal2.DomainModel.TransferFunction.Linear;
                        break;
                }
                // Unlike the other converters here, the base copy runs after the I/P-specific
                // fields are set, so anything it writes to the same properties takes effect.
                base.Convert(dtoIns, ipConverterInfo);
            return ipConverterInfo;
        }

        #region override profile methods
        /// <summary>
        /// Uses the same start as the other profile conversions: null without a shared UUT, then
        /// the helper's profile for that UUT or a new I/P converter profile. A DTO of another type
        /// returns that profile without change.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            IPConverterTestProfile dtoPressureProfile;
            IPConvertersCalibrationProfile acalProfile;
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null)
                return null;
            acalProfile = null;
            var profileHelper = new UUTCalibrationProfileHelper(UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, false, null);
            acalProfile = profileHelper.Profile as IPConvertersCalibrationProfile;
            if (acalProfile == null)
            {
                acalProfile = new IPConvertersCalibrationProfile();
            }
            dtoPressureProfile = dtoProfile as IPConverterTestProfile;
            if (dtoPressureProfile == null)
            {
                return acalProfile;
            }           
            // An empty electric range leaves the profile's existing ElectricRange as it was.
            if (!dtoPressureProfile.ElectricRange.IsEmpty())
            {
                acalProfile.ElectricRange = new Signal() {LRV = dtoPressureProfile.ElectricRange.LowerValue, URV = dtoPressureProfile.ElectricRange.UpperValue, Unit = dtoPressureProfile.ElectricRange.Unit.ToString()};
            }
            acalProfile.Cycles = dtoPressureProfile.Cycles;
            // Only OneWay maps to OneWay; RoundTrip and any other stroke value become Symmetric.
            if (dtoPressureProfile.Stroke == TestStroke.OneWay)
                acalProfile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
            else
                acalProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            
            // Points are replaced only for a non-empty set point list, numbered from 1 in list
            // order with the profile unit's display text, so [4, 12, 20] becomes points 1 to 3.
            if (dtoPressureProfile.SetPoints != null && dtoPressureProfile.SetPoints.Count != 0)
            {
                acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                int index = 1;
                dtoPressureProfile.SetPoints.All(t =>
                                                            {
                                                                CalibrationPointInfo calibrationPoint =
                                                                    new CalibrationPointInfo(t)
                                                                    {
                                                                        SequenceNumber = index++,
                                                                        Unit = dtoPressureProfile.Unit.Display
                                                                    };
                                                                acalProfile.Points.Add(calibrationPoint);
                                                                return true;
                                                            });
            }
            return acalProfile;
        }

        /// <summary>
        /// Returns null for a null profile or one that is not an I/P converter profile. The rest
        /// expects ElectricRange and Points to be present, because both are used without null
        /// checks.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)  return null;
            IPConvertersCalibrationProfile acalProfile = dutProfile as IPConvertersCalibrationProfile;
            if (acalProfile == null) return null;
            IPConverterTestProfile dtoProfile = new IPConverterTestProfile();
            // The unit parsed from the electric range serves both as the DTO's electric range unit
            // and as the DTO profile's own Unit.
            Unit unit = Unit.Parse(acalProfile.ElectricRange.Unit);
            if (!acalProfile.IsEmpty())
            {
                dtoProfile.ElectricRange=new PhysicalQuantityRange(){LowerValue=acalProfile.ElectricRange.LRV,UpperValue=acalProfile.ElectricRange.URV,Unit=unit};
            }
            dtoProfile.Cycles = acalProfile.Cycles;
            // Symmetric and any other division method are sent as RoundTrip.
            if(acalProfile.DivisionMethod==CalibrationPointDivisionMethod.OneWay)
            dtoProfile.Stroke = TestStroke.OneWay;
            else
            dtoProfile.Stroke = TestStroke.RoundTrip;
            dtoProfile.Unit = unit;
            // SetPoints is always a new list, so a profile without points sends an empty list
            // rather than null.
            dtoProfile.SetPoints = new System.Collections.Generic.List<double>();
            acalProfile.Points.All(t =>
                                       {
                                           dtoProfile.SetPoints.Add(t.SetPoint);
                                           return true;
                                       });
            return dtoProfile;
        }

        #endregion
    }

    /// <summary>
    /// The attribute pairs the domain sphygmomanometer type constant with the DTO sphygmomanometer
    /// instrument type.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.P_SPHYGMOMANOMETER,InstrumentType.Pressure_Sphygmomanometer)]
    public class SphygmomanometerDtoConverter : PressureGaugeDtoConverter
    {
        /// <summary>
        /// The input must be a SphygmomanometerInfo, since its SubUUTType is read without a check.
        /// Sub-type 10080001 maps to BloodPressureMeter, 10080002 to BloodPressureGauge, and any
        /// other ID to BloodPressureMeter.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            SphygmomanometerInfo acalIns = uutInfo as SphygmomanometerInfo;
            Sphygmomanometer dtoIns = new Sphygmomanometer();
            base.Convert(uutInfo, dtoIns);
            //设置血压计类型，普通还是儿童
            switch (acalIns.SubUUTType.UUTTypeID)
            {
                // Sub-type selection reads SubUUTType here, which the incoming direction writes.
                // Any unknown ID is sent as Common.
                case 10080001:
                    dtoIns.Guagetype = Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.SphygmomanometerGaugesType.BloodPressureMeter;
                    break;
                case 10080002:
                    dtoIns.Guagetype = Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.SphygmomanometerGaugesType.BloodPressureGauge;
                    break;
                default:
                    dtoIns.Guagetype = Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.SphygmomanometerGaugesType.BloodPressureMeter;
                    break;
            }
            return dtoIns;
        }

        /// <summary>
        /// Builds domain info tagged with the sphygmomanometer UUT type, copies the shared fields
        /// through the base overload, and then sets the sub-type from Guagetype.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var dSphygmomanometer =dtoIns as Sphygmomanometer;
            var aSphygmomanometer =new SphygmomanometerInfo()
                                       {
                                           UUTType =
                                               UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SPHYGMOMANOMETER)
                                       };
            base.Convert(dtoIns,aSphygmomanometer);

            switch (dSphygmomanometer.Guagetype)
            {
                case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.SphygmomanometerGaugesType.BloodPressureMeter:
                    aSphygmomanometer.SubUUTType =
                        UUTTypeHelper.GetUUTSubType(10080001);
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.SphygmomanometerGaugesType.BloodPressureGauge:
                    aSphygmomanometer.SubUUTType =
                        UUTTypeHelper.GetUUTSubType(10080002);
                    break;
                // An unlisted gauge type falls back to sub-type 10080001, the same ID that
                // BloodPressureMeter uses.
                default:
                    aSphygmomanometer.SubUUTType =
                        UUTTypeHelper.GetUUTSubType(10080001);
                    break;
            }
            return aSphygmomanometer;
        }
        #region override profile methods
        /// <summary>
        /// Sphygmomanometers use the general PressureCalibrationProfile. The same start applies as
        /// for the other converters: null without a shared UUT, otherwise the helper's profile or a
        /// new one.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null)
                return null;
            PressureCalibrationProfile acalProfile = null;
            var profileHelper = new UUTCalibrationProfileHelper(UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, false, null);
            acalProfile = profileHelper.Profile as PressureCalibrationProfile;
            if (acalProfile == null)
            {
                acalProfile = new PressureCalibrationProfile();
            }
            var dtoPressureProfile = dtoProfile as SphygmomanometerTestProfile;
            if (dtoPressureProfile == null)
            {
                return acalProfile;
            }
            // No sphygmomanometer-specific profile fields are mapped; the base overload does all
            // the copying.
            ConvertProfile(dtoPressureProfile, acalProfile);
            return acalProfile;
        }

        /// <summary>
        /// Returns null unless the profile is a PressureCalibrationProfile. Everything else is left
        /// to the base overload on a fresh sphygmomanometer test profile.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;
            var acalProfile = dutProfile as PressureCalibrationProfile;
            if (acalProfile == null)
                return null;
            var dtoProfile = new SphygmomanometerTestProfile();
            ConvertProfile(acalProfile, dtoProfile);
            return dtoProfile;
        }
        #endregion
    }
}
