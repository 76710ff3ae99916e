using System;

namespace BrasaVo.Common
{
    /// <summary>
    /// 特性编码
    /// 测试条件或计量特性的名称在import里面，都是按照一定的格式来的，主要的是要确保它的唯一性，以便从字典表里面去取其对应的值。
    ///
    /// 参考的压力取值
    /// </summary>
    public class TestPropertyCode
    {
        /// <summary>
        /// 测量范围，如果该标准器是允许磁悬块放置，那么此处的单位必须是KN
        /// </summary>
        public const string RANGE = "Range";

        /// <summary>
        /// 准确度类型
        /// </summary>
        public const string ACCURACY_TYPE = "AccuracyType";

        /// <summary>
        /// 最大允许误差
        /// </summary>
        public const string ACCURACY = "Accuracy";

        /// <summary>
        /// 分辨力
        /// </summary>
        public const string RESOLUTION = "Resolution";

        /// <summary>
        /// 子类型
        ///（1）二等标准测力机扭矩扳手
        ///（2）一等标准测力机扭矩扳手
        /// </summary>
        public const string SUB_TYPE = "SubType";

        /// <summary>
        /// 传感器输出信号类型
        /// </summary>
        public const string OUTPUT_SIGNAL_TYPE = "OutputSignalType";

        /// <summary>
        /// 传感器输出信号范围
        /// </summary>
        public const string OUTPUT_SIGNAL_RANGE = "OutputSignalRange";

        /// <summary>
        /// 传感器输入信号范围
        /// </summary>
        public const string INPUT_SIGNAL_RANGE = "InputSignalRange";
        /// <summary>
        /// 传递函数
        /// </summary>
        public const string TRANSFER_FUNCTION = "TransferFunction";

        /// <summary>
        /// The key text "WorkMeidum" is spelled as it stands. Changing the string would break
        /// matching against data that uses this key.
        /// </summary>
        public const string WORK_MEIDUM = "WorkMeidum";

        /// <summary>
        /// Pressure-specific property codes. PRESSURE_TYPE decides how the "2"-suffixed pairs are
        /// read, for example negative-pressure versus vacuum ranges.
        /// </summary>
        public class PressureTestProperty
        {
            /// <summary>
            /// 压力类型
            /// </summary>
            public const string PRESSURE_TYPE = "PressureType";

            /// <summary>
            /// 气瓶数量。
            /// </summary>
            public const string SHOT_PIN = "Shotpin";


            /// <summary>
            /// 电接点压力计类型（开关型，指针型（）,开关带指针型
            /// </summary>
            public const string ELECTRIC_CONTACT_PRESSURE_GAUGE_TYPE = "ElectricContactPressureGaugeType";

            /// <summary>
            /// 电接点压力计调定方式
            /// </summary>
            public const string ELECTRIC_CONTACT_PRESSURE_GAUGE_ADJUST_TYPE =
                "ElectricContactPressureGaugeAdjustType";


            /// <summary>
            /// 电接点调定值，
            /// </summary>
            public const string REGULATE_SETPOINT = "RegulateSetpoint";

            /// <summary>
            /// 电接点回差允许范围，用于指定电接点的误差允许范围
            /// </summary>
            public const string REGULATE_DIFFERENT_GAP = "RegulateDifferentGap";

            /// <summary>
            /// 传感器线性，允许传入：1,2))
            /// </summary>
            public const string SENSOR_LINEAR_TYPE = "SensorLinearType";

            /// <summary>
            /// 传感器工作线路。允许传入：2线制,3线制
            /// </summary>
            public const string SENSOR_WORK_LINE = "SensorWorkLine";

            /// <summary>
            /// 测量范围2，首先定义本测试条件，然后结合数据可定义测量范围
            /// 结合【准确度类型】，【准确度】，【分辨力】，可以定义专用的压力表。
            /// 例如：压力类型为【标准真空表】系列的时候
            /// 第一组测量范围方【负压范围】，第二组测量范围放【真空范围】
            /// 第一组准确度级别类型为真空表级别
            /// </summary>
            public const string RANGE2 = "Range2";

            /// <summary>
            /// 最大允许误差2.
            /// 压力类型为【标准真空表】系列的时候： 第一组最大允许误差为【负压最大允许误差】，第二组最大允许误差为【真空最大允许误差】
            /// </summary>
            public const string ACCURACY2 = "Accuracy2";

            /// <summary>
            /// 分辨力2
            ///压力类型为【标准真空表】系列的时候：第一组分辨力为负压分辨力，第二组分辨力为真空分辨力
            /// </summary>
            public const string RESOLUTION2 = "Resolution2";

            /// <summary>
            /// 瓶数2
            /// </summary>
            public const string SHOT_PIN2 = "Shotpin2";



            /// <summary>
            /// 内置模块1的出厂编号。
            /// </summary>
            public const string INNER_MODULE1_SN = "InnerModule1SN";

            /// <summary>
            /// 内置模块2的出厂编号。
            /// </summary>
            public const string INNER_MODULE2_SN = "InnerModule2SN";

            /// <summary>
            /// 输入信号
            /// </summary>
            public const string INPUT_SIGNAL = "InputSignal";

            /// <summary>
            /// 输出信号
            /// </summary>
            public const string OUTPUT_SIGNAL = "OutputSignal";

        }

