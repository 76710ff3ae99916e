/*
 * Holds a home-page shortcut view model that is stored as a SystemSet record and shown with a logo
 * and title. A shortcut is either built fresh with a new GUID ID, or rebuilt from a stored
 * SystemSet whose ID, remark and sort ID it copies before handing the stored value to the virtual
 * Load hook. Derived classes override Load, ShortcutTypeChanged and GetSystemSet. Save and Delete
 * pass GetSystemSet to the data-access object. The static GetType reads a stored value to choose
 * which class should rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.DataClass;

/// <summary>
/// Selects the logo set in Shortcut.ShortcutType; CreatDUT and Common both get the default logo.
/// </summary>
public enum ShortcutType
{
    CalDUT,
    CreatRecord,
    CreatDUT,
    Common,
}

namespace Cal2.Wpf.Modules.HomePage.ShortCut
{
    /// <summary>
    /// 快捷方式
    /// </summary>
    public class Shortcut : SimpleViewModel
    {

        /// <summary>
        /// Field delimiter inside a stored shortcut value; GetType reads the second field as a UUT
        /// type ID.
        /// </summary>
        public static string SEPARATE = "┇";

        /// <summary>
        /// Passed as the first filter to GetLastSortID when Save assigns a sort position.
        /// </summary>
        public static string Type = "MyShortcut";

        /// <summary>
        /// Identity compared by IsSame; it is fixed once a constructor has set it.
        /// </summary>
        protected readonly string ID;

        public Shortcut()
        {
            ID = Cal2Guid.NewGuid();
        }
        /// <summary>
        /// Load runs last, after ID, Title and SortID are copied, so an override of Load can
        /// already read them.
        /// </summary>
        public Shortcut(SystemSet systemSet)
        {
            ID = systemSet.NewID;
            Title = systemSet.Remark;
            SortID = systemSet.SortID;
            Load(systemSet.Value);
        }

        #region 属性        
        private ShortcutType _ShortcutType;
        public ShortcutType ShortcutType
        {
            get { return _ShortcutType; }
            set
            {
                // The switch and the hook run after every assignment whatever SetPropertyValue
                // does, so derived classes get ShortcutTypeChanged each time the property is set.
                SetPropertyValue(ref _ShortcutType, value, () => ShortcutType);
                switch (value)
                {
                    case global::ShortcutType.CalDUT://校准台右仪器
                        Logo = "appbar_acal_calibration";
                        break;
                    case global::ShortcutType.CreatRecord://创建外检记录
                        Logo = "appbar_acal_datacenter";
                        break;
                    default:
                        Logo = "appbar_add";
                        break;
                }
                // Runs after Logo is set, so an override can replace the logo chosen above.
                ShortcutTypeChanged();
            }
        }
        private string _Logo;
        public string Logo
        {
            get { return _Logo; }
            set { SetPropertyValue(ref _Logo, value, () => Logo); }
        }
        private string _DUTLogo;
        public string DUTLogo
        {
            get { return _DUTLogo; }
        }
        private int _DUTTypeID;
        public int DUTTypeID
        {
            get { return _DUTTypeID; }
        }
        private UUTType _DUTType;
        public UUTType DUTType
        {
            get { return _DUTType; }
            set
            {
                SetPropertyValue(ref _DUTType, value, () => DUTType);
                // DUTTypeID, DUTLogo and DUTName have no setters and change only here; for
                // example, a type with UUTTypeID 12 gives DUTLogo "12".
                _DUTTypeID = value.UUTTypeID;
                _DUTLogo = value.UUTTypeID.ToString();
                // Reads the property just stored to localize its ResxName.
                _DUTName = LanguageHelper.Instance.GetString(DUTType.ResxName);
            }
        }
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }
        private string _DUTName;
        public string DUTName
        {
            get { return _DUTName; }
        }
        private bool _Deleted;
        public bool Deleted
        {
            get { return _Deleted; }
            set { SetPropertyValue(ref _Deleted, value, () => Deleted); }
        }
        private bool _CheckState;
        /// <summary>
        /// 用于确定该按钮是否应该加入快捷方式栏;
        /// 只有显示在快捷方式栏时有有意义
        /// </summary>
        public bool CheckState
        {
            get { return _CheckState; }
            set { SetPropertyValue(ref _CheckState, value, () => CheckState); }
        }
        private bool _Enable = true;
        public bool Enable
        {
            get { return _Enable; }
            set
            {
                SetPropertyValue(ref _Enable, value, () => Enable);
            }
        }

        /// <summary>
        /// 数据库中的排序字段，为了提高数据操作性能，加入到领域类中
        /// </summary>
        private Nullable<Int32> _SortID;
        public Nullable<Int32> SortID
        {
            get { return _SortID; }
            set { SetPropertyValue(ref _SortID, value, () => SortID); }
        }
        #endregion

        #region 数据映射
        protected virtual void ShortcutTypeChanged()
        {

        }
        /// <summary>
        /// Receives SystemSet.Value from the constructor; the base accepts any value and reports
        /// success.
        /// </summary>
        protected virtual bool Load(string shortcutValue)
        {
            return true;
        }
        #endregion

        #region 数据库操作
        public virtual bool Save()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            // Only a shortcut without a SortID gets a position, taken from the last sort ID stored
            // for this user and client; an existing SortID is kept.
            if (!SortID.HasValue)
                SortID = systemSetDAO.GetLastSortID(Type, "", GlobalParam.Instance.LoginUser.NewUserID, TestConfigurationGlobal.ClientID);
            // Stores whatever record the derived class builds in GetSystemSet; the base property
            // returns null.
            systemSetDAO.SetValue(GetSystemSet);
            return systemSetDAO.Save();
        }
        public virtual SystemSet GetSystemSet
        {
            get { return null; }
        }
        /// <summary>
        /// Compares by ID only, so a shortcut rebuilt from a SystemSet matches any other built from
        /// the same record.
        /// </summary>
        public virtual bool IsSame(Shortcut shorcut)
        {
            return this.ID == shorcut.ID;
        }
        #endregion

        #region 静态方法
        public static Type GetType(string shortcutValue)
        {
            try
            {
                if (!string.IsNullOrEmpty(shortcutValue) && shortcutValue.Contains(SEPARATE))
                {
                    // The Contains check guarantees at least two parts, so index 1 exists.
                    List<string> valueList = shortcutValue.Split(new string[] { Shortcut.SEPARATE }, StringSplitOptions.None).ToList();
                    if (!string.IsNullOrEmpty(valueList[1]))
                    {
                        UUTType uuttype = UUTTypeHelper.GetUUTType(int.Parse(valueList[1]));
                        if (uuttype != null)
                        {
                            // An unknown UUT type, or a class ID that matches no branch, yields
                            // null rather than the base type.
                            if (uuttype.ClassID == 100 || UUTClassificationConstant.IsProcessInstrument(uuttype.ClassID) || uuttype.ClassID == 700)
                                return typeof(PressureCalShortcut);
                            else if (uuttype.ClassID == 200)
                                return typeof(TemperatureCalShortcut);
                            else if (uuttype.ClassID == 600)
                                return typeof(ThermohygrometerCalShortcut);
                        }
                        return null;
                    }
                }
                // Empty values, values with no separator, or an empty second field fall back to
                // the base Shortcut; for example, "a┇┇" returns typeof(Shortcut).
                return typeof(Shortcut);
            }
            catch
            {
                // A non-numeric second field makes int.Parse throw, so "a┇x" ends here with null.
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Unlike Save, this works on the caller's DAO and calls no Save on it.
        /// </summary>
        public virtual void Delete(SystemSetDAO systemSetDAO)
        {
            systemSetDAO.Delete(this.GetSystemSet);
        }
    }
}
