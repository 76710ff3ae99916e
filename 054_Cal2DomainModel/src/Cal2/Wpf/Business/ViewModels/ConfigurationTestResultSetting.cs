/*
 * Holds the result settings for one device-under-test configuration as a nested tree: a
 * configuration owns a list of calibration items, and each item owns a list of ResultSetting
 * entries. ResultSetting is the only bindable part, because its setters go through the base
 * SetPropertyValue. DefaultDescription supplies shared status texts for results.
 */
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ConfigurationTestResultSetting
    {
        public string DUTConfigurationID { get; set; }
        public int DUTTypeID { get; set; }
        public List<CalibrationItemSetting> CalibrationItemSettings { get; set; }
    }

    public class CalibrationItemSetting
    {
        public string Code { get; set; }
        public List<ResultSetting> ResultSettings { get; set; }
    }

    /// <summary>
    /// Each setter passes its backing field by ref and a lambda naming the property to the base
    /// class helper, which performs the assignment.
    /// </summary>
    public class ResultSetting : Windows.Mvvm.SimpleViewModel
    {
        private int _BizID;
        public int BizID
        {
            get { return _BizID; }
            set
            {
                this.SetPropertyValue(ref _BizID, value, () => BizID);
            }
        }

        private int _StatusID;
        public int StatusID
        {
            get { return _StatusID; }
            set
            {
                this.SetPropertyValue(ref _StatusID, value, () => StatusID);
            }
        }

        private string _Txt;
        public string Txt
        {
            get { return _Txt; }
            set
            {
                this.SetPropertyValue(ref _Txt, value, () => Txt);
            }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                this.SetPropertyValue(ref _Description, value, () => Description);
            }
        }
    }

    public class DefaultDescription 
    {
        /// <summary>
        /// Static initializers run once, so these texts are fixed in whatever language
        /// LanguageHelper returns when the class is first used.
        /// </summary>
        public static string PASS = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
        public static string UNPASS = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
        /// <summary>
        /// Unlike its neighbours this text is a literal and is not looked up through
        /// LanguageHelper.
        /// </summary>
        public static string NOTCAL = "/";
        public static string NOTCALIBRATION = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_NOTCALIBRATION");
        public static string QUALIFIED = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED");
        public static string UNQUALIFIED = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED");
    }
}
