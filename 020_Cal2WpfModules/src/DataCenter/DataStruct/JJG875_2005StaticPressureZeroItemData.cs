/*
 * Holds the three repeated static-pressure zero readings of one test item as strings for data
 * binding, raising change notifications through the SimpleViewModel base's SetPropertyValue. Clear
 * resets the three readings together and leaves Title as it is.
 */
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.DataStruct
{
    /// <summary>
    /// 静压零点误差项数据
    /// </summary>
    public class JJG875_2005StaticPressureZeroItemData : SimpleViewModel
    {
        /// <summary>
        /// The title is a localized string looked up once, when the object is constructed, so it
        /// does not follow a language change made later.
        /// </summary>
        private string _Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATION");
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, ""); }
        }

        /// <summary>
        /// Readings are kept as strings, so whatever text the user or loader supplies is stored
        /// without numeric parsing here.
        /// </summary>
        private string _FirstStaticPressureZeroValue;
        /// <summary>
        /// 第1次静压零点值
        /// </summary>
        public string FirstStaticPressureZeroValue
        {
            get { return _FirstStaticPressureZeroValue; }
            set { SetPropertyValue(ref _FirstStaticPressureZeroValue, value,"FirstStaticPressureZeroValue"); }
        }

        private string _SecondStaticPressureZeroValue;
        /// <summary>
        /// 第2次静压零点值
        /// </summary>
        public string SecondStaticPressureZeroValue
        {
            get { return _SecondStaticPressureZeroValue; }
            set { SetPropertyValue(ref _SecondStaticPressureZeroValue, value,"SecondStaticPressureZeroValue"); }
        }

        private string _ThirdStaticPressureZeroValue;
        /// <summary>
        /// 第3次静压零点值
        /// </summary>
        public  string ThirdStaticPressureZeroValue
        {
            get { return _ThirdStaticPressureZeroValue; }
            set { SetPropertyValue(ref _ThirdStaticPressureZeroValue, value,"ThirdStaticPressureZeroValue"); }
        }

     
        /// <summary>
        /// 清除设置
        /// </summary>
        public void Clear()
        {
            // The chained assignment runs the setters from right to left (Third, Second, First),
            // each to an empty string rather than null, so every bound field gets its own change
            // notification.
            FirstStaticPressureZeroValue = SecondStaticPressureZeroValue = ThirdStaticPressureZeroValue = string.Empty;
        }
    }
}
