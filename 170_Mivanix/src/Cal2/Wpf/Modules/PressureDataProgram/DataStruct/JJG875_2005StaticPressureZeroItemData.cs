/*
 * Holds the three static-pressure-zero readings of one row as text together with a localized
 * title. Each reading raises change notification through SetPropertyValue, and Clear empties all
 * three so the row can be reset when data is deleted or before values are copied into it.
 */
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureDataProgram.DataStruct
{
    public class JJG875_2005StaticPressureZeroItemData : SimpleViewModel
    {
        /// <summary>
        /// The default title is looked up once, when the object is created.
        /// </summary>
        private string _Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATION");

        private string _FirstStaticPressureZeroValue;
        private string _SecondStaticPressureZeroValue;
        private string _ThirdStaticPressureZeroValue;

        public new string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, ""); }
        }

        public string FirstStaticPressureZeroValue
        {
            get { return _FirstStaticPressureZeroValue; }
            set { this.SetPropertyValue(ref _FirstStaticPressureZeroValue, value, "FirstStaticPressureZeroValue"); }
        }

        public string SecondStaticPressureZeroValue
        {
            get { return _SecondStaticPressureZeroValue; }
            set { this.SetPropertyValue(ref _SecondStaticPressureZeroValue, value, "SecondStaticPressureZeroValue"); }
        }

        public string ThirdStaticPressureZeroValue
        {
            get { return _ThirdStaticPressureZeroValue; }
            set { this.SetPropertyValue(ref _ThirdStaticPressureZeroValue, value, "ThirdStaticPressureZeroValue"); }
        }

        public void Clear()
        {
            // The chained assignment sets Third first, then Second, then First, each through its
            // setter, so a notification is raised for all three.
            this.FirstStaticPressureZeroValue = this.SecondStaticPressureZeroValue = this.ThirdStaticPressureZeroValue = string.Empty;
        }
    }
}
