/*
 * A serializable electrical calibration profile that adds one change-notifying property on top of
 * the shared profile base: the multimeter model being calibrated.
 */
using System;
using Cal2.DomainModel.Multimeter;
using Cal2.Metro;

namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    [Serializable]
    public class DigitalMultimeterCalibrationProfile : ElectricalCalibrationProfile
    {
        private MultimeterModel _Model;

        public MultimeterModel Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, () => Model); }
        }

    }
}
