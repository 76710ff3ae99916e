/*
 * Settings for the temperature controller station, reached through a shared instance built on the
 * first read of Instance. It derives from SimpleViewModel directly, not from
 * ProcessStationSettingBase, so it carries only two flags. The business-type visibility flag
 * starts false and the business-type global config flag starts true.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Model
{
    public class TemperatureControllerStationSetting : SimpleViewModel
    {
        private static TemperatureControllerStationSetting _Instance;
        private bool _BusinessTypeVisibility;
        
        public static TemperatureControllerStationSetting Instance
        {
            get
            {
                if (_Instance == null) _Instance = new TemperatureControllerStationSetting();
                return _Instance;
            }
        }

        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set { SetPropertyValue(ref _BusinessTypeVisibility, value, () => this.BusinessTypeVisibility); }
        }

        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set { SetPropertyValue(ref _GlobalConfigBusinessType, value, () => this.GlobalConfigBusinessType); }
        }
        /// <summary>
        /// Starts true, matching the same flag in ProcessStationSettingBase.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;
    }
}
