/*
 * Settings for the digital indicator station, reached through a shared instance that is built on
 * the first read of Instance and reused afterwards. The class adds two bindable flags, for the
 * stability and keep-working test items, to the flags it inherits. Each setter goes through
 * SetPropertyValue with a lambda that names the property.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Model
{
    public class DigitalIndicatorStationSetting : ProcessStationSettingBase
    {
        private static DigitalIndicatorStationSetting _Instance;
        /// <summary>
        /// Both added flags start false until something sets them.
        /// </summary>
        private bool _TestItemOfStabilityVisibility;
        private bool _TestItemOfKeepWorkingVisibility;

        public static DigitalIndicatorStationSetting Instance
        {
            get
            {
                if (_Instance == null) _Instance = new DigitalIndicatorStationSetting();
                return _Instance;
            }
        }

        public bool TestItemOfStabilityVisibility
        {
            get { return _TestItemOfStabilityVisibility; }
            set { SetPropertyValue(ref _TestItemOfStabilityVisibility, value, () => this.TestItemOfStabilityVisibility); }
        }

        public bool TestItemOfKeepWorkingVisibility
        {
            get { return _TestItemOfKeepWorkingVisibility; }
            set { SetPropertyValue(ref _TestItemOfKeepWorkingVisibility, value, () => this.TestItemOfKeepWorkingVisibility); }
        }
    }
}
