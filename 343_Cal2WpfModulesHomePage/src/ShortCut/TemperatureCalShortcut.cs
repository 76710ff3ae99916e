/*
 * Ties a temperature calibration shortcut to one stored calibration task. The stored value holds
 * the shortcut type, device type and task ID; Load fetches the task by that ID and takes the title
 * from the task name, while the user's remark travels separately in the record's Remark column.
 * Deleting the shortcut also deletes its task data.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.HomePage.ShortCut
{
    public class TemperatureCalShortcut : Shortcut
    {
        #region Field

        private Cal2.DomainModel.Calibration.TemperatureCalTask _CalTask;
        /// <summary>
        /// 检定项数据
        /// </summary>
        public Cal2.DomainModel.Calibration.TemperatureCalTask CalTask
        {
            get { return _CalTask; }
            set { SetPropertyValue(ref _CalTask, value, () => CalTask); }
        }

        /// <summary>
        /// Empty when no task is loaded; Delete passes this ID to the task data delete.
        /// </summary>
        public string TaskDataID
        {
            get
            {
                if (CalTask != null)
                    return CalTask.TaskID;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Device name followed by the localized shortcut word, or empty while no device type is
        /// set.
        /// </summary>
        public string GetDefaultTitle
        {
            get
            {
                if (DUTType != null)
                    return string.Format("{0}{1}", DUTName, Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_SHORTCUT"));
                else
                    return string.Empty;
            }
        }

        private string _Remark;
        /// <summary>
        /// 任务备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                SetPropertyValue(ref _Remark, value, () => Remark);
            }
        }

        #endregion Field

        #region Construct

        public TemperatureCalShortcut()
        {
        }

        public TemperatureCalShortcut(SystemSet systemSet)
            : base(systemSet)
        {
            // Remark comes straight from the record; Load fills Title from the task instead.
            Remark = systemSet.Remark;
        }

        #endregion Construct

        #region Function

        #region Override

        protected override bool Load(string shortcutValue)
        {
            if (!string.IsNullOrEmpty(shortcutValue) && shortcutValue.Contains(SEPARATE))
            {
                var strList = shortcutValue.Split(new string[] { SEPARATE }, StringSplitOptions.None).ToList();
                if (!string.IsNullOrEmpty(strList[0]))
                {
                    ShortcutType = (ShortcutType)Enum.Parse(typeof(ShortcutType), strList[0]);
                }

                if (!string.IsNullOrEmpty(strList[1]))
                {
                    DUTType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(int.Parse(strList[1]));
                }

                // Reaching this index needs at least three fields, which every value written by
                // GetSystemSet has; an empty third field leaves CalTask unset.
                if (!string.IsNullOrEmpty(strList[2]))
                {
                    CalTask = DataAccess.DataClass.CalibrationTaskDataDAO.GetTaskByID(strList[2], false, true);
                    // A task that no longer exists leaves CalTask null and gives a fixed English
                    // title instead of the task name.
                    if (CalTask != null)
                        Title = CalTask.TaskName;
                    else
                        Title = "Shortcut is no longer valid";
                }
            }
            return true;
        }

        public override bool Save()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            if (!SortID.HasValue)
                SortID = systemSetDAO.GetLastSortID(Type, "", GlobalParam.Instance.LoginUser.NewUserID, TestConfigurationGlobal.ClientID);
            systemSetDAO.SetValue(GetSystemSet);
            return systemSetDAO.Save();
        }

        public override void Delete(DataAccess.DataClass.SystemSetDAO systemSetDAO)
        {
            // The shortcut record is removed first, then the task data; any exception from either
            // is swallowed, so a failed delete goes unreported and the caller carries on.
            try
            {
                base.Delete(systemSetDAO);
                DataAccess.DataClass.CalibrationTaskDataDAO.Delete(TaskDataID);
            }
            catch 
            {
                
            }
        }

        public override SystemSet GetSystemSet
        {
            get
            {
                SystemSet systemSet = new SystemSet();
                systemSet.Type = Type;
                // A missing task writes an empty third field through the null-conditional.
                systemSet.Value = string.Format("{0}{1}{2}{3}{4}", ShortcutType.ToString(), SEPARATE, DUTTypeID, SEPARATE, CalTask?.TaskID);
                systemSet.Tag = GlobalParam.Instance.LoginUser.NewUserID;
                systemSet.ClientID = TestConfigurationGlobal.ClientID;
                systemSet.SortID = SortID;
                // Unlike the other shortcuts, Remark rather than Title is stored, because Title is
                // rebuilt from the task on load.
                systemSet.Remark = Remark;
                systemSet.NewID = ID;

                return systemSet;
            }
        }

        #endregion Override

        #endregion Function
    }
}
