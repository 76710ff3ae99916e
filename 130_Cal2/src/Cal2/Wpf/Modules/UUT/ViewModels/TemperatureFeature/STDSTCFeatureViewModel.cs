/*
 * Configures the thermocouple feature editor. It offers only regular-level accuracy with classes 1
 * and 2, and forces that type for every new UUT or unknown stored type. A new UUT that is not the
 * latest also gets default diameter, range, unit, tolerance and resolutions.
 */
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.Views;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// T型、S型、K型温度传感器的界面viewmodel
    /// </summary>
    [DUTFeatureViewModel("200300")]
    public class STDSTCFeatureViewModel : TCFeatureViewModelBase
    {
        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dutWindowVM">自己所在的窗体的ViewModel</param>
        /// <param name="uut">器具对象</param>
        /// <param name="configuration">器具配置对象</param>
        public STDSTCFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Replaces the inherited list rather than appending, so RegularLevel is the only
            // accuracy type offered.
            SupportAccuracyTypeList = new System.Collections.ObjectModel.ObservableCollection<TemperatureAccuracyType>();
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            SupportRegularAccuracyList.Add(1d);
            SupportRegularAccuracyList.Add(2d);

            // This applies to every new UUT, not only non-latest ones, and overrides any stored
            // type.
            if (this.UUT.IsNew || this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.RegularLevel;
            }

            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                // Goes through the TCDiameter property, which also writes UUT.TCDiameter and, for
                // a new UUT, rebuilds the default profile.
                this.TCDiameter = 0.5;
                this.UUT.InputSignalLRV = -50;
                this.UUT.InputSignalURV = 1768.1;
                this.UUT.InputSignalUnit = Selbera.Domain.Thermology.TemperatureUnit.C.ToString();
                this.UUT.ToleranceFullSpan = 2;

                // Stored resolutions are kept. Only missing ones take 4 and 2.
                this.UUT.Resolution2 = this.UUT.Resolution2.HasValue ? this.UUT.Resolution2.Value : 4;
                this.UUT.Resolution = this.UUT.Resolution.HasValue ? this.UUT.Resolution.Value : 2;
            }
        }
        #endregion
    }
}
