/*
 * Maps unit identifiers from the device layer to Selbera.Domain Unit objects. ConverterIDToUnit
 * takes a numeric type-ID string and ConverterStrToUnit takes a unit symbol. Both are switch
 * tables over pressure, temperature, frequency, resistance, current, voltage and flow units, and
 * anything unlisted becomes Unit.unknown. One shared instance comes from GetInstance; it holds no
 * state, so concurrent callers do not interfere.
 */
using System;
using Selbera.Comm.Data;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Cal2.Device.P15EX
{
    public class UnitConverterHelper
    {
        #region 单例

        private static UnitConverterHelper _Instance = null;
        private static readonly object _Lock = new object();

        private UnitConverterHelper()
        {

        }

        /// <summary>
        /// Double-checked locking: the first null test avoids the lock after creation, and the
        /// second stops two racing threads from each creating an instance.
        /// </summary>
        public static UnitConverterHelper GetInstance()
        {
            if (_Instance == null)
            {
                lock (_Lock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new UnitConverterHelper();
                    }
                }
            }
            return _Instance;
        }

        #endregion

        /// <summary>
        /// 单位ID字符转换为Unit单位对象
        /// </summary>
        /// <param name="strUnit">单位对应的 TypeID 字符串</param>
        public Unit ConverterIDToUnit(string strUnit)
        {
            // Convert.ToInt32 runs before matching. For example, "1133" becomes 1133 and returns
            // kPa, and null converts to 0, which falls to Unit.unknown. Non-numeric text such as
            // "kPa" throws FormatException instead of returning unknown.
            Int32 unitID = Convert.ToInt32(strUnit);
            switch (unitID)
            {
                //压力類
                case 1130: return PressureUnit.Pa;
                case 1132: return PressureUnit.MPa;
                case 1133: return PressureUnit.kPa;
                case 1141: return PressureUnit.psi;
                case 1137: return PressureUnit.bar;
                case 1138: return PressureUnit.mbar;
                case 1156: return PressureUnit.inHg;
                case 1158: return PressureUnit.mmHg;
                case 1147: return PressureUnit.inH2O;
                case 1150: return PressureUnit.mmH2O;
                case 1145: return PressureUnit.kg_cm2;

                //溫度類
                case 1000: return TemperatureUnit.K;
                case 1001: return TemperatureUnit.C;
                case 1002: return TemperatureUnit.F;

                //频率
                case 1077: return FrequencyUnit.Hz;

                //阻抗
                case 1281: return ResistanceUnit.Ohm;

                //电流類
                case 1211: return CurrentUnit.mA;

                //電壓類
                case 1240: return VoltageUnit.V;
                case 1243: return VoltageUnit.mV;

                //流量给客户 自定义P15EX的流量选择 PressureRangeType.Flow其实是804805类型的
                case 999: return VolFlowUnit.Flow;
                // Any number not listed above yields Unit.unknown rather than an exception.
                default: return Unit.unknown;
            }
        }

        /// <summary>
        /// 字符转换为Unit单位对象
        /// </summary>
        /// <param name="strUnit"></param>
        /// <returns></returns>
        public Unit ConverterStrToUnit(string strUnit)
        {
            // Matching is exact and case-sensitive: "kPa" gives kPa, but "KPA" or " kPa" give
            // Unit.unknown. A null string matches no case and also gives unknown. P15EX_Calibrator
            // passes the device's raw unit text straight in, so its symbols must match these
            // cases.
            switch (strUnit)
            {
                //压力類
                case "Pa": return PressureUnit.Pa;
                case "kPa": return PressureUnit.kPa;
                case "MPa": return PressureUnit.MPa;
                case "psi": return PressureUnit.psi;
                case "bar": return PressureUnit.bar;
                case "mbar": return PressureUnit.mbar;
                case "inHg": return PressureUnit.inHg;
                case "mmHg": return PressureUnit.mmHg;
                case "inH2O": return PressureUnit.inH2O;
                case "mmH2O": return PressureUnit.mmH2O;
                case "kg_cm2": return PressureUnit.kg_cm2;


                //温度类
                case "K": return TemperatureUnit.K;
                case "C": return TemperatureUnit.C;
                case "F": return TemperatureUnit.F;

                //频率
                case "Hz": return FrequencyUnit.Hz;

                //阻抗
                case "Ohm": return ResistanceUnit.Ohm;

                //电流类
                case "mA": return CurrentUnit.mA;

                //电压类
                case "V": return VoltageUnit.V;
                case "mV": return VoltageUnit.mV;

                //流量
                case "Flow": return VolFlowUnit.Flow;

                //SW切形式 
                case "SW": return new Unit() { Value = 32767, Symbol = "SW",Display="SW" };

                // The "SW" case above builds a new Unit on every call, so two results are distinct
                // objects. Everything unlisted returns Unit.unknown.
                default: return Unit.unknown;
            }
        }

    }
}
