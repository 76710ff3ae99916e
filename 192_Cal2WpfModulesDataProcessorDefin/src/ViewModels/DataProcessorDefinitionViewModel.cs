/*
 * Lists data processor definitions and lets the user add, edit or delete them, where delete only
 * flags the item and saves it. Loading runs on a background thread at construction and after each
 * successful dialog or delete: the DAO result replaces the list, is sequenced, and its first item
 * becomes the selection. Add and edit open the same dialog through the imported visualizer with a
 * NewDataProcessorDefinitionViewModel. Edit hands the dialog the selected object itself. Edit and
 * delete are enabled only while the list holds at least one item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.DataAccess.Config;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.DataProcessorDefinitions.ViewModels
{
    [ExportViewModel("Cal2ModuleConfigDataProcessorVM")]
    public class DataProcessorDefinitionViewModel : ModuleViewModel
    {
        ObservableCollection<DataProcessorDefinition> _DataProcessorDefinitionList;
        DataProcessorDefinition _SelectedDataProcessorDefinition;

        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand NewCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }

        public ObservableCollection<DataProcessorDefinition> DataProcessorDefinitionList
        {
            get { return _DataProcessorDefinitionList; }
            set
            {
                SetPropertyValue(ref _DataProcessorDefinitionList, value, "DataProcessorDefinitionList");
            }
        }

        public DataProcessorDefinition SelectedDataProcessorDefinition
        {
            get { return _SelectedDataProcessorDefinition; }
            set
            {
                SetPropertyValue(ref _SelectedDataProcessorDefinition, value, "SelectedDataProcessorDefinition");
            }
        }

        /// <summary>
        /// Shared by EditCommand and DeleteCommand; false while the list is null, as before the
        /// first load finishes, or empty.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return DataProcessorDefinitionList != null && DataProcessorDefinitionList.Count > 0;
            }
        }

        /// <summary>
        /// 刷新数据处理程序
        /// </summary>
        public void Refresh()
        {
            // Delegates to the full reload, so the refresh button and the post-dialog reloads take
            // the same path.
            RefreshNewTestProgram();
        }

        /// <summary>
        /// 刷新数据处理程序列表
        /// </summary>
        public void RefreshNewTestProgram()
        {
            // The load runs on a new thread, so callers, including the constructor, return before
            // the list is replaced.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // The waiting flag covers the whole load; the finally block clears it whether
                    // the DAO call succeeds or throws.
                    IsWaittingStatus = true;
                    DataProcessorDefinitionList = DataProcessorDefinitionDAO.GetAllDataProcessors();
                    // Sequencing is applied to the freshly loaded collection before anything is
                    // selected from it.
                    SequencingService.SetCollectionSequence(DataProcessorDefinitionList);
                    // A null or empty result leaves the previous selection in place.
                    if (DataProcessorDefinitionList != null && DataProcessorDefinitionList.Count > 0)
                        SelectedDataProcessorDefinition = DataProcessorDefinitionList[0];
                }
                catch (Exception ex)
                {
                    // If the DAO call throws, the assignment never happens and the old list stays
                    // bound.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // A background thread does not keep the process running when the application exits.
            thread.IsBackground = true;
            // Called before Start, while the thread can still be configured.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// Filled by MEF composition after construction. The constructor's Refresh does not use it,
        /// but the add and edit dialogs do.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        public DataProcessorDefinitionViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(NewTestProgram);
            EditCommand = new DelegateCommand(EditTestProgram, () => CanEdit);
            DeleteCommand = new DelegateCommand(DeleteTestProgram, () => CanEdit);
            // Receives the mouse event arguments from the view, so the handler can inspect what
            // was clicked.
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditTestProgram);
            Refresh();
        }

        /// <summary>
        /// 添加数据处理程序
        /// </summary>
        void NewTestProgram()
        {
            try
            {
                // DataProgram is left empty, which makes the dialog view model treat this as a new
                // definition; new items start enabled.
                DataProcessorDefinition dpd = new DataProcessorDefinition { IsEnable = true };
                NewDataProcessorDefinitionViewModel viewModel = new NewDataProcessorDefinitionViewModel(dpd);
                var result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewDataProcessorView", viewModel);
                // ShowDialog returns a nullable bool; only an explicit true, raised by a
                // successful save, triggers a reload, so cancel or close leaves the list
                // untouched.
                if (result.HasValue && result.Value == true)
                {
                    RefreshNewTestProgram();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑数据处理程序
        /// </summary>
        void EditTestProgram()
        {
            try
            {
                // The dialog view model keeps this same instance rather than a copy.
                NewDataProcessorDefinitionViewModel viewModel = new NewDataProcessorDefinitionViewModel(SelectedDataProcessorDefinition);
                var result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewDataProcessorView", viewModel);
                if (result.HasValue && result.Value == true)
                {
                    RefreshNewTestProgram();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除数据处理程序
        /// </summary>
        void DeleteTestProgram()
        {
            try
            {
                // Any answer other than Yes returns before the item is touched.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION",
                    "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;
                // Deletion is a flag saved through the same Save used for add and edit; the list
                // reloads only if Save returns true.
                SelectedDataProcessorDefinition.IsDelete = true;
                if (DataProcessorDefinitionDAO.Save(SelectedDataProcessorDefinition))
                    RefreshNewTestProgram();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 双击事件
        /// </summary>
        public void DoubleEditTestProgram(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or a column header are swallowed without opening
            // the editor.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            // With no selection the event is left unhandled and nothing opens.
            if (null != SelectedDataProcessorDefinition)
            {
                EditTestProgram();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Visibility flags for the three actions; they stay false until SetAuthoritys runs.
        /// </summary>
        bool _IsShowNew;
        bool _IsShowEdit;
        bool _IsShowDelete;

        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set
            {
                SetPropertyValue(ref _IsShowNew, value, "IsShowNew");

            }
        }
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set
            {
                SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit");
            }
        }
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set
            {
                SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete");
            }
        }

        /// <summary>
        /// Grants all three actions unconditionally.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }
    }
}
