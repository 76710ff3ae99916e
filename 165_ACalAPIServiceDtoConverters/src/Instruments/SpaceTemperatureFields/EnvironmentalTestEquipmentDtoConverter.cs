/*
 * Converts environmental test equipment records in both directions between the calibration domain
 * model and the API DTOs, and converts their calibration profiles. Each instrument Convert first
 * calls the shared Convert in SpaceTemperatureFieldDUTDtoConverter to copy the common space
 * temperature field values. It then maps the gauge type to or from a sub-type ID and copies the
 * temperature and humidity tolerance groups. The two gauge switches use the same three IDs, so an
 * ID added on one side must be added on the other for a round trip to keep the gauge type. Profile
 * conversion is handed to the static ConvertProfile pair in the base class.
 */
using System;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Instruments.SpaceTemperatureFields;
using Cal2.Wpf.ModuleBase;
using EDtoPhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using SnEnvironmentalTestEquipmentInfo = Cal2.DomainModel.Calibration.UUTInfo.EnvironmentalTestEquipmentInfo;

namespace ACalAPIService.DtoConverters.Instruments.SpaceTemperatureFields
{
    /// <summary>
    /// EnvironmentalTestEquipment dto转换器
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT, Selbera.ACal.Dto.Instruments.InstrumentType.TemperatureFiled_EnvironmentalTestEquipment)]
    public class EnvironmentalTestEquipmentDtoConverter : SpaceTemperatureFieldDUTDtoConverter
    {
        /// <summary>
        /// ModuleBaseUUTInfo转Dto
        /// </summary>
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            SnEnvironmentalTestEquipmentInfo info = uutInfo as SnEnvironmentalTestEquipmentInfo;
            // A new DTO is built on every call and returned as the result; nothing is reused
            // between calls.
            EnvironmentalTestEquipmentInfo dtoInfo = new EnvironmentalTestEquipmentInfo();
            // Fills the values shared by all space temperature field devices before the
            // equipment-specific ones are set: the base UUT fields, the temperature measure range
            // when it is not empty, the humidity limits and the data digits.
            Convert(uutInfo, dtoInfo);
            // With no sub-type, or with an ID other than the three cases below, GaugeType keeps
            // whatever value the new DTO starts with.
            if (null != info.SubUUTType)
            {
                switch (info.SubUUTType.UUTTypeID)
                {
                    // Each ID pairs with one enum value, mirroring the switch in the reverse
                    // Convert: for example, ID 50001002 becomes DampHeat here, and DampHeat is
                    // turned back into sub-type 50001002 there.
                    case 50001001:
                        dtoInfo.GaugeType = EnvironmentalTestEquipmentType.Temperature;
                        break;
                    case 50001002:
                        dtoInfo.GaugeType = EnvironmentalTestEquipmentType.DampHeat;
                        break;
                    case 50001003:
                        dtoInfo.GaugeType = EnvironmentalTestEquipmentType.AlternatingDampHeat;
                        break;
                    default:
                        break;
                }
            }
            // The tolerance manager is created only when the source has one. Each of its three
            // ranges (overall, uniformity, stability) is copied only if present, so a missing
            // range stays unset on the DTO instead of becoming an empty range.
            if (null != info.TemperatureTolerances)
            {
                dtoInfo.TemperatureTolerances = new TemperatureToleranceManager();
                // A temperature range becomes numeric lower and upper values plus a DTO unit
                // parsed from the domain unit's display text. The reverse Convert passes that same
                // display text back into PhysicalQuantity.
                if (null != info.TemperatureTolerances.TemperatureTolerance)
                    dtoInfo.TemperatureTolerances.TemperatureTolerance = new EDtoPhysicalQuantityRange()
                    {
                        LowerValue = info.TemperatureTolerances.TemperatureTolerance.Lower.Value,
                        UpperValue = info.TemperatureTolerances.TemperatureTolerance.Upper.Value,
                        Unit = Selbera.ACal.Dto.Unit.Parse(info.TemperatureTolerances.TemperatureTolerance.Unit.Display)
                    };
                if (null != info.TemperatureTolerances.TemperatureToleranceOfUniformity)
                    dtoInfo.TemperatureTolerances.TemperatureToleranceOfUniformity = new EDtoPhysicalQuantityRange()
                            {
                                LowerValue = info.TemperatureTolerances.TemperatureToleranceOfUniformity.Lower.Value,
                                UpperValue = info.TemperatureTolerances.TemperatureToleranceOfUniformity.Upper.Value,
                                Unit = Selbera.ACal.Dto.Unit.Parse(info.TemperatureTolerances.TemperatureToleranceOfUniformity.Unit.Display)
                            };
                // Stability is handled exactly like the overall and uniformity ranges, so a change
                // to one mapping usually belongs in all three.
                if (null != info.TemperatureTolerances.TemperatureToleranceOfStability)
                    dtoInfo.TemperatureTolerances.TemperatureToleranceOfStability = new EDtoPhysicalQuantityRange()
                            {
                                LowerValue = info.TemperatureTolerances.TemperatureToleranceOfStability.Lower.Value,
                                UpperValue = info.TemperatureTolerances.TemperatureToleranceOfStability.Upper.Value,
                                Unit = Selbera.ACal.Dto.Unit.Parse(info.TemperatureTolerances.TemperatureToleranceOfStability.Unit.Display)
                            };
            }
            // Humidity tolerances follow the same pattern, but their lower, upper and unit values
            // are assigned straight across without any unit parsing.
            if (null != info.HumidityTolerances)
            {
                dtoInfo.HumidityTolerances = new HumidityToleranceManager();
                if (null != info.HumidityTolerances.HumidityTolerance)
                    dtoInfo.HumidityTolerances.HumidityTolerance = new HumidityRange()
                    {
                        Lower = info.HumidityTolerances.HumidityTolerance.Lower,
                        Upper = info.HumidityTolerances.HumidityTolerance.Upper,
                        Unit = info.HumidityTolerances.HumidityTolerance.Unit
                    };
                if (null != info.HumidityTolerances.HumidityToleranceOfUniformity)
                    dtoInfo.HumidityTolerances.HumidityToleranceOfUniformity = new HumidityRange()
                            {
                                Lower = info.HumidityTolerances.HumidityToleranceOfUniformity.Lower,
                                Upper = info.HumidityTolerances.HumidityToleranceOfUniformity.Upper,
                                Unit = info.HumidityTolerances.HumidityToleranceOfUniformity.Unit
                            };
                if (null != info.HumidityTolerances.HumidityToleranceOfStability)
                    dtoInfo.HumidityTolerances.HumidityToleranceOfStability = new HumidityRange()
                            {
                                Lower = info.HumidityTolerances.HumidityToleranceOfStability.Lower,
                                Upper = info.HumidityTolerances.HumidityToleranceOfStability.Upper,
                                Unit = info.HumidityTolerances.HumidityToleranceOfStability.Unit
                            };
            }

            return dtoInfo;
        }
        /// <summary>
        /// Builds a new domain object whose UUTType is looked up by the same type constant named in
        /// the class attribute. It then runs the shared base Convert before mapping the gauge type
        /// and tolerances.
        /// </summary>
        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoInfo)
        {
            EnvironmentalTestEquipmentInfo info = dtoInfo as EnvironmentalTestEquipmentInfo;
            SnEnvironmentalTestEquipmentInfo pmeInfo = new SnEnvironmentalTestEquipmentInfo()
            {
                UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT)
            };
            // This call copies the common fields and sets the classification, so the type-specific
            // steps below only add to an already filled object.
            Convert(dtoInfo, pmeInfo);
            // A GaugeType outside the three cases leaves SubUUTType unset, and the forward
            // direction then has no sub-type to map back.
            switch (info.GaugeType)
            {
                case EnvironmentalTestEquipmentType.Temperature:
                    pmeInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(50001001);
                    break;
                case EnvironmentalTestEquipmentType.DampHeat:
                    pmeInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(50001002);
                    break;
                case EnvironmentalTestEquipmentType.AlternatingDampHeat:
                    pmeInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(50001003);
                    break;
                default:
                    break;
            }

            // Each DTO temperature range becomes two PhysicalQuantity values that share the
            // range's display unit. For example, LowerValue 20 and UpperValue 30 with one unit
            // give Lower 20 and Upper 30 in that unit.
            if (null != info.TemperatureTolerances)
            {
                pmeInfo.TemperatureTolerances = new Cal2.MetrologyBase.SpaceTemperatureField.TemperatureToleranceManager();
                if (null != info.TemperatureTolerances.TemperatureTolerance)
                    pmeInfo.TemperatureTolerances.TemperatureTolerance
                        = new Cal2.MetrologyBase.Temperatures.TemperatureRange()
                        {
                            Lower = new Cal2.MetrologyBase.PhysicalQuantity(info.TemperatureTolerances.TemperatureTolerance.LowerValue, info.TemperatureTolerances.TemperatureTolerance.Unit.Display),
                            Upper = new Cal2.MetrologyBase.PhysicalQuantity(info.TemperatureTolerances.TemperatureTolerance.UpperValue, info.TemperatureTolerances.TemperatureTolerance.Unit.Display)
                        };
                if (null != info.TemperatureTolerances.TemperatureToleranceOfUniformity)
                    pmeInfo.TemperatureTolerances.TemperatureToleranceOfUniformity
                            = new Cal2.MetrologyBase.Temperatures.TemperatureRange()
                            {
                                Lower = new Cal2.MetrologyBase.PhysicalQuantity(info.TemperatureTolerances.TemperatureToleranceOfUniformity.LowerValue, info.TemperatureTolerances.TemperatureToleranceOfUniformity.Unit.Display),
                                Upper = new Cal2.MetrologyBase.PhysicalQuantity(info.TemperatureTolerances.TemperatureToleranceOfUniformity.UpperValue, info.TemperatureTolerances.TemperatureToleranceOfUniformity.Unit.Display)
                            };
                if (null != info.TemperatureTolerances.TemperatureToleranceOfStability)
                    pmeInfo.TemperatureTolerances.TemperatureToleranceOfStability
                            = new Cal2.MetrologyBase.Temperatures.TemperatureRange()
                            {
                                Lower = new Cal2.MetrologyBase.PhysicalQuantity(info.TemperatureTolerances.TemperatureToleranceOfStability.LowerValue, info.TemperatureTolerances.TemperatureToleranceOfStability.Unit.Display),
                                Upper = new Cal2.MetrologyBase.PhysicalQuantity(info.TemperatureTolerances.TemperatureToleranceOfStability.UpperValue, info.TemperatureTolerances.TemperatureToleranceOfStability.Unit.Display)
                            };
            }
            // Humidity ranges are built through the HumidityRange constructor from the DTO's lower
            // and upper values. As with temperature, each range is set only when the DTO carries
            // it.
            if (null != info.HumidityTolerances)
            {
                pmeInfo.HumidityTolerances = new Cal2.MetrologyBase.SpaceTemperatureField.HumidityToleranceManager();
                if (null != info.HumidityTolerances.HumidityTolerance)
                    pmeInfo.HumidityTolerances.HumidityTolerance
                        = new Cal2.MetrologyBase.SpaceTemperatureField.HumidityRange(info.HumidityTolerances.HumidityTolerance.Lower, info.HumidityTolerances.HumidityTolerance.Upper);
                if (null != info.HumidityTolerances.HumidityToleranceOfUniformity)
                    pmeInfo.HumidityTolerances.HumidityToleranceOfUniformity
                            = new Cal2.MetrologyBase.SpaceTemperatureField.HumidityRange(info.HumidityTolerances.HumidityToleranceOfUniformity.Lower, info.HumidityTolerances.HumidityToleranceOfUniformity.Upper);
                if (null != info.HumidityTolerances.HumidityToleranceOfStability)
                    pmeInfo.HumidityTolerances.HumidityToleranceOfStability
                            = new Cal2.MetrologyBase.SpaceTemperatureField.HumidityRange(info.HumidityTolerances.HumidityToleranceOfStability.Lower, info.HumidityTolerances.HumidityToleranceOfStability.Upper);
            }

            return pmeInfo;
        }

        /// <summary>
        /// A null profile gives null. Otherwise the field model name and the set points are copied
        /// into a new test profile by the base class's static ConvertProfile.
        /// </summary>
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            if (null == dutProfile)
                return null;

            var acalProfile = dutProfile as Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldDUTCalibrationProfile;

            var dtoProfile = new Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.TempFieldDUTTestProfile();

            SpaceTemperatureFieldDUTDtoConverter.ConvertProfile(acalProfile, dtoProfile);

            return dtoProfile;
        }
        /// <summary>
        /// Builds a new calibration profile and lets the static base method look up the field model
        /// by name against the stored models and number the set points from 1.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            var dtoProfile = dutProfile as Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.TempFieldDUTTestProfile;

            var acalProfile = new Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldDUTCalibrationProfile();

            SpaceTemperatureFieldDUTDtoConverter.ConvertProfile(dtoProfile, acalProfile);

            return acalProfile;
        }
    }
}
