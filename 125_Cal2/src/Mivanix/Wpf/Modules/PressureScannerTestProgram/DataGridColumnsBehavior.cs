/*
 * Keeps a DataGrid's Columns in step with a bindable ColumnsSource collection of column
 * definitions. Setting ColumnsSource drops any earlier CollectionChanged subscription and
 * subscribes to the new value if it raises INotifyCollectionChanged. It then rebuilds the grid's
 * columns, and later change notifications rebuild them again. Each rebuild clears the grid and
 * adds fresh copies of the source columns, so the source objects themselves never join the grid.
 * Detaching removes both the collection and the DataContextChanged subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Data;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    public class DataGridColumnsBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// Registered with a null default and OnColumnsSourceChanged as callback, so each change of
        /// value, whether from a binding, a style or code, reaches HandleColumnsSourceChanged.
        /// Setting it to null unsubscribes but leaves the current grid columns in place, because
        /// UpdateDataGridColumns returns early on null.
        /// </summary>
        public static readonly DependencyProperty ColumnsSourceProperty = DependencyProperty.Register("ColumnsSource", typeof(IEnumerable<DataGridColumn>), typeof(DataGridColumnsBehavior), new PropertyMetadata(null, OnColumnsSourceChanged));

        public IEnumerable<DataGridColumn> ColumnsSource
        {
            get { return (IEnumerable<DataGridColumn>)GetValue(ColumnsSourceProperty); }
            set { SetValue(ColumnsSourceProperty, value); }
        }

        /// <summary>
        /// The instance whose CollectionChanged is currently handled, kept so the handler is
        /// removed from exactly that collection; null when the source is absent or raises no change
        /// notifications.
        /// </summary>
        private INotifyCollectionChanged _currentColumnsCollection;

        /// <summary>
        /// True only while UpdateDataGridColumns runs; a CollectionChanged arriving during a
        /// rebuild is ignored instead of starting a nested one.
        /// </summary>
        private bool _isUpdatingColumns = false;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.DataContextChanged += OnDataContextChanged;
            UpdateColumnsSource();
        }

        protected override void OnDetaching()
        {
            CleanupCurrentSubscription();
            AssociatedObject.DataContextChanged -= OnDataContextChanged;

            base.OnDetaching();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateColumnsSource();
        }

        private static void OnColumnsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (DataGridColumnsBehavior)d;
            behavior.HandleColumnsSourceChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// OldValue is not used, because the stored _currentColumnsCollection is what gets
        /// unsubscribed. A plain list or array still produces one rebuild here, but later changes
        /// to it go unnoticed because only INotifyCollectionChanged sources are subscribed.
        /// </summary>
        private void HandleColumnsSourceChanged(object oldValue, object newValue)
        {
            CleanupCurrentSubscription();

            var newCollection = newValue as INotifyCollectionChanged;
            if (newCollection != null)
            {
                _currentColumnsCollection = newCollection;
                newCollection.CollectionChanged += OnColumnsCollectionChanged;
            }

            UpdateDataGridColumns(ColumnsSource);
        }

        private void CleanupCurrentSubscription()
        {
            if (_currentColumnsCollection != null)
            {
                _currentColumnsCollection.CollectionChanged -= OnColumnsCollectionChanged;
                _currentColumnsCollection = null;
            }
        }

        /// <summary>
        /// Every kind of change (add, remove, move, replace, reset) triggers a full rebuild, so the
        /// grid's column order always follows the source's enumeration order.
        /// </summary>
        private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_isUpdatingColumns)
            {
                UpdateDataGridColumns(ColumnsSource);
            }
        }

        private void UpdateColumnsSource()
        {
            if (ColumnsSource != null)
            {
            }
        }

        private void UpdateDataGridColumns(IEnumerable<DataGridColumn> columns)
        {
            if (columns == null || AssociatedObject == null || AssociatedObject.Columns == null)
                return;

            try
            {
                // Reset in finally so an exception from cloning or Columns.Add cannot leave later
                // notifications suppressed.
                _isUpdatingColumns = true;

                // Copies are new objects on every rebuild, so appending without clearing would
                // duplicate every column.
                AssociatedObject.Columns.Clear();

                foreach (var column in columns)
                {
                    // A DataGridColumn can belong to only one DataGrid, so a copy is added instead
                    // of the source instance; unhandled column types come back null and are
                    // skipped.
                    var clonedColumn = CloneDataGridColumn(column);
                    if (clonedColumn != null)
                    {
                        AssociatedObject.Columns.Add(clonedColumn);
                    }
                }
            }
            finally
            {
                _isUpdatingColumns = false;
            }
        }

        /// <summary>
        /// Builds a new column of the same handled type and copies a fixed set of properties into
        /// it. Text columns keep sizing, sorting, resizing, styles and read-only state; check-box,
        /// combo-box and template columns keep only header, width and their binding, items or
        /// templates. A subclass of one of these four comes back as its base type.
        /// </summary>
        private DataGridColumn CloneDataGridColumn(DataGridColumn original)
        {
            if (original == null)
                return null;

            if (original is DataGridTextColumn textColumn)
            {
                var cloned = new DataGridTextColumn
                {
                    Header = textColumn.Header,
                    Binding = CloneBinding(textColumn.Binding as Binding),
                    Width = textColumn.Width,
                    MinWidth = textColumn.MinWidth,
                    MaxWidth = textColumn.MaxWidth,
                    Visibility = textColumn.Visibility,
                    CanUserSort = textColumn.CanUserSort,
                    CanUserResize = textColumn.CanUserResize,
                    ElementStyle = textColumn.ElementStyle,
                    IsReadOnly = textColumn.IsReadOnly,
                    EditingElementStyle = textColumn.EditingElementStyle
                };
                return cloned;
            }
            else if (original is DataGridCheckBoxColumn checkBoxColumn)
            {
                var cloned = new DataGridCheckBoxColumn
                {
                    Header = checkBoxColumn.Header,
                    Binding = CloneBinding(checkBoxColumn.Binding as Binding),
                    Width = checkBoxColumn.Width
                };
                return cloned;
            }
            else if (original is DataGridComboBoxColumn comboBoxColumn)
            {
                var cloned = new DataGridComboBoxColumn
                {
                    Header = comboBoxColumn.Header,
                    SelectedValueBinding = CloneBinding(comboBoxColumn.SelectedValueBinding as Binding),
                    Width = comboBoxColumn.Width,
                    ItemsSource = comboBoxColumn.ItemsSource
                };
                return cloned;
            }
            else if (original is DataGridTemplateColumn templateColumn)
            {
                var cloned = new DataGridTemplateColumn
                {
                    Header = templateColumn.Header,
                    CellTemplate = templateColumn.CellTemplate,
                    CellEditingTemplate = templateColumn.CellEditingTemplate,
                    Width = templateColumn.Width
                };
                return cloned;
            }

            return null;
        }

        /// <summary>
        /// Copies Path, Converter, ConverterParameter, Mode and UpdateSourceTrigger only. Because
        /// no source is set, the copy resolves Path against the cell's DataContext; a MultiBinding
        /// is not a Binding and yields null.
        /// </summary>
        private Binding CloneBinding(Binding original)
        {
            if (original == null)
                return null;

            return new Binding
            {
                Path = original.Path,
                Converter = original.Converter,
                ConverterParameter = original.ConverterParameter,
                Mode = original.Mode,
                UpdateSourceTrigger = original.UpdateSourceTrigger
            };
        }
    }
}
