/*
 * Sets up the editing form for the mechanical thermohygrometer. For a new UUT not flagged
 * IsLatestUUT, it fills any unset tolerance, output-range and resolution values for both the first
 * and the second ("2") fields. It replaces the base validation with a check that a custom humidity
 * tolerance contains at least one segment.
 */
using Cal2.DomainModel;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Text;
using Temperatures = Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ThermohygrometerFeature
{
    #region MechanicalThermohygrometerFeatureViewModel

    [DUTFeatureViewModelAttribute("600020")]
    public class MechanicalThermohygrometerFeatureViewModel : ThermohygrometerFeatureViewModelBase
    {
        public MechanicalThermohygrometerFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Each value is set only if it is missing. A NaN tolerance also counts as missing, so
            // any value the UUT already holds survives.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                if (!this.UUT.ToleranceFullSpan.HasValue || double.IsNaN(this.UUT.ToleranceFullSpan.Value)) this.UUT.ToleranceFullSpan = 2;
                if (!this.UUT.ToleranceFullSpan2.HasValue || double.IsNaN(this.UUT.ToleranceFullSpan2.Value)) this.UUT.ToleranceFullSpan2 = 3;
                if (!this.UUT.OutputSignalLRV.HasValue) this.UUT.OutputSignalLRV = 0.5;
                if (!this.UUT.OutputSignalURV.HasValue) this.UUT.OutputSignalURV = 3;
                if (!this.UUT.OutputSignalLRV2.HasValue) this.UUT.OutputSignalLRV2 = 0.5;
                if (!this.UUT.OutputSignalURV2.HasValue) this.UUT.OutputSignalURV2 = 2;
                if (!this.UUT.Resolution.HasValue) this.UUT.Resolution = 2;
                if (!this.UUT.Resolution2.HasValue) this.UUT.Resolution2 = 2;
            }
        }

        /// <summary>
        /// Fails only when the humidity tolerance type is Custom and the segment tolerance has zero
        /// items. It then appends one line to errorMsg and returns false. In every other case it
        /// returns true and leaves errorMsg untouched.
        /// </summary>
        public override bool IsValidData(StringBuilder errorMsg)
        {
            if (this.UUT.SelectedHumidityToleranceType == Temperatures.TemperatureAccuracyType.Custom && this.UUT.SegmentTolerance.ToleranceItems.Count == 0)
            {
                errorMsg.AppendLine("分段允差不能为空！");
                return false;
            }
            return true;
        }
    }
    #endregion

}
