/*
 * Backs the shortcut management dialog, working on the shortcut collection it is given. Adding
 * opens an editor for a new pressure shortcut, checks the result against the list for duplicates
 * and saves it. Selecting a disabled shortcut enables it and opens the editor for its kind, while
 * selecting an enabled one toggles its check mark. Delete removes every checked shortcut, then
 * renumbers and re-saves the rest so SortID follows list position. The static helpers do the same
 * renumber-and-save for callers outside this view model.
 */
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Metro.Controls;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.HomePage.ViewModels
{
    public class ShortcutManagementViewModel : ViewModel
    {
        #region Field
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SelectCommand { get; private set; }
        public IDelegateCommand SelectAllCommand { get; private set; }
        public IDelegateCommand InverseAllCommand { get; private set; }
        public IDelegateCommand AddCalDUTShortcutCommand { get; private set; }
        public IDelegateCommand AddCreateRecordShortcutCommand { get; private set; }

        public string View
        {
            get
            {
                return "Cal2_Wpf_Modules_HomePageViews_ShortcutManagemetnView";
            }
        }

        private ObservableCollection<Shortcut> _ShortcutList;
        public ObservableCollection<Shortcut> ShortcutList
        {
            get
            {
                return _ShortcutList;
            }
            set
            {
                SetPropertyValue(ref _ShortcutList, value, () => ShortcutList);
            }
        }

        private bool _IsOpenAddUUTMenu;
        public bool IsOpenAddUUTMenu
        {
            get { return _IsOpenAddUUTMenu; }
            set { SetPropertyValue(ref _IsOpenAddUUTMenu, value, () => IsOpenAddUUTMenu); }
        }

        /// <summary>
        /// Filled by MEF composition through the Import attribute; the add and edit dialogs below
        /// go through it, so the view model must be composed before they run.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #endregion Field

        #region Construct

        public ShortcutManagementViewModel(ObservableCollection<Shortcut> shortcuts)
        {
            // The given collection is used as is, not copied, so additions made here show in the
            // caller's collection until Delete replaces it.
            Load(shortcuts);
            AddCommand = new DelegateCommand(Add);
            // Delete is enabled only while at least one shortcut is checked.
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            CancelCommand = new DelegateCommand(Cancel);
            SelectCommand = new DelegateCommand<Shortcut>(Select);
            SelectAllCommand = new DelegateCommand(SelectAll);
            InverseAllCommand = new DelegateCommand(InverseAll);
            AddCalDUTShortcutCommand = new DelegateCommand(AddCalDUTShortcut);
            AddCreateRecordShortcutCommand = new DelegateCommand(AddCreateRecordShortcut);
        }

        #endregion Construct

        #region Function

        #region Init

        private void Load(ObservableCollection<Shortcut> shortcuts)
        {
            ShortcutList = shortcuts;
        }

        public static void UpdateShortcutListSort(ObservableCollection<Shortcut> shortcuts)
        {
            // SortID becomes the list index, so three shortcuts get 0, 1 and 2 in display order.
            for (int i = 0; i < shortcuts.Count; i++)
            {
                shortcuts[i].SortID = i;
            }
        }

        #endregion Init

        #region Event

        /// <summary>
        /// 添加
        /// </summary>
        private void Add()
        {
            // Only toggles the add menu; the actual add happens through the two menu commands.
            IsOpenAddUUTMenu = !IsOpenAddUUTMenu;
        }

        private void AddCalDUTShortcut()
        {
            AddShortcut(ShortcutType.CalDUT);
        }

        private void AddCreateRecordShortcut()
        {
            AddShortcut(ShortcutType.CreatRecord);
        }

        private void AddShortcut(ShortcutType shortcutType)
        {
            // Every added shortcut is a PressureCalShortcut, whichever type is chosen.
            var obj = new PressureCalShortcut();
            obj.ShortcutType = shortcutType;
            EditShortcutViewModel vm = new EditShortcutViewModel(obj);
            vm.InitAddShortcut(shortcutType);
            bool? result = _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);
            // Nothing is saved unless the dialog returns true; null or false discards the new
            // shortcut.
            if (result.HasValue && result.Value)
            {
                // IsSame decides what counts as a duplicate; the first match is reused.
                var shortcut = ShortcutList.Where(t => t.IsSame(obj)).FirstOrDefault();
                if (shortcut != null)
                {
                    ACalMessageBoxButton yeshButton = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                        ClickResult = MessageBoxResult.Yes
                    };
                    ACalMessageBoxButton noButton = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                        ClickResult = MessageBoxResult.No
                    };
                    List<ACalMessageBoxButton> buttons = new List<ACalMessageBoxButton> { yeshButton, noButton };

                    // Answering No, or leaving the default No, keeps the list unchanged and drops
                    // the new shortcut.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_ADD_REPEATEDLY_TIPS"),
                                        buttons, MessageBoxResult.No) == MessageBoxResult.No)
                        return;

                    // On Yes only the new title is copied onto the existing shortcut, which is
                    // saved in place; the new object is discarded.
                    shortcut.Title = obj.Title;
                    shortcut.Save();
                }
                else
                {
                    // Saved first, then appended at the end of the list.
                    obj.Save();
                    ShortcutList.Add(obj);
                }
            }
        }

        public static void SaveShortcutList(ObservableCollection<Shortcut> shortcuts)
        {
            // One DAO queues every record and a single Save writes them; renumbering comes first
            // so each queued record carries its new SortID.
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            UpdateShortcutListSort(shortcuts);

            foreach (var item in shortcuts)
            {
                systemSetDAO.SetValue(item.GetSystemSet);
            }
            systemSetDAO.Save();
        }

        /// <summary>
        /// 选择快捷方式
        /// </summary>
        /// <param name="shortcut"></param>
        private void Select(Shortcut shortcut)
        {
            if (shortcut == null)
                return;

            // A disabled shortcut is enabled before its editor opens and stays enabled even if the
            // dialog is cancelled; only a confirmed dialog saves it. An enabled shortcut is only
            // checked or unchecked, and those check marks feed CanDelete and CanEdit.
            if (!shortcut.Enable)
            {
                shortcut.Enable = true;
                if (shortcut is PressureCalShortcut)
                {
                    var item = shortcut as PressureCalShortcut;
                    EditShortcutViewModel vm = new EditShortcutViewModel(item);
                    vm.InitEditShortcut();
                    bool? result = _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);
                    if (result.HasValue && result.Value)
                        shortcut.Save();
                }
                else if (shortcut is TemperatureCalShortcut)
                {
                    var shor = shortcut as TemperatureCalShortcut;
                    // Temperature shortcuts are edited through the task editor on their CalTask,
                    // shown through ModuleManager rather than directly through the visualizer.
                    var vm = new TemperatureCalBase.ViewModels.NewTemperatureCalTaskViewModel(shor.CalTask, false);
                    vm.ShortcutInit(false, shor.Remark);
                    bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", vm);
                    if (result.HasValue && result.Value)
                        shor.Save();
                }
                else if (shortcut is ThermohygrometerCalShortcut)
                {
                    var item = shortcut as ThermohygrometerCalShortcut;
                    EditShortcutViewModel vm = new EditShortcutViewModel(item);
                    vm.InitEditShortcut();
                    bool? result = _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);
                    if (result.HasValue && result.Value)
                        shortcut.Save();
                }
            }
            else
                shortcut.CheckState = !shortcut.CheckState;
        }

        /// <summary>
        /// 选择所有
        /// </summary>
        private void SelectAll()
        {
            foreach (var item in ShortcutList)
            {
                item.CheckState = true;
            }
        }

        /// <summary>
        /// 反选所有
        /// </summary>
        private void InverseAll()
        {
            foreach (var item in ShortcutList)
            {
                // Flips each check mark on its own, so checked and unchecked items swap.
                item.CheckState = !item.CheckState;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void Delete()
        {
            // Any failure while deleting or re-saving is reported to the user; the list on screen
            // can then differ from what is stored.
            try
            {
                if (ACalMessageBox.ShowQuestion(
                      LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
                    return;

                SystemSetDAO systemSetDAO = new SystemSetDAO();
                // Each checked item is flagged before its own Delete runs; the flag, not the check
                // mark, decides what the filter below drops.
                foreach (var item in ShortcutList)
                {
                    if (item.CheckState)
                    {
                        item.Deleted = true;
                        item.Delete(systemSetDAO);
                    }
                }
                // The filtered list is a new collection, so ShortcutList stops referring to the
                // collection passed to the constructor.
                ShortcutList = new ObservableCollection<Shortcut>(ShortcutList.Where(t => !t.Deleted).ToList());
                RaisePropertyChanged(() => ShortcutList);
                // Survivors are renumbered from 0; deleting the middle one of three leaves SortIDs
                // 0 and 1.
                UpdateShortcutListSort(ShortcutList);
                foreach (var item in ShortcutList)
                {
                    systemSetDAO.SetValue(item.GetSystemSet);
                }
                // The same DAO that the deletes used queues the renumbered records and writes them
                // in one Save.
                systemSetDAO.Save();
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowError(ex.Message);
            }
        }

        #endregion Event

        #region CommandBoolean

        public bool CanDelete
        {
            get
            {
                // True while ShortcutList exists and at least one shortcut is checked; this is
                // DeleteCommand's can-execute check.
                return ShortcutList != null && ShortcutList.Any(t => t.CheckState);
            }
        }

        public bool CanEdit
        {
            get
            {
                // Exactly one checked shortcut; none or several give false.
                return ShortcutList != null && ShortcutList.Count(t => t.CheckState) == 1;
            }
        }

        #endregion Command boolean

        #region Common

        private void Cancel()
        {
            // Asks the view to close, passing true as the result.
            this.RaiseCloseRequest(true);
        }

        #endregion Common

        #endregion Function
    }
}
