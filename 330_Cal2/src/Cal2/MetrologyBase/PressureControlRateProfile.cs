/*
 * Holds pressure control rate settings as a bindable profile: an old pressure rate and slew mode,
 * a new slew percent with its display string, a new slew mode and two flags. Every setter goes
 * through SetPropertyValue, and setting NewSlewRatePercent also rebuilds NewSlewRatePercentStr.
 * The defaults are ApplyDefaultType true and NewSlewRateMode High.
 */
namespace Cal2.MetrologyBase
{
    using Cal2.Windows.Mvvm;

    [System.Serializable]
    public class PressureControlRateProfile : SimpleViewModel
    {
        private bool _ApplyDefaultType      = true;
        private Pressure _OldPressureRate;
        private SlewRateMode _OldSlewRateMode;
        private double _NewSlewRatePercent;
        private string _NewSlewRatePercentStr;
        private SlewRateMode _NewSlewRateMode = SlewRateMode.High;
        private bool _SlewRateValueType;

        public bool ApplyDefaultType
        {
            get { return _ApplyDefaultType; }
            set { SetPropertyValue(ref _ApplyDefaultType, value, () => ApplyDefaultType); }
        }

        public Pressure OldPressureRate
        {
            get { return _OldPressureRate; }
            set { SetPropertyValue(ref _OldPressureRate, value, () => OldPressureRate); }
        }

        public SlewRateMode OldSlewRateMode
        {
            get { return _OldSlewRateMode; }
            set { SetPropertyValue(ref _OldSlewRateMode, value, () => OldSlewRateMode); }
        }

        public double NewSlewRatePercent
        {
            get { return _NewSlewRatePercent; }
            set 
            { 
                // The number is stored first and its text is then built from the stored value:
                // 12.3456 gives "12.35%" and NaN gives "0%". string.Format uses the current
                // culture, so the decimal separator follows it. Setting NewSlewRatePercentStr
                // directly does not change the number.
                SetPropertyValue(ref _NewSlewRatePercent, value, () => NewSlewRatePercent);
                if (double.IsNaN(value))
                    NewSlewRatePercentStr = "0%";
                else
                NewSlewRatePercentStr = string.Format("{0}%", System.Math.Round(NewSlewRatePercent,2));
            }
        }

        public string NewSlewRatePercentStr
        {
            get { return _NewSlewRatePercentStr; }
            set { SetPropertyValue(ref _NewSlewRatePercentStr, value, () => NewSlewRatePercentStr); }
        }

        public SlewRateMode NewSlewRateMode
        {
            get { return _NewSlewRateMode; }
            set { SetPropertyValue(ref _NewSlewRateMode, value, () => NewSlewRateMode); }
        }

        public bool SlewRateValueType
        {
            get { return _SlewRateValueType; }
            set { SetPropertyValue(ref _SlewRateValueType, value, () => SlewRateValueType); }
        }
    }
}
