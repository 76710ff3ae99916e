/*
 * Provides the shared conversion steps for space temperature field devices. The two protected
 * Convert overrides first chain to UUTDtoConverter, then copy the temperature measure range, the
 * humidity limits and the data digit counts in each direction, so subclasses call them before
 * adding their own fields. The static ConvertProfile pair maps calibration profiles: the field
 * model by name, and the set points with their temperature, humidity and collection flags. On the
 * way to the domain side, the field model name is matched against models loaded through the data
 * access layer, and the points are given sequence numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto.Instruments.SpaceTemperatureFields;
using Cal2.Wpf.ModuleBase;
using EDtoPhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using SnSpaceTemperatureFieldUUTInfo = Cal2.DomainModel.Calibration.UUTInfo.SpaceTemperatureFieldUUTInfo;
using SnTempFieldCalibrationPointInfo = Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField.TempFieldCalibrationPointInfo;

namespace ACalAPIService.DtoConverters.Instruments.SpaceTemperatureFields
{
    /// <summary>
    /// SpaceTemperatureFieldDUT dto转换器
    /// </summary>
    public abstract class SpaceTemperatureFieldDUTDtoConverter : UUTDtoConverter
    {
        /// <summary>
        /// ModuleBaseUUTInfo转Dto
        /// </summary>
        protected override void Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo sourceUUT
            , Selbera.ACal.Dto.Instruments.Instrument targetDto)
        {
            // The base call runs first so the common UUT fields are in place before the space
            // temperature field values are added.
            base.Convert(sourceUUT, targetDto);
            SpaceTemperatureFieldDUTInfo info = targetDto as SpaceTemperatureFieldDUTInfo;
            SnSpaceTemperatureFieldUUTInfo spaceTempFieldInfo = sourceUUT as SnSpaceTemperatureFieldUUTInfo;
            // An empty measure range is skipped, leaving the DTO's range as it was. Otherwise the
            // unit is passed as its Value string and parsed into the DTO unit type.
            if(!spaceTempFieldInfo.TemperatureMeasureRange.IsEmpty())
                info.TemperatureMeasureRange
                = new EDtoPhysicalQuantityRange(spaceTempFieldInfo.TemperatureMeasureRange.Lower.Value, spaceTempFieldInfo.TemperatureMeasureRange.Upper.Value
                    , Selbera.ACal.Dto.Unit.Parse(spaceTempFieldInfo.TemperatureMeasureRange.Unit.Value));
            // Humidity limits and digit counts are plain values copied straight across, and they
            // are copied back the same way in the reverse method.
            info.HumidityRangeUpper = spaceTempFieldInfo.HumidityRangeUpper;
            info.HumidityRangeLower = spaceTempFieldInfo.HumidityRangeLower;
            info.HumidityDataDigits = spaceTempFieldInfo.HumidityDataDigits;
            info.TemperatureDataDigits = spaceTempFieldInfo.TemperatureDataDigits;
        }
        protected override void Convert(Selbera.ACal.Dto.Instruments.Instrument sourceDto, Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo targetUUT)
        {
            base.Convert(sourceDto, targetUUT);
            SpaceTemperatureFieldDUTInfo info = sourceDto as SpaceTemperatureFieldDUTInfo;
            SnSpaceTemperatureFieldUUTInfo spaceTempFieldInfo = targetUUT as SnSpaceTemperatureFieldUUTInfo;
            // The classification is set after the base call, so this temperature field test
            // classification is the value that stays on the domain object.
            spaceTempFieldInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST);
            // As in the forward direction, an empty DTO range leaves the domain range untouched.
            if(!info.TemperatureMeasureRange.IsEmpty())
                spaceTempFieldInfo.TemperatureMeasureRange = new Cal2.MetrologyBase.Temperatures.TemperatureRange(info.TemperatureMeasureRange.LowerValue
                    ,info.TemperatureMeasureRange.UpperValue, Selbera.Domain.Unit.Parse(info.TemperatureMeasureRange.Unit.Value));
            spaceTempFieldInfo.HumidityRangeUpper = info.HumidityRangeUpper;
            spaceTempFieldInfo.HumidityRangeLower = info.HumidityRangeLower;
            spaceTempFieldInfo.HumidityDataDigits = info.HumidityDataDigits;
            spaceTempFieldInfo.TemperatureDataDigits = info.TemperatureDataDigits;
        }

        public static void ConvertProfile(Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldDUTCalibrationProfile acalProfile
            , Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.TempFieldDUTTestProfile dtoProfile)
        {
            // Only the model's name crosses to the DTO, so the reverse method has to find the
            // model again by that name.
            if (null != acalProfile.TempFieldModel)
                dtoProfile.FieldModel = acalProfile.TempFieldModel.Name;

            if (null != acalProfile.Points)
            {
                dtoProfile.SetPoints = new List<Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.Data.TempFieldTestSetPointInfo>();
                // The temperature set point and unit come from the base point type, while the
                // humidity values and both collect flags are read through a cast to the
                // temperature field point type.
                foreach (Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point in acalProfile.Points)
                {
                    dtoProfile.SetPoints.Add(new Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.Data.TempFieldTestSetPointInfo()
                        {
                            TemperaturePoint = point.SetPoint,
                            TemperatureUnit = Selbera.ACal.Dto.Unit.Parse(point.Unit),
                            IsCollectTemperatureData = (point as SnTempFieldCalibrationPointInfo).IsCollectTemperatureData,
                            HumiditySetPoint = (point as SnTempFieldCalibrationPointInfo).HumiditySetPoint,
                            HumidityUnit = (point as SnTempFieldCalibrationPointInfo).HumidityUnit,
                            IsCollectHumidityData = (point as SnTempFieldCalibrationPointInfo).IsCollectHumidityData
                        });
                }
            }
        }

        public static void ConvertProfile(Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.TempFieldDUTTestProfile dtoProfile
            , Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldDUTCalibrationProfile acalProfile)
        {
            // Loads the stored field models that the DTO's model name is matched against.
            var fieldModels = Cal2.DataAccess.DataClass.FieldModelDAO.GetData();
            var matchList = new System.Collections.Generic.List<Cal2.DomainModel.TestConfiguration.FieldModelConfig.FieldModel>();
            // With no model name or no stored models, TempFieldModel and its ID keep the values
            // the new profile was created with.
            if (null != dtoProfile.FieldModel && null != fieldModels)
            {
                // Because the name is escaped, it is matched literally as a case-insensitive
                // substring. For FieldModel "ab", the stored names "AB" and "xaby" both match.
                var regx = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(dtoProfile.FieldModel), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // All is used here as a loop: the lambda always returns true, so every model is
                // visited and each match is added in load order.
                fieldModels.All(t =>
                {
                    if (regx.IsMatch(t.Name) || t.Name == dtoProfile.FieldModel)
                    {
                        matchList.Add(t);
                    }
                    return true;
                });
                // With several matches an exact name match wins, else the first in load order; with
                // none, no model is set.
                if (matchList.Count > 0)
                    acalProfile.TempFieldModel = matchList.FirstOrDefault(m => m.Name == dtoProfile.FieldModel) ?? matchList.FirstOrDefault();
                else
                    acalProfile.TempFieldModel = null;

                // The ID is only read when a model was found.
                if (null != acalProfile.TempFieldModel)
                    acalProfile.TempFieldModelID = acalProfile.TempFieldModel.ID;
            }

            if (null != dtoProfile.SetPoints)
            {
                int seq = 1;
                // A new collection replaces any existing points. When SetPoints is null, the
                // profile's points are left as they were.
                acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                foreach (var point in dtoProfile.SetPoints)
                {
                    // Each temperature is rebuilt from the DTO value and the parsed display text
                    // of its unit, and the humidity set point is passed to the constructor.
                    var sp = new Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField.TempFieldCalibrationPointInfo(
                        new Cal2.MetrologyBase.Temperatures.Temperature(point.TemperaturePoint, Selbera.Domain.Unit.Parse(point.TemperatureUnit.Display)), point.HumiditySetPoint);
                    sp.IsCollectHumidityData = point.IsCollectHumidityData;
                    sp.IsCollectTemperatureData = point.IsCollectTemperatureData;
                    // Sequence numbers restart at 1 for each conversion and follow the DTO list
                    // order; for example, three set points get 1, 2 and 3.
                    sp.SequenceNumber = seq++;
                    acalProfile.Points.Add(sp);
                }
            }
        }
    }
}
