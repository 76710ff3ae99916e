/*
 * View model for feature "100300" that drives transmitter editing. It exposes lookup lists for
 * transfer function, output signal type, electrical unit, supply type and HART process item, and
 * it keeps the UUT's output signal, power supply and resolution unit consistent with the chosen
 * subtype. The constructor fills the lookup lists. Initialize then fills defaults on the UUT and
 * finishes by calling UUTSubTypeSelectionChanged, restoring the saved power supply value
 * afterwards. Changes of subtype, supply type and HART item each go through their own handler.
 * IsValidData also builds the UUT's output signal text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModelAttribute("100300")]
    public class PressureTransmitterFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        #region 属性及Command
        private bool _IsShowPowerSupply;
        /// <summary>
        /// True when the subtype's type ID is 10030010. It is set by Initialize and by
        /// UUTSubTypeSelectionChanged.
        /// </summary>
        public bool IsShowPowerSupply
        {
            get
            {
                return _IsShowPowerSupply;
            }
            set
            {
                base.SetPropertyValue<bool>(ref _IsShowPowerSupply, value, "IsShowPowerSupply");
            }
        }

        private bool _IsHartTransmitter;
        /// <summary>
        /// True when the subtype's type ID is 10030020. While it is true, ResolutionUnit follows
        /// the HART process item instead of the output unit text.
        /// </summary>
        public bool IsHartTransmitter
        {
            get
            {
                return _IsHartTransmitter;
            }
            set
            {
                base.SetPropertyValue<bool>(ref _IsHartTransmitter, value, "IsHartTransmitter");
            }
        }


        private List<SignalType> _PressureTransmitterOutputSignalTypeList;
        public List<SignalType> PressureTransmitterOutputSignalTypeList
        {
            get { return _PressureTransmitterOutputSignalTypeList; }
            set
            {
                base.SetPropertyValue<List<SignalType>>(ref _PressureTransmitterOutputSignalTypeList, value, "PressureTransmitterOutputSignalTypeList");
            }
        }

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get
            {
                return _OutputSignalUnitList;
            }
            set
            {
                base.SetPropertyValue<List<ElectricSignalUnit>>(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get
            {
                return _OutputSignalUnitSelectedItem;
            }
            // Besides raising the change notification, setting the selection writes its Name to
            // UUT.OutputSignalUnitString, or an empty string for null, so the UUT text stays in
            // step with the selection.
            set
            {
                base.SetPropertyValue<ElectricSignalUnit>(ref _OutputSignalUnitSelectedItem, value, "OutputSignalUnitSelectedItem");

                this.UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                base.SetPropertyValue<List<TransferFunction>>(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }

        private List<PressureTransmitterSupplyType> _SupplyTypeList;
        public List<PressureTransmitterSupplyType> SupplyTypeList
        {
            get
            {
                return _SupplyTypeList;
            }
            set
            {
                base.SetPropertyValue<List<PressureTransmitterSupplyType>>(ref _SupplyTypeList, value, "SupplyTypeList");
            }
        }

        private List<HART> _HARTItemsList;
        public List<HART> HARTItemsList
        { 
            get
            {
                return _HARTItemsList;
            }
            set
            {
                base.SetPropertyValue<List<HART>>(ref _HARTItemsList, value, "HARTItemsList");
            }
        }

        private string _ResolutionUnit;
        /// <summary>
        /// Unit text shown with the resolution. It is the output unit text, or for HART
        /// transmitters the input unit, "%" or the electrical unit name, depending on the process
        /// item.
        /// </summary>
        public string ResolutionUnit
        {
            get
            {
                return _ResolutionUnit;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ResolutionUnit, value, "ResolutionUnit");
            }
        }

        /// <summary>
        /// The power value is editable when no supply type is set or when its ID is above 20: ID 21
        /// allows edits and ID 20 does not. This is computed rather than stored, so
        /// PressureTransimitterPowerSupplyTypeChanged raises its notification by hand.
        /// </summary>
        public bool IsEnabledChangePowerValue
        {
            get { return UUT.PressureTransimitterPowerSupplyType != null ? UUT.PressureTransimitterPowerSupplyType.ID > 20 : true; }
        }


        public IDelegateCommand EditPressureTransimitterPowerSupplyTypeCommand { get;private set;}
        #endregion

        #region 构造、初始化及验证
        public PressureTransmitterFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            EditPressureTransimitterPowerSupplyTypeCommand = new DelegateCommand(EditPressureTransimitterPowerSupplyType);

            // The lookup lists are filled here, before Initialize reads them with FirstOrDefault.
            // PowerSupplyUnit is set to "V" whatever the UUT held before.
            AccuracyGradeCN = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList;
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            PressureTransmitterOutputSignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();
            UUT.PowerSupplyUnit = "V";
            HARTItemsList = HART.GetHARTProcessTypeItems().ToList();
        }

        public override void Initialize()
        {
            // Base initialization runs first. Most defaults below fill only unknown, null or empty
            // values, so a stored UUT keeps most of its settings.
            base.Initialize();
            //传递函数
            if (UUT.TransferFunctionObject == TransferFunction.Unknow) UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
            //输出类型
            if (UUT.PressureTransimitterOutputSignalTypeObject == SignalType.Unknow) UUT.PressureTransimitterOutputSignalTypeObject = PressureTransmitterOutputSignalTypeList.FirstOrDefault();
            //输入单位
            if (string.IsNullOrEmpty(UUT.InputSignalUnit)) UUT.InputSignalUnit = GlobalParam.Instance.DefaultPressureUnit.Name;

            //【压力变送器】主界面--分辨率自动取接收表压力信号的压变的分辨率，电信号输出的压力变送器的分辨率按源指针能输出的分辨率计算
            if (!UUT.Resolution.HasValue || double.IsNaN(UUT.Resolution.Value))
            {
                // Reached when the resolution is missing or NaN. Electrical output gets a fixed
                // 0.0001, and any other output type derives the value through GetUUTResulation.
                if (UUT.PressureTransimitterOutputSignalTypeObject == SignalType.ElectricSignal)
                    UUT.UUTResolution = 0.0001;
                else
                    GetUUTResulation();
            }
                
            //默认4-20mA
            if (!this.UUT.OutputSignalLRV.HasValue || !this.UUT.OutputSignalURV.HasValue
                || (this.UUT.OutputSignalTypeID == SignalType.ElectricSignal.ID && this.OutputSignalUnitList.FindAll(t => t.Name == this.UUT.OutputSignalUnit).Count.Equals(0)))
            {
                // Reached when either output bound is missing, or when an electrical output's unit
                // matches no name in OutputSignalUnitList. The output range is then forced to 4-20
                // mA, even over stored bounds.
                this.UUT.OutputSignalLRV = 4;
                this.UUT.OutputSignalURV = 20;
                this.UUT.OutputSignalUnit = "mA";

            }

           // An empty unit selects the first list entry. Otherwise the entry with the same name is
           // selected, or null if none matches. The setter writes the name back to
           // OutputSignalUnitString.
           if( string.IsNullOrEmpty(this.UUT.OutputSignalUnit))
            OutputSignalUnitSelectedItem = this.OutputSignalUnitList.FirstOrDefault();
            
            else
            OutputSignalUnitSelectedItem = this.OutputSignalUnitList.Where(t => t.Name == this.UUT.OutputSignalUnit).FirstOrDefault();

            //输出电源切变 
            IsShowPowerSupply = this.UUT.UUTSubType.UUTTypeID == 10030010;
            //Hart切变
            IsHartTransmitter = this.UUT.UUTSubType.UUTTypeID == 10030020;
            // HART transmitters take the resolution unit from their process item; the others use
            // the output unit text.
            if (IsHartTransmitter)
                HARTProcessItemChanged();
            else
                ResolutionUnit =this.UUT.OutputSignalUnitString;
            //根据不同输入类型和不同的输出类型确定供电方式
            if (OutputSignalUnitSelectedItem == ElectricSignalUnit.mA)
            {
                // A selected mA unit gets the full supply type list. Any other unit, including
                // none, gets the list from GetAllTypeWithoutLoop.
                SupplyTypeList = PressureTransmitterSupplyType.GetAllType();
            }
            else
            {
                SupplyTypeList = PressureTransmitterSupplyType.GetAllTypeWithoutLoop();
            }
            //供电方式
            if (UUT.PressureTransimitterPowerSupplyType == null || SupplyTypeList.All(t => t.ID != UUT.PressureTransimitterPowerSupplyType.ID))
            {
                // Runs when the stored supply type is missing or not in the allowed list. mA picks
                // TwoWithPowerSuppluy with a power value of 24, and other units pick
                // TwoWithoutPowerSupply with 0. A power value already stored is kept.
                if (OutputSignalUnitSelectedItem == ElectricSignalUnit.mA)
                {
                    UUT.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
                    if (!this.UUT.PowerSupplyValue.HasValue) this.UUT.PowerSupplyValue = 24;
                }
                else
                {
                    UUT.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithoutPowerSupply;
                    if (!this.UUT.PowerSupplyValue.HasValue) this.UUT.PowerSupplyValue = 0;
                }
            }           
            // UUTSubTypeSelectionChanged can overwrite PowerSupplyValue with 0 or 24 through
            // PressureTransimitterPowerSupplyTypeChanged. The value chosen above or stored on the
            // UUT is therefore saved and put back afterwards; a null saved value lets the
            // handler's value stand.
            var savedPowerSupplyValue = this.UUT.PowerSupplyValue;
            UUTSubTypeSelectionChanged();
            if (savedPowerSupplyValue.HasValue) this.UUT.PowerSupplyValue = savedPowerSupplyValue;
        }

        public override bool IsValidData()
        {
            bool isValidData = base.IsValidData();

            isValidData = isValidData && UUT.CurrentUUTType.SubUUTTypeList.Contains(UUT.UUTSubType);

            // The output signal must also be valid, on top of the base checks and subtype
            // membership.
            isValidData = isValidData && this.UUT.IsValidOutputSignal();

            // OutputSignalString is written even when validation has failed. It is "HART" for the
            // HART subtype, and otherwise, for example, LRV 4, URV 20 and unit mA give "(4~20)mA".
            // When a bound or the unit is missing, the previous string is left in place.
            if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART)
            {
                this.UUT.OutputSignalString = "HART";
            }
            else
            {
                if (this.UUT.OutputSignalLRV.HasValue && this.UUT.OutputSignalURV.HasValue
                    && !string.IsNullOrEmpty(this.UUT.OutputSignalUnit))
                {
                    this.UUT.OutputSignalString = string.Format("({0}~{1}){2}", this.UUT.OutputSignalLRV.Value
                        , this.UUT.OutputSignalURV.Value, this.UUT.OutputSignalUnit);
                }
            }
            return isValidData;
        }

        /// <summary>
        /// Resolution is 1/10^digits, where digits comes from DataLengthRound.GetDigits on the
        /// larger absolute bound: input bounds with 5 for pressure output, output bounds with 6 for
        /// electrical output. If GetDigits returned 3, the resolution would be 0.001. Other output
        /// types, or an invalid range or output signal, leave the resolution unchanged.
        /// </summary>
        public override void GetUUTResulation()
        {
            if (UUT.PressureTransimitterOutputSignalTypeObject == null)
                return;

            if (UUT.PressureTransimitterOutputSignalTypeObject == SignalType.Pressure && UUT.IsValialRange())
            {
                // The larger absolute bound is chosen, so LRV -100 and URV 60 pass 100.
                int digits = DataLengthRound.GetDigits((Math.Abs(UUT.InputSignalLRV.Value) < Math.Abs(UUT.InputSignalURV.Value)) ? Math.Abs(UUT.InputSignalURV.Value) : Math.Abs(UUT.InputSignalLRV.Value), 5);
                UUT.UUTResolution = 1.0 / Math.Pow(10, digits);
                if (!UUT.UUTResolution.HasValue || double.IsNaN(UUT.UUTResolution.Value))
                    UUT.UUTResolution = ResolutionList.FirstOrDefault();
            }

            if (UUT.PressureTransimitterOutputSignalTypeObject == SignalType.ElectricSignal && UUT.IsValidOutputSignal())
            {
                int digits = DataLengthRound.GetDigits((Math.Abs(UUT.OutputSignalLRV.Value) < Math.Abs(UUT.OutputSignalURV.Value)) ? Math.Abs(UUT.OutputSignalURV.Value) : Math.Abs(UUT.OutputSignalLRV.Value), 6);
                UUT.UUTResolution = 1.0 / Math.Pow(10, digits);
                // If the computed value is missing or NaN, the first ResolutionList entry is used
                // instead.
                if (!UUT.UUTResolution.HasValue || double.IsNaN(UUT.UUTResolution.Value))
                    UUT.UUTResolution = ResolutionList.FirstOrDefault();
            }
        }

        #endregion

        private void EditPressureTransimitterPowerSupplyType()
        {
            // The dialog receives the current supply type and the allowed SupplyTypeList. Only a
            // true result applies the selection and resets the power value; a false or null result
            // changes nothing.
            PressureTransimitterPowerSupplySelectionViewModel viewModel = new PressureTransimitterPowerSupplySelectionViewModel(UUT.PressureTransimitterPowerSupplyType, SupplyTypeList);

            bool? restle = _uiVisualizer.ShowDialog("Cal2UI_PowerSupplySelectionView", viewModel);

            if (restle != null && restle.Value)
            {
                UUT.PressureTransimitterPowerSupplyType = viewModel.SelectedSupplyType;
                PressureTransimitterPowerSupplyTypeChanged();            
            }
        }

        /// <summary>
        /// The power value becomes 0 for TwoWithoutPowerSupply and 24 for every other type. A
        /// supply type must be set, since its ID is read without a null check.
        /// </summary>
        public void PressureTransimitterPowerSupplyTypeChanged()
        {
            if (UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID)
                this.UUT.PowerSupplyValue = 0;
            else if (UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithPowerSuppluy.ID)
                this.UUT.PowerSupplyValue = 24;
            else
                this.UUT.PowerSupplyValue = 24;
            
            // IsEnabledChangePowerValue is computed from the supply type, so the view has to be
            // told it may have changed.
            this.RaisePropertyChanged("IsEnabledChangePowerValue");
        }

        /// <summary>
        /// Each subtype sets visibility, output type and output unit; ResolutionUnit is then synced
        /// to the output unit at the end, or for HART with a process item, to that item.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
             // Without a subtype nothing happens, and ResolutionUnit also stays as it was.
             if(UUT.UUTSubType == null) return;

            // Type ID 10030010 shows the power supply and chooses the supply list by output unit.
            // It then always resets the power value through
            // PressureTransimitterPowerSupplyTypeChanged.
            if (this.UUT.UUTSubType.UUTTypeID == 10030010)
            {
                this.IsShowPowerSupply = true;
                this.IsHartTransmitter = false;
                //根据不同输入类型和不同的输出类型确定供电方式
                if (OutputSignalUnitSelectedItem == ElectricSignalUnit.mA)
                {
                    SupplyTypeList= PressureTransmitterSupplyType.GetAllType();
                }
                else
                {
                    SupplyTypeList = PressureTransmitterSupplyType.GetAllTypeWithoutLoop();
                    // When the unit is not mA, a selected TwoWithPowerSuppluy is swapped for the
                    // first entry of the restricted list before the power value is reset.
                    if (UUT.PressureTransimitterPowerSupplyType == PressureTransmitterSupplyType.TwoWithPowerSuppluy)
                    { UUT.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault(); }
                }

                //切换到经济型，供电方式将重置
                PressureTransimitterPowerSupplyTypeChanged();

                // Only new UUTs with no output type get the first entry of the list.
                if (UUT.IsNew && this.PressureTransmitterOutputSignalTypeList != null && this.PressureTransmitterOutputSignalTypeList.Count > 0 && this.UUT.PressureTransimitterOutputSignalTypeObject == null)
                    this.UUT.PressureTransimitterOutputSignalTypeObject = PressureTransmitterOutputSignalTypeList[0];

                // Pressure output mirrors the input range and unit. Electrical output keeps the
                // stored bounds, fills missing ones with 4 and 20, and makes sure a unit is
                // selected.
                if (this.UUT.PressureTransimitterOutputSignalTypeObject == SignalType.Pressure)
                {
                    this.UUT.OutputSignalLRV = this.UUT.InputSignalLRV;
                    this.UUT.OutputSignalURV = this.UUT.InputSignalURV;
                    this.UUT.OutputSignalUnitString = this.UUT.InputSignalUnit;
                }
                else
                {
                    if (OutputSignalUnitSelectedItem == null)
                        OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;

                    if (OutputSignalUnitSelectedItem != null)
                        this.UUT.OutputSignalUnitString = OutputSignalUnitSelectedItem.Name;

                    if (!this.UUT.OutputSignalLRV.HasValue)
                        this.UUT.OutputSignalLRV = 4;

                    if (!this.UUT.OutputSignalURV.HasValue)
                        this.UUT.OutputSignalURV = 20;
                }
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 10030020)
            {
                // Type ID 10030020 forces electrical output at 4-20 with the first unit of the
                // list, overwriting stored bounds and unit.
                IsShowPowerSupply = false;
                IsHartTransmitter = true;
                this.UUT.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
                this.UUT.OutputSignalLRV = 4;
                this.UUT.OutputSignalURV = 20;
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;
                this.UUT.OutputSignalUnitString = OutputSignalUnitSelectedItem.Name;
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 10030040 || this.UUT.UUTSubType.UUTTypeID == 10030030)
            {
                // Type IDs 10030040 and 10030030 force pressure output with the input unit text.
                // The output bounds are not touched here, and other IDs change no flags.
                IsShowPowerSupply = false;
                IsHartTransmitter = false;
                this.UUT.PressureTransimitterOutputSignalTypeObject = SignalType.Pressure;
                this.UUT.OutputSignalUnitString = this.UUT.InputSignalUnit;
            }
            if (IsHartTransmitter && this.UUT.HARTProcessItem != null)
                HARTProcessItemChanged();
            else
                ResolutionUnit = this.UUT.OutputSignalUnitString;
        }

        public void HARTProcessItemChanged()
        {
            if (this.IsHartTransmitter)
            {

                // This does nothing unless IsHartTransmitter is true. PV uses the input unit,
                // Percent uses "%", and any other item uses the selected electrical unit name, or
                // null. HARTProcessItem must be set.
                if (this.UUT.HARTProcessItem.ID == HART.PV.ID)
                {
                    ResolutionUnit = this.UUT.InputSignalUnit;
                }
                else if (this.UUT.HARTProcessItem.ID == HART.Percent.ID)
                {
                    ResolutionUnit = "%";

                }
                else
                {
                    ResolutionUnit = OutputSignalUnitSelectedItem == null ? null : OutputSignalUnitSelectedItem.Name;
                }
            }
        }     
    }
}
