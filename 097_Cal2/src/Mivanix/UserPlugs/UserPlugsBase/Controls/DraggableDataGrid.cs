/*
 * A DataGrid that saves column order, width, visibility and renamed headers as JSON to a ".cfg"
 * file in an app-data folder, and restores them on the first load. Each column carries its
 * ColumnConfigInfo in an attached ResourceDictionary. RecordSequenceAndWidth reads these back when
 * it rebuilds ColumnConfigInfos and rewrites the file. A reorder saves at once, while width
 * changes are debounced by a timer and passed to the UI thread. With EnableColumnSetting, an extra
 * button column opens a dialog, and ResetColumns applies what the user chose there. Most methods
 * swallow their exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Timers;
using System.ComponentModel;
using System.IO;
using System.Xaml;
using Cal2.Util;
using Cal2.UserPlugs.UserPlugsBase.Utils;
using System.Windows.Markup;

namespace Cal2.UserPlugs.UserPlugsBase.Controls
{
    public class DraggableDataGrid : DataGrid
    {
        #region AttachedProperty ResourceDictionary AttachedResources
        /// <summary>
        /// A per-column dictionary; SaveColumnConfigInfo stores the column's ColumnConfigInfo in it
        /// under DRAGGABLEDATAGRID_COLUMNCONFIGINFO_RESOURCEKEY.
        /// </summary>
        public static readonly
            DependencyProperty AttachedResourcesProperty =
                DependencyProperty.RegisterAttached(
                    "AttachedResources",
                    typeof(ResourceDictionary),
                    typeof(DraggableDataGrid),
                    new PropertyMetadata(default(ResourceDictionary))
                    );

        public static ResourceDictionary GetAttachedResources(DependencyObject obj)
        {
            return (ResourceDictionary)obj.GetValue(AttachedResourcesProperty);
        }
        public static void SetAttachedResources(DependencyObject obj, ResourceDictionary value)
        {
            obj.SetValue(AttachedResourcesProperty, value);
        }
        #endregion

        #region AttachedProperty PropertyPath OverrideHeaderPropertyPath
        /// <summary>
        /// Set on a header element to name the property that OverrideControlContent writes the
        /// replacement header into.
        /// </summary>
        public static readonly
            DependencyProperty OverrideHeaderPropertyPathProperty =
                DependencyProperty.RegisterAttached(
                    "OverrideHeaderPropertyPath",
                    typeof(PropertyPath),
                    typeof(DraggableDataGrid),
                    new PropertyMetadata(default(PropertyPath))
                    );

        public static PropertyPath GetOverrideHeaderPropertyPath(DependencyObject obj)
        {
            return (PropertyPath)obj.GetValue(OverrideHeaderPropertyPathProperty);
        }
        public static void SetOverrideHeaderPropertyPath(DependencyObject obj, PropertyPath value)
        {
            obj.SetValue(OverrideHeaderPropertyPathProperty, value);
        }
        #endregion

        const string SUFFIX = ".cfg";
        const char COLUMN_TO_COLUMN_DELIMITER = ' ';
        const char NAME_TO_WIDTH_DELIMITER = '-';
        const char RENAME_MARKER = '"';
        /// <summary>
        /// Debounce delay in milliseconds for width changes.
        /// </summary>
        const int TIMER_INTERVAL = 300;
        /// <summary>
        /// Header of the settings column; GetColumnMark returns this text for it, which is how the
        /// loops recognize and skip that column.
        /// </summary>
        const string CONFIG_COLUMN_NAME = "DEFAULT_COLUMN_SETTING";

        const string DRAGGABLEDATAGRID_COLUMNCONFIGINFO_RESOURCEKEY = "DraggableDataGridColumnConfigInfo";
        /// <summary>
        /// Set at the end of the first Loaded, so the restore runs only once; later Loaded events
        /// only reattach handlers.
        /// </summary>
        bool isLoaded = false;
        /// <summary>
        /// Columns that were not Visible before any saved settings were applied;
        /// GetCurrentColumnConfig leaves them out of the dialog.
        /// </summary>
        List<DataGridColumn> defaultHiddenColumn = new List<DataGridColumn>();


        /// <summary>
        /// Base file name. When it is empty, RecordSequenceAndWidth still rebuilds
        /// ColumnConfigInfos but writes nothing.
        /// </summary>
        public string SaveColumnSequenceAndWidthFile
        {
            get;
            set;
        }
        public bool EnableColumnSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Created on the first width change and closed and cleared in Unloaded.
        /// </summary>
        Timer timer;
        /// <summary>
        /// Lets the grid listen for changes to WidthProperty on each column instance.
        /// </summary>
        DependencyPropertyDescriptor descriptor;

        /// <summary>
        /// Filled from the file on first load, then cleared and rebuilt by each
        /// RecordSequenceAndWidth.
        /// </summary>
        public List<ColumnConfigInfo> ColumnConfigInfos
        {
            get;
            set;
        }

        #region Constructor
        public DraggableDataGrid()
        {
            Loaded += DraggableDataGrid_Loaded;
            ColumnReordered += DraggableDataGrid_ColumnReordered;
            Unloaded += DraggableDataGrid_Unloaded;

            descriptor = DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));
        }
        #endregion

        #region Event Handler
        void DraggableDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isLoaded)
                {
                    // A grid loaded again after Unloaded takes back the listeners that Unloaded removed.
                    ColumnReordered -= DraggableDataGrid_ColumnReordered;
                    ColumnReordered += DraggableDataGrid_ColumnReordered;
                    Unloaded -= DraggableDataGrid_Unloaded;
                    Unloaded += DraggableDataGrid_Unloaded;
                    foreach (var column in Columns)
                    {
                        descriptor.RemoveValueChanged(column, ColumnWidth_Changed);
                        descriptor.AddValueChanged(column, ColumnWidth_Changed);
                    }
                    return;
                }

                // Taken before the saved visibility is applied, so it reflects the columns hidden
                // in the design.
                defaultHiddenColumn = Columns.Where(column => column.Visibility != Visibility.Visible).ToList();

                ColumnConfigInfos = GetSavedColumnConfigs();
                if (ColumnConfigInfos != null && ColumnConfigInfos.Count > 0)
                {
                    int totalDesignColumnCount = Columns.Count;
                    // Saved entries are matched to columns by DesignIndex, and entries outside the
                    // current column count are skipped. For example, a file saved from 8 columns
                    // loaded into 6 ignores DesignIndex 6 and 7.
                    foreach (var columnConfigInfo in ColumnConfigInfos)
                    {
                        int designIndex = columnConfigInfo.DesignIndex;
                        if (designIndex < totalDesignColumnCount)
                        {
                            var gridColumn = Columns.ElementAtOrDefault(designIndex);
                            columnConfigInfo.DesignHeader = gridColumn.Header;
                            // Attaching the entry lets later saves reuse it with its DesignHeader
                            // and OverrideHeader.
                            SaveColumnConfigInfo(gridColumn, columnConfigInfo);


                            int displayIndex = columnConfigInfo.DisplayIndex.Value;
                            // An out-of-range display index is not applied, and the column keeps
                            // the position it already has.
                            if (displayIndex < totalDesignColumnCount)
                            {
                                gridColumn.DisplayIndex = displayIndex;
                            }
                            gridColumn.Width = columnConfigInfo.Width;
                            gridColumn.Visibility = columnConfigInfo.Visibility;

                            OverrideColumnHeader(gridColumn, columnConfigInfo);
                        }
                    }
                }

                // Subscribing after the saved widths are applied keeps the restore itself from
                // starting the save timer.
                foreach (var column in Columns)
                {
                    descriptor.AddValueChanged(column, ColumnWidth_Changed);
                }
                // Builds the settings column in code: its header template is a button holding a
                // 12×12 rectangle masked by the "appbar_settings" canvas and filled with
                // "TextBrush".
                if (EnableColumnSetting)
                {
                    DataTemplate template = new DataTemplate();
                    FrameworkElementFactory toolBar = new FrameworkElementFactory(typeof(ToolBar));
                    toolBar.SetValue(ToolBar.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                    toolBar.SetValue(ToolBar.HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
                    toolBar.SetValue(ToolBar.MarginProperty, new Thickness(0, -4, -2, -4));

                    FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                    button.AddHandler(Button.ClickEvent, new RoutedEventHandler(ColumnSetting_Click));
                    button.SetValue(Button.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                    button.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Center);
                    button.SetValue(Button.MarginProperty, new Thickness(-7, -4, 0, -4));
                    button.SetValue(Button.BorderThicknessProperty, new Thickness(0));
                    button.SetValue(Button.StyleProperty, TryFindResource("ToolBarButtonBaseStyle"));

                    VisualBrush visualBrush = new VisualBrush();
                    Canvas canvas = System.Windows.Application.Current.TryFindResource("appbar_settings") as Canvas;
                    visualBrush.Visual = canvas;
                    visualBrush.Stretch = Stretch.Fill;
                    visualBrush.AutoLayoutContent = true;

                    FrameworkElementFactory rectangle = new FrameworkElementFactory(typeof(Rectangle));
                    rectangle.SetValue(Rectangle.WidthProperty, 12.0);
                    rectangle.SetValue(Rectangle.HeightProperty, 12.0);
                    rectangle.SetValue(Rectangle.OpacityMaskProperty, visualBrush);
                    rectangle.SetValue(Rectangle.FillProperty, TryFindResource("TextBrush"));

                    button.AppendChild(rectangle);
                    toolBar.AppendChild(button);

                    template.VisualTree = button;

                    // Added after the restore loop, so this column is last in Columns and takes no
                    // part in matching DesignIndex values.
                    this.Columns.Add(new DataGridTextColumn()
                    {
                        Header = CONFIG_COLUMN_NAME,
                        HeaderTemplate = template,
                        MaxWidth = 100,
                        CanUserSort = false,
                        CanUserResize = false,
                        IsReadOnly = true,
                        CanUserReorder = false,
                    });
                }

                // Reached only without an exception; if one is swallowed above, isLoaded stays
                // false and the next Loaded runs the restore again.
                isLoaded = true;

            }
            catch (Exception)
            {
            }
        }

        void DraggableDataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

            // Loaded stays attached and attaches the other handlers again when the grid is loaded again.
            ColumnReordered -= DraggableDataGrid_ColumnReordered;
            Unloaded -= DraggableDataGrid_Unloaded;
            foreach (var column in Columns)
            {
                descriptor.RemoveValueChanged(column, ColumnWidth_Changed);
            }
        }

        
        /// <summary>
        /// Fills the dialog from the current columns and applies its lists only when ShowDialog
        /// returns true.
        /// </summary>
        void ColumnSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var settingWindow = new DataGridColumnSettingView();
                var settingViewModel = new DataGridColumnSettingViewModel(GetCurrentColumnConfig());
                settingViewModel.MyViewWindow = settingWindow;
                settingWindow.DataContext = settingViewModel;
                bool? dialogResult = settingWindow.ShowDialog();
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    ResetColumns(settingViewModel.DisplayColumns, settingViewModel.HiddenColumns);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A reorder is saved at once, with no debounce.
        /// </summary>
        void DraggableDataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            RecordSequenceAndWidth();
        }

        /// <summary>
        /// Each width change restarts the 300 ms countdown. AutoReset is false, so a drag that
        /// raises many changes within 300 ms of each other leads to a single save after the last
        /// one.
        /// </summary>
        void ColumnWidth_Changed(object sender, EventArgs e)
        {
            if (timer == null)
            {
                timer = new Timer(TIMER_INTERVAL);
                timer.Elapsed += Timer_Elapsed;
                timer.AutoReset = false;
            }
            timer.Stop();
            timer.Start();
        }

        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is only stopped, so later width changes start it again; Unloaded closes it.
            timer.Stop();
            // If the grid has not finished loading, this tick only sets isLoaded and skips the
            // save.
            if (!isLoaded)
            {
                isLoaded = true;
                return;
            }
            // System.Timers.Timer raises Elapsed on a pool thread, so the save is marshalled to
            // the grid's dispatcher before it touches Columns.
            Dispatcher.Invoke(delegate
            {
                RecordSequenceAndWidth();
            });
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Builds one dialog row per column, skipping the settings column and the columns hidden by
        /// design. The row's DesignIndex is the column's position i in Columns. An attached config
        /// is reused when there is one; otherwise a new one is made from the column.
        /// </summary>
        List<DataGridColumnConfig> GetCurrentColumnConfig()
        {
            List<DataGridColumnConfig> derpNameList = new List<DataGridColumnConfig>();
            try
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    var item = Columns[i];
                    string itemName = GetColumnMark(item);
                    if (itemName == CONFIG_COLUMN_NAME || defaultHiddenColumn.FindIndex(column => column == item) != -1)
                    {
                        continue;
                    }

                    // Display is the header shown now, while DesignDisplay is the header captured
                    // at load; the dialog uses them to show a rename.
                    string itemDisplay = item.Header != null ? item.Header.ToString() : string.Empty;
                    bool customColumnWidth = true;
                    // Auto, star and size-to widths have no fixed pixel value; the dialog is shown 100 and
                    // told the width is not custom.
                    double columnWidth = 100;

                    if (item.Width.IsAuto || item.Width.IsStar || item.Width.IsSizeToHeader || item.Width.IsSizeToCells)
                        customColumnWidth = false;
                    else
                        columnWidth = item.Width.Value;

                    ColumnConfigInfo columnConfigInfo = null;
                    TryLoadColumnConfigInfo(item, out columnConfigInfo);
                    if (columnConfigInfo == null)
                    {
                        columnConfigInfo = ColumnConfigInfo.CreateFromDataGridColumn(item);
                        columnConfigInfo.DesignIndex = i;
                    }

                    if (columnConfigInfo != null)
                    {
                        derpNameList.Add(new DataGridColumnConfig()
                        {
                            Name = columnConfigInfo.Name,
                            DesignIndex = i,
                            DesignDisplay = columnConfigInfo.DesignHeader?.ToString(),
                            Display = itemDisplay,
                            DisplayIndex = columnConfigInfo.DisplayIndex.Value,
                            Visible = columnConfigInfo.Visibility == this.Visibility,
                            CustomColumnWidth = customColumnWidth,
                            ColumnWidth = columnConfigInfo.Width.Value,
                            RenameDisplay = columnConfigInfo.OverrideHeader?.ToString(),
                        });
                    }
                }
                return derpNameList;
            }
            catch (Exception)
            {
                return new List<DataGridColumnConfig>();
            }
        }

        /// <summary>
        /// 根據 user 的設定,動態記錄欄位
        /// </summary>
        /// <param name="displayColumns"></param>
        /// <param name="hiddenColumns"></param>
        void ResetColumns(ObservableCollection<DataGridColumnConfig> displayColumns, ObservableCollection<DataGridColumnConfig> hiddenColumns)
        {
            try
            {
                int index = 0;
                while (index < Columns.Count)
                {
                    var currColumn = Columns[index];
                    string itemName = GetColumnMark(currColumn);
                    if (itemName == CONFIG_COLUMN_NAME)
                    {
                        // Keeps the settings column at the last display position.
                        currColumn.DisplayIndex = Columns.Count - 1;
                        ++index;
                        continue;
                    }

                    var displayCol = displayColumns.FirstOrDefault(config => config.DesignIndex.Equals(index));
                    if (displayCol != null)
                    {
                        var newConfig = displayCol.ToColumnConfigInfo();
                        SaveColumnConfigInfo(currColumn, newConfig);
                        OverrideColumnHeader(currColumn, newConfig);

                        currColumn.DisplayIndex = displayCol.DisplayIndex - 1 < 0 ? 0 : displayCol.DisplayIndex - 1;
                        // A width the user did not set in the dialog becomes Auto.
                        if (displayCol.CustomColumnWidth)
                            currColumn.Width = displayCol.ColumnWidth;
                        else
                            currColumn.Width = DataGridLength.Auto;

                        currColumn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        var hiddenCol = hiddenColumns.FirstOrDefault(config => config.DesignIndex.Equals(index));
                        if (hiddenCol != null)
                        {
                            var newConfig = hiddenCol.ToColumnConfigInfo();
                            SaveColumnConfigInfo(currColumn, newConfig);
                            OverrideColumnHeader(currColumn, newConfig);

                            currColumn.Visibility = Visibility.Hidden;
                        }
                        // Every column without a displayed row, hidden or unmatched, is moved to
                        // the display index displayColumns.Count - 1. For example, with 3
                        // displayed rows it goes to index 2; with no displayed rows it goes to
                        // Columns.Count - 1.
                        currColumn.DisplayIndex = displayColumns.Count - 1 < 0 ? Columns.Count - 1 : displayColumns.Count - 1;
                    }
                    ++index;
                }
                RecordSequenceAndWidth();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 讀取記錄的欄位順序及欄位寬度
        /// </summary>
        /// <returns></returns>
        List<ColumnConfigInfo> GetSavedColumnConfigs()
        {
            List<ColumnConfigInfo> columnConfigs = new List<ColumnConfigInfo>();
            try
            {
                string fileName = SaveColumnSequenceAndWidthFile + SUFFIX;
                string directory = UserPluginConfigManagerBase.APPDATA_DRAGGABLE_DATA_GRID_FOLDER;
                string fileFullName = System.IO.Path.Combine(directory, fileName);

                if (File.Exists(fileFullName))
                {
                    string content = File.ReadAllText(fileFullName);
                    columnConfigs = JsonHelper.JsonToObject<List<ColumnConfigInfo>>(content);
                }

                return columnConfigs;
            }
            catch (Exception)
            {
                return columnConfigs;
            }
        }

        /// <summary>
        /// 記錄欄位順序及欄位寬度
        /// </summary>
        void RecordSequenceAndWidth()
        {
            try
            {
                if (ColumnConfigInfos == null)
                {
                    ColumnConfigInfos = new List<ColumnConfigInfo>();
                }

                // Clears the same list in place instead of replacing it.
                ColumnConfigInfos.Clear();

                for (int index = 0; index < Columns.Count; index++)
                {
                    string itemName = GetColumnMark(Columns[index]);
                    if (itemName != CONFIG_COLUMN_NAME)
                    {
                        ColumnConfigInfo columnConfigInfo = null;
                        TryLoadColumnConfigInfo(Columns[index], out columnConfigInfo);
                        if (columnConfigInfo == null)
                        {
                            columnConfigInfo = ColumnConfigInfo.CreateFromDataGridColumn(Columns[index]);
                            columnConfigInfo.DesignIndex = index;
                        }

                        if (columnConfigInfo != null)
                        {
                            ColumnConfigInfo.UpdateWithDataGridColumn(columnConfigInfo, Columns[index]);
                        }
                        
                        ColumnConfigInfos.Add(columnConfigInfo);
                    }
                }

                //如未設定欄位儲存路徑及檔名,無法記錄
                if (string.IsNullOrEmpty(SaveColumnSequenceAndWidthFile))
                {
                    return;
                }
                string jsonString = string.Empty;

                // The whole list is serialized and the file is overwritten each time.
                jsonString = JsonHelper.ObjectToJson(ColumnConfigInfos);

                string directory = UserPluginConfigManagerBase.APPDATA_DRAGGABLE_DATA_GRID_FOLDER;
                // Creates the folder on the first save.
                if (!Directory.Exists(directory))
                {
                    var folder = new DirectoryInfo(directory);
                    folder.Create();
                }
                string fileName = SaveColumnSequenceAndWidthFile + SUFFIX;
                string fileFullName = System.IO.Path.Combine(directory, fileName);
                File.WriteAllText(fileFullName, jsonString);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 取得欄位的識別名稱
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        string GetColumnMark(DataGridColumn column)
        {
            try
            {
                if (column.SortMemberPath != null && !String.IsNullOrEmpty(column.SortMemberPath))
                {
                    return column.SortMemberPath;
                }
                else if(column.Header != null)
                {
                    return column.Header.ToString();
                }
                else if (column.HeaderTemplate.LoadContent() is TextBlock)
                {
                    return ((TextBlock)column.HeaderTemplate.LoadContent()).Text;
                }
                else if (column.HeaderTemplate.LoadContent() is Border)
                {
                    return ((TextBlock)((Border)column.HeaderTemplate.LoadContent()).Child).Text;
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// override the column header with the configured or design header
        /// </summary>
        /// <param name="column"></param>
        /// <param name="columnConfigInfo"></param>
        /// <returns></returns>
        bool OverrideColumnHeader(DataGridColumn column, ColumnConfigInfo columnConfigInfo)
        {
            bool result = true;
            if (column == null)
            {
                return false; // Not Operated
            }

            if (columnConfigInfo == null || columnConfigInfo.DesignHeader == null)
            {
                return false; // Not Operated
            }

            object contentToOverride = columnConfigInfo.OverrideHeader;
            if (contentToOverride == null)
            {
                contentToOverride = columnConfigInfo.DesignHeader;
            }

            bool isOperationed = false;

            // 1.
            if (!isOperationed)
            {
                bool isContentOverridden = OverrideControlContent(column, contentToOverride);
                isOperationed = isOperationed || isContentOverridden;
            }

            // 2.
            if (!isOperationed && (column.HeaderTemplate != null))
            {
                // LoadContent builds a new element instance, so setting it here does not reach the
                // header already shown on screen; step 3 therefore still runs.
                DependencyObject control = column.HeaderTemplate.LoadContent();
                OverrideControlContent(control, contentToOverride);
            }

            //3.
            if (!isOperationed)
            {
                column.Header = contentToOverride;
                isOperationed = isOperationed || result;
            }
            
            return isOperationed;
        }

        /// <summary>
        /// Works recursively. A control carrying OverrideHeaderPropertyPath has that property set
        /// through DotOperatorHelper, and its children are not visited. Otherwise, if the control
        /// implements IAddChild, each child found by TreeHelper.FindChildren is tried. It returns
        /// true if any one of them was set.
        /// </summary>
        bool OverrideControlContent(DependencyObject control, object contentToOverride)
        {
            bool result = true;
            bool isOperationed = false;

            // 1.
            if (!isOperationed)
            {
                PropertyPath propertyPath = GetOverrideHeaderPropertyPath(control);
                if (propertyPath != null)
                {
                    DotOperatorHelper.SetPropertyValue(control, propertyPath.Path, contentToOverride);
                    isOperationed = isOperationed || result;
                }
            }

            // 2.
            if (!isOperationed)
            {
                if (control is IAddChild)
                {
                    IEnumerable<DependencyObject> allChildren = TreeHelper.FindChildren<DependencyObject>(control);
                    foreach (DependencyObject child in allChildren)
                    {
                        bool isContentOverridden = OverrideControlContent(child, contentToOverride);
                        isOperationed = isOperationed || isContentOverridden;
                    }
                }
            }

            return isOperationed;
        }

		/// <summary>
		/// Creates the column's dictionary if it is missing, replaces any earlier entry under the
		/// key, and sets the attached property again. Returns false only for a null column.
		/// </summary>
		bool SaveColumnConfigInfo(DataGridColumn dataGridColumn, ColumnConfigInfo columnConfigInfo)
        {
            if (dataGridColumn == null)
            {
                return false;
            }

            var attachedResources = GetAttachedResources(dataGridColumn);
            if (attachedResources == null)
            {
                attachedResources = new ResourceDictionary();
            }
            attachedResources[DRAGGABLEDATAGRID_COLUMNCONFIGINFO_RESOURCEKEY] = columnConfigInfo;
            SetAttachedResources(dataGridColumn, attachedResources);
            return true;
        }

		/// <summary>
		/// Returns false with a null out value when the column is null, has no dictionary, or has
		/// no ColumnConfigInfo under the key.
		/// </summary>
		bool TryLoadColumnConfigInfo(DataGridColumn dataGridColumn, out ColumnConfigInfo columnConfigInfo)
        {
            columnConfigInfo = null;
            if (dataGridColumn == null)
            {
                return false;
            }

            var attachedResources = GetAttachedResources(dataGridColumn);
            if (attachedResources == null)
            {
                return false;
            }
            else
            {
                var resourceObj = attachedResources[DRAGGABLEDATAGRID_COLUMNCONFIGINFO_RESOURCEKEY];
                var resultConfigInfo = resourceObj as ColumnConfigInfo;
                if (resultConfigInfo == null)
                {
                    return false;
                }
                else
                {
                    columnConfigInfo = resultConfigInfo;
                    return true;
                }
            }
        }
        #endregion
    }
}
