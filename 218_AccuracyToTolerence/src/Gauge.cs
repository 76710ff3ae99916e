/*
 * Gauge kinds held in a struct, each with a fixed Type key, a localized display Name and a string
 * ID. The static constructor builds the instances and reads their names from LanguageHelper on
 * first use of Gauge. The names are therefore taken from whatever language dictionary is loaded at
 * that moment, and a later language change does not update them. The name lists feed
 * Gauge.gaugeList, which MyApplication.SetAuthority fills.
 */
using System;
using System.Collections.Generic;

namespace AccuracyToTolerence
{
    /// <summary>
    /// 仪表类型
    /// </summary>
    public struct Gauge
    {
        /// <summary>
        /// Holds the five real kinds in display order. Empty is not included.
        /// </summary>
        private static List<Gauge> _GaugeTypeList = new List<Gauge>();

        private string _Type;
        public string Type
        {
            set { _Type = value; }
            get { return _Type; }
        }

        private string _ID;
        public string ID
        {
            set { _ID = value; }
            get { return _ID; }
        }

        private string _Name;
        public string Name
        {
            set { _Name = value; }
            get { return _Name; }
        }

        /// <summary>
        /// Set by MyApplication.SetAuthority to either the full list or the filtered list of names.
        /// </summary>
        public static List<string> gaugeList { get; set; }

        /// <summary>
        /// 空值
        /// </summary>
        private static Gauge _Empty;

        private static Gauge _DialPressureGauge;

        private static Gauge _PreciseDialPressureGauge;

        private static Gauge _DigitalPressureGauge;

        private static Gauge _PressureTransmitter;

        private static Gauge _PressureSwitches;

        static Gauge()
        {
            // The IDs are 1, 3, 5, 6 and 7, and Empty uses 0. If a resource key is missing,
            // GetString returns "", which leaves that Name empty.
            _DialPressureGauge = new Gauge("DialPressureGauge", LanguageHelper.Manager.GetString("DialPressureGauge"), "1");
            _PreciseDialPressureGauge = new Gauge("PreciseDialPressureGauge", LanguageHelper.Manager.GetString("PreciseDialPressureGauge"), "3");
            _DigitalPressureGauge = new Gauge("DigitalPressureGauge", LanguageHelper.Manager.GetString("DigitalPressureGauge"), "5");
            _PressureTransmitter = new Gauge("PressureTransmitter", LanguageHelper.Manager.GetString("PressureTransmitter"), "6");
            _PressureSwitches = new Gauge("PressureSwitches", LanguageHelper.Manager.GetString("PressureSwitches"), "7");
            _Empty = new Gauge("Empty", LanguageHelper.Manager.GetString("Unknow"), "0"); ;

            // Only these five are added, so the name lists never contain the Empty entry.
            _GaugeTypeList.Add(DialPressureGauge);
            _GaugeTypeList.Add(PreciseDialPressureGauge);
            _GaugeTypeList.Add(DigitalPressureGauge);
            _GaugeTypeList.Add(PressureTransmitter);
            _GaugeTypeList.Add(PressureSwitches);
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        private Gauge(string type, string name, string id)
        {
            _Type = type;
            _Name = name;
            _ID = id;
        }

        /// <summary>
        /// 空值
        /// </summary>
        public static Gauge Empty { get { return _Empty; } }
        public static Gauge DialPressureGauge { get { return _DialPressureGauge; } }
        public static Gauge PreciseDialPressureGauge { get { return _PreciseDialPressureGauge; } }
        public static Gauge DigitalPressureGauge { get { return _DigitalPressureGauge; } }
        public static Gauge PressureTransmitter { get { return _PressureTransmitter; } }
        public static Gauge PressureSwitches { get { return _PressureSwitches; } }


        /// <summary>
        /// 获取所有仪表类型名字列表
        /// </summary>
        public static List<string> GetGaugeTypeValues()
        {
            // Returns localized display names, not Type keys, in list order.
            List<string> typeValues = new List<string>();
            for (int i = 0; i < _GaugeTypeList.Count; i++)
                typeValues.Add(_GaugeTypeList[i].Name);
            return typeValues;
        }

        public static List<string> GetBRARANIXGaugeTypeValues()
        {
            List<string> typeValues = new List<string>();
            for (int i = 0; i < _GaugeTypeList.Count; i++)
            {
                // Filters on the Type key rather than the Name, so it works in any language; the
                // result holds four names.
                if(_GaugeTypeList[i].Type !="PreciseDialPressureGauge")
                    typeValues.Add(_GaugeTypeList[i].Name);
            }
            return typeValues;
        }



    }
}
