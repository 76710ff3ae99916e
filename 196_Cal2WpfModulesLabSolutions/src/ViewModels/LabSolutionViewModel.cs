/*
 * Backs the lab solution list screen. A background thread loads the lab solutions through
 * NewTestSolutionDAO and numbers them with SequencingService. Then, on the dispatcher, it selects
 * the first one and wraps the list in a ListCollectionView grouped by solution type description.
 * The new, edit and copy commands each open the solution definition dialog through the imported
 * IUIVisualizer, and only a true result reloads the list and writes a system log entry. Delete
 * works on every item that SelectionChanged copied into SelectedLabSolutionList, and IsEnabled
 * stays true only while exactly one row is selected.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using System.Windows.Data;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.ComponentModel;
using LanguageHelper = Cal2.Wpf.ModuleBase.Localization.LanguageHelper;
namespace Cal2.Wpf.Modules.LabSolutions.ViewModels
{
    /// <summary>
    /// LabSolutionViewModel
    /// </summary>
    [ExportViewModel("Cal2ModuleConfigLabSolutionVM")]
    public class LabSolutionViewModel : ModuleViewModel
    {
        #region private members
        /// <summary>
        /// Replaced as a whole by each refresh rather than edited in place; null until the first
        /// background load assigns it.
        /// </summary>
        private ObservableCollection<NewTestSolution> _labSolutionList;
        /// <summary>
        /// Set by MEF composition through the Import attribute, so the dialog commands only work
        /// once composition has run.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Single current row; each non-empty refresh resets it to the first item, and edit and
        /// copy take its ID.
        /// </summary>
        private NewTestSolution _selectedLabSolution;
        /// <summary>
        /// Mirror of the grid's multi-selection, cleared and refilled in place on each selection
        /// change; DeleteLabSolution deletes exactly these items.
        /// </summary>
        private ObservableCollection<NewTestSolution> _selectedLabSolutionList = new ObservableCollection<NewTestSolution>();
        /// <summary>
        /// Rebuilt around the new list on each non-empty refresh and set to null when a refresh
        /// returns nothing.
        /// </summary>
        private System.Windows.Data.ListCollectionView _GroupedSolutionList;
        /// <summary>
        /// Starts true; SelectionChanged recomputes it from the number of selected rows.
        /// </summary>
        private bool _IsEnabled = true;
        #endregion

        #region command implement
        /// <summary>
        /// RefreshCommand
        /// </summary>
        public IDelegateCommand RefreshCommand
        { get; set; }

        /// <summary>
        /// NewSolutionCommand
        /// </summary>
        public IDelegateCommand NewLabSolutionCommand
        { get; set; }

        /// <summary>
        /// CopySolutionCommand
        /// </summary>
        public IDelegateCommand CopyLabSolutionCommand
        { get; set; }

        /// <summary>
        /// EditSolutionCommand
        /// </summary>
        public IDelegateCommand EditLabSolutionCommand
        { get; set; }

        /// <summary>
        /// DeleteSolutionCommand
        /// </summary>
        public IDelegateCommand DeleteLabSolutionCommand
        { get; set; }

        /// <summary>
        /// DoubleEditSolutionCommand
        /// </summary>
        public IDelegateCommand DoubleEditLabSolutionCommand
        { get; set; }

        /// <summary>
        /// SelectionChangedCommand
        /// </summary>
        public IDelegateCommand SelectionChangedCommand
        { get; set; }
        #endregion

        #region command properties
        /// <summary>
        /// Lab solution list
        /// </summary>
        public ObservableCollection<NewTestSolution> LabSolutionList
        {
            get
            {
                return _labSolutionList;
            }
            set
            {
                SetPropertyValue(ref _labSolutionList, value, () => LabSolutionList);
            }
        }

        /// <summary>
        /// SelectedSolution
        /// </summary>
        public NewTestSolution SelectedLabSolution
        {
            get
            {
                return _selectedLabSolution;
            }
            set
            {
                SetPropertyValue(ref _selectedLabSolution, value, () => SelectedLabSolution);
            }
        }
        /// <summary>
        /// SelectedSolutionList
        /// </summary>
        public ObservableCollection<NewTestSolution> SelectedLabSolutionList
        {
            get
            {
                return this._selectedLabSolutionList;
            }
            set
            {
                this._selectedLabSolutionList = value;
            }
        }

        /// <summary>
        /// Can edit lab Solution or not
        /// </summary>
        public bool CanEditLabSolution
        {
            get
            {
                // SelectedLabSolution is tested first, so the list's Count is never read while
                // nothing is selected; after a refresh that returns zero rows both conditions fail
                // and edit, copy and delete are disabled.
                return SelectedLabSolution != null && LabSolutionList.Count > 0;
            }
        }

        /// <summary>
        /// 组合数据集
        /// </summary>
        public ListCollectionView GroupedSolutionList
        {
            get { return _GroupedSolutionList; }
            set
            {
                SetPropertyValue(ref this._GroupedSolutionList, value, () => this.GroupedSolutionList);
            }
        }

        /// <summary>
        /// Whether the button or dgrid is enabled(点击编辑时，由于线程的原因，在线程结束时编辑界面还没完全关闭所以需要设置按钮不可用，
        /// 当编辑界面关闭时在设置回可用的状态
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { SetPropertyValue(ref this._IsEnabled,value, () => this.IsEnabled); }
        }
        #endregion

        #region define and initial
        /// <summary>
        /// Initializes a new instance of the LabSolutionViewModel class.
        /// </summary>
        public LabSolutionViewModel()
        {
            this.RefreshCommand = new DelegateCommand(this.RefreshLabSolution);
            this.NewLabSolutionCommand = new DelegateCommand(this.NewLabSolution);
            // Edit, copy and delete share one can-execute predicate, so they always enable and
            // disable together.
            this.EditLabSolutionCommand = new DelegateCommand(this.EditLabSolution, () => this.CanEditLabSolution);
            this.CopyLabSolutionCommand = new DelegateCommand(this.CopyLabSolution, () => this.CanEditLabSolution);
            this.DeleteLabSolutionCommand = new DelegateCommand(this.DeleteLabSolution, () => this.CanEditLabSolution);
            // These typed commands receive the raw event args from the view, and their handlers
            // read the mouse device and grid from them.
            this.DoubleEditLabSolutionCommand = new DelegateCommand<MouseButtonEventArgs>(this.DoubleEditLabSolution);
            this.SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(this.SelectionChanged);
            // Returns at once because the load runs on a worker thread, so LabSolutionList is
            // still null when the constructor finishes.
            RefreshLabSolution();
        }

        #endregion

        #region Solution Event Method
        /// <summary>
        /// add system log
        /// </summary>
        /// <param name="operationTypeResxName">resource name of the operation type</param>
        /// <param name="solutionCodeTemp">solution code</param>
        public void AddSystemLog(string operationTypeResxName, string solutionCodeTemp)
        {
            // Does nothing unless system logging is switched on globally, so callers can call it
            // after every change without checking.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog sysLog = new SystemLog();
                string type = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                string module = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_LABDEVICESOLUTION");
                string opeation = LanguageHelper.Instance.GetString(operationTypeResxName);
                // The detail is the localized solution-number label followed by the code in
                // brackets, e.g. code LS-01 gives the label, a colon, three spaces and [LS-01].
                string detail = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SOLUTIONSNO") + ":   [" + solutionCodeTemp + "]";
                // The SystemLog created above is replaced by the one CreateLog returns; the last
                // argument is passed empty.
                sysLog = SystemLog.CreateLog(type, module, opeation, detail, "");
                // Log to system log
                Cal2.DataAccess.DataClass.SystemLogDAO dao = new Cal2.DataAccess.DataClass.SystemLogDAO();
                // Each call uses a new DAO and writes the entry immediately.
                dao.AddLog(sysLog);
            }
        }
        /// <summary>
        /// RefreshSolution
        /// </summary>
        private void RefreshLabSolution()
        {
            // Every call starts its own thread, so saves in quick succession can run overlapping
            // loads, and whichever assignment to LabSolutionList runs last is what stays.
            Thread thread = new Thread(() =>
            {
                try
                {
                    // The finally block clears this flag on success and on failure, so the busy
                    // state cannot stay stuck after an exception.
                    base.IsWaittingStatus = true;
                    LabSolutionList = NewTestSolutionDAO.GetLabSolutions();
                    // Sequence numbers are set on the fresh list before any UI object is built
                    // around it.
                    Cal2.Core.Services.SequencingService.SetCollectionSequence(LabSolutionList);
                    // On an empty or null result the selection and the grouped view are cleared.
                    if (LabSolutionList != null && LabSolutionList.Count > 0)
                    {
                        // The selection and the view are created on the dispatcher because the
                        // grid binds to them.
                        base.DispatcherInvoke(() =>
                        {
                            //show the first one
                            SelectedLabSolution = LabSolutionList[0];
                            GroupedSolutionList = new ListCollectionView(LabSolutionList);
                            // Position -1 leaves the new view with no current item, so building it
                            // does not move the grid's selection.
                            GroupedSolutionList.MoveCurrentToPosition(-1);
                            // Groups by the nested path CurrentSolutionType.Description, so rows
                            // whose type descriptions are equal appear under one header.
                            GroupedSolutionList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentSolutionType.Description")); 
                        });

                    }
                    else
                    {
                        // An empty or null result also empties the multi-selection, so a later
                        // delete has nothing stale to act on.
                        base.DispatcherInvoke(() =>
                        {
                            SelectedLabSolution = null;
                            SelectedLabSolutionList.Clear();
                            GroupedSolutionList = null;
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Error reporting is sent to the dispatcher like the other UI work in this
                    // method.
                    base.DispatcherInvoke(() =>
                    {
                        ExceptionHelper.HandleException(ex);
                    });
                }
                finally
                {
                    base.IsWaittingStatus = false;
                }
            });
            // A background thread does not keep the process alive when the application shuts down.
            thread.IsBackground = true;
            // Called before Start so the worker runs with the culture that LanguageHelper applies
            // from its first line.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// New Solution
        /// </summary>
        private void NewLabSolution()
        {
            try
            {
                // Flattens classifications into pairs of class ID and type, keeping only types
                // that support calibration; a classification with none adds nothing.
                var uutTypeList = from c in UUTTypeHelper.UUTClassificationList
                                  from u in c.UUTTypeList //a UUTClassification has n (n>=0) UUTTypes
                                  where u.SupportCalibration == true
                                  select new { ClassID = c.ClassID, u = u };

                // The query is deferred, so Count, Distinct and ElementAt below each enumerate
                // UUTClassificationList again.
                if (uutTypeList == null || uutTypeList.Count() == 0)
                    return;
                // Class IDs in first-seen order without repeats; e.g. pairs with IDs 3, 3, 5 give
                // 3 and 5.
                var classes = uutTypeList.Select(c => c.ClassID).Distinct();

                // The first class sets the default type; with IDs 3 and 5 the default is 3, and
                // the dialog below then asks the user because there are two classes.
                TestSolutionType st = TestSolutionType.Parse(classes.ElementAt(0));
                // An ID that does not map to a known solution type ends the command without any
                // message.
                if (st.IsUnknown())
                    return;
                NewTestSolution solution = new NewTestSolution()
                {
                    SolutionType = st.ID
                };

                bool? vshowDialog = null;
                // The type dialog is shown only when more than one class qualifies; cancelling it
                // ends the command before the definition dialog opens.
                if (classes.Count() > 1)
                {
                    NewTestSolutionTypeViewModel viewModel = new NewTestSolutionTypeViewModel();
                    vshowDialog = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_SelectTestSolutionTypeView", viewModel);
                    if (vshowDialog == true && vshowDialog.Value)
                    {
                        solution.SolutionType = viewModel.SelectedSolutionType.ID;
                    }
                    else
                    {
                        return;
                    }
                }
                NewTestSolutionDefinitionView defview = new NewTestSolutionDefinitionView(solution,true);
                var showDialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", defview);
                // Only an explicit true result refreshes and logs; false or a closed dialog (null)
                // changes nothing here.
                if (showDialogResult == true && showDialogResult.Value)
                {
                    RefreshLabSolution();
                    // The code is read from the dialog after it closes, so the log records the
                    // code as saved.
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", defview.SolutionCode);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Edit Solution
        /// </summary>
        private void EditLabSolution()
        {
            try
            {
                // The dialog gets the record fetched by ID, not the grid row; the grid shows
                // changes only after the refresh below.
                NewTestSolution solution =
                    NewTestSolutionDAO.GetTestSolutionByID(SelectedLabSolution.ID);
                NewTestSolutionDefinitionView defview = new NewTestSolutionDefinitionView(solution,true);
                var showDialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", defview);
                if (showDialogResult == true && showDialogResult.Value)
                {
                    RefreshLabSolution();
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", defview.SolutionCode);
                }
            }
            catch (Exception ex)
            {
                // With nothing selected the ID lookup above throws, and the exception is reported
                // here.
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Copy Solution
        /// </summary>
        private void CopyLabSolution()
        {
            try
            {
                // The DAO builds the copy from the selected ID; saving it is logged as a new
                // record, not an edit.
                NewTestSolution solutionCopy = NewTestSolutionDAO.CopyTestSolutionByID(SelectedLabSolution.ID);
                NewTestSolutionDefinitionView defview = new NewTestSolutionDefinitionView(solutionCopy,true);
                var showDialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", defview);
                if (showDialogResult == true && showDialogResult.Value) //刷新列表视图
                {
                    RefreshLabSolution();
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", defview.SolutionCode);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Delete Solution
        /// </summary>
        private void DeleteLabSolution()
        {
            try
            {
                // Any answer other than Yes cancels the command before anything is deleted.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != System.Windows.MessageBoxResult.Yes)
                    return;
                // Deletes every row in the multi-selection, not only SelectedLabSolution; a false
                // result skips that item's log entry and the loop continues.
                foreach (var selectItem in SelectedLabSolutionList)
                {
                    if (NewTestSolutionDAO.DeleteLabDevice(selectItem.ID))
                    {
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", selectItem.Code);
                    }
                }
                // One refresh after the whole batch; an exception during the loop jumps to the
                // catch, so no refresh runs.
                RefreshLabSolution();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// DoubleEditSolution
        /// </summary>
        /// <param name="e"></param>
        private void DoubleEditLabSolution(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or on a column header are marked handled and do not
            // open the editor.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            // Otherwise the current row is edited, using the same path as the edit command.
            if (SelectedLabSolution != null)
            {
                this.EditLabSolution();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Selection changed event
        /// </summary>
        /// <param name="e">event args</param>
        private void SelectionChanged(SelectionChangedEventArgs e)
        {
            try
            {
                // The whole selection is rebuilt from the grid's SelectedItems, not just from the
                // added items, so rows removed from the selection also disappear from the list.
                if (e.AddedItems != null)
                {
                    if (SelectedLabSolutionList != null)
                        SelectedLabSolutionList.Clear();
                    foreach (NewTestSolution item in (e.Source as DataGrid).SelectedItems)
                    {
                        SelectedLabSolutionList.Add(item);
                    }
                }
                // E.g. zero or two selected rows give false, and exactly one gives true.
                IsEnabled = true;
                if (!(SelectedLabSolutionList.Count == 1))
                {
                    IsEnabled = false;
                }
            }
            catch
            {
            }
        }
        #endregion


        /// <summary>
        /// Backing field for a visibility flag that SetAuthoritys turns on.
        /// </summary>
        private bool _IsShowNew;
        /// <summary>
        /// IsShowNew Property
        /// </summary>
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set
            {
                // Unlike the properties above, the name is passed here as a string literal, so it
                // has to be kept in step with the property name by hand.
                SetPropertyValue(ref _IsShowNew, value, "IsShowNew");
            }
        }

        private bool _IsShowEdit;
        /// <summary>
        /// IsShowEdit Property
        /// </summary>
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set
            {
                SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit");
            }
        }

        private bool _IsShowDelete;
        /// <summary>
        /// IsShowDelete Property
        /// </summary>
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set
            {
                SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete");
            }
        }

        /// <summary>
        /// SetAuthoritys
        /// </summary>
        public override void SetAuthoritys()
        {
            // All three flags are set to true unconditionally, so the new, edit and delete buttons
            // are always shown.
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }
    }
}
