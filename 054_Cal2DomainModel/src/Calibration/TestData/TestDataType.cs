/*
 * Defines a fixed set of test data kinds (Unknown, AsFound, AsLeft and AsFoundAndAsLeft), each
 * with a numeric ID, a default name and a language key. The static instances are built once
 * through the private constructor and exposed through static properties. GetData and GetValidData
 * hand them out as fresh collections. Parse maps an ID back to one of them, and ToString prefers
 * the localized text over the stored name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using System;

namespace Cal2.DomainModel.Calibration.TestData
{
    [Serializable]
    public class TestDataType
    {
        public TestDataType()
        {
        }
        /// <summary>
        /// Name starts as the given default and is replaced only when the language lookup returns a
        /// non-empty string; the key field is assigned after that lookup.
        /// </summary>
        private TestDataType(int id, string name, string key)
        {
            _ID = id;
            _Name = name;

            string str = LanguageHelper.Instance.GetString(xKey);
            if (!string.IsNullOrEmpty(str))
                _Name = str;
            _xKey = key;
        }
        /// <summary>
        /// IDs are 0, 10, 20 and 30; Parse relies on them being distinct, since it returns the
        /// first match.
        /// </summary>
        private static readonly TestDataType _AsFoundAndAsLeft = new TestDataType(30, "AsFound/AsLeft Data", "LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDLEFTDATA");
        private static readonly TestDataType _Unknown = new TestDataType(0, "Unknown", "LANG_DOMAIN_TestDataType_Default");
        private static TestDataType _AsFound = new TestDataType(10, "AsFound Data", "LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDDATA");
        private static TestDataType _AsLeft = new TestDataType(20, "AsLeft Data", "LANG_MODULE_DATACENTER_DATATYPE_ASLEFTDATA");

        /// <summary>
        /// Returns a new list on each call, in ID order, including Unknown.
        /// </summary>
        public static List<TestDataType> GetData()
        {
            List<TestDataType> lst = new List<TestDataType>() { Unknown, AsFound, AsLeft, AsFoundAndAsLeft };
            return lst;
        }

        /// <summary>
        /// Same as GetData but without Unknown, and as a new ObservableCollection on each call.
        /// </summary>
        public static ObservableCollection<TestDataType> GetValidData()
        {
            ObservableCollection<TestDataType> lst = new ObservableCollection<TestDataType>() { AsFound, AsLeft, AsFoundAndAsLeft };
            return lst;
        }

        public static TestDataType AsFoundAndAsLeft
        {
            get
            {
                return _AsFoundAndAsLeft;
            }
        }

        public static TestDataType Unknown
        {
            get
            {
                return _Unknown;
            }
        }

        public static TestDataType AsFound
        {
            get
            {
                return _AsFound;
            }
        }

        public static TestDataType AsLeft
        {
            get
            {
                return _AsLeft;
            }
        }

        private int _ID;

        public int ID
        {
            set
            {
                _ID = value;
            }
            get
            {
                return _ID;
            }
        }

        private string _xKey = "";

        public string xKey
        {
            set
            {
                _xKey = value;
            }
            get
            {
                return _xKey;
            }
        }

        private string _Name = "";

        public string Name
        {
            set
            {
                _Name = value;
            }
            get
            {
                return _Name;
            }
        }

        /// <summary>
        /// Looks up the key on each call, so the text follows the current language; an empty or
        /// null result falls back to Name.
        /// </summary>
        public override string ToString()
        {
            string str = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(str))
                return Name;
            else
                return str;
        }

        public override bool Equals(object obj)
        {
            // No == operator is declared in this class, so this is a reference comparison: only
            // the same instance is equal.
            if (obj is TestDataType)
            {
                TestDataType tmp = (TestDataType)obj;
                return tmp == this;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the reference-based hash, which stays consistent with the reference equality in
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// For example, Parse(20) returns AsLeft, while Parse(5) finds no match and returns null.
        /// </summary>
        public static TestDataType Parse(int id)
        {
            var result = GetData().Where(c => c.ID == id);

            if (result == null)
                return null;
            else
            {
                TestDataType[] array = result.ToArray();
                if (array.Length == 0)
                {
                    return null;
                }
                else
                {
                    return array[0];
                }
            }
        }
    }
}
