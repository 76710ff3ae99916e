/*
 * One target pressure in an exercise run together with its progress status; both setters notify
 * through SimpleViewModel.SetPropertyValue, and Status starts as NoStartup.
 */
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel
{
    public class ExerciseTargetPoint : SimpleViewModel
    {
        private Pressure _TargetPressure;
        public Pressure TargetPressure
        {
            get { return _TargetPressure; }
            set { SetPropertyValue(ref _TargetPressure, value, "TargetPressure"); }
        }

        private ExerciseStatus _Status = ExerciseStatus.NoStartup;
        public ExerciseStatus Status
        {
            get { return _Status; }
            set { SetPropertyValue(ref _Status, value, "Status"); }
        }
    }
}
