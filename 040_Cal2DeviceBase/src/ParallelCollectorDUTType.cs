/*
 * Defines the fixed set of DUT types for the parallel collector as shared static instances. Each
 * instance is built by the private constructor from an ID, a language key, a model code, a supply
 * range and unit, the UUT type IDs it belongs to, the output signals it supports, its measure type
 * IDs and a wiring map name. GetAllTypes, GetAvailableTypes and Parse all return these same
 * instances, so state such as IsChecked set through one lookup is seen by every caller. The other
 * methods check a signal name or a physical quantity against a type, or read a number for a device
 * out of the model code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Interfaces;
using Cal2.MetrologyBase;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 并行数采器被测件类型
    /// </summary>
    [Serializable]
    public class ParallelCollectorDUTType : SimpleViewModel, ICheckedObject
    {
        /// <summary>
        /// Unknown has ID -1, a zero range and no unit, so its SupplyRange shows "---". It appears
        /// in GetAllTypes but never in GetAvailableTypes.
        /// </summary>
        private static readonly ParallelCollectorDUTType _Unknown = new ParallelCollectorDUTType(-1, "", "", "", 0, 0, "", new int[] { 0 }, null, null, string.Empty);
        /// <summary>
        /// 未知类型
        /// </summary>
        public static ParallelCollectorDUTType Unknown { get { return _Unknown; } }

        /// <summary>
        /// The main types use IDs 10 to 80 in steps of 10. Their ranges give SupplyRange texts such
        /// as "0~4mA" here and "0~36V" for the next five.
        /// </summary>
        private static ParallelCollectorDUTType _ConstantCurrentPressureSensorCore = new ParallelCollectorDUTType(10, "ConstantCurrentPressureSensorCore", "LANG_PARALLELDUTTYPE_CONSTANTCURRENTPRESSURESENSORCORE", "ConST976:1", 0, 4, "mA", new int[] { 100600 }, new string[] { "V", "mV" }, new int[] { 20, 30, 40, 50 }, "transducerMap");
        /// <summary>
        /// 恒流体压力传感器(4~20mA)
        /// </summary>
        public static ParallelCollectorDUTType ConstantCurrentPressureSensorCore { get { return _ConstantCurrentPressureSensorCore; } }

        private static ParallelCollectorDUTType _ConstantVoltagePressureSensorCore = new ParallelCollectorDUTType(20, "ConstantVoltagePressureSensorCore", "LANG_PARALLELDUTTYPE_CONSTANTVOLTAGEPRESSURESENSORCORE", "ConST976:2", 0, 36, "V", new int[] { 100600 }, new string[] { "V", "mV" }, new int[] { 20, 30, 40, 50 }, "transducerMap");
        /// <summary>
        /// 恒压体压力传感器(0~36V)
        /// </summary>
        public static ParallelCollectorDUTType ConstantVoltagePressureSensorCore { get { return _ConstantVoltagePressureSensorCore; } }

        private static ParallelCollectorDUTType _MVVPressureTransmitter = new ParallelCollectorDUTType(30, "MVVPressureTransmitter", "LANG_PARALLELDUTTYPE_MVVPRESSURETRANSMITTER", "ConST976:3", 0, 36, "V", new int[] { 100300, 100600, 1001400 }, new string[] { "V", "mV" }, new int[] { 20, 30, 40, 50 }, "transducerMap");
        /// <summary>
        /// mVV压力传感器
        /// </summary>
        public static ParallelCollectorDUTType MVVPressureTransmitter { get { return _MVVPressureTransmitter; } }

        private static ParallelCollectorDUTType _CurrentPressureTransmitter = new ParallelCollectorDUTType(40, "CurrentPressureTransmitter", "LANG_PARALLELDUTTYPE_CURRENTPRESSURETRANSMITTER", "ConST976:4", 0, 36, "V", new int[] { 100300, 100600, 1001400 }, new string[] { "mA" }, new int[] { 10 }, "currentTransmitter");
        /// <summary>
        /// 电流型压力变送器
        /// </summary>
        public static ParallelCollectorDUTType CurrentPressureTransmitter{ get { return _CurrentPressureTransmitter; } }

        private static ParallelCollectorDUTType _VoltagePressureTransmitter = new ParallelCollectorDUTType(50, "VoltagePressureTransmitter", "LANG_PARALLELDUTTYPE_VOLTAGEPRESSURETRANSMITTER", "ConST976:5", 0, 36, "V", new int[] { 100300, 100600, 1001400 }, new string[] { "V", "mV" }, new int[] { 90 }, "voltageTransmitterMap");
        /// <summary>
        /// 电压型压力变送器
        /// </summary>
        public static ParallelCollectorDUTType VoltagePressureTransmitter { get { return _VoltagePressureTransmitter; } }

        private static ParallelCollectorDUTType _FrequencyPressureTransmitter = new ParallelCollectorDUTType(60, "FrequencyPressureTransmitter", "LANG_PARALLELDUTTYPE_FREQUENCYPRESSURETRANSMITTER", "ConST976:6", 0, 36, "V", new int[] { 100300, 100600 }, new string[] { "Hz" }, new int[] { 60 }, "pulseTransmitterMap");
        /// <summary>
        /// 压力脉冲信号变送器
        /// </summary>
        public static ParallelCollectorDUTType FrequencyPressureTransmitter { get { return _FrequencyPressureTransmitter; } }

        private static ParallelCollectorDUTType _Switch = new ParallelCollectorDUTType(70, "Switch", "LANG_PARALLELDUTTYPE_SWITCH", "ConST976:7", 0, 36, "V", new int[] { 100105, 100400 }, new string[] { "SW" }, new int[] { 70 }, "switchMap");
        /// <summary>
        /// 开关
        /// </summary>
        public static ParallelCollectorDUTType Switch { get { return _Switch; } }

        /// <summary>
        /// Custom spans int.MinValue to int.MaxValue and has no output signals, so
        /// IsSupportOutputSignal is always false for it; its only UUT type ID is 0.
        /// </summary>
        private static ParallelCollectorDUTType _Custom = new ParallelCollectorDUTType(80, "Custom", "LANG_PARALLELDUTTYPE_CUSTOM", "ConST976:0", int.MinValue, int.MaxValue, "", new int[] { 0 }, null, new int[]{10,20,30,40,50,60,70,80,20020000}, string.Empty);
        /// <summary>
        /// 自定义
        /// </summary>
        public static ParallelCollectorDUTType Custom { get { return _Custom; } }

        /// <summary>
        /// The two Custom_ types use IDs 8010 and 8020, and each lists its own ID as its only
        /// measure type ID.
        /// </summary>
        private static ParallelCollectorDUTType _Custom_Temperature_PT100 = new ParallelCollectorDUTType(8010, "Temperature_PT100", "LANG_PARALLELDUTTYPE_TEMPERATURE_PT100", "ConST976:0", 1, 1, "mA", new int[] { 20020000 }, new string[] { "℃", "K", "℉" }, new int[] { 8010 }, "temperaturePT100Map");
        /// <summary>
        /// 温度_PT100
        /// </summary>
        public static ParallelCollectorDUTType Custom_Temperature_PT100 { get { return _Custom_Temperature_PT100; } }
        
        private static ParallelCollectorDUTType _Custom_Resistance = new ParallelCollectorDUTType(8020, "Resistance", "LANG_PARALLELDUTTYPE_RESISTANCE", "ConST976:0", 1, 1, "mA", new int[] { 100600 }, new string[] { "Ohm", "kOhm" }, new int[] { 8020 }, "resistanceMap");
        /// <summary>
        /// 电阻
        /// </summary>
        public static ParallelCollectorDUTType Custom_Resistance { get { return _Custom_Resistance; } }


        private int _ID;
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get { return _ID; } set { _ID = value; } }

        /// <summary>
        /// Key into the language resources; both the constructor and ToString look the name up with
        /// it.
        /// </summary>
        private string _ResxKey = "";

        /// <summary>
        /// 资源Key
        /// </summary>
        public string xKey { get { return _ResxKey; } set { _ResxKey = value; } }

        /// <summary>
        /// Holds the translated text when the lookup in the constructor found one, otherwise the
        /// name that was passed in.
        /// </summary>
        private string _Name = "";

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get { return _Name; } set { _Name = value; } }

        /// <summary>
        /// Holds one or more name:number pairs separated by ';', which GetDeviceTypeID reads.
        /// </summary>
        private string _ModelValue = "";

        /// <summary>
        /// 数采器中DUT_Type
        /// </summary>
        public string ModelValue { get { return _ModelValue; } set { _ModelValue = value; } }

        /// <summary>
        /// The constructor sets this to false; on the shared static instances the flag is shared by
        /// every caller.
        /// </summary>
        private bool _IsChecked;

        /// <summary>
        /// 是否已经配置
        /// </summary>
        public bool IsChecked { get { return _IsChecked; } set { _IsChecked = value; } }

        private int _SupplyLRV;

        /// <summary>
        /// 被测件类型支持的下限
        /// </summary>
        public int SupplyLRV
        {
            get { return _SupplyLRV; }

            set { _SupplyLRV = value; }
        }

        private int _SupplyURV;

        /// <summary>
        /// 被测件类型支持的上限
        /// </summary>
        public int SupplyURV
        {
            get { return _SupplyURV; }
            set { _SupplyURV = value; }
        }

        /// <summary>
        /// Null for instances made with the parameterless constructor.
        /// </summary>
        private string _SupplyUnit;

        /// <summary>
        /// 被测件类型支持的单位，一般为电信号
        /// </summary>
        public string SupplyUnit
        {
            get { return _SupplyUnit; }
            set { _SupplyUnit = value; }
        }

        /// <summary>
        /// 被测件类型支持的范围，一般为电信号范围
        /// </summary>
        public string SupplyRange
        {
            get
            {
                // Gives "---" for Unknown and for the parameterless constructor; otherwise 0, 36
                // and V give "0~36V".
                if (SupplyLRV == 0 && SupplyURV == 0 && string.IsNullOrEmpty(SupplyUnit))
                    return "---";
                return string.Format("{0}~{1}{2}", SupplyLRV, SupplyURV, SupplyUnit);
            }
        }

        /// <summary>
        /// GetAvailableTypes selects a type when this array contains the requested ID.
        /// </summary>
        private int[] _UUTTypeID;

        /// <summary>
        /// UUTType 中该类型包含的类型列表
        /// </summary>
        public int[] UUTTypeID
        {
            get { return _UUTTypeID; }
            set { _UUTTypeID = value; }
        }
		
		private string[] _SupportOutputSignalTypes;

        /// <summary>
        /// 该类型支持的输出类型（电信号）
        /// </summary>
        public string[] SupportOutputSignalTypes
        {
            get { return _SupportOutputSignalTypes; }
            set { _SupportOutputSignalTypes = value; }
        }

        private int[] _MeasureTypeIDs;

        /// <summary>
        /// 该被测件支持的测量方式类型的ID列表
        /// </summary>
        public int[] MeasureTypeIDs
        {
            get { return _MeasureTypeIDs; }
            set { _MeasureTypeIDs = value; }
        }

        private string _ConnectMapName;

        /// <summary>
        /// 默认的接线图名称
        /// </summary>
        public string ConnectMapName
        {
            get { return _ConnectMapName; }
            set { _ConnectMapName = value; }
        }

        /// <summary>
        /// Leaves the arrays, SupplyUnit and ConnectMapName null and the range at 0, so SupplyRange
        /// gives "---".
        /// </summary>
        public ParallelCollectorDUTType ()
		{ 
		}

		/// <summary>
        /// 被测件类型
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="name">名称</param>
        /// <param name="key">资源键名</param>
        /// <param name="lrv">类型支持的转化下限</param>
        /// <param name="urv">类型支持的转化上限</param>
        /// <param name="unit">类型支持的转化单位</param>
        /// <param name="uuttypeid">校准用下类型编号</param>
        /// <param name="outputSignalTypes">支持的输出类型编号</param>
        /// <param name="measureTypeIDs">该被测件支持的测量方式类型编号</param>
        /// <param name="mapName">被测件类型配置的接线图</param>
        private ParallelCollectorDUTType(int id, string name, string key, string modelValue, int lrv, int urv, string unit, int[] uuttypeid, string[] outputSignalTypes, int[] measureTypeIDs, string mapName)
        {
            this._ID = id;
            this._Name = name;
            this._ResxKey = key;
            this._SupplyLRV = lrv;
            this._SupplyURV = urv;
            this._SupplyUnit = unit;
            this._UUTTypeID = uuttypeid;
            //! 语言资源转换
            string srcName = LanguageHelper.Instance.GetString(_ResxKey);
            if (!string.IsNullOrEmpty(srcName))
            {
                this._Name = srcName;
            }
            this._ModelValue = modelValue;
            this._IsChecked = false;
            this.SupportOutputSignalTypes = outputSignalTypes;
            this._MeasureTypeIDs = measureTypeIDs;
            this._ConnectMapName = mapName;
        }

        /// <summary>
        /// 获取所有被测件类型
        /// </summary>
        /// <returns></returns>
        public static List<ParallelCollectorDUTType> GetAllTypes()
        {
            // Builds a new list on each call but holds the same shared instances: eleven in all,
            // with Unknown last.
            List<ParallelCollectorDUTType> types = new List<ParallelCollectorDUTType>() {
                    ConstantCurrentPressureSensorCore, 
                    ConstantVoltagePressureSensorCore, 
                    MVVPressureTransmitter, 
                    CurrentPressureTransmitter, 
                    VoltagePressureTransmitter, 
                    FrequencyPressureTransmitter, 
                    Switch,
                    Custom,
                    Custom_Temperature_PT100,
                    Custom_Resistance,
                    Unknown,
                };
            return types;
        }

        /// <summary>
        /// 获取当前UUT下所支持的被测件类型
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static List<ParallelCollectorDUTType> GetAvailableTypes(int uutTypeID)
        {
            // Unknown is left out here, so it is never offered as an available type.
            List<ParallelCollectorDUTType> allTypes = new List<ParallelCollectorDUTType>() { 
                    ConstantCurrentPressureSensorCore, 
                    ConstantVoltagePressureSensorCore, 
                    MVVPressureTransmitter, 
                    CurrentPressureTransmitter, 
                    VoltagePressureTransmitter, 
                    FrequencyPressureTransmitter, 
                    Switch,
                    Custom,
                    Custom_Temperature_PT100,
                    Custom_Resistance,
                };
            // Example: 100600 selects ConstantCurrentPressureSensorCore,
            // ConstantVoltagePressureSensorCore, MVVPressureTransmitter,
            // CurrentPressureTransmitter, VoltagePressureTransmitter, FrequencyPressureTransmitter
            // and Custom_Resistance. 100105 selects only Switch, 0 selects only Custom, and an ID
            // found in no array gives an empty list.
            List<ParallelCollectorDUTType> availteTypes = new List<ParallelCollectorDUTType>(allTypes.Where(t => t.UUTTypeID.Contains(uutTypeID)));
            return availteTypes;
        }

        /// <summary>
        /// 重写使用资源文件中的语言资料
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The text is looked up on each call, so it follows the current language even though
            // Name was fixed when the instance was built; it falls back to Name when the lookup is
            // empty.
            string name = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(name))
                return this.Name;

            return name;
        }

        /// <summary>
        /// 对象比较重写
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only another ParallelCollectorDUTType can be equal. Because the lookups return the
            // shared instances, Parse(40) equals CurrentPressureTransmitter.
            if (obj is ParallelCollectorDUTType)
            {
                ParallelCollectorDUTType type = (ParallelCollectorDUTType)obj;
                return (type == this);
            }
            else
                return false;
        }
        
        /// <summary>
        /// 自定义比较方式
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsEquals(string value)
        {
            // Compares case-insensitively against Name. Name may hold translated text, so a given
            // string can match under one language and fail under another.
            string destValue = value.ToUpper();
            return destValue == this.Name.ToUpper();
        }

        /// <summary>
        /// 检查ID是否匹配
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsEquals(int value)
        {
            return value == this.ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 解析设备的ID号
        /// </summary>
        /// <returns></returns>
        public int GetDeviceTypeID(string deviceID)
        {
            // ModelValue is split on ';' into pairs and each pair on ':'. Names compare
            // case-insensitively, and -9999 means no number was found.
            string[] nameValues = this.ModelValue.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (nameValues == null || nameValues.Length == 0)
                return -9999;
            for (int i = 0; i < nameValues.Length; i++)
            {
                string[] nameItem = nameValues[i].Split(new char[] { ':' });
                // A pair without ':' ends the search at once with -9999, even if a later pair
                // would match.
                if (nameItem == null || nameItem.Length < 2)
                    return -9999;
                if (nameItem[0].ToUpper().Equals(deviceID.ToUpper()))
                {
                    int destType;
                    // The number comes from the value of the pair whose name matches, so
                    // "ConST976:3" with deviceID "ConST976" gives 3; a value that is not a number
                    // skips on to the next pair.
                    if (int.TryParse(nameItem[1], out destType))
                        return destType;
                }
            }
            return -9999;
        }

        /// <summary>
        /// 验证输出类型是否支持此输出类型
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public bool IsSupportOutputSignal(string signal)
        {
            // A null or empty list gives false, as it does for Custom and Unknown.
            if (SupportOutputSignalTypes == null || SupportOutputSignalTypes.Length == 0)
                return false;
            // The match is exact and case-sensitive: "mV" passes for VoltagePressureTransmitter,
            // while "MV" does not.
            return SupportOutputSignalTypes.Where(t => t.Equals(signal)).Count() > 0;
        }

        /// <summary>
        /// 验证电信号值是否落在该类型支持的范围之内
        /// </summary>
        /// <param name="physicalQuantity"></param>
        /// <returns></returns>
        public bool IsSupplyRangeContains(PhysicalQuantity physicalQuantity)
        {
            // A null or empty quantity lies outside every range.
            if (physicalQuantity == null || physicalQuantity.IsEmpty())
            {
                return false;
            }

            // The unit text must equal SupplyUnit exactly and the value must lie within the
            // inclusive range. For ConstantVoltagePressureSensorCore, 24 V and 36 V pass, 37 V
            // fails, and 24 mV fails on the unit.
            if (physicalQuantity.Unit.ToString() == this.SupplyUnit
                && physicalQuantity.Value >= this.SupplyLRV
                && physicalQuantity.Value <= this.SupplyURV)
                return true;
            return false;
        }

        /// <summary>
        /// 解析被测件类型（WARNING:未知类型请自带，以防返回Null）
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ParallelCollectorDUTType Parse(int id)
        {
            List<ParallelCollectorDUTType> typeList;
            // Returns the first shared instance with that ID, or null when there is none:
            // Parse(-1) gives Unknown and Parse(15) gives null.
            typeList = GetAllTypes().Where(c => c.ID == id).ToArray().ToList();
            if (typeList == null)
                return null;
            ParallelCollectorDUTType[] types = typeList.ToArray();
            return types.Length == 0 ? null : types[0];
        }
    }
}
