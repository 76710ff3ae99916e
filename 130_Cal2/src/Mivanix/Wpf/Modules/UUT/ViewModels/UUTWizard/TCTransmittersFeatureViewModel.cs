/*
 * Backs a wizard page where a transmitter-type UUT gets its input range, output signal type,
 * output range and output unit. InitView fills the pick lists from static domain helpers. It then
 * either picks the first entry of each list for a new UUT or restores the selections and output
 * range saved on an existing one, and finally applies the sub-type rules in
 * UUTSubTypeSelectedIndexChange. The output range is edited in CustomerLRV and CustomerURV and
 * reaches the UUT only when IsValid runs; IsValid also refreshes the five IsWaitingForData flags
 * and builds both range strings, and passes only when all five flags are clear.
 */
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    using UUT = Cal2.DomainModel.UUT;
    class TCTransmittersFeatureViewModel : FeatureInfoPageViewModel
    {
        private List<TCSignalType> _TCSignalTypeList;
        private List<Unit> _TempList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        private ObservableCollection<UUTType> _TransmitterTypeList;
        private bool _IsEnable;
        private List<SignalType> _GeneralTemperatureTransmitterTypeList;
        private SignalType _GeneralTemperatureTransmitterTypeSelectedItem;
        private Visibility _IsOutputSignalVisibility;
        /// <summary>
        /// Output range defaults; 4 and 20 are the same values UUTSubTypeSelectedIndexChange forces
        /// for sub-type 31002020, so a fresh page and that sub-type start from the same range.
        /// </summary>
        private double _CustomerLRV = 4;       
        private double _CustomerURV = 20;
        private List<TransferFunction> _TransferFunctionList;
        private bool _IsWaitingForDataInputLRV;
        private bool _IsWaitingForDataInputURV;
        private bool _IsWaitingForDataOutputLRV;
        private bool _IsWaitingForDataOutputURV;
        private bool _IsWaitingForDataAccuracy;

        public TCTransmittersFeatureViewModel(UUT uut)
            : base(uut)
        {
            // All five flags start set, so every required field counts as missing until IsValid
            // first recomputes them from the UUT; the type ID kept in the inherited field is fixed
            // at 300200 for this page.
            IsWaitingForDataOutputURV = IsWaitingForDataAccuracy = IsWaitingForDataOutputLRV = IsWaitingForDataInputURV = IsWaitingForDataInputLRV = true;
            _UUTTypeID = 300200;
        }

        public List<TCSignalType> TCSignalTypeList
        {
            get
            {
                return _TCSignalTypeList;
            }
            set
            {
                SetPropertyValue(ref _TCSignalTypeList, value, () => TCSignalTypeList);
            }
        }

        public List<Unit> TempList
        {
            get
            {
                return _TempList;
            }
            set
            {
                SetPropertyValue(ref _TempList, value, () => TempList);
            }
        }

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get
            {
                return _OutputSignalUnitList;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList);
            }
        }

        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get
            {
                return _OutputSignalUnitSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, () => OutputSignalUnitSelectedItem);
            }
        }

        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get
            {
                return _TransmitterTypeList;
            }
            set
            {
                SetPropertyValue(ref _TransmitterTypeList, value, () => TransmitterTypeList);
            }
        }

        /// <summary>
        /// True only for sub-type 31002010; the other handled sub-types set it false because their
        /// signal type is forced in code.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                SetPropertyValue(ref _IsEnable, value, () => IsEnable);
            }
        }

        public double CustomerLRV
        {
            get
            {
                return _CustomerLRV;
            }
            set
            {
                SetPropertyValue(ref _CustomerLRV, value, () => CustomerLRV);
            }
        }

        public double CustomerURV
        {
            get
            {
                return _CustomerURV;
            }
            set
            {
                SetPropertyValue(ref _CustomerURV, value, () => CustomerURV);
            }
        }

        public List<SignalType> GeneralTemperatureTransmitterTypeList
        {
            get
            {
                return _GeneralTemperatureTransmitterTypeList;
            }
            set
            {
                SetPropertyValue(ref _GeneralTemperatureTransmitterTypeList, value, () => GeneralTemperatureTransmitterTypeList);
            }
        }

        public SignalType GeneralTemperatureTransmitterTypeSelectedItem
        {
            get
            {
                return _GeneralTemperatureTransmitterTypeSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _GeneralTemperatureTransmitterTypeSelectedItem, value, () => GeneralTemperatureTransmitterTypeSelectedItem);
            }
        }

        /// <summary>
        /// Output fields are turned off with Hidden rather than Collapsed, so the hidden controls
        /// still keep their layout space.
        /// </summary>
        public Visibility IsOutputSignalVisibility
        {
            get
            {
                return _IsOutputSignalVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsOutputSignalVisibility, value, () => IsOutputSignalVisibility);
            }
        }
        
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }

        public bool IsWaitingForDataInputLRV
        {
            get
            {
                return _IsWaitingForDataInputLRV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputLRV, value, () => IsWaitingForDataInputLRV);
            }
        }

        public bool IsWaitingForDataInputURV
        {
            get
            {
                return _IsWaitingForDataInputURV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputURV, value, () => IsWaitingForDataInputURV);
            }
        }

        public bool IsWaitingForDataOutputLRV
        {
            get
            {
                return _IsWaitingForDataOutputLRV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputLRV, value, () => IsWaitingForDataOutputLRV);
            }
        }

        public bool IsWaitingForDataOutputURV
        {
            get
            {
                return _IsWaitingForDataOutputURV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputURV, value, () => IsWaitingForDataOutputURV);
            }
        }

        public bool IsWaitingForDataAccuracy
        {
            get
            {
                return _IsWaitingForDataAccuracy;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataAccuracy, value, () => IsWaitingForDataAccuracy);
            }
        }
        /// <summary>
        /// The lists are loaded before any selection is made, because both the new-UUT defaults and
        /// the restore of saved values index into or search them.
        /// </summary>
        protected override void InitView()
        {
            base.InitView();

            // UUT.UUTTypeID must have a value here; reading Value of an empty nullable throws
            // InvalidOperationException.
            TransmitterTypeList = UUTTypeHelper.GetUUTType(UUT.UUTTypeID.Value).SubUUTTypeList;

            TCSignalTypeList = TCSignalType.GetTCSignals();
            TempList = Unit.GetTemperatureUnits();          
            GeneralTemperatureTransmitterTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
            OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            IsOutputSignalVisibility = Visibility.Visible;
            // For a new UUT each selection takes the first list entry, and a null or empty list
            // leaves that value as it was rather than failing. Input type, input unit and transfer
            // function are written straight to the UUT, while output type and unit go through this
            // page's selected-item properties.
            if (UUT.IsNew)
            {
                if (TCSignalTypeList != null && TCSignalTypeList.Count > 0)
                {
                    UUT.InputTCSignalObject = TCSignalTypeList[0];
                }
                if (TempList != null && TempList.Count > 0)
                {
                    UUT.InputSignalUnit = TempList[0].Name;
                }
                if (GeneralTemperatureTransmitterTypeList != null && GeneralTemperatureTransmitterTypeList.Count > 0)
                {
                    GeneralTemperatureTransmitterTypeSelectedItem = GeneralTemperatureTransmitterTypeList[0];
                }
                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                {
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
                }
                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                {
                    // The transfer function is stored by its ID, narrowed to a byte.
                    UUT.TransferFuncation = (byte)TransferFunctionList[0].ID;
                }

            }
            else
            {
                // Restores the output type from the saved OutputSignalTypeID and, on a match, also
                // copies the saved output range into the customer fields. Without a match the
                // selection stays null and the customer range keeps its current values, 4 and 20
                // on a fresh page.
                foreach (SignalType tt in GeneralTemperatureTransmitterTypeList)
                {
                    if (UUT.OutputSignalTypeID.HasValue && tt.ID == UUT.OutputSignalTypeID.Value)
                    {
                        GeneralTemperatureTransmitterTypeSelectedItem = tt;
                        
                        CustomerLRV = UUT.OutputSignalLRV.Value;
                        CustomerURV = UUT.OutputSignalURV.Value;                      
                        break;
                    }
                }

                // Each entry is tested for an exact name match and then a case-insensitive one
                // before the loop moves on, so the first entry matching either way wins; a saved
                // unit "MA" would select an entry named "mA" if no earlier entry matched.
                foreach (ElectricSignalUnit tt in OutputSignalUnitList)
                {
                    if (!string.IsNullOrEmpty(UUT.OutputSignalUnit) && UUT.OutputSignalUnit.Equals(tt.Name))
                    {
                        OutputSignalUnitSelectedItem = tt;
                        break;
                    }
                    else if (!string.IsNullOrEmpty(UUT.OutputSignalUnit) && !string.IsNullOrEmpty(tt.Name) && UUT.OutputSignalUnit.Equals(tt.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        OutputSignalUnitSelectedItem = tt;
                        break;
                    }
                }               

                // A saved unit that matches no entry falls back to the first entry; when no unit
                // was saved the selection is left null.
                if (OutputSignalUnitSelectedItem == null && !string.IsNullOrEmpty(UUT.OutputSignalUnit) && OutputSignalUnitList.Count > 0)
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
            }
            // Runs last so the sub-type rules override what was set above; an existing UUT of
            // sub-type 31002020, for example, ends with its customer range reset to 4 and 20.
            UUTSubTypeSelectedIndexChange();
        }

        /// <summary>
        /// Recomputes every flag from scratch on each call: first presence of the four range
        /// bounds, then bound order, then tolerance. Along the way it writes the output type, range
        /// and unit into the UUT and refreshes both display strings, so calling it changes the UUT
        /// as well as reporting validity.
        /// </summary>
        internal override bool IsValid()
        {
            if (!UUT.InputSignalLRV.HasValue)
                IsWaitingForDataInputLRV = true;
            else
                IsWaitingForDataInputLRV = false;
            if (!UUT.InputSignalURV.HasValue)
                IsWaitingForDataInputURV = true;
            else
                IsWaitingForDataInputURV = false;
            // NaN in a customer bound is treated as no value entered.
            if (double.IsNaN(CustomerLRV))
                IsWaitingForDataOutputLRV = true;
            else
                IsWaitingForDataOutputLRV = false;
            if (double.IsNaN(CustomerURV))
                IsWaitingForDataOutputURV = true;
            else
                IsWaitingForDataOutputURV = false;
            // Order is checked only when both bounds exist; equal bounds also fail, so 100 and 100
            // sets the LRV flag while the URV flag stays clear.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                if (UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
                    IsWaitingForDataInputLRV = true;
                else
                    IsWaitingForDataInputLRV = false;
            }
            if (!IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                if (CustomerLRV >= CustomerURV)
                    IsWaitingForDataOutputLRV = true;
                else
                    IsWaitingForDataOutputLRV = false;
            }
            // Missing, zero and negative tolerance spans all count as not yet entered.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
                IsWaitingForDataAccuracy = true;
            else
                IsWaitingForDataAccuracy = false;
            // Output values are written whenever both customer bounds are numbers, even if their
            // order just failed the check. A type with ParameterCount 0 copies the input range and
            // unit to the output; any other count takes the customer range and the selected output
            // unit. A type must be selected here, and for a non-zero count a unit as well.
            if (!double.IsNaN(CustomerLRV) && !double.IsNaN(CustomerURV))
            {
                if (GeneralTemperatureTransmitterTypeSelectedItem.ParameterCount == 0)
                {
                    UUT.OutputSignalLRV = UUT.InputSignalLRV;
                    UUT.OutputSignalURV = UUT.InputSignalURV;
                    UUT.OutputSignalUnit = UUT.InputSignalUnit;
                }
                else
                {
                    UUT.OutputSignalLRV = CustomerLRV;
                    UUT.OutputSignalURV = CustomerURV;
                    UUT.OutputSignalUnit = OutputSignalUnitSelectedItem.Name;
                }

                UUT.OutputSignalTypeID = GeneralTemperatureTransmitterTypeSelectedItem.ID;
            }
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                // Input 0 to 100 with unit "°C" gives "(0~100)°C"; the numbers are formatted with
                // the current culture.
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }
            // The output string also needs both input flags clear, although it reads only output
            // values.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV && !IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }
            // Tolerance affects only the return value, not which strings were rebuilt above.
            if (IsWaitingForDataInputLRV || IsWaitingForDataInputURV || IsWaitingForDataOutputLRV || IsWaitingForDataOutputURV || IsWaitingForDataAccuracy)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Applies per-sub-type rules. Sub-type 31002010 keeps the type editable and, for a new
        /// UUT, resets it to the first list entry. Sub-type 31002020 forces
        /// SignalType.ElectricSignal with range 4 to 20 and the first output unit. Sub-types
        /// 31002030 and 31002040 force SignalType.Temperature and hide the output fields. Any other
        /// sub-type changes nothing. UUT.UUTSubType must be set.
        /// </summary>
        public void UUTSubTypeSelectedIndexChange()
        {
            if (UUT.UUTSubType.UUTTypeID == 31002010)
            {
                if (UUT.IsNew)
                {
                    if (GeneralTemperatureTransmitterTypeList != null && GeneralTemperatureTransmitterTypeList.Count > 0)
                    {
                        GeneralTemperatureTransmitterTypeSelectedItem = GeneralTemperatureTransmitterTypeList[0];
                    }


                }
                // Output fields show only when the type takes exactly 2 parameters, whereas
                // GeneralTemperatureTransmitterTypeSelectedIndexChange shows them for any non-zero
                // count; a type with 1 parameter is hidden here but shown there.
                if (GeneralTemperatureTransmitterTypeSelectedItem != null &&
                    GeneralTemperatureTransmitterTypeSelectedItem.ParameterCount == 2)
                    IsOutputSignalVisibility = Visibility.Visible;
                else
                    IsOutputSignalVisibility = Visibility.Hidden;
                IsEnable = true;
                
            }
            else if (UUT.UUTSubType.UUTTypeID == 31002020)
            {
                GeneralTemperatureTransmitterTypeSelectedItem = SignalType.ElectricSignal;
                CustomerLRV = 4;
                CustomerURV = 20;
                // An empty unit list leaves no unit selected instead of throwing.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;
                IsOutputSignalVisibility = Visibility.Visible;
                IsEnable = false;

            }
            else if (UUT.UUTSubType.UUTTypeID == 31002040 || UUT.UUTSubType.UUTTypeID == 31002030)
            {
                GeneralTemperatureTransmitterTypeSelectedItem = SignalType.Temperature;
                IsOutputSignalVisibility = Visibility.Hidden;
                IsEnable = false;
            }
        }

        /// <summary>
        /// Mirrors the branch in IsValid: a type with ParameterCount 0 takes its output from the
        /// input, so its output fields are hidden. A null selection throws here.
        /// </summary>
        public void GeneralTemperatureTransmitterTypeSelectedIndexChange()
        {
            if (GeneralTemperatureTransmitterTypeSelectedItem.ParameterCount == 0)
                IsOutputSignalVisibility = Visibility.Hidden;
            else
                IsOutputSignalVisibility = Visibility.Visible;
        }        
    }
}
