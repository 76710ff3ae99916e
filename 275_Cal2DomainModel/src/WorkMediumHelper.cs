/*
 * Builds the lists of work medium names offered for a device, each entry a string looked up from
 * the localization resources at the time of the call. GetData routes a device type to one of the
 * specific lists and falls back to the full gauge list. The other members return individual lists,
 * two single names and a gas check. Each list method creates a new ObservableCollection, so a
 * caller may change the returned list without affecting later calls. The text follows whatever
 * language LanguageHelper currently provides.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 工作介质助手类
    /// </summary>
    public class WorkMediumHelper
    {
        /// <summary>
        /// 获取类型数据
        /// </summary>
        /// <param name="uutType">受检设备类型实体对象</param>
        /// <returns></returns>
        public static ObservableCollection<string> GetData(UUTType uutType)
        {
            // uutType must not be null, since its UUTTypeID is read. Both barometer constants
            // share GetAneroidBarometerData, and any type without a case gets GetAllGaugeData.
            // GetData never returns the temperature or default lists; those come only from calling
            // their methods directly.
            switch (uutType.UUTTypeID)
            {
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://双针压力表
                    return GetDialPressurePressureGaugeData();

                case UUTTypeConstant.P_CONTROLLER://压力控制器
                    return GetPressureControllerData();

                case UUTTypeConstant.P_PRESSURE_REGULATOR://压力调节器
                    return GetPressureRegulatorData();

                case UUTTypeConstant.P_DIGITAL_BAROMETER://浮子式气压计
                    return GetAneroidBarometerData();

                case UUTTypeConstant.P_ANEROID_BAROMETER://二等活塞式气压计
                    return GetAneroidBarometerData();
            }
            return GetAllGaugeData();
        }
        /// <summary>
        /// This is the gas list, with the generic gas entry followed by five specific gases.
        /// IsGasmedium checks against exactly this list, so a medium counts as a gas only if it
        /// appears here.
        /// </summary>
        public static ObservableCollection<string> GetAllGasmediumData()
        {
            return new ObservableCollection<string>() 
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_GAS"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OXYGEN"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_ACETYLENE"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_NITROGEN"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_HYDROGEN")
            };
        }
        /// <summary>
        /// 获取所有压力表工作介质数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetAllGaugeData()
        {
            // This is the widest list and the fallback for GetData. It holds specific gases and
            // liquids but neither the generic gas entry nor the generic liquid entry.
            return new ObservableCollection<string>()  
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_TRANSFORMEROIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_CASTOROIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_WATER"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OXYGEN"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_ACETYLENE"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_NITROGEN"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_HYDROGEN"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_DIOCTYLSEBACATE")
            };
        }

        /// <summary>
        /// 获取默认工作介质
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetDefaultData()
        {
            // Only the generic categories gas, water and liquid, with no specific media.
            return new ObservableCollection<string>()  
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_GAS"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_WATER"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_LIQUID")
            };
        }

        /// <summary>
        /// 获取双针压力表工作介质数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetDialPressurePressureGaugeData()
        {
            return new ObservableCollection<string>()  
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_TRANSFORMEROIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_CASTOROIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_WATER"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_DIOCTYLSEBACATE")

            };
        }

        /// <summary>
        /// 获取压力控制器工作介质数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetPressureControllerData()
        {
            // Pressure controllers are offered only the two generic categories, gas and liquid.
            return new ObservableCollection<string>()  
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_GAS"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_LIQUID")                
                
            };
        }
        /// <summary>
        /// 获取温度计工作介质数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetTemperatureData()
        {
            // Only liquid media, with no gas entry.
            return new ObservableCollection<string>()  
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OIL"), 
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_TRANSFORMEROIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_CASTOROIL"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_WATER")
            };
        }

        /// <summary>
        /// 获取压力调节器工作介质数据(注意和调节器标识保持一致，在机构标识传入传出以及解析时，要同步修改这里)
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetPressureRegulatorData()
        {
            return new ObservableCollection<string>()  
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OXYGEN"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_ACETYLENE"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_NITROGEN"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_HYDROGEN")
            };
        }
           
        /// <summary>
        /// 获取气压计工作介质数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetAneroidBarometerData()
        {
            // Air and nitrogen only; GetData returns this list for both barometer device types.
            return new ObservableCollection<string>()  
            {
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR"),
                LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_NITROGEN")
            };
        }

        /// <summary>
        /// 空气标识
        /// </summary>
        public static string Air
        {
            // The value is looked up again on every read, so it changes with the current language.
            get
            {
                return LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR");
            }
        }
        /// <summary>
        /// 油标识
        /// </summary>
        public static string Oil
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OIL");
            }
        }

        /// <summary>
        /// Rebuilds the gas list on each call and does an exact, case-sensitive string match. The
        /// medium must therefore be in the current resource language: the current air text returns
        /// true and the water text returns false.
        /// </summary>
        public static bool IsGasmedium(string medium)
        {
            return GetAllGasmediumData().Contains(medium);
        }
    }
}
