/*
 * Drives a dialog that applies a UUT schedule to a set of UUTs. The constructor loads every
 * schedule, reorders it through the sequencing service, preselects the first one and decides
 * whether all UUTs or only the selected ones apply. OK runs Save. Save either opens a schedule
 * editor for a new schedule or builds the chosen schedule directly, then requests close and may
 * write a system log entry. _uiVisualizer is set only by MEF composition; if it is still null, the
 * new-schedule path throws into the exception handler.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.Schedules.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public class UUTBuildScheduleViewModel : ViewModel
    {
        #region Properties
        /// <summary>
        /// Gets the OKCommand.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        ObservableCollection<UUTSchedule> _UUTScheduleList;
        public ObservableCollection<UUTSchedule> UUTScheduleList
        {
            get
            {
                return _UUTScheduleList;
            }
            set
            {
                SetPropertyValue(ref _UUTScheduleList, value, "UUTScheduleList");
            }
        }

        UUTSchedule _UUTScheduleSelectedItem;
        public UUTSchedule UUTScheduleSelectedItem
        {
            get
            {
                return _UUTScheduleSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _UUTScheduleSelectedItem, value, "UUTScheduleSelectedItem");
            }
        }

        /// <summary>
        /// Defaults to true, so Save opens the editor unless the view clears this flag.
        /// </summary>
        bool _IsNewSchedule = true;
        public bool IsNewSchedule
        {
            get
            {
                return _IsNewSchedule;
            }
            set
            {
                SetPropertyValue(ref _IsNewSchedule, value, "IsNewSchedule");
            }
        }

        /// <summary>
        /// The constructor recomputes this flag from the two UUT lists, so this initial value is
        /// overwritten.
        /// </summary>
        bool _IsAll = true;
        public bool IsAll
        {
            get
            {
                return _IsAll;
            }
            set
            {
                SetPropertyValue(ref _IsAll, value, "IsAll");
            }
        }

        /// <summary>
        /// Both lists are set in the constructor and are never null afterwards; Save reads one of
        /// them as the target list.
        /// </summary>
        ObservableCollection<UUTView> _AllUUTs;
        ObservableCollection<UUTView> _SelectedUUTs;

        #endregion

        #region Members
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Constructor
        public UUTBuildScheduleViewModel(ObservableCollection<UUT> allUUTs, ObservableCollection<UUT> selectedUUTs)
        {
        }
        public UUTBuildScheduleViewModel(ObservableCollection<UUTView> allUUTs, ObservableCollection<UUTView> selectedUUTs)
        {
            OKCommand = new DelegateCommand(Save);
            UUTScheduleList = UUTScheduleDAO.GetAllSchedules();
            // The sequenced collection replaces the loaded one, and the first item is picked from
            // it afterwards.
            UUTScheduleList = Cal2.Core.Services.SequencingService.SetCollectionSequence<UUTSchedule>(UUTScheduleList);
            // With a null or empty list, nothing is selected, and building an existing schedule
            // then fails on the null item.
            if (UUTScheduleList == null || UUTScheduleList.Count == 0)
                UUTScheduleSelectedItem = null;
            else
                UUTScheduleSelectedItem = UUTScheduleList[0];

            _AllUUTs = allUUTs ?? new ObservableCollection<UUTView>();
            _SelectedUUTs = selectedUUTs ?? new ObservableCollection<UUTView>();
            // Zero selected of 5 gives true, 5 of 5 gives true, and 2 of 5 gives false, so only
            // those 2 are used.
            IsAll = (_SelectedUUTs.Count == 0 || _AllUUTs.Count == _SelectedUUTs.Count) ? true : false;
        }
        #endregion

        #region Methods
        private void Save()
        {
            try
            {
                ObservableCollection<UUTView> uutList = new ObservableCollection<UUTView>();
                // Assigns the existing collection itself, so the editor or DAO receives the view
                // model's own list.
                if (IsAll)
                    uutList = _AllUUTs;
                else
                    uutList = _SelectedUUTs;
                if (IsNewSchedule)
                {
                    UUTScheduleEditorViewModel uutScheduleVM = new UUTScheduleEditorViewModel(null, uutList);
                    uutScheduleVM.Title = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NEWUUTSCHEDULE");

                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_UUTScheduleEditorView", uutScheduleVM);
                    // Only an explicit true result closes this dialog and logs. A false or null
                    // result leaves it open.
                    if (result.HasValue && result.Value)
                    {
                        RaiseCloseRequest(true);
                        // The name is read from the editor's schedule after the dialog returns.
                        AddSystemLog(uutScheduleVM.UUTSchedule.Name);
                    }
                }
                else
                {
                    // The DAO result is passed on as the close result unchanged, and the log is
                    // written whatever that result was.
                    bool? result = UUTScheduleDAO.BuildSchedule(UUTScheduleSelectedItem, uutList);
                    RaiseCloseRequest(result);
                    AddSystemLog(UUTScheduleSelectedItem.Name);
                }
            }
            catch (Exception ex)
            {
                // Any failure lands here, including one thrown while logging after the close
                // request was raised.
                ExceptionHelper.HandleException(ex);
            }
        }

        private void AddSystemLog(string scheduleNameTemp)
        {
            // Nothing is recorded unless the global logging flag is on.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog systemLog = new SystemLog();
                string moduleNameTemp = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");

                string classTemp = LanguageHelper.Instance.GetString("MODULE_UUT");
                string functionTemp = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_BUILDSCHEDULE");
                // For a schedule named Weekly, this gives the localized name label followed by ":
                // Weekly".
                string itemTemp = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME") + ": " + scheduleNameTemp;
                systemLog = SystemLog.CreateLog(moduleNameTemp, classTemp, functionTemp, itemTemp, string.Empty);
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog(systemLog);
            }
        }
        #endregion
    }
}
