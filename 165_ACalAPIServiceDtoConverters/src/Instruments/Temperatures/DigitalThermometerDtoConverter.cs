/*
 * Translates a digital thermometer between its domain UUT info and its DTO form, and its
 * temperature profile in both directions. Beyond the base thermometer copy, it carries the
 * output-enable flag, the output accuracy and resolution, and an output signal range. The domain
 * stores that range as a Signal with LRV, URV and a unit string, while the DTO holds it as a
 * physical quantity range.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    [InstrumentObjectConvert(UUTTypeConstant.T_DIGITAL_THERMOMETER, InstrumentType.Temperarure_DigitalThermometer)]
    public class DigitalThermometerDtoConverter : ThermometerDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var info = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.DigitalThermometerInfo;
            var dtoInfo = new Selbera.ACal.Dto.Instruments.Temperatures.DigitalThermometerInfo();
            base.Convert(uutInfo, dtoInfo);
            dtoInfo.EnabledDigitalThermometerOutput = info.IsDigitalThermometerOutputEnable;
            // Accuracy and resolution are copied only when present, so for missing ones the DTO
            // keeps its own defaults.
            if (info.DigitalThermometerAccuracy != null)
                dtoInfo.OutputAccuracy = info.DigitalThermometerAccuracy.Value;
            if (info.OutputResolution.HasValue)
                dtoInfo.OutputResolution = info.OutputResolution.Value;
            if (info.OutputSignal != null)
            {
                // Example: a signal with LRV 4, URV 20 and a unit text becomes a 4 to 20 range,
                // with that text parsed into a unit.
                dtoInfo.OutputSignalRange = new PhysicalQuantityRange(info.OutputSignal.LRV, info.OutputSignal.URV, Unit.Parse(info.OutputSignal.Unit));
            }

            return dtoInfo;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var dtoInfo2 = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.DigitalThermometerInfo;
            var info = new Cal2.DomainModel.Calibration.UUTInfo.DigitalThermometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_DIGITAL_THERMOMETER),
            };
            base.Convert(dtoInfo, info);

            info.IsDigitalThermometerOutputEnable = dtoInfo2.EnabledDigitalThermometerOutput;
            // The value goes into the accuracy object the new domain info already holds, so that
            // object must exist after construction and the base copy.
            info.DigitalThermometerAccuracy.Value = dtoInfo2.OutputAccuracy;
            // Resolution is assigned directly here, unlike the guarded copy in the other
            // direction.
            info.OutputResolution = dtoInfo2.OutputResolution;
            var range = dtoInfo2.OutputSignalRange;
            if (range != null)
            {
                // The rebuilt signal is always tagged as an electric signal. Its unit is stored as
                // the range unit's display text, which the other direction parses again.
                info.OutputSignal = new Signal
                {
                    Type = SignalType.ElectricSignal,
                    LRV = dtoInfo2.OutputSignalRange.LowerValue,
                    URV = dtoInfo2.OutputSignalRange.UpperValue,
                    Unit = dtoInfo2.OutputSignalRange.Unit.Display

                };
            }
            return info;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;

            var profile = dutProfile as TemperatureDUTCalibrationProfile;
            var profileInConvert = new TemperatureDUTTestProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, profileInConvert);
            return profileInConvert;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            var profileIn = dutProfile as TemperatureDUTTestProfile;
            var profileInConvert = new TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profileIn, profileInConvert);
            return profileInConvert;
        }
    }
}
