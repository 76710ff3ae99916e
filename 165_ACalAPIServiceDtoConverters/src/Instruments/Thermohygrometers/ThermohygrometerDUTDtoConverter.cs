/*
 * Converts thermohygrometer instruments and their calibration profiles between the domain model
 * and the DTO types. Instrument conversion runs the inherited UUT conversion, then copies the
 * temperature and humidity measuring ranges and data digit counts. It then converts any attached
 * profile through the virtual ConvertProfile overrides, so a subclass can substitute its own
 * profile mapping. The static profile helpers copy both ranges and convert each test item with
 * ThermohygrometerTestItemDtoConverter. Going from DTO to domain, the code also sets the
 * classification and the set-point unit strings.
 */
using ACalAPIService.DtoConverters.Instruments.ThermohygrometerTestItems;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Profiles;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Selbera.ACal.Dto.Profiles.Thermohygrometers;

namespace ACalAPIService.DtoConverters.Instruments.Thermohygrometers
{
    public abstract class ThermohygrometerDUTDtoConverter : UUTDtoConverter
    {
        /// <summary>
        /// The casts require the thermohygrometer types on both sides. A range is copied only when
        /// it is non-null and non-empty; otherwise the DTO range keeps its prior value.
        /// </summary>
        protected override void Convert(UUTBaseInfo sourceUUT, Instrument targetDto)
        {
            base.Convert(sourceUUT, targetDto);
            var targetInstrument = targetDto as Selbera.ACal.Dto.Instruments.Thermohygrometers.ThermohygrometerDUTInfo;
            var sourceInstrument = sourceUUT as Cal2.DomainModel.Calibration.UUTInfo.ThermohygrometerDUTInfo;

            if (sourceInstrument.TemperatureMeasureRange != null && !sourceInstrument.TemperatureMeasureRange.IsEmpty())
            {
                targetInstrument.TemperatureMeasureRange = new Selbera.ACal.Dto.PhysicalQuantityRange(sourceInstrument.TemperatureMeasureRange.Lower.Value, sourceInstrument.TemperatureMeasureRange.Upper.Value, Selbera.ACal.Dto.Unit.Parse(sourceInstrument.TemperatureMeasureRange.Unit.Value));
            }

            if (sourceInstrument.HumidityMeasureRange != null && !sourceInstrument.HumidityMeasureRange.IsEmpty())
            {
                targetInstrument.HumidityMeasureRange = new Selbera.ACal.Dto.PhysicalQuantityRange(sourceInstrument.HumidityMeasureRange.Lower.Value, sourceInstrument.HumidityMeasureRange.Upper.Value, Selbera.ACal.Dto.Unit.Parse(sourceInstrument.HumidityMeasureRange.Unit.Value));
            }
            // Digit counts are copied unconditionally, even when both ranges were skipped.
            targetInstrument.TempertureDataDigits = sourceInstrument.TemperatureDataDigits;
            targetInstrument.HumidityDataDigits = sourceInstrument.HumidityDataDigits;

            if (sourceInstrument.DUTProfile != null)
            {
                // This calls the virtual overload, so an override in a subclass decides the
                // profile type that ends up on TestProfile.
                var targetProfile = ConvertProfile(sourceInstrument.DUTProfile);
                targetDto.TestProfile = targetProfile;
            }
        }

        /// <summary>
        /// IsEmpty is called on the DTO ranges without a null check, so both ranges must be
        /// non-null here, unlike the forward direction.
        /// </summary>
        protected override void Convert(Instrument sourceDto, UUTBaseInfo targetUUT)
        {
            base.Convert(sourceDto, targetUUT);
            var sourceInstrument = sourceDto as Selbera.ACal.Dto.Instruments.Thermohygrometers.ThermohygrometerDUTInfo;
            var targetInstrument = targetUUT as Cal2.DomainModel.Calibration.UUTInfo.ThermohygrometerDUTInfo;
            // The classification is always forced to thermohygrometer instruments, whatever the
            // DTO contained.
            targetInstrument.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
            if (!sourceInstrument.TemperatureMeasureRange.IsEmpty())
            {
                targetInstrument.TemperatureMeasureRange = new TemperatureRange(sourceInstrument.TemperatureMeasureRange.LowerValue, sourceInstrument.TemperatureMeasureRange.UpperValue, Selbera.Domain.Unit.Parse(sourceInstrument.TemperatureMeasureRange.Unit.Value));
            }
            if (!sourceInstrument.HumidityMeasureRange.IsEmpty())
            {
                targetInstrument.HumidityMeasureRange = new HumidityRange(sourceInstrument.HumidityMeasureRange.LowerValue, sourceInstrument.HumidityMeasureRange.UpperValue, Selbera.Domain.Unit.Parse(sourceInstrument.HumidityMeasureRange.Unit.Value));
            }
            // The DTO digit counts need an explicit cast to int here, while the forward direction
            // assigns them directly.
            targetInstrument.TemperatureDataDigits = (int)sourceInstrument.TempertureDataDigits;
            targetInstrument.HumidityDataDigits = (int)sourceInstrument.HumidityDataDigits;

            if (sourceInstrument.TestProfile != null)
            {
                var targetProfile = ConvertProfile(sourceInstrument.TestProfile);
                targetInstrument.DUTProfile = targetProfile;
            }
        }

