/*
 * Integer IDs of UUT types, grouped by measurement field, plus static helpers over them. The
 * helpers map a type ID to the index used for license checks and hold fixed lists of temperature,
 * flow and loop process types. They also look up one of those lists from a
 * UUTClassificationConstant class ID, and resolve a type's class by overriding its ClassID when
 * its ID sits in one of the lists. Each list getter builds a new List on every read, so a caller
 * may change the result without affecting later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.ModuleBase
{
  public class UUTTypeConstant
  {
    //压力
    public const int P_DIAL_PRESSURE_GAUGE = 100100;// 数字大压力表
    public const int P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE = 100105;//电接点压力表
    public const int P_PRECISE_DIAL_PRESSURE_GAUGE = 100110;// 精密数字大压力表
    public const int P_DIGITAL_PREESURE_GAUGE = 100200;// 数字压力计
    public const int P_TRANSMITTER = 100300;//压力变送器
    public const int P_SWITCHES = 100400;// 压力开关
    public const int P_SENSOR = 100600;//压力传感器
    public const int P_CONTROLLER = 100700;//压力控制器
    public const int P_SPHYGMOMANOMETER = 100800;//血压计
    public const int P_PRESSURE_REGULATOR = 100900;//气压调节器
    public const int P_PRESSURE_REGULATORS_WITH_FLOWMETER = 100910;//气压调节器_带流量计
    public const int P_LOCOMOTIVEPRESSUREGAUGE = 1001000; // 机车压力表
    public const int P_IPCONVERTERS = 1001100;//I/P 转换器 电流压力转换器
    public const int P_ANEROID_BAROMETER = 1001200;//无液气压计
    public const int P_DIGITAL_BAROMETER = 1001210;//数字气压计
    public const int P_ATMOSPHERIC_PRESSURE_SENSOR = 1001400;//大气压传感器
    public const int P_PRESSURE_SCANNER = 1001500;//压力扫描器
    public const int P_BLOOD_PRESSURE_SIMULATOR = 1001600;//血压模拟器

    //温度
    public const int T_NOBLE_METAL_TC = 200000;//贵金属热电偶
    public const int T_CHEAP_METAL_TC = 200100;//廉金属热电偶
    /// <summary>
    /// This ID is separate from T_CHEAP_METAL_TC (200100) and has no case in
    /// GetLicenseUUTTypeIndex, so it maps to -1 there.
    /// </summary>
    public const int T_TC = 200088;//廉金属热电偶(自定义管理用)
    public const int T_RTD = 200200;//热电阻工作器
    public const int T_NOBLE_METAL_STDS = 200300;//贵金属热电偶标准器
    public const int T_THERMISTOR = 200400;//热敏电阻工作器
    public const int T_SPRT = 200500;//二等标准铂电阻温度计
    // 温度仪表
    public const int T_GLASS_LIQUID_THERMOMETER = 210000;//玻璃液体温度计
    public const int T_PRESSURE_FILLED_THERMOMETER = 210010;//压力式温度计
    public const int T_BIMETAL_THERMOMETER = 210020;//双金属温度计
    public const int T_SURFACE_THERMOMETER = 210030;//表面温度计
    public const int T_DIGITAL_THERMOMETER = 210040;//数字温度计
    public const int T_GLASS_BODY_THERMOMETER = 210050;//玻璃体温度计
    public const int T_TRANSFORMER_WINDING_THERMOMETER = 210060;//变压器绕阻温度计
    public const int T_INFRARED_THERMOMETER = 210070;//红外温度计
    public const int T_MEDICAL_ELECTRONIC_THERMOMETER = 210080;//医用电子体温计
    public const int T_INDICATOR = 220000;//温度指示仪
    public const int T_TRANSMITTER = 220010;//温控仪
    public const int T_SWITCHES = 220020;//温度开关

    //温度实验室现场测试设备
    public const int T_THERMOSTATIC_BATH = 290000;//恒温槽
    public const int T_CALIBRATION_FURNACE = 290010;//检定炉
    public const int T_MULTIPLEX_CHANNEL_SWITCH = 290020;//多路通道转换开关


    //流量过程仪表
    public const int PRO_FLOW_DELTAPRESS = 320010;//差压流量装置
    public const int PRO_FLOW_VOLUMETOTALIZER = 320030;//积算式流量装置
    public const int PRO_FLOW_INSTANTANEOUS = 320020;//瞬时流量装置
    public const int PRO_FLOW_TACHO = 320040;//速度式流量装置

    public const int PRO_LOOP_LIMITSWITCH = 330040;
    public const int PRO_LOOP_INDICATOR = 330010;
    public const int PRO_LOOP_TRANSMITTER = 330030;
    public const int PRO_LOOP_SIGNAILSOLATOR = 330020;

    /// <summary>
    /// The PRO_RTD_ and PRO_TC_ IDs are in none of the process lists and have no license case. They
    /// therefore get -1 from GetLicenseUUTTypeIndex, and UpdateClassIDByUUTTypeID keeps their
    /// stored ClassID.
    /// </summary>
    public const int PRO_RTD_INDICATOR = 300010;// 热电阻指示仪
    public const int PRO_RTD_SWITCH = 300030;//热电阻温度开关
    public const int PRO_RTD_TRANSMITTER = 300020;// 热电阻变送器

    public const int PRO_TC_INDICATOR = 310010;//热电偶指示仪
    public const int PRO_TC_SWITCH = 310030;//热电偶温度开关
    public const int PRO_TC_TRANSMITTER = 310020;// 热电偶变送器
    public const int PRO_DIGITAL_INDICATOR = 400010;//数显表、智能显示控制器（含智能调节仪）
    public const int PRO_TRANSMITTER = 400020;//过程温度变送器： A:温度-电动单元组合仪表的变送器（Ⅰ型）  B:热电偶、热电阻温度变送器（ⅡA型）
    public const int PRO_TEMPERATURE_SWITCH = 400030; //过程温度开关:电接点温度指示控制仪表
    public const int PRO_TEMPERATURECIRCUITDETECTOR = 400040;//温度线路检测器
    public const int PRO_MEASUREMENTRECORDER = 400050;//采用了记录功能的温度测量仪表
    public const int PRO_TEMPERATURE_DISPLAY = 400060;//图形显示装置
    public const int PRO_MOVINGCOIL_INDIATOR = 400070;//动圈指示
    public const int PRO_ANALOGUE_INDICATOR = 400080;//指针指示
    /// <summary>
    /// This ID is left out of GetTemperatureProcessInstruments and the license switch. It therefore
    /// maps to -1, and UpdateClassIDByUUTTypeID does not move it to class 400.
    /// </summary>
    public const int PRO_TEMPERATURE_CONTROLLER = 400090;

    //用于实现现场温度检定平台证书模板的不同轴向布局
    //环境温度
    public const int TF_ENVIRONMENTAL_TEST_EQUIPMENT = 500010;
    //加热炉
    public const int TF_HEATING_TREATMENT_FUNACE = 500020;


    //温湿度
    public const int TH_DIGITAL = 600010;
    public const int TH_MECHANICAL = 600020;
    public const int TH_TRANSMITTER = 600030;
    public const int TH_SENSOR = 600040;
    public const int TH_DEWPOINTMETER = 600100;

    //电学
    public const int E_DIGITAL_MULTIMETER_HANDHELD = 700010;//手持式
    public const int E_DIGITAL_MULTIMETER_BENCHTOP = 700020;//台式

    #region "collection"
    public static bool IsSpaceTemperatureFieldDevice(int uutTypeID)
    {
        // The argument is ignored: this returns false for every ID.
        return false;
    }

    /// <summary>
    /// 获取被测仪器类型的索引号 用于判断是否有权限
    /// </summary>
    /// <param name="uutTypeID"></param>
    /// <returns></returns>
    public static int GetLicenseUUTTypeIndex(int uutTypeID)
    {
      // The indexes do not follow ID order and leave gaps. P_PRESSURE_REGULATOR (100900) gives 10
      // while the higher P_LOCOMOTIVEPRESSUREGAUGE gives 9. PRO_TEMPERATURE_SWITCH (400030) gives
      // 62, just below the flow types' 63 to 66. No case returns 14, 50 or 122.
      switch (uutTypeID)
      {
        case P_DIAL_PRESSURE_GAUGE:
          return 0;
        case P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
          return 1;
        case P_PRECISE_DIAL_PRESSURE_GAUGE:
          return 2;
        case P_DIGITAL_PREESURE_GAUGE:
          return 3;
        case P_TRANSMITTER:
          return 4;
        case P_SWITCHES:
          return 5;
        case P_SENSOR:
          return 6;
        case P_CONTROLLER:
          return 7;
        case P_SPHYGMOMANOMETER:
          return 8;
        case P_PRESSURE_REGULATOR:
          return 10;
        case P_LOCOMOTIVEPRESSUREGAUGE:
          return 9;
        case P_IPCONVERTERS:
          return 11;
        case P_ANEROID_BAROMETER:
          return 12;
        case P_DIGITAL_BAROMETER:
          return 13;
        case P_ATMOSPHERIC_PRESSURE_SENSOR:
          return 15;
        case P_PRESSURE_SCANNER:
          return 16;
        case P_BLOOD_PRESSURE_SIMULATOR:
          return 17;
        case P_PRESSURE_REGULATORS_WITH_FLOWMETER:
          return 18;
        case T_NOBLE_METAL_TC:
          return 31;
        case T_CHEAP_METAL_TC:
          return 32;
        case T_RTD:
          return 33;
        case T_NOBLE_METAL_STDS:
          return 34;
        case T_THERMISTOR:
          return 35;
        case T_INDICATOR:
          return 36;
        case T_TRANSMITTER:
          return 37;
        case T_SWITCHES:
          return 38;
        case T_GLASS_LIQUID_THERMOMETER:
          return 39;
        case T_PRESSURE_FILLED_THERMOMETER:
          return 40;
        case T_BIMETAL_THERMOMETER:
          return 41;
        case T_SURFACE_THERMOMETER:
          return 42;
        case T_DIGITAL_THERMOMETER:
          return 43;
        case T_GLASS_BODY_THERMOMETER:
          return 44;
        case T_TRANSFORMER_WINDING_THERMOMETER:
          return 45;
        case T_THERMOSTATIC_BATH:
          return 46;
        case T_CALIBRATION_FURNACE:
          return 47;
        case T_MULTIPLEX_CHANNEL_SWITCH:
          return 48;
        case T_SPRT:
          return 49;
        case T_INFRARED_THERMOMETER:
          return 51;
        case T_MEDICAL_ELECTRONIC_THERMOMETER:
          return 52;
        case PRO_FLOW_DELTAPRESS:
          return 63;
        case PRO_FLOW_VOLUMETOTALIZER:
          return 65;
        case PRO_FLOW_INSTANTANEOUS:
          return 64;
        case PRO_FLOW_TACHO:
          return 66;
        case PRO_LOOP_INDICATOR://  330010;
          return 67;
        case PRO_LOOP_LIMITSWITCH://  330040
          return 70;
        case PRO_LOOP_SIGNAILSOLATOR://  330020
          return 68;
        case PRO_LOOP_TRANSMITTER://  330030
          return 69;
        case PRO_DIGITAL_INDICATOR:
          return 71;
        case PRO_TRANSMITTER:
          return 73;
        case PRO_TEMPERATURE_SWITCH:
          return 62;
        case PRO_MOVINGCOIL_INDIATOR:
          return 72;
        case PRO_MEASUREMENTRECORDER:
          return 74;
        case PRO_TEMPERATURECIRCUITDETECTOR:
          return 75;
        case PRO_ANALOGUE_INDICATOR:
          return 76;
        case PRO_TEMPERATURE_DISPLAY:
          return 77;
        case TF_ENVIRONMENTAL_TEST_EQUIPMENT:
          return 90;
        case TF_HEATING_TREATMENT_FUNACE:
          return 91;
        case TH_MECHANICAL:
          return 106;
        case TH_DIGITAL:
          return 107;
        case TH_TRANSMITTER:
          return 108;
        case TH_SENSOR:
          return 109;
        case TH_DEWPOINTMETER:
          return 110;
        case E_DIGITAL_MULTIMETER_HANDHELD:
          return 121;
        case E_DIGITAL_MULTIMETER_BENCHTOP:
          return 123;
        default:
          // -1 is the only negative result, so a caller can recognize an ID without a license slot
          // by its sign, for example T_TC or any PRO_RTD_ or PRO_TC_ ID.
          return -1;
      }
    }

    //过程仪表
    public static List<int> GetTemperatureProcessInstruments
    {
        get
        {
            // The eight temperature process IDs from 400010 to 400080. PRO_TEMPERATURE_CONTROLLER
            // (400090) is not included.
            return new List<int>(){PRO_DIGITAL_INDICATOR, PRO_TRANSMITTER, PRO_TEMPERATURE_SWITCH, PRO_TEMPERATURECIRCUITDETECTOR, PRO_MEASUREMENTRECORDER, PRO_TEMPERATURE_DISPLAY, PRO_MOVINGCOIL_INDIATOR, PRO_ANALOGUE_INDICATOR};
        }
    }

    //流量过程仪表
    public static List<int> GetFlowProcessInstruments
    {
        get
        {
            // The four flow IDs (320010 to 320040). Their list order differs from their numeric
            // order, which matters to no caller here because they are only tested with Contains.
            return new List<int>() { PRO_FLOW_DELTAPRESS, PRO_FLOW_VOLUMETOTALIZER, PRO_FLOW_INSTANTANEOUS, PRO_FLOW_TACHO };
        }
    }

    //回路过程仪表
    public static List<int> GetLoopProcessInstruments
    {
        get
        {
            // The four loop IDs (330010 to 330040), built fresh on each read like the other two
            // lists.
            return new List<int>() { PRO_LOOP_LIMITSWITCH, PRO_LOOP_INDICATOR, PRO_LOOP_TRANSMITTER, PRO_LOOP_SIGNAILSOLATOR };
        }
    }

    #endregion "collection"

    /// <summary>
    ///  通过CLASSID获取所对应的PROTYPEID
    /// </summary>
    /// <param name="classID"></param>
    /// <returns></returns>
    public static List<int> GetProcessInstruments(int classID)
    {
        // Only the three classes below have a list. PROCESS_INSTRUMENTS (300) and every other
        // class fall through to null, so enumerating the result without checking it throws a
        // NullReferenceException.
        switch (classID)
        {
            case UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS:
                return GetTemperatureProcessInstruments;
            case UUTClassificationConstant.FLOW_INSTRUMENTS:
                return GetFlowProcessInstruments;
            case UUTClassificationConstant.LOOP_INSTRUMENTS:
                return GetLoopProcessInstruments;
        }
        return null;
    }

    /// <summary>
    /// Tests the temperature, flow and loop lists in that order and returns the first matching
    /// class. For example, UUTTypeID 320010 (PRO_FLOW_DELTAPRESS) yields 420 whatever ClassID is
    /// stored. At most three new lists are built per call, and a null uutType throws on the first
    /// UUTTypeID read.
    /// </summary>
    public static int UpdateClassIDByUUTTypeID(UUTType uutType)
    {
        if (GetTemperatureProcessInstruments.Contains(uutType.UUTTypeID))
        {
            return UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS;
        }
        else if (GetFlowProcessInstruments.Contains(uutType.UUTTypeID))
        {
            return UUTClassificationConstant.FLOW_INSTRUMENTS;
        }
        else if (GetLoopProcessInstruments.Contains(uutType.UUTTypeID))
        {
            return UUTClassificationConstant.LOOP_INSTRUMENTS;
        }

        // An ID found in no list, such as 400090 or any pressure type, keeps the class already
        // stored on the object.
        return uutType.ClassID;
    }
  }
}
