/*
 * Abstract base for thermocouple feature view models. It keeps TCDiameter in step with
 * UUT.TCDiameter. The constructor loads the stored diameter or defaults to 0.3. Every change is
 * written back to the UUT, and for a new UUT it replaces the window's calibration profile with the
 * default built from the updated UUT.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.Views;
using Cal2.Util;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase.Temperatures.Conversions;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// T型、S型、K型温度传感器的界面viewmodel
    /// </summary>
    public abstract class TCFeatureViewModelBase : TemperatureSensorFeatureViewModelBase
    {
        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dutWindowVM">自己所在的窗体的ViewModel</param>
        /// <param name="uut">器具对象</param>
        /// <param name="configuration">器具配置对象</param>
        public TCFeatureViewModelBase(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Assigning through the property also writes the value back to the UUT. The 0.3
            // default therefore becomes UUT.TCDiameter when none was stored.
            if (this.UUT != null && this.UUT.TCDiameter.HasValue)
            {
                TCDiameter = this.UUT.TCDiameter;
            }
            else
            {
                TCDiameter = 0.3;
            }
        }
        #endregion

        #region TCFeatureViewModelBase

        private double? _TCDiameter;
        public double? TCDiameter
        {
            get { return _TCDiameter; }
            set
            {
                // Writes back only when SetPropertyValue reports a change.
                if (SetPropertyValue(ref _TCDiameter, value, () => TCDiameter))
                {
                    this.UUT.TCDiameter = value;
                    // For a new UUT, any profile the window holds, including edited points, is
                    // replaced by the default built from the updated UUT.
                    if (this.UUT.IsNew)
                    {
                        if (DUTWindowVM != null)
                            DUTWindowVM.UUTProfile = Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(this.UUT);
                    }
                }
            }
        }

        #endregion
    }
}
