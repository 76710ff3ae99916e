/*
 * Station view model for an atmospheric pressure sensor test program, built on the pressure
 * station base class. The constructor fills the lookup lists: transfer functions, electric output
 * units, accuracy grades and resolution steps. InitializeUUTDefaultValue fills unset UUT fields,
 * selects the output unit and calls the base last. GetUUTResulation derives the UUT resolution
 * from the output range; it runs at initialisation and on range edits for new UUTs.
 * ReplaceHiddenFields and UpdateUUTInfo copy output-signal fields from another UUT, and setting
 * OutputSignalUnitSelectedItem writes its unit name back into UUT.OutputSignalUnitString.
 */
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.UUT.Entities;
using TestConfiguration = Cal2.DomainModel.TestConfiguration;
namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.ViewModels
{
    public class AtmosphericPressureSensorStationViewModel : PressureTestProgramStationViewModel
    {
        /// <summary>
        /// Resolution choices offered for the UUT, fixed in the constructor.
        /// </summary>
        private List<double> _ResolutionList;

        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        /// Electric output units the user can pick; also used to look up units by name.
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;

        /// <summary>
        /// The setter mirrors the chosen unit's name into UUT.OutputSignalUnitString, or an empty
        /// string for null, so UUT must already be set whenever this is assigned.
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return _OutputSignalUnitSelectedItem; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, () => OutputSignalUnitSelectedItem);
                UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        private List<TransferFunction> _TransferFunctionList;

        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }


        /// <summary>
        /// Unit label shown beside the resolution; OutputSignalSelectionChanged keeps it equal to
        /// the selected output unit's name.
        /// </summary>
        private string _ResolutionUnit;

        public string ResolutionUnit
        {
            get { return _ResolutionUnit; }
            set { SetPropertyValue(ref _ResolutionUnit, value, () => ResolutionUnit); }
        }


        /// <summary>
        /// Station without an auto reader; passes null on to the full constructor.
        /// </summary>
        public AtmosphericPressureSensorStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram)
            : this(pressureTestProgram, null)
        {

        }

        public AtmosphericPressureSensorStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();
            AccuracyGradeCN = TestConfiguration.GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.AccuracyList;
            // Six steps from 1 down to 0.00001; its first entry, 1, is the fallback in
            // GetUUTResulation.
            ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
        }

        protected override void InitializeUUTDefaultValue(DomainModel.UUT uut)
        {
            if (uut != null)
            {
                uut.PressureSensorType = PressureSensorType.A;

                // Defaults describe a 500 to 1100 hPa input range with resolution 0.001, applied
                // only to fields that have no value yet.
                if (UUT.InputSignalUnitObject == null) UUT.InputSignalUnitObject = MetrologyBase.PressureUnit.HPa;
                if (!UUT.InputSignalLRV.HasValue) UUT.InputSignalLRV = 500;
                if (!UUT.InputSignalURV.HasValue) UUT.InputSignalURV = 1100;
                if (!UUT.UUTResolution.HasValue) UUT.UUTResolution = 0.001;

                // For verification-level tolerance, a grade that is NaN or missing from the
                // configured AccuracyGradeCN list is reset to 0.03.
                if (uut.SelectedToleranceType == AccuracyType.VerificationLevel && (double.IsNaN(UUT.ToleranceLevelSelectedItem) || !AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem)))
                {
                    UUT.ToleranceLevelSelectedItem = 0.03;
                }

                // Unknown transfer function and signal type are replaced with the first listed
                // transfer function and with an electric signal.
                if (uut.TransferFunctionObject == TransferFunction.Unknow)
                    uut.TransferFunctionObject = TransferFunctionList.FirstOrDefault();

                if (uut.PressureTransimitterOutputSignalTypeObject == SignalType.Unknow)
                    uut.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;

                // With no usable resolution, it is derived from the output range.
                if (!uut.Resolution.HasValue || double.IsNaN(UUT.Resolution.Value))
                {
                    GetUUTResulation();
                }
                

                // The && binds tighter than ||: the 1 to 5 V default is applied when either output
                // bound is missing, or when an electric signal has a unit name not found in
                // OutputSignalUnitList.
                if (!uut.OutputSignalLRV.HasValue || !uut.OutputSignalURV.HasValue || uut.OutputSignalTypeID == SignalType.ElectricSignal.ID && OutputSignalUnitList.FindAll(t => t.Name == uut.OutputSignalUnit).Count == 0)
                {
                    uut.OutputSignalLRV = 1;
                    uut.OutputSignalURV = 5;
                    uut.OutputSignalUnit = ElectricSignalUnit.Volts.Name;
                }
                // Selects the list item whose name matches the stored unit, or the first item when
                // none is stored. A name with no match selects null, and
                // OutputSignalSelectionChanged then falls back to "V".
                if (string.IsNullOrEmpty(uut.OutputSignalUnit))
                    OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();
                else
                    OutputSignalUnitSelectedItem = OutputSignalUnitList.Where(t => t.Name == uut.OutputSignalUnit).FirstOrDefault();
                OutputSignalSelectionChanged();
                
                if (string.IsNullOrEmpty(uut.OutputSignalUnit))
                    OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();
                else
                    OutputSignalUnitSelectedItem = OutputSignalUnitList.Where(t => t.Name == uut.OutputSignalUnit).FirstOrDefault();
                OutputSignalSelectionChanged();
                // The base runs after the defaults above, so it sees the completed UUT.
                base.InitializeUUTDefaultValue(uut);
            }

        }

        protected override void OnRangeTextChanged()
        {

            // Only new UUTs that are not user plugin UUTs get their resolution recomputed when the
            // range text changes; others keep their stored value.
            if (UUT.IsNew && !UUT.IsUserPluinUUT)
            {
                GetUUTResulation();
            }

            base.OnRangeTextChanged();
        }

        /// <summary>
        /// Calls the base first, then copies the output-signal fields from the queried UUT.
        /// </summary>
        protected override void ReplaceHiddenFields(DomainModel.UUT queryUUT)
        {
            base.ReplaceHiddenFields(queryUUT);
            UUT.OutputSignalLRV = queryUUT.OutputSignalLRV;
            UUT.OutputSignalURV = queryUUT.OutputSignalURV;
            UUT.TransferFunctionObject = queryUUT.TransferFunctionObject;


            UUT.OutputSignalUnit = queryUUT.OutputSignalUnit;
            UUT.OutputSignalUnitString = queryUUT.OutputSignalUnitString;
            if (!string.IsNullOrEmpty(queryUUT.OutputSignalUnit))
            {
                // Selecting the item overwrites the OutputSignalUnitString copied just above with
                // the item's name, or with an empty string if no item matches. An empty source
                // unit leaves the current selection as it is.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(m => m.Name == queryUUT.OutputSignalUnit);
            }
        }

        public override void UpdateUUTInfo(DomainModel.UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            if (uut != null)
            {
                // With checkDutInfo, only usable values are copied: output bounds that are set and
                // not NaN, and unit strings that are not empty. Otherwise every field is copied as
                // it is, including nulls.
                if (checkDutInfo)
                {

                    if (uut.OutputSignalLRV.HasValue && !double.IsNaN((double)uut.OutputSignalLRV))
                    {
                        UUT.OutputSignalLRV = uut.OutputSignalLRV;
                    }

                    if (uut.OutputSignalURV.HasValue && !double.IsNaN((double)uut.OutputSignalURV))
                    {
                        UUT.OutputSignalURV = uut.OutputSignalURV;
                    }

                    UUT.TransferFunctionObject = uut.TransferFunctionObject;
                    UUT.ToleranceLevelSelectedItem = uut.ToleranceLevelSelectedItem;
                    if (!string.IsNullOrEmpty(uut.OutputSignalUnit))
                    {
                        UUT.OutputSignalUnit = uut.OutputSignalUnit;
                        OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(m => m.Name == uut.OutputSignalUnit);
                    }
                    // Runs after the selection above, so a non-empty source string replaces the
                    // name that the selection wrote.
                    if (!string.IsNullOrEmpty(uut.OutputSignalUnitString))
                    {
                        UUT.OutputSignalUnitString = uut.OutputSignalUnitString;
                    }
                }
                else
                {
                    UUT.OutputSignalLRV = uut.OutputSignalLRV;
                    UUT.OutputSignalURV = uut.OutputSignalURV;
                    UUT.TransferFunctionObject = uut.TransferFunctionObject;
                    UUT.ToleranceLevelSelectedItem = uut.ToleranceLevelSelectedItem;
                    UUT.OutputSignalUnit = uut.OutputSignalUnit;
                    UUT.OutputSignalUnitString = uut.OutputSignalUnitString;
                    if (!string.IsNullOrEmpty(uut.OutputSignalUnit))
                    {
                        // In this branch the selection runs after the string copy, so the selected
                        // item's name replaces the copied OutputSignalUnitString.
                        OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(m => m.Name == uut.OutputSignalUnit);
                    }
                }
            }
            // Reached even when uut is null, so the base always gets the call.
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
        }

        protected override bool IsUUTFeatureChanged(PressureTestProgramStationViewModel station, DomainModel.UUT newUUT)
        {
            // A change in the output signal string also counts as a feature change, besides
            // whatever the base compares.
            return base.IsUUTFeatureChanged(station, newUUT)
              || station.UUT.OutputSignalString != UUT.OutputSignalString;
        }

        public override void UpdateUUTPanel(DomainModel.Calibration.Profiles.CalibrationProfileBase calibrationProfile = null, bool isInitDUTCalibrationProfile = true, bool isClearCalRecord = true)
        {
            // Once the base has rebuilt the panel, an atmospheric pressure panel has its last-time
            // calibration data info closed.
            base.UpdateUUTPanel(calibrationProfile, isInitDUTCalibrationProfile, isClearCalRecord);
            if (UUTPanel != null && UUTPanel is ViewModels.AtmosphericPressureSensorTestPanelViewModel)
            {
                (UUTPanel as ViewModels.AtmosphericPressureSensorTestPanelViewModel).CloseCalDataLastTimeInfo();
            }
        }

        public override void ClearDataWhenFieldHidden()
        {
            // In DUT association mode no field is cleared.
            if (DUTAssociationMode) return;
            // These five numbered fields are cleared when hidden or when their global setting is
            // not in use. The fields below depend only on visibility.
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !TestConfiguration.GlobalParam.Instance.ConsignationNoSetting.IsUsing) UUT.ConsignationNo = string.Empty;
            if (!DUTFiledSetting.Instance.SampleNoVisibility || !TestConfiguration.GlobalParam.Instance.SampleNoSetting.IsUsing) UUT.SampleNo = string.Empty;
            if (!DUTFiledSetting.Instance.DUTNoVisibility || !TestConfiguration.GlobalParam.Instance.DUTNoSetting.IsUsing) UUT.DUTNo = string.Empty;
            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !TestConfiguration.GlobalParam.Instance.ReserveNoOneSetting.IsUsing) UUT.ReserveNoOne = string.Empty;
            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !TestConfiguration.GlobalParam.Instance.ReserveNoTwoSetting.IsUsing) UUT.ReserveNoTwo = string.Empty;
            // Clearing the customer resets both the free text and the linked customer object.
            if (!DUTFiledSetting.Instance.CustomerVisibility) { UUT.CustomerText = string.Empty; UUT.Customer = null; }
            if (!DUTFiledSetting.Instance.DUTNameVisibility) UUT.Name = string.Empty;
            if (!DUTFiledSetting.Instance.ManufacturerVisibility) UUT.ManufacturerName = string.Empty;
            if (!DUTFiledSetting.Instance.CalFeeVisibility) UUT.CalFee = string.Empty;
            if (!DUTFiledSetting.Instance.DUTModelVisibility) UUT.Model = string.Empty;
            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility) UUT.InstallLocation = string.Empty;
            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility) UUT.InstallMode = string.Empty;
            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility) UUT.ConnectionType = string.Empty;
            if (!DUTFiledSetting.Instance.OtherInformationVisibility) UUT.OtherInformation = string.Empty;
        }

        public void OutputSignalSelectionChanged()
        {
            // The fallback looks up a unit named "V". The next line dereferences the selection, so
            // that unit must be in the list whenever nothing is selected.
            if (OutputSignalUnitSelectedItem == null)
            {
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(m => m.Name == "V");
            }
            ResolutionUnit = OutputSignalUnitSelectedItem.Name;
            // The resolution unit is updated before the base output-signal handling runs.
            OutputSignalTextChanged();
           
        }

        public void GetUUTResulation()
        {
            // Runs only for a valid output signal; otherwise UUTResolution is left unchanged.
            if (UUT.IsValidOutputSignal())
            {
                // Takes the larger absolute bound, for example 5 for LRV -5 and URV 3, and asks
                // GetDigits for a digit count with 6 as its second argument. The resolution is
                // then 10 to the power of minus that count, for example 0.001 for a count of 3.
                int digit = DataLengthRound.GetDigits(Math.Abs(UUT.OutputSignalLRV.Value) < Math.Abs(UUT.OutputSignalURV.Value) ? Math.Abs(UUT.OutputSignalURV.Value) : Math.Abs(UUT.OutputSignalLRV.Value), 6);
                UUT.UUTResolution = 1d / Math.Pow(10, digit);
                // If the computed value is NaN, the first ResolutionList entry, 1, is used
                // instead.
                if (!UUT.UUTResolution.HasValue || double.IsNaN(UUT.UUTResolution.Value))
                    UUT.UUTResolution = ResolutionList.FirstOrDefault();
            }
        }
    }
}
