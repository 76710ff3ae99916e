/*
 * Edits the device fields of a transmitter under test, fills defaults for a newly created one and
 * copies in scanned transmitter data. The constructor sets the wire-type and accuracy lists and
 * seeds defaults only when UUT.IsNew is true and IsLatestUUT is false. It then fills a missing
 * resolution and calls UUTSubTypeSelectionChanged, which sets output-signal visibility and
 * TransmitterScannable from the subtype ID. ScanTemperatureTransmitter shows a scan dialog and
 * copies the chosen device's gauge info into UUT. IsNeedUpdateCalibrationProfile compares the
 * transmitter profile's input range and unit with gauge info built from the current UUT.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// 【温度】【变送器】设备信息
    /// </summary>
    [DUTFeatureViewModelAttribute("400020")]
    public class Pro_TransmitterFeatureViewModel : Pro_InstrumentFeatureViewModelData
    {
        /// <summary>
        /// True only while the selected subtype ID is 40002020; UUTSubTypeSelectionChanged sets it.
        /// </summary>
        private bool _TransmitterScannable;

        //扫描变送器
        public Windows.Interfaces.IDelegateCommand ScanTemperatureTransmitterCommand { get; private set; }

        public bool TransmitterScannable
        {
            get
            {
                return _TransmitterScannable;
            }
            set
            {
                SetPropertyValue(ref this._TransmitterScannable, value, () => TransmitterScannable);
            }
        }

        public Pro_TransmitterFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, DomainModel.TestConfiguration.UUTConfiguration configuration) : base(dutWindowVM, uut, configuration)
        {
            ScanTemperatureTransmitterCommand = new Windows.Mvvm.DelegateCommand(ScanTemperatureTransmitter);
            WireTypeList = RTDWireType.GetRTDWireTypes();
            // ToleranceFullSpan defaults to the 0.5 entry through FirstOrDefault, so removing 0.5
            // here would make that default 0.
            AccuracyList = new List<double>() { 0.1, 0.2, 0.5, 1, 1.5, 2.5 };  //《标准》

            // 新创建的，初始化/加载 默认值
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                UUT.OutputSignalLRV = 4;
                UUT.OutputSignalURV = 20;
                UUT.Pro_OutputSignalUnit = ElectricSignalUnit.mA;
                if (string.IsNullOrEmpty(UUT.InputSignalUnit))
                {
                    UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                if (UUT.RTDWireTypeID == null) UUT.Pro_TransmitterWireType = RTDWireType.Wire2;

                if (UUT.ToleranceFullSpan == null || double.IsNaN(UUT.ToleranceFullSpan.Value)) UUT.ToleranceFullSpan = AccuracyList.FirstOrDefault(t => t == 0.5);
                // Manual creation overwrites the subtype and transfer function with the first
                // entries. Scan creation keeps the scanned values and only fills a null subtype or
                // an Unknow transfer function.
                if (!UUT.IsScanEdit)  //手动创建
                {
                    UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                    UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
                else//扫描创建
                {
                    if (UUT.UUTSubType == null) UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                    if (UUT.TransferFunctionObject == TransferFunction.Unknow) UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
            }
            // This applies to every device, new or not, but only when its resolution is still
            // null.
            UUT.UUTResolution = UUT.UUTResolution ?? ResolutionList.FirstOrDefault(t => t == 0.01);
            // Called last so that visibility and scannability reflect the subtype chosen above.
            UUTSubTypeSelectionChanged();
        }

        #region PropertyChanged

        private Visibility _IsOutputSignalVisibility;   //【输出信号URV、LRV、单位】的可见性
        public Visibility IsOutputSignalVisibility
        {
            get { return _IsOutputSignalVisibility; }
            set
            {
                SetPropertyValue(ref _IsOutputSignalVisibility, value, () => IsOutputSignalVisibility);
            }
        }

        private List<RTDWireType> _WireTypeList;//芯线列表
        public List<RTDWireType> WireTypeList
        {
            get
            {
                return _WireTypeList;
            }
            set
            {
                SetPropertyValue(ref _WireTypeList, value, () => WireTypeList);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Example: 40002020 hides the output fields and forces 4 to 20 mA; 40002010 shows them;
        /// 40002030 and 40002040 hide them without changing values. Any other ID leaves visibility
        /// unchanged. A null subtype returns early, so TransmitterScannable keeps its previous
        /// value.
        /// </summary>
        public override void UUTSubTypeSelectionChanged()
        {
            if (UUT.UUTSubType == null) return;
            // An empty output unit becomes mA for any subtype before the ID checks.
            if (UUT.Pro_OutputSignalUnit == null)
            {
                UUT.Pro_OutputSignalUnit = ElectricSignalUnit.mA;
            }
            if (UUT.UUTSubType.UUTTypeID == 40002010)
            {
                IsOutputSignalVisibility = Visibility.Visible;
            }
            else if (UUT.UUTSubType.UUTTypeID == 40002020)
            {
                IsOutputSignalVisibility = Visibility.Collapsed;
                UUT.OutputSignalLRV = 4;
                UUT.OutputSignalURV = 20;
                UUT.Pro_OutputSignalUnit = ElectricSignalUnit.mA;
            }
            else if (UUT.UUTSubType.UUTTypeID == 40002040 || UUT.UUTSubType.UUTTypeID == 40002030)
            {
                IsOutputSignalVisibility = Visibility.Collapsed;
            }
            TransmitterScannable = UUT.UUTSubType.UUTTypeID == 40002020;
        }

        public override void SetDataToUUT()
        {

        }

        /// <summary>
        /// Returns true only when the window's profile is a transmitter profile and its input URV,
        /// LRV or unit text differs from the values built from UUT. Example: profile 0 to 100,
        /// device edited to 0 to 150, gives true. Any other profile type, or none, gives false.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            var localProfile = DUTWindowVM.UUTProfile as DomainModel.Calibration.Profiles.Process.Pro_TransmittersCalibrationProfile;
            var scanTempTransInfo = new DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureTransmitterGaugeInfo(UUT);
            if (localProfile != null &&
                (localProfile.InputSignalURV != scanTempTransInfo.InputSignalURV
                 || localProfile.InputSignalLRV != scanTempTransInfo.InputSignalLRV
                 || localProfile.InputSignalUnit != scanTempTransInfo.InputSignalUnit.Display))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 扫描变送器
        /// </summary>
        private void ScanTemperatureTransmitter()
        {
            // The dialog is given the current subtype ID, so UUT.UUTSubType must be non-null when
            // this command runs.
            var scanDeviceViewModel = new Pro_ScanTemperatureTransmitterViewModel(UUT.UUTSubType.UUTTypeID);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Scan_Pro_TemperatureTransmitterView", scanDeviceViewModel, this);
            // UUT changes only when the dialog returns true and a device is selected; a cancel or
            // an empty selection leaves it untouched.
            if (result.HasValue && result.Value)
            {
                if (scanDeviceViewModel.SelectedScanedDevice == null) return;

                // Scanned info of any other type fails this cast and is ignored.
                var gaugeInfo = scanDeviceViewModel.SelectedScanedDevice.UUTInfo as DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureTransmitterGaugeInfo;
                if (gaugeInfo != null)
                {
                    UUT.Name = gaugeInfo.UUTName;
                    UUT.FactoryNo = gaugeInfo.FactoryNo;
                    UUT.ManufacturerName = gaugeInfo.Manufacturer;
                    UUT.InputSignalLRV = gaugeInfo.InputSignalLRV;
                    UUT.InputSignalURV = gaugeInfo.InputSignalURV;
                    UUT.Pro_InputSignalUnit = gaugeInfo.InputSignalUnit;
                    UUT.TransferFunctionObject = gaugeInfo.TransferFunction;
                    UUT.Pro_InputSignalTypeObject = gaugeInfo.InputSignalType;
                    UUT.OutputSignalLRV = gaugeInfo.OutputSignalLRV;
                    UUT.OutputSignalURV = gaugeInfo.OutputSignalURV;
                    // The output unit is forced to mA whatever the scan reported.
                    UUT.Pro_OutputSignalUnit = ElectricSignalUnit.mA;
                    UUT.Resolution = gaugeInfo.Resolution;
                    // This second assignment keeps the input signal type copied from the scan a
                    // few lines above and falls back to the default only when the scan gave none.
                    UUT.Pro_InputSignalTypeObject = gaugeInfo.InputSignalType ?? UUTTypeHelper.GetTemperatureSubUUTType(20020000); //信号||默认为 【热电阻mV信号】
                }
            }
        }
        #endregion
    }
}
