/*
 * Runs transmitter calibration within the temperature test program. It reads each unit's output in
 * one of three ways: live TDAP samples, a measuring channel, or a HART, Foundation Fieldbus or
 * Profibus query through the working multimeter's communication instance. Each output value is
 * then converted to a temperature in the unit's measuring range unit. A connected fieldbus
 * transmitter is set up before the first set point and before verification, and both steps abort
 * when it cannot be reached. A developer mode fills the panels with simulated reference, unit and
 * cool-end readings instead of real ones. The collected values are then written into the
 * JJF1183_2007 test data of the current set point and round-trip group, so these steps rely on
 * shared state: DUTTestPanelList, CurrentSetPoint, CurrentGroupIndex and the working multimeter.
 */
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Base.TemperatureMultipexSwitch;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.MetrologyBase.Temperatures.Conversions;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using Selbera.Domain.Thermology;
    using Cal2.Windows.Mvvm;
    using System.ComponentModel.Composition;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

    /// <summary>
    /// NonShared is the MEF creation policy that gives each import its own instance, so every test
    /// program gets fresh panel and set-point state; ExportViewModel publishes the class under the
    /// given key.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_TransmitterTestProgramVM")]
    public class TransmitterTestProgramVM : TemperatureTestProgramViewModelBase
    {
        public override string View { get { return "Cal2UI_TemperatureTestProgram_Transmitter_TestProgramUserControl"; } }
        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_Transmitter_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// Picks the name of the per-point collection process from the first unit in the task only.
        /// A TDAP device, or a missing or non-transmitter first unit, gets the automatic process. A
        /// general transmitter whose output signal is already a temperature gets the manual one,
        /// since no electrical value is there to convert.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                var t = this.CalibrationTask.UUTList.FirstOrDefault() as TemperatureTransmitterInfo;
                if (t != null && t.IsTDAPDevice)
                    return "AutoCollectDataProcessOfIndicator";
                else if (t != null && t.SubUUTType.UUTTypeID == SubUUTTypeConstant.T_TRANSMITTER_GENERAL && t.OutputSignal.Type == SignalType.Temperature)
                    return "ManualCollectDataProcessOfIndicator";
                else
                    return "AutoCollectDataProcessOfIndicator";
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                // WriteCurrentSetPointDataToTestData casts each panel's TestData to this same type
                // and does nothing when the cast fails, so the two must stay in step.
                return typeof(JJF1183_2007_TestData);
            }
        }

        /// <summary>
        /// Runs once before the first set point: if the fieldbus transmitter cannot be connected,
        /// the whole calibration is refused by returning false.
        /// </summary>
        public override bool BeforeCalibratingFirstSetPoint()
        {
            if (!this.InitializeFieldbusTransmitter())
                return false;

            var f = this.DUTTestPanelList.Select(t => t.ChannelInfo != null && t.ChannelInfo.Gear != null && t.ChannelInfo.Gear is CurrentMeasuringGear);
            if (f != null && f.Count() != this.DUTTestPanelList.Count)
            {
                return false;
            }            
            return true;
        }

        /// <summary>
        /// Verification repeats the fieldbus connection step, because it may run without the
        /// calibration start having connected the transmitter.
        /// </summary>
        protected override bool BeforeVerifyCollectDataProcess()
        {
            return this.InitializeFieldbusTransmitter();
        }

        /// <summary>
        /// Connects to the fieldbus transmitter of the first panel whose channel gear is a fieldbus
        /// gear; later fieldbus panels are not visited. If no such panel exists, or the
        /// multimeter's communication instance is not an IFieldbusTransmitter, nothing is done and
        /// the result is true. False is returned only when ConnectTransmitter fails.
        /// </summary>
        private bool InitializeFieldbusTransmitter()
        {
            var currentPanel = this.DUTTestPanelList.FirstOrDefault(t => t.ChannelInfo != null && t.ChannelInfo.Gear != null && t.ChannelInfo.Gear.IsFieldbusGear());
            if (currentPanel != null && currentPanel.UUTInfo is TemperatureTransmitterInfo)//although in CalibrationManager there is this constraint
            {
                TemperatureTransmitterInfo tuut = currentPanel.UUTInfo as TemperatureTransmitterInfo;
                IFieldbusTransmitter fd = (this.GetMyWorkingMultimeter().CommInstance as IFieldbusTransmitter);
                if (fd != null)
                {
                    // The error box is queued with BeginInvoke, so it is shown without blocking
                    // this worker thread, and false is returned at once.
                    if (!fd.ConnectTransmitter(tuut.SubUUTType.UUTTypeID, false, null))
                    {
                        DispatcherBeginInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTRANSIMTTERDEVICE"));
                        }));
                        return false;
                    }
                    // When the primary variable is the HART item to be read, the transmitter's
                    // "Unit" parameter is set to the measuring range unit. This lets values read
                    // later come back in the unit used for conversion.
                    if (tuut.HARTProcessItem == HART.PV)
                    {
                        IHARTTransmitter hart = this.GetMyWorkingMultimeter().CommInstance as IHARTTransmitter;
                        if (hart != null)
                            hart.SetHARTParameter("Unit", tuut.MeasureRange.Unit.ToString());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns one reading for a panel, holding the electrical value and, when that value is
        /// not empty, the temperature from OutputSignalToTemperature in the measuring range unit.
        /// Null is returned when the task stops while waiting, when a fieldbus transmitter is
        /// offline, or when no usable value was read. Null is also returned when the channel is
        /// missing or the unit type matches none of the four transmitter types.
        /// </summary>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            CollectionDataBase result = null;
            var dut = dutPanel.UUTInfo as TemperatureTransmitterInfo;

            if (dutPanel.IsTDAPDevice)
            {
                #region TDAP mode
                // Polls every 100 ms until the panel's live-data timestamp is later than the
                // moment this read started, so the value taken is a fresh sample and not one
                // received before the call. The loop ends once a newer sample has arrived, or
                // returns no sample when the task is no longer running.
                var timeout = DateTime.Now; while (true) { if (dutPanel.LiveDataTime > timeout) break; if (!this.IsContinueRunningTask()) return null; Thread.Sleep(100); }
                // The TDAP sample comes from the panel's live-data fields, not from an instrument
                // query, so no channel or gear is needed in this mode.
                result = new CollectionDataBase(dutPanel);
                result.ElectricalValue = new PhysicalQuantity(dutPanel.UUTLiveData, dutPanel.UUTLiveDataUnit);
                if (!result.ElectricalValue.IsEmpty())
                    result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                #endregion
            }
            else
            {
                #region 正常模式
                // A general transmitter is always read through its measuring channel; there is no
                // fieldbus path here.
                if (dutPanel.UUTInfo.SubUUTType.UUTTypeID == SubUUTTypeConstant.T_TRANSMITTER_GENERAL)//热电偶输入的信号，先由热电偶转器件转换成mv，采集器件采集到调理器直接得到温度值
                {
                    if (dutPanel.ChannelInfo != null)//如果非控制模式，那么控制参数总是为null
                    {
                        var getData = this.GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);

                        // The channel read can return either a data-acquisition wrapper, whose
                        // ChannelData holds the quantity, or a bare PhysicalQuantity; any other
                        // result leaves result null.
                        if (getData is DataAcquisitionChannelData)
                        {
                            result = new CollectionDataBase(dutPanel);
                            result.ElectricalValue = (getData as DataAcquisitionChannelData).ChannelData;
                            if (!result.ElectricalValue.IsEmpty())
                                result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                        }
                        else if (getData is PhysicalQuantity)
                        {
                            result = new CollectionDataBase(dutPanel);
                            result.ElectricalValue = getData as PhysicalQuantity;
                            if (!result.ElectricalValue.IsEmpty())
                                result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                        }
                    }
                }
                else if (dutPanel.UUTInfo.SubUUTType.UUTTypeID == SubUUTTypeConstant.T_TRANSMITTER_HART)
                {
                    if (dutPanel.ChannelInfo != null)//如果非控制模式，那么控制参数总是为null
                    {
                        // Only a HART measuring gear is read over the bus; any other gear on a
                        // HART transmitter falls back to the plain channel read in the else
                        // branch.
                        if (dutPanel.ChannelInfo.Gear is HARTMeasuringGear)
                        {
                            IFieldbusTransmitter fd = (this.GetMyWorkingMultimeter().CommInstance as IFieldbusTransmitter);
                            if (fd != null)
                            {
                                // An offline transmitter ends the whole calibration, not just this
                                // reading. The error is shown synchronously, the status is set to
                                // Stopping, calibration is stopped, and null is returned so the
                                // caller records nothing.
                                if (!fd.IsTransmitterOnline(dutPanel.UUTInfo.SubUUTType.UUTTypeID))
                                {
                                    DispatcherInvoke(new Action(() => 
                                    {
                                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICEOFFLINE");
                                    }));
                                    this.ProgramStatus = TemperatureTestProgramStatus.Stopping;
                                    StopCalibration(false,false,true);
                                    return null;
                                }
                                IHARTTransmitter hart = fd as IHARTTransmitter;
                                if (hart != null)
                                {
                                    // Waits for the channel reading delay of the current set
                                    // point's collection profile before querying, so the bus value
                                    // has time to settle.
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                                    // Reads the process item configured on the unit, which may
                                    // differ from the primary variable; an empty value leaves
                                    // result null.
                                    var telectricalValue = hart.GetHARTProcessValue(dut.HARTProcessItem.ID);
                                    if (!telectricalValue.IsEmpty())
                                    {
                                        result = new CollectionDataBase(dutPanel);
                                        result.ElectricalValue = telectricalValue;
                                        if (!result.ElectricalValue.IsEmpty())
                                            result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dutPanel.ChannelInfo != null)//如果非控制模式，那么控制参数总是为null
                            {
                                var getData = this.GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);

                                if (getData is DataAcquisitionChannelData)
                                {
                                    result = new CollectionDataBase(dutPanel);
                                    result.ElectricalValue = (getData as DataAcquisitionChannelData).ChannelData;
                                    if (!result.ElectricalValue.IsEmpty())
                                        result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                }
                                else if (getData is PhysicalQuantity)
                                {
                                    result = new CollectionDataBase(dutPanel);
                                    result.ElectricalValue = getData as PhysicalQuantity;
                                    if (!result.ElectricalValue.IsEmpty())
                                        result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                }
                            }
                        }
                    }
                }
                else if (dutPanel.UUTInfo.SubUUTType.UUTTypeID == SubUUTTypeConstant.T_TRANSMITTER_FF)
                {
                    if (dutPanel.ChannelInfo != null)//如果非控制模式，那么控制参数总是为null
                    {
                        // The Foundation Fieldbus path works like the HART one, but always reads
                        // the primary value rather than a configured item.
                        if (dutPanel.ChannelInfo.Gear is FFMeasuringGear)
                        {
                            IFieldbusTransmitter fd = (this.GetMyWorkingMultimeter().CommInstance as IFieldbusTransmitter);
                            if (fd != null)
                            {
                                if (!fd.IsTransmitterOnline(dutPanel.UUTInfo.SubUUTType.UUTTypeID))
                                {
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICEOFFLINE");
                                    }));
                                    this.ProgramStatus = TemperatureTestProgramStatus.Stopping;
                                    StopCalibration(false, false, true);
                                    return null;
                                }
                                // If the bus instance is not an IFFTransmitter, nothing is read
                                // and null is returned even though the transmitter is online.
                                IFFTransmitter ff = fd as IFFTransmitter;
                                if (ff != null)
                                {
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                                    var telectricalValue = ff.GetFFProcessValue(FoundationFieldbus.PRIMARY_VALUE.ID);
                                    if (!telectricalValue.IsEmpty())
                                    {
                                        result = new CollectionDataBase(dutPanel);
                                        result.ElectricalValue = telectricalValue;
                                        if (!result.ElectricalValue.IsEmpty())
                                            result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dutPanel.ChannelInfo != null)//如果非控制模式，那么控制参数总是为null
                            {
                                var getData = this.GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);

                                if (getData is DataAcquisitionChannelData)
                                {
                                    result = new CollectionDataBase(dutPanel);
                                    result.ElectricalValue = (getData as DataAcquisitionChannelData).ChannelData;
                                    if (!result.ElectricalValue.IsEmpty())
                                        result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                }
                                else if (getData is PhysicalQuantity)
                                {
                                    result = new CollectionDataBase(dutPanel);
                                    result.ElectricalValue = getData as PhysicalQuantity;
                                    if (!result.ElectricalValue.IsEmpty())
                                        result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                }
                            }
                        }
                    }
                }
                else if (dutPanel.UUTInfo.SubUUTType.UUTTypeID == SubUUTTypeConstant.T_TRANSMITTER_PROFIBUS)
                {
                    if (dutPanel.ChannelInfo != null)//如果非控制模式，那么控制参数总是为null
                    {
                        // The Profibus PA path always reads the first transducer block's primary
                        // value and otherwise follows the HART and FF paths.
                        if (dutPanel.ChannelInfo.Gear is PAMeasuringGear)
                        {
                            IFieldbusTransmitter fd = (this.GetMyWorkingMultimeter().CommInstance as IFieldbusTransmitter);
                            if (fd != null)
                            {
                                if (!fd.IsTransmitterOnline(dutPanel.UUTInfo.SubUUTType.UUTTypeID))
                                {
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICEOFFLINE");
                                    }));
                                    this.ProgramStatus = TemperatureTestProgramStatus.Stopping;
                                    StopCalibration(false, false, true);
                                    return null;
                                }
                                IProfibusTransmitter pf = fd as IProfibusTransmitter;
                                if (pf != null)
                                {
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                                    var telectricalValue = pf.GetProfibusProcessValue(Profibus.TRANS1_PRIMARY_VALUE.ID);
                                    if (!telectricalValue.IsEmpty())
                                    {
                                        result = new CollectionDataBase(dutPanel);
                                        result.ElectricalValue = telectricalValue;
                                        if (!result.ElectricalValue.IsEmpty())
                                            result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dutPanel.ChannelInfo != null)//如果非控制模式，那么控制参数总是为null
                            {
                                var getData = this.GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);

                                if (getData is DataAcquisitionChannelData)
                                {
                                    result = new CollectionDataBase(dutPanel);
                                    result.ElectricalValue = (getData as DataAcquisitionChannelData).ChannelData;
                                    if (!result.ElectricalValue.IsEmpty())
                                        result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                }
                                else if (getData is PhysicalQuantity)
                                {
                                    result = new CollectionDataBase(dutPanel);
                                    result.ElectricalValue = getData as PhysicalQuantity;
                                    if (!result.ElectricalValue.IsEmpty())
                                        result.TemperatureValue = PhysicalQuantity.CreateRightInstance(dut.OutputSignalToTemperature(result.ElectricalValue.Value), dut.MeasureRange.Unit.ToString());
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            return result;
        }

        /// <summary>
        /// After the base setup for the point, panels whose transmitter has an electrical output
        /// are marked for automatic reading of unit data. The flag is set on the dispatcher thread.
        /// Every panel's UUTInfo is assumed to be a TemperatureTransmitterInfo here; the cast is
        /// not checked.
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            base.InitCollectData(point);
            DispatcherInvoke(new Action(() =>
            {
                foreach (var t in this.DUTTestPanelList)
                {
                    if ((t.UUTInfo as TemperatureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                    {
                        t.SupportAutoReadingDutData = true;
                    }
                }
            }));
        }

        /// <summary>
        /// The base collection process runs first and the collected data is checked after it; the
        /// order matters because the check works on what was just collected.
        /// </summary>
        public override void VerifyCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            base.VerifyCollectDataProcess(point);
            base.VerifyCollectData(point);
        }

        /// <summary>
        /// Fills the panels with simulated readings for one cycle instead of reading instruments.
        /// Odd cycles are up-strokes: the reference panel is filled first, then the units in list
        /// order. Even cycles are down-strokes: the units are filled in reverse order, then the
        /// reference and cool-end panels. The task-running check is repeated between steps so a
        /// stop request takes effect within one panel.
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_DeveloperMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            //按恰当的时机，读取数据库温源的温度
            if (currentCycle % 2 == 1)//上行
            {
                if (!this.IsContinueRunningTask()) { return; }
                if (this.CoolTestDataPanel.IsNeedConfigChannel)
                {
                    // The external cold-junction temperature is read only when the cool-end panel
                    // needs a configured channel, before any simulated values are built.
                    ReadExternalCJCTemperature();
                }
                if (!this.IsContinueRunningTask()) { return; }
                DispatcherInvoke(new Action(() =>
                {
                    DispatcherSleeper.Sleep(3);
                    var lid = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    TSensorConverterBase sc = TSensorConverterHelper.GetReferenceSensorConversion(lid);
                    // Simulated reference EMF is the reference sensor's TtoE at the set point, or
                    // 25.1 when no converter exists for the sensor's technical indicator. A random
                    // value in [0, 1) is added when the reading is built.
                    double schmmv = sc == null ? 25.1 : sc.TtoE(new Temperature(point.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(point.Unit)));

                    CollectionDataBase dataOfReference = null;
                    if (this.StandardTestDataPanel.IsTC)
                    {
                        dataOfReference = new CollectionDataTC(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + schmmv, "V"),
                            this.CoolendTemperature);
                        // For a thermocouple reference, the electrical value is rebuilt as the
                        // set-point EMF plus the EMF of the cool-end temperature, or that EMF plus
                        // 0.1 without a converter. This replaces the randomised value passed to
                        // the constructor.
                        double v = sc == null ? (schmmv + 0.1) : (schmmv + sc.TtoE((dataOfReference as CollectionDataTC).CoolTempValue.Value));
                        dataOfReference.ElectricalValue = PhysicalQuantity.CreateRightInstance(v, "V");
                    }
                    else
                    {
                        dataOfReference = new CollectionDataBase(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + schmmv, "V"));
                    }
                    // The simulated standard temperature is the current temperature plus a random
                    // offset in [0, 1). It is stored both on the reading and in
                    // StandardTemperature, which later steps of the cycle read.
                    dataOfReference.TemperatureValue = this.StandardTemperature = new Temperature(this.CurrentTemperature.Value + new Random().NextDouble(), Selbera.Domain.Unit.Parse(this.CurrentSetPoint.Unit));
                    this.StandardTestDataPanel.CollectDataList.Add(dataOfReference);
                }));
                for (int index = 0; index < this.DUTTestPanelList.Count; index++)
                {
                    if (!this.IsContinueRunningTask()) { return; }
                    // Units not being calibrated at this point are skipped, so their lists gain no
                    // entry for this cycle.
                    if (!this.DUTTestPanelList[index].IsCalibrating(point)) { continue; }
                    
                    var citem = this.DUTTestPanelList[index].CalTask.CalProfile.GetTestItem(point);
                    if (citem.SetPointConfigDicts != null && citem.SetPointConfigDicts.ContainsKey(point.InnerID))
                        if (!citem.SetPointConfigDicts[point.InnerID].Contains(this.DUTTestPanelList[index].UUTInfo.UUTID))//如果没有配置该点位的数据，那么不进行输出。
                            continue;
                    DispatcherSleeper.Sleep(3);
                    //用虚拟值替代真实值
                    var _point = this.DUTTestPanelList[index].UUTInfo as TemperatureTransmitterInfo;
                    // Signal span is taken as an absolute value, so a reversed output with URV
                    // below LRV still gives a positive span in the linear map below.
                    var signalSpan = Math.Abs(_point.OutputSignal.URV - _point.OutputSignal.LRV);//传感器电信号量程
                    var temperatureSpan = _point.MeasureRange.GetSpan();//传感器温度量程
                    // Linear map from the set point to the expected output signal. For example,
                    // with an output of 4 to 20 mA (signalSpan = 16) over a range of 0 to 100 (temperatureSpan =
                    // 100), a set point of 25 gives 16 / 100 * 25 + 4 = 8 mA.
                    var srealov = signalSpan / temperatureSpan * (point.SetPoint - _point.MeasureRange.Lower.Value) + _point.OutputSignal.LRV;
                    // A random offset in [0, 1) in the output unit is added to the expected signal
                    // so repeated cycles do not produce identical values.
                    var srealv = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + srealov, _point.OutputSignal.Unit);
                    CollectionDataBase collectData = new CollectionDataBase(this.DUTTestPanelList[index], currentCycle, srealv);
                    collectData.TemperatureValue = PhysicalQuantity.CreateRightInstance(srealv.Value * signalSpan / temperatureSpan, _point.MeasureRange.Unit);
                    // The reading is added on the dispatcher thread, as every change to a
                    // collection list in this method is.
                    DispatcherInvoke(new Action(() =>
                        {
                            this.DUTTestPanelList[index].CollectDataList.Add(collectData);
                        }));
                        
                }
            }
            else
            {
                if (!this.IsContinueRunningTask()) return;
                if (this.CoolTestDataPanel.IsNeedConfigChannel)
                {
                    ReadExternalCJCTemperature();
                }
                
                // The down-stroke walks the units in reverse order, mirroring the up-stroke order.
                for (int index = this.DUTTestPanelList.Count - 1; index >= 0; index--)
                {
                    if (!this.IsContinueRunningTask()) return;
                    if (!this.DUTTestPanelList[index].IsCalibrating(point)) { continue; }
                    DispatcherSleeper.Sleep(3);
                    var _point = this.DUTTestPanelList[index].UUTInfo as TemperatureTransmitterInfo;
                    var signalSpan = Math.Abs(_point.OutputSignal.URV - _point.OutputSignal.LRV);//传感器电信号量程
                    var temperatureSpan = _point.MeasureRange.GetSpan();//传感器温度量程
                    var srealov = signalSpan / temperatureSpan * (point.SetPoint - _point.MeasureRange.Lower.Value) + _point.OutputSignal.LRV;
                    var srealv = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + srealov, _point.OutputSignal.Unit);
                    CollectionDataBase collectData = new CollectionDataBase(this.DUTTestPanelList[index], currentCycle, srealv);
                    collectData.TemperatureValue = PhysicalQuantity.CreateRightInstance(srealv.Value * signalSpan / temperatureSpan, _point.MeasureRange.Unit);
                    DispatcherInvoke(new Action(() =>
                        {
                            this.DUTTestPanelList[index].CollectDataList.Add(collectData);
                        }));
                        
                }
                
                if (!this.IsContinueRunningTask()) return;
                // On the down-stroke, the reference reading is taken after the units, the reverse
                // of the up-stroke. It uses the same EMF and standard-temperature simulation as
                // the up-stroke.
                DispatcherInvoke(new Action(() =>
                {
                    var lid = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    TSensorConverterBase sc = TSensorConverterHelper.GetReferenceSensorConversion(lid);
                    double schmmv = sc == null ? 25.1 : sc.TtoE(new Temperature(point.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(point.Unit)));

                    CollectionDataBase dataOfReference = null;
                    if (this.StandardTestDataPanel.IsTC)
                    {
                        dataOfReference = new CollectionDataTC(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + schmmv, "V"),
                            this.CoolendTemperature);
                        double v = sc == null ? (schmmv + 0.1) : (schmmv + sc.TtoE((dataOfReference as CollectionDataTC).CoolTempValue.Value));
                        dataOfReference.ElectricalValue = PhysicalQuantity.CreateRightInstance(v, "V");
                    }
                    else
                    {
                        dataOfReference = new CollectionDataBase(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + schmmv, "V"));
                    }
                    dataOfReference.TemperatureValue = this.StandardTemperature = new Temperature(this.CurrentTemperature.Value + new Random().NextDouble(), Selbera.Domain.Unit.Parse(this.CurrentSetPoint.Unit));
                    this.StandardTestDataPanel.CollectDataList.Add(dataOfReference);
                    DispatcherSleeper.Sleep(3);
                    // Only the down-stroke adds a cool-end reading, a random value in [0, 1) V, so
                    // the cool-end panel gets one entry per up/down pair.
                    this.CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(this.CoolTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble(), "V")));
                }));
            }
        }

        /// <summary>
        /// 存储实时测试数据
        /// </summary>
        /// <param name="dutPanel"></param>
        /// <param name="dataType"></param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Test data that is not JJF1183_2007_TestData, or is null, is ignored without error.
            var tdata = dutPanel.TestData as JJF1183_2007_TestData;
            //超量程仍然存储数据.
            if (tdata == null) return;
            // Set-point data is matched by the current set point's InnerID. If none is found, the
            // indicator item is first synchronised with the task's calibration profile, which may
            // create the entry, and the lookup is tried again.
            var spdatas = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            if (spdatas == null)
            {
                tdata.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                spdatas = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            }
            // CurrentGroupIndex is one-based: with two round-trip entries, group 2 passes the
            // Count check and selects element 1. A group beyond the count writes nothing.
            if (spdatas != null && spdatas.RoundTripSetPointData != null && spdatas.RoundTripSetPointData.Count >= this.CurrentGroupIndex)
            {
                var singleUpDownSetPointDatas = spdatas.RoundTripSetPointData[this.CurrentGroupIndex - 1];
                // The indicator data is built from the panel's collected readings, kept as the
                // panel's current set-point data, and stored into the round-trip entry. Only then
                // is the calibration record updated for the given data type, so the record sees
                // the new values.
                var sp = this.BuildSetPointIndicatorData(singleUpDownSetPointDatas, dutPanel);
                dutPanel.CurrentSetPointData = sp;
                this.SetIndicatorPointData(singleUpDownSetPointDatas, sp);
                dutPanel.SetCalRecordData(dataType);
            }
        }

        /// <summary>
        /// 变送器，存储（从采集器件中采集）实时待检点数据到调理器!
        /// </summary>
        /// <param name="spData"></param>
        /// <param name="dutPanel"></param>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Copies each collected electrical value into the set-point data's UUTData at the same
            // index; temperatures are not copied. Null readings, or readings without an electrical
            // value, are skipped and leave the existing UUTData entry unchanged. UUTData must hold
            // at least as many entries as the collection list. Data that is not transmitter
            // set-point data leaves everything untouched.
            var tspData = spData as TemperatureTransmitterSetPointData;
            if (tspData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var ds = dutPanel.CollectDataList[i];
                    if (ds != null && ds.ElectricalValue != null)
                    {
                        tspData.UUTData[i].Value = ds.ElectricalValue.Value;
                    }
                }
            }
        }
    }
}
