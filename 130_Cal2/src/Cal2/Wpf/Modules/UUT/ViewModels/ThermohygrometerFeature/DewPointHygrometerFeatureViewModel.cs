/*
 * Dew-point hygrometer feature view model, registered under key "600100". For a new UUT not
 * flagged IsLatestUUT, it seeds a full-span tolerance of 0.3 and a resolution of 2 when these are
 * unset. It also blocks saving a custom humidity tolerance that has no segment items.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ThermohygrometerFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.Temperatures;
    using Cal2.DomainModel.TestConfiguration;
    using System;
    using System.Text;
    [DUTFeatureViewModel("600100")]
    public class DewPointHygrometerFeatureViewModel : ThermohygrometerFeatureViewModelBase
    {
        public DewPointHygrometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
          : base(dutWindowVM, uut, configuration)
        {
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                // A NaN tolerance is treated the same as a missing one and replaced with 0.3. A
                // resolution that is already set, even 0, is kept.
                if (!this.UUT.ToleranceFullSpan.HasValue || Double.IsNaN(this.UUT.ToleranceFullSpan.Value)) this.UUT.ToleranceFullSpan = 0.3;
                if (!this.UUT.Resolution.HasValue) this.UUT.Resolution = 2;
            }
        }
        //重写基类的验证方法
        public override bool IsValidData(StringBuilder errorMsg)
        {
            // Fails only when the Custom tolerance type is chosen with zero segment items. It
            // appends one error line to errorMsg and returns false.
            if (this.UUT.SelectedHumidityToleranceType == TemperatureAccuracyType.Custom && this.UUT.SegmentTolerance.ToleranceItems.Count == 0)
            {
                errorMsg.AppendLine("分段允差不能为空！");
                return false;
            }

            return true;
        }
    }
}
