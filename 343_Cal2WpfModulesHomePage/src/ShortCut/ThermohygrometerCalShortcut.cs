/*
 * Holds a thermohygrometer calibration shortcut: shortcut type, device type and an optional test
 * solution, kept in one separator-joined value. Load splits the value and fetches the solution,
 * whose setter fills TestSolutionID and a description taken from the resource key or the plain
 * name. GetSystemSet writes the same three fields back, and Save gives a shortcut with no SortID
 * the next sort position before writing. ShortcutTypeChanged shows the solution only for device
 * calibration shortcuts.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.HomePage.ShortCut
{
    public class ThermohygrometerCalShortcut:Shortcut
    {
        #region Field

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
                // A null solution is stored but leaves the earlier ID and description in place,
                // and that ID is still what GetSystemSet writes.
                if (value != null)
                {
                    TestSolutionID = value.SolutionID;
                    // The localized text from the resource key is preferred; the plain name is the
                    // fallback when no key is set.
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

        #endregion Field

        #region Construct

        public ThermohygrometerCalShortcut()
        {
        }

        public ThermohygrometerCalShortcut(SystemSet systemSet)
            :base(systemSet)
        {
        }

        #endregion Construct

        #region Function

        protected override void ShortcutTypeChanged()
        {
            // Any type other than CalDUT hides the test solution.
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

        protected override bool Load(string shortcutValue)
        {
            // Values that are empty or lack the separator load nothing, yet the method still
            // reports success.
            if (!string.IsNullOrEmpty(shortcutValue) && shortcutValue.Contains(SEPARATE))
            {
                // Empty fields are kept so each field keeps its position; with the separator
                // present there are always at least two entries.
                var strList = shortcutValue.Split(new string[] { SEPARATE }, StringSplitOptions.None).ToList();
                if (!string.IsNullOrEmpty(strList[0]))
                {
                    ShortcutType = (ShortcutType)Enum.Parse(typeof(ShortcutType), strList[0]);
                }

                if (!string.IsNullOrEmpty(strList[1]))
                {
                    DUTType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(int.Parse(strList[1]));
                }

                // Indexing the third entry needs three fields, which every value from GetSystemSet
                // has; an empty third field leaves the solution unset.
                if (!string.IsNullOrEmpty(strList[2]))
                {
                    TestSolution = DataAccess.Config.SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, strList[2]);
                }
            }
            return true;
        }

        public override bool Save()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            // Only a shortcut without a SortID is numbered after the last stored one for this
            // type, user and client; GetSystemSet then copies that SortID into the record.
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
                // Field order must match Load; a null TestSolutionID becomes an empty third field.
                systemSet.Value = string.Format("{0}{1}{2}{3}{4}", ShortcutType.ToString(), SEPARATE, DUTTypeID, SEPARATE, TestSolutionID);
                systemSet.Tag = GlobalParam.Instance.LoginUser.NewUserID;
                systemSet.ClientID = TestConfigurationGlobal.ClientID;
                systemSet.SortID = SortID;
                systemSet.Remark = Title;
                systemSet.NewID = ID;

                return systemSet;
            }
        }

        #endregion Function
    }
}
