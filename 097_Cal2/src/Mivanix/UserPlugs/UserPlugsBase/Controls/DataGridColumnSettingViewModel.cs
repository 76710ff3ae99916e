/*
 * Runs a dialog where the user splits grid columns into a shown list and a hidden list and orders
 * the shown ones, by buttons or by dragging rows. The constructor splits the passed configs by
 * Visible, sorts the shown ones by DisplayIndex and numbers both lists from 1. Every later change
 * moves the same config objects between DisplayColumns and HiddenColumns and then calls
 * ColumnResort, which renumbers and replaces both collections. Selection changes drive the Enable
 * flags the buttons bind to. OK writes Visible from list membership and closes the window with
 * DialogResult true; Cancle closes it with false.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
namespace Cal2.UserPlugs.UserPlugsBase.Controls
{
    /// <summary>
    /// 控制項欄位顯示排序設定
    /// </summary>
    public class DataGridColumnSettingViewModel : SimpleViewModel
    {

        /// <summary>
        /// The list passed to the constructor; the same objects appear in DisplayColumns and
        /// HiddenColumns, so edits made through those lists also change these entries.
        /// </summary>
        private List<DataGridColumnConfig> _Columns;
        public List<DataGridColumnConfig> Columns
        {
            get
            {
                return _Columns;
            }
            set
            {
                SetPropertyValue(ref _Columns, value, () => Columns);
            }
        }

        private ObservableCollection<DataGridColumnConfig> _DisplayColumns = new ObservableCollection<DataGridColumnConfig>();
        public ObservableCollection<DataGridColumnConfig> DisplayColumns
        {
            get { return _DisplayColumns; }
            set
            {
                SetPropertyValue(ref _DisplayColumns, value, () => DisplayColumns);
            }
        }

        private ObservableCollection<DataGridColumnConfig> _HiddenColumns = new ObservableCollection<DataGridColumnConfig>();
        public ObservableCollection<DataGridColumnConfig> HiddenColumns
        {
            get { return _HiddenColumns; }
            set
            {
                SetPropertyValue(ref _HiddenColumns, value, () => HiddenColumns);
            }
        }

        private DataGridColumnConfig _SelectedHiddenColumn;
        public DataGridColumnConfig SelectedHiddenColumn
        {
            get
            {
                return _SelectedHiddenColumn;
            }
            set
            {
                SetPropertyValue(ref _SelectedHiddenColumn, value, () => SelectedHiddenColumn);
            }
        }

        private DataGridColumnConfig _SelectedDisplayColumn;
        public DataGridColumnConfig SelectedDisplayColumn
        {
            get
            {
                return _SelectedDisplayColumn;
            }
            set
            {
                // When SetPropertyValue returns true for a new selection, the move-up and
                // move-down flags are recomputed from its position in DisplayColumns.
                if (SetPropertyValue(ref _SelectedDisplayColumn, value, () => SelectedDisplayColumn))
                {
                    ChangeMoveUpEnable();
                    ChangeMoveDownEnable();
                }
            }
        }

        private bool _EnableDeleteHiddenColumn = false;
        public bool EnableDeleteHiddenColumn
        {
            get
            {
                return _EnableDeleteHiddenColumn;
            }

            set
            {
                SetPropertyValue(ref _EnableDeleteHiddenColumn, value, () => EnableDeleteHiddenColumn);
            }
        }

        private bool _EnableDeleteDiaplayColumn = false;
        public bool EnableDeleteDiaplayColumn
        {
            get
            {
                return _EnableDeleteDiaplayColumn;
            }

            set
            {
                SetPropertyValue(ref _EnableDeleteDiaplayColumn, value, () => EnableDeleteDiaplayColumn);
            }
        }

        private bool _EnableMoveUp = false;
        public bool EnableMoveUp
        {
            get
            {
                return _EnableMoveUp;
            }

            set
            {
                SetPropertyValue(ref _EnableMoveUp, value, () => EnableMoveUp);
            }
        }

        private bool _EnableMoveDown = false;
        public bool EnableMoveDown
        {
            get
            {
                return _EnableMoveDown;
            }

            set
            {
                SetPropertyValue(ref _EnableMoveDown, value, () => EnableMoveDown);
            }
        }

        /// <summary>
        /// True only while a row has been recorded as the drag source and the left button is still
        /// held; set by MouseMove and cleared on button release, release of the button during a
        /// move, or mouse leave.
        /// </summary>
        private bool _IsDragging;
        public bool IsDragging
        {
            get
            {
                return _IsDragging;
            }

            set
            {
                SetPropertyValue(ref _IsDragging, value, () => IsDragging);
            }
        }


        /// <summary>
        /// The config of the row pressed last; stays unchanged when the press landed on an editing
        /// row, a text box or outside any row.
        /// </summary>
        private DataGridColumnConfig _DraggedColumnConfig;
        public DataGridColumnConfig DraggedColumnConfig
        {
            get
            {
                return _DraggedColumnConfig;
            }

            set
            {
                SetPropertyValue(ref _DraggedColumnConfig, value, () => DraggedColumnConfig);
            }
        }

        public IDelegateCommand SelectedHiddenColumnChangeCommand { get; private set; }
        public IDelegateCommand SelectedDisplayColumnChangeCommand { get; private set; }
        public IDelegateCommand DeleteHiddenColumnCommand { get; private set; }
        public IDelegateCommand DeleteDisplayColumnCommand { get; private set; }
        public IDelegateCommand ColumnDisplayIndexMoveUpCommand { get; private set; }
        public IDelegateCommand ColumnDisplayIndexMoveDownCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand PreviewMouseLeftButtonDownCommand { get; private set; }
        public IDelegateCommand MouseLeftButtonUpCommand { get; private set; }
        public IDelegateCommand MouseMoveCommand { get; private set; }
        public IDelegateCommand MouseLeaveCommand { get; private set; }
        /// <summary>
        /// Hidden columns keep their input order; shown columns are sorted by DisplayIndex before
        /// renumbering, e.g. shown DisplayIndex values 5, 2, 9 are ordered as 2, 5, 9 and become 1,
        /// 2, 3. The columns argument must not be null, since Where runs over it.
        /// </summary>
        public DataGridColumnSettingViewModel(List<DataGridColumnConfig> columns)
        {
            Columns = columns;
            HiddenColumns = new ObservableCollection<DataGridColumnConfig>(Columns.Where(column => !column.Visible));
            DisplayColumns = new ObservableCollection<DataGridColumnConfig>(Columns.Where(column => column.Visible).OrderBy(column => column.DisplayIndex));
            ColumnResort();
            ResetCommand = new DelegateCommand(Reset);
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancle);
            SelectedHiddenColumnChangeCommand = new DelegateCommand(SelectedHiddenColumnChange);
            SelectedDisplayColumnChangeCommand = new DelegateCommand(SelectedDisplayColumnChange);
            DeleteHiddenColumnCommand = new DelegateCommand(DeleteHiddenColumn);
            DeleteDisplayColumnCommand = new DelegateCommand(DeleteDisplayColumn);
            ColumnDisplayIndexMoveUpCommand = new DelegateCommand(ColumnDisplayIndexMoveUp);
            ColumnDisplayIndexMoveDownCommand = new DelegateCommand(ColumnDisplayIndexMoveDown);
            PreviewMouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(PreviewMouseLeftButtonDown);
            MouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUp);
            MouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMove);
            MouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeave);
        }


        /// <summary>
        /// 選擇未顯示欄位
        /// </summary>
        private void SelectedHiddenColumnChange()
        {
            // Each call toggles IsSelected on the current hidden item, building a multi-selection;
            // the show button stays enabled while at least one hidden column is marked. Exceptions
            // are caught and ignored, leaving the flag as it was.
            try
            {
                if (SelectedHiddenColumn != null)
                {
                    SelectedHiddenColumn.IsSelected = !SelectedHiddenColumn.IsSelected;
                }
                EnableDeleteHiddenColumn = HiddenColumns != null && HiddenColumns.Count > 0 && HiddenColumns.FirstOrDefault(column => column.IsSelected) != null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 選擇顯示欄位
        /// </summary>
        private void SelectedDisplayColumnChange()
        {
            //判斷是否選擇了可刪除欄位，未選擇時Button不可用
            try
            {
                EnableDeleteDiaplayColumn = SelectedDisplayColumn != null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 刪除未顯示欄位
        /// </summary>
        private void DeleteHiddenColumn()
        {
            try
            {
                if (HiddenColumns != null && HiddenColumns.Count > 0 && HiddenColumns.FirstOrDefault(column => column.IsSelected) != null)
                {
                    // ToList takes a copy so HiddenColumns can be changed inside the loop;
                    // enumerating an ObservableCollection while removing from it throws. Marked
                    // columns are appended to the end of DisplayColumns in their hidden-list
                    // order.
                    var selectdItems = HiddenColumns.Where(column => column.IsSelected).ToList();
                    foreach (var item in selectdItems)
                    {
                        HiddenColumns.Remove(item);
                        // Clearing the mark keeps the column from counting as selected if it is
                        // later hidden again.
                        item.IsSelected = false;
                        DisplayColumns.Add(item);
                    }
                    EnableDeleteHiddenColumn = false;
                    ColumnResort();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 刪除顯示欄位
        /// </summary>
        private void DeleteDisplayColumn()
        {
            try
            {
                if (SelectedDisplayColumn != null)
                {
                    // The selected shown column goes to the end of HiddenColumns; adding and
                    // removing happen before the selection is cleared, because both calls read
                    // SelectedDisplayColumn.
                    HiddenColumns.Add(SelectedDisplayColumn);
                    DisplayColumns.Remove(SelectedDisplayColumn);
                    SelectedDisplayColumn = null;
                    EnableDeleteDiaplayColumn = false;
                    ColumnResort();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// DisplayIndex重新排列
        /// </summary>
        public void ColumnResort()
        {
            // Numbers each list 1..n in its current order, e.g. hidden [X, Y] gets 1, 2 and shown
            // [A, B, C] gets 1, 2, 3. New collections are built and assigned through the property
            // setters; the items are the same objects, so IndexOf and SelectedDisplayColumn still
            // find them. An empty list is left as it is.
            try
            {
                if (HiddenColumns != null && HiddenColumns.Count > 0)
                {
                    ObservableCollection<DataGridColumnConfig> hiddenColumns = new ObservableCollection<DataGridColumnConfig>();
                    int displayIndex = 1;
                    foreach (var item in HiddenColumns)
                    {
                        item.DisplayIndex = displayIndex;
                        hiddenColumns.Add(item);
                        displayIndex++;
                    }
                    HiddenColumns = hiddenColumns;
                }
                if (DisplayColumns != null && DisplayColumns.Count > 0)
                {
                    ObservableCollection<DataGridColumnConfig> displayColumns = new ObservableCollection<DataGridColumnConfig>();
                    int displayIndex = 1;
                    foreach (var item in DisplayColumns)
                    {
                        item.DisplayIndex = displayIndex;
                        displayColumns.Add(item);
                        displayIndex++;
                    }
                    DisplayColumns = displayColumns;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 調整顯示欄位顯示位置
        /// </summary>
        private void ColumnDisplayIndexMoveUp()
        {
            try
            {
                if (SelectedDisplayColumn != null)
                {
                    int index = DisplayColumns.IndexOf(SelectedDisplayColumn);
                    // Index 0 (already first) or -1 (not in the list) leaves the order unchanged.
                    if (index <= 0)
                        return;
                    var item = SelectedDisplayColumn;
                    DisplayColumns.Remove(SelectedDisplayColumn);
                    // Removing first shifts later items down by one, so inserting at index - 1
                    // puts the item one place earlier: [A, B, C] with C at 2 becomes [A, B], then
                    // [A, C, B].
                    DisplayColumns.Insert(index - 1, item);
                    SelectedDisplayColumn = item;
                    ColumnResort();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 調整顯示欄位顯示位置
        /// </summary>
        private void ColumnDisplayIndexMoveDown()
        {
            try
            {
                if (SelectedDisplayColumn != null)
                {
                    int index = DisplayColumns.IndexOf(SelectedDisplayColumn);
                    // Nothing happens for a column not in the list or already last.
                    if (index < 0 || index == DisplayColumns.Count - 1)
                        return;
                    var item = SelectedDisplayColumn;
                    DisplayColumns.Remove(SelectedDisplayColumn);
                    // After removal, index + 1 is one place later: [A, B, C] with A at 0 becomes
                    // [B, C], then [B, A, C].
                    DisplayColumns.Insert(index + 1, item);
                    SelectedDisplayColumn = item;
                    ColumnResort();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enabled only for a selected column that is in DisplayColumns and not first; called from
        /// the SelectedDisplayColumn setter.
        /// </summary>
        private void ChangeMoveUpEnable()
        {
            try
            {
                bool moveUpEnable = true;
                if (SelectedDisplayColumn != null)
                {
                    int index = DisplayColumns.IndexOf(SelectedDisplayColumn);
                    if (index <= 0)
                        moveUpEnable = false;
                }
                else
                    moveUpEnable = false;
                EnableMoveUp = moveUpEnable;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enabled only for a selected column that is in DisplayColumns and not last, mirroring the
        /// checks in ColumnDisplayIndexMoveDown.
        /// </summary>
        private void ChangeMoveDownEnable()
        {
            try
            {
                bool moveDownEnable = true;
                if (SelectedDisplayColumn != null)
                {
                    int index = DisplayColumns.IndexOf(SelectedDisplayColumn);
                    if (index < 0 || index == DisplayColumns.Count - 1)
                        moveDownEnable = false;
                }
                else
                    moveDownEnable = false;
                EnableMoveDown = moveDownEnable;
            }
            catch (Exception)
            {
            }
        }
        #region Button命令

        /// <summary>
        /// 重置
        /// </summary>
        private void Reset()
        {
        }

        /// <summary>
        /// Visible is written only here, from the list each column ended in; DisplayIndex was
        /// already set by ColumnResort. DialogResult is set to true before Close so the code that
        /// showed the window sees the dialog as accepted.
        /// </summary>
        private void OK()
        {
            foreach (var item in DisplayColumns)
            {
                item.Visible = true;
            }
            foreach (var item in HiddenColumns)
            {
                item.Visible = false;
            }
            MyViewWindow.DialogResult = true;
            MyViewWindow.Close();
        }

        /// <summary>
        /// Leaves Visible untouched, but list moves and DisplayIndex renumbering already made on
        /// the shared column objects are not undone here.
        /// </summary>
        private void Cancle()
        {
            MyViewWindow.DialogResult = false;
            MyViewWindow.Close();
        }
        #endregion

        private void PreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Hit-tests the point under the pointer and climbs to the containing DataGridRow; a
            // press outside any row, or on a row being edited, leaves the drag source unchanged.
            var row = TryFindFromPoint<DataGridRow>((UIElement)e.Source, e.GetPosition((IInputElement)e.Source));
            if (row == null || row.IsEditing)
                return;

            // The second hit test uses a point relative to the row itself, so only a text box
            // inside that row stops the drag.
            var textBox = TryFindFromPoint<TextBox>(row, e.GetPosition(row));
            if (textBox != null)
                // The mouse-down event happened over a text box,
                // so don't do the drag/drop logic.
                return;

            var dataGridColumnConfig = row.DataContext as DataGridColumnConfig;
            if (dataGridColumnConfig != null)
                DraggedColumnConfig = dataGridColumnConfig;
        }

        private void MouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (DraggedColumnConfig != null)
            {
                var row = TryFindFromPoint<DataGridRow>((UIElement)e.Source, e.GetPosition((IInputElement)e.Source));
                var dataGridColumnConfig = (row?.DataContext as DataGridColumnConfig);
                // Dropping onto the same row or outside any row only clears the drag state.
                if (dataGridColumnConfig != null && DraggedColumnConfig != dataGridColumnConfig)
                {
                    // The dragged item takes the target's index after removal: in [A, B, C, D],
                    // dropping A on C (index 2) gives [B, C, A, D], so A lands after C; dropping D
                    // on B (index 1) gives [A, D, B, C], so D lands before B. Remove returns false
                    // when the dragged item is not in DisplayColumns, and then nothing is
                    // inserted.
                    int index = DisplayColumns.IndexOf(dataGridColumnConfig);
                    if (index > -1)
                    {
                        if (DisplayColumns.Remove(DraggedColumnConfig))
                        {
                            DisplayColumns.Insert(index, DraggedColumnConfig);
                        }
                    }
                    // Renumbers, then selects the dragged item, which also recomputes the move
                    // flags when the selection changes.
                    ColumnResort();
                    //選中拖拽的項目
                    SelectedDisplayColumn = DraggedColumnConfig;
                }
                DraggedColumnConfig = null;
            }
            IsDragging = false;
        }

        private void MouseMove(MouseEventArgs e)
        {
            // Dragging only continues while the left button is held down.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                DraggedColumnConfig = null;
                IsDragging = false;
                return;
            }

            // IsDragging turns true only once a drag source was recorded by the press.
            IsDragging = DraggedColumnConfig != null;

        }

        /// <summary>
        /// Leaving the control cancels any drag, so a button release after coming back does not
        /// drop the earlier row.
        /// </summary>
        private void MouseLeave(MouseEventArgs e)
        {
            DraggedColumnConfig = null;
            IsDragging = false;
        }

        /// <summary>
        /// InputHitTest takes a point relative to reference and returns the topmost input element
        /// there; that element is returned if it is already a T, otherwise its nearest ancestor of
        /// type T, or null when nothing is hit or no ancestor matches.
        /// </summary>
        private T TryFindFromPoint<T>(UIElement reference, Point point)
             where T : DependencyObject
        {
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null)
                return default(T);
            else if (element is T)
                return (T)element;
            else
                return TryFindParent<T>(element);
        }

        /// <summary>
        /// Walks up through GetParentObject one level per call until it finds a T or runs out of
        /// parents.
        /// </summary>
        public T TryFindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            // Get the parent DependencyObject.
            var parentObject = this.GetParentObject(child);

            // We can't find any parent.
            if (parentObject == null)
                return null;

            // Is this the object that we are looking for.
            if (parentObject is T)
                return parentObject as T;

            // Find the parent recursively.
            return this.TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// Content elements such as text runs are not visuals, so their parent comes from
        /// ContentOperations, then from the logical Parent of a FrameworkContentElement; every
        /// other object uses its visual tree parent. A null child gives null.
        /// </summary>
        public DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
                return null;

            // Handle the Content Elements recursively.
            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }

                var fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            // Handle the Visual Elements through a default case.
            // Also handle the remaining cases.
            return VisualTreeHelper.GetParent(child);
        }
    }
}
