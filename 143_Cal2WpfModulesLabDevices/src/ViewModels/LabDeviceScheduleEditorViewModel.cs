/*
 * Edits one lab device schedule, or builds a new schedule for a set of LabDeviceView rows, in a
 * dialog closed with the save result. New schedules get both dates set to now, the first status
 * from ScheduleStatus.GetAllScheduleName, and a proposed number from SerialNumberDAO. OKCommand is
 * enabled through IsValid and runs Save. Save rejects a duplicate name and refreshes the proposed
 * number of a new schedule, storing its serial record. It then stamps the dates and creating user
 * and calls either BuildSchedule or Save on LabDeviceScheduleDAO.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using System.Collections.Generic;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    [ExportViewModel("Cal2Module_LabDeviceScheduleEditor")]
    public class LabDeviceScheduleEditorViewModel : ViewModel
    {
        private string _title;
        private LabDeviceSchedule _LabDeviceSchedule;
        private List<ScheduleStatus> _ScheduleStatusList;
        /// <summary>
        /// 確定 執行緒
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 標題
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value, () => Title);
            }
        }

        /// <summary>
        /// 確定是否可以建立
        /// </summary>
        public bool CanSave
        {
            get
            {
                return IsValid(); ;
            }
        }

        /// <summary>
        /// LabDeviceSchedule
        /// </summary>
        public LabDeviceSchedule LabDeviceSchedule
        {
            get
            {
                return _LabDeviceSchedule;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceSchedule, value, () => LabDeviceSchedule);
            }
        }

        /// <summary>
        /// Status choices offered by the dialog; both constructors take the first entry as the
        /// default status for a new schedule.
        /// </summary>
        public List<ScheduleStatus> ScheduleStatusList
        {
            get
            {
                return _ScheduleStatusList;
            }
            set
            {
                SetPropertyValue(ref _ScheduleStatusList, value, () => ScheduleStatusList);
            }
        }

        /// <summary>
        /// Name as it was when the dialog opened, so Save can skip the duplicate check when an
        /// existing schedule keeps its name. It stays empty in build mode, so any non-empty name is
        /// checked there.
        /// </summary>
        private string EditName = string.Empty;
        /// <summary>
        /// Set only by the second constructor; it makes Save call BuildSchedule with the given
        /// device views instead of a plain save.
        /// </summary>
        private bool _IsBuildSchedule = false;
        ObservableCollection<LabDeviceView> _labDeviceViews = new ObservableCollection<LabDeviceView>();
        /// <summary>
        /// 初始化
        /// </summary>
        public LabDeviceScheduleEditorViewModel(LabDeviceSchedule labDevicechedule)
        {
            // A null argument starts a blank schedule.
            if (labDevicechedule == null)
                labDevicechedule = new LabDeviceSchedule();

            OKCommand = new DelegateCommand(Save, () => CanSave);
            LabDeviceSchedule = labDevicechedule;

            EditName = LabDeviceSchedule.Name;
            ScheduleStatusList = ScheduleStatus.GetAllScheduleName();

            // 如果LabDeviceSchedule.ScheduleID是新物件(新增), 設定日期為現在時間
            if (LabDeviceSchedule.IsNew)
            {
                // Both dates start equal, which IsValid accepts because only a begin date later
                // than the end date fails.
                LabDeviceSchedule.ScheduleEndDate = LabDeviceSchedule.ScheduleBeginDate = DateTime.Now;
                if(ScheduleStatusList != null && ScheduleStatusList.Count >0)
                LabDeviceSchedule.ScheduleStatus = ScheduleStatusList[0];

                GetSerialNumberNewMethod();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public LabDeviceScheduleEditorViewModel(LabDeviceSchedule labDeviceSchedule, ObservableCollection<LabDeviceView> labDeviceViews)
        {
            // Build mode always starts from a new schedule and sets its defaults without checking
            // IsNew, unlike the other constructor.
            _IsBuildSchedule = true;
            _labDeviceViews = labDeviceViews;
         
            OKCommand = new DelegateCommand(Save, () => CanSave);
            LabDeviceSchedule = new LabDeviceSchedule();
            ScheduleStatusList = ScheduleStatus.GetAllScheduleName();

            LabDeviceSchedule.ScheduleEndDate = LabDeviceSchedule.ScheduleBeginDate = DateTime.Now;
            if (ScheduleStatusList != null && ScheduleStatusList.Count > 0)
                LabDeviceSchedule.ScheduleStatus = ScheduleStatusList[0];
            GetSerialNumberNewMethod();
        }

        /// <summary>
        /// Proposes the next schedule number. A failure while fetching it is swallowed and leaves
        /// ScheduleNoSerialNumber null. ScheduleNo then keeps its current value, and Save does not
        /// store a serial record.
        /// </summary>
        private void GetSerialNumberNewMethod()
        {
            try
            {
                LabDeviceSchedule.ScheduleNoSerialNumber = SerialNumberDAO.GetReferenceScheduleNo();
            }
            catch
            {
                LabDeviceSchedule.ScheduleNoSerialNumber = null;
            }
            if (LabDeviceSchedule.ScheduleNoSerialNumber != null)
            {
                LabDeviceSchedule.ScheduleNo = LabDeviceSchedule.ScheduleNoSerialNumber.CurrentSerialNumberString;
            }
        }

        #region Method
        /// <summary>
        /// 存檔
        /// </summary>
        private void Save()
        {
            try
            {
                // Duplicate names are checked when creating and when an edit changes the name.
                // Returning here leaves the dialog open, so the user can rename.
                if ((LabDeviceSchedule.IsNew || LabDeviceSchedule.Name != EditName) && LabDeviceScheduleDAO.NameIsExisted(LabDeviceSchedule.Name))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LAB_MODULE_BASEDATA_PROMPT_NAMEEXISTS");
                    return;
                }
                if (LabDeviceSchedule.IsNew)
                {
                    LabDeviceSchedule.CreateDate = DateTime.Now;

                    if(LabDeviceSchedule.ScheduleNoSerialNumber != null)
                    {
                        // The number is refreshed only when the user kept the proposed one. The
                        // reference number is read again, and if it differs from the proposal the
                        // newer one is adopted before the serial record is stored. A number the
                        // user typed in is kept, and no serial record is stored for it.
                        if (LabDeviceSchedule.ScheduleNo == LabDeviceSchedule.ScheduleNoSerialNumber.CurrentSerialNumberString)
                        {
                            var tmp2 = SerialNumberDAO.GetReferenceScheduleNo();
                            if (tmp2 != null && LabDeviceSchedule.ScheduleNo != tmp2.CurrentSerialNumberString)
                            {
                                LabDeviceSchedule.ScheduleNo = tmp2.CurrentSerialNumberString;
                                LabDeviceSchedule.ScheduleNoSerialNumber = tmp2;
                            }

                            SerialNumberDAO.Update(LabDeviceSchedule.ScheduleNoSerialNumber);
                        }
                    }
                }
                LabDeviceSchedule.UpdateDate = DateTime.Now;
                // Records the logged-in user of the running application as creator, and does so
                // for new schedules only.
                var app = Application.Current as IApp;
                if (LabDeviceSchedule.IsNew)
                    LabDeviceSchedule.CreateUser = app.LoginUser;
                bool? isSave = null;
                if (_IsBuildSchedule)
                {
                    isSave = LabDeviceScheduleDAO.BuildSchedule(LabDeviceSchedule, _labDeviceViews);
                }
                else
                {
                    isSave = LabDeviceScheduleDAO.Save(LabDeviceSchedule);
                }

                // The DAO result becomes the close request's value. When an exception is caught,
                // no close request is raised.
                RaiseCloseRequest(isSave);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 判斷目前條件是否可以進行建立(單號與名稱不為空, 而且開始日期不晚於結束日期)
        /// </summary>
        /// <returns></returns>
        internal bool IsValid()
        {
            try
            {
                // For example, a filled number and name with the begin date one day after the end
                // date returns false. A missing date on either side skips the date comparison
                // entirely.
                if (string.IsNullOrEmpty(LabDeviceSchedule.ScheduleNo) || string.IsNullOrEmpty(LabDeviceSchedule.Name)
                    || (LabDeviceSchedule.ScheduleBeginDate.HasValue && LabDeviceSchedule.ScheduleEndDate.HasValue
                    && LabDeviceSchedule.ScheduleBeginDate.Value > LabDeviceSchedule.ScheduleEndDate.Value))
                {
                    return false;
                }
                
                return true;
            }
            catch (Exception)
            {
                // Any exception, such as one from a null schedule, counts as invalid, so CanSave
                // is false and OKCommand's condition fails.
                return false;
            }

        }
        #endregion Method
    }
}