        /// <summary>
        /// Null gives null. A profile of another type casts to null; the helper then returns early,
        /// so an empty ThermohygrometerTestProfile comes back rather than null.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
            {
                return null;
            }
            var source = dutProfile as ThermohygrometerCalibrationProfile;
            var target = new ThermohygrometerTestProfile();
            ConvertProfile(source, target);
            return target;
        }

        /// <summary>
        /// This mirrors the method above: a non-thermohygrometer DTO profile yields an empty
        /// ThermohygrometerCalibrationProfile.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            if (dutProfile == null)
            {
                return null;
            }
            var source = dutProfile as ThermohygrometerTestProfile;
            var target = new ThermohygrometerCalibrationProfile();
            ConvertProfile(source, target);
            return target;
        }

        /// <summary>
        /// Returns silently if either side is null. A null range leaves the target range unchanged.
        /// </summary>
        public static void ConvertProfile(ThermohygrometerCalibrationProfile acalProfile, ThermohygrometerTestProfile dtoProfile)
        {
            if (acalProfile == null
                || dtoProfile == null)
            {
                return;
            }
            if (acalProfile.TemperatureRange != null)
            {
                dtoProfile.TemperatureRange = new Selbera.ACal.Dto.PhysicalQuantityRange(acalProfile.TemperatureRange.Lower.Value, acalProfile.TemperatureRange.Upper.Value, Selbera.ACal.Dto.Unit.Parse(acalProfile.TemperatureRange.Unit.Value));
            }
            if (acalProfile.HumidityRange != null)
            {
                dtoProfile.HumidityRange = new Selbera.ACal.Dto.PhysicalQuantityRange(acalProfile.HumidityRange.Lower.Value, acalProfile.HumidityRange.Upper.Value, Selbera.ACal.Dto.Unit.Parse(acalProfile.HumidityRange.Unit.Value));
            }
            if (acalProfile.TestItems != null)
            {
                // Any existing DTO item list is replaced. Items are converted one by one in source
                // order, so three domain items give three DTO items in the same order.
                dtoProfile.TestItems = new List<ThermohygrometerTestItem>();
                foreach (var item in acalProfile.TestItems)
                {
                    var dtoTestItem = ThermohygrometerTestItemDtoConverter.GetDtoTestItem(item);
                    dtoProfile.TestItems.Add(dtoTestItem);
                }
            }
        }

        /// <summary>
        /// Unlike the forward copy, a present range also stores its unit's Display text as the
        /// set-point unit for that quantity.
        /// </summary>
        public static void ConvertProfile(ThermohygrometerTestProfile dtoProfile, ThermohygrometerCalibrationProfile acalProfile)
        {
            if (dtoProfile == null
                || acalProfile == null)
            {
                return;
            }
            if (dtoProfile.TemperatureRange != null)
            {
                acalProfile.TemperatureRange = new TemperatureRange(dtoProfile.TemperatureRange.LowerValue, dtoProfile.TemperatureRange.UpperValue, Selbera.Domain.Unit.Parse(dtoProfile.TemperatureRange.Unit.Value));
                // The set-point unit is kept as a display string alongside the parsed domain unit.
                acalProfile.SetPointTemperatureUnit = dtoProfile.TemperatureRange.Unit.Display;
            }
            if (dtoProfile.HumidityRange != null)
            {
                acalProfile.HumidityRange = new HumidityRange(dtoProfile.HumidityRange.LowerValue, dtoProfile.HumidityRange.UpperValue, Selbera.Domain.Unit.Parse(dtoProfile.HumidityRange.Unit.Value));
                acalProfile.SetPointHumidityUnit = dtoProfile.HumidityRange.Unit.Display;
            }
            if (dtoProfile.TestItems != null)
            {
                // The domain item list is rebuilt only when the DTO list is non-null; an empty DTO
                // list yields an empty domain list.
                acalProfile.TestItems = new List<ThermohygrometerCalItem>();
                foreach (var item in dtoProfile.TestItems)
                {
                    var acalTestItem = ThermohygrometerTestItemDtoConverter.GetACalTestItem(item);
                    acalProfile.TestItems.Add(acalTestItem);
                }
            }
        }
    }
}
