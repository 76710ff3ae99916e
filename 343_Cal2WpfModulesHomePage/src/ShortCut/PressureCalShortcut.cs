/*
 * Holds a pressure calibration shortcut: a shortcut type, a device type, an optional test solution
 * and an optional device configuration, all kept in one separator-joined value string. Load splits
 * that string and fetches the solution and configuration through the data access classes, whose
 * property setters then fill the matching ID and description properties. GetSystemSet joins the
 * same four fields back in the same order, and Save numbers a shortcut that has no SortID after
 * the last stored one before writing it. ShortcutTypeChanged shows the solution only for device
 * calibration shortcuts.
 */
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.HomePage.ShortCut
{
    public class PressureCalShortcut:Shortcut
    {
        #region Field

        /// <summary>
        /// Written as the third field of the stored value; a null ID becomes an empty field, which
        /// Load then skips.
        /// </summary>
        private string _TestSolutionID;
        public string TestSolutionID
        {
            get { return _TestSolutionID; }
            set { SetPropertyValue(ref _TestSolutionID, value, () => TestSolutionID); }
        }

        private SubscribedTestSolutionDataView _TestSolution;

        /// <summary>
        /// 数据处理方案
        /// </summary>
        public SubscribedTestSolutionDataView TestSolution
        {
            get { return _TestSolution; }
            set
            {
                SetPropertyValue(ref _TestSolution, value, () => TestSolution);
                // Setting null stores null but leaves TestSolutionID and TestSolutionDesc with
                // their earlier values, so GetSystemSet still writes the old solution ID.
                if (value != null)
                {
                    TestSolutionID = value.SolutionID;
                    // A resource key, when present, wins over the plain name, so the description
                    // follows the UI language.
                    if (!string.IsNullOrEmpty(value.ResxName))
                    {
                        TestSolutionDesc = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(value.ResxName);
                    }
                    else
                    {
                        TestSolutionDesc = value.Name;
                    }
                }
            }
        }

        private string _TestSolutionDesc;
        /// <summary>
        /// 数据处理方案描述
        /// </summary>
        public string TestSolutionDesc
        {
            get { return _TestSolutionDesc; }
            set { SetPropertyValue(ref _TestSolutionDesc, value, () => TestSolutionDesc); }
        }

        private bool _TestSolutionShowState;
        /// <summary>
        /// 数据处理方案显示状态
        /// </summary>
        public bool TestSolutionShowState
        {
            get { return _TestSolutionShowState; }
            set { SetPropertyValue(ref _TestSolutionShowState, value, () => TestSolutionShowState); }
        }

        private string _DUTConfigurationID;
        public string DUTConfigurationID
        {
            get { return _DUTConfigurationID; }
            set { SetPropertyValue(ref _DUTConfigurationID, value, () => DUTConfigurationID); }
        }

        private UUTConfiguration _DUTConfiguration;
        /// <summary>
        /// 被检设备配置
        /// </summary>
        public UUTConfiguration DUTConfiguration
        {
            get { return _DUTConfiguration; }
            set 
            { 
                SetPropertyValue(ref _DUTConfiguration, value, () => DUTConfiguration);
                // As with TestSolution, a null configuration leaves DUTConfigurationID and
                // ConfigrationDesc unchanged.
                if(value != null)
                {
                    DUTConfigurationID = value.ID;
                    // Takes the first industry norm's code in book-title brackets; a configuration
                    // with no norms gives empty brackets.
                    ConfigrationDesc = string.Format("《{0}》", value.IndustryNorms.Select(n => n.Code).FirstOrDefault());
                }
            }
        }

        private string _ConfigrationDesc;
        /// <summary>
        /// 配置描述
        /// </summary>
        public string ConfigrationDesc
        {
            get { return _ConfigrationDesc; }
            set { SetPropertyValue(ref _ConfigrationDesc, value, () => ConfigrationDesc); }
        }

        #endregion Field

        #region Construct
        /// <summary>
        /// 构造函数
        /// </summary>
        public PressureCalShortcut()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="systemSet"></param>
        public PressureCalShortcut(SystemSet systemSet)
            : base(systemSet)
        {
        }

        #endregion Construct

        #region Function

        protected override void ShortcutTypeChanged()
        {
            // Only CalDUT shortcuts show the test solution; CreatRecord and any other type hide
            // it.
            switch (ShortcutType)
            {
                case ShortcutType.CalDUT:
                    {
                        TestSolutionShowState = true;
                        break;
                    }
                default:
                    {
                        TestSolutionShowState = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Missing trailing fields, as in an older three-field value, are skipped.
        /// Empty fields are skipped and their properties stay unset.
        /// </summary>
        protected override bool Load(string shortcutValue)
        {
            // A null or empty value, or one without the separator, loads nothing and still returns
            // true, leaving the shortcut's properties as they were.
            if (!string.IsNullOrEmpty(shortcutValue) && shortcutValue.Contains(SEPARATE))
            {
                // StringSplitOptions.None keeps empty fields so every field keeps its position: a
                // stored value of CalDUT, 5, an empty field and P7 joined by SEPARATE splits into
                // four entries, so the solution is skipped and configuration P7 is loaded. Because
                // the value contains the separator, the list has at least two entries, so
                // strList[1] always exists.
                var strList = shortcutValue.Split(new string[] { SEPARATE }, StringSplitOptions.None).ToList();
                if(!string.IsNullOrEmpty(strList[0]))
                {
                    // Enum.Parse throws on a name that is not a ShortcutType member, and int.Parse
                    // below throws on a non-numeric device type; neither exception is caught here.
                    ShortcutType = (ShortcutType)Enum.Parse(typeof(ShortcutType), strList[0]);
                }

                if (!string.IsNullOrEmpty(strList[1]))
                {
                    DUTType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(int.Parse(strList[1]));
                }

                if (strList.Count > 2 && !string.IsNullOrEmpty(strList[2]))
                {
                    TestSolution = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, strList[2]);
                }

                if (strList.Count > 3 && !string.IsNullOrEmpty(strList[3]))
                {
                    DUTConfiguration = UUTProfileDAO.GetUUTProfile(strList[3]);
                }
            }
            return true;
        }

        public override bool Save()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            // SortID has to be set before GetSystemSet runs, because the record copies it; a
            // shortcut that already has a SortID keeps it.
            if (!SortID.HasValue)
                SortID = systemSetDAO.GetLastSortID(Type, "", GlobalParam.Instance.LoginUser.NewUserID, TestConfigurationGlobal.ClientID);
            systemSetDAO.SetValue(GetSystemSet);
            return systemSetDAO.Save();
        }

        public override SystemSet GetSystemSet
        {
            get
            {
                SystemSet systemSet = new SystemSet();
                systemSet.Type = Type;
                // Field order must match Load: shortcut type, device type ID, solution ID,
                // configuration ID.
                systemSet.Value = string.Format("{0}{1}{2}{3}{4}{5}{6}", ShortcutType.ToString(), SEPARATE, DUTTypeID, SEPARATE, TestSolutionID, SEPARATE, DUTConfigurationID);
                systemSet.Tag = GlobalParam.Instance.LoginUser.NewUserID;
                systemSet.ClientID = TestConfigurationGlobal.ClientID;
                systemSet.SortID = SortID;
                // The title is stored in the Remark column.
                systemSet.Remark = Title;
                systemSet.NewID = ID;

                return systemSet;
            }
        }

        #endregion Function
    }
}
