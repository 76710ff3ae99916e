/*
 * Base for the per-kind temperature test item converters, and the entry point callers use.
 * GetDtoTestItem and GetACalTestItem pick a subclass from the item's kind through CreateConverter,
 * then call that subclass's Convert overload. That overload calls TestItemConvertProfile to copy
 * the header fields every kind shares, then adds its own fields. Item kinds are mapped between the
 * domain and DTO enums by member name. Any exception during conversion is logged and returned as
 * null, the same result an unlisted kind gives.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System;
using System.Text;
using DtoTemperatures = Selbera.ACal.Dto.Profiles.Temperatures;
using DtoTemperatureData = Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// 温度测试项 DTO 转换器
    /// </summary>
    public abstract class TemperatureTestItemDtoConverter
    {
        /// <summary>
        /// ACal温度测试项转换成DTO温度测试项
        /// </summary>
        /// <param name="acalTestItem">ACal温度测试项</param>
        /// <returns>DTO温度测试项</returns>
        protected abstract DtoTemperatures.TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem);

        /// <summary>
        /// DTO温度测试项转换成ACal温度测试项
        /// </summary>
        /// <param name="dtoTestItem">DTO温度测试项</param>
        /// <returns>ACal温度测试项</returns>
        protected abstract TemperatureCalibrationItem Convert(DtoTemperatures.TemperatureTestItem dtoTestItem);

        /// <summary>
        /// 测试项表转换
        /// </summary>
        /// <param name="acalTestItem">ACal模型测试项</param>
        /// <param name="dtoTestItem">DTO模型测试项</param>
        public virtual void TestItemConvertProfile(TemperatureCalibrationItem acalTestItem, DtoTemperatures.TemperatureTestItem dtoTestItem)
        {
            // A null domain item leaves the DTO header untouched; dtoTestItem itself is not
            // checked and must be non-null.
            if (acalTestItem != null)
            {
                //测试项类型
                dtoTestItem.Type = DtoItemTypeConverter(acalTestItem.Type);
                //类型名称
                dtoTestItem.TypeName = acalTestItem.Name;
                //是否启用
                dtoTestItem.IsEnabled = acalTestItem.IsEnable;
                //循环次数
                dtoTestItem.Cycles = acalTestItem.Cycles;
                //增加检定点数（仅在技术文件进行扩项设置时必需提供该字段信息）
                dtoTestItem.Groups = acalTestItem.Groups;
                //回行点数
                dtoTestItem.DownTripGroups = acalTestItem.DownTripGroups;
            }
        }

        /// <summary>
        /// Reverse header copy, skipped for a null DTO. The DTO's TypeName is not read, so the
        /// domain Name is not set by this method.
        /// </summary>
        public virtual void TestItemConvertProfile(DtoTemperatures.TemperatureTestItem dtoTestItem, TemperatureCalibrationItem acalTestItem)
        {
            if (dtoTestItem != null)
            {
                //测试项类型
                acalTestItem.Type = ACalItemTypeConverter(dtoTestItem.Type);
                //是否启用
                acalTestItem.IsEnable = dtoTestItem.IsEnabled;
                //循环次数
                acalTestItem.Cycles = dtoTestItem.Cycles;
                //增加检定点数（仅在技术文件进行扩项设置时必需提供该字段信息）
                acalTestItem.Groups = dtoTestItem.Groups;
                //回行点数
                acalTestItem.DownTripGroups = dtoTestItem.DownTripGroups;
            }
        }

        /// <summary>
        /// 工厂方法
        /// </summary>
        /// <param name="type">装置类型</param>
        /// <returns>具体类型(子类)的转换器实例</returns>
        public static TemperatureTestItemDtoConverter CreateConverter(TemperatureCalibrationItemType type)
        {
            // Stays null for any kind the switch does not list, which callers treat as
            // unsupported.
            TemperatureTestItemDtoConverter converter = null;
            Type subType = null;
            switch (type)
            {
                case TemperatureCalibrationItemType.Indicator:
                    subType = typeof(TemperatureIndicatorTestItemDtoConverter);
                    break;
                case TemperatureCalibrationItemType.Switch:
                    subType = typeof(TemperatureSwitchTestItemDtoConverter);
                    break;
                case TemperatureCalibrationItemType.ThermalSimulation:
                    subType = typeof(ThermalSimulationTestItemDtoConverter);
                    break;
                case TemperatureCalibrationItemType.ThermostaticBath:
                    subType = typeof(ThermostaticBathTestItemDtoConverter);
                    break;
                case TemperatureCalibrationItemType.CalibrationFurnace:
                    subType = typeof(CalibrationFurnaceTestItemDtoConverter);
                    break;
                case TemperatureCalibrationItemType.ParasiticPotential:
                    subType = typeof(ParasiticPotentialTestItemDtoConverter);
                    break;
                case TemperatureCalibrationItemType.ChannelCollectDifference:
                    subType = typeof(ChannelCollectDifferenceTestItemDtoConverter);
                    break;
                default:
                    break;
            }
            if (subType != null)
            {
                // Activator.CreateInstance needs a public parameterless constructor on each listed
                // subclass, and a fresh converter is built on every call.
                converter = Activator.CreateInstance(subType) as TemperatureTestItemDtoConverter;
            }
            return converter;
        }

        /// <summary>
        /// 转换成DTO测试项
        /// </summary>
        public static DtoTemperatures.TemperatureTestItem GetDtoTestItem(TemperatureCalibrationItem acalTestItem)
        {

            try
            {
                // A null acalTestItem throws on this line and lands in the catch below, so the
                // caller gets null.
                TemperatureTestItemDtoConverter converter = TemperatureTestItemDtoConverter.CreateConverter(acalTestItem.Type);
                if (converter == null)
                {
                    // An unlisted kind returns null without logging, unlike a failed conversion.
                    return null;
                }
                return converter.Convert(acalTestItem);
            }
            catch (Exception ex)
            {
                // Every exception from the factory or a Convert override ends here, so callers
                // must check for null and cannot tell failure from an unsupported kind.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// 转换成ACal测试项
        /// </summary>
        public static TemperatureCalibrationItem GetACalTestItem(DtoTemperatures.TemperatureTestItem dtoTestItem)
        {
            try
            {
                // The DTO kind is first mapped to the domain enum by name, then handed to the same
                // factory.
                TemperatureTestItemDtoConverter converter = TemperatureTestItemDtoConverter.CreateConverter(TemperatureTestItemDtoConverter.ACalItemTypeConverter(dtoTestItem.Type));
                if (converter == null)
                {
                    return null;
                }
                return converter.Convert(dtoTestItem);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        public DtoTemperatureData.TemperatureCalibrationItemType DtoItemTypeConverter(TemperatureCalibrationItemType type)
        {
            DtoTemperatureData.TemperatureCalibrationItemType result;
            // Matches by member name ignoring case, so a domain member named Switch maps to a DTO
            // member named Switch if one exists. A name with no match returns the DTO enum's zero
            // value instead of failing.
            if (Enum.TryParse(type.ToString(), true, out result))
            {
                return result;
            }
            return default(DtoTemperatureData.TemperatureCalibrationItemType);
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        public static TemperatureCalibrationItemType ACalItemTypeConverter(DtoTemperatureData.TemperatureCalibrationItemType type)
        {
            // Static so the static GetACalTestItem can call it; same by-name rule. A name with no
            // match gives the zero-valued domain kind, which CreateConverter then resolves like
            // any other value.
            TemperatureCalibrationItemType result;
            if (Enum.TryParse(type.ToString(), true, out result))
            {
                return result;
            }
            return default(TemperatureCalibrationItemType);
        }
    }
}
