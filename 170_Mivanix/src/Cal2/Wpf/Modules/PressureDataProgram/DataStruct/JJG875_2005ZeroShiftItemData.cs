/*
 * Holds the five zero-shift readings of one row as text together with a localized title, each
 * raising change notification when set. Clear empties all five readings. The test-data commands
 * call it on a row before deleting its data or copying the other side's five values into it.
 */
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureDataProgram.DataStruct
{
    public class JJG875_2005ZeroShiftItemData : SimpleViewModel
    {
        /// <summary>
        /// The default title is looked up once, when the object is created.
        /// </summary>
        private string _Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATION");

        private string _FirstZeroShiftValue;
        private string _SecondZeroShiftValue;
        private string _ThirdZeroShiftValue;
        private string _FourthZeroShiftValue;
        private string _FifthZeroShiftValue;

        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// Readings are stored as unparsed text; a reading that was never set is null until Clear
        /// turns it into an empty string.
        /// </summary>
        public string FirstZeroShiftValue
        {
            get { return _FirstZeroShiftValue; }
            set { this.SetPropertyValue(ref _FirstZeroShiftValue, value, "FirstZeroShiftValue"); }
        }

        public string SecondZeroShiftValue
        {
            get { return _SecondZeroShiftValue; }
            set { this.SetPropertyValue(ref _SecondZeroShiftValue, value, "SecondZeroShiftValue"); }
        }

        public string ThirdZeroShiftValue
        {
            get { return _ThirdZeroShiftValue; }
            set { this.SetPropertyValue(ref _ThirdZeroShiftValue, value, "ThirdZeroShiftValue"); }
        }

        public string FourthZeroShiftValue
        {
            get { return _FourthZeroShiftValue; }
            set { this.SetPropertyValue(ref _FourthZeroShiftValue, value, "FourthZeroShiftValue"); }
        }

        public string FifthZeroShiftValue
        {
            get { return _FifthZeroShiftValue; }
            set { this.SetPropertyValue(ref _FifthZeroShiftValue, value, "FifthZeroShiftValue"); }
        }

        public void Clear()
        {
            // The chained assignment runs from right to left, from Fifth to First, and each setter
            // raises its own notification.
            this.FirstZeroShiftValue = this.SecondZeroShiftValue = this.ThirdZeroShiftValue = this.FourthZeroShiftValue = this.FifthZeroShiftValue = string.Empty;
        }
    }

}
