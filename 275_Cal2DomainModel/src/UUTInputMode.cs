/*
 * Defines the input modes offered for a unit as a small set of shared objects, each holding an ID,
 * an English fallback name and a resource key. The static constructor creates Unknown, Normal and
 * Shorthand. GetData exposes only Normal and Shorthand, and Parse searches that list by ID.
 * ToString looks the key up in the current language on every call and falls back to Name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel {
    public class UUTInputMode {

        private string _xKey = "";
        private string _Name = "";

        /// <summary>
        /// 输入方式
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="key">资源标识符号</param>
        UUTInputMode(int id,string name,string key) {
            // The constructor is private, so outside code cannot create instances; only the three
            // built in the static constructor exist unless this class makes more.
            _ID = id;
            _Name = name;
            _xKey = key;
        }

        /// <summary>
        /// 获取取得所有的 元素
        /// </summary>
        /// <returns></returns>
        public static List<UUTInputMode> GetData() {
            // Builds a new list on each call, so callers may change it freely. Unknown is left
            // out, so it is never offered as a choice.
            var list = new List<UUTInputMode> { 
                UUTInputMode.Normal, 
                UUTInputMode.Shorthand
            };
            return list;
        }

        #region Static Item
        static readonly UUTInputMode _Unknown;
        public static UUTInputMode Unknown {
            get { return UUTInputMode._Unknown; }
        }


        static UUTInputMode _Normal;
        public static UUTInputMode Normal {
            get { return UUTInputMode._Normal; }
        }

        static UUTInputMode _Shorthand;
        public static UUTInputMode Shorthand {
            get { return UUTInputMode._Shorthand; }
        }
        #endregion

        static UUTInputMode() {
           _Unknown= new UUTInputMode(0, "N/A", "LANG_DOMAIN_UUTINPUTMODE_UNKNOWN");
           _Normal= new UUTInputMode(10, "Normal Mode","LANG_DOMAIN_UUTINPUTMODE_NORMAL");
           _Shorthand = new UUTInputMode(10, "Shorthand Mode", "LANG_DOMAIN_UUTINPUTMODE_SHORTHAND");
        }

        int _ID;
        /// <summary>
        /// 对应的ID
        /// </summary>
        public int ID {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 国际化时，使用这个
        /// </summary>
        public string xKey {
            get { return _xKey; }
            set { _xKey = value; }
        }

        /// <summary>
        /// 名称
        /// 不进行国际化时，使用这个
        /// </summary>
        public string Name {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// 把对象转成字符串。转成当前设置的语言对应的字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Looked up on every call, so the text follows a language change made after start-up.
            // A null or empty result falls back to the English Name.
            string s=LanguageHelper.Instance.GetString(this.xKey);
            if(string.IsNullOrEmpty(s))
                return this.Name;
            return s;
        }
        /// <summary>
        /// 判断两个对象是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj) {
            if (obj is UUTInputMode) {
                UUTInputMode other = (UUTInputMode)obj;
                // This class declares no == overload, so this compares references: a mode equals
                // only the same instance, whatever its ID.
                return other == this;
            } else {
                return false;
            }
        } 
        public override int GetHashCode() {
            return base.GetHashCode();
        } 

        /// <summary>
        /// 根据ID转成对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static UUTInputMode Parse(int id) {
            // A LINQ query is never null, so the null check below does not fire; an empty result
            // is handled by the length test instead.
            var matches = from mode in GetData() where mode.ID == id select mode;
            if (matches == null)
                return null;
            var found= matches.ToArray();
            // The first match in GetData order wins, and an ID not in that list returns null. For
            // example, Parse(0) gives null, not Unknown, because Unknown is not in GetData.
            return found.Length == 0 ? null : found[0];
        }


    }
}