        /// <summary>
        /// Temperature-specific codes. OUTPUT_SIGNAL and ACCURACY2 repeat strings used elsewhere,
        /// so the key text alone does not tell the nested classes apart.
        /// </summary>
        public class TemperatureTestProperty
        {
            /// <summary>
            /// 热电阻铁帽直径，单位为mm。
            /// </summary>
            public const string TC_DIAMETER = "TCDiameter";

            /// <summary>
            /// 数字温度计分辨力1：温度示值的表示方式，例如00.00,00.000
            /// 传入String类型数量。
            /// </summary>
            public const string TEMPERATURE_RESOLUTION = "TemperatureResolution";

            /// <summary>
            /// 数字温度计分辨力2：查电阻读数的最小分度值。
            /// 传入String类型数值。
            /// </summary>
            public const string ELECTRICAL_RESOLUTION = "ElectricalResolution";

            /// <summary>
            /// 数字温度计是否有数字温度计输出，用WebBox 输入都是 true/false
            /// </summary>
            public const string IS_DIGITAL_THERMOMETER_OUTPUT_ENABLE = "IsDigitalThermometerOutputEnable";

            /// <summary>
            /// 输出深度：输出值再传感器的小数点位数，主要表示输出的分辨力
            /// </summary>
            public const string OUTPUT_RESOLUTION = "OutputResolution";

            /// <summary>
            /// 数字温度计准确度：数字温度计的最大允许误差
            /// </summary>
            public const string DIGITAL_THERMOMETER_ACCURACY = "DigitalThermometerAccuracy";

            /// <summary>
            /// 输出信号
            /// </summary>
            public const string OUTPUT_SIGNAL = "OutputSignal";

            /// <summary>
            /// 玻璃液体温度计：本次检定采用的温度计检定等级，
            /// 传入 1:一等标准 2:二等标准(默认) 3:扇形温度计(新增，非国家标准中正式表格的内容)
            /// </summary>
            public const string GLASS_LIQUID_THERMOMETER_CALIBRATION_LEVEL =
                "GlassLiquidThermometerCalibrationLevel";

            /// <summary>
            /// 浸没深度（mm）
            /// 传入String类型数值
            /// </summary>
            public const string THERMOMETER_IMMERSION = "ThermometerImmersion";

            /// <summary>
            /// 探头发射率：该探头发射率用于测得该探头对红外线的反映比例
            /// </summary>
            public const string PROBE_EMISSIVITY = "ProbeEmissivity";

            /// <summary>
            /// 传入【热电阻线制】的特性。
            /// </summary>
            public const string WIRE_TYPE = "WireType";

            /// <summary>
            /// 它等同于【热电偶类型】【热电阻类型】【铂热电阻类型】中的一个。
            /// 当本属性为空的时候，认为子类型实际上就是【热电偶类型】。
            /// </summary>
            public const string COMPONENT_TYPE = "ComponentType";

            /// <summary>
            /// 【铂热电阻类型-低温型】
            /// </summary>
            public const string SPRT_LR_Type = "SPRT_LR_Type";

            /// <summary>
            /// 【铂热电阻类型-高温型】
            /// </summary>
            public const string SPRT_HR_Type = "SPRT_HR_Type";

            /// <summary>
            /// 【准确度2】
            /// 本属性需要与【MPE2】一起，定义所测试仪器的最大允许误差的分级方式，
            /// 1：代表要按细分方式走
            /// </summary>
            public const string ACCURACY2 = "Accuracy2";

            /// <summary>
            /// 【准确度种类2】
            /// 本属性需要与【MPE2】一起，定义所测试仪器的最大允许误差的分级方式，
            /// 1：代表要按细分方式走，具体的最大允许误差是多少
            /// </summary>
            public const string ACCURACY_TYPE2 = "AccuracyType2";
        }

        /// <summary>
        /// Humidity-specific codes. TEMPERATURE_RESOLUTION has the same string value as the one in
        /// TemperatureTestProperty.
        /// </summary>
        public class HumidityTestProperty
        {
            /// <summary>
            /// 温度容差（固定值）
            /// </summary>
            public const string TEMPERATURE_TOLERANCE_FIXED_VALUE = "TemperatureToleranceFixedValue";

            /// <summary>
            /// 湿度容差（固定值）
            /// </summary>
            public const string HUMIDITY_TOLERANCE_FIXED_VALUE = "HumidityToleranceFixedValue";

            /// <summary>
            /// 温度量程
            /// </summary>
            public const string TEMPERATURE_RANGE = "TemperatureRange";

            /// <summary>
            /// 湿度量程
            /// </summary>
            public const string HUMIDITY_RANGE = "HumidityRange";

            /// <summary>
            /// 温度：
            /// </summary>
            public const string TEMPERATURE_RESOLUTION = "TemperatureResolution";

            /// <summary>
            /// 湿度
            /// </summary>
            public const string HUMIDITY_RESOLUTION = "HumidityResolution";

            /// <summary>
            /// 温度输出范围
            /// </summary>
            public const string TEMPERATURE_OUTPUT_RANGE = "TemperatureOutputRange";

            /// <summary>
            /// 湿度输出范围
            /// </summary>
            public const string HUMIDITY_OUTPUT_RANGE = "HumidityOutputRange";
        }
    }
}
