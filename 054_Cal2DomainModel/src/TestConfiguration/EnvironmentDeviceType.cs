/*
 * Defines the environment device kinds (ID 1 barometer, 2 temperature and humidity, 3 combined) as
 * static instances built once with localized names. Parse maps a stored ID back to an instance,
 * and the two Is methods classify an instance by comparing its ID with the static kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 環境設備設備種類
    /// </summary>
    [Serializable]
    public class EnvironmentDeviceType
    {
        /// <summary>
        /// Public fields behind the static properties; both can be replaced, and the Is methods
        /// compare against whatever instance is current.
        /// </summary>
        public static EnvironmentDeviceType _BP;
        public static EnvironmentDeviceType _TAndH;
        public static EnvironmentDeviceType _TAndHAndBP;

        public byte ID { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return this.Name;
        }

        static EnvironmentDeviceType()
        {
            // Names are read once when the type is first used, so they keep the language in effect
            // then.
            _BP = new EnvironmentDeviceType { ID = 1, Name = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_BAROMETER") };
            _TAndH = new EnvironmentDeviceType { ID = 2, Name = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_THERMOANDHYGROMETER") };
            _TAndHAndBP = new EnvironmentDeviceType { ID = 3, Name = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_THPGAUGE") };
        }

        public static EnvironmentDeviceType BP
        {
            get { return _BP; }
            set { _BP = value; }
        }

        public static EnvironmentDeviceType TAndH
        {
            get { return _TAndH; }
            set { _TAndH = value; }
        }

        public static EnvironmentDeviceType TAndHAndBP
        {
            get { return _TAndHAndBP; }
            set { _TAndHAndBP = value; }
        }

        public static List<EnvironmentDeviceType> GetAllEnvironmentDeviceType()
        {
            // Returns a new list on each call holding only TAndH and TAndHAndBP, so Parse cannot
            // return BP.
            return new List<EnvironmentDeviceType>
            {  
                TAndH,
                TAndHAndBP
            };
        }
        /// <summary>
        /// 依據ID返回設備的類型
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static EnvironmentDeviceType Parse(int ID)
        {
            // FirstOrDefault gives null for an unlisted ID such as 0 or 1; 2 gives TAndH and 3
            // gives TAndHAndBP.
            return GetAllEnvironmentDeviceType().FirstOrDefault(t => t.ID == ID);
        }

        /// <summary>
        /// 判斷此設備模式是否為溫濕度計
        /// </summary>
        /// <returns></returns>
        public bool IsTemperatureAndHumidityGauge()
        {            
            // IDs 2 and 3 match, so the combined kind is also a barometric gauge.
            return this.ID == TAndH.ID || this.ID == TAndHAndBP.ID;            
        }

        /// <summary>
        /// 判斷此設備模式是否為大氣壓力計
        /// </summary>
        /// <returns></returns>
        public bool IsBarometricPressureGauge()
        {            
            // IDs 1 and 3 match.
            return this.ID == BP.ID || this.ID == TAndHAndBP.ID;            
        }
    }
}
