/*
 * Configures the editing view model for a digital thermometer, which has two channels and an
 * electric output signal. The constructor fills the accuracy and resolution lists, forces the
 * output signal type to electric, and fills missing UUT values with defaults: FullSpan accuracy on
 * both channels, an output range of 4 to 20, and mA as the output unit. Each time the output unit
 * is selected, its name is written back to the UUT. Validation adds one rule to the base check:
 * the digital output switch is refused when the calibration profile has an enabled
 * teletransmission signal item.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModel("210040")]
    public class DigitalThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }

        private ElectricSignalUnit _OutputSignalUnitSelectedItem;

        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return _OutputSignalUnitSelectedItem; }
            set
            {
                // A null selection stores an empty string rather than null, so after any
                // assignment the UUT's unit string is never null.
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, () => OutputSignalUnitSelectedItem);
                UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        public DigitalThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.SupportFullSpanAccuracyList.Add(1.0);
            this.SupportFullSpanAccuracyList.Add(1.5);
            this.SupportFullSpanAccuracyList.Add(2.0);
            this.SupportFullSpanAccuracyList.Add(2.5);
            this.SupportFullSpanAccuracyList.Add(4.0);

            // Replaces any list from the base class. Its first entry, 1.0, is what a new UUT
            // receives as UUTResolution further down.
            this.ResolutionList = new List<double> { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);

            OutputSignalUnitList = new List<Cal2.DomainModel.ElectricSignalUnit>()
            {
                Cal2.DomainModel.ElectricSignalUnit.Volts,
                Cal2.DomainModel.ElectricSignalUnit.mA,
            };

            // Set unconditionally, so any output signal type already stored on the UUT is
            // overwritten with the electric one.
            UUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;

            if (this.UUT.Resolution2 == null)
            {
                this.UUT.Resolution2 = 0.0001;
            }

            if (this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }

            if (this.UUT.SelectedTemperatureAccuracyType2.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FullSpan;
            }

            // Only for a UUT that is new and not flagged IsLatestUUT. Null or NaN tolerances on
            // both channels become 1.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN(this.UUT.ToleranceFullSpan.Value))
                    this.UUT.ToleranceFullSpan = 1;
                if (this.UUT.ToleranceFullSpan2 == null || double.IsNaN(this.UUT.ToleranceFullSpan2.Value))
                    this.UUT.ToleranceFullSpan2 = 1;

                this.UUT.UUTResolution = this.UUT.UUTResolution??this.ResolutionList.FirstOrDefault();
            }

            // An empty stored unit selects mA by display name. Otherwise the entry whose Name
            // matches the stored unit is chosen. If nothing matches, the selection stays null, and
            // the setter turns that into an empty unit string.
            if (string.IsNullOrEmpty(this.UUT.OutputSignalUnit))
            {
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(t => t.DisplayName == "mA");
            }
            else
            {
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Where(t => t.Name == UUT.OutputSignalUnit).FirstOrDefault();
            }

            // Each bound gets its 4 or 20 default independently. For example, a UUT with only LRV
            // 0 stored ends up with a range of 0 to 20.
            if (this.UUT.OutputSignalLRV == null || Double.IsNaN(this.UUT.OutputSignalLRV.Value))
            {
                this.UUT.OutputSignalLRV = 4;
            }

            if (this.UUT.OutputSignalURV == null || Double.IsNaN(this.UUT.OutputSignalURV.Value))
            {
                this.UUT.OutputSignalURV = 20;
            }
        }

        /// <summary>
        /// Runs the base validation first and keeps its result. The extra rule shows a message box
        /// and returns false straight away, without appending anything to errorMsg.
        /// </summary>
        public override bool IsValidData(StringBuilder errorMsg)
        {
            var isValid = base.IsValidData(errorMsg);

            if (DUTWindowVM != null && DUTWindowVM.UUTProfile is TemperatureDUTCalibrationProfile)
            {
                TemperatureDUTCalibrationProfile tProfile = DUTWindowVM.UUTProfile as TemperatureDUTCalibrationProfile;

                // Only the first enabled TeletransmissionSignal item counts, so a disabled one
                // does not block the output switch.
                TemperatureCalibrationItem analogOutputItem = tProfile.TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.TeletransmissionSignal
                                                                                                            && t.IsEnable);
                if (analogOutputItem != null)
                {
                    if (this.UUT.IsDigitalThermometerOutputEnable)
                    {
                        ACalMessageBox.ShowError(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ANALOGOUTPUTANDSWITCHCANNOTCOEXIST"));
                        return false;
                    }
                }
            }

            return isValid;
        }
    }
}
