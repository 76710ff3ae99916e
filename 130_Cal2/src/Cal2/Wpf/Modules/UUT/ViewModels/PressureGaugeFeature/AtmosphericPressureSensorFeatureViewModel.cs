/*
 * Edit-panel view model for a pressure sensor type with an electric output signal, adding
 * output-unit and transfer-function choices to the shared pressure gauge data. The constructor
 * loads the choice lists and, for new non-plugin units, fills a missing input range, unit,
 * resolution and grade. Initialize must follow: it fills output-signal defaults, selects the
 * output unit and sets ResolutionUnit through OutputSignalSelectionChanged. Resolution here comes
 * from the output signal span rather than the pressure range. IsValidData requires both the base
 * check and the output-signal check, and refreshes the output range text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.SubDUTType;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Interfaces;
using System.Windows;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("1001400")]
    public class AtmosphericPressureSensorFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        #region 属性

        /// <summary>
        /// Set once in the constructor by comparing ACalProductInfo.Company with a CompanyName
        /// value; nothing in this class changes it afterwards.
        /// </summary>
        private bool _IsTelveria = false;

        public bool IsTelveria
        {
            get { return _IsTelveria; }
            set { SetPropertyValue<bool>(ref _IsTelveria, value, "IsTelveria"); }
        }

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// 输出信号单位选择
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        /// <summary>
        /// 输出信号单位选择
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return _OutputSignalUnitSelectedItem; }
            // Besides raising change notification, the setter copies the unit name into
            // UUT.OutputSignalUnitString, or an empty string for null, so the UUT record follows
            // the selection.
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, "OutputSignalUnitSelectedItem");
                this.UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;

            }
        }

        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }

        /// <summary>
        /// OutputSignalSelectionChanged sets this to the name of the selected output unit.
        /// </summary>
        private string _ResolutionUnit;
        public string ResolutionUnit
        {
            get { return _ResolutionUnit; }
            set { SetPropertyValue(ref _ResolutionUnit, value, "ResolutionUnit"); }
        }

        #endregion

        #region 构造函数

        public AtmosphericPressureSensorFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.IsTelveria = ACalProductInfo.Company == CompanyName.Telveria;

            AccuracyGradeCN = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.AccuracyList;

            TransferFunctionList = Cal2.DomainModel.TransferFunction.GetTransferFunctiontItems();

            this.UUT.PressureSensorType = PressureSensorType.A;

            // Defaults are filled only for new, non-plugin units and only where a value is
            // missing, so values already on the UUT are kept.
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
            {

                if (uut.SelectedToleranceType == AccuracyType.Unknow)
                    uut.SelectedToleranceType = AccuracyTypeList.FirstOrDefault();

                if (this.UUT.InputSignalUnitObject == null)
                {
                    this.UUT.InputSignalUnitObject = PressureUnit.HPa;
                }

                if (this.UUT.InputSignalLRV.HasValue == false)
                {
                    this.UUT.InputSignalLRV = 500;
                }

                if (this.UUT.InputSignalURV.HasValue == false)
                {
                    this.UUT.InputSignalURV = 1100;
                }
                if (this.UUT.UUTResolution.HasValue == false) this.UUT.UUTResolution = 0.001;
                // Under VerificationLevel, a NaN grade or one absent from AccuracyGradeCN is
                // replaced with 0.03, so the selection always starts from a defined value.
                if (uut.SelectedToleranceType == AccuracyType.VerificationLevel&&(double.IsNaN(this.UUT.ToleranceLevelSelectedItem) || !this.AccuracyGradeCN.Contains(this.UUT.ToleranceLevelSelectedItem)))
                {
                    this.UUT.ToleranceLevelSelectedItem = 0.03;
                }
            }

            // The list is assigned after the UUT defaults and before Initialize, which needs it to
            // look up the output unit.
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();
        }

        #endregion

        #region 方法

        public override void Initialize()
        {
            base.Initialize();
            // An unknown transfer function is replaced by the first list entry, an unknown output
            // signal type by ElectricSignal, and an empty input unit by the global default
            // pressure unit name.
            if (this.UUT.TransferFunctionObject == TransferFunction.Unknow) this.UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();

            if (this.UUT.PressureTransimitterOutputSignalTypeObject == Cal2.DomainModel.SignalType.Unknow) this.UUT.PressureTransimitterOutputSignalTypeObject = Cal2.DomainModel.SignalType.ElectricSignal;
            if (string.IsNullOrEmpty(this.UUT.InputSignalUnit))
            {
                this.UUT.InputSignalUnit = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultPressureUnit.Name;
            }

            // This checks Resolution rather than UUTResolution; GetUUTResulation is called only
            // when that value is null or NaN.
            if (this.UUT.Resolution.HasValue == false || double.IsNaN(this.UUT.Resolution.Value))
            {
                GetUUTResulation();
            }

            // The output defaults to 1 to 5 V when either bound is missing. Because && binds
            // tighter than ||, it also defaults when the output is electric and its unit name is
            // not in OutputSignalUnitList.
            if (!this.UUT.OutputSignalLRV.HasValue || !this.UUT.OutputSignalURV.HasValue || this.UUT.OutputSignalTypeID == Cal2.DomainModel.SignalType.ElectricSignal.ID && this.OutputSignalUnitList.FindAll(t => t.Name == this.UUT.OutputSignalUnit).Count == 0)
            {
                this.UUT.OutputSignalLRV = 1;
                this.UUT.OutputSignalURV = 5;
                this.UUT.OutputSignalUnit = ElectricSignalUnit.Volts.Name;
            }

            // The selection setter writes the unit name back to the UUT. A stored name with no
            // match leaves the selection null, and OutputSignalSelectionChanged then replaces it
            // with the entry named V.
            if (String.IsNullOrEmpty(this.UUT.OutputSignalUnit))
                this.OutputSignalUnitSelectedItem = this.OutputSignalUnitList.FirstOrDefault();
            else
                this.OutputSignalUnitSelectedItem = this.OutputSignalUnitList.Where(t => t.Name == this.UUT.OutputSignalUnit).FirstOrDefault();
            OutputSignalSelectionChanged();

        }

        public override bool IsValidData()
        {
            bool bRet = base.IsValidData();
            // Validity needs both the base check and a valid output signal. The output text
            // (LRV~URV)unit is refreshed whenever both bounds and a unit exist, even if validation
            // fails; for example 1, 5 and V give "(1~5)V".
            bRet = bRet && this.UUT.IsValidOutputSignal();
            if (this.UUT.OutputSignalLRV.HasValue && this.UUT.OutputSignalURV.HasValue && !String.IsNullOrEmpty(this.UUT.OutputSignalUnit))
            {
                this.UUT.OutputSignalString = string.Format("({0}~{1}){2}", this.UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, this.UUT.OutputSignalUnit);
            }
            return bRet;
        }

        public override void GetUUTResulation()
        {
            if (this.UUT.IsValidOutputSignal())
            {
                // The larger absolute output bound is passed to GetDigits with 6 as the second
                // argument, and the digit count d becomes a step of 1/10^d; for example d = 3
                // gives 0.001. A null or NaN result falls back to the first ResolutionList entry.
                int digits = DataLengthRound.GetDigits(Math.Abs(this.UUT.OutputSignalLRV.Value) < Math.Abs(UUT.OutputSignalURV.Value) ? Math.Abs(UUT.OutputSignalURV.Value) : Math.Abs(this.UUT.OutputSignalLRV.Value), 6);
                UUT.UUTResolution = 1 / Math.Pow(10, digits);

                if (!this.UUT.UUTResolution.HasValue||double.IsNaN(this.UUT.UUTResolution.Value))
                    UUT.UUTResolution = ResolutionList.FirstOrDefault();
            }

        }

        public void OutputSignalSelectionChanged()
        {
            // When nothing is selected, this falls back to the unit named V before copying the
            // selected unit's name into ResolutionUnit.
            if (this.OutputSignalUnitSelectedItem == null)
            {
                this.OutputSignalUnitSelectedItem = this.OutputSignalUnitList.FirstOrDefault(m => m.Name == "V");
            }
            this.ResolutionUnit = this.OutputSignalUnitSelectedItem.Name;
        }

        #endregion
    }
}
