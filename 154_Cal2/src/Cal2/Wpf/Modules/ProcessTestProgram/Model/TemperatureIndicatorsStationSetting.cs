/*
 * Settings for the temperature indicators station through a shared instance built on first access;
 * the class adds no members beyond the inherited flags.
 */
namespace Cal2.Wpf.Modules.ProcessTestProgram.Model
{
    public class TemperatureIndicatorsStationSetting : ProcessStationSettingBase
    {
        private static TemperatureIndicatorsStationSetting _Instance;

        public static TemperatureIndicatorsStationSetting Instance
        {
            get
            {
                if (_Instance == null) _Instance = new TemperatureIndicatorsStationSetting();
                return _Instance;
            }
        }
    }
}
