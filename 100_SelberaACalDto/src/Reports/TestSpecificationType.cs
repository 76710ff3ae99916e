using System.ComponentModel;

namespace Selbera.ACal.Dto.Reports
{
    /// <summary>
    /// 仪表检定规程类型
    /// </summary>
    public enum TestSpecificationType
    {
        /// <summary>
        /// 通用压力表
        /// </summary>
        [Description("B6FCF81ED24645239016A5E1A314D9AF")]
        Pressure_DialPressureGauge = 0,
        /// <summary>
        /// 电接点压力表
        /// </summary>
        [Description("8F2FDFDD8B6442F4BFF530700766A2B5")]
        Pressure_ElectricContactPressureGauge = 1,
        /// <summary>
        /// 数字压力计
        /// </summary>
        [Description("731EC53F1DC942EF90201B96CAC3A9CB")]
        Pressure_DigitalPressureGauge = 2,
        /// <summary>
        /// 压力变送器
        /// </summary>
        [Description("710E159F9EDC40719EBF987103E2F927")]
        Pressure_Transmitter = 3,
        /// <summary>
        /// 压力开关
        /// </summary>
        [Description("ECEFB75F659A46DD86B994664878BDC4")]
        Pressure_Switch = 4,
        /// <summary>
        /// IP转换器
        /// </summary>
        [Description("8D00CDE58FCC49A483C108B0E761D701")]
        Pressure_IPConverter = 5,
        /// <summary>
        /// 通用压力表(2013)
        /// </summary>
        [Description("FA99E73604174A6496F8B9C0CCCCAA0C")]
        Pressure_DialPressureGauge_JJG52_2013 = 6,
        /// <summary>
        /// 电接点压力表(2013)
        /// </summary>
        [Description("C48082ED3C1742C6990FAB500E227320")]
        Pressure_ElectricContactPressureGauge_JJG52_2013 = 7,
        /// <summary>
        /// 精密压力表(2013)
        /// </summary>
        [Description("B36281BF2E8B411E974642D6615BB23D")]
        Pressure_DialPressureGauge_JJG49_2013 = 8,
        /// <summary>
        /// 数字压力计(2005)
        /// </summary>
        [Description("272A736CC1DE4B86BA4735435BE314BC")]
        Pressure_DigitalPressureGauge_JJG875_2005 = 9,
        /// <summary>
        /// 数字压力计(2019)
        /// </summary>
        [Description("9D6C2F834ECD44E1819269782368E521")]
        Pressure_DigitalPressureGauge_JJG875_2019 = 10,
        /// <summary>
        /// 压力变送器(2004)
        /// </summary>
        [Description("C6E9C88967B840D4880879B64D376046")]
        Pressure_Transmitter_JJG882_2004 = 11,
        /// <summary>
        /// 压力变送器(2019)
        /// </summary>
        [Description("BAE8C3EB518F4074ADCB4C645D90C3C3")]
        Pressure_Transmitter_JJG882_2019 = 12,
        /// <summary>
        /// 压力开关(2011)
        /// </summary>
        [Description("C82F249FBC6B47AFBD483A07D17AE4A1")]
        Pressure_Switch_JJG544_2011 = 13,
        /// <summary>
        /// 压力传感器(2015)
        /// </summary>
        [Description("CB1843F709594D538E8C22789E09DB71")]
        Pressure_Sensors_JJG860_2015 = 14,
        /// <summary>
        /// 活塞式压力控制器(2015)
        /// </summary>
        [Description("D5292BE8349B479EB9921674B7B63385")]
        Pressure_Controllers_JJG1107_2015 = 15,
        /// <summary>
        /// 血压测量仪器(2008)
        /// </summary>
        [Description("B62D028C33614FFCBEBC05F557223777")]
        Pressure_Sphygmomanometer_JJG270_2008 = 16,
        /// <summary>
        /// 气体减压阀(2011)
        /// </summary>
        [Description("C34B44A89331488EA7290D20E6A4AA48")]
        Pressure_Regulator_JJF1328_2011 = 17,
        /// <summary>
        /// 机车车辆用压力表(2017)
        /// </summary>
        [Description("6E72C4C9AA74438988CBEC869A4F3A89")]
        Pressure_LocomotiveGauge_JJG193_2017 = 18,
        /// <summary>
        /// IP转换器(1989)
        /// </summary>
        [Description("261024018F8A41B18B17843F85DE19F1")]
        Pressure_IPConverter_JJG23_1989 = 19,

        /// <summary>
        /// 指针式气压表(2007)
        /// </summary>
        [Description("3CE29EC77AA74B1FBE47785A6AAB097E")]
        Aneroid_Barometer_JJG272_2007 = 20,
        /// <summary>
        /// 数字气压表(2013)
        /// </summary>
        [Description("C743E13D86A54D64BC96A4DD8F3DF83E")]
        Digital_Barometer_JJG1084_2013 = 21,


