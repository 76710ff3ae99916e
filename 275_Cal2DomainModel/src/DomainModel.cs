/*
 * Holds the domain model's plain types: unit lookup tables, localized value-type enumerations for
 * static pressure and test-solution kinds, settings rows, the user entity, and an XML store for
 * recently logged-in users. The enumeration structs build their fixed instances once, in static
 * constructors, from LanguageHelper strings, and compare by numeric ID. A User can be copied into
 * a LoginUserInfo, which UserLoginXmlHelper persists as an XML list with the most recent user
 * first. The helper's static entry points each create a fresh instance, then load or create the
 * document, then replace its root element and save. User also derives images from stored byte
 * arrays, checks authority tags across its groups, and lazily deserializes a compressed binary
 * policy.
 */
namespace Cal2.DomainModel
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel;
    using System;
    using Cal2.MetrologyBase;
    
using System.Linq;    
using System.IO;    
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using Cal2.Wpf.ModuleBase;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.Generic;
using Cal2.Core;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.Windows;
using Cal2.Util;




    /// <summary>
    /// Pairs a unit name with an AppNumber and an ID; the static tables below are looked up by
    /// case-insensitive name.
    /// </summary>
    [Serializable]
    public class ItemClass
    {
        /// <summary>
        /// NW的参数
        /// </summary>
        public int AppNumber { get; set; }

        /// <summary>
        /// 名称的参数
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Parameter a becomes AppNumber, b becomes Name, and id becomes ID.
        /// </summary>
        public ItemClass(int a, string b, int id)
        {
            AppNumber = a;
            Name = b;
            ID = id;
        }

        public ItemClass() { }

        /// <summary>
        /// Returns the AppNumber of the pressure entry whose name matches unit.Name, ignoring case,
        /// or 50331648 when no entry matches. A null unit or unit.Name throws before the lookup
        /// completes.
        /// </summary>
        public static long UnitConvertor(Unit unit)
        {
            long value = 50331648L;
            // Both sides are lowered before comparing, so "KPA" matches "kPa"; FirstOrDefault
            // yields null when nothing matches, which keeps the default value.
            var item = All_PRESSURE_ITEM.Where(t => t.Name.ToLower().Equals(unit.Name.ToLower())).FirstOrDefault();
            if (item != null)
            {
                value = item.AppNumber;
            }
            return value;
        }

        public static readonly ItemClass[]
            All_PRESSURE_ITEM = new ItemClass[] 
                            {
                                   new ItemClass(50331648, "Pa", 1),
                                   new ItemClass(50331648, "kPa",2 ),
                                   new ItemClass(50331648, "MPa",3 ),
                                   new ItemClass(50331648, "psi", 4),
                                   new ItemClass(50331648, "bar", 5),
                                   new ItemClass(50331648, "mbar", 6),
                                   new ItemClass(50331648, "inHg",  7),
                                   new ItemClass(50331648, "mmHg",  8),
                                   new ItemClass(50331648, "inH2O", 9),
                                   new ItemClass(50331648, "mmH2O",  10),
                                   new ItemClass(50331648, "kgf/cm2",11),
                                   new ItemClass(50331648, "hPa",12),
                                   new ItemClass(50331648, "inH2O@20℃", 13),
                                   new ItemClass(50331648, "mmH2O@20℃", 14),
                            };

        /// <summary>
        /// 与NW通讯上位机需 16进制数
        /// </summary>
        public static readonly ItemClass[]
           FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM = new ItemClass[]
                            {
                                   new ItemClass(83886080, "L", 21),
                                   new ItemClass(83886080, "m3",22 ),
                                   new ItemClass(83886080, "ft3",23 ),
                                   new ItemClass(83886080, "USgal",24),
                                   new ItemClass(83886080, "UKgal",25),
                                   new ItemClass(83886080, "USbbl", 26),
                                   new ItemClass(83886080, "kg",27),
                                   new ItemClass(83886080, "t", 28),
                                   new ItemClass(83886080, "lb", 29),
                            };

        /// <summary>
        /// 与NW通讯上位机需 16进制数
        /// </summary>
        public static long FlowUnitConvert(string unitstr)
        {
            // Returns the entry's ID, not its AppNumber: "m3" or "M3" gives 22, and an unknown
            // name gives 0. A null unitstr throws on ToLower.
            long value = 0;
            var item = FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.Where(t => t.Name.ToLower().Equals(unitstr.ToLower())).FirstOrDefault();
            if (item != null) return item.ID;
            return value;
        }
    }
    /// <summary>
    /// 静压类型0表示未知,100表示下限静压变化).200表示量程内静压变化
    /// </summary>
    [Serializable]
    public struct StaticPressureType
    {
        /// <summary>
        /// ID is the only field the equality operators compare.
        /// </summary>
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// Stays null in default(StaticPressureType), so the getter then falls back to the Unknow
        /// description and caches it in this copy.
        /// </summary>
        private string _Desc;
        public string Description
        {
            get
            {
                if (_Desc == null)
                {
                    // Because of this fallback, an uninitialized struct displays the same
                    // localized text as Unknow.
                    _Desc = _Unknow.Description;
                }
                return _Desc;
            }
            set { _Desc = value; }
        }

        private static StaticPressureType _Unknow;
        public static StaticPressureType Unknow { get { return _Unknow; } }

        private static StaticPressureType _LowerValueChange;
        public static StaticPressureType LowerValueChange { get { return _LowerValueChange; } }

        private static StaticPressureType _RangeValueChange;
        public static StaticPressureType RangeValueChange { get { return _RangeValueChange; } }

        /// <summary>
        /// Runs once, on the type's first use, so the descriptions keep the language that
        /// LanguageHelper returned at that moment.
        /// </summary>
        static StaticPressureType()
        {
            _Unknow = new StaticPressureType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            // IDs are 0 for unknown, 100 for a lower-value change and 200 for a change within the
            // range.
            _LowerValueChange = new StaticPressureType(100, "LowerValueChange", LanguageHelper.Instance.GetString("LANG_DOMAIN_STATICPRESSURETYPE_LOWERVALUECHANGE")); ;
            _RangeValueChange = new StaticPressureType(200, "RangeValueChange", LanguageHelper.Instance.GetString("LANG_DOMAIN_STATICPRESSURETYPE_RANGEVALUECHANGE"));
        }

        /// <summary>
        /// 获取静压类型
        /// </summary>
        /// <returns></returns>
        public static List<StaticPressureType> GetStaticPressureTypeItems()
        {
            // Unknow is left out, so a selection list built from this offers only the two real
            // kinds.
            return new List<StaticPressureType>{
                LowerValueChange, RangeValueChange
            };
        }


        /// <summary>
        /// 只有几种稳定类型(下限静压变化)
        /// </summary>
        /// <returns></returns>
        public static List<StaticPressureType> GetLowerStaticPressureTypeItem()
        {
            // Returns just LowerValueChange, for callers that allow only that kind.
            return new List<StaticPressureType>{
                LowerValueChange
            };
        }



        /// <summary>
        /// Initializer for defined value type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="typeName"></param>
        /// <param name="desc"></param>
        private StaticPressureType(int id, string typeName, string desc)
        {
            // The constructor is private, so only the static constructor creates named instances;
            // all other values are defaults or copies.
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        /// <summary>
        /// Convertor
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the localized description, so binding a list of these to a control displays
            // readable text.
            return Description;
        }

        public static bool operator ==(StaticPressureType s1, StaticPressureType s2)
        {
            if (s1 != null && s2 != null)
            {
                return s1.ID == s2.ID;
            }
            else if (s1 == null && s2 == null)
                return true;
            else return false;
        }

        public static bool operator !=(StaticPressureType s1, StaticPressureType s2)
        {
            if (s1 != null && s2 != null)
                return !(s1.ID == s2.ID);
            else if (s1 == null && s2 == null)
                return false;
            else return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    /// <summary>
    /// Plain data class with one property for each column of a stored diagram row; definition holds
    /// the raw bytes.
    /// </summary>
    public class sysdiagram
    {
        public string name { get; set; }
        public int principal_id { get; set; }
        public int diagram_id { get; set; }
        public Nullable<int> version { get; set; }
    
        public byte[] definition { get; set; }
    }
    /// <summary>
    /// A generic settings row keyed by Type and SubType, whose Value is a string; the helpers below
    /// store booleans in it as "1" and "0".
    /// </summary>
    public class SystemSet
    {
        public string NewID { get; set; }
        public string Type { get; set; }
        public string SubType { get; set; }
        public string Value { get; set; }
        public string Remark { get; set; }
        public string Tag { get; set; }
        public Nullable<int> SortID { get; set; }
        public string ClientID { get; set; }
    
        #region 辅助属性
        private const string BOOL_TRUE = "1";
        private const string BOOL_FALSE = "0";
    
    
        public void SetBoolValue(bool boolValue)
        {
            // true is stored as "1" and false as "0", the only forms GetBoolValue recognizes.
            Value = boolValue ? BOOL_TRUE : BOOL_FALSE;
        }
    
        public bool GetBoolValue()
        {
            // Only an exact "1" reads as true; null, empty, "0", "true" and any other text all
            // read as false.
            bool b = false;
            if (!string.IsNullOrEmpty(Value))
                b = Value.Equals(BOOL_TRUE);
            return b;
        }
    
    #endregion
    }
    
    public class TagOfCertGeneratedHelper
    {
        public static List<string> GetTagOfCertGeneratedHelper()
        {
            // Index 0 is an empty string, followed by the localized Yes and No texts.
            return new List<string> { "",
                //Yes No
                LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO")
            };
        }
    }

    /// <summary>
    /// 0表示未知,100表示压力,200表示温度.生成ID的模式为xx00
    /// </summary>
    [Serializable]
    public struct TestSolutionType
    {
        /// <summary>
        /// Equality, Equals and GetHashCode all use this ID alone.
        /// </summary>
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// Null in default(TestSolutionType), in which case the getter borrows and caches Unknow's
        /// description.
        /// </summary>
        private string _Desc;
        public string Description
        {
            get
            {
                if (_Desc == null) _Desc = Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        private static TestSolutionType _Unknow;
        public static TestSolutionType Unknow { get { return _Unknow; } }

        private static TestSolutionType _Pressure;
        public static TestSolutionType Pressure { get { return _Pressure; } }

        private static TestSolutionType _Temperature;
        public static TestSolutionType Temperature { get { return _Temperature; } }


        private static TestSolutionType _Process;
        public static TestSolutionType Process { get { return _Process; } }


        private static TestSolutionType _TempField;
        public static TestSolutionType TempField { get { return _TempField; } }


        private static TestSolutionType _Thermohygrometer;
        public static TestSolutionType Thermohygrometer { get { return _Thermohygrometer; } }

        private static TestSolutionType _Electrical;
        public static TestSolutionType Electrical { get { return _Electrical; } }


        /// <summary>
        /// Runs once on first use. IDs follow the xx00 pattern, so Process is 400, TempField 500,
        /// Thermohygrometer 600 and Electrical 700; 300 is not assigned.
        /// </summary>
        static TestSolutionType()
        {
            _Unknow = new TestSolutionType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _Pressure = new TestSolutionType(100, "PRESSURE", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTSOLUTIONTYPE_PRESSURE"));
            _Temperature = new TestSolutionType(200, "TEMPERATURE", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTSOLUTIONTYPE_TEMPERATURE"));
            _Process = new TestSolutionType(400, "PROCESS", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTSOLUTIONTYPE_PROCESS"));
            _TempField = new TestSolutionType(500, "TEMPFILED", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTSOLUTIONTYPE_TEMP_FIELD"));
            _Thermohygrometer = new TestSolutionType(600, "THERMOHYGROMETER", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTSOLUTIONTYPE_THERMOHYGROMETER"));
            _Electrical = new TestSolutionType(700, "ELECTRICAL", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTSOLUTIONTYPE_ELECTRICAL"));
        }

        /// <summary>
        /// 获取测试解决方案类型
        /// </summary>
        /// <returns></returns>
        public static List<TestSolutionType> GetTestSolutionTypes()
        {
            // Lists every named kind except Unknow, in display order; Parse and ParseByClassID
            // search only this list.
            return new List<TestSolutionType>{
                Pressure,Temperature,Process, TempField, Thermohygrometer, Electrical
            };
        }

        /// <summary>
        /// 获取支持的解决方案的类型
        /// </summary>
        /// <returns></returns>
        public static List<TestSolutionType> GetSupportSolutionTypes()
        {
            // Filters the full list down to the kinds for which UUTTypeHelper.GetUUTClassification
            // returns a non-null result, keeping the order.
            List<TestSolutionType> supporteds = new List<TestSolutionType>();
            foreach (TestSolutionType item in GetTestSolutionTypes())
            {
                if (UUTTypeHelper.GetUUTClassification(item.ID) != null) supporteds.Add(item);
            }
            return supporteds;
        }
	
        /// <summary>
        /// Initializer for defined value type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="typeName"></param>
        /// <param name="desc"></param>
        private TestSolutionType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        /// <summary>
        /// Convertor
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Compares IDs only, so default(TestSolutionType), whose ID is 0, is equal to Unknow.
        /// </summary>
        public static bool operator ==(TestSolutionType p1, TestSolutionType p2)
        {
            return p1.ID == p2.ID;
        }

        public static bool operator !=(TestSolutionType p1, TestSolutionType p2)
        {
            return p1.ID != p2.ID;
        }

        /// <summary>
        /// A null obj or an object of another type makes the unboxing cast throw; the catch turns
        /// that into false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                TestSolutionType p = (TestSolutionType)obj;
                return this.ID == p.ID;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Returns the ID, which matches Equals: equal IDs give equal hash codes.
            return ID;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TestSolutionType Parse(int id)
        {
            // When nothing matches, FirstOrDefault returns default(TestSolutionType) with ID 0,
            // which equals Unknow and shows its description. Parse(0) lands on that same default,
            // since Unknow is not in the list.
            List<TestSolutionType> all = GetTestSolutionTypes();
            return all.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 通过UUT的分类返回测试解决方案的类型
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static TestSolutionType ParseByClassID(int classID)
        {
            // Process-instrument classes map to Process whatever their number; any other classID
            // must equal a type ID, so 200 gives Temperature and 300 gives the ID-0 default.
            if (UUTClassificationConstant.IsProcessInstrument(classID))
            {
                return Process;
            }
            else
            {
                List<TestSolutionType> all = GetTestSolutionTypes();
                return all.FirstOrDefault(t => t.ID == classID);
            }
        }
        /// <summary>
        /// 是否为未知的类型
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown()
        {
            // True for Unknow and for any default or unmatched value, since all of these have ID
            // 0.
            return this == Unknow;
        }
    }

    #region RBAC

    /// <summary>
    /// 登录的用户信息
    /// </summary>
    public class LoginUserInfo
    {
        /// <summary>
        /// Used when reading from XML, which fills the properties one child node at a time.
        /// </summary>
        public LoginUserInfo()
        {
        }
        /// <summary>
        /// Copies the display and login fields from a User; offline mode always starts as false
        /// here, whatever the user had before.
        /// </summary>
        public LoginUserInfo(User user)
        {
            UserName = user.UserName;
            Password = user.Password;
            FullName = user.FullName;
            LogoPicture = user.LogoPicture;
            IsRememberPassword = user.IsRememberPassword;
            IsEnableOfflineMode = false;
            LatestLoginTime = user.LatestLoginTime;
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 全名
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Logo图片
        /// </summary>
        public BitmapImage LogoPicture { get; set; }

        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool IsRememberPassword { get; set; }

        /// <summary>
        /// 是否启用脱机模式
        /// </summary>
        public bool IsEnableOfflineMode { get; set; }

        /// <summary>
        /// 最后登录时间
        /// </summary>
        public DateTime? LatestLoginTime { get; set; }
        
        public override string ToString()
        {
            // Returns the user name, so a list of these displays user names.
            return UserName;
        }
    }

    /// <summary>
    /// 最近登录用户Xml帮助类
    /// </summary>
    public class UserLoginXmlHelper
    {
        /// <summary>
        /// Xml文档
        /// </summary>
        private XmlDocument _XmlDoc;

        /// <summary>
        /// Xml文件路径
        /// </summary>
        private string _XmlFilePath;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="xmlFilePath"></param>
        public UserLoginXmlHelper(string xmlFilePath)
        {
            // Nothing is read here; Read or CreateNewXmlDocument must run before Write, because
            // Write replaces the document's last child.
            _XmlFilePath = xmlFilePath;
            _XmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            _XmlDoc.XmlResolver = null;
        }

        private const string USER_ROOT = "LatestLoginUserInfos";

        /// <summary>
        /// 从登录用户Xml文件中读取
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <returns></returns>
        public static List<LoginUserInfo> ReadUsersFromXmlFile(string xmlFilePath)
        {
            // Returns an empty list when the file does not exist. It returns null when the loaded
            // document has no LatestLoginUserInfos root, for example after a load error that was
            // swallowed.
            UserLoginXmlHelper xmlHelper = new UserLoginXmlHelper(xmlFilePath);
            return xmlHelper.Read();
        }

        /// <summary>
        /// 批量写入登录用户到Xml文件
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="userList"></param>
        public static void WriteUsersToXmlFile(string xmlFilePath, IEnumerable<LoginUserInfo> userList)
        {
            // Starts from a new, empty document instead of reading, so the file ends up holding
            // exactly userList, in the order given.
            UserLoginXmlHelper xmlHelper = new UserLoginXmlHelper(xmlFilePath);
            xmlHelper.CreateNewXmlDocument();
            xmlHelper.Write(userList);
        }

        /// <summary>
        /// 更新或添加登录用户到Xml文件
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="newUser"></param>
        public static void UpdateOrAddUserToXmlFile(string xmlFilePath, LoginUserInfo newUser)
        {
            UserLoginXmlHelper xmlHelper = new UserLoginXmlHelper(xmlFilePath);
            // Read returns null only when the root element is missing; a missing file yields an
            // empty list instead.
            List<LoginUserInfo> loginUsers = xmlHelper.Read();

            if (loginUsers == null)
            {
                // A new helper is created because the old document may already hold nodes, and
                // adding a second declaration and root to it would fail.
                xmlHelper = new UserLoginXmlHelper(xmlFilePath);
                xmlHelper.CreateNewXmlDocument();
                loginUsers = new List<LoginUserInfo>();
            }

            // Matches user names exactly, with case counting. Only the first match is removed, and
            // null entries are skipped.
            var updatedUser = loginUsers.FirstOrDefault(u => u != null && u.UserName == newUser.UserName);

            if (updatedUser != null)
            {
                loginUsers.Remove(updatedUser);
            }

            // Puts the newest login first. For example, stored [bob, amy] plus a login by amy
            // becomes [amy, bob].
            loginUsers.Insert(0, newUser);

            xmlHelper.Write(loginUsers);
        }

        /// <summary>
        /// 从Xml文档中读取的
        /// </summary>
        /// <returns></returns>
        public List<LoginUserInfo> Read()
        {
            // ReadXml either loads the file or, when the file is missing, builds an empty
            // declaration-plus-root document; the root is then converted to a list.
            ReadXml();
            return RootUserNodeToUserList(_XmlDoc);
        }

        /// <summary>
        /// 写入到Xml文档中
        /// </summary>
        /// <param name="userList"></param>
        public void Write(IEnumerable<LoginUserInfo> userList)
        {
            XmlNode newUserNode = UserListToRootUserNode(_XmlDoc, userList);
            // The root element is taken to be the document's last child, which holds both for
            // loaded files and for CreateNewXmlDocument output.
            _XmlDoc.ReplaceChild(newUserNode, _XmlDoc.LastChild);
            WriteXml();

        }

        private void ReadXml()
        {
            try
            {
                // Any error, such as malformed XML or an unreadable file, is swallowed, and the
                // document is left as Load left it.
                if (File.Exists(_XmlFilePath))
                {
                    //读取文件
                    _XmlDoc.Load(_XmlFilePath);
                }
                else
                {
                    CreateNewXmlDocument();
                }
            }
            catch
            {

            }
        }

        private void WriteXml()
        {
            try
            {
                // A missing folder is created first; otherwise an existing file is deleted before
                // saving. Any exception here is swallowed, so a failed save is silent.
                string folderPath = Path.GetDirectoryName(_XmlFilePath);
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                else
                {
                    if (File.Exists(_XmlFilePath))
                    {
                        File.Delete(_XmlFilePath);
                    }
                }

                _XmlDoc.Save(_XmlFilePath);
            }
            catch
            {

            }
        }

        private void CreateNewXmlDocument()
        {
            // Appends a UTF-8 declaration and an empty root element. The document must be empty
            // beforehand, since XML allows only one root.
            XmlDeclaration xmldecl = _XmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);            //创建类型声明节点
            _XmlDoc.AppendChild(xmldecl);
            XmlNode loginUserRoot = _XmlDoc.CreateElement(USER_ROOT);
            _XmlDoc.AppendChild(loginUserRoot);
        }

        #region Xml文档节点信息

        /// <summary>
        /// Child element names of one user entry; the reader and the writer must use the same
        /// names.
        /// </summary>
        private const string USER = "LoginUserInfo";
        private const string USER_USERNAME = "UserName";
        private const string USER_PASSWORD = "Password";
        private const string USER_FULLNAME = "FullName";
        private const string USER_LOGOPICTURE = "LogoPicture";
        private const string USER_ISREMEMBERPASSWORD = "IsRememberPassword";
        private const string USER_ISENABLEOFFLINEMODE = "IsEnableOfflineMode";
        private const string USER_LATESTLOGINTIME = "LatestLoginTime";

        #endregion

        #region XmlNode相关

        /// <summary>
        /// Xml节点转换到 登录用户集合
        /// </summary>
        /// <param name="rootUserNodeParentNode"></param>
        /// <returns></returns>
        private List<LoginUserInfo> RootUserNodeToUserList(XmlNode rootUserNodeParentNode)
        {
            // Stays null when the root element is missing, which callers use as the signal to
            // rebuild the document.
            List<LoginUserInfo> result = null;
            var rootUserNode = rootUserNodeParentNode.SelectSingleNode(USER_ROOT);
            if (rootUserNode != null)
            {
                result = new List<LoginUserInfo>();
                var userNodes = rootUserNode.SelectNodes(USER);
                foreach (XmlNode userNode in userNodes)
                {
                    // Each child element is optional; a missing one leaves that property at its
                    // default.
                    var loginUser = new LoginUserInfo();

                    var userNameNode = userNode.SelectSingleNode(USER_USERNAME);
                    if (userNameNode != null)
                    {
                        loginUser.UserName = userNameNode.InnerText;
                    }

                    var passwordNode = userNode.SelectSingleNode(USER_PASSWORD);
                    if (passwordNode != null)
                    {
                        var password = passwordNode.InnerText;

                        if (password != null)
                        {
                            // Reverses the writer's Base64-over-Encoding.Default step. Malformed
                            // Base64 throws FormatException here, which Read does not catch. Empty
                            // text decodes to an empty password.
                            byte[] b_password = Convert.FromBase64String(password);
                            loginUser.Password = Encoding.Default.GetString(b_password);
                        }
                    }
                    var fullNameNode = userNode.SelectSingleNode(USER_FULLNAME);
                    if (fullNameNode != null)
                    {
                        loginUser.FullName = fullNameNode.InnerText;
                    }

                    var logoPictureNode = userNode.SelectSingleNode(USER_LOGOPICTURE);
                    if (logoPictureNode != null)
                    {
                        var logo = logoPictureNode.InnerText;

                        if (logo != null)
                        {
                            byte[] b_logo = Convert.FromBase64String(logo);
                            // The stored bytes are the PNG or original image data written by
                            // BitmapImageToByteArray.
                            loginUser.LogoPicture = ByteArrayToBitmapImage(b_logo);
                        }
                    }
                    var isRememberPasswordNode = userNode.SelectSingleNode(USER_ISREMEMBERPASSWORD);
                    if (isRememberPasswordNode != null)
                    {
                        string isRememberPassword = isRememberPasswordNode.InnerText;
                        if (isRememberPassword != null)
                        {
                            bool result1;
                            // Text that does not parse, including empty text, leaves result1
                            // false.
                            bool.TryParse(isRememberPassword, out result1);
                            loginUser.IsRememberPassword = result1;
                        }
                    }
                    var isEnableOfflineModeNode = userNode.SelectSingleNode(USER_ISENABLEOFFLINEMODE);
                    if (isEnableOfflineModeNode != null)
                    {
                        string isEnableOfflineMode = isEnableOfflineModeNode.InnerText;
                        if (isEnableOfflineMode != null)
                        {
                            bool result1;
                            bool.TryParse(isEnableOfflineMode, out result1);
                            loginUser.IsEnableOfflineMode = result1;
                        }
                    }
                    var latestLoginTimeNode = userNode.SelectSingleNode(USER_LATESTLOGINTIME);
                    if (latestLoginTimeNode != null)
                    {
                        string latestLoginTime = latestLoginTimeNode.InnerText;
                        if (latestLoginTime != null)
                        {
                            DateTime result2;
                            // Unparseable or empty text leaves DateTime.MinValue, and it is still
                            // assigned. A null time, written as empty text, therefore reads back
                            // as MinValue rather than null. Both writing and parsing use the
                            // current culture.
                            DateTime.TryParse(latestLoginTime, out result2);
                            loginUser.LatestLoginTime = result2;
                        }
                    }

                    result.Add(loginUser);
                }
            }

            return result;
        }

        /// <summary>
        /// 登录用户集合转换到 Xml节点
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="userList"></param>
        /// <returns></returns>
        private XmlNode UserListToRootUserNode(XmlDocument xmlDocument, IEnumerable<LoginUserInfo> userList)
        {
            // A null userList produces a null node, which Write then passes to ReplaceChild.
            XmlNode rootUserNode = null;
            if (userList != null)
            {
                rootUserNode = xmlDocument.CreateElement(USER_ROOT);
                foreach (var loginUser in userList)
                {
                    XmlNode userNode = xmlDocument.CreateElement(USER);

                    CreateChildXmlNode(xmlDocument, ref userNode, USER_USERNAME, loginUser.UserName);

                    // Null passwords are stored as an empty string, which reads back as "".
                    string password = Convert.ToBase64String(Encoding.Default.GetBytes(loginUser.Password ?? string.Empty));
                    CreateChildXmlNode(xmlDocument, ref userNode, USER_PASSWORD, password);

                    CreateChildXmlNode(xmlDocument, ref userNode, USER_FULLNAME, loginUser.FullName);

                    // BitmapImageToByteArray falls back to the built-in user image, so every entry
                    // gets some logo data.
                    var s = Convert.ToBase64String(BitmapImageToByteArray(loginUser.LogoPicture));
                    CreateChildXmlNode(xmlDocument, ref userNode, USER_LOGOPICTURE, s);

                    // Booleans are written as "True" or "False" by ToString, the forms
                    // bool.TryParse accepts on reading.
                    CreateChildXmlNode(xmlDocument, ref userNode, USER_ISREMEMBERPASSWORD, loginUser.IsRememberPassword);
                    CreateChildXmlNode(xmlDocument, ref userNode, USER_ISENABLEOFFLINEMODE, loginUser.IsEnableOfflineMode);
                    CreateChildXmlNode(xmlDocument, ref userNode, USER_LATESTLOGINTIME, loginUser.LatestLoginTime);
                    rootUserNode.AppendChild(userNode);
                }
            }
            return rootUserNode;
        }

        /// <summary>
        /// Appends an element holding the value's ToString text; a null value gives an empty
        /// element.
        /// </summary>
        private void CreateChildXmlNode(XmlDocument xmlDoc, ref XmlNode parentXmlNode, string childNodeName, object childNodeValue)
        {
            XmlNode childNode = xmlDoc.CreateElement(childNodeName);
            string value = string.Empty;
            if (childNodeValue != null)
            {
                value = childNodeValue.ToString();
            }
            XmlText textContent = xmlDoc.CreateTextNode(value);
            childNode.AppendChild(textContent);
            parentXmlNode.AppendChild(childNode);
        }

        /// <summary>
        /// Convert Byte[] to a BitmapImage
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private BitmapImage ByteArrayToBitmapImage(byte[] bytes)
        {
            BitmapImage result = new BitmapImage();
            result.BeginInit();
            // Use StreamSource to prevent from a locked file.
            try
            {
                // The image decodes from an in-memory stream over the bytes, so it is tied to no
                // file.
                result.StreamSource = new MemoryStream(bytes);
            }
            catch
            {
                Cal2.DomainModel.Properties.Resource1.user.Save(result.StreamSource, ImageFormat.Png);
            }
            result.EndInit();
            return result;
        }

        /// <summary>
        /// Convert BitmapImage to a Byte[]
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private byte[] BitmapImageToByteArray(BitmapImage image)
        {
            // Works only for images whose StreamSource is a MemoryStream; a null image or any
            // other source throws, and the catch substitutes the embedded default user image
            // encoded as PNG.
            byte[] data = null;
            // Convert the stream to a byte array
            try
            {
                MemoryStream imageStream = image.StreamSource as MemoryStream;
                data = imageStream.ToArray();
            }
            catch
            {
                using (MemoryStream asyncStreamForThread = new MemoryStream())
                {
                    Cal2.DomainModel.Properties.Resource1.user.Save(asyncStreamForThread, ImageFormat.Png);
                    data = asyncStreamForThread.ToArray();
                }
            }
            return data;
        }
        #endregion

    }

    /// <summary>
    /// Serves as a persisted entity and as a bindable view model. Members marked NotMapped are kept
    /// out of the mapped columns, and some of them raise change notifications through the base
    /// class.
    /// </summary>
    public class User : SimpleViewModel, ISequencedObject
    {
        #region Local Data
        private string _IsEnableMsg;
        private bool _IsChecked;
        /// <summary>
        /// Cached policy, filled lazily from UserPolicyData by the Policy getter.
        /// </summary>
        private UserPolicy _Policy = null;
        #endregion
        public User()
        {
            // Starts with an empty group list, so HasAuthority can loop over it without a null
            // check on a new user.
            this.UserGroups = new List<UserGroup>();
        }

        #region FirstToUpper
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string IsEnableMsg { get { return _IsEnableMsg; } set { SetPropertyValue(ref _IsEnableMsg, value,"IsEnableMsg"); } }
        #endregion

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsUserMale { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 全名
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// 职位
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 工号
        /// </summary>
        public string JobNumber { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Telephone { get; set; }

        /// <summary>
        /// 删除标记
        /// </summary>
        public Nullable<bool> IsDelete { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public Nullable<bool> IsEnable { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public Nullable<System.DateTime> CreateDate { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public Nullable<System.DateTime> UpdateDate { get; set; }

        /// <summary>
        /// 创建用户
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 最后登录时间
        /// </summary>
        public Nullable<System.DateTime> LatestLoginTime { get; set; }

        /// <summary>
        /// 用户组
        /// </summary>
        public virtual ICollection<UserGroup> UserGroups { get; set; }

        /// <summary>
        /// 是否系统管理员
        /// </summary>
        public Nullable<bool> IsSystemUser { get; set; }


        /// <summary>
        /// 是否平台用户
        /// </summary>
        public Nullable<bool> IsPlatform { get; set; }

        /// <summary>
        /// 用户图像原始数据
        /// </summary>
        public byte[] LogoOriginalData { get; set; }

        /// <summary>
        /// 面部特征编码
        /// </summary>
        public string FaceFeatureEncoding { get; set; }

        /// <summary>
        /// 电子签名
        /// </summary>
        public byte[] ESignature { get; set; }

        /// <summary>
        /// 电子签名的格式
        /// </summary>
        public string ESignFileFormat { get; set; }

        /// <summary>
        /// 平台上的文件名
        /// </summary>
        public string ResxFullName { get; set; }

        public string NewUserID { get; set; }

        /// <summary>
        /// 用户策略数据
        /// </summary>
        public byte[] UserPolicyData { get; set; }

        /// <summary>
        /// 用户图像
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public BitmapImage LogoPicture
        {
            // Each read builds a new BitmapImage. When LogoOriginalData is null, GetImage also
            // writes the default image into it, so reading the property changes the stored data.
            get { return GetImage(LogoOriginalData); }
            set
            {
                // A null value is ignored, so this setter cannot clear the logo. A
                // non-memory-backed image throws inside the try, and the stored data stays
                // unchanged.
                if (value != null)
                {
                    try
                    {
                        MemoryStream imageStream = value.StreamSource as MemoryStream;
                        LogoOriginalData = imageStream.ToArray();
                        RaisePropertyChanged("LogoPicture");
                    }
                    catch
                    {
                    }
                }
            }
        }


        /// <summary>
        /// A null data argument is replaced by the embedded default user image, saved as PNG, and
        /// that image is also stored in LogoOriginalData.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage GetImage(byte[] data)
        {
            if (data == null)
            {
                using (MemoryStream asyncStreamForThread = new MemoryStream())
                {
                    Cal2.DomainModel.Properties.Resource1.user.Save(asyncStreamForThread, ImageFormat.Png);
                    if (asyncStreamForThread != null)
                        LogoOriginalData = data = asyncStreamForThread.ToArray();
                }
            }
            BitmapImage result = new BitmapImage();
            result.BeginInit();
            // Use StreamSource to prevent from a locked file.
            result.StreamSource = new MemoryStream(data);
            result.EndInit();
            return result;
        }

        /// <summary>
        /// 电子签名图像
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public BitmapImage ESignaturePicture
        {
            // Returns null when no signature is stored, unlike LogoPicture, which falls back to a
            // default image.
            get { return GetESignatureImage(ESignature); }
            set
            {
                if (value != null)
                {
                    try
                    {
                        MemoryStream imageStream = value.StreamSource as MemoryStream;
                        ESignature = imageStream.ToArray();
                        RaisePropertyChanged("ESignaturePicture");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Assigning null clears the stored signature and notifies listeners.
                    ESignature = null;
                    RaisePropertyChanged("ESignaturePicture");
                }
            }
        }
        public System.Windows.Media.Imaging.BitmapImage GetESignatureImage(byte[] data)
        {
            if(data == null)return null;
            BitmapImage result = new BitmapImage();
            result.BeginInit();
            // Use StreamSource to prevent from a locked file.
            result.StreamSource = new MemoryStream(data);
            result.EndInit();
            return result;
        }

        #region ISequencedObject Implementation
        /// <summary>
        /// 结果中的序号
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            // Kept in the base class's backing-value store rather than in a field, and not mapped.
            get { return this.GetBackingValue(() => SequenceNumber); }
            set { this.SetBackingValue(() => SequenceNumber, value, false); }
        }
        #endregion


        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsNew
        {
            get
            {
                // True while NewUserID is null or empty.
                return string.IsNullOrEmpty(NewUserID);
            }
        }

        /// <summary>
        /// Regions are only preprocessor markers, so this attribute applies to IsRememberPassword
        /// below.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        #region IsRememberPassword
        public bool IsRememberPassword { get; set; }
        #endregion

        /// <summary>
        /// 增加一个字段,ui界面显示密码
        /// </summary>
        #region PasswordStr
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string PasswordStr { get; set; }

        #endregion


        #region new add addPasswordStr add

        /// <summary>
        /// 增加一个字段,ui界面显示最近登录时间
        /// </summary>
        #region LatestLoginTimeStr
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string LatestLoginTimeStr { get; set; }

        #endregion

        #endregion

        #region IsChecked
        [System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute]
        public bool IsChecked { get { return this._IsChecked; } set { base.SetPropertyValue(ref _IsChecked, value, "IsChecked"); } }
        #endregion

        #region RBAC
        public static User LoadData(byte[] data)
        {
            // The result is null if deserialization yields something other than a User.
            return SerializerFactory.BinaryDeserialize(typeof(User), data) as User;
        }

        public byte[] BuildData()
        {
            // Returns null when serialization produces no stream or an empty one.
            MemoryStream ms = SerializerFactory.BinarySerialize(this);
            if (ms != null && ms.Length > 0)
            {
                return ms.GetBuffer();
            }
            return null;
        }

        #region 审核权限
        /// <summary>
        /// 登录的用户是否为批准人
        /// </summary>
        public bool IsLoginUserApprover
        {
            get
            {
                // Each audit check below is a HasAuthority lookup on a fixed tag, so its result
                // depends on the groups currently loaded.
                return HasAuthority("AUTH_MODULE_BIZFLAG_APPROVER");
            }
        }
        /// <summary>
        /// 登录的用户是否为审核人
        /// </summary>
        public bool IsLoginUserAuditor
        {
            get
            {
                return HasAuthority("AUTH_MODULE_BIZFLAG_AUDITOR");
            }
        }

        /// <summary>
        /// 登录的用户是否允许审核数据
        /// </summary>
        public bool IsLoginUserAuditRcrd
        {
            get
            {
                return HasAuthority("Auth_Module_Class_DataCenter_Audit");
            }
        }

        /// <summary>
        /// 登录的用户是否允许审核证书
        /// </summary>
        public bool IsLoginUserAuditCert
        {
            get
            {
                return HasAuthority("Auth_Module_Class_CalCertificates_Audit");
            }
        }


        #endregion



        /// <summary>
        /// 根据权限来决定用户是否有权操作
        /// </summary>
        /// <param name="authority"></param>
        /// <returns></returns>
        public bool HasAuthority(string authority)
        {
            // Looks through every group's module authorities and returns true at the first tag
            // equal to authority, ignoring case; for example, "auth_module_bizflag_approver"
            // matches "AUTH_MODULE_BIZFLAG_APPROVER". A null authority, tag or ModuleAuthorities
            // collection throws.
            if (UserGroups != null)
            {
                foreach (var userGroup in UserGroups)
                {
                    foreach (var ma in userGroup.ModuleAuthorities)
                    {
                        if (ma.AuthorityTag.ToUpper().Equals(authority.ToUpper()))
                            return true;
                    }
                }
            }
            return false;
        }

        [System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute]
        public UserPolicy Policy
        {
            get
            {
                // The stored bytes are deserialized only while nothing is cached. After that,
                // changes to UserPolicyData are not seen until Policy is set again.
                if (_Policy == null && UserPolicyData != null)
                {
                    _Policy = LoadUserPolicy(UserPolicyData);
                }
                if (_Policy == null)
                {
                    // With no stored data, a new default policy is returned and cached, but it is
                    // not written to UserPolicyData until the setter or BuildPolicyData runs.
                    _Policy = new UserPolicy();
                }
                return _Policy;
            }
            set
            {
                _Policy = value;
                // Setting the policy immediately re-serializes it, so the mapped byte column stays
                // current.
                UserPolicyData = BuildUserPolicy(_Policy);
            }
        }

        private byte[] BuildUserPolicy(UserPolicy userPolicy)
        {
            using (MemoryStream ms = SerializerFactory.BinarySerialize(userPolicy))
            {
                if (ms != null && ms.Length > 0)
                {
                    // Serializes first, then compresses; LoadUserPolicy must decompress before
                    // deserializing.
                    return ZipHelper.CompressBytes(ms.GetBuffer());
                }
                return null;
            }
        }

        private UserPolicy LoadUserPolicy(byte[] data)
        {
            // Returns null if the decompressed bytes do not deserialize to a UserPolicy; the
            // Policy getter then falls back to a new instance.
            return SerializerFactory.BinaryDeserialize(typeof(UserPolicy), ZipHelper.DecompressBytes(data)) as UserPolicy;
        }

        public void BuildPolicyData()
        {
            // Call this after changing members of the cached Policy in place, because such edits
            // do not reach UserPolicyData on their own.
            UserPolicyData = BuildUserPolicy(_Policy);
        }

        #endregion
    }

    #endregion
}
