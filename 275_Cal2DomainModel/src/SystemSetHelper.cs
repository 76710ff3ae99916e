/*
 * Holds static lists of accuracy-class values, grouped by instrument type. The groups cover dial,
 * precise, digital and locomotive pressure gauges, pressure transmitters, switches, sensors and
 * controllers, sphygmomanometers, regulators and flowmeters, I/P converters, barometers,
 * atmospheric pressure sensors, pressure scanners and process indicators. Each list is a public
 * static mutable field built once at type initialization. Every reader shares the same list
 * objects, so a change made through one reference is seen everywhere. The class contains no
 * methods; it only provides these value sets.
 */
using System.Collections.Generic;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The order within each list is exactly as written and is not uniform. EstimatedAccuracyList
    /// runs from 1 down to 0.01, AneroidBarometerSystemAccuracyList is unsorted, and most other
    /// lists ascend. Related lists share a length: the three transmitter lists have ten entries
    /// each, the Grid_300 lists three, the two I/P converter lists nine, and the dial and
    /// locomotive lists five. For example, index 2 gives 0.1 in
    /// PressureTransmitterSystemAccuracyList and 0.08 in its hysteresis lists.
    /// </summary>
    public class SystemSetHelper
    {
        /// <summary>
        /// 估算的准确度
        /// </summary>
        public static List<double> EstimatedAccuracyList
            = new List<double> { 1, 0.5, 0.2, 0.1, 0.05, 0.02, 0.01 };

        #region pressuregauge dial

        /// <summary>
        /// 允差: 0(含)~90％ , 校准准确度等级
        /// </summary>
        public static List<double> DialPressureGaugeSystemAccuracyList
            = new List<double> { 1, 1.5, 1.6, 2.5, 4.0 };
        /// <summary>
        /// 允差：90(不含)~100(含)% , 校准准确度等级
        /// </summary>
        public static List<double> DialPressureGaugeSystemAccuracyListTolerance0_90
            = new List<double> { 1, 1.5, 1.6, 2.5, 4.0 };
        /// <summary>
        /// 允差：0(含)~90(含)%, 校准准确度等级
        /// </summary>
        public static List<double> DialPressureGaugeSystemAccuracyListTolerance90_100
            = new List<double> { 1.6, 2.5, 2.5, 4.0, 4.0 };

        #endregion

        #region pressuregauges precise

        /// <summary>
        /// 校准标准器: 所有, 校准准确度等级
        /// </summary>
        public static List<double> PrecisePressureGaugeSystemAccuracyList
            = new List<double> { 0.1, 0.16, 0.25, 0.4, 0.6 };

        /// <summary>
        /// 校准的壳径: >= 300, 校准准确度等级
        /// </summary>
        public static List<double> PrecisePressureGaugeSystemAccuracyListGrid_300
            = new List<double> { 0.25, 0.4, 0.6 };

        #region check point of first round     
        /// <summary>
        /// 检定点允差为0, 校准壳径>=300, 校准准确度(1)
        /// </summary>
        public static List<double> PrecisePressureGaugeSystemAccuracyListGrid_300_Tolerance0
            = new List<double> { 0.7, 1.2, 1.6 };
        /// <summary>
        /// 检定点允差0.5%级以上, 校准壳径>=300, 校准准确度
        /// </summary>
        public static List<double> PrecisePressureGaugeSystemAccuracyListGrid_300_Tolerance
            = new List<double> { 1, 1.5, 2.0 };
        #endregion

        #region check point of second round     
        /// <summary>
        /// 检定点允差为0, 校准壳径>=300, 校准准确度(2)
        /// </summary>
        public static List<double> PrecisePressureGaugeSystemAccuracyListGrid_300_ToleranceofTapping
            = new List<double> { 0.4, 0.6, 0.8 };

        #endregion
        #endregion

        #region pressure transmitter

        /// <summary>
        /// 校准创置装置不确定度, 校准准确度等级
        /// </summary>
        public static List<double> PressureTransmitterSystemAccuracyList
            = new List<double> { 0.05, 0.075, 0.1, 0.2, 0.25, 0.5, 1, 1.5, 2, 2.5 };
        /// <summary>
        /// 滞后进正反行程输出允差, 校准准确度等级
        /// 2018年5月前的标准
        /// </summary>
        public static List<double> PressureTransmitterSystemAccuracyList_ToleranceOfHysteresis
            = new List<double> { 0.05, 0.06, 0.08, 0.16, 0.2, 0.4, 0.8, 1.2, 1.6, 2.5 };
        /// <summary>
        /// 滞后进正反行程输出允差, 校准准确度等级
        /// 2018年5月后, 2019年4月前的标准
        /// </summary>
        public static List<double> PressureTransmitterSystemAccuracyList_ToleranceOfHysteresis2019
            = new List<double> { 0.04, 0.06, 0.08, 0.16, 0.2, 0.4, 0.8, 1.2, 1.6, 2.5 };
        #endregion

        #region digital pressuregauge

        /// <summary>
        /// 校准创置装置不确定度, 校准准确度等级
        /// </summary>
        public static List<double> DigitalPressureGaugeSystemAccuracyList
            = new List<double> { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1d, 1.6, 2.5, 4.0 };

        #endregion

        #region pressure switch

        /// <summary>
        /// 压力开关校准器允差, 校准准确度等级
        /// </summary>
        public static List<double> PressureSwitchSystemAccuracyList
            = new List<double> { 0.5, 1, 1.5, 2, 2.5, 4 };

        #endregion

        #region pressure sensor

        /// <summary>
        /// 压力传感器校准器允差，校准准确度等级
        /// </summary>
        public static List<double> PressureSensorSystemAccuracyList
            = new List<double> { 0.01, 0.02, 0.05, 0.1, 0.2, 0.25, 0.5, 1, 1.5, 2, 2.5, 4 };

        #endregion///

        #region  pressure conroller

        /// <summary>
        /// 压力控制器校准器允差，校准准确度等级
        /// </summary>
        public static List<double> PressureConrollerSystemAccuracyList
            = new List<double> { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5 };

        #endregion

        #region  Sphygmomanometer

        /// <summary>
        /// 校准器基本允差 ,校准准确度等级 
        /// </summary>
        public static List<double> SphygmomanometerSystemAccuracyList
            = new List<double> { 1.25 };
        #endregion

        #region Pressure Regulator 

        /// <summary>
        /// 标准器不含流量计允差, 校准准确度等级
        /// </summary>
        public static List<double> PressureRegulatorSystemAccuracyList
            = new List<double> { 1, 1.5, 1.6, 2.5, 4 };
        /// <summary>
        /// 标准器含流量计允差, 校准准确度等级
        /// </summary>
        public static List<double> PressureRegulatorWithFlowmeterSystemAccuracyList
           = new List<double> { 1, 1.5, 1.6, 2.5, 4 };
        /// <summary>
        /// 流量计允差, 校准准确度等级 
        /// </summary>
        public static List<double> FlowmeterSystemAccuracyList
            = new List<double> { 4, 5 };
        #endregion

        #region Locomotive

        /// <summary>
        /// 初次检定0(含)-90(含)%允差, 校准准确度等级 
        /// </summary>
        public static List<double> LocomotivePressureGaugeSystemAccuracyList
            = new List<double> { 1, 1.5, 1.6, 2.5, 4 };
        /// <summary>
        /// 初次检定90(不含)-100(含)%允差, 校准准确度等级 
        /// </summary>
        public static List<double> LocomotivePressureGaugeSystemAccuracyListTolerance0_90
            = new List<double> { 1, 1.5, 1.6, 2.5, 4 };
        /// <summary>
        /// 后续检定0(含)-90(含)%允差, 校准准确度等级 
        /// </summary>
        public static List<double> LocomotivePressureGaugeSystemAccuracyListTolerance90_100
            = new List<double> { 1.6, 2.5, 2.5, 4, 4 };
        #endregion

        #region I/P Converters

        /// <summary>
        /// 校准器允差, 校准准确度等级 
        /// </summary>
        public static List<double> IPConvertersSystemAccuracyList
           = new List<double> { 0.05, 0.1, 0.2, 0.25, 0.5, 1, 1.5, 2, 2.5 };

        /// <summary>
        /// 校准器滞后允许误差, 校准准确度等级 
        /// </summary>
        public static List<double> IPConvertersSystemAccuracyList_ToleranceOfHysteresis
            = new List<double> { 0.05, 0.08, 0.16, 0.2, 0.4, 0.8, 1.2, 1.6, 2.5 };
        #endregion

        #region Barometer

        /// <summary>
        /// 基浓数显气压表允差, 校准准确度等级 
        /// </summary>
        public static List<double> DigitalBarometerSystemAccuracyList
            = new List<double> { 0.01, 0.02, 0.03, 0.04, 0.05, 0.1, 0.2, 0.5 };

        /// <summary>
        /// 指针气压表允差, 校准准确度等级 
        /// </summary>
        public static List<double> AneroidBarometerSystemAccuracyList
            = new List<double> { 1.0, 0.5, 0.75, 1.6 };

        #endregion

        #region  Atmospheric Pressure Sensor

        /// <summary>
        /// 大气压力传感器允差, 校准准确度等级 
        /// </summary>
        public static List<double> AtmosphericPressureSensorSystemAccuracyList
           = new List<double> { 0.01, 0.02, 0.03, 0.04, 0.05, 0.1, 0.2, 0.5 };
        #endregion


        #region Pressure Scanner

        /// <summary>
        /// 压力扫描阀允差, 校准准确度等级 
        /// </summary>
        public static List<double> PressureScannerSystemAccuracyList
            = new List<double> { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 1.6, 2.5, 4 };

        #endregion



        #region Pro_Indicator

        /// <summary>
        /// 过程指示器允差,校准准确度等级 
        /// </summary>
        public static List<double> Pro_IndicatorAccuracyLis
            = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };

        #endregion





    }
}
