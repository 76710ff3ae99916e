/*
 * Pairs one MultimeterGearProfile with its run state in a calibration pass: whether the gear is
 * done, its pass result, and whether it is checked for running. All four properties raise change
 * notifications through the ViewModel base. The constructor is the only place that ties the
 * checked flag to completion.
 */
using Cal2.Windows.Mvvm;
using Cal2.Metro;

namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    public class DigitalMultimeterGearProcess : ViewModel
    {
        #region Properties
        private MultimeterGearProfile _GearProfile;

        public MultimeterGearProfile GearProfile
        {
            get { return _GearProfile; }
            set { SetPropertyValue(ref _GearProfile, value, () => GearProfile); }
        }

        private bool _IsCompleted = false;

        public bool IsCompleted
        {
            get { return _IsCompleted; }
            set { SetPropertyValue(ref _IsCompleted, value, () => IsCompleted); }
        }

        private bool? _IsPassed;

        public bool? IsPassed
        {
            get { return _IsPassed; }
            set { SetPropertyValue(ref _IsPassed, value, () => IsPassed); }
        }


        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, () => IsChecked); }
        }
        #endregion



        public DigitalMultimeterGearProcess(MultimeterGearProfile gearProfile, bool isCompleted = false, bool? isPassed = null)
        {
            GearProfile = gearProfile;
            IsCompleted = isCompleted;
            IsPassed = isPassed;
            // Gears not yet completed start checked and completed ones start unchecked. IsPassed
            // stays null unless a result is passed in.
            IsChecked = !IsCompleted;
        }
    }
}