        /// <summary>
        /// 压力式温度计(2021)
        /// </summary>
        [Description("312066230C7C4820831ABD7436F4A259")]
        PressureFilledThermometer_JJF1909_2021 = 22,
        /// <summary>
        /// 双金属温度计(2021)
        /// </summary>
        [Description("FA903F126F7B4F1DA97A4548987D5137")]
        BimetallicThermometer_JJF1908_2021 = 23,
        /// <summary>
        /// 玻璃液体温度计(2011)
        /// </summary>
        [Description("98719D982FFE4DDABCB2E8D35DC812FD")]
        GlassLiquidThermometer_JJG130_2011 = 24,

        /// <summary>
        /// 数字式温湿度计(2020)
        /// </summary>
        [Description("8EF9C0192F6B4718B4F5506A6A5A726E")]
        Thermohygrometer_Digital_JJF1076_2020 = 25,
        /// <summary>
        /// 机械式温湿度计(2005)
        /// </summary>
        [Description("AD2C65EB6BDF477797E5AF49C65F2BD1")]
        Thermohygrometer_Mechanical_JJG205_2005 = 26,

        /// <summary>
        /// 数字指示仪表(1996)
        /// </summary>
        [Description("AF26FA5A4E2C41E087F046EAA88071B2")]
        Process_DigitalIndicator_JJG617_96 = 27,
        /// <summary>
        /// 温度变送器(2007)
        /// </summary>
        [Description("D9D037D641134865B0900A498395CFE2")]
        Process_TemperatureTransmitter_JJF1183_2007 = 28,
        /// <summary>
        /// 温度开关(2013/2018/2020/2022)
        /// </summary>
        [Description("73C2F34F0C5948619B7A62F717439C34")]
        Process_TemperatureSwitch = 29,
        /// <summary>
        /// 温度巡回检测报警仪(2007)
        /// </summary>
        [Description("89311BA83B0B44CEB5F1A98C2F2463C2")]
        Process_TemperatureItinerantDetectingIns_JJF1171_2007 = 30,
        /// <summary>
        /// 记录式指示仪表(2005)
        /// </summary>
        [Description("C39DEFF36E3C4C33BF4B6D3A687F92DF")]
        Process_MeasurementRecorder_JJG74_2005 = 31,
        /// <summary>
        /// 温度指示控制仪(2017)
        /// </summary>
        [Description("069800B0B37F483E935A805C8FBBEBDD")]
        Process_TemperatureIndicator_JJF1664_2017 = 32,
        /// <summary>
        /// 动圈显示仪表(1997)
        /// </summary>
        [Description("E868FCF102FC440D80B4027E89B08305")]
        Process_Movingcoil_JJG186_1997 = 33,
        /// <summary>
        /// 模拟显示仪表(2000)
        /// </summary>
        [Description("63A00DA3AC714183BC18CDD77FB650F8")]
        Process_AnalogIndicator_JJG951_2000 = 34,

        /// <summary>
        /// 差压式流量计(2000)
        /// </summary>
        [Description("7212114183FC42208E922C47B66EED02")]
        Flow_DeltaPressureFlowmeters = 35,
        /// <summary>
        /// 瞬时流量计(2003/2023)
        /// </summary>
        [Description("EAC32F63814042EF94DE88247F8303A9")]
        Flow_InstantaneousFlowmeters = 36,
        /// <summary>
        /// 流量积算仪(2008)
        /// </summary>
        [Description("EC7C282C53984264BC9CCB9984148996")]
        Flow_FlowVolumeTotalizers = 37,
        /// <summary>
        /// 转子/涡街流量计(2008)
        /// </summary>
        [Description("E9BC2A29258B4C1F96CF331FF37C1A12")]
        Flow_TachometersVortexMeters = 38,

        /// <summary>
        /// 显示仪表(2008)
        /// </summary>
        [Description("4209B3DC7A36425795EC574E508DFAFC")]
        Loop_Indicators = 39,
        /// <summary>
        /// 信号隔离器/配电器/转换器(2008)
        /// </summary>
        [Description("4AF41B2D6B3248058C2C23FD54191168")]
        Loop_SignalIsolatorConverters = 40,
        /// <summary>
        /// 传感器/检测装置/变送器(2008)
        /// </summary>
        [Description("6418998AAF0346AEBEA0A1A464D1B527")]
        Loop_SensorsTransmitters = 41,
        /// <summary>
        /// 开关量仪表(2008)
        /// </summary>
        [Description("5E8B9D4860514E309377E5445F68479B")]
        Loop_LimitSwitchesAlarms = 42,


    }
}
