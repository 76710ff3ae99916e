/*
 * Keeps an in-memory list of measurement standard records for a test solution dialog, with one
 * record as the current selection. Add opens a multi-select picker seeded with the current list
 * and, on OK, swaps in the picked items. Edit opens an edit dialog on the selected record, then
 * Refresh merges that record back into the list. Delete removes a record after confirmation.
 * Refresh also renumbers the list through SequencingService. Save and Cancel only close the dialog
 * with true or false, and nothing done to the list is rolled back on Cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.SpaceModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class TestSolutionMeasurementStandardMode : ViewModel
    {
        #region Properties
        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SaveCommand { get; private set; }

        public string Title { get; set; }

        public int UUTTypeID { get; set; }

        private ObservableCollection<MeasurementStandardInfo> _TestSolutionMStandarInfoList;

        public ObservableCollection<MeasurementStandardInfo> TestSolutionMStandarInfoList
        {
            get { return _TestSolutionMStandarInfoList; }
            set { SetPropertyValue(ref _TestSolutionMStandarInfoList, value, () => TestSolutionMStandarInfoList); }
        }
        /// <summary>
        /// Gates the Edit and Delete commands in InitCommand, so both stay disabled until a record
        /// is selected.
        /// </summary>
        public bool CanDoIt
        {
            get
            {
                return SelectedMStandarInfo != null;
            }
        }

        private MeasurementStandardInfo _SelectedMStandarInfo;

        public MeasurementStandardInfo SelectedMStandarInfo
        {
            get { return _SelectedMStandarInfo; }
            set { SetPropertyValue(ref _SelectedMStandarInfo, value, () => SelectedMStandarInfo); }
        }

        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// 是否保存设置到数据库
        /// </summary>
        private bool _SaveChangedToDB = true;

        /// <summary>
        /// Defaults to true. This class never reads it except to copy it into the edit dialog's
        /// view model in Edit.
        /// </summary>
        public bool SaveChangedToDB
        {
            get { return _SaveChangedToDB; }
            set { _SaveChangedToDB = value; }
        }

        #endregion


        #region Constructors
        /// <summary>
        /// Only this constructor sets Title, so a dialog built with either of the other two starts
        /// with a null Title.
        /// </summary>
        public TestSolutionMeasurementStandardMode()
        {
            InitCommand();
            Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_MANAGEMENT");
        }
        /// <summary>
        /// Only seeds the selection. The list stays null until FormLoad calls Refresh, which wraps
        /// this record in a new one-item collection.
        /// </summary>
        public TestSolutionMeasurementStandardMode(Cal2.DomainModel.MeasurementStandardInfo measurementStandarList)
        {
            InitCommand();
            SelectedMStandarInfo = measurementStandarList;
        }
        /// <summary>
        /// Holds the caller's collection instance, so Delete's removals show up in the caller's
        /// list. Add, however, replaces the property with a new list, and after that the caller's
        /// reference no longer tracks changes.
        /// </summary>
        public TestSolutionMeasurementStandardMode(ObservableCollection<MeasurementStandardInfo> measurementStandarList)
        {
            InitCommand();
            TestSolutionMStandarInfoList = measurementStandarList;
        }

        private void InitCommand()
        {
            FormLoadCommand = new DelegateCommand(FormLoad);
            AddCommand = new DelegateCommand(Add);
            EditCommand = new DelegateCommand(Edit, () => CanDoIt);
            DeleteCommand = new DelegateCommand(Delete, () => CanDoIt);
            DoubleEditCommand = new DelegateCommand(DoubleEdit);
            CancelCommand = new DelegateCommand(Cancel);
            SaveCommand = new DelegateCommand(Save);
        }
        #endregion


        private void DoubleEdit(object obj)
        {
            Edit();
        }

        #region Method
        private void FormLoad()
        {
            Refresh("");
        }
        /// <summary>
        /// Merges the selection into the list by ID, then renumbers the list. For example, with IDs
        /// A and B listed and C selected, the list becomes A, B, C. If A is selected but the list
        /// holds a different A object, only the IsSelect flag is copied onto the listed object.
        /// When there is no selection, the list is only renumbered.
        /// </summary>
        private void Refresh(string id)
        {
            if (SelectedMStandarInfo != null)
            {
                if (TestSolutionMStandarInfoList == null)
                {
                    TestSolutionMStandarInfoList = new ObservableCollection<MeasurementStandardInfo>() {
                        SelectedMStandarInfo
                     };
                }
                else
                {
                    if (!TestSolutionMStandarInfoList.Any(t => t.ID == SelectedMStandarInfo.ID))
                    {
                        TestSolutionMStandarInfoList.Add(SelectedMStandarInfo);
                    }
                    else
                    {
                        // FirstOrDefault cannot return null here, because Any has just confirmed
                        // that an item with this ID exists.
                        TestSolutionMStandarInfoList.Where(t => t.ID == SelectedMStandarInfo.ID).FirstOrDefault().IsSelect = SelectedMStandarInfo.IsSelect;
                    }
                }
            }
            if (TestSolutionMStandarInfoList != null && TestSolutionMStandarInfoList.Count > 0)
            {
                SequencingService.SetCollectionSequence(TestSolutionMStandarInfoList);
            }
        }

        /// <summary>
        /// Exceptions, such as a null list when Remove is called, go to ExceptionHelper rather than
        /// escaping the command.
        /// </summary>
        private void Delete()
        {
            try
            {
                if (SelectedMStandarInfo == null)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", " 请先选择要删除的项");
                    return;
                }
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;
                // Remove matches by Equals. If nothing matches, the list is left unchanged and
                // Refresh is skipped.
                if (TestSolutionMStandarInfoList.Remove(SelectedMStandarInfo))
                {
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        public void MouseDown(MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The selected instance itself is handed to the dialog. On a true result, Refresh folds it
        /// back into the list and renumbers.
        /// </summary>
        private void Edit()
        {
            try
            {
                if (SelectedMStandarInfo == null)
                {
                    return;
                }
                NewMeasurementStandardViewModel viewModel = new NewMeasurementStandardViewModel(SelectedMStandarInfo);
                viewModel.SaveChangedToDB = SaveChangedToDB;
                var result = _uiVisualizer.ShowDialog("MeasurementStandarEditView", viewModel, MyViewWindow);
                if (result != null && result.Value)
                {
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }




        /// <summary>
        /// The picker gets the current list so it can show what is already chosen.
        /// </summary>
        private void Add(object obj)
        {
            try
            {
                //此处是用于绑定的引用
                MeasurementStandardManagementViewModel viewModel = new MeasurementStandardManagementViewModel(TestSolutionMStandarInfoList);
                viewModel.IsListMode = true;    //设置为多选模式
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARDINFO");
                var result = _uiVisualizer.ShowDialog("MeasurementStandarManagementView", viewModel, MyViewWindow);
                if (result != null && result.Value)
                {
                    // The picked items are renumbered before the empty check. An empty pick, or a
                    // null or false dialog result, keeps the previous list.
                    ObservableCollection<MeasurementStandardInfo> list = viewModel.GetSelectedItems();
                    SequencingService.SetCollectionSequence(list);
                    if (list.Count > 0)
                    {
                        TestSolutionMStandarInfoList = list;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Closes with true so the caller's ShowDialog reports success. The list already holds
        /// every change made in this dialog.
        /// </summary>
        public void Save()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with false but does not undo any Add, Edit or Delete already applied to the
        /// in-memory list.
        /// </summary>
        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        #endregion
    }
}
