/*
 * Holds one keyed text entry as bindable properties, with a string and an enabled flag for each of
 * ZHS, EN and ZHT. Each setter stores its value through ViewModel.SetPropertyValue, so
 * PropertyChanged fires only when the new value differs from the stored one. Clone builds a fresh
 * instance through those same setters.
 */
using CytaRix.Framework;

namespace CytaRix.Domain
{
    public class LangResourceUnit : ViewModel
    {
        private string _Key;
        /// <summary>
        /// The name strings passed to SetPropertyValue must match the property names exactly,
        /// because a debug build asserts that a public property with that name exists on the
        /// runtime type.
        /// </summary>
        public string Key
        {
            get
            {
                return _Key;
            }
            set
            {
                SetPropertyValue(ref _Key, value, "Key");
            }
        }

        private bool _ZHSEnabled;
        public bool ZHSEnabled
        {
            get
            {
                return _ZHSEnabled;
            }
            set
            {
                SetPropertyValue(ref _ZHSEnabled, value, "ZHSEnabled");
            }
        }

        private string _ZHSString;
        public string ZHSString
        {
            get
            {
                return _ZHSString;
            }
            set
            {
                SetPropertyValue(ref _ZHSString, value, "ZHSString");
            }
        }


        private bool _ENEnabled;
        public bool ENEnabled
        {
            get
            {
                return _ENEnabled;
            }
            set
            {
                SetPropertyValue(ref _ENEnabled, value, "ENEnabled");
            }
        }

        private string _ENString;
        public string ENString
        {
            get
            {
                return _ENString;
            }
            set
            {
                SetPropertyValue(ref _ENString, value, "ENString");
            }
        }


        private bool _ZHTEnabled;
        public bool ZHTEnabled
        {
            get
            {
                return _ZHTEnabled;
            }
            set
            {
                SetPropertyValue(ref _ZHTEnabled, value, "ZHTEnabled");
            }
        }

        private string _ZHTString;
        public string ZHTString
        {
            get
            {
                return _ZHTString;
            }
            set
            {
                SetPropertyValue(ref _ZHTString, value, "ZHTString");
            }
        }

        /// <summary>
        /// Copies Key and the three strings but sets all three Enabled flags to true whatever this
        /// instance holds, so a source with ENEnabled false yields a clone with ENEnabled true.
        /// Strings are immutable, so sharing the references leaves the two objects independent for
        /// these properties.
        /// </summary>
        public LangResourceUnit Clone()
        {
            LangResourceUnit result = new LangResourceUnit();
            result.Key = this.Key;
            result.ZHSString = this.ZHSString;
            result.ZHSEnabled = true;
            result.ENString = this.ENString;
            result.ENEnabled = true;
            result.ZHTString = this.ZHTString;
            result.ZHTEnabled = true;

            return result;
        }
    }
}
