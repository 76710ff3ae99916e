/*
 * Converts thermohygrometer calibration test items between the domain model
 * (ThermohygrometerCalItem and its calibration points) and the DTO (ThermohygrometerTestItem and
 * its set points), in both directions. Callers use the static GetDtoTestItem or GetACalTestItem.
 * These pick a concrete converter with CreateConverter from the item type and then call the
 * matching protected Convert. Each Convert creates a new target and copies the item header through
 * a TestItemConvertProfile overload. It then maps every point, translating point types and units.
 * Item types are matched by enum member name, and point types by explicit switches.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using System;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;
using Selbera.ACal.Dto.Profiles.Thermohygrometers;

namespace ACalAPIService.DtoConverters.Instruments.ThermohygrometerTestItems
{
    public abstract class ThermohygrometerTestItemDtoConverter
    {
        protected virtual ThermohygrometerTestItem Convert(ThermohygrometerCalItem acalTestItem)
        {
            var srcItem = acalTestItem;
            var dstItem = new ThermohygrometerTestItem();

            // The overload is chosen by argument types, so this copies type, name, enabled flag
            // and group index from the domain item into the DTO.
            TestItemConvertProfile(srcItem, dstItem);

            // When the domain item has a null or empty point list, SetPoints is never assigned and
            // keeps whatever the new DTO holds.
            if (srcItem.Points != null && srcItem.Points.Count > 0)
            {
                dstItem.SetPoints = new System.Collections.Generic.List<ThermohygrometerTestPoint>();
                // Giving an explicit element type in foreach casts each point. A point of another
                // type throws, and GetDtoTestItem then logs the error and returns null.
                foreach (ThermohygroGeneralCalibrationPoint item in srcItem.Points)
                {
                    // A null domain HumiditySetPoint becomes NaN in the DTO, so NaN stands for no
                    // humidity value. Unit strings are parsed into Unit objects.
                    var dtoSetPoint = new ThermohygrometerTestPoint
                    {
                        Type = SetPointTypeACalToDto(item.PointType),
                        HumiditySetPoint = item.HumiditySetPoint.GetValueOrDefault(double.NaN),
                        HumidityUnit = Unit.Parse(item.HumidityUnit),
                        TemperatureSetPoint = item.SetPoint,
                        TemperatureUnit = Unit.Parse(item.Unit),
                    };
                    dstItem.SetPoints.Add(dtoSetPoint);
                }
            }

            return dstItem;
        }

        /// <summary>
        /// Does nothing for a null domain item. Otherwise the DTO must not be null. GroupIndex is
        /// carried over as Cycles.
        /// </summary>
        public virtual void TestItemConvertProfile(ThermohygrometerCalItem acalTestItem, ThermohygrometerTestItem dtoTestItem)
        {
            if (acalTestItem != null)
            {
                dtoTestItem.Type = DtoItemTypeConverter(acalTestItem.Type);
                dtoTestItem.TypeName = acalTestItem.Name;
                dtoTestItem.IsEnabled = acalTestItem.IsEnable;
                dtoTestItem.Cycles = acalTestItem.GroupIndex;
            }
        }

        protected virtual ThermohygrometerCalItem Convert(ThermohygrometerTestItem dtoTestItem)
        {
            var srcItem = dtoTestItem;
            var dstItem = new ThermohygrometerCalItem();

            // The reverse profile copies type, enabled flag and cycles, but not TypeName, so the
            // domain Name is left as the new item sets it.
            TestItemConvertProfile(dtoTestItem, dstItem);

            // A null or empty SetPoints list leaves Points unassigned, mirroring the forward
            // direction.
            if (srcItem.SetPoints != null && srcItem.SetPoints.Count > 0)
            {
                dstItem.Points = new System.Collections.ObjectModel.ObservableCollection<ThermohygroGeneralCalibrationPoint>();
                foreach (ThermohygrometerTestPoint item in srcItem.SetPoints)
                {
                    // Units go back as their Display strings, the reverse of the Unit.Parse used
                    // in the forward Convert.
                    var acalSetPoint = new ThermohygroGeneralCalibrationPoint
                    {
                        PointType = SetPointTypeDtoToACal(item.Type),
                        HumiditySetPoint = item.HumiditySetPoint,
                        HumidityUnit = item.HumidityUnit.Display,
                        SetPoint = item.TemperatureSetPoint,
                        Unit = item.TemperatureUnit.Display,
                    };
                    dstItem.Points.Add(acalSetPoint);
                }
            }

            return dstItem;
        }

        public virtual void TestItemConvertProfile(ThermohygrometerTestItem dtoTestItem, ThermohygrometerCalItem acalTestItem)
        {
            if (dtoTestItem != null)
            {
                acalTestItem.Type = ACalItemTypeConverter(dtoTestItem.Type);
                acalTestItem.IsEnable = dtoTestItem.IsEnabled;
                acalTestItem.GroupIndex = dtoTestItem.Cycles;
            }
        }

        /// <summary>
        /// Only Indicator gets its own converter. None, Hysterisis, Repeatability and any undefined
        /// value all fall back to the general converter. converterType is always set and both
        /// candidates derive from this class, so the result is a converter unless CreateInstance
        /// throws.
        /// </summary>
        public static ThermohygrometerTestItemDtoConverter CreateConverter(ThermohygrometerCalItemType type)
        {
            ThermohygrometerTestItemDtoConverter convert = null;

            Type converterType = null;
            switch (type)
            {
                case ThermohygrometerCalItemType.None:
                    converterType = typeof(GeneralThermohygrometerTestItemDtoConverter);
                    break;
                case ThermohygrometerCalItemType.Indicator:
                    converterType = typeof(ThermohygrometerIndicatorTestItemDtoConverter);
                    break;
                case ThermohygrometerCalItemType.Hysterisis:
                    converterType = typeof(GeneralThermohygrometerTestItemDtoConverter);
                    break;
                case ThermohygrometerCalItemType.Repeatability:
                    converterType = typeof(GeneralThermohygrometerTestItemDtoConverter);
                    break;
                default:
                    converterType = typeof(GeneralThermohygrometerTestItemDtoConverter);
                    break;
            }

            if (converterType != null)
            {
                convert = Activator.CreateInstance(converterType) as ThermohygrometerTestItemDtoConverter;
            }

            return convert;
        }

        /// <summary>
        /// Any failure is logged and becomes a null return instead of an exception. This covers a
        /// null argument, whose Type is read first, and a point that fails to cast.
        /// </summary>
        public static ThermohygrometerTestItem GetDtoTestItem(ThermohygrometerCalItem acalTestItem)
        {
            try
            {
                ThermohygrometerTestItemDtoConverter converter = CreateConverter(acalTestItem.Type);
                return converter == null ? null : converter.Convert(acalTestItem);
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return null;
            }
        }

        public static ThermohygrometerCalItem GetACalTestItem(ThermohygrometerTestItem dtoTestItem)
        {
            try
            {
                // The DTO type is first mapped to the domain enum, because converter selection is
                // keyed on ThermohygrometerCalItemType.
                ThermohygrometerTestItemDtoConverter converter = CreateConverter(ACalItemTypeConverter(dtoTestItem.Type));
                return converter == null ? null : converter.Convert(dtoTestItem);
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Matches enum members by name, ignoring case, so a domain member translates only if the
        /// DTO enum has a member with the same name. Enum.TryParse also accepts digits. An
        /// undefined value whose ToString gives "7" therefore comes back as numeric 7 rather than
        /// None.
        /// </summary>
        public ThermohygrometerCalibrationItemType DtoItemTypeConverter(ThermohygrometerCalItemType type)
        {
            ThermohygrometerCalibrationItemType value;
            if (Enum.TryParse(type.ToString(), true, out value))
            {
                return value;
            }
            return ThermohygrometerCalibrationItemType.None;
        }

        /// <summary>
        /// The same name-based mapping in the other direction. A name missing from the domain enum
        /// yields None.
        /// </summary>
        public static ThermohygrometerCalItemType ACalItemTypeConverter(ThermohygrometerCalibrationItemType type)
        {
            ThermohygrometerCalItemType value;
            if (Enum.TryParse(type.ToString(), true, out value))
            {
                return value;
            }
            return ThermohygrometerCalItemType.None;
        }

        #region 温湿度测试点DTO与实体类型值转换

        /// <summary>
        /// 执行实体测试点类型到DTO测试点类型值转换
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="source">执行实体的测试点类型</param>
        /// <returns>DTO定义的测试点类型</returns>
        private static ThermohygrometerCalibrationPointType
            SetPointTypeACalToDto(ThermohygroCalibrationPointType source)
        {
            ThermohygrometerCalibrationPointType dest =
                ThermohygrometerCalibrationPointType.None;
            // Switches on the point type's ID. Any ID other than 10, 20, 30 or 40 leaves the
            // result at None.
            switch (source.ID)
            {
                case 10:
                    dest = ThermohygrometerCalibrationPointType.Temperature;
                    break;
                case 20:
                    dest = ThermohygrometerCalibrationPointType.TemperatureAndHumidity;
                    break;
                case 30:
                    dest = ThermohygrometerCalibrationPointType.Humidity;
                    break;
                case 40:
                    dest = ThermohygrometerCalibrationPointType.Dewpoint;
                    break;
            }

            return dest;
        }

        /// <summary>
        /// 从DTO测试点类型值到执行实体测试点类型值转换
        /// </summary>
        /// <param name="source">DTO定义的测试点类型</param>
        /// <returns>执行实体的测试点类型</returns>
        private static ThermohygroCalibrationPointType
            SetPointTypeDtoToACal(ThermohygrometerCalibrationPointType source)
        {
            // HumidityPoint is the fallback, so None and any unlisted DTO value map to the same
            // point type as TemperatureAndHumidity.
            var dest = ThermohygroCalibrationPointType.HumidityPoint;
            switch (source)
            {
                case ThermohygrometerCalibrationPointType.None:
                    break;
                case ThermohygrometerCalibrationPointType.TemperatureAndHumidity:
                    dest = ThermohygroCalibrationPointType.HumidityPoint;
                    break;
                case ThermohygrometerCalibrationPointType.Temperature:
                    dest = ThermohygroCalibrationPointType.TemperaturePoint;
                    break;
                case ThermohygrometerCalibrationPointType.Humidity:
                    dest = ThermohygroCalibrationPointType.SingleHumidityPoint;
                    break;
                case ThermohygrometerCalibrationPointType.Dewpoint:
                    dest = ThermohygroCalibrationPointType.DewpointPoint;
                    break;
            }

            return dest;
        }

        #endregion

        /// <summary>
        /// An empty subclass that lets CreateConverter create an instance carrying the abstract
        /// base's behavior unchanged.
        /// </summary>
        private sealed class GeneralThermohygrometerTestItemDtoConverter : ThermohygrometerTestItemDtoConverter
        {
        }
    }
}
