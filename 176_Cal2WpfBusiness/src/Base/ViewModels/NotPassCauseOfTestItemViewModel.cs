/*
 * Backs a dialog for editing the ordered list of not-pass causes tied to one UUT class, UUT type
 * and calibration item code. When the grid raises its loaded event, the view model keeps that
 * DataGrid and loads the list on a worker task. Selection events rebuild SelectedNotPassCauses,
 * which gates the insert, move and delete commands. Every add, insert, move and delete edits
 * NotPassCauses in place and then passes it to SequencingService.SetCollectionSequence. OK writes
 * the whole list back through the DAO and closes with true only when the save succeeds, while
 * Cancel closes with false without saving.
 */
using Cal2.DataAccess.DataClass;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Extensions;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Business.Base.ViewModels {
    public class NotPassCauseOfTestItemViewModel : ViewModel {
        #region fields
        /// <summary>
        /// The three key values are fixed at construction and used for both the load and the save,
        /// so the dialog reads and writes the same set of causes.
        /// </summary>
        private int _UUTClassID;
        private int _UUTTypeID;
        private string _ItemCode;
        private ObservableCollection<NotPassCauseOfCalibrationItem> _NotPassCauses;
        private NotPassCauseOfCalibrationItem _SelectedNotPassCause;
        private ObservableCollection<NotPassCauseOfCalibrationItem> _SelectedNotPassCauses;
        /// <summary>
        /// Set only by NotPassCausesLoaded; Add and Insert use it to put the new row's cell into
        /// edit mode, so they depend on the grid having loaded first.
        /// </summary>
        private DataGrid _NotPassCausesDataGrid;
        #endregion

        #region commands
        public IDelegateCommand FormLoadedCommand { get; private set; }

        public IDelegateCommand NotPassCausesLoadedCommand { get; private set; }

        public IDelegateCommand SelectionChangedCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand InsertCommand { get; private set; }

        public IDelegateCommand MoveDownCommand { get; private set; }

        public IDelegateCommand MoveUpCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region properties
        /// <summary>
        /// 不合格原因
        /// </summary>
        public ObservableCollection<NotPassCauseOfCalibrationItem> NotPassCauses { get { return _NotPassCauses; } set { SetPropertyValue(ref _NotPassCauses, value, () => NotPassCauses); } }

        /// <summary>
        /// 选择不合格原因
        /// </summary>
        public NotPassCauseOfCalibrationItem SelectedNotPassCause { get { return _SelectedNotPassCause; } set { SetPropertyValue(ref _SelectedNotPassCause, value, () => SelectedNotPassCause); } }

        /// <summary>
        /// 选择项目
        /// </summary>
        public ObservableCollection<NotPassCauseOfCalibrationItem> SelectedNotPassCauses { get { return _SelectedNotPassCauses; } set { SetPropertyValue(ref _SelectedNotPassCauses, value, () => SelectedNotPassCauses); } }

        /// <summary>
        /// 是否选择不合格原因
        /// </summary>
        public bool HasSelectedNotPassCause { get { return SelectedNotPassCauses != null && SelectedNotPassCauses.Count > 0; } }
        #endregion

        #region ctors
        /// <summary>
        /// Convenience overload that takes the class and type IDs from the UUT configuration and
        /// the item code from the test result item.
        /// </summary>
        public NotPassCauseOfTestItemViewModel(UUTConfiguration dutConfiguration, TestResultItemBase testResultItem) : this(dutConfiguration.UUTClassID, dutConfiguration.UUTTypeID, testResultItem.CalibrationItemCode) {
        }

        public NotPassCauseOfTestItemViewModel(int uutClassID, int uutTypeID, string itemCode) {
            FormLoadedCommand = new DelegateCommand(FormLoaded);
            NotPassCausesLoadedCommand = new DelegateCommand<RoutedEventArgs>(NotPassCausesLoaded);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            OKCommand = new DelegateCommand(OK);
            AddCommand = new DelegateCommand(Add);
            // These four commands can run only while at least one row is selected, as reported by
            // HasSelectedNotPassCause.
            InsertCommand = new DelegateCommand(Insert, () => HasSelectedNotPassCause);
            MoveDownCommand = new DelegateCommand(MoveDown, () => HasSelectedNotPassCause);
            MoveUpCommand = new DelegateCommand(MoveUp, () => HasSelectedNotPassCause);
            DeleteCommand = new DelegateCommand(Delete, () => HasSelectedNotPassCause);
            CancelCommand = new DelegateCommand(Cancel);
            this._UUTClassID = uutClassID;
            this._UUTTypeID = uutTypeID;
            this._ItemCode = itemCode;
        }

        /// <summary>
        /// 通过指定定义获取相关项目
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<NotPassCauseOfCalibrationItem> GetNotPassCauseOfCalibrationItems() {
            // Wraps the DAO result in a new ObservableCollection, so the grid binds to a fresh
            // collection each time the list is loaded.
            ObservableCollection<NotPassCauseOfCalibrationItem> notPassCauses = new ObservableCollection<NotPassCauseOfCalibrationItem>(NotPassCauseOfCalibrationItemDAO.GetData(_UUTClassID, _UUTTypeID, _ItemCode));
            return notPassCauses;
        }
        #endregion

        #region loaded
        private void FormLoaded() {
        }

        /// <summary>
        /// The grid's loaded event is the point at which the list is first fetched; the constructor
        /// loads nothing.
        /// </summary>
        private void NotPassCausesLoaded(RoutedEventArgs e) {
            _NotPassCausesDataGrid = e.OriginalSource as DataGrid;
            Refresh();
        }

        /// <summary>
        /// Rebuilds the selection by walking NotPassCauses and keeping the rows the grid reports as
        /// selected, so SelectedNotPassCauses follows list order rather than click order; MoveUp
        /// and MoveDown rely on that order.
        /// </summary>
        private void SelectionChanged(SelectionChangedEventArgs e) {
            SelectedNotPassCauses = new ObservableCollection<NotPassCauseOfCalibrationItem>();
            var selectedItems = (e.Source as DataGrid).SelectedItems;
            foreach (var item in NotPassCauses) {
                if (selectedItems.Contains(item)) {
                    SelectedNotPassCauses.Add(item);
                }
            }
        }
        #endregion

        #region methods
        private void Refresh() {
            // The DAO read runs on a worker task, and the continuation handles both the failed and
            // the successful outcome.
            Task.Factory.StartNew(() => GetNotPassCauseOfCalibrationItems()).ContinueWith(t => {
                // On a failed load the base exception's message is shown and the dialog is closed
                // with false through the application dispatcher, so no list is left to edit.
                if (t.IsFaulted) {
                    MessageBox.Show(t.Exception.GetBaseException().Message);
                    Application.Current.Dispatcher.Invoke(new Action(() => RaiseCloseRequest(false)));
                    return;
                }
                NotPassCauses = t.Result;
                // A null or empty result is still assigned, but it is not passed to the sequencing
                // service.
                if (NotPassCauses != null && NotPassCauses.Count > 0) {
                    SequencingService.SetCollectionSequence(NotPassCauses);
                }
            });
        }

        public void OK() {
            // When Save returns false the dialog stays open with the edited list intact.
            if (NotPassCauseOfCalibrationItemDAO.Save(_UUTClassID, _UUTTypeID, _ItemCode, NotPassCauses)) {
                RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// Appends a blank cause at the end, selects it and opens its second column for editing.
        /// </summary>
        private void Add() {
            NotPassCauseOfCalibrationItem newIndex = new NotPassCauseOfCalibrationItem();
            NotPassCauses.Add(newIndex);
            SequencingService.SetCollectionSequence(NotPassCauses);
            Keyboard.ClearFocus();
            SelectedNotPassCause = newIndex;
            SetNotPassCauseIsEditing(newIndex, true);
        }

        private void Insert() {
            // The new cause takes the index of SelectedNotPassCause, so it lands directly above
            // that row and pushes it down by one; with rows A, B, C and B selected, the list
            // becomes A, new, B, C.
            int index = NotPassCauses.IndexOf(SelectedNotPassCause);
            NotPassCauseOfCalibrationItem newIndex = new NotPassCauseOfCalibrationItem();
            NotPassCauses.Insert(index, newIndex);
            SequencingService.SetCollectionSequence(NotPassCauses);
            Keyboard.ClearFocus();
            SelectedNotPassCause = newIndex;
            SetNotPassCauseIsEditing(newIndex, true);
        }

        /// <summary>
        /// Walks the selection from last to first; count is how many selected rows were already
        /// handled, so a row moves only if the rows below it leave room. With rows A to E and D, E
        /// selected, E at index 4 fails 5 + 0 &lt; 5 and D at index 3 fails 4 + 1 &lt; 5, so the
        /// block stays put. With B, C selected, C goes from 2 to 3, then B from 1 to 2, giving A,
        /// D, B, C, E.
        /// </summary>
        private void MoveDown() {
            int count = 0;
            for (int i = SelectedNotPassCauses.Count - 1; i >= 0; i--) {
                NotPassCauseOfCalibrationItem notPassCause = SelectedNotPassCauses[i];
                int currentIndex = NotPassCauses.IndexOf(notPassCause);
                int targetIndex = currentIndex + 1;
                if (targetIndex + count < NotPassCauses.Count) {
                    NotPassCauses.Move(currentIndex, targetIndex);
                }
                count++;
            }
            SequencingService.SetCollectionSequence(NotPassCauses);
        }

        /// <summary>
        /// Mirror of MoveDown, walking the selection first to last; with A and B selected, A at
        /// index 0 fails -1 - 0 &gt;= 0 and B at index 1 fails 0 - 1 &gt;= 0, so a block already at
        /// the top does not move.
        /// </summary>
        private void MoveUp() {
            int count = 0;
            for (int i = 0; i < SelectedNotPassCauses.Count; i++) {
                NotPassCauseOfCalibrationItem notPassCause = SelectedNotPassCauses[i];
                int currentIndex = NotPassCauses.IndexOf(notPassCause);
                int targetIndex = currentIndex - 1;
                if (targetIndex - count >= 0) {
                    NotPassCauses.Move(currentIndex, targetIndex);
                }
                count++;
            }
            SequencingService.SetCollectionSequence(NotPassCauses);
        }

        private void Delete() {
            // Removes each selected cause from the list only; nothing is written to storage until
            // OK saves the list.
            for (int i = SelectedNotPassCauses.Count - 1; i >= 0; i--) {
                NotPassCauseOfCalibrationItem notPassCause = SelectedNotPassCauses[i];
                NotPassCauses.Remove(notPassCause);
            }
            SequencingService.SetCollectionSequence(NotPassCauses);
        }

        private void Cancel() {
            RaiseCloseRequest(false);
        }

        private void SetNotPassCauseIsEditing(NotPassCauseOfCalibrationItem notPassCause, bool isEditing) {
            // Nothing happens if the item is not yet a row in the grid or the cell for it cannot
            // be obtained.
            int rowIndex = _NotPassCausesDataGrid.Items.IndexOf(notPassCause);
            if (rowIndex >= 0) {
                // Column index 1 is the cell put into edit mode for a new cause.
                int coulmnIndex = 1;
                DataGridCell cell = _NotPassCausesDataGrid.GetCell(rowIndex, coulmnIndex);
                if (cell != null) {
                    cell.IsEditing = isEditing;
                }
            }
        }
        #endregion
    }
}
