/*
 * Holds one labelled text item for display: the constructor resolves a localized title from a
 * language key and keeps both the key and the content. Title, NormContent and
 * NormContentForeground change through SetPropertyValue, while LangPath uses a plain field setter.
 */
using Cal2.Windows.Mvvm;
using System.Text;

namespace Cal2.DomainModel.TestConfiguration
{
    public class DeviceNormStruct : SimpleViewModel
    {
        private string _title;
        /// <summary>
        /// The title is looked up once here, so later LangPath changes do not refresh it.
        /// </summary>
        public DeviceNormStruct(string content,string langpath)
        {
            _title = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(langpath);
            NormContent = content;
            LangPath = langpath;
        }

        public string Title
        {
            get
            {
                return _title;    
            }
            set
            {
              SetPropertyValue(ref _title, value);
            }
        }



        private string _langPath;
        public string LangPath
        {
            get
            {
                return _langPath;
            }
            set
            {
                _langPath = value;
            }
        }

        private string _normContent;
        public string NormContent
        {
            get
            {
                return _normContent;
            }
            set
            {
                SetPropertyValue(ref _normContent, value);
            }
        }

        /// <summary>
        /// The foreground is kept as a color name string and defaults to Black.
        /// </summary>
        private string _normContentForeground="Black";
        public string NormContentForeground
        {
            get
            {
                return _normContentForeground;
            }
            set
            {
                SetPropertyValue(ref _normContentForeground, value);
            }
        }
    }
}
