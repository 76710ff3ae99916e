/*
 * Provides one shared, lazily created set of station-wide display flags for the multimeter test
 * module, as bindable properties.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Model
{
   public class DigitalMultimeterStationSetting:SimpleViewModel
    {
        static DigitalMultimeterStationSetting _Instance;
        public static DigitalMultimeterStationSetting Instance
        {
            get
            {
                // The instance is created on the first read of Instance and reused after that;
                // there is no setter, so every reader gets the same object.
                if (_Instance == null) _Instance = new DigitalMultimeterStationSetting();
                return _Instance;
            }
        }

        private bool _BusinessTypeVisibility;
        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set
            {
                SetPropertyValue(ref _BusinessTypeVisibility, value, () => BusinessTypeVisibility);
            }
        }


        /// <summary>
        /// Starts as true, while BusinessTypeVisibility starts as false.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;

        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set { SetPropertyValue(ref _GlobalConfigBusinessType, value, () => GlobalConfigBusinessType); }
        }
    }
}
