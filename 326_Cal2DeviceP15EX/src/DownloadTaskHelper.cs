/*
 * Builds a TaskInstrument for the calibrator from a CalibratorTaskInfo and its UUT record.
 * ConvertToTaskInstrument fills the common task header and maps the UUT type to an
 * InstrumentCategory through GetTaskCategory. The numeric category then picks one of four Init
 * methods (pressure, loop, temperature, flow). Each one sets the input and output ranges, the
 * decimals and the transfer function, and builds its own category object from the profile stored
 * in the UUT. Back in ConvertToTaskInstrument, a single full-span tolerance segment is added, and
 * it reads the input range that the chosen Init method just set. GetTRange and GetTransformation
 * catch any exception, log it and return a default.
 */
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Temperatures;
using System.Xml.Serialization;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Device.Interfaces.Extends;
using Unit = Selbera.Domain.Unit;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.Device.P15EX
{
    public class DownloadTaskHelper
    {
        #region SingleProjectStatistics
        /// <summary>
        /// Holds the single instance, created on the first read of Instance and never replaced
        /// afterwards.
        /// </summary>
        private static DownloadTaskHelper _Instance;

        public static DownloadTaskHelper Instance
        {
            get
            {
                // Locking on _Lock stops two threads that first read Instance at the same time
                // from each creating their own object; after the first call the field is never
                // reassigned.
                lock (_Lock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new DownloadTaskHelper();
                    }
                }
                return _Instance;
            }
        }
        #endregion SingleProjectStatistics


        public string FolderID { get; set; }
        
        /// <summary>
        /// Private, so the only way to get an object is through Instance.
        /// </summary>
        private DownloadTaskHelper()
        {
        }

        /// <summary>
        /// 依据任务变量进行任务创建
        /// </summary>
        public TaskInstrument ConvertToTaskInstrument(CalibratorTaskInfo taskInfo)
        {
            TaskInstrument task = new TaskInstrument();

            task.TTask=new TTask();
            task.TTask.Revision=1;
            // A new GUID in "N" format (32 hex digits, no hyphens) on every call, so converting
            // the same task twice gives two different task IDs.
            task.TTask.Id=Guid.NewGuid().ToString("N");//任务ID
            task.TTask.Name=taskInfo.UUT.Name;//任务显示的名字
            task.TTask.createFlag=true;
            // The UUT type is mapped to an InstrumentCategory, and that numeric value chooses the
            // Init branch below; a type with no case in GetTaskCategory becomes
            // InstrumentCategory.None.
            task.TTask.Category= (uint)GetTaskCategory(taskInfo.UUT.UUTTypeID.Value);//任务的种类
            task.TTask.Sn=taskInfo.UUT.FactoryNo.ToString();//序列号
            task.TTask.createDate =taskInfo.UUT.CreateDate.ToString();//任务创建日期
            task.TTask.updateDate = taskInfo.UUT.UpdateDate.ToString();//任务更新日期
			task.TTask.Result = 0;

            // These are defaults for every category; only InitPressureTask switches isHart on, and
            // only for the HART pressure subtype.
            task.Instrument=new Instrument();
            task.Instrument.inputSubType =SubType.HART_4_20_mA;
            task.Instrument.inputGaugeType = GaugeType.Pressure;
            task.Instrument.outputSubType = SubType.HART_4_20_mA;
            task.Instrument.outputGaugeType = GaugeType.Pressure;
            task.Instrument.isHart = false;
            // The branch is chosen by numeric category: up to 6 is pressure, 7 to 10 is loop, 11
            // to 14 and also 19 is temperature, and any other value is flow. For example, a
            // category of 19 goes to InitTempTask even though it is larger than the flow
            // categories.
            if (task.TTask.Category <= 6)
            {
                //压力类任务
                task = InitPressureTask(taskInfo, task);
            }
            else if (task.TTask.Category <= 10)
            {
                //回路控制类任务
                task = InitLoopTask(taskInfo, task);
            }
            else if (task.TTask.Category <= 14 || task.TTask.Category == 19)
            {
                //温度类任务
                task = InitTempTask(taskInfo, task);
            }
            else
            {
                //流量类任务
                task = InitFlowTask(taskInfo, task);
            }


            // Must run after the Init branch, because the segment bounds below are read from the
            // inputRange that the branch set.
            task.Instrument.Error = new TError();
            task.Instrument.Error.CalType = ErrorCalType.A1;
            task.Instrument.Error.DivideType = ErrorDivideType.Manual;
            SegmentError segmentError = new SegmentError();
            // The single error segment covers the whole input range, from lRV to uRV, narrowed to
            // float.
            segmentError.FLower = (float)task.Instrument.inputRange.lRV;
            segmentError.FUpper = (float)task.Instrument.inputRange.uRV;
            segmentError.Tolerance = new Tolerance();
            // The tolerance is a percent of full scale, taken from the UUT's ToleranceSpan, with
            // one tolerance entry.
            segmentError.Tolerance.ErrorType = ErrorType.FullPercent;
            segmentError.Tolerance.Count = 1;
            segmentError.Tolerance.Value = (double)taskInfo.UUT.ToleranceSpan.Value;
            // Two more decimals than the tolerance value itself has; if GetDataDigits reports 2
            // digits for a tolerance of 0.25, Decimals becomes 4.
            segmentError.Tolerance.Decimals = 2 + DecimalDigitsRound.GetDataDigits((double)taskInfo.UUT.ToleranceSpan.Value);
            task.Instrument.Error.Errors.Add(segmentError);
            
                task.Instrument.Model = taskInfo.UUT.Model;
            task.Instrument.Manufacturer = taskInfo.UUT.ManufacturerName;
            // When there is no customer, Owner keeps whatever default the Instrument constructor
            // gave it.
            if (taskInfo.UUT.Customer != null)
            {
                task.Instrument.Owner = taskInfo.UUT.Customer.Name;
            }
            task.Instrument.Position = taskInfo.UUT.InstallLocation;
            task.Instrument.Memo = taskInfo.UUT.Remark;


            return task;
        }

        /// <summary>
        /// 初始化压力类任务数据
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        private TaskInstrument InitPressureTask(CalibratorTaskInfo taskInfo, TaskInstrument newTask)
        {
            //Pressure
            if (taskInfo.UUT.UUTTypeID == UUTType.压力 && taskInfo.UUT.UUTSubType.UUTTypeID == SubUUTTypeConstant.压力_HART)
            {
                // Only the HART pressure subtype turns on HART. The main value is coded PV=0,
                // AO=1, Percent=2, LOOP=3, and any other item keeps the 0 set just below.
                newTask.Instrument.isHart = true;
                newTask.Instrument.hartMainValue = 0;
                if (taskInfo.UUT.HARTProcessItem==HART.PV)
                {
                    newTask.Instrument.hartMainValue = 0;
                }else if (taskInfo.UUT.HARTProcessItem==HART.AO)
                {
                    newTask.Instrument.hartMainValue = 1;
                }else if (taskInfo.UUT.HARTProcessItem==HART.Percent)
                {
                    newTask.Instrument.hartMainValue = 2;
                }else if (taskInfo.UUT.HARTProcessItem==HART.LOOP)
                {
                    newTask.Instrument.hartMainValue = 3;
                }
            }
            //量程
            if (newTask.TTask.Category == (uint)InstrumentCategory.Process_I2P || newTask.TTask.Category == (uint)InstrumentCategory.Convertor)
            {
                //转换器 和 I/P变送器，使用的是新的数据结构
                newTask.Instrument.inputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
                // I/P and convertor tasks get separate input and output ranges plus the UUT's own
                // transfer function.
                newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.OutputSignalLRV, taskInfo.UUT.OutputSignalURV, taskInfo.UUT.OutputSignalUnit);
                newTask.Instrument.Transformation = GetTransformation(taskInfo.UUT.TransferFunctionObject);
            }
            else if (newTask.TTask.Category == (uint)InstrumentCategory.Process_P2I)
            {
                //无论输入/输出，对常规仪表，都是从Input中读值。
                bool isFire = (int)ACalProductInfo.Company == 200;

                // The input range always comes from the input signal fields. The output range
                // depends on ACalProductInfo.Company: when it equals 200, the output range and
                // transfer function come from the UUT; otherwise the output is a fixed range and
                // the transfer is forced to linear.
                newTask.Instrument.inputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
                if (isFire)
                {
                    //消防用数据结构
                    newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.OutputSignalLRV, taskInfo.UUT.OutputSignalURV, taskInfo.UUT.OutputSignalUnit);
                    newTask.Instrument.Transformation = GetTransformation(taskInfo.UUT.TransferFunctionObject);
                }
                else
                {
                    // ToUpper makes the match ignore case, so "mA" and "ma" both hit "MA". "MV"
                    // and "V" both give 1–5 V, and any other unit falls back to 4–20 mA. A null
                    // unit string would throw here, before the switch.
                    switch (taskInfo.UUT.OutputSignalUnit.ToUpper())
                    {
                        case "MA":
                            newTask.Instrument.outputRange = GetTRange(4, 20, "mA");
                            break;
                        case "MV":
                        case "V":
                            newTask.Instrument.outputRange = GetTRange(1, 5, "V");
                            break;
                        default:
                            newTask.Instrument.outputRange = GetTRange(4, 20, "mA");
                            break;
                    };
                    newTask.Instrument.Transformation = GetTransformation(TransferFunction.Linear);
                }
            }
            else
            {
                // The chained assignment puts one TRange object into both fields, so the Decimals
                // written below change input and output together.
                newTask.Instrument.inputRange = newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
                newTask.Instrument.Transformation = GetTransformation(taskInfo.UUT.TransferFunctionObject);
            }

            // Dial and digital gauges (both map to DialGauge) take their decimals from resolution
            // times the global estimated accuracy. Rounding to 7 places removes floating-point
            // noise before the digits are counted; with resolution 0.5 and a factor of 0.2, the
            // product is counted as 0.1.
            if (newTask.TTask.Category == (uint)InstrumentCategory.DialGauge)
            {
                //判断示值精度
                double val = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;

                int decimals = DecimalDigitsRound.GetDataDigits(Math.Round((double)taskInfo.UUT.Resolution.Value * val, 7));
                newTask.Instrument.inputRange.Decimals = newTask.Instrument.outputRange.Decimals = decimals;

            }
            else
            {
                //根据示值设置小数位数
                int decimals = DecimalDigitsRound.GetDataDigits((double)taskInfo.UUT.Resolution.Value);
                // All other pressure categories count the digits of the resolution itself.
                newTask.Instrument.inputRange.Decimals = newTask.Instrument.outputRange.Decimals = decimals;
            }

            // The pressure object carries the shared instrument data as basicInfor, plus the UUT
            // resolution narrowed to float.
            newTask.PressureInstrument = new PressureInstrument();
            newTask.PressureInstrument.basicInfor = newTask.Instrument;
            newTask.PressureInstrument.Resolution = (float)taskInfo.UUT.Resolution.Value;

            #region 压力类型
            int pressureType = 0;
            // Sensor type codes map G=0, A=1, D=2. Any other code leaves 0, the same as G.
            switch (taskInfo.UUT.PressureSensorType.Value)
            {
                case "G":
                    pressureType = 0;
                    break;
                case "A":
                    pressureType = 1;
                    break;
                case "D":
                    pressureType = 2;
                    break;
                default:
                    break;
            }
            newTask.PressureInstrument.pressureType = (uint)pressureType; 
            #endregion
            //pressureswitch
            if (taskInfo.UUT.UUTTypeID == UUTTypeConstant.P_SWITCHES)
            {
                // Only pressure switches read the stored calibration profile; just its first point
                // is used, for both the dead zone unit and the set point.
                CalibrationProfileBase calPro = CalibrationProfileBase.GetUUTCalibrationProfile(taskInfo.UUT.CalProfileData);
                PressureSwitchCalibrationProfile profile = calPro as PressureSwitchCalibrationProfile;
                SwitchCalibrationPointInfo temperaturePointIndo = profile.Points.FirstOrDefault() as SwitchCalibrationPointInfo;//取值只有一个点
                // f is the absolute span of the profile range, so a reversed range (Up below Down)
                // gives the same span.
                double f = Math.Abs((profile.Range.Up.P - profile.Range.Down.P));

                // With a VerificationLevel tolerance the dead zone is derived from the span rather
                // than read from the point. For a 0–1 span, a regulated dead band gives 0.1–0.3
                // and an unregulated one gives 0–0.1.
                if (taskInfo.UUT.SelectedToleranceType==AccuracyType.VerificationLevel)
                {
                    #region 有证书量程完整性
                    //判断是压差
                    if (taskInfo.UUT.SwitchDeadbandRegulateType == RegulateType.Regulate)
                    {
                        float lrv = (float)(f * 0.1);
                        float  urv = (float)(f * 0.3);
                        // Every dead zone built in this file uses the fixed Decimals 4 and Digits
                        // 7, with the unit parsed from the point's unit text.
                        newTask.PressureInstrument.deadZone = new TRange()
                        {
                            lRV = lrv,
                            uRV = urv,
                            Decimals = 4,
                            Digits = 7,
                            Unit = Selbera.Domain.Unit.Parse(temperaturePointIndo.Unit).Value
                        };
                        newTask.PressureInstrument.setPoint = (float)profile.Points.FirstOrDefault().SetPoint;
                    }
                    else
                    {
                        float lrv = 0f;
                        float uevel = (float)(f * 0.1);
                        newTask.PressureInstrument.deadZone = new TRange()
                       {
                           lRV = lrv,
                           uRV = uevel,
                           Decimals = 4,
                           Digits = 7,
                           Unit = Selbera.Domain.Unit.Parse(temperaturePointIndo.Unit).Value
                       };
                        newTask.PressureInstrument.setPoint = (float)profile.Points.FirstOrDefault().SetPoint;
                    }
                    #endregion
                }
                else
                {
                    // For any other tolerance type, the dead zone is the point's own DeadBandMin
                    // and DeadBandMax.
                    float lrv = (float)temperaturePointIndo.DeadBandMin;
                    float uevel = (float)temperaturePointIndo.DeadBandMax;
                    newTask.PressureInstrument.deadZone = new TRange()
                    {
                        lRV = lrv,
                        uRV = uevel,
                        Decimals = 4,
                        Digits = 7,
                        Unit = Selbera.Domain.Unit.Parse(temperaturePointIndo.Unit).Value
                    };
                    newTask.PressureInstrument.setPoint = (float)profile.Points.FirstOrDefault().SetPoint;
                }

            }
            return newTask;
        }

        /// <summary>
        /// 初始化回路类任务数据
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        private TaskInstrument InitLoopTask(CalibratorTaskInfo taskInfo, TaskInstrument newTask)
        {
            // Field digital meters (Leds) read both ranges from the output signal fields into one
            // shared TRange. Indicators get separate input and output ranges. Every other loop
            // category shares one range built from the input fields.
            if (newTask.TTask.Category == (uint)InstrumentCategory.Leds)
            {
                //现场数字表
                newTask.Instrument.inputRange = newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.OutputSignalLRV, taskInfo.UUT.OutputSignalURV, taskInfo.UUT.OutputSignalUnit);
            }
            else if (newTask.TTask.Category == (uint)InstrumentCategory.Indicator)
            {
                //配电器
                newTask.Instrument.inputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
                newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.OutputSignalLRV, taskInfo.UUT.OutputSignalURV, taskInfo.UUT.OutputSignalUnit);
            }
            else
            {
                //回路继电器
                newTask.Instrument.inputRange = newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
            }

            //根据示值设置小数位数
            int decimals = DecimalDigitsRound.GetDataDigits((double)taskInfo.UUT.Resolution.Value);
            // The decimals come from the resolution digits; where both fields hold the same
            // object, this is one write.
            newTask.Instrument.inputRange.Decimals = newTask.Instrument.outputRange.Decimals = decimals;

            newTask.Instrument.Transformation = GetTransformation(taskInfo.UUT.TransferFunctionObject);
            newTask.LoopInstrument = new LoopInstrument();
            newTask.LoopInstrument.basicInfor = newTask.Instrument;

            //LoopRelay
            if (taskInfo.UUT.UUTTypeID == UUTType.回路继电器)
            {
                // Loop relays need a profile whose first point, Points[0], is a
                // Pro_SwitchCalibrationPointInfo; its dead band, unit and set point are all taken
                // from that one point.
                CalibrationProfileBase calPro = CalibrationProfileBase.GetUUTCalibrationProfile(taskInfo.UUT.CalProfileData);
                Pro_SwitchCalibrationPointInfo temperaturePointIndo = calPro.Points[0] as Pro_SwitchCalibrationPointInfo;//取值只有一个点
                float lrv = (float)(calPro.Points[0] as Pro_SwitchCalibrationPointInfo).DeadBandMin;
                float uevel = (float)(calPro.Points[0] as Pro_SwitchCalibrationPointInfo).DeadBandMax;
                newTask.LoopInstrument.deadZone = new TRange()
                {
                    lRV = lrv,
                    uRV = uevel,
                    Decimals = 4,
                    Digits = 7,
                    Unit = Selbera.Domain.Unit.Parse(temperaturePointIndo.Unit).Value
                };
                // A High trip type is coded 0; every other trip type is coded 1.
                newTask.LoopInstrument.actionType = (uint)(taskInfo.UUT.SwitchTripType == PressureSwitchTripType.High ? 0 : 1);
                newTask.LoopInstrument.setPoint = (float)temperaturePointIndo.SetPoint;
            }

            return newTask;
        }

        /// <summary>
        /// 初始化流量类任务数据
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        private TaskInstrument InitFlowTask(CalibratorTaskInfo taskInfo, TaskInstrument newTask)
        {
            #region 流量
            if (newTask.TTask.Category == (uint)InstrumentCategory.Pulse)
            {
                // Pulse flow meters use a 0 to total-flow range for both input and output. With no
                // FlowVT_InputItem the unit is null, so GetTRange leaves the range without a unit.
                newTask.Instrument.inputRange = newTask.Instrument.outputRange = GetTRange(0, taskInfo.UUT.TotalFlow.Value, taskInfo.UUT.FlowVT_InputItem == null ? null : taskInfo.UUT.FlowVT_InputItem.Name);

            }
            else
            {
                newTask.Instrument.inputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
                // GetTRange always returns an object, so this line keeps whatever output range it
                // builds, even an empty one.
                newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.OutputSignalLRV, taskInfo.UUT.OutputSignalURV, taskInfo.UUT.OutputSignalUnit) ??
                                                newTask.Instrument.inputRange;
            }


            //根据示值设置小数位数
            int decimals = DecimalDigitsRound.GetDataDigits((double)taskInfo.UUT.Resolution.Value);

            newTask.Instrument.inputRange.Decimals = newTask.Instrument.outputRange.Decimals = decimals;

            newTask.Instrument.Transformation = GetTransformation(taskInfo.UUT.TransferFunctionObject);
            newTask.FlowInstrument = new FlowInstrument();
            newTask.FlowInstrument.basicInfor = newTask.Instrument;
            //根据示值设置点
            if (taskInfo.UUT.Resolution.ToString().Equals("1"))
            {
                newTask.FlowInstrument.Decimals = 0;
            }
            else if (taskInfo.UUT.Resolution.ToString().Equals("0.1") || taskInfo.UUT.Resolution.ToString().Equals("0,1"))
            {
                newTask.FlowInstrument.Decimals = 1;
            }
            else if (taskInfo.UUT.Resolution.ToString().Equals("0.01") || taskInfo.UUT.Resolution.ToString().Equals("0,01"))
            {
                newTask.FlowInstrument.Decimals = 2;
            }
            else if (taskInfo.UUT.Resolution.ToString().Equals("0.001") || taskInfo.UUT.Resolution.ToString().Equals("0,001"))
            {
                newTask.FlowInstrument.Decimals = 3;
            }
            else
            {
                newTask.FlowInstrument.Decimals = 0;
            }
            // Flow display meters take the total-flow unit from the output signal, pulse meters
            // from FlowVT_InputItem, and every other flow type from the input signal.
            if (taskInfo.UUT.UUTTypeID == UUTType.流量计_流量显示)
            {
                newTask.FlowInstrument.totalFlowUnitName = taskInfo.UUT.OutputSignalUnit;
            }
            else if (taskInfo.UUT.UUTTypeID == UUTType.流量计_脉冲)
            {
                // Missing pulse values become 0 instead of throwing, and Edge is always set to 1.
                newTask.FlowInstrument.Frequency = taskInfo.UUT.PulseFrequency.HasValue?(float)taskInfo.UUT.PulseFrequency.Value:0;
                newTask.FlowInstrument.totalFlow = taskInfo.UUT.TotalFlow.HasValue? (float)taskInfo.UUT.TotalFlow.Value:0;
                newTask.FlowInstrument.kParameter = taskInfo.UUT.KParam.HasValue? (float)taskInfo.UUT.KParam.Value:0;
                newTask.FlowInstrument.Amplitude = taskInfo.UUT.Amplitude.HasValue? (float)taskInfo.UUT.Amplitude.Value:0;
                newTask.FlowInstrument.Edge = 1;
                newTask.FlowInstrument.totalFlowUnitName = taskInfo.UUT.FlowVT_InputItem == null ? null : taskInfo.UUT.FlowVT_InputItem.Name;
            }
            else
            {
                newTask.FlowInstrument.totalFlowUnitName = taskInfo.UUT.InputSignalUnit;
            }
            #endregion 流量 
            return newTask;
        }

        /// <summary>
        /// 初始化温度类任务数据
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        private TaskInstrument InitTempTask(CalibratorTaskInfo taskInfo, TaskInstrument newTask)
        {
            // Temperature convertors and simulated displays (the mapping for UUTType.温度校准仪) get
            // separate input and output ranges; every other temperature category shares one range
            // built from the input fields.
            if (newTask.TTask.Category == (uint)InstrumentCategory.Temperature_Convertor || newTask.TTask.Category==(uint)InstrumentCategory.Simulated_Display)
            {
                newTask.Instrument.inputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
                newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.OutputSignalLRV, taskInfo.UUT.OutputSignalURV, taskInfo.UUT.OutputSignalUnit) ??
                                                 newTask.Instrument.inputRange;
            }
            else
            {
                newTask.Instrument.inputRange = newTask.Instrument.outputRange = GetTRange(taskInfo.UUT.InputSignalLRV, taskInfo.UUT.InputSignalURV, taskInfo.UUT.InputSignalUnit);
            }

            //根据示值设置小数位数
            int decimals = DecimalDigitsRound.GetDataDigits((double)taskInfo.UUT.Resolution.Value);
            newTask.Instrument.inputRange.Decimals = newTask.Instrument.outputRange.Decimals = decimals;

            //温度变送器小数点&输出状态
            if (newTask.TTask.Category == (uint)InstrumentCategory.Simulated_Display)
            {
                // Simulated displays override the decimals just set with Resolution2 cast to int,
                // for both ranges.
                newTask.Instrument.inputRange.Decimals = newTask.Instrument.outputRange.Decimals = (int)taskInfo.UUT.Resolution2;
            }
            newTask.Instrument.Transformation = GetTransformation(taskInfo.UUT.TransferFunctionObject);
            newTask.TempInstrument = new TempInstrument();
            newTask.TempInstrument.basicInfor = newTask.Instrument;


            #region 温度变送器
            // Temperature transmitters read the first switch point of a
            // Pro_TemperatureSwitchCalibrationProfile for their dead zone and set point.
            if (taskInfo.UUT.UUTTypeID == UUTType.温度变送器)
            {
                CalibrationProfileBase calPro = CalibrationProfileBase.GetUUTCalibrationProfile(taskInfo.UUT.CalProfileData);
                Pro_TemperatureSwitchCalibrationProfile profile = calPro as Pro_TemperatureSwitchCalibrationProfile;
                ProNew_SwitchCalibrationPointInfo temperaturePointIndo = profile.SwitchPoints.FirstOrDefault() as ProNew_SwitchCalibrationPointInfo;//取值只有一个点
                if (temperaturePointIndo != null)
                {
                    float lrv = (float)temperaturePointIndo.DeadBandMin;
                    float uevel = (float)temperaturePointIndo.DeadBandMax;
                    newTask.TempInstrument.deadZone = new TRange()
                    {
                        lRV = lrv,
                        uRV = uevel,
                        Decimals = 4,
                        Digits = 7,
                        Unit = Selbera.Domain.Unit.Parse(temperaturePointIndo.Unit).Value
                    };

                    newTask.TempInstrument.setPoint = (float)temperaturePointIndo.SetPoint;
                }
                else
                {
                    // With no switch point, the dead zone bounds are NaN in the input unit and
                    // setPoint is left unset; actionType is still written below.
                    newTask.TempInstrument.deadZone = new TRange()
                    {
                        lRV = double.NaN,
                        uRV = double.NaN,
                        Decimals = 4,
                        Digits = 7,
                        Unit = Selbera.Domain.Unit.Parse(taskInfo.UUT.InputSignalUnit).Value
                    };
                }

                newTask.TempInstrument.actionType = (uint)(taskInfo.UUT.SwitchTripType == PressureSwitchTripType.High ? 0 : 1);
            }
            else if (taskInfo.UUT.UUTTypeID == UUTTypeConstant.T_SWITCHES)
            {
                #region 设置温度开关的设定点和动作回差
                // Temperature switches look for the first test item of type Switch. Their dead
                // zone is that item's first point's action recognition LRV to URV.
                TemperatureDUTCalibrationProfile temperatureUUTCalProfile = CalibrationProfileBase.GetUUTCalibrationProfile(taskInfo.UUT.CalProfileData) as TemperatureDUTCalibrationProfile;
                TemperatureCalibrationItem testItem = temperatureUUTCalProfile.TestItems.Where(t => t.Type == TemperatureCalibrationItemType.Switch).FirstOrDefault();
                if (testItem != null && testItem.Points != null && testItem.Points.FirstOrDefault() != null)
                {
                    TemperatureSwitchCalPointInfo temperaturePointIndo = testItem.Points.FirstOrDefault() as TemperatureSwitchCalPointInfo;
                    float lrv = (float)temperaturePointIndo.ActionRecognizationLRV.Value;
                    float uevel = (float)temperaturePointIndo.ActionRecognizationURV.Value;
                    newTask.TempInstrument.deadZone = new TRange()
                    {
                        lRV = lrv,
                        uRV = uevel,
                        Decimals = 4,
                        Digits = 7,
                        Unit = Selbera.Domain.Unit.Parse(temperaturePointIndo.Unit).Value
                    };

                    newTask.TempInstrument.setPoint = (float)temperaturePointIndo.SetPoint;
                }
                else
                {
                    // With no Switch item or no point, the same NaN dead zone as above is used.
                    newTask.TempInstrument.deadZone = new TRange()
                    {
                        lRV = double.NaN,
                        uRV = double.NaN,
                        Decimals = 4,
                        Digits = 7,
                        Unit = Selbera.Domain.Unit.Parse(taskInfo.UUT.InputSignalUnit).Value
                    };
                }
                #endregion
                newTask.TempInstrument.actionType = (uint)(taskInfo.UUT.SwitchTripType == PressureSwitchTripType.High ? 0 : 1);
            }
            //温度校准仪
            else if (taskInfo.UUT.UUTTypeID == UUTType.温度校准仪)
            {
                
            } 
            #endregion

            #region 电阻&热电偶
            // Every temperature type other than switches and UUTType.温度校准仪 gets sensor, cold
            // junction and wire data here. The hard cast requires the stored profile to be a
            // ProcessCalibrationProfile.
            if (taskInfo.UUT.UUTTypeID != UUTTypeConstant.T_SWITCHES && taskInfo.UUT.UUTTypeID != UUTType.温度校准仪)
            {
                newTask.TempInstrument.Sensor = taskInfo.UUT.SelectedTemperatureSensorType.Name;
                Cal2.DomainModel.Calibration.Profiles.Process.ProcessCalibrationProfile calpro = ((ProcessCalibrationProfile)CalibrationProfileBase.GetUUTCalibrationProfile(taskInfo.UUT.CalProfileData));
                // Fixed CJC is coded 1. Inner CJC and any other mode are coded 0. The CJC value is
                // copied in every case.
                if (calpro.CJCModeSelected.CJCModeStr.Equals(CJCMode.CJCMode_Inner.CJCModeStr))
                {
                    newTask.TempInstrument.coldCompensateType = 0;
                    newTask.TempInstrument.coldCompensateVal = calpro.CJCValue;
                }
                else if (calpro.CJCModeSelected.CJCModeStr.Equals(CJCMode.CJCMode_Fixed.CJCModeStr))
                {
                    newTask.TempInstrument.coldCompensateType = 1;
                    newTask.TempInstrument.coldCompensateVal = calpro.CJCValue;
                }
                else
                {
                    newTask.TempInstrument.coldCompensateType = 0;
                    newTask.TempInstrument.coldCompensateVal = calpro.CJCValue;
                }
                // The CJC value is converted from the input range's unit to degrees Celsius, and a
                // NaN result is stored as 0.
                double val = UnitConverter.Transfer(newTask.TempInstrument.coldCompensateVal, Unit.Parse(newTask.Instrument.inputRange.Unit), TemperatureUnit.C);
                newTask.TempInstrument.coldCompensateVal = double.IsNaN(val) ? 0 : (float)val;

                // The RTD wire type maps to 2, 3 or 4 wires, and any other value gives 2.
                if (taskInfo.UUT.Pro_TransmitterWireType == RTDWireType.Wire2)
                {
                    newTask.TempInstrument.Wires = 2;
                }
                else if (taskInfo.UUT.Pro_TransmitterWireType == RTDWireType.Wire3)
                {
                    newTask.TempInstrument.Wires = 3;
                }
                else if (taskInfo.UUT.Pro_TransmitterWireType == RTDWireType.Wire4)
                {
                    newTask.TempInstrument.Wires = 4;
                }
                else
                {
                    newTask.TempInstrument.Wires = 2;
                }
            }
            #endregion
            else
            {
                // Switches and UUTType.温度校准仪 get a fixed sensor name "S" and 2 wires instead.
                newTask.TempInstrument.Sensor = "S";
                newTask.TempInstrument.Wires = 2;
            }
            return newTask;
        }

        /// <summary>
        /// 获取T头量程
        /// </summary>
        /// <param name="lrv"></param>
        /// <param name="urv"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        private TRange GetTRange(double? lrv, double? urv, string unit)
        {
            // Always returns a TRange and never null; any exception is logged and replaced with a
            // fresh default TRange.
            try
            {
                TRange tRange = new TRange();
                // Bounds, Digits 6 and a unit are set only when both bounds exist. If either is
                // missing, the range keeps its default values. A null unit keeps the bounds but
                // leaves Unit at its default.
                if (lrv.HasValue && urv.HasValue)
                {
                    tRange.Digits = 6;
                    tRange.lRV = (double)lrv.Value;
                    tRange.uRV = (double)urv.Value;
                    if (unit==null)
                    {
                        return tRange;
                    }
                    // The unit text is parsed to the integer unit code that TRange stores.
                    int u = Selbera.Domain.Unit.Parse(unit).Value;
                    tRange.Unit = u;
                    return tRange;
                }
                else
                {
                    return tRange;
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return new TRange();
            }
        }

        /// <summary>
        ///转换量程公式
        /// </summary>
        /// <param name="transferFunction"></param>
        /// <returns></returns>
        private uint GetTransformation(TransferFunction transferFunction)
        {
            // Codes are Linear=0, SquareRoot=1, Square=2, and any other function gives 0, the same
            // as linear.
            int transformation = 0;
            try
            {
                if (transferFunction == TransferFunction.Linear) { transformation = 0; }
                else if (transferFunction == TransferFunction.SquareRoot)
                { transformation = 1; }
                else if (transferFunction == TransferFunction.Square)
                { transformation = 2; }
                return (uint)transformation;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return (uint)transformation;
            }
        }
        /// <summary>
        /// The lock object for Instance. As a static field it is initialised before any static
        /// member of the class can run.
        /// </summary>
        private static object _Lock = new object();

        /// <summary>
        /// The numeric value returned here decides which Init method ConvertToTaskInstrument calls,
        /// so changing a mapping can move a UUT type to a different branch. For example, UUTType.压力
        /// maps to Process_I2P and so is handled as a pressure task.
        /// </summary>
        public static InstrumentCategory GetTaskCategory(int uutTypeID)
        {
            switch (uutTypeID)
            {
                // Dial and digital pressure gauges share DialGauge, so both take their decimals
                // from the estimated accuracy in InitPressureTask.
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                    return InstrumentCategory.DialGauge;
                case UUTType.恒压源:
                    return InstrumentCategory.Target;
                case UUTType.压力:
                    return InstrumentCategory.Process_I2P;
                case UUTTypeConstant.P_SWITCHES:
                    return InstrumentCategory.Switch;
                case UUTType.过程仪表_电气转换器:
                    return InstrumentCategory.Convertor;
                case UUTType.过程仪表_压力变送器:
                    return InstrumentCategory.Process_P2I;
                case UUTTypeConstant.T_SWITCHES:
                    return InstrumentCategory.Temperature_Switch;
                case UUTType.温度校准仪:
                    return InstrumentCategory.Simulated_Display;
                case UUTType.温度表:
                    return InstrumentCategory.Meter;
                case UUTType.温度转换器:
                    return InstrumentCategory.Temperature_Convertor;
                case UUTType.温度变送器:
                    return InstrumentCategory.Pro_Temperature_Switch;
                case UUTType.回路控制器:
                    return InstrumentCategory.Process;
                case UUTType.回路电流表:
                    return InstrumentCategory.Leds;
                case UUTType.配电器:
                    return InstrumentCategory.Indicator;
                case UUTType.回路继电器:
                    return InstrumentCategory.Loop_Switch;
                case UUTType.流量计_电学量:
                    return InstrumentCategory.E_Simulate;
                case UUTType.流量计_流量显示:
                    return InstrumentCategory.Display;
                case UUTType.流量计_脉冲:
                    return InstrumentCategory.Pulse;
                case UUTType.流量计_流量开关:
                    return InstrumentCategory.FlowSwitch;
                // Unmapped UUT types become None, and ConvertToTaskInstrument sends whatever
                // numeric value None has through its category branches.
                default:
                    return InstrumentCategory.None;
            };
        }
    }


}
