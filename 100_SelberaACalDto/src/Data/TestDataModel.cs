namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 测试模型类型
  /// </summary>
  public enum TestDataModel
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,
    #region 1xx 压力类
    /// <summary>
    /// 压力表模型
    /// </summary>
    DialPressureGauge = 101,
    /// <summary>
    /// 压力表模型(JJG52-2013)
    /// </summary>
    DialPressureGauge_JJG52_2013 = 102,
    /// <summary>
    /// 精密压力表模型(JJG49-2013)
    /// </summary>
    DialPressureGauge_JJG49_2013 = 103,
    /// <summary>
    /// 压力表模型(JJG193-2007)
    /// </summary>
    DialPressureGauge_JJG193_2007 = 104,
    /// <summary>
    /// 数字压力表模型
    /// </summary>
    DigitalPressureGauge = 105,
    /// <summary>
    /// 数字式压力表(JJG875-2005)
    /// </summary>
    DigitalPressureGauge_JJG875_2005 = 106,
    /// <summary>
    /// 压力开关模型
    /// </summary>
    PressureSwitch = 107,
    /// <summary>
    /// 压力开关(JJG544-2011)
    /// </summary>
    PressureSwitch_JJG544_2011 = 108,
    /// <summary>
    /// 压力变送器模型
    /// </summary>
    PressureTransmitter = 109,
    /// <summary>
    /// 压力变送器(JJG882-2004)
    /// </summary>
    PressureTransmitter_JJG882_2004 = 110,

    /// <summary>
    /// 压力传感器模型
    /// </summary>
    PressureSensor = 111,
    /// <summary>
    /// 压力传感器模型(JJG860-2015)
    /// </summary>
    PressureSensor_JJG860_2015 = 112,

    /// <summary>
    /// 压力控制器模型(JJG1107-2015)
    /// </summary>
    PressureController_JJG1107_2015 = 113,

    /// <summary>
    /// 压力调节器模型(JJF1328-2011)
    /// </summary>
    PressureRegulator_JJF1328_2011 = 114,


    #region 1xx_SphygmomanometerTestData 血压计模型
    /// <summary>
    /// 血压计模型(JJG270-2008)
    /// </summary>
    SphygmomanometerTestData_JJG270_2008 = 115,
    #endregion
    #region 1xx_AneroidBarometer 气压计模型
    /// <summary>
    /// 气压计模型(JJG272-2007)
    /// </summary>
    AneroidBarometerTestData_JJG272_2007 = 116,
    #endregion
    #region 1xx_AneroidBarometer 数字气压计模型
    /// <summary>
    /// 数字气压计模型模型(JJG1084-2013)
    /// </summary>
    DigitalBarometerTestData_JJG1084_2013 = 117,
               
    /// <summary>
    /// I/P模块
    /// </summary>
    IPConverterTestData = 118,
    /// <summary>
    /// I/P模块(JJG23_1989)
    /// </summary>
    IPConverterTestData_JJG23_1989 = 119,

    /// <summary>
    /// 压力表模型(JJG193-2017)
    /// </summary>
    DialPressureGauge_JJG193_2017 = 120,
    #endregion
    #endregion
    #region 6xx 湿度类
    ///<summary>
    ///电子湿度表(JJF1076-2020)
    ///</summary>
    Thermohygrometer_Digital_JJF1076_2020 = 601,
    ///<summary>
    ///干湿球湿度表(JJG205-2005)
    ///</summary>
    Thermohygrometer_Mechanical_JJG205_2005 = 602,


    #endregion
    #region 2xx 温度类
    /// <summary>
    /// 工作用贵金属热电偶(JJG141-2013)
    /// </summary>
    NobleMetalTCTestData_JJG141_2013 = 201,
    /// <summary>
    /// 工业用廉金属热电偶（JJF1637-2017）
    /// </summary>
    CheapMetalTCTestData_JJF1637_2017 = 202,
    /// <summary>
    /// 热电阻
    /// </summary>
    RTDTestData_JJG229_2010 = 203,
    /// <summary>
    /// 贵金属标准热电偶（JJG75-2022）
    /// </summary>
    NobleMetalSTDSTestData_JJG75_2022 = 204,
    /// <summary>
    /// 热敏电阻测温仪
    /// </summary>
    ThermistorThermometerTestData = 205,

    /// <summary>
    /// 铂热电阻温度计检定规程
    /// </summary>
    SPRTTestData_JJG160_2007 = 206,

    /// <summary>
    /// 温度指示调节表(JJG874-2007)
    /// </summary>
    TemperatureIndicationControllerTestData_JJG874_2007 = 207,

    /// <summary>
    /// 温度变送器(JJF1183-2007)
    /// </summary>
    TemperatureTransmitterTestData_JJF1183_2007 = 208,

    /// <summary>
    /// 温度开关(JJF1632-2017)
    /// </summary>
    TemperatureSwitchTestData_JJF1632_2017 = 209,

    /// <summary>
    /// 玻璃液体温度计(JJG130-2011)
    /// </summary>
    GlassLiquidThermometerTestData_JJG130_2011 = 210,

    /// <summary>
    /// 压力式温度计(JJF1909-2021)
    /// </summary>
    PressureFilledThermometerTestData_JJF1909_2021 = 211,

    /// <summary>
    /// 双金属温度计(JJF1908-2021)
    /// </summary>
    BimetallicThermometersTestData_JJF1908_2021 = 212,

    /// <summary>
    /// 数字温度计
    /// </summary>
    DigitalThermometerTestData = 213,

    /// <summary>
    /// 玻璃体温温度计
    /// </summary>
    GlassBodyThermometerTestData_JJG111_2013 = 214,

    /// <summary>
    /// 变压器绕组温度计(JBT8450-2016)
    /// </summary>
    TransformerWindingThermometerTestData_JBT8450_2016 = 215,
    /// <summary>
    /// 变压器油面温度计(JBT6302-2016)
    /// </summary>
		TransformerOilThermometerTestData_JBT6302_2016 = 216,


     /// <summary>
    /// 工业辐射温度计(JJF1107-2003)
    /// </summary>
    InfraredThermometerTestData_JJF1107_2003 = 217,

    /// <summary>
    /// 非接触式红外体温计(JJG1164-2019)
    /// </summary>
    InfraredThermometerTestData_JJG1164_2019 = 218, 

     /// <summary>
    /// 医用电子体温计(JJG1162-2019)
    /// </summary>
    MedicalElectronicThermometerTestData_JJG1162_2019 = 219,       

     /// <summary>
    /// 恒温油(水)槽(JJF1030-2023)
    /// </summary>
    ThermostaticBathsTestData_JJF1030_2023 = 220,

     /// <summary>
    /// 管式炉(JJF1184-2024)
    /// </summary>
    CalibrationFurnacesTestData_JJF1184_2024 = 221,

    #endregion

    #region 4xx 工业温度/工业流量
    #region 工业温度
    /// <summary>
    /// 指示/记录
    /// </summary>
    ProcessDigitalTempIndicator = 401,
    /// <summary>
    /// 电子设备计量规范数字温度指示仪
    /// </summary>
    ProcessDigitalTempIndicator_JJG617_96 = 402,
    /// <summary>
    /// 变送
    /// </summary>
    ProcessTemperatureTransmitter = 403,
    /// <summary>
    /// 温度变送器
    /// </summary>
    ProcessTemperatureTransmitter_JJF1183_2007 = 404,
    /// <summary>
    /// 开关
    /// </summary>
    ProcessTemperatureSwitch = 405,
    /// <summary>
    /// 便携式温度仪表(含测温探针)
    /// </summary>
    ProcessTempItinerantDetectingInst = 406,
    /// <summary>
    /// 便携式温度仪表校准规范
    /// </summary>
    ProcessTempItinerantDetectingInst_JJF1171_2007 = 407,
    /// <summary>
    /// 工业过程测量和控制 平行带型指示和记录模拟仪表  检定规程
    /// </summary>
    IndustrialProcessMeasRecorder = 408,
    /// <summary>
    /// 工业过程测量和控制 平行带型指示和记录模拟仪表  检定规程
    /// </summary>
    IndustrialProcessMeasRecorder_JJG74_2005 = 409,
    /// <summary>
    /// 过程温度指示
    /// </summary>
    ProcessTemperatureIndicators = 410,
    /// <summary>
    /// 指示调节表
    /// </summary>
    ProcessTemperatureIndicators_JJF1664_2017 = 411,
    /// <summary>
    /// 动圈指示调节仪
    /// </summary>
    MovingCoilIndicationController = 412,
    /// <summary>
    /// 动圈指示调节仪
    /// </summary>
    MovingCoilIndicationController_JJG186_1997 = 413,
    /// <summary>
    /// 温度指示调节仪校准规范
    /// </summary>
    AnalogueTempIndicationController = 414,
    /// <summary>
    /// 温度指示调节仪校准规范
    /// </summary>
    AnalogueTempIndicationController_JJG851_2000 = 415,
    #endregion
    #region 工业流量
    /// <summary>
    /// 差压式气体流量计
    /// </summary>
    DeltaPressureFlowmeter = 421,
    /// <summary>
    /// 瞬时值流量计
    /// </summary>
    InstantaneousFlowmeter = 422,
    /// <summary>
    /// 累积值流量计
    /// </summary>
    FlowVolumeTotalizer = 423,

    /// <summary>
    /// 转速表/涡街流量计
    /// </summary>
    TachometersVortexMeter = 424,
    #endregion
    #endregion

    #region 4xx 过程信号类
    /// <summary>
    /// 循环自检表
    /// </summary>
    LoopIndicator = 431,
    /// <summary>
    /// 信号隔离转换器
    /// </summary>
    SignalIsolatorConverter = 432,
    /// <summary>
    /// 非温压传感器与变送器
    /// </summary>
    SensorsTransmitter = 433,
    /// <summary>
    /// 限位开关与报警器
    /// </summary>
    LimitSwitchesAlarm = 434,
    #endregion
  }
}
