/*
 * Builds the UUT info objects for three kinds of temperature instrument from a scanned import
 * task: a transmitter without sensor data, a transmitter with a sensor, and a temperature switch.
 * Each method first sets the UUT type and classification, then passes the object to
 * Initialize_UUTBaseInfo and stores the cast result back into the ref parameter, so the caller's
 * variable and the return value are the same instance. Each method then fills service condition,
 * ranges, units, accuracy and resolution from scanedTask.Instrument and scanedTask.TempInstrument.
 * When IsImportingDUT is set, the sensorless transmitter and switch paths also attach a DUT
 * calibration profile.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Temperatures;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 导入任务辅助类
    /// </summary>
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        #region 温度变送器的DUT导入逻辑

        /// <summary>
        /// 初始化温度变送器无传感器信息
        /// </summary>
        private Pro_TemperatureTransmitterGaugeInfo Initialize_TemperatureTransmitterUUT(ScanedTask scanedTask, ref Pro_TemperatureTransmitterGaugeInfo uutInfo, ref UUT tempUUT)
        {
            //先设置UUT类型 (操作后，setter会自动调用关联类型)----------------------------------------------
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(400020);

            //设置变送器的UUT类型
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);

            //基类初始化
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as Pro_TemperatureTransmitterGaugeInfo;

            //操作条件
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//默认操作条件
            //被校仪表扩展信息
            double fullAccuracy = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            // Only the first entry of Errors is read, so the list must hold at least one. The
            // tolerance is rounded to its own Decimals, for example Value 0.12345 with Decimals 2
            // gives 0.12.
            uutInfo.FullScaleAccuracy = fullAccuracy;
            // Turns the input decimal count into a step size: Decimals 2 gives 0.01 and Decimals 0
            // gives 1.
            uutInfo.Resolution = 1 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals);
            //温度量程
            uutInfo.InputSignalURV = scanedTask.Instrument.inputRange.uRV;
            uutInfo.InputSignalLRV = scanedTask.Instrument.inputRange.lRV;
            //温度单位
            string inTempUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            // The parsed unit symbol is looked up in each temperature entry's Names.
            // FirstOrDefault leaves InputSignalUnit null when no entry contains the symbol.
            uutInfo.InputSignalUnit = RTDSignalType.GetTemperatureList().FirstOrDefault(t => t.Names.Contains(inTempUnit));//温度单位
            //温度输入信号类型
            List<UUTType> temConbination = new List<UUTType>();
            // Pools the sub-types of three temperature UUT groups into one list so the sensor
            // string can be matched against all of them at once.
            temConbination.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            temConbination.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            temConbination.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
            // Matching needs an exact Name equal to the imported Sensor string. The first match
            // wins, and the result is null when nothing matches.
            uutInfo.InputSignalType = temConbination.FirstOrDefault(t => t.Name == scanedTask.TempInstrument.Sensor);

            #region 输出信号处理
            string tempOutUnit;
            tempOutUnit = Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
            uutInfo.OutputSignalURV = scanedTask.Instrument.outputRange.uRV;
            uutInfo.OutputSignalLRV = scanedTask.Instrument.outputRange.lRV;

            // The output unit matches on either Name or DisplayName. List.Find returns null when
            // no electric unit fits.
            uutInfo.OutputSignalUnit = ElectricSignalUnit.GetProUnits().Find(
                        t => t.Name == tempOutUnit ||
                            t.DisplayName == tempOutUnit);
            #endregion
            //温度UUT初始化
            //被校仪表类型
            uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40002010);
            // Replaces the selected sub-type's SubUUTTypeList with a new collection holding four
            // sub-types. The first of them uses the same code as the selection itself.
            uutInfo.SubUUTType.SubUUTTypeList = new System.Collections.ObjectModel.ObservableCollection<UUTType>();
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002010));//将几种情况都放上
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002040));
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002020));
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002030));
            //根据要导入的类型 匹配信号类型输出类型
            uutInfo.TransferFunction = ConvertTransferFunction(scanedTask.Instrument.Transformation);
            uutInfo.WireType = ConvertRTDWireType(scanedTask.TempInstrument.Wires);

            #region 实例化散装数据
            // A profile is built only while importing a DUT. Otherwise DUTProfile keeps whatever
            // the base initialization left.
            if (IsImportingDUT)
            {
                ProcessCalibrationProfile profile = new Pro_TransmittersCalibrationProfile();
                //解析DUT信息当中的量程

                profile.InputSignalURV = uutInfo.InputSignalURV;
                profile.InputSignalLRV = uutInfo.InputSignalLRV;
                profile.InputSignalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
                // coldCompensateType 0 selects inner cold-junction compensation, and every other
                // value selects a fixed value.
                profile.CJCModeSelected = scanedTask.TempInstrument.coldCompensateType == 0 ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed;
                // The cold-junction value is taken as Celsius and converted into the input range
                // unit. For example, 20 °C becomes 68 when that unit is °F.
                double v = UnitConverter.Transfer((double)scanedTask.TempInstrument.coldCompensateVal, Selbera.Domain.Thermology.TemperatureUnit.C, Unit.Parse(scanedTask.Instrument.inputRange.Unit));
                // A NaN conversion result falls back to 0 before it is narrowed to float.
                profile.CJCValue = double.IsNaN(v) ? 0 : (float)v;
                uutInfo.DUTProfile = profile;

            }
            #endregion

            // Returns the same object that was written back through the ref parameter.
            return uutInfo;
        }

        /// <summary>
        /// 初始化温度变送器有传感器的UUT信息
        /// </summary>
        private TemperatureTransmitterInfo Initialize_TemperatureTransmitterWithSensorUUT(ScanedTask scanedTask, ref TemperatureTransmitterInfo uutInfo, ref UUT tempUUT) {
            //设置UUT类型(操作后，setter会自动调用关联类型)
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(220010);

            //设置温度仪表的UUT类型
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(200);

            //基类初始化
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as TemperatureTransmitterInfo;

            //操作条件
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//默认操作条件
            //UUT扩展信息
            if (uutInfo.UUT == null) {
                // Creates the UUT when base initialization left none, so the range assignments
                // below have a target.
                uutInfo.UUT = new UUT();
            }
            //用户自定义量程
            uutInfo.UUT.InputSignalURV = scanedTask.Instrument.inputRange.uRV;
            // The UUT keeps the raw range and unit symbol, while MeasureRange below stores the
            // same bounds together with the parsed unit.
            uutInfo.UUT.InputSignalLRV = scanedTask.Instrument.inputRange.lRV;
            uutInfo.UUT.InputSignalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;

            //温度量程
            uutInfo.MeasureRange = new TemperatureRange(scanedTask.Instrument.inputRange.lRV, scanedTask.Instrument.inputRange.uRV, Unit.Parse(scanedTask.Instrument.inputRange.Unit));

            //精度等级
            double accruacy = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);

            // The accuracy of a transmitter with a sensor is stored as a full-span value, using
            // the tolerance rounded to its own decimals.
            uutInfo.Accuracy = new TemperatureAccuracy() {
                Type = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FullSpan,
                Value = accruacy
            };
            //设置为温度变送器模式
            uutInfo.IsTransmitterWithSensorInfo = true;

            //温度输入信号类型
            List<UUTType> temConbination = new List<UUTType>();
            temConbination.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            temConbination.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            temConbination.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
            // Uses the same pooled three-group lookup as the sensorless transmitter. Here the
            // match sets TransmitterSensorType, and it stays null when no sub-type name fits.
            uutInfo.TransmitterSensorType = temConbination.FirstOrDefault(t => t.Name == scanedTask.TempInstrument.Sensor);

            //设置subUUTType
            if (scanedTask.Instrument.isHart) {
                //如果是Hart变送器
                uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(22001020);

                // Maps hartMainValue 0 through 3 to PV, AO, Percent and LOOP. Any other value
                // leaves HARTProcessItem unchanged.
                switch (scanedTask.Instrument.hartMainValue) {
                    case 0:
                        uutInfo.HARTProcessItem = HART.PV;
                        break;
                    case 1:
                        uutInfo.HARTProcessItem = HART.AO;
                        break;
                    case 2:
                        uutInfo.HARTProcessItem = HART.Percent;
                        break;
                    case 3:
                        uutInfo.HARTProcessItem = HART.LOOP;
                        break;
                    default:
                        break;
                }
            }
            else {
                //默认认为是温度到直流
                uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(22001010);

                // Without HART, the output is described as an electric signal spanning the
                // imported output range.
                double lrv = scanedTask.Instrument.outputRange.lRV;
                double urv = scanedTask.Instrument.outputRange.uRV;
                string unit = Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;

                uutInfo.OutputSignal = new Signal();
                uutInfo.OutputSignal.Type = SignalType.ElectricSignal;
                uutInfo.OutputSignal.LRV = lrv;
                uutInfo.OutputSignal.URV = urv;
                uutInfo.OutputSignal.Unit = unit;
            }

            // Resolution here stores the input decimal count itself rather than a step size, so
            // Decimals 2 stores 2, not 0.01.
            uutInfo.Resolution = scanedTask.Instrument.inputRange.Decimals;
            // An output decimal count of 0 falls back to one more than the input count. For
            // example, input Decimals 2 and output Decimals 0 give 3, while output Decimals 4
            // gives 4.
            uutInfo.ElectricalResolution = scanedTask.Instrument.outputRange.Decimals == 0 ? uutInfo.Resolution + 1 : scanedTask.Instrument.outputRange.Decimals;//默认为分辨率+1

            //根据要导入的类型 匹配信号类型输出类型
            uutInfo.TransferFunction = ConvertTransferFunction(scanedTask.Instrument.Transformation);
            //匹配RTD连接方式
            uutInfo.WireType = ConvertRTDWireType(scanedTask.TempInstrument.Wires);
            return uutInfo;
        }

        /// <summary>
        /// 初始化温度开关的UUT信息
        /// </summary>
        private TemperatureSwitchInfo Initialize_TemperatureSwitchUUT(ScanedTask scanedTask, ref TemperatureSwitchInfo uutInfo, ref UUT tempUUT) {
            //设置UUT类型(操作后，setter会自动调用关联类型)
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(220020);

            //设置温度仪表的UUT类型
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(200);

            //基类初始化
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as TemperatureSwitchInfo;

            //操作条件
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//默认操作条件

            //默认类型
            uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(22000010);

            //UUT扩展信息
            if (uutInfo.UUT == null) {
                // Creates the UUT when base initialization left none, so the range assignments
                // below have a target.
                uutInfo.UUT = new UUT();
            }
            //用户自定义量程
            uutInfo.UUT.InputSignalURV = scanedTask.Instrument.inputRange.uRV;
            uutInfo.UUT.InputSignalLRV = scanedTask.Instrument.inputRange.lRV;
            uutInfo.UUT.InputSignalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;

            //温度量程
            uutInfo.MeasureRange = new TemperatureRange(scanedTask.Instrument.inputRange.lRV, scanedTask.Instrument.inputRange.uRV, Unit.Parse(scanedTask.Instrument.inputRange.Unit));

            //精度等级
            double accruacy = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);

            // The switch tolerance is stored as a fixed value, unlike the full-span accuracy of
            // the transmitter with a sensor.
            uutInfo.Accuracy = new TemperatureAccuracy() {
                Type = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue,
                Value = accruacy
            };

            //死区值
            uutInfo.Accuracy2 = new TemperatureAccuracy() {
                Type = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.Deadband,
                Value = Math.Round(scanedTask.TempInstrument.deadZone.lRV, scanedTask.TempInstrument.deadZone.Decimals),
                Value2 = Math.Round(scanedTask.TempInstrument.deadZone.uRV, scanedTask.TempInstrument.deadZone.Decimals)
            };

            // Converts the decimal count into a step size, so Decimals 3 gives 0.001.
            uutInfo.Resolution = 1.0 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals);

            //温度开关只会有一个动作点位
            //set point assign
            if (IsImportingDUT) {
                // The switch profile carries a single switch test item with one enabled cycle.
                TemperatureDUTCalibrationProfile profile = new TemperatureDUTCalibrationProfile();

                profile.TestItems = new List<TemperatureCalibrationItem>();

                TemperatureSwitchCalibrationItem switchItem = new TemperatureSwitchCalibrationItem();
                switchItem.Type = TemperatureCalibrationItemType.Switch;
                switchItem.IsEnable = true;
                switchItem.Cycles = 1;

                // The points collection is typed to the general temperature point class, so the
                // switch-specific point below fits into it.
                switchItem.Points = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
                switchItem.SetPointConfigDicts = new Dictionary<string, List<string>>();

                #region 设定点
                // The set point is rounded to 7 decimals and tagged with the input range unit
                // symbol.
                TemperatureSwitchCalPointInfo setPoint = new TemperatureSwitchCalPointInfo(
                    Math.Round((double)scanedTask.TempInstrument.setPoint, 7), Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol);
                // The action recognition window takes the dead-zone bounds unrounded, whereas
                // Accuracy2 above stores them rounded to deadZone.Decimals.
                setPoint.ActionRecognizationLRV =scanedTask.TempInstrument.deadZone.lRV ;
                setPoint.ActionRecognizationURV = scanedTask.TempInstrument.deadZone.uRV;
                // Sequence number 1 marks the only point, since this item holds exactly one set
                // point.
                setPoint.SequenceNumber = 1;
                // actionType 0 maps to High control, and every other value maps to Low.
                setPoint.ControlType = scanedTask.TempInstrument.actionType == 0 ? Cal2.MetrologyBase.Temperatures.TemperatureSwitchControlType.High : Cal2.MetrologyBase.Temperatures.TemperatureSwitchControlType.Low;
                switchItem.Points.Add(setPoint);

                if (switchItem.Points.Count > 0)
                    profile.TestItems.Add(switchItem);
                #endregion
                // The profile is attached only on this DUT import path. Otherwise DUTProfile is
                // left untouched.
                uutInfo.DUTProfile = profile;
            }
            // Returns the instance that was also stored through the ref parameter.
            return uutInfo;
        }
        #endregion
    }
}
