/*
 * Backs an editing dialog for a list of pressure stations. The user adds, inserts, deletes and
 * reorders stations, either with buttons or by dragging grid rows, and then confirms or cancels.
 * The constructor fills StationList from Clone() of each incoming station, and StationCount is
 * kept in step with the list by hand. Insert, delete, move and drop renumber StationIndex as list
 * position plus one, and add gives the new last station StationCount + 1. Confirm checks names and
 * enabled flags before RaiseCloseRequest(true), which detaches the collection handler before
 * closing. Drag state lives in DraggedStation and IsDragging; the mouse commands set it and clear
 * it on release, on leave, or once the button is no longer held.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Selbera.Comm.Core;
using Cal2.Wpf.ModuleBase;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.ViewModels
{
    public class PressureStationInfoSettingViewModel : Windows.Mvvm.ViewModel
    {
        #region Import Fileds
        /// <summary>
        /// Filled by MEF composition and null until this instance is composed; BarcodePreview needs
        /// it to open its dialog.
        /// </summary>
        [Import]
        private Windows.Interfaces.IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Fields
        private int _StationStartIndex = 1;
        /// <summary>
        /// Gets or sets the number of the first station.
        /// </summary>
        public int StationStartIndex
        {
            get { return _StationStartIndex; }
            set { SetPropertyValue(ref _StationStartIndex, value, () => this.StationStartIndex); }
        }
        /// <summary>
        /// Kept in step with StationList.Count by hand: set in the constructor and in Confirm,
        /// incremented by AddStation and InsertStation, and decremented by DeleteStation. The
        /// IsEnabled properties and the new number in AddStation read this value, not the list's
        /// count.
        /// </summary>
        private int _StationCount = 0;
        /// <summary>
        /// Gets or sets the number of stations.
        /// </summary>
        public int StationCount
        {
            get { return _StationCount; }
            set { SetPropertyValue(ref _StationCount, value, () => this.StationCount); }
        }

        private ObservableCollection<PressureStationInfo> _StationList = new ObservableCollection<PressureStationInfo>();
        /// <summary>
        /// Gets or sets the collection of 
        /// <see cref="Cal2.MetrologyBase.PressureStationInfo"/> objects.
        /// </summary>
        public ObservableCollection<PressureStationInfo> StationList
        {
            get { return _StationList; }
            set { SetPropertyValue(ref _StationList, value, () => this.StationList); }
        }

        /// <summary>
        /// Insert and delete act at this station's position in StationList, and a null selection
        /// disables both buttons.
        /// </summary>
        private PressureStationInfo _SelectedStation;
        /// <summary>
        /// Gets or sets selected station configuration
        /// </summary>
        public PressureStationInfo SelectedStation
        {
            get { return _SelectedStation; }
            set
            {
                SetPropertyValue(ref _SelectedStation, value, () => this.SelectedStation);
            }
        }

        /// <summary>
        /// Gets a value indicating whether add button is enabled.
        /// </summary>
        public bool IsEnabledAdd
        {
            // Caps the list at 10 stations: with StationCount 9 adding is allowed, and at 10 it is
            // refused.
            get { return this.StationCount < 10; }
        }
        /// <summary>
        /// Gets a value indicating whether insert button is enabled.
        /// </summary>
        public bool IsEnabledInsert
        {
            get { return this.StationCount < 10 && this.SelectedStation != null; }
        }
        /// <summary>
        /// Gets a value indicating whether delete button is enabled.
        /// </summary>
        public bool IsEnabledDelete
        {
            // At least one station must remain, so delete is refused while only one is left.
            get { return this.StationCount > 1 && this.SelectedStation != null; }
        }

        /// <summary>
        /// Set to true by any add, insert, remove or move in StationList and by the checked and
        /// custom-name commands; nothing in this class sets it back to false.
        /// </summary>
        private bool _StationListChanged = false;
        /// <summary>
        /// Gets a value indicating whether <see cref="StationList"/>
        /// is changed
        /// </summary>
        public bool StationListChanged
        {
            get { return _StationListChanged; }
            set { SetPropertyValue(ref _StationListChanged, value, () => this.StationListChanged); }
        }

        #endregion

        #region Delegate Commands
        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// Gets the confirm command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand ConfirmCommand { get; private set; }
        /// <summary>
        /// Gets the barcode preview command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand BarcodePreviewCommand { get; private set; }
        /// <summary>
        /// Gets the move up command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand MoveUpCommand { get; private set; }
        /// <summary>
        /// Gets the move down command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand MoveDownCommand { get; private set; }
        /// <summary>
        /// Gets the add station command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand AddStationCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the insert station command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand InsertStationCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the delete station command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand DeleteStationCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the station selection changed command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand StationSelectionChangedCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the station checked change command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand StationCheckedChangedCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the station custom name change command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand StationCustomNameChangeCommand
        {
            get; private set;
        }

        #endregion

        #region Constructor
        public PressureStationInfoSettingViewModel(
            ObservableCollection<PressureStationInfo> stations)
        {
            // A null or empty argument leaves the list empty and StationCount at 0.
            if (stations != null && stations.Count > 0)
            {
                foreach (var s in stations)
                {
                    // Adds the Clone() result of each incoming station rather than the incoming
                    // object itself.
                    StationList.Add(s.Clone() as PressureStationInfo);
                }
                this.StationCount = StationList.Count;
            }

            // Subscribed only after the initial fill, so loading the incoming stations does not
            // set StationListChanged.
            StationList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(StationList_CollectionChanged);

            // Confirm is enabled only while ValidInput accepts every station's custom name.
            ConfirmCommand = new Windows.Mvvm.DelegateCommand(this.Confirm, () => ValidInput());
            CancelCommand = new Windows.Mvvm.DelegateCommand(this.Cancel);
            BarcodePreviewCommand = new Windows.Mvvm.DelegateCommand<PressureStationInfo>(this.BarcodePreview);
            MoveUpCommand = new Windows.Mvvm.DelegateCommand<PressureStationInfo>(this.MoveUp);
            MoveDownCommand = new Windows.Mvvm.DelegateCommand<PressureStationInfo>(this.MoveDown);
            // Add, insert and delete use the IsEnabled properties as their can-execute checks.
            AddStationCommand = new Windows.Mvvm.DelegateCommand(this.AddStation, () => this.IsEnabledAdd);
            InsertStationCommand = new Windows.Mvvm.DelegateCommand(this.InsertStation, () => this.IsEnabledInsert);
            DeleteStationCommand = new Windows.Mvvm.DelegateCommand(this.DeleteStation, () => this.IsEnabledDelete);
            StationSelectionChangedCommand = new Windows.Mvvm.DelegateCommand<SelectionChangedEventArgs>(this.StationSelectionChanged);
            StationCheckedChangedCommand = new Windows.Mvvm.DelegateCommand(this.StationCheckedChanged);
            // These four mouse commands drive row drag-and-drop and are declared in the drag
            // region further down.
            PreviewMouseLeftButtonDownCommand = new Windows.Mvvm.DelegateCommand<MouseButtonEventArgs>(this.PreviewMouseLeftButtonDown);
            MouseLeftButtonUpCommand = new Windows.Mvvm.DelegateCommand<MouseButtonEventArgs>(this.MouseLeftButtonUp);
            MouseMoveCommand = new Windows.Mvvm.DelegateCommand<MouseEventArgs>(this.MouseMove);
            MouseLeaveCommand = new Windows.Mvvm.DelegateCommand<MouseEventArgs>(this.MouseLeave);
            StationCustomNameChangeCommand = new Windows.Mvvm.DelegateCommand(this.StationCustomNameChange);
        }

        /// <summary>
        /// ObservableCollection raises this for Add, Insert, Remove and Move. Changes to a
        /// station's own properties, such as StationIndex, do not raise it.
        /// </summary>
        private void StationList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.StationListChanged = true;
        }

        private void StationCustomNameChange()
        {
            this.StationListChanged = true;
        }

        /// <summary>
        /// A station fails when its custom name is null, empty, or contains anything other than
        /// ASCII letters and digits, and the result is true only when no station fails. For example
        /// "St01" passes while "St-01" and "" fail; an empty list passes because Any finds nothing.
        /// </summary>
        private bool ValidInput()
        {
            return !StationList.Any((t) =>
            {
                if (!string.IsNullOrEmpty(t.StationCustomName))
                {
                    string l_regex = @"^[a-zA-Z0-9]*$";
                    if (Regex.IsMatch(t.StationCustomName, l_regex))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Removes the event handler and raises the close request.
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void RaiseCloseRequest(bool? dialogResult)
        {
            // Removing a freshly built delegate for the same method works because delegates
            // compare by target and method, so this detaches the handler added in the constructor.
            StationList.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(StationList_CollectionChanged);

            base.RaiseCloseRequest(dialogResult);
        }

        private void Confirm()
        {
            // Grouping by custom name exposes duplicates: names A, B, A give 2 groups for 3
            // stations, so the error is shown and the dialog stays open.
            var tmpGroups = StationList.GroupBy(t => t.StationCustomName);
            if (tmpGroups.Count() < StationList.Count)
            {
                ACalMessageBox.ShowResxError("LANG_MODULES_TESTSOLUTION_STATION_BARCODE_REPEAT");
                return;
            }
            // At least one station must be enabled. An empty list also ends here, because All is
            // true when there are no elements.
            if (StationList.All(t => !t.IsEnable))
            {
                ACalMessageBox.ShowResxError("LANG_MODULES_TESTSOLUTION_STATION_ENABLE_AT_LEAST_ONE");
                return;
            }

            // StationCount is re-synced with the list before the dialog closes with a true result.
            this.StationCount = StationList.Count;
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Action to add the station.
        /// </summary>
        private void AddStation()
        {
            // The new station is numbered StationCount + 1 and appended, so with 3 stations it
            // becomes station 4 at position 3.
            PressureStationInfo addStation = new PressureStationInfo
            {
                StationIndex = StationCount + 1,
            };

            base.DispatcherInvoke(() =>
            {
                StationList.Insert(StationList.Count, addStation);
            });

            // The new station becomes the selection, which enables insert and delete for it.
            this.SelectedStation = addStation;
            StationCount++;
        }

        /// <summary>
        /// Action to insert the station.
        /// </summary>
        private void InsertStation()
        {
            // The new station goes in front of the selected one; if the selection is not found in
            // the list, nothing happens.
            int insertIndex = StationList.IndexOf(this.SelectedStation);
            if (insertIndex < 0)
            {
                return;
            }

            // The StationIndex given here is overwritten by the renumbering loop below.
            PressureStationInfo insertStation = new PressureStationInfo
            {
                StationIndex = insertIndex,
            };

            base.DispatcherInvoke(() =>
            {
                StationList.Insert(insertIndex, insertStation);
            });

            this.SelectedStation = insertStation;
            StationCount++;

            // resort the index
            for (int i = insertIndex; i < StationList.Count; i++)
            {
                // Renumbers from the insert position onward. Inserting before the second of three
                // stations gives the new one index 2 and shifts the old 2 and 3 to 3 and 4;
                // stations before insertIndex keep their numbers.
                StationList[i].StationIndex = i + 1;
            }
        }

        /// <summary>
        /// Action to delete the station.
        /// </summary>
        private void DeleteStation()
        {
            // Deletes the selected station; a selection that is not in the list is ignored.
            int deleteIndex = StationList.IndexOf(this.SelectedStation);
            if (deleteIndex < 0)
            {
                return;
            }

            base.DispatcherInvoke(() =>
            {
                StationList.RemoveAt(deleteIndex);
            });

            StationCount--;

            // resort the index
            for (int i = deleteIndex; i < StationList.Count; i++)
            {
                // Each station after the removed one moves down by one number, so deleting the
                // first of stations 1, 2, 3 leaves 1, 2.
                StationList[i].StationIndex = i + 1;
            }

            if (StationList.Count == 0)
            {
                SelectedStation = null;
            }
            else
            {
                // Afterwards the station now at the same position is selected, or the new last one
                // if the last was deleted. With 3 stations, deleting position 2 leaves
                // StationCount 2, so the index drops to 1.
                if (deleteIndex == StationCount)
                {
                    --deleteIndex;
                }
                SelectedStation = StationList[deleteIndex];
            }
        }


        /// <summary>
        /// Preview the station barcode.
        /// </summary>
        /// <param name="stationInfo"></param>
        private void BarcodePreview(PressureStationInfo stationInfo)
        {
            // A station without a barcode gets an error message instead of a preview.
            if (string.IsNullOrEmpty(stationInfo.Barcode))
            {
                ACalMessageBox.ShowResxError("LANG_MODULES_TESTSOLUTION_STATION_BARCODE_ERROR");
                return;
            }

            PressureStationBarcodePreviewViewModel preview = new PressureStationBarcodePreviewViewModel(stationInfo.Barcode);

            // Shows the preview modally with this view's window as owner; the dialog result is not
            // acted on.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureStationBarcodePreview", preview, this.MyViewWindow);
            if (result.HasValue && result.Value == true)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Move up the specified station index.
        /// </summary>
        /// <param name="cdConfig">The CD config.</param>
        private void MoveUp(PressureStationInfo cdConfig)
        {
            // The first station stays where it is. Any other station swaps with the one above it,
            // and then the whole list is renumbered from 1.
            int k = StationList.IndexOf(cdConfig);

            if (k != 0)
            {
                StationList.Move(k, k - 1);

                for (int i = 0; i < StationList.Count; i++)
                {
                    StationList[i].StationIndex = i + 1;
                }
            }
        }

        /// <summary>
        /// Move down the specified station index.
        /// </summary>
        /// <param name="cdConfig">The CD config.</param>
        private void MoveDown(PressureStationInfo cdConfig)
        {
            // Mirrors MoveUp: the last station stays where it is, and any other station swaps with
            // the one below it.
            int k = StationList.IndexOf(cdConfig);

            if (k != StationList.Count - 1)
            {
                StationList.Move(k, k + 1);

                for (int i = 0; i < StationList.Count; i++)
                {
                    StationList[i].StationIndex = i + 1;
                }
            }
        }

        private void StationSelectionChanged(SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// Checking or unchecking a station does not change the collection, so the flag has to be
        /// set here directly.
        /// </summary>
        private void StationCheckedChanged()
        {
            this.StationListChanged = true;
        }
        #endregion

        #region Drag Fileds

        /// <summary>
        /// The station picked up by the last left-button press on a row; null when no drag is
        /// armed.
        /// </summary>
        private PressureStationInfo _DraggedStation;
        /// <summary>
        /// True only while the button is held with a station armed, as MouseMove decides.
        /// </summary>
        private bool _IsDragging = false;

        public PressureStationInfo DraggedStation
        {
            get { return _DraggedStation; }
            set { SetPropertyValue(ref _DraggedStation, value, () => this.DraggedStation); }
        }
        public bool IsDragging
        {
            get { return _IsDragging; }
            set { SetPropertyValue(ref _IsDragging, value, () => this.IsDragging); }
        }

        #endregion

        #region Drag Delegate Commands
        /// <summary>
        /// (PreviewMouseLeftButtonDown) command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand PreviewMouseLeftButtonDownCommand { get; private set; }
        /// <summary>
        /// (MouseLeftButtonUp) command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand MouseLeftButtonUpCommand { get; private set; }
        /// <summary>
        /// (MouseMoveCommand) command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand MouseMoveCommand { get; private set; }
        /// <summary>
        /// (MouseLeaveCommand) command.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand MouseLeaveCommand { get; private set; }
        #endregion

        #region Drag Methods
        private void PreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Hit-tests at the pointer position, relative to the event source, and walks up to the
            // enclosing grid row. A press outside any row, or on a row being edited, starts no
            // drag.
            var rowItem = TryFindFromPoint<DataGridRow>((UIElement)e.Source, e.GetPosition((IInputElement)e.Source));

            if (rowItem == null || rowItem.IsEditing)
            {
                return;
            }

            // A press on a TextBox inside the row is left for text editing and does not arm a
            // drag.
            var textBoxItem = TryFindFromPoint<TextBox>(rowItem, e.GetPosition(rowItem));
            if (textBoxItem != null)
            {
                return;
            }

            PressureStationInfo scanDevice = rowItem.DataContext as PressureStationInfo;
            if (scanDevice != null)
            {
                DraggedStation = scanDevice;
            }
        }
        private void MouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (DraggedStation != null)
            {
                // The drop target is the row under the pointer at release. Releasing on the same
                // station, or outside any row, only clears the drag.
                DataGridRow item = TryFindFromPoint<DataGridRow>((UIElement)e.Source, e.GetPosition((IInputElement)e.Source));
                PressureStationInfo scanDevice = item?.DataContext as PressureStationInfo;
                if (scanDevice != null)
                {
                    if (DraggedStation != scanDevice)
                    {
                        // The target position is read before the dragged station is removed. For
                        // A, B, C, dropping A on C gives index 2: removing A leaves B, C, and
                        // inserting at 2 gives B, C, A. Dropping C on A inserts at 0 and gives C,
                        // A, B.
                        int targetIndex = this.StationList.IndexOf(scanDevice);
                        base.DispatcherInvoke(() =>
                        {
                            if (targetIndex > -1)
                            {
                                if (StationList.Remove(DraggedStation))
                                    StationList.Insert(targetIndex, DraggedStation);
                            }
                        });
                        // resort the index
                        for (int i = 0; i < StationList.Count; i++)
                        {
                            // Renumbers every station after the drop, then selects the moved one.
                            StationList[i].StationIndex = i + 1;
                        }
                        SelectedStation = DraggedStation;
                    }
                }
                DraggedStation = null;
            }
            // Drag state ends on every left-button release, whether or not a drop happened.
            IsDragging = false;
        }
        private void MouseMove(MouseEventArgs e)
        {
            // Moving the pointer without the left button held cancels any armed drag.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                DraggedStation = null;
                IsDragging = false;
                return;
            }

            // IsDragging turns on only once the pointer moves with a station armed.
            IsDragging = (DraggedStation != null);
        }
        private void MouseLeave(MouseEventArgs e)
        {
            // Leaving the control drops the drag without moving anything.
            DraggedStation = null;
            IsDragging = false;
        }
        private T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            // InputHitTest expects the point in the reference element's own coordinates, which is
            // why callers pass GetPosition of that same element. The hit element is returned when
            // it is already a T; otherwise its nearest T ancestor is returned.
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null)
                return null;
            else if (element is T)
                return (T)element;
            else
                return TryFindParent<T>(element);
        }
        // 从当前元素向上遍历VisualTree查找某个类型的元素
        public T TryFindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            // Each call climbs one parent, and the search ends with null at the top of the tree.
            if (parent != null)
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return TryFindParent<T>(parentObject);
            }
        }
        public DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;

            // ContentElements are not visuals, so their parent comes from ContentOperations or,
            // failing that, from the logical Parent of a FrameworkContentElement. Every other
            // object goes through VisualTreeHelper.
            ContentElement contentElement = child as ContentElement;

            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            return VisualTreeHelper.GetParent(child);
        }
        #endregion
    }
}
