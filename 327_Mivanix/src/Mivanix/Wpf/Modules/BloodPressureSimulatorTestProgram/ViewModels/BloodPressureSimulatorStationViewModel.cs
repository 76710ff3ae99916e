/*
 * Holds the station-side state for a blood pressure simulator test program, on top of the shared
 * pressure station view model. It fills the UUT's unset fields with defaults whose values depend
 * on whether the input unit is mmHg or kPa. It copies the simulator-specific extended info between
 * UUT records. When the range changes it refreshes the calibration profile and clears the chart.
 * Before a DUT record is saved it blanks fields that are hidden. Every method reads and writes the
 * base class's current UUT, and a unit change resets gas tightness before it runs the range-text
 * command.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.PressureRegulator;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Wpf.Modules.UUT.Entities;


namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    /// <summary>
    /// Offers only mmHg and kPa as units and always uses fixed-value tolerance for the UUT.
    /// </summary>
    public class BloodPressureSimulatorStationViewModel : PressureTestProgramStationViewModel
    {

        /// <summary>
        /// Six resolution choices, each a tenth of the one before, from 1 down to 0.00001.
        /// </summary>
        List<double> _ResolutionList;
        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }
        public IDelegateCommand UnitChangedCommand { get; private set; }

        /// <summary>
        /// Chains to the full constructor with no auto reader.
        /// </summary>
        public BloodPressureSimulatorStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram)
            : this(pressureTestProgram, null)
        {
        }
        public BloodPressureSimulatorStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            // Assigns the backing field directly, so the setter is not called during construction.
            _ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // Starts with an empty accuracy grade list, so there are no grades to pick.
            this.AccuracyGradeCN = new ObservableCollection<double>() {};
            // The order matters: InitializeUUTDefaultValue picks the first entry, so a UUT with no
            // unit defaults to mmHg.
            this.PressureUnitList = new List<Unit>() { PressureUnit.mmHg, PressureUnit.kPa };
            this.UnitChangedCommand = new DelegateCommand(UnitChanged);
        }

        /// <summary>
        /// Returns at once when the argument is null. Otherwise it fills only values that are still
        /// unset on this.UUT. The sensor type and tolerance type are the exceptions and are
        /// overwritten every time.
        /// </summary>
        protected override void InitializeUUTDefaultValue(Cal2.DomainModel.UUT uut)
        {
            if (uut == null)
                return;

            // An empty name falls back to the name of the configured UUT type.
            if (string.IsNullOrEmpty(this.UUT.Name))
            {
                this.UUT.Name = TestProgramViewModel.TestConfiguration.UUTType.Name;
            }
            this.SetUUTCustomerText();

            var sc = this.UUT.ServiceCondition;
            if (this.UUT.ServiceCondition == ServiceConditionType.Unknown)
                this.UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // A missing interval or a missing interval date type both cause the default interval
            // to be applied.
            if (!this.UUT.CalInterval.HasValue || !this.UUT.CalIntervalDateType.HasValue)
                this.SetDefaultCalInterval(uut);
            // Business type is copied only when it is not configured globally, the UUT has none
            // yet, and the program's type is known.
            if (this.TestProgramViewModel.StationSetting.GlobalConfigBusinessType == false && !this.UUT.BusinessTypeID.HasValue && this.TestProgramViewModel.BusinessType != BusinessType.Unknow)
                this.UUT.BusinessTypeID = this.TestProgramViewModel.BusinessType.TypeID;

            // Set to PressureSensorType.G every time, replacing whatever was stored.
            this.UUT.PressureSensorType = PressureSensorType.G;

            if (!this.UUT.UUTResolution.HasValue)
                this.UUT.UUTResolution = 0.01;
            // Because of the list order, this yields mmHg.
            if (this.UUT.InputSignalUnitObject == null)
                this.UUT.InputSignalUnitObject = this.PressureUnitList.FirstOrDefault();
            if (!this.UUT.InputSignalLRV.HasValue)
                this.UUT.InputSignalLRV = 0;
            // The upper range is 400 for mmHg and 53.3 for any other unit. 400 mmHg × 0.1333
            // kPa/mmHg ≈ 53.3 kPa, so both describe the same span.
            if (!this.UUT.InputSignalURV.HasValue)
                this.UUT.InputSignalURV = this.UUT.InputSignalUnitObject == PressureUnit.mmHg ? 400 : 53.3;
            this.UUT.SelectedToleranceType = AccuracyType.FixedValue;

            // A NaN tolerance is treated the same as a missing one.
            if (!this.UUT.ToleranceFixedValue.HasValue || double.IsNaN(this.UUT.ToleranceFixedValue.Value))
                this.UUT.ToleranceFixedValue =
                                 this.UUT.InputSignalUnitObject == PressureUnit.mmHg ? 0.75 : 0.1;
            // Created here so the defaulting steps below never dereference null.
            if (this.UUT.BloodPressureSimulatorExtendInfo == null)
                this.UUT.BloodPressureSimulatorExtendInfo = new BloodPressureSimulatorExtendInfo();
            if (!this.UUT.BloodPressureSimulatorExtendInfo.RepetitiveTolerance.HasValue)
                this.UUT.BloodPressureSimulatorExtendInfo.RepetitiveTolerance = 10;
            if (!this.UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorRD.HasValue)
                this.UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorRD = 1d;
            if (!this.UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorConst.HasValue)
                this.UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorConst = 1d;
            // The default is 2.25 for mmHg and 0.3 otherwise, which is the same leak limit in each
            // unit. UnitChanged uses the same pair.
            if (!this.UUT.BloodPressureSimulatorExtendInfo.GasTightness.HasValue)
                this.UUT.BloodPressureSimulatorExtendInfo.GasTightness = this.UUT.InputSignalUnitObject == PressureUnit.mmHg ? 2.25 : 0.3;


        }

        /// <summary>
        /// Passes the base profile through without changing it.
        /// </summary>
        protected override CalibrationProfileBase CreateCalibrationProfile(Cal2.DomainModel.UUT uut, CalibrationProfileBase profile)
        {
            CalibrationProfileBase calibrationProfile = base.CreateCalibrationProfile(uut, profile);

           
            return calibrationProfile;
        }

        protected override void ReplaceHiddenFields(Cal2.DomainModel.UUT queryUUT)
        {
            base.ReplaceHiddenFields(queryUUT);
            // Runs after the base replacement and takes the queried UUT's extended info as a
            // whole, even when it is null.
            this.UUT.BloodPressureSimulatorExtendInfo = queryUUT.BloodPressureSimulatorExtendInfo;
        }

        /// <summary>
        /// The extended info is copied before the base update. When checkDutInfo is set, a null
        /// source value is skipped. Without checkDutInfo, the value is copied as it is, including
        /// null. Nothing is copied unless copyOtherInfo is true.
        /// </summary>
        public override void UpdateUUTInfo(Cal2.DomainModel.UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            if (uut != null)
            {
                if (checkDutInfo)
                {
                    if (copyOtherInfo)
                    {
                        if (uut.BloodPressureSimulatorExtendInfo != null)
                        {
                            this.UUT.BloodPressureSimulatorExtendInfo = uut.BloodPressureSimulatorExtendInfo;
                        }
                    }
                }
                else
                {
                    if (copyOtherInfo)
                    {
                        this.UUT.BloodPressureSimulatorExtendInfo = uut.BloodPressureSimulatorExtendInfo;
                    }
                }
            }

            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);

        }


        public override void UpdateUUTPanel(CalibrationProfileBase calibrationProfile = null, bool isInitDUTCalibrationProfile = true, bool isClearCalRecord = true)
        {
            // The base refresh comes first, then re-calibration of multiple test items is hidden
            // for this program.
            base.UpdateUUTPanel(calibrationProfile, isInitDUTCalibrationProfile, isClearCalRecord);
            this.TestProgramViewModel.IsShowReCalibrationOfMultipleTestItem = false;
        }

        /// <summary>
        /// Does nothing when the window is closing or the test program view model is null, because
        /// "?. == false" is false for null.
        /// </summary>
        protected override void OnRangeTextChanged()
        {
            if (this.TestProgramViewModel?.IsClosingWindow == false)
            {
                if (this.UUT.IsValialRange())
                {
                    if (this.IsNeedUpdateCalibrationProfile())
                    {
                        // The profile is updated first, then the chart is cleared on the
                        // dispatcher thread. Clearing the chart assumes the panel is a
                        // BloodPressureSimulatorTestPanelViewModel.
                        this.UUTFeatureInfoChanged(true);
                        this.DispatcherInvoke(() =>
                        {
                            (this.UUTPanel as BloodPressureSimulatorTestPanelViewModel)
                                .ClearAllChartLine(true, true, true, true);
                        });

                    }
                }
            }
        }
        /// <summary>
        /// Bound through UnitChangedCommand. It sets gas tightness for the new unit and replaces
        /// any value the user entered. Units other than kPa and mmHg leave it unchanged.
        /// </summary>
        protected void UnitChanged()
        {
            if (this.TestProgramViewModel?.IsClosingWindow == false)
            {
                if (this.UUT.BloodPressureSimulatorExtendInfo != null && this.UUT.InputSignalUnitObject != null)
                {
                    if (this.UUT.InputSignalUnitObject == PressureUnit.kPa)
                    {
                        this.UUT.BloodPressureSimulatorExtendInfo.GasTightness = 0.3;
                    }
                    else if (this.UUT.InputSignalUnitObject == PressureUnit.mmHg)
                    {
                        this.UUT.BloodPressureSimulatorExtendInfo.GasTightness = 2.25;
                    }
                }
                // Runs even when the extended info or the unit is null, so the range handling
                // still happens.
                this.RangeTextChangedCommand.Execute(null);
            }
        }
        /// <summary>
        ///隐藏的字段不可以保存DUT记录
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            // In DUT association mode no field is cleared.
            if (DUTAssociationMode)
                return;

            // Numbered fields are cleared when they are hidden or when their global numbering
            // setting is not in use.
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                this.UUT.ConsignationNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.SampleNoVisibility || !Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                this.UUT.SampleNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTNoVisibility || !Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                this.UUT.DUTNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                this.UUT.ReserveNoOne = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                this.UUT.ReserveNoTwo = string.Empty;
            }
            // From here on, each field depends only on its visibility flag.
            if (!DUTFiledSetting.Instance.CustomerVisibility)
            {
                this.UUT.CustomerText = string.Empty;
                // The customer object is cleared together with its text, so no hidden link is
                // left.
                this.UUT.Customer = null;
            }
            if (!DUTFiledSetting.Instance.DUTNameVisibility)
            {
                this.UUT.Name = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                this.UUT.ManufacturerName = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTModelVisibility)
            {
                this.UUT.Model = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CalFeeVisibility)
            {
                this.UUT.CalFee = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                this.UUT.InstallLocation = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                this.UUT.InstallMode = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                this.UUT.ConnectionType = string.Empty;
            }
            if (!DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                this.UUT.OtherInformation = string.Empty;
            }
        }
    }    
}
