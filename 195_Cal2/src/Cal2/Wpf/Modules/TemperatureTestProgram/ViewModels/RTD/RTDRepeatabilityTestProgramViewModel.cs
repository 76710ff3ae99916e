/*
 * Two view models for RTD temperature calibration. The first backs a dialog that gets the
 * reference's Rtp value in one of two ways: it averages readings that the parent test program
 * collects on a background thread, or it takes a manual value prefilled from the sensor
 * certificate. OK stores the chosen value in Rtp and Cancel empties it. The second runs the
 * repeatability test program. It reads a DUT's resistance and converts it to temperature, builds
 * one cycle of random readings whose order depends on whether the cycle number is odd or even, and
 * copies collected DUT data into the repeatability record for the current set point and group.
 */
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Linq;
using System;
using System.Windows;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Selbera.Domain;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD
{
    #region RTDReferenceRtpTestViewModel
    /// <summary>
    /// Dialog model that returns the reference Rtp through the Rtp property. The caller reads Rtp
    /// after the close request; Cancel leaves it empty.
    /// </summary>
    public class UcReferenceRtpTestViewModel : ViewModel
    {
        private RTDTestProgramViewModel _RTDTestProgramVM;
        private DataAcquisitionChannelInfoBase _ChannelInfo;
        private LabDevice _Reference;
        
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand CollectCommand { get; private set; }

        public RTDTestProgramViewModel RTDTestProgramVM
        {
            get { return this._RTDTestProgramVM; }
            set { this.SetPropertyValue(ref this._RTDTestProgramVM, value, () => this.RTDTestProgramVM); }
        }

        public DataAcquisitionChannelInfoBase ChannelInfo
        {
            get { return this._ChannelInfo; }
            set { SetPropertyValue(ref this._ChannelInfo, value, () => ChannelInfo); }
        }

        public LabDevice Reference
        {
            get { return this._Reference; }
            set { SetPropertyValue(ref this._Reference, value, "Reference"); }
        }

        #region Selection Automatic Measurement or Manual Input Rtp
        
        /// <summary>
        /// Defaults to manual input. The setter raises IsEnabledOK because that property is
        /// computed from this mode and has no backing field.
        /// </summary>
        private bool _IsAutomaticMeasurement = false;
        public bool IsAutomaticMeasurement
        {
            get { return _IsAutomaticMeasurement; }
            set 
            {
                SetPropertyValue(ref _IsAutomaticMeasurement, value, () => IsAutomaticMeasurement);
                RaisePropertyChanged("IsEnabledOK");
            }
        }

        private PhysicalQuantity _AutoMeasureRtp = PhysicalQuantity.Empty;
        public PhysicalQuantity AutoMeasureRtp
        {
            get { return _AutoMeasureRtp; }
            set 
            { 
                // Null and empty values both show "---", the same text the binding string starts
                // with. Any other value shows its own string form.
                if (value == null || value.IsEmpty())
                    AutoMeasureRtpBindingString = "---";
                else
                    AutoMeasureRtpBindingString = value.ToString();

                SetPropertyValue(ref _AutoMeasureRtp, value, () => AutoMeasureRtp);
                RaisePropertyChanged("IsEnabledOK");
            }
        }

        private string _AutoMeasureRtpBindingString = "---";
        public string AutoMeasureRtpBindingString
        {
            get { return _AutoMeasureRtpBindingString; }
            set { SetPropertyValue(ref _AutoMeasureRtpBindingString, value, () => AutoMeasureRtpBindingString); }
        }

        /// <summary>
        /// Starts at 0, so OK is enabled in manual mode until the constructor prefills a
        /// certificate value or the user enters NaN.
        /// </summary>
        private double _ManualInputRtp;
        public double ManualInputRtp
        {
            get { return _ManualInputRtp; }
            set 
            {
                SetPropertyValue(ref _ManualInputRtp, value, () => ManualInputRtp);
                RaisePropertyChanged("IsEnabledOK");
            }
        }

        private PhysicalQuantity _Rtp;
        public PhysicalQuantity Rtp
        {
            get { return _Rtp; }
            set 
            {
                SetPropertyValue(ref _Rtp, value, () => Rtp);
            }
        }

        private string _CertificateValue;
        public string CertificateValue
        {
            get { return _CertificateValue; }
            set { SetPropertyValue(ref _CertificateValue, value, () => CertificateValue); }
        }

        /// <summary>
        /// Checks only the input that belongs to the current mode. In automatic mode with nothing
        /// collected yet it returns false. In manual mode any number, including 0, enables OK, and
        /// only NaN disables it.
        /// </summary>
        public bool IsEnabledOK
        {
            get
            {
                bool isEnabled = false;

                if (IsAutomaticMeasurement)
                    isEnabled = !AutoMeasureRtp.IsEmpty();
                else
                    isEnabled = !Double.IsNaN(ManualInputRtp);

                return isEnabled;
            }
        }
        #endregion

        public UcReferenceRtpTestViewModel(RTDTestProgramViewModel vm, DataAcquisitionChannelInfoBase channelInfo, LabDevice reference)
        {
            RTDTestProgramVM = vm;
            ChannelInfo = channelInfo;
            Reference = reference;
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            CollectCommand = new DelegateCommand(ReadRefValue);

            //获取铂电阻的证书值
            var sprtTech = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            // Only an SPRT indicator supplies a certificate Rtp. For other sensors
            // CertificateValue stays null and the manual input stays at 0.
            if (sprtTech != null)
            {
                CertificateValue = string.Format("{0}{1}", sprtTech.Rtp, Reference.ElectricUnitString);
                ManualInputRtp = sprtTech.Rtp;
            }
        }

        /// <summary>
        /// Kept in a field so Cancel can stop a collection that is still running.
        /// </summary>
        private System.Threading.Thread collectThread;

        /// <summary>
        /// Collection runs on a background thread so the dialog stays responsive. IsBackground
        /// stops the thread from keeping the process alive after the UI closes.
        /// </summary>
        public void ReadRefValue()//线程
        {
            collectThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReadReferenceRtpValue));
            collectThread.Name = "collectThread";
            collectThread.IsBackground = true;
            collectThread.Start();
        }

        /// <summary>
        /// Asks the parent program to take the reading, then averages the electrical values in the
        /// standard panel's list. It does this only when every entry has a value. The result is
        /// rounded to the panel's decimal digits; for example, 25.1002 and 25.1004 average to
        /// 25.1003, which becomes 25.100 with three digits. If any entry is empty, AutoMeasureRtp
        /// keeps its previous value.
        /// </summary>
        public void ReadReferenceRtpValue()
        {
            RTDTestProgramVM.ReadReferenceRtpValue();
            var list = RTDTestProgramVM.StandardTestDataPanel.CollectDataList;
            if (list != null && list.All(t => !t.ElectricalValue.IsEmpty()))
            {
                double value = DecimalDigitsRound.RoundDouble(list.Select(t => t.ElectricalValue.Value).Average(), RTDTestProgramVM.StandardTestDataPanel.DecimalDigits);
                AutoMeasureRtp = PhysicalQuantity.CreateRightInstance(value, Reference.ElectricUnit);
            }
        }

        /// <summary>
        /// The automatic value was already rounded during collection. The manual value is rounded
        /// here to the same digits and wrapped in the reference's electric unit, so both paths give
        /// comparable quantities.
        /// </summary>
        public void OK()
        {
           
            if (IsAutomaticMeasurement)
                Rtp = AutoMeasureRtp;
            else
                Rtp = PhysicalQuantity.CreateRightInstance(DecimalDigitsRound.RoundDouble(ManualInputRtp, RTDTestProgramVM.StandardTestDataPanel.DecimalDigits), Reference.ElectricUnit);

            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Stops a collection still in progress before closing. Setting Rtp to empty lets the
        /// caller tell a cancelled dialog apart from an accepted one.
        /// </summary>
        public void Cancel()
        {
            if (collectThread != null && collectThread.IsAlive)
            {
                collectThread.Abort();
            }
            Rtp = PhysicalQuantity.Empty;
            this.RaiseCloseRequest(false);
        }
    }
    #endregion

    #region RTDRepeatabilityTestProgramVMClass
    /// <summary>
    /// NonShared gives every import its own instance, so per-run state such as the current set
    /// point and group is not shared between test programs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_RTDRepeatabilityTestProgramVM")]
    public class RTDRepeatabilityTestProgramViewModel : RepeatabilityTestProgramViewModelBase
    {
        #region RTDRepeatabilityTestProgramVMProperty
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_RTD_Repeatability_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_RTD_Repeatability_TestProgramUserControl_ListView"; }
        }

        /// <summary>
        /// Must match the cast in WriteCurrentSetPointDataToTestData; otherwise that method finds
        /// no test data and returns early.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(RTD_RepeatabilityTestData); }
        }

        public override TemperatureTestType TemperatureTestType
        {
            get { return TemperatureTestType.Repeatability; }
        }
        #endregion

        /// <summary>
        /// Reads the DUT only when its panel has a channel configured, passing the RTD wire type
        /// and present measuring gear. Without a channel it returns null. When the reading has an
        /// electrical value and the RTD has a converter, the temperature is filled in using the
        /// current set point's calibration unit.
        /// </summary>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            var info = dutPanel.UUTInfo as RTDInfo;
            CollectionDataRTD read = null;
            if (dutPanel.ChannelInfo != null)
            {
                read = ReadRTDElectricy(info.WireType, dutPanel, dutPanel.ChannelInfo, null, info.PresentMeasuringGear);
            }
            if (read != null && read.ElectricalValue != null)
            {
                var converter = (dutPanel.UUTInfo as RTDInfo).GetConverter();
                if (converter != null)
                {
                    read.TemperatureValue = converter.EtoT(read.ElectricalValue.Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                }
            }
            return read;
        }

        #region RTDRepeatabilityTestProgramVM Sequence Method
        #region 数据采集自动处理
        /// <summary>
        /// Odd cycles (1, 3, …) collect in increasing order: the reference first, then the DUTs
        /// from first to last. Even cycles reverse that, with DUTs from last to first, then the
        /// reference and the external cool reading. IsContinueRunningTask is checked before each
        /// step, so a stop request can end the cycle part way through and leave some panels without
        /// a reading for it.
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_DeveloperMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            bool isIncreament = ((currentCycle % 2) == 1);
            if (isIncreament)
            {
                //递增                
                if (!IsContinueRunningTask())
                    return;
                
                // The external cold-end temperature is read only when the cool panel needs a
                // configured channel.
                if (this.CoolTestDataPanel.IsNeedConfigChannel) 
                    ReadExternalCJCTemperature();
                if (!IsContinueRunningTask())
                    return;

                 // The reference reading is built and added inside DispatcherInvoke, so the
                 // standard panel's list changes on the dispatcher thread.
                 DispatcherInvoke(() =>
                {
                    DispatcherSleeper.Sleep(3);
                    var techIndi = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    var conver = TSensorConverterHelper.GetReferenceSensorConversion(techIndi);

                    // The base value is the reference converter's electrical value at the set
                    // point temperature, or the fixed 25.1 when no conversion is found. Each
                    // reading adds a random offset in [0, 1) to this base.
                    double time = conver == null ? 25.1 : conver.TtoE(new Temperature(point.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(point.Unit)));

                    CollectionDataBase standCollect = null;
                    // For a thermocouple reference the electrical value is replaced by the base
                    // plus the converted cold-end temperature, or base plus 0.1 without a
                    // converter. With a base of 25.1 and no converter, this gives 25.2 V.
                    if (StandardTestDataPanel.IsTC)
                    {
                        standCollect = new CollectionDataTC(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "V"), CoolendTemperature);
                        double coolTime = conver == null ? time + 0.1 : time + conver.TtoE((standCollect as CollectionDataTC).CoolTempValue.Value);
                        (standCollect as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(coolTime, "V");
                    }
                    else
                    {
                        standCollect = new CollectionDataBase(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "V"));
                    }
                    // A single Temperature object, the current temperature plus a random offset in
                    // the set point unit, becomes both the reading's temperature and
                    // StandardTemperature.
                    standCollect.TemperatureValue = StandardTemperature = new Temperature(CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(CurrentSetPoint.Unit));
                    this.StandardTestDataPanel.CollectDataList.Add(standCollect);
                });

                for (int i = 0; i < DUTTestPanelList.Count; i++)
                {
                    if (!IsContinueRunningTask())
                        return;
                    // Skips DUTs that are not calibrating this point. It also skips DUTs excluded
                    // by the set point config, meaning the dictionary has an entry for this
                    // point's InnerID that does not list the UUT's ID. A missing dictionary or
                    // entry includes every DUT.
                    if (!DUTTestPanelList[i].IsCalibrating(point))
                        continue;
                    var dutItem = DUTTestPanelList[i].CalTask.CalProfile.GetTestItem(point);
                    if (dutItem.SetPointConfigDicts != null && dutItem.SetPointConfigDicts.ContainsKey(point.InnerID) && (!dutItem.SetPointConfigDicts[point.InnerID].Contains(DUTTestPanelList[i].UUTInfo.UUTID)))
                        continue;
                    DispatcherSleeper.Sleep(3);
                    var conver = (DUTTestPanelList[i].UUTInfo as RTDInfo).GetConverter();
                    // The DUT base is its converter's resistance at the set point, or the fixed
                    // 100.0 without a converter. Ra and Rb get separate random offsets, and
                    // ElectricalValue takes Ra.
                    double time = conver == null ? 100.0 : conver.TtoE(new Temperature(point.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(point.Unit)));
                    PhysicalQuantity ra = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "Ω");
                    PhysicalQuantity rb = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "Ω");
                    var collectData = new CollectionDataRTD(DUTTestPanelList[i], currentCycle, ra, rb);
                    collectData.ElectricalValue = ra;
                    // The DUT list is changed on the dispatcher thread, the same as the reference
                    // list.
                    DispatcherInvoke(() =>
                    {
                        DUTTestPanelList[i].CollectDataList.Add(collectData);

                    });
                }
            }
            else
            {
                //递减
                if (!IsContinueRunningTask())
                    return;
                
                if (this.CoolTestDataPanel.IsNeedConfigChannel) 
                    ReadExternalCJCTemperature();

                // In this branch only IsCalibrating filters DUTs; the set point config dictionary
                // is not consulted.
                for (int i = DUTTestPanelList.Count - 1; i >= 0; i--)
                {
                    if (!IsContinueRunningTask())
                        return;
                    if (!DUTTestPanelList[i].IsCalibrating(point))
                        continue;
                    DispatcherSleeper.Sleep(3);
                    var conver = (DUTTestPanelList[i].UUTInfo as RTDInfo).GetConverter();
                    double time = conver == null ? 100.0 : conver.TtoE(new Temperature(point.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(point.Unit)));
                    PhysicalQuantity ra = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "Ω");
                    PhysicalQuantity rb = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "Ω");
                    var collectData = new CollectionDataRTD(DUTTestPanelList[i], currentCycle, ra, rb);
                    collectData.ElectricalValue = ra;
                    DispatcherInvoke(() =>
                    {
                        DUTTestPanelList[i].CollectDataList.Add(collectData);
                    });
                }

                if (!IsContinueRunningTask())
                    return;
                // The reference reading is taken after the DUTs. In this branch the cool panel
                // also gets a reading, a random value in [0, 1) V.
                DispatcherInvoke(() =>
                {
                    var techIndi = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    var conver = TSensorConverterHelper.GetReferenceSensorConversion(techIndi);
                    double time = conver == null ? 25.1 : conver.TtoE(new Temperature(point.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(point.Unit)));
                    CollectionDataBase standCollect = null;
                    if (StandardTestDataPanel.IsTC)
                    {
                        standCollect = new CollectionDataTC(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "V"), CoolendTemperature);
                        double coolTime = conver == null ? time + 0.1 : time + conver.TtoE((standCollect as CollectionDataTC).CoolTempValue.Value);
                        (standCollect as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(coolTime, "V");
                    }
                    else
                    {
                        standCollect = new CollectionDataBase(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + time, "V"));
                    }
                    standCollect.TemperatureValue = StandardTemperature = new Temperature(CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(CurrentSetPoint.Unit));
                    this.StandardTestDataPanel.CollectDataList.Add(standCollect);

                    DispatcherSleeper.Sleep(3);
                    //外接测量
                    this.CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(this.CoolTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble(), "V")));
                });
            }
        }
        #endregion
        #endregion

        #region 数据写入

        /// <summary>
        /// Finds the repeatability data for the current set point by InnerID. If none is found, it
        /// syncs once with the DUT's calibration profile and searches again. CurrentGroupIndex is
        /// 1-based, so group 2 reads RoundTripSetPointData[1]. The method returns when there are
        /// fewer round-trip entries than the group index. The built indicator data is stored on the
        /// panel before SetIndicatorPointData and SetCalRecordData run on it.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var testData = dutPanel.TestData as RTD_RepeatabilityTestData;
            if (testData == null)
                return;
            var item = testData.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (item == null)
            {
                testData.TestItemOfRepeatability.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                item = testData.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }
            if (item == null || item.RoundTripSetPointData == null || item.RoundTripSetPointData.Count < CurrentGroupIndex)
                return;
            var dutItem = item.RoundTripSetPointData[CurrentGroupIndex - 1];
            var baseItem = BuildSetPointIndicatorData(dutItem, dutPanel);
            dutPanel.CurrentSetPointData = baseItem;
            SetIndicatorPointData(dutItem, baseItem);
            dutPanel.SetCalRecordData(dataType);
        }
        
        /// <summary>
        /// Copies the collected RTD readings into slots with the same index. Reading i fills
        /// UUTData[i], Ra[i] and Rb[i], so those arrays must hold at least DataCount entries.
        /// Readings of other types, and null values, leave their slots unchanged without shifting
        /// later indices.
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var rtpItem = spData as RTDSetPointData;
            if (rtpItem == null || dutPanel == null || dutPanel.CollectDataList == null)
                return;
            for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                var collect = dutPanel.CollectDataList[i] as CollectionDataRTD;
                if (collect != null)
                {
                    if(collect.ElectricalValue != null)
                        rtpItem.UUTData[i].Value = collect.ElectricalValue.Value;
                    if (collect.Ra != null)
                        rtpItem.Ra[i].Value = collect.Ra.Value;
                    if (collect.Rb != null)
                        rtpItem.Rb[i].Value = collect.Rb.Value;
                }
            }
        }
        #endregion
    }
    #endregion
}
