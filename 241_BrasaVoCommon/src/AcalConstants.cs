namespace BrasaVo.Common
{
    /// <summary>
    /// 任务类型
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Zero is the value an unset field deserializes to. Codes are six digits where the
        /// grouping allows, but some are seven digits, such as 1001000.
        /// </summary>
        Unknown = 0,

        #region 压力计
        /// <summary>
        /// 压力计-弹簧压力表
        /// </summary>
        Pressure_DialPressureGauge = 100100,
        /// <summary>
        /// 压力计-电接点压力表
        /// </summary>
        Pressure_ElectricContactDialPressureGauge = 100105,
        /// <summary>
        /// 压力计-精密级压力表
        /// </summary>
        Pressure_PreciseDialPressureGauge = 100110,
        /// <summary>
        /// 压力计-数字压力表
        /// </summary>
        Pressure_DigitalPressureGauge = 100200,
        /// <summary>
        /// 压力计-压力变送器
        /// </summary>
        Pressure_PressureTransmitter = 100300,
        /// <summary>
        /// 压力计-压力开关
        /// </summary>
        Pressure_PressureSwitch = 100400,
        /// <summary>
        /// 压力计-压力传感器
        /// </summary>
        Pressure_PressureSensor = 100600,
        /// <summary>
        /// 压力计-压力控制器
        /// </summary>
        Pressure_PressureController = 100700,
        /// <summary>
        /// 压力计-血压计
        /// </summary>
        Pressure_Sphygmomanometer = 100800,
        /// <summary>
        /// 压力计-机车压力表
        /// </summary>
        Pressure_LocomotiveDialPressureGauge = 1001000,
        /// <summary>
        /// 压力计-压力调节器
        /// </summary>
        Pressure_PressureRegulator = 100900,
        /// <summary>
        /// 压力计-气压表
        /// </summary>
        Pressure_AneroidBarometer = 1001200,
        /// <summary>
        /// 压力计-数字气压计
        /// </summary>
        Pressure_DigitalBarometer = 1001210,
        /// <summary>
        /// 压力计-气压变送器
        /// </summary>
        Pressure_IPConverter = 1001100,
        /// <summary>
        /// 压力计-大气压力传感器
        /// </summary>
        Pressure_AtmosphericPressureSensor = 1001400,
        #endregion

        #region 温度计
        #region 设备类型
        /// <summary>
        /// 温度计-热电偶（贵金属）
        /// </summary>
        Temperature_NobleMetalTC = 200000,
        /// <summary>
        /// 温度计-热电偶（廉价金属）
        /// </summary>
        Temperature_CheapMetalTC = 200100,
        /// <summary>
        /// 温度计-热电阻传感器
        /// </summary>
        Temperature_RTD = 200200,
        /// <summary>
        /// 温度计-贵金属热电偶温度标准器
        /// </summary>
        Temperature_NobleMetalSTDS = 200300,
        /// <summary>
        /// 温度计-热敏电阻温度计
        /// </summary>
        Temperarure_Thermistor = 200400,
        /// <summary>
        /// 温度计-标准铂电阻温度计
        /// </summary>
        Temperarure_SPRT = 200500,
        /// <summary>
        /// 温度计-玻璃液体温度计
        /// </summary>
        Temperarure_GlassLiquidThermometer = 210000,
        /// <summary>
        /// 温度计-压力式温度计
        /// </summary>
        Temperarure_PressureFilledThermometer = 210010,
        /// <summary>
        /// 温度计-双金属温度计
        /// </summary>
        Temperarure_BimetalThermometer = 210020,
        /// <summary>
        /// 温度计-数字温度计
        /// </summary>
        Temperarure_DigitalThermometer = 210040,
        /// <summary>
        /// 温度计-玻璃体温计
        /// </summary>
        Temperarure_GlassBodyThermometer = 210050,
        /// <summary>
        /// 温度计-变压器绕组温度计
        /// </summary>
        Temperarure_TransformerWindingThermometer = 210060,
        /// <summary>
        /// 温度计-红外测温仪
        /// </summary>
        Temperarure_InfraredThermometer = 210070,
        /// <summary>
        /// 温度计-医用电子体温计
        /// </summary>
        Temperarure_MedicalElectronicThermometer = 210080,
        /// <summary>
        /// 温度计-显示调节仪表
        /// </summary>
        Temperarure_Indicator = 220000,
        /// <summary>
        /// 温度计-温度变送器
        /// </summary>
        Temperarure_Transmitter = 220010,
        /// <summary>
        /// 温度计-温度开关
        /// </summary>
        Temperarure_Switches = 220020,
        /// <summary>
        /// 温度计-恒温槽
        /// </summary>
        Temperarure_ThermostaticBath = 290000,
        /// <summary>
        /// 温度计-校准炉
        /// </summary>
        Temperarure_CalibrationFurnace = 290010,
        /// <summary>
        /// 温度计-多路通道切换仪
        /// </summary>
        Temperarure_MultiplexChannelSwitch = 290020,
        #endregion
        #endregion

        #region 湿度计
        /// <summary>
        /// 湿度计-数字式湿度计
        /// </summary>
        Humidity_Digital = 600010,
        /// <summary>
        /// 湿度计-机械式湿度计
        /// </summary>
        Humidity_Mechanical = 600020,
        /// <summary>
        /// 湿度计-湿度变送器
        /// </summary>
        Humidity_Transmitter = 600030,
        /// <summary>
        /// 湿度计-湿度传感器
        /// </summary>
        Humidity_Sensor = 600040,
        /// <summary>
        /// 湿度计-露点温度计
        /// </summary>
        Humidity_DewPointmeter = 600100, 
        #endregion
    }

    /// <summary>
    /// 业务类型
    /// </summary>
    public enum BusinessType
    {
        /// <summary>
        /// 未知类别
        /// </summary>
        Unknow = 0,
        /// <summary>
        /// 检定
        /// </summary>
        Verification = 1,
        /// <summary>
        /// 校准
        /// </summary>
        Calibration = 2,
        /// <summary>
        /// 检测
        /// </summary>
        Test = 3,
		
    }

    /// <summary>
    /// 唯一编号类型
    /// </summary>
    public enum UniqueNumberType
    {
        /// <summary>
        /// 空
        /// </summary>
        Null = -1,
        /// <summary>
        /// 委托编号
        /// </summary>
        ConsignationNo = 0,
        /// <summary>
        /// 出厂编号
        /// </summary>
        FactoryNo = 1,
        /// <summary>
        /// 样品编号
        /// </summary>
        SampleNo = 2,
        /// <summary>
        /// 保留编号1
        /// </summary>
        ReserveNoOne = 3,
        /// <summary>
        /// 保留编号2
        /// </summary>
        ReserveNoTwo = 4,
        /// <summary>
        /// 任务ID
        /// </summary>
        UUTID = 5,
    }


    /// <summary>
    /// 实验室设备唯一编号类型
    /// </summary>
    public enum LabDeviceUniqueNumberType
    {
        /// <summary>
        /// 空
        /// </summary>
        Null = -1,
        /// <summary>
        /// 设备编号
        /// </summary>
        DeviceNo = 0,
        /// <summary>
        /// 实验室设备编号
        /// </summary>
        LabDeviceNo = 1,
    }

    /// <summary>
    /// 计量标准设备唯一编号类型
    /// </summary>
    public enum MeasurementStandardUniqueNumberType
    {
        /// <summary>
        /// 空
        /// </summary>
        Null = -1,
        /// <summary>
        /// 计量标准编号
        /// </summary>
        SN = 0,
    }

    /// <summary>
    /// 检定方式
    /// </summary>
    public enum ServiceCondition : byte
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 首次检定
        /// </summary>
        InitialVerfication = 1,
        /// <summary>
        /// 后续检定
        /// </summary>
        SubsequentVerfication = 2,
        /// <summary>
        /// 使用中检验
        /// </summary>
        InServiceTest = 3,
    }

    /// <summary>
    /// 信号类型
    /// </summary>
    public enum SignalType
    {
        /// <summary>
        /// Each enum keeps zero as None or Unknown where it can, so a default value reads as unset.
        /// </summary>
        None = 0,
        Pressure = 1,
        Temperature = 2,
        Electricity = 3,
        Flow = 4,
        TC = 5,
        RTD = 6,
    }

    /// <summary>
    /// Picks which side uploads the Excel file.
    /// </summary>
    public enum ExcelFileUploadMode
    {
        ACalServer = 0,
        UserPlugin = 1,
    }

    /// <summary>
    /// 被检设备查询字段类型
    /// </summary>
    public enum ACalUUTQueryFieldType
    {
        /// <summary>
        /// 出厂编号
        /// </summary>
        FactoryNo = 1,
    }
}
