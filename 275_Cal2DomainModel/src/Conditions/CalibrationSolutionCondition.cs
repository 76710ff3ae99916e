/*
 * Holds the code, name, solution type and automation index of one calibration solution as a
 * bindable object. Every setter goes through SetPropertyValue from SimpleViewModel, so bound views
 * are told of each change. No value is checked or defaulted here, so the strings start as null,
 * the index starts at 0 and the solution type starts at its default.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Conditions;

namespace Cal2.DomainModel.Conditions
{
    public class CalibrationSolutionCondition : SimpleViewModel
    {
        public CalibrationSolutionCondition()
        {
        }
        #region Prop
        private string _Code;
        public string Code
        {
            get { return _Code; }
            set { this.SetPropertyValue(ref _Code, value, () => this.Code); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { this.SetPropertyValue(ref _Name, value, () => this.Name); }
        }

        private CalSolutionType _SolutionType;
        public CalSolutionType SolutionType
        {
            get { return _SolutionType; }
            set { this.SetPropertyValue(ref _SolutionType, value, () => this.SolutionType); }
        }

        private int _AutomationIndex;
        public int AutomationIndex
        {
            get { return _AutomationIndex; }
            set { this.SetPropertyValue(ref _AutomationIndex, value, () => this.AutomationIndex); }
        }
        #endregion
    }
}
