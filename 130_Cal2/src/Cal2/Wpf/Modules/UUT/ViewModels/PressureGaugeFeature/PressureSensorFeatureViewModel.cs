/*
 * Edits a pressure sensor device. The constructor chooses the accuracy types offered by the
 * product build's company and loads the output unit, linearity, work line, transfer function and
 * power unit lists. It then selects the power unit whose name matches the stored one. Initialize
 * maps the stored output unit name to a list item and defaults the resolution. IsValidData checks
 * the selections against their lists and writes the chosen unit names back to the UUT.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModel("100600")]
    public class PressureSensorFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        /// <summary>
        /// Set once in the constructor from ACalProductInfo.Company; it decides which accuracy
        /// types are offered.
        /// </summary>
        private bool _IsTelveria = false;
        public bool IsTelveria
        {
            get { return _IsTelveria; }
            set { SetPropertyValue(ref _IsTelveria, value, nameof(IsTelveria)); }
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
                SetPropertyValue(ref _TransferFunctionList, value, nameof(TransferFunctionList));
            }
        }

        private List<ElectricSignalUnit> _PowerUnitList;
        public List<ElectricSignalUnit> PowerUnitList
        {
            get
            {
                return _PowerUnitList;
            }
            set
            {
                SetPropertyValue(ref _PowerUnitList, value, nameof(PowerUnitList));
            }
        }

        private ElectricSignalUnit _SelectedPowerUnit;

        public ElectricSignalUnit SelectedPowerUnit
        {
            get
            {
                return _SelectedPowerUnit;
            }

            set
            {
                SetPropertyValue(ref _SelectedPowerUnit, value, nameof(SelectedPowerUnit));
                if (this.UUT != null)
                {
                    // Choosing Disable with no (or NaN) supply value stores 0.0, so the PowerSupplyValue
                    // check in IsValidData passes.
                    if (value.UnitID == ElectricSignalUnit.Disable.UnitID && ((this.UUT.PowerSupplyValue == null) || !this.UUT.PowerSupplyValue.HasValue || double.IsNaN(this.UUT.PowerSupplyValue.Value)))
                    {
                        this.UUT.PowerSupplyValue = 0.0;
                    }
                }
                // IsEnabledPower has no backing field, so its change is raised here for bindings
                // to re-read it.
                RaisePropertyChanged(nameof(IsEnabledPower));
            }
        }

        public bool IsEnabledPower
        {
            // False when no unit is selected or when Disable is chosen.
            get { return SelectedPowerUnit != null && !(SelectedPowerUnit.UnitID == ElectricSignalUnit.Disable.UnitID); }
        }

        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get
            {
                return _OutputSignalUnitSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, nameof(OutputSignalUnitSelectedItem));
            }
        }

        private List<SensorLinearType> _SensorLinearTypeList;

        public List<SensorLinearType> SensorLinearTypeList
        {
            get
            {
                return _SensorLinearTypeList;
            }
            set
            {
                SetPropertyValue(ref _SensorLinearTypeList, value, nameof(SensorLinearTypeList));
            }
        }

        private List<SensorWorkLine> _SensorWorkLineList;
        public List<SensorWorkLine> SensorWorkLineList
        {
            get
            {
                return _SensorWorkLineList;
            }
            set
            {
                SetPropertyValue(ref _SensorWorkLineList, value, nameof(SensorWorkLineList));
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
                SetPropertyValue(ref _OutputSignalUnitList, value, nameof(OutputSignalUnitList));
            }
        }

        public PressureSensorFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
             : base(dutWindowVM, uut, configuration)
        {

            // Telveria builds offer full-span accuracy only; other builds also offer verification
            // level.
            this.IsTelveria = ACalProductInfo.Company == CompanyName.Telveria;
            if (this.IsTelveria)
            {
                AccuracyTypeList = new List<AccuracyType> { AccuracyType.FullSpan };
            }
            else
            {
                AccuracyTypeList = new List<AccuracyType> { AccuracyType.VerificationLevel, AccuracyType.FullSpan };
            }
            
            this.AccuracyGradeCN = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList;
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();      
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            PowerUnitList = ElectricSignalUnit.GetUnits();
            // Disable is appended last, so it becomes the fallback selection only when GetUnits
            // returns no units.
            PowerUnitList.Add(ElectricSignalUnit.Disable);
            // Matching is by Name; a stored name that is empty or matches no entry falls back to
            // the first unit. Setting SelectedPowerUnit here already runs its UUT adjustment.
            if (string.IsNullOrEmpty(uut.PowerSupplyUnit) ||  PowerUnitList.All(t => t.Name != uut.PowerSupplyUnit))
            {
                SelectedPowerUnit = PowerUnitList.FirstOrDefault();
            }
            else
            {
                SelectedPowerUnit = PowerUnitList.FirstOrDefault(t => t.Name == uut.PowerSupplyUnit);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // An output unit name that is unknown or empty falls back to the first list entry.
            OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(t => t.Name == this.UUT.OutputSignalUnit);

            if (OutputSignalUnitSelectedItem == null)
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();

            // Only an unset resolution gets the 0.0001 default.
            if (this.UUT.UUTResolution == null )
                this.UUT.UUTResolution = 0.0001;
        }

        public override bool IsValidData()
        {
            bool valid = base.IsValidData();

            // List.Contains is used, so the stored objects must equal list entries under their
            // Equals.
            valid = valid && SensorLinearTypeList.Contains(this.UUT.SensorLinearTypeObject);
            valid = valid && SensorWorkLineList.Contains(this.UUT.SensorWorkLineObject);
            
            // These write-backs run even when validation has already failed, and they need a
            // selected output unit and power unit.
            this.UUT.OutputSignalUnit = OutputSignalUnitSelectedItem.Name;

            this.UUT.OutputSignalString = this.UUT.OutputSignalUnit.ToString();

            this.UUT.PowerSupplyUnit = SelectedPowerUnit.Name;

            // A null or NaN power supply value fails validation.
            valid = valid && this.UUT.PowerSupplyValue != null && !double.IsNaN(this.UUT.PowerSupplyValue.Value);

            if (ACalProductInfo.Company == CompanyName.Telveria)
            {
                // Telveria builds also require both output signal bounds.
                valid = valid && this.UUT.OutputSignalLRV != null && this.UUT.OutputSignalURV != null;
            }
            return valid;
        }
    }
}
