/*
 * Digital thermohygrometer feature view model, registered under key "600010". Construction adds
 * defaults only: for a new UUT not flagged IsLatestUUT, it fills the unset temperature and
 * humidity tolerance and resolution fields.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ThermohygrometerFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using System;

    /// <summary>
    /// 数字温湿度表的ViewModel
    /// </summary>
    [DUTFeatureViewModel("600010")]
    public class DigitalThermohygrometerFeatureViewModel : ThermohygrometerFeatureViewModelBase
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dutWindowVM">被测件窗口ViewModel</param>
        /// <param name="uut">被测设备</param>
        public DigitalThermohygrometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
         : base(dutWindowVM, uut, configuration)
        {

            // Defaults: tolerance 2 on the first channel and 3 on the second, resolution 2 on
            // both. NaN tolerances count as unset, while a resolution that already has a value
            // stays.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                if (!this.UUT.ToleranceFullSpan.HasValue || Double.IsNaN(this.UUT.ToleranceFullSpan.Value)) this.UUT.ToleranceFullSpan = 2;
                if (!this.UUT.ToleranceFullSpan2.HasValue || double.IsNaN(this.UUT.ToleranceFullSpan2.Value)) this.UUT.ToleranceFullSpan2 = 3;
                if (!this.UUT.Resolution.HasValue) this.UUT.Resolution = 2;
                if (!this.UUT.Resolution2.HasValue) this.UUT.Resolution2 = 2;
            }
        }
        #endregion
    }
}
