/*
 * Holds the five repeated zero-shift readings of one test item as strings for data binding, with
 * change notifications raised through the SimpleViewModel base's SetPropertyValue. The readings
 * sit in fixed, named properties rather than a collection. Clear empties all five together and
 * leaves Title untouched.
 */
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.DataStruct
{
    /// <summary>
    /// 零漂项数据
    /// </summary>
    public class JJG875_2005ZeroShiftItemData : SimpleViewModel
    {
        /// <summary>
        /// Looked up from the localization helper once at construction, so the text reflects the
        /// language active at that moment.
        /// </summary>
        private string _Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATION");

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value,"Title"); }
        }

        /// <summary>
        /// Because the readings are separate named fields, adding a sixth reading means a new field
        /// and property here and a new term in the chained assignment in Clear.
        /// </summary>
        private string _FirstZeroShiftValue;
        /// <summary>
        /// 第1次零漂值
        /// </summary>
        public string FirstZeroShiftValue
        {
            get { return _FirstZeroShiftValue; }
            set { SetPropertyValue(ref _FirstZeroShiftValue, value,"FirstZeroShiftValue"); }
        }

        private string _SecondZeroShiftValue;
        /// <summary>
        /// 第2次零漂值
        /// </summary>
        public string SecondZeroShiftValue
        {
            get { return _SecondZeroShiftValue; }
            set { SetPropertyValue(ref _SecondZeroShiftValue, value,"SecondZeroShiftValue"); }
        }

        private string _ThirdZeroShiftValue;
        /// <summary>
        /// 第3次零漂值
        /// </summary>
        public string ThirdZeroShiftValue
        {
            get { return _ThirdZeroShiftValue; }
            set { SetPropertyValue(ref _ThirdZeroShiftValue, value,"ThirdZeroShiftValue"); }
        }

        private string _FourthZeroShiftValue;
        /// <summary>
        /// 第4次零漂值
        /// </summary>
        public string FourthZeroShiftValue
        {
            get { return _FourthZeroShiftValue; }
            set { SetPropertyValue(ref _FourthZeroShiftValue, value,"FourthZeroShiftValue"); }
        }

        private string _FifthZeroShiftValue;
        /// <summary>
        /// 第5次零漂值
        /// </summary>
        public string FifthZeroShiftValue
        {
            get { return _FifthZeroShiftValue; }
            set { SetPropertyValue(ref _FifthZeroShiftValue, value,"FifthZeroShiftValue"); }
        }

        /// <summary>
        /// 清除设置
        /// </summary>
        public void Clear()
        {
            // Assignment runs right to left, Fifth down to First, setting each to an empty string,
            // not null; each setter raises its own notification.
            FirstZeroShiftValue = SecondZeroShiftValue = ThirdZeroShiftValue = FourthZeroShiftValue = FifthZeroShiftValue = string.Empty;
        }
    }
}
