/*
 * Holds a measuring gear and a thermohygrometer input type as bindable properties; each setter
 * raises change notification through SetPropertyValue.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain
{
    public class DUTRequiredChannelInfo : SimpleViewModel
    {
        private MeasuringGearBase _MeasuringGear;
        private ThermohygroInputType _InputType;

        public MeasuringGearBase MeasuringGear
        {
            get { return _MeasuringGear; }
            set
            {
                SetPropertyValue(ref _MeasuringGear, value, () => MeasuringGear);
            }
        }

        public ThermohygroInputType InputType
        {
            get { return _InputType; }
            set { SetPropertyValue(ref _InputType, value, () => InputType); }
        }
    }
}
