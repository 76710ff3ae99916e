/*
 * Pairs a boolean with a localization key so that selection lists can show translated text for
 * true and false choices. BoolValue raises change notification through the base view model, Show
 * resolves LangRes on every read, and the two static lists supply ready-made option sets.
 */
using System.Collections.Generic;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ViewModels
{
    public class BoolStr:SimpleViewModel
    {
        private bool _BoolValue;
        public bool BoolValue
        {
            get
            {
                return _BoolValue;
            }
            set
            {
                SetPropertyValue(ref _BoolValue, value, () => BoolValue);
            }
        }
        public string LangRes
        {
            get;
            set;
        }
        public string Show
        {
            get
            {
                // The text is looked up on each read rather than cached, so it follows whatever
                // language LanguageHelper currently returns.
                return LanguageHelper.Instance.GetString(LangRes);
            }
        }

        public static List<BoolStr> BoolStrList
        {
            get
            {
                // Each get builds new instances, so every caller receives separate lists and
                // objects.
                return new List<BoolStr> { 
                    new BoolStr(){BoolValue=false,LangRes="LANG_SCANNERTYPE_UNENABLE"}, 
                    new BoolStr(){BoolValue=true,LangRes="LANG_COMMON_ENABLED"}
                };
            }
        }

        public static List<BoolStr> BoolDBTypeList
        {
            get
            {
                // True comes first here, the reverse of the order in BoolStrList.
                return new List<BoolStr> { 
                    new BoolStr(){BoolValue=true,LangRes="LANG_USER_LOGIN_DBCONFIG_DBTYPE_NEW"}, 
                    new BoolStr(){BoolValue=false,LangRes="LANG_USER_LOGIN_DBCONFIG_DBTYPE_DEMO"}
                };
            }
        }
    }
}
