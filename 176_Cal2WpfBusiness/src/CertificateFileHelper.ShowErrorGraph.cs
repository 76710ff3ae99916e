/*
 * Renders the trend chart of measurement errors for one certificate's as-found or as-left test
 * data, returned as a Bitmap for the data view. The data set is chosen by a key string, and the
 * key is then replaced by a localized label that is handed to the chart helpers. Dispatch uses the
 * UUT type ID read from the certificate's CalRecord.UUTInfo, plus, for every branch except the
 * temperature one, a check that the standard type is ISO17025. Each branch casts the test data to
 * its type-specific class, turns that into a list of ChartPoint and passes it to a GetChartStream
 * overload or to GetTemperatureChartStream. When no branch returns, the result is null.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2Chart.Helper;
using Selbera.Domain;

namespace Cal2.Wpf.Business
{
    /// <summary>
    /// 证书文件处理
    /// </summary>
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// Branches run in source order and each returns on its first match, so the order decides
        /// which branch handles a record that passes more than one test. Range, accuracy and unit
        /// are read from testData.UUTInfo, while the type ID comes from cert.CalRecord.UUTInfo, so
        /// the two are expected to describe the same instrument.
        /// </summary>
        public Bitmap ShowErrorGraph(Certificate cert, string dataType)//数据视图里趋势图的显示
        {
            TestDataBase testData = null;
            // The key is compared exactly and case-sensitively, so callers must pass "AsFoundData"
            // or "AsLeftData". The lines below dereference testData with no null check.
            if (dataType == "AsFoundData")
            {
                // From here on, dataType holds the localized label rather than the key, so later
                // code can no longer test it against "AsFoundData".
                dataType = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA");
                testData = cert.CalRecord.AsFoundData;
            }
            else if (dataType == "AsLeftData")
            {
                dataType = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA");
                testData = cert.CalRecord.AsLeftData;
            }
            // Taken once, before dispatch, and used only by the pressure branches. The as-cast
            // yields null when the info is not a PressureGaugeInfo, and that null is passed to
            // GetChartStream unchanged.
            var pressureInfo = testData.UUTInfo as PressureGaugeInfo;
            // Dial gauges and electric-contact dial gauges share one branch and one test data
            // class. If the standard is not ISO17025, control falls through to the later tests
            // rather than returning.
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)  //指示型压力表
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as ISO17025_DialPressureGauge_TestData;
                    // GetChartPointList is a static method on the test data class and takes the
                    // cast instance. ToList materializes the points before they are handed on, so
                    // the chart helper receives a List<ChartPoint>.
                    List<ChartPoint> errorData = ISO17025_DialPressureGauge_TestData.GetChartPointList(data).ToList();
                    // This overload takes the whole PressureGaugeInfo. The process branches
                    // further down use a different overload that takes the range and unit as
                    // separate values.
                    return GetChartStream(dataType, errorData, pressureInfo);
                }
            }
            // Uses the same pattern as the dial gauge branch, with the digital pressure gauge test
            // data class and the same shared pressureInfo.
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE)  //数字压力表
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as ISO17025_DigitalPressureGauge_TestData;
                    List<ChartPoint> errorData = ISO17025_DigitalPressureGauge_TestData.GetChartPointList(data).ToList();
                    return GetChartStream(dataType, errorData, pressureInfo);
                }
            }
            // The pressure transmitter, I/P converter and pressure sensor branches below all
            // follow the same cast, point list and GetChartStream sequence, each with its own test
            // data class.
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)  //压力变送器
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    var data = testData as ISO17025_PressureTransmitter_TestData;
                    List<ChartPoint> errorData = ISO17025_PressureTransmitter_TestData.GetChartPointList(data).ToList(); ;
                    return GetChartStream(dataType, errorData, pressureInfo);
                }
            }
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)  //I/P转换器
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as ISO17025_IPConverter_TestData;
                    List<ChartPoint> errorData = ISO17025_IPConverter_TestData.GetChartPointList(data).ToList();
                    return GetChartStream(dataType, errorData, pressureInfo);
                }
            }
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)  //压力传感器
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    var data = testData as ISO17025_PressureSensor_TestData;
                    List<ChartPoint> errorData = ISO17025_PressureSensor_TestData.GetChartPointList(data).ToList(); ;
                    return GetChartStream(dataType, errorData, pressureInfo);
                }
            }
            // This branch reads its points from the JJG1084_2013_TestData class but still requires
            // the ISO17025 standard type, like the others.
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER)  //差压变送器
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    var data = testData as JJG1084_2013_TestData;
                    List<ChartPoint> errorData = JJG1084_2013_TestData.GetChartPointList(data).ToList(); ;
                    return GetChartStream(dataType, errorData, pressureInfo);
                }
            }
            // Unlike the other branches, this test reads the class ID from testData.UUTInfo
            // instead of the certificate and does not check the standard type. Any UUT in class
            // 200 except T_NOBLE_METAL_STDS enters here.
            if (testData.UUTInfo.UUTType.ClassID == 200 && testData.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.T_NOBLE_METAL_STDS)
            {
                var data = testData as TemperatureTestData;
                var TempInfo = testData.UUTInfo as TemperatureUUTInfo;
                // If either cast fails, control leaves this block without returning and continues
                // to the process-instrument checks below.
                if (data != null && TempInfo != null)
                {
                    // Here GetChartPointList is an instance method on the temperature data,
                    // whereas the other branches call a static method with the data as its
                    // argument.
                    List<ChartPoint> errorData = data.GetChartPointList().ToList();
                    // This is the only helper that also receives the raw testData, in addition to
                    // the point list and the cast TemperatureUUTInfo.
                    return GetTemperatureChartStream(dataType, errorData, TempInfo, testData);
                }
            }
            // TemInfo is declared as ProcessGaugeInfo and reassigned before each process branch.
            // That compiles only because every info type assigned to it converts implicitly to
            // ProcessGaugeInfo. Each branch casts it back to its concrete type to read range
            // fields.
            ProcessGaugeInfo TemInfo = testData.UUTInfo as RTDIndicatorGaugeInfo;
            // From here on, each process branch passes upper bound, lower bound, full-scale
            // accuracy, the UUT type's ResxName and a unit string, always in that order.
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_INDICATOR)  //温度指示-电阻
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_RTD_Indicator_TestData;
                    List<ChartPoint> errorData = Process_RTD_Indicator_TestData.GetChartPointList(data).ToList();
                    // For the RTD indicator, the range is OutputRangeUp and OutputRangeDown, and
                    // the unit text is UnitSelected.Display.
                    return GetChartStream(dataType, errorData, (TemInfo as RTDIndicatorGaugeInfo).OutputRangeUp, (TemInfo as RTDIndicatorGaugeInfo).OutputRangeDown, (TemInfo as RTDIndicatorGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as RTDIndicatorGaugeInfo).UnitSelected.Display);
                }
            }
            // TemInfo is overwritten with the as-cast result for the next type. When the info is
            // of another type, it becomes null until the next reassignment.
            TemInfo = testData.UUTInfo as TCIndicatorGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_TC_INDICATOR)  //温度指示-热电偶
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_TC_Indicator_TestData;
                    List<ChartPoint> errorData = Process_TC_Indicator_TestData.GetChartPointList(data).ToList();
                    return GetChartStream(dataType, errorData, (TemInfo as TCIndicatorGaugeInfo).OutputRangeUp, (TemInfo as TCIndicatorGaugeInfo).OutputRangeDown, (TemInfo as TCIndicatorGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as TCIndicatorGaugeInfo).UnitSelected.Display);
                }
            }
            TemInfo = testData.UUTInfo as LOOPIndicatorsGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_INDICATOR)  //环路供电-指示器一体
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_LOOP_Indicators_TestData;
                    List<ChartPoint> errorData = Process_LOOP_Indicators_TestData.GetChartPointList(data).ToList();
                    // For the loop indicator, the range comes from OutputUpValue and
                    // OutputDownValue, and the unit is the plain OutputUnitStr rather than a
                    // selected item's Display.
                    return GetChartStream(dataType, errorData, (TemInfo as LOOPIndicatorsGaugeInfo).OutputUpValue, (TemInfo as LOOPIndicatorsGaugeInfo).OutputDownValue, (TemInfo as LOOPIndicatorsGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as LOOPIndicatorsGaugeInfo).OutputUnitStr);
                }
            }
            TemInfo = testData.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR)  //环路供电-信号隔离器
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_LOOP_SignalIsolatorConverters_TestData;
                    List<ChartPoint> errorData = Process_LOOP_SignalIsolatorConverters_TestData.GetChartPointList(data).ToList();
                    // For the signal isolator, the unit text is the Name of OutputSeletedItem, not
                    // a Display property.
                    return GetChartStream(dataType, errorData, (TemInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputRangeUp, (TemInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputRangeDown, (TemInfo as LOOPSignalIsolatorConvertersGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputSeletedItem.Name);
                }
            }
            TemInfo = testData.UUTInfo as RTDTransmittersGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_TRANSMITTER)  //温度变送器-电阻
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_RTD_Transmitters_TestData;
                    List<ChartPoint> errorData = Process_RTD_Transmitters_TestData.GetChartPointList(data).ToList();
                    return GetChartStream(dataType, errorData, (TemInfo as RTDTransmittersGaugeInfo).OutputRangeUp, (TemInfo as RTDTransmittersGaugeInfo).OutputRangeDown, (TemInfo as RTDTransmittersGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as RTDTransmittersGaugeInfo).UnitSelected.Display);
                }
            }
            TemInfo = testData.UUTInfo as TCTransmittersGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_TC_TRANSMITTER)  //温度变送器-热电偶
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_TC_Transmitters_TestData;
                    List<ChartPoint> errorData = Process_TC_Transmitters_TestData.GetChartPointList(data).ToList();
                    // For the TC transmitter, the range fields are named UpValue and DownValue.
                    // The argument order is still upper bound first, then lower bound.
                    return GetChartStream(dataType, errorData, (TemInfo as TCTransmittersGaugeInfo).UpValue, (TemInfo as TCTransmittersGaugeInfo).DownValue, (TemInfo as TCTransmittersGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as TCTransmittersGaugeInfo).UnitSelected.Display);
                }
            }
            TemInfo = testData.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_TRANSMITTER)  //环路供电-传感器
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_LOOP_SensorsTransmitters_TestData;
                    List<ChartPoint> errorData = Process_LOOP_SensorsTransmitters_TestData.GetChartPointList(data).ToList();
                    // For the loop sensor transmitter, the range is taken from the input side,
                    // InputUpValue and InputDownValue, and the unit is TransMitterUnit.Name.
                    return GetChartStream(dataType, errorData, (TemInfo as LOOPSensorsTransmittersGaugeInfo).InputUpValue, (TemInfo as LOOPSensorsTransmittersGaugeInfo).InputDownValue, (TemInfo as LOOPSensorsTransmittersGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as LOOPSensorsTransmittersGaugeInfo).TransMitterUnit.Name);
                }
            }
            TemInfo = testData.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_DELTAPRESS)  //流量-差压
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_FLOW_DeltaPressureFlowmeters_TestData;
                    List<ChartPoint> errorData = Process_FLOW_DeltaPressureFlowmeters_TestData.GetChartPointList(data).ToList();
                    // For the differential pressure flowmeter, the input range and
                    // InputSeletedItem.Name are used. The instantaneous flowmeter branch below
                    // reads the same fields from its own info type.
                    return GetChartStream(dataType, errorData, (TemInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputUpValue, (TemInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputDownValue, (TemInfo as FLOWDeltaPressureFlowmetersGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputSeletedItem.Name);
                }
            }
            TemInfo = testData.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_INSTANTANEOUS)  //流量-瞬时流量
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_FLOW_InstantaneousFlowmeters_TestData;
                    List<ChartPoint> errorData = Process_FLOW_InstantaneousFlowmeters_TestData.GetChartPointList(data).ToList();
                    return GetChartStream(dataType, errorData, (TemInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputUpValue, (TemInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputDownValue, (TemInfo as FLOWInstantaneousFlowmetersGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputSeletedItem.Name);
                }
            }
            TemInfo = testData.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_TACHO)  //流量-转速式
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Process_FLOW_TachometersVortexMeters_TestData;
                    List<ChartPoint> errorData = Process_FLOW_TachometersVortexMeters_TestData.GetChartPointList(data).ToList();
                    // For the tachometer and vortex meter, the range is OutputUpValue and
                    // OutputDownValue, while the unit text is InputSeletedItem.Display.
                    return GetChartStream(dataType, errorData, (TemInfo as FLOWTachometersVortexMetersGaugeInfo).OutputUpValue, (TemInfo as FLOWTachometersVortexMetersGaugeInfo).OutputDownValue, (TemInfo as FLOWTachometersVortexMetersGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).InputSeletedItem.Display);
                }
            }
            // The last three branches do not use TemInfo. They cast testData.UUTInfo inline to
            // their Pro_ info types for every argument.
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_DIGITAL_INDICATOR)  //数显-温度指示-热电偶
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Pro_DigitalIndicator_TestData;
                    List<ChartPoint> errorData = Pro_DigitalIndicator_TestData.GetChartPointList(data).ToList();
                    // For the digital indicator, the range uses the input signal bounds:
                    // InputSignalURV as the upper bound and InputSignalLRV as the lower.
                    return GetChartStream(dataType, errorData, (testData.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).InputSignalURV, (testData.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).InputSignalLRV, (testData.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).InputSignalUnit.Display);
                }
            }
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_TRANSMITTER)  //温度变送器-热电偶
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Pro_Transmitter_TestData;
                    List<ChartPoint> errorData = Pro_Transmitter_TestData.GetChartPointList(data).ToList();
                    // For the Pro_ transmitter, the range bounds are the output signal URV and
                    // LRV, and the unit text is InputSignalUnit.Display.
                    return GetChartStream(dataType, errorData, (testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).OutputSignalURV, (testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).OutputSignalLRV, (testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).InputSignalUnit.Display);
                }
            }
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.PRO_TEMPERATURE_DISPLAY)  //温度巡检仪-热电阻
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    string unit = "";
                    var data = testData as Pro_JJF1664_2017_TestData;
                    List<ChartPoint> errorData = Pro_JJF1664_2017_TestData.GetChartPointList(data).ToList();
                    // For the temperature display, points come from Pro_JJF1664_2017_TestData, and
                    // the range and unit come from the input signal fields of
                    // Pro_TemperatureDisplayGaugeInfo.
                    return GetChartStream(dataType, errorData, (testData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).InputSignalURV, (testData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).InputSignalLRV, (testData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).FullScaleAccuracy, testData.UUTInfo.UUTType.ResxName, (testData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).InputSignalUnit.Display);
                }
            }
            // This is reached when no UUT type matched, when a matched type's standard was not
            // ISO17025, or when the temperature casts failed. Callers must handle a null Bitmap.
            return null;
        }
    }
}
