/*
 * Drives an editor dialog for a schedule record: one constructor edits the given schedule (or a
 * fresh one when null is passed), the other creates a new schedule to be built from a supplied
 * collection of UUT views. For new schedules the number is pre-filled from a serial-number
 * generator, and that generator object is kept on the schedule so Save can tell whether the user
 * overwrote the number. OKCommand runs Save only while IsValid passes. Save checks the name,
 * re-syncs the generated number with the database, stores through BuildSchedule or Save depending
 * on the constructor used, raises the close request with the result and may write a system log
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Schedules.ViewModels
{
    [ExportViewModel("Cal2Module_UUTScheduleEditor")]
    public class UUTScheduleEditorViewModel : ViewModel
    {
        /// <summary>
        /// Holds the name the schedule had when the editor opened; Save compares against it to
        /// decide whether the uniqueness check is needed.
        /// </summary>
        private string EditName = string.Empty;
        public Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }
        private string _title;

        private UUTSchedule _UUTSchedule;
        /// <summary>
        /// Set only by the collection constructor; it makes Save call BuildSchedule instead of
        /// Save.
        /// </summary>
        bool _IsBuildSchedule = false;
        ObservableCollection<UUTView> _uuts = new ObservableCollection<UUTView>();
        List<ScheduleStatus> _ScheduleStatusList;

        public UUTScheduleEditorViewModel(UUTSchedule uutSchedule)
        {
            if (uutSchedule == null)
                uutSchedule = new UUTSchedule();
            // The command's enabled state follows CanSave, which re-runs IsValid each time it is
            // queried.
            OKCommand = new DelegateCommand(Save, () => CanSave);
            UUTSchedule = uutSchedule;
            // Captured before any edits so a rename can be detected in Save.
            this.EditName = this.UUTSchedule.Name;
            ScheduleStatusList = Cal2.DomainModel.ScheduleStatus.GetAllScheduleName();
            if (UUTSchedule.IsNew)
            {
                // Both dates get the same instant, so the begin-not-after-end rule in IsValid
                // holds from the start.
                UUTSchedule.ScheduleEndDate = UUTSchedule.ScheduleBeginDate = DateTime.Now;
                // The first status in the list becomes the default; a null or empty list leaves
                // the status unset.
                if (ScheduleStatusList != null && ScheduleStatusList.Count > 0)
                    UUTSchedule.ScheduleStatus = ScheduleStatusList[0];

                // Only new schedules get a generated number; an existing schedule keeps its own.
                GetSerialNumberNewMethod();
            }

        }

        /// <summary>
        /// 重载构造函数
        /// </summary>
        /// <param name="uutSchedule"></param>
        /// <param name="uuts"></param>
        public UUTScheduleEditorViewModel(UUTSchedule uutSchedule,ObservableCollection<UUTView> uuts)
        {
            _IsBuildSchedule = true;
            // The collection is kept by reference and handed to BuildSchedule at save time, so
            // changes made to it before saving are included.
            _uuts = uuts;
            OKCommand = new DelegateCommand(Save, () => CanSave);
            //根据选择的uut生成检定计划
            UUTSchedule = new UUTSchedule();
            ScheduleStatusList = Cal2.DomainModel.ScheduleStatus.GetAllScheduleName();
            UUTSchedule.ScheduleEndDate = UUTSchedule.ScheduleBeginDate = DateTime.Now;
            if (ScheduleStatusList != null && ScheduleStatusList.Count > 0)
                UUTSchedule.ScheduleStatus = ScheduleStatusList[0];

            GetSerialNumberNewMethod();
        }

        /// <summary>
        /// On any exception the generator reference is cleared, which leaves ScheduleNo unchanged
        /// and makes Save skip the serial-number update.
        /// </summary>
        private void GetSerialNumberNewMethod()
        {
            try
            {
                UUTSchedule.ScheduleNoSerialNumber = SerialNumberDAO.GetUUTScheduleNo();
            }
            catch (Exception ex)
            {
                ex.HandleException(false);
                UUTSchedule.ScheduleNoSerialNumber = null;
            }
            if (UUTSchedule.ScheduleNoSerialNumber != null)
            {
                UUTSchedule.ScheduleNo = UUTSchedule.ScheduleNoSerialNumber.CurrentSerialNumberString;
            }
        }


        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, () => Title); }
        }
        
        /// <summary>
        /// Recomputed on every read; nothing is cached.
        /// </summary>
        public bool CanSave
        {
            get { return IsValid(); }
        }

        public UUTSchedule UUTSchedule
        {
            get { return _UUTSchedule; }
            set { SetPropertyValue(ref _UUTSchedule, value, () => UUTSchedule); }
        }
        public List<ScheduleStatus> ScheduleStatusList
        {
            get { return _ScheduleStatusList; }
            set { SetPropertyValue(ref _ScheduleStatusList, value, () => ScheduleStatusList); }
        }



        /// <summary>
        /// 保存检定计划
        /// </summary>
        private void Save()
        {
            try
            {
                // The name check runs for new schedules and for edits that change the name; an
                // edited schedule that keeps its name is not checked.
                if ((UUTSchedule.IsNew || UUTSchedule.Name != EditName) && UUTScheduleDAO.NameIsExisted(UUTSchedule.Name))
                {
                    // Returns without raising the close request, so the dialog stays open for the
                    // user to change the name.
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LAB_MODULE_BASEDATA_PROMPT_NAMEEXISTS");
                    return;
                }
                if (UUTSchedule.IsNew)
                {


                    // CreateDate is set only for new schedules, while UpdateDate below is set on
                    // every save.
                    UUTSchedule.CreateDate = DateTime.Now;
                    //ScheduleNoSerialNumber不为null  说明已经自动生成了编号
                    if (UUTSchedule.ScheduleNoSerialNumber != null)
                    {
                        //到保存状态判断编号是否被修改，如果修改了就不再使用编号生成器
                        if (UUTSchedule.ScheduleNo == UUTSchedule.ScheduleNoSerialNumber.CurrentSerialNumberString)
                        {
                            //避免出现编号重复  在保存数据前再与数据库重新同步编号  
                            //这样的情况出现在：当用户打开编号生成器刚好跨月了
                            //解决方法重新打开数据库，重新获取编号并更新序列号的状态，保存——编号已改变需要重新更新序列号
                            SerialNumber editSerialNumber = SerialNumberDAO.GetUUTScheduleNo();
                            // If the fresh read differs from the number the form showed, the
                            // schedule adopts the fresh number and its generator, so the update
                            // below advances the matching sequence state.
                            if (editSerialNumber != null && UUTSchedule.ScheduleNo != editSerialNumber.CurrentSerialNumberString)
                            {
                                UUTSchedule.ScheduleNo = editSerialNumber.CurrentSerialNumberString;
                                UUTSchedule.ScheduleNoSerialNumber = editSerialNumber;
                            }

                            //更新编号到数据库
                            SerialNumberDAO.Update(UUTSchedule.ScheduleNoSerialNumber);
                        }
                    }
                }
                UUTSchedule.UpdateDate = DateTime.Now;
                // The application object is used here only to stamp CreateUser on new schedules.
                IApp app = Application.Current as IApp;
                if (UUTSchedule.IsNew)
                    UUTSchedule.CreateUser = app.LoginUser;

                // The storage result is passed unchanged to RaiseCloseRequest.
                bool? flag = null;
                if (_IsBuildSchedule)
                {
                    flag= UUTScheduleDAO.BuildSchedule(UUTSchedule,_uuts);
                }
                else
                {
                    flag= UUTScheduleDAO.Save(UUTSchedule);
                }
                // The close request is raised before logging, and the log entry is written only
                // when the global setting is on.
                RaiseCloseRequest(flag);
                if (DomainModel.TestConfiguration.GlobalParam.Instance.IsRecordSystemLog)
                {
                    SystemLog log = new SystemLog();
                    string classname = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");
                    string schedule = LanguageHelper.Instance.GetString("MODULE_UUTSCHEDULE");
                    string operateInfo = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD");
                    // The description joins the localized name label and the schedule's current
                    // name.
                    string description = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME") + ":  " + UUTSchedule.Name; 
                    log = SystemLog.CreateLog(classname, schedule, operateInfo, description,"");
                    SystemLogDAO systemlogdao = new SystemLogDAO();
                    systemlogdao.AddLog(log);
                }

            }
            catch (Exception ex)
            {
                // Any exception from the name check, serial update, storage or logging ends up
                // here; if it occurs before RaiseCloseRequest, no close request is raised.
                ex.HandleException();
            }
        }

        /// <summary>
        /// 验证检定计划信息
        /// </summary>
        /// <returns></returns>
        internal bool IsValid()
        {
            // Number and name must be non-empty and begin must not be after end; equal dates pass,
            // while a begin date one day after the end date fails.
            if (string.IsNullOrEmpty(UUTSchedule.ScheduleNo) || string.IsNullOrEmpty(UUTSchedule.Name)
                || UUTSchedule.ScheduleBeginDate > UUTSchedule.ScheduleEndDate)
                return false;

            return true;
        }
    }
}
