/*
 * Edits a temperature transmitter unit: fills the drop-down lists, restores the unit's stored
 * selections or sets defaults, and keeps output-signal fields in step with the chosen sub-type.
 * Choosing a sensor type writes its ID to the unit and reloads the calibration levels, keeping the
 * earlier level when it is still offered. When the sub-type changes, UpdateOutputSignalInfo fixes
 * the output signal type, range and unit, and the scan flag is set. IsValidData builds the output
 * signal text and filters one message out of the caller's builder. The scan command opens a dialog
 * and copies the chosen device's details into the unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// 温度变送器
    /// </summary>
    [DUTFeatureViewModel("220010")]
    public class TemperatureTransmitterFeatureViewModel : TemperatureFeatureViewModel
    {
        /// <summary>
        /// Created in the constructor and bound to ScanTemperatureTransmitter.
        /// </summary>
        public IDelegateCommand ScanTemperatureTransmitterCommand { get; private set; }

        
        private List<SignalType> _TemperatureTransmitterOutputSignalTypeList;//温度变送器 输出信号类型（下拉）
        public List<SignalType> TemperatureTransmitterOutputSignalTypeList//温度变送器 输出信号类型（下拉）
        {
            get { return _TemperatureTransmitterOutputSignalTypeList; }
            set { SetPropertyValue(ref _TemperatureTransmitterOutputSignalTypeList, value, () => TemperatureTransmitterOutputSignalTypeList); }
        }

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// Gets or sets the output signal unit list.
        /// </summary>
        /// <value>The output signal unit list.</value>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList);
            }
        }

        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, () => WireTypeList); }
        }

        /// <summary>
        /// Every set writes the unit's Name to UUT.OutputSignalUnitString, whether or not the value
        /// changed. Setting null writes an empty string.
        /// </summary>
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return _OutputSignalUnitSelectedItem; }
            set 
            { 
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, () => OutputSignalUnitSelectedItem);
                this.UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        private ObservableCollection<UUTType> _TemperatureSensorTypeList;
        public ObservableCollection<UUTType> TemperatureSensorTypeList
        {
            get { return _TemperatureSensorTypeList; }
            set { SetPropertyValue(ref _TemperatureSensorTypeList, value, () => TemperatureSensorTypeList); }
        }

        /// <summary>
        /// The unit is updated and the calibration levels are reloaded only when SetPropertyValue
        /// returns true and the value is not null. Setting null clears the selection without
        /// touching UUT.
        /// </summary>
        private UUTType _SelectedTemperatureSensorType;
        public UUTType SelectedTemperatureSensorType
        {
            get { return _SelectedTemperatureSensorType; }
            set
            {
                if (SetPropertyValue(ref _SelectedTemperatureSensorType, value, () => SelectedTemperatureSensorType))
                {
                    if (value != null)
                    {
                        UUT.TemperatureSensorTypeID = value.UUTTypeID;
                        OnSelectedTemperatureSensorChanged();
                    } 
                }
            }
        }
       

        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }

        
        /// <summary>
        /// 是否支持扫描 校验台设备
        /// </summary>
        private bool _TransmitterScannable;
        /// <summary>
        /// Recomputed in GraurationTypeChanged from the sub-type ID.
        /// </summary>
        public bool TransmitterScannable
        {
            get { return _TransmitterScannable; }
            set
            {
                SetPropertyValue(ref _TransmitterScannable, value, () => TransmitterScannable);
            }
        }

        /// <summary>
        /// Order matters here: the sensor list is filled before a sensor is selected, because the
        /// selection reloads calibration levels from the unit's current level ID.
        /// </summary>
        public TemperatureTransmitterFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            ScanTemperatureTransmitterCommand = new DelegateCommand(this.ScanTemperatureTransmitter);
          
            // Both the regular-level and full-span lists get the same six accuracy values, from
            // 0.1 to 2.5.
            SupportRegularAccuracyList.Add(0.1);
            SupportRegularAccuracyList.Add(0.2);
            SupportRegularAccuracyList.Add(0.5);
            SupportRegularAccuracyList.Add(1.0);
            SupportRegularAccuracyList.Add(1.5);
            SupportRegularAccuracyList.Add(2.5);
            SupportFullSpanAccuracyList.Add(0.1);
            SupportFullSpanAccuracyList.Add(0.2);
            SupportFullSpanAccuracyList.Add(0.5);
            SupportFullSpanAccuracyList.Add(1.0);
            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2.5);
             

            TemperatureTransmitterOutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
            // Only an Unknow type is replaced. It becomes the first general signal type, or null
            // if that list is empty.
            if (UUT.TemperatureTransimitterOutputSignalTypeObject == DomainModel.SignalType.Unknow)
                UUT.TemperatureTransimitterOutputSignalTypeObject = TemperatureTransmitterOutputSignalTypeList.FirstOrDefault();

            OutputSignalUnitList = new List<ElectricSignalUnit>
            {
                ElectricSignalUnit.mA,
                ElectricSignalUnit.Volts
            };
            
		    TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
           
            TemperatureSensorTypeList = new ObservableCollection<UUTType>();
            // Each code is passed to UUTTypeHelper.GetTemperatureUUTType, and the sub-types it
            // returns form the sensor choices.
            int[] temperatureUUTCodes = new int[] {
                200000,
                200100,
                200200
            };

            WireTypeList = RTDWireType.GetRTDWireTypes();

            // All is used only as a loop: each lambda returns true, so every code and every
            // sub-type is visited. Sub-types are appended in code order.
            temperatureUUTCodes.All(uutTypeID =>
            {
                UUTTypeHelper.GetTemperatureUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    TemperatureSensorTypeList.Add(graduationType);
                    return true;
                });

                return true;
            });

            // A stored sensor ID that matches no entry yields null, which leaves the stored ID and
            // the calibration levels as they are.
            if (TemperatureSensorTypeList.Count > 0)
            {
                if (!UUT.TemperatureSensorTypeID.HasValue)
                {
                    SelectedTemperatureSensorType = TemperatureSensorTypeList[0];
                }
                else
                {
                    SelectedTemperatureSensorType = TemperatureSensorTypeList.FirstOrDefault(t => t.UUTTypeID == UUT.TemperatureSensorTypeID);
                }
            }

            // 温度精度类型
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);

            // 温度变送器默认状态为满量程，精度为1.0
            if (UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
                UUT.ToleranceFullSpan = 1;
            }

            if (UUT.TransferFunctionObject == TransferFunction.Unknow)
                UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
            
            // 关联输出单位
            if (string.IsNullOrEmpty(UUT.OutputSignalUnit))
            {
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();
            }
            else
            {
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Where(t => t.Name == UUT.OutputSignalUnit).FirstOrDefault();
            }

            // If either bound is missing, both are reset to 4 and 20 with unit "mA". The unit
            // selection above was made before this step and is not repeated.
            if (!UUT.OutputSignalLRV.HasValue || !UUT.OutputSignalURV.HasValue)
            {
                UUT.OutputSignalLRV = 4;
                UUT.OutputSignalURV = 20;
                UUT.OutputSignalUnit = "mA";
            }
        }

        /// <summary>
        /// Does nothing without a sub-type or a unit list. Each of the four handled sub-type IDs
        /// sets the output fields its own way, and other IDs leave them unchanged.
        /// </summary>
        public void UpdateOutputSignalInfo()
        {
            if (UUT.UUTSubType == null || OutputSignalUnitList == null)
                return;
            
            if (UUT.UUTSubType.UUTTypeID == 22001010)
            {
                // Only a new unit with a null output type gets the first listed type.
                if (UUT.IsNew && TemperatureTransmitterOutputSignalTypeList != null && TemperatureTransmitterOutputSignalTypeList.Count > 0 
                    && UUT.TemperatureTransimitterOutputSignalTypeObject == null)
                    UUT.TemperatureTransimitterOutputSignalTypeObject = TemperatureTransmitterOutputSignalTypeList[0];
                
                // Temperature output reuses the input unit. Otherwise a unit is made sure to be
                // selected, defaulting to the first one, and its name is copied.
                if (UUT.TemperatureTransimitterOutputSignalTypeObject == DomainModel.SignalType.Temperature)
                    UUT.OutputSignalUnitString = UUT.InputSignalUnit;
                else
                {
                    if (OutputSignalUnitSelectedItem == null)
                        OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;
                    if (OutputSignalUnitSelectedItem != null)
                        UUT.OutputSignalUnitString = OutputSignalUnitSelectedItem.Name;
                }
            }
            else if (UUT.UUTSubType.UUTTypeID == 22001020)
            {
                // Forces an electric signal of 4 to 20 with the first listed unit, mA as built in
                // the constructor.
                UUT.TemperatureTransimitterOutputSignalTypeObject = DomainModel.SignalType.ElectricSignal;
                UUT.OutputSignalLRV = 4;
                UUT.OutputSignalURV = 20;
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;
                UUT.OutputSignalUnitString = OutputSignalUnitSelectedItem.Name;
            }
            else if (UUT.UUTSubType.UUTTypeID == 22001040
                || UUT.UUTSubType.UUTTypeID == 22001030)
            {
                // Both IDs force temperature output in the input unit.
                UUT.TemperatureTransimitterOutputSignalTypeObject = DomainModel.SignalType.Temperature;
                UUT.OutputSignalUnitString = UUT.InputSignalUnit;
            }
        }

        /// <summary>
        /// The current level object's LevelID takes priority over TMPLevelID and is read before the
        /// list is replaced. Example: if the saved level "L2" is missing from the new list, the
        /// first level is used. An empty or null list clears the level.
        /// </summary>
        void OnSelectedTemperatureSensorChanged()
        {
            string levelID = UUT.TMPLevelID;
            if (UUT.TemperatureCalibrationLevel != null)
                levelID = UUT.TemperatureCalibrationLevel.LevelID;

            UUT.CalLevelList = TemperatureUUTCalibrationLevelDAO
                .GetEnableData(UUTTypeHelper
                .GetTemperatureUUTTypeBySubUUTTypeID(SelectedTemperatureSensorType.UUTTypeID), SelectedTemperatureSensorType);

            if (UUT.CalLevelList != null && UUT.CalLevelList.Count > 0)
            {
                if (string.IsNullOrEmpty(levelID))
                {
                    UUT.TemperatureCalibrationLevel = UUT.CalLevelList[0];
                }
                else
                {
                    UUT.TemperatureCalibrationLevel = UUT.CalLevelList.FirstOrDefault(t => t.LevelID == levelID);
                    if (UUT.TemperatureCalibrationLevel == null)
                        UUT.TemperatureCalibrationLevel = UUT.CalLevelList[0];
                }
            }
            else
            {
                UUT.TemperatureCalibrationLevel = null;
            }
        }

        /// <summary>
        /// Output signal fields are updated before the scan flag is set. Unlike the indication
        /// controller override, the base implementation is not called here.
        /// </summary>
        protected override void GraurationTypeChanged()
        {
            UpdateOutputSignalInfo();
            
            // 温度变送器/隔离器 可以扫描
            TransmitterScannable = (UUT.UUTSubType.UUTTypeID == 22001020 
                || UUT.UUTSubType.UUTTypeID == 22001030
                || UUT.UUTSubType.UUTTypeID == 22001040);
        }

        /// <summary>
        /// 数据合法性验证
        /// </summary>
        public override bool IsValidData(StringBuilder errorMsg)
        {
            // Runs the base checks, then requires the sub-type to belong to the current type's
            // sub-type list. Transmitters with sensor info must also have a calibration level.
            bool isValid = base.IsValidData(errorMsg);

            // 校验各子类自己的参数
            isValid = isValid && UUT.CurrentUUTType.SubUUTTypeList.Contains(UUT.UUTSubType);

            if (UUT.IsTransmitterWithSensorInfo)
            {
                // 校验传感器分度号
                if (UUT.TemperatureCalibrationLevel == null)
                {
                    errorMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_SENSOR_LEVEL_EMPTY"));
                    isValid = false;
                }
            }

           
            // 输出信号
            if (UUT.TemperatureTransimitterOutputSignalTypeObject == DomainModel.SignalType.Temperature)
            {
                // Temperature output mirrors the input range and unit, and its display text is
                // "---".
                UUT.OutputSignalLRV = UUT.InputSignalLRV;
                UUT.OutputSignalURV = UUT.InputSignalURV;
                UUT.OutputSignalUnit = UUT.InputSignalUnit;
                UUT.OutputSignalString = "---";
            }
            else if (UUT.TemperatureTransimitterOutputSignalTypeObject == DomainModel.SignalType.ElectricSignal)
            {
                // Example: 4, 20 and "mA" give "(4~20)mA". If any part is missing, the previous
                // text is left as it was.
                if (UUT.OutputSignalLRV.HasValue && UUT.OutputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.OutputSignalUnit))
                {
                    UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
                }
            }

            // Removes every occurrence of the localized division message followed by "!\r\n",
            // wherever it came from. Comparing lengths before and after shows whether anything was
            // removed.
            int lengthBeforeReplace = errorMsg.Length;
            errorMsg.Replace(LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION") + "!\r\n", "");
            bool divisionMessageRemoved = errorMsg.Length != lengthBeforeReplace;
            // Example: if the only earlier failure was the division message and it was removed,
            // with the builder now empty and the sub-type listed, the result is true.
            if (UUT.Resolution.HasValue && UUT.Resolution >= 0 && UUT.Resolution2.HasValue && UUT.Resolution2 >= 0)
            {
                // In this branch any remaining message, an unlisted sub-type or a failure other than
                // the removed division message makes the data invalid.
                if (errorMsg.Length > 0 || !UUT.CurrentUUTType.SubUUTTypeList.Contains(UUT.UUTSubType)
                    || (!isValid && !divisionMessageRemoved))
                    return false;
                else
                    return true;
            }
            else
            {
                // A missing or negative resolution fails the data and keeps every earlier message.
                errorMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_INVALID_SCALE") + "!");
                isValid = false;
                return isValid;
            }
        }

        /// <summary>
        /// 扫描温度变送器
        /// </summary>
        private void ScanTemperatureTransmitter()
        {
            // The dialog is looked up by its string key. Nothing changes unless it returns true
            // with a selected device whose info is TemperatureTransmitterInfo.
            ScanTemperatureTransmitterViewModel tempVM = new ScanTemperatureTransmitterViewModel(UUT.UUTSubType.UUTTypeID);

            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Scan_TemperatureTransmitterView", tempVM);
            if (result.HasValue && result.Value)
            {
                if (tempVM.SelectedScanedDevice == null)
                    return;

                TemperatureTransmitterInfo tempInfo = tempVM.SelectedScanedDevice.UUTInfo as TemperatureTransmitterInfo;

                if (tempInfo != null)
                {
                    UUT.Name = tempInfo.UUTName;
                    UUT.FactoryNo = tempInfo.FactoryNo;
                    UUT.ManufacturerName = tempInfo.Manufacturer;
                    // The range and temperature unit are copied only when the scanned range is not
                    // empty. The transfer function is copied either way.
                    if (!tempInfo.MeasureRange.IsEmpty())
                    {
                        UUT.InputSignalLRV = tempInfo.MeasureRange.Lower.Value;
                        UUT.InputSignalURV = tempInfo.MeasureRange.Upper.Value;

                        UUT.TemperatureUnitObject = tempInfo.MeasureRange.Unit;
                    }
                    UUT.TransferFunctionObject = tempInfo.TransferFunction;
                }
            }
        }
        
    }
}
