/*
 * Extends the WPF DataGrid so that each column's order, width and visibility are saved to a
 * per-grid text file and restored the next time the grid loads. On first load the grid reads the
 * file, applies the saved entries to matching columns, starts listening for column width changes
 * and, if enabled, appends a settings column whose header button opens a dialog for choosing shown
 * and hidden columns. A reorder, a debounced width change or a dialog result each end in
 * RecordSequenceAndWidth, which rebuilds ColumnConfigInfos and rewrites the file. Columns are
 * matched to saved entries by the string GetColumnMark derives. Columns hidden at first load are
 * left out of both the dialog and the file.
 */
namespace Cal2.Wpf.ModuleBase.Controls
{
    using Microsoft.CSharp;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using Cal2.UserPlugs.UserPlugsBase.Controls;

    /// <summary>
    /// 可自定义显示列(带配置文件记录每一列的宽度和排列顺序)的收藏数据集
    /// </summary>
    public class DraggableDataGrid : DataGrid
    {
        #region Constants

        private const string SUFFIX = ".cfg";  // 文件后缀
        private const char COLUMN_TO_COLUMN_DELIMITER = ' ';    // 用于分隔所有列配置信息的分隔符
        private const char NAME_TO_WIDTH_DELIMITER = '-';   // 用于一列的列名与宽度的分隔符

        /// <summary>
        /// Quiet period in milliseconds. A save happens only after no width change has arrived for
        /// this long, so a drag that fires many changes writes the file once.
        /// </summary>
        private const int TIMER_INTERVAL = 300;

        /// <summary>
        /// This is also the mark GetColumnMark returns for the settings column, taken from its
        /// Header. That is how each loop here recognizes the settings column and skips it.
        /// </summary>
        private const string CONFIG_COLUMN_NAME = "DEFAULT_COLUMN_SETTING"; // 系统设计的列头的名称

        #endregion Constants

        #region Variables

        /// <summary>
        /// Besides telling the first load from later ones, it makes Timer_Elapsed skip saving while
        /// it is still false.
        /// </summary>
        private bool isLoaded = false;  //判定数据表格是否已加载

        /// <summary>
        /// Created by the first width change and discarded in Unloaded. Without a synchronizing
        /// object it raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        private System.Timers.Timer timer;  // 定时器，用于等用户拖动完快点列后才进行保存

        /// <summary>
        /// Gives per-column Width change notifications through AddValueChanged and
        /// RemoveValueChanged. The same ColumnWidth_Changed handler is passed each time, so a
        /// removal finds the earlier subscription.
        /// </summary>
        private System.ComponentModel.DependencyPropertyDescriptor _DescriptorDataGridColWidth;

        /// <summary>
        /// Holds the columns that were not Visible when the grid first loaded. They keep their
        /// design-time state and are excluded from the dialog and from the saved file.
        /// </summary>
        private List<DataGridColumn> defaultHiddenColumn = new List<DataGridColumn>();

        #endregion Variables

        // 要求用户必须提供一个文件名，用于让数据表格记录自己的列排序与列宽信息
        public string SaveColumnSequenceAndWidthFile { get; set; }

        /// <summary>
        /// 是否允许可以对列进行显示或者隐藏
        /// </summary>
        public bool EnableColumnSetting { get; set; }

        /// <summary>
        /// 列配置信息
        /// </summary>
        public List<ColumnConfigInfo> ColumnConfigInfos { get; set; }

        #region Construction

        /// <summary>
        /// Only wires events. Columns and SaveColumnSequenceAndWidthFile are assigned after
        /// construction, so applying the saved layout waits for Loaded.
        /// </summary>
        public DraggableDataGrid()
        {
            this.Loaded += new RoutedEventHandler(DraggableDataGrid_Loaded);
            this.ColumnReordered += new EventHandler<DataGridColumnEventArgs>(DraggableDataGrid_ColumnReordered);
            this.Unloaded += new RoutedEventHandler(DraggableDataGrid_Unloaded);
            _DescriptorDataGridColWidth = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));
        }

        #endregion Construction

        #region Private Methods

        /// <summary>
        /// 数据表格加载完毕后就对列的显示样式进行配置
        /// </summary>
        void DraggableDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first successful load applies the file and adds the settings column.
                // Later loads just restore listeners, so the settings column is not added twice.
                if (isLoaded == true)
                {
                    // A grid loaded again after Unloaded takes back the listeners that Unloaded removed.
                    this.ColumnReordered -= new EventHandler<DataGridColumnEventArgs>(DraggableDataGrid_ColumnReordered);
                    // Removing before adding keeps each handler attached once, even if Unloaded
                    // did not run in between.
                    this.ColumnReordered += new EventHandler<DataGridColumnEventArgs>(DraggableDataGrid_ColumnReordered);
                    this.Unloaded -= new RoutedEventHandler(DraggableDataGrid_Unloaded);
                    this.Unloaded += new RoutedEventHandler(DraggableDataGrid_Unloaded);
                    foreach (DataGridColumn col in this.Columns)
                    {
                        _DescriptorDataGridColWidth.RemoveValueChanged(col, new EventHandler(this.ColumnWidth_Changed));
                        _DescriptorDataGridColWidth.AddValueChanged(col, new EventHandler(this.ColumnWidth_Changed));
                    }
                    return;
                }
                // Captured before any saved settings are applied, so it reflects design-time
                // visibility, not the file.
                defaultHiddenColumn = (from column in this.Columns where column.Visibility != Visibility.Visible select column).ToList();
                // When the file is missing or cannot be read, this is an empty list and the
                // columns keep their design-time layout.
                this.ColumnConfigInfos = GetSavedColumnConfigs();
                // 设计时候已有列mingc 与 配置文件中列名一样的，缺省的是不显示的，如果在需要显示就选中其它，就就会在【其他】的列表中显示，但现在本身缺省做隐藏的列是不会出现在【其他】的列表
                if (ColumnConfigInfos != null && ColumnConfigInfos.Count > 0)
                {
                    foreach (var item in Columns)
                    {
                        // Only columns visible at design time take saved settings. A saved entry
                        // can still make such a column Hidden or Collapsed.
                        if (item.Visibility == Visibility.Visible)
                        {
                            // An entry matches when its stored name equals the column mark
                            // exactly. If the file holds duplicates, the first match wins.
                            ColumnConfigInfo config = ColumnConfigInfos.FirstOrDefault(config1 => config1.Name.Equals(GetColumnMark(item)));
                            if (config != null)
                            {
                                // DisplayIndex must stay below Columns.Count, so a stored index
                                // past the end is clamped. With 5 columns, a stored 8 becomes 4.
                                item.DisplayIndex = config.DisplayIndex <= this.Columns.Count - 1 ? config.DisplayIndex : this.Columns.Count - 1;             //排序位置                                                                          
                                item.Width = config.Width;              //宽度
                                item.Visibility = config.Visibility;    // 可见性
                            }
                        }
                    }
                }

                // Listeners are attached before the settings column is added, so that column's
                // width is not watched.
                foreach (DataGridColumn col in this.Columns)
                {
                    _DescriptorDataGridColWidth.AddValueChanged(col, new EventHandler(this.ColumnWidth_Changed));
                }

                // 添加自定义的列显示控制按钮
                if (this.EnableColumnSetting == true)
                {

                    // The header content is built in code: a borderless button holding a 12 by 12
                    // black rectangle whose opacity mask is the appbar_settings canvas from
                    // application resources, so the icon takes that canvas's shape.
                    DataTemplate headerTemplate = new DataTemplate();
                    FrameworkElementFactory headerPanelFactory = new FrameworkElementFactory(typeof(ToolBar));
                    headerPanelFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                    headerPanelFactory.SetValue(ToolBar.HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
                    headerPanelFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, -4.0, -2.0, -4.0));

                    FrameworkElementFactory buttonFactory = new FrameworkElementFactory(typeof(Button));
                    // Clicking the header button opens the column dialog through
                    // ColumnSetting_Click.
                    buttonFactory.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.ColumnSetting_Click));
                    buttonFactory.SetValue(ToolBar.HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
                    buttonFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    buttonFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, -4.0, 7.0, -4.0));
                    buttonFactory.SetValue(Button.BorderThicknessProperty, new Thickness(0.0));

                    // 这里直接获取窗体资源中的画笔
                    VisualBrush fillBrush = new VisualBrush();
                    Canvas canvas = Application.Current.TryFindResource("appbar_settings") as Canvas;
                    fillBrush.Visual = canvas;
                    fillBrush.Stretch = Stretch.Fill;
                    fillBrush.AutoLayoutContent = true;

                    FrameworkElementFactory rectangleFactory = new FrameworkElementFactory(typeof(Rectangle));
                    rectangleFactory.SetValue(FrameworkElement.WidthProperty, 12.0);
                    rectangleFactory.SetValue(FrameworkElement.HeightProperty, 12.0);
                    rectangleFactory.SetValue(Panel.OpacityMaskProperty, fillBrush);
                    rectangleFactory.SetValue(Shape.FillProperty, Brushes.Black);

                    buttonFactory.AppendChild(rectangleFactory);
                    headerPanelFactory.AppendChild(buttonFactory);
                    headerTemplate.VisualTree = buttonFactory;

                    // 添加一个显示列的列
                    this.Columns.Add(new DataGridTextColumn() { Header = CONFIG_COLUMN_NAME, HeaderTemplate = headerTemplate, MaxWidth = 100, CanUserSort = false, CanUserResize = false, IsReadOnly = true, CanUserReorder = false });
                }
                // Set last, so an exception above leaves it false. The next Loaded then repeats
                // the whole setup, and the first timer tick after a width change only sets it to
                // true without saving.
                isLoaded = true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        void DraggableDataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                // Stopping the timer here drops any pending debounced save.
                timer.Stop();
                timer.Close();
                timer = null;
            }
            // Unloaded detaches the reorder, unload and width handlers. Loaded stays attached and
            // attaches them again when the grid is loaded again.
            this.ColumnReordered -= new EventHandler<DataGridColumnEventArgs>(DraggableDataGrid_ColumnReordered);
            this.Unloaded -= new RoutedEventHandler(DraggableDataGrid_Unloaded);
            foreach (DataGridColumn col in this.Columns)
            {
                _DescriptorDataGridColWidth.RemoveValueChanged(col, new EventHandler(this.ColumnWidth_Changed));
            }
        }

        private void ColumnSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var currentColumnView = new DataGridColumnSettingView();
                // The dialog works on new config objects built from the current columns. Nothing
                // changes on the grid unless the dialog returns true.
                var currentViewModel = new DataGridColumnSettingViewModel(this.GetCurrentColumnConfig());
                currentViewModel.MyViewWindow = currentColumnView;
                currentColumnView.DataContext = currentViewModel;

                if (currentColumnView.ShowDialog() == true)
                {
                    // The view model's DisplayColumns and HiddenColumns drive the new order, width
                    // and visibility, which ResetColumns then saves.
                    ResetColumns(currentViewModel.DisplayColumns, currentViewModel.HiddenColumns);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 用于保存列顺序
        /// </summary>
        void DraggableDataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            // Reordering saves at once, unlike width changes, which go through the timer.
            this.RecordSequenceAndWidth();
        }

        /// <summary>
        /// 监控列宽度变化
        /// </summary>
        void ColumnWidth_Changed(object sender, EventArgs e)
        {
            // Debounce: each change restarts the countdown. Changes at 0, 100 and 200 ms give a
            // single save near 500 ms.
            if (timer == null)
            {
                timer = new System.Timers.Timer(TIMER_INTERVAL);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
                // With AutoReset false, the timer fires once per quiet period instead of
                // repeatedly.
                timer.AutoReset = false;
            }

            timer.Stop();
            timer.Start();
        }

        void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timer.Stop();
            if (isLoaded == false)
            {
                isLoaded = true;
            }
            else
            {
                // Elapsed runs off the UI thread, and the columns can only be read on the
                // dispatcher thread, so the save is marshalled there with a blocking Invoke.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.RecordSequenceAndWidth();
                }));
            }
        }

        /// <summary>
        /// 获取当前集合显示控件的列配置信息
        /// </summary>
        private List<DataGridColumnConfig> GetCurrentColumnConfig()
        {
            List<DataGridColumnConfig> myList = new List<DataGridColumnConfig>();

            try
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    DataGridColumn dataGridColumn = this.Columns[i];
                    string columnMark = GetColumnMark(dataGridColumn);
                    // The settings column and columns hidden at first load are not offered in the
                    // dialog.
                    if (columnMark != CONFIG_COLUMN_NAME && defaultHiddenColumn.FindIndex(column => column == dataGridColumn) == -1)
                    {
                        // The dialog shows the header text, falling back to the mark when the
                        // header is null.
                        string columnHeader = dataGridColumn.Header != null ? dataGridColumn.Header.ToString() : columnMark;
                        bool customColumnWidth = true;
                        // Auto, star and size-to widths are reported as not custom, with a placeholder of
                        // 100 that is used only if the user switches to a custom width.
                        double columnWidth = 100;
                        if (dataGridColumn.Width.IsAuto || dataGridColumn.Width.IsStar || dataGridColumn.Width.IsSizeToHeader || dataGridColumn.Width.IsSizeToCells)
                            customColumnWidth = false;
                        else
                            columnWidth = dataGridColumn.Width.Value;

                        // Visible is true only when the column's Visibility equals the grid's own
                        // Visibility value.
                        myList.Add(new DataGridColumnConfig()
                        {
                            Name = columnMark,
                            Display = columnHeader,
                            DisplayIndex = dataGridColumn.DisplayIndex,
                            Visible = dataGridColumn.Visibility == this.Visibility,
                            CustomColumnWidth = customColumnWidth,
                            ColumnWidth = columnWidth
                        }
                        );
                    }
                }

                return myList;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);

                // On failure, the dialog receives an empty list.
                return new List<DataGridColumnConfig>();
            }
        }

        /// <summary>
        /// 刷新表格显示
        /// </summary>
        private void ResetColumns(ObservableCollection<DataGridColumnConfig> displayColumns, ObservableCollection<DataGridColumnConfig> hiddenColumns)
        {
            try
            {
                // 需要考虑的难点是没有名字的列是表格保留的列，不能剔除，如果剔除了，就（一般情况下）显示不出来了
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    DataGridColumn dataGridColumn = this.Columns[i];
                    // Columns are matched to dialog entries by mark, the same key used in the
                    // file.
                    string headerName = GetColumnMark(dataGridColumn);
                    if (headerName != CONFIG_COLUMN_NAME)
                    {
                        // 显示出来的列
                        DataGridColumnConfig displayedconfig = displayColumns.FirstOrDefault(config =>
                            config.Name.Equals(headerName));
                        if (displayedconfig != null)
                        {
                            // Dialog indices are treated as one higher than grid indices. An entry
                            // at 3 goes to DisplayIndex 2, and 0 or below goes to 0.
                            dataGridColumn.DisplayIndex = displayedconfig.DisplayIndex - 1 < 0 ? 0 : displayedconfig.DisplayIndex - 1;
                            // A custom width is applied in pixels. Otherwise the column returns to
                            // Auto, dropping any star or size-to setting it had.
                            if (displayedconfig.CustomColumnWidth == true)
                                dataGridColumn.Width = displayedconfig.ColumnWidth;
                            else
                                dataGridColumn.Width = DataGridLength.Auto;

                            dataGridColumn.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // 隐藏的列                            
                            DataGridColumnConfig hiddenConfig = hiddenColumns.FirstOrDefault(config =>
                                config.Name.Equals(headerName));
                            // A column found in neither list, such as one hidden at first load,
                            // keeps its visibility but is still moved below.
                            if (hiddenConfig != null)
                            {
                                dataGridColumn.Visibility = Visibility.Hidden;
                            }
                            // 要想实现显示出来的列全部显示在隐藏列之前，只能单独处理显示的列
                            dataGridColumn.DisplayIndex = displayColumns.Count - 1 < 0 ? this.Columns.Count - 1 : displayColumns.Count - 1;
                        }
                    }
                    else
                    {
                        // 显示可变控件设置按钮
                        dataGridColumn.DisplayIndex = this.Columns.Count - 1;
                    }
                }

                // Persists the new layout and refreshes ColumnConfigInfos.
                this.RecordSequenceAndWidth();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private List<ColumnConfigInfo> GetSavedColumnConfigs()
        {
            List<ColumnConfigInfo> list = new List<ColumnConfigInfo>();
            try
            {
                // The path is plain string concatenation, so UserModifiedDataGridPath must already
                // end with a separator for the file to fall inside that folder.
                string myColumnFileName = Cal2FileSystem.Instance.UserModifiedDataGridPath + SaveColumnSequenceAndWidthFile + SUFFIX;
                // The doubled negation means this block runs only when the file exists. Otherwise
                // the list stays empty.
                if (!File.Exists(myColumnFileName) == false)
                {
                    string content = File.ReadAllText(myColumnFileName);
                    // File format: entries separated by single spaces, each written as
                    // DisplayIndex-Name-Width with an optional fourth Visibility field, for
                    // example 0-Name-120-0 1-Age-Auto-1.
                    List<string> columnConfigStrings = content.Split(COLUMN_TO_COLUMN_DELIMITER).ToList<string>();
                    string[] columnConfigStringsArray = columnConfigStrings.ToArray();
                    for (int i = 0; i < columnConfigStringsArray.Length; i++)
                    {
                        ColumnConfigInfo columnConfig = new ColumnConfigInfo();
                        string[] individalColumnConfigInfos = columnConfigStringsArray[i].Split(NAME_TO_WIDTH_DELIMITER);

                        //阻止由于配置文件异常导致程序初始化失败
                        if (individalColumnConfigInfos.Length < 3) continue;

                        int columnDisplayIndex = 0;
                        // An unparsable index leaves 0 rather than skipping the entry.
                        int.TryParse(individalColumnConfigInfos[0], out columnDisplayIndex);
                        columnConfig.DisplayIndex = columnDisplayIndex;
                        columnConfig.Name = individalColumnConfigInfos[1];

                        double columnData = 0;
                        // The width field is tried first as each DataGridLength keyword, then as a
                        // number of pixels, and last as a star value.
                        if (individalColumnConfigInfos[2] == "Auto")
                        {
                            columnConfig.Width = DataGridLength.Auto;
                        }
                        else if (individalColumnConfigInfos[2] == "SizeToHeader")
                        {
                            columnConfig.Width = DataGridLength.SizeToHeader;
                        }
                        else if (individalColumnConfigInfos[2] == "SizeToCells")
                        {
                            columnConfig.Width = DataGridLength.SizeToCells;
                        }
                        else if (Cal2.Util.DataConverter.ICStringToDouble(individalColumnConfigInfos[2], out columnData))
                        {
                            columnConfig.Width = columnData;
                        }
                        else
                        {
                            // Star form: the last character, the star, is dropped. "*" leaves
                            // nothing and means 1 star, and "2.5*" gives 2.5 star. If the rest is
                            // not a number, double.Parse throws and the catch returns an empty
                            // list, so no saved entry is applied at all.
                            string value = individalColumnConfigInfos[2].Remove(individalColumnConfigInfos[2].Length - 1, 1);
                            if (value == string.Empty)
                                columnConfig.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            else
                                columnConfig.Width = new DataGridLength(double.Parse(value), DataGridLengthUnitType.Star);
                        }

                        // 兼容旧的配置文件，未包含列的显隐信息
                        columnConfig.Visibility = Visibility.Visible;

                        // The fourth field holds the Visibility enum number written by
                        // RecordSequenceAndWidth. Three-field entries and unknown codes mean
                        // Visible.
                        if (individalColumnConfigInfos.Length >= 4)
                        {
                            if (individalColumnConfigInfos[3] == "0")
                                columnConfig.Visibility = Visibility.Visible;
                            else if (individalColumnConfigInfos[3] == "1")
                                columnConfig.Visibility = Visibility.Hidden;
                            else if (individalColumnConfigInfos[3] == "2")
                                columnConfig.Visibility = Visibility.Collapsed;
                            else
                                columnConfig.Visibility = Visibility.Visible;
                        }
                        list.Add(columnConfig);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return new List<ColumnConfigInfo>();
            }
        }

        /// <summary>
        /// 记录列宽与顺序
        /// </summary>
        private void RecordSequenceAndWidth()
        {
            // ColumnConfigInfos is cleared and refilled with a fresh snapshot of the columns each
            // time, even when nothing is written to disk.
            if (ColumnConfigInfos == null)
            {
                ColumnConfigInfos = new List<ColumnConfigInfo>();
            }
            ColumnConfigInfos.Clear();
            try
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    ColumnConfigInfo config = new ColumnConfigInfo();
                    string currentMark = GetColumnMark(this.Columns[i]);
                    // These are the same exclusions as in the dialog. The settings column and
                    // columns hidden at first load are never stored, so on the next load they stay
                    // at their design-time state.
                    if (currentMark != CONFIG_COLUMN_NAME && defaultHiddenColumn.FindIndex(column => column == this.Columns[i]) == -1)
                    {
                        config.DisplayIndex = this.Columns[i].DisplayIndex;
                        config.Width = this.Columns[i].Width;
                        config.Name = currentMark;
                        config.Visibility = this.Columns[i].Visibility;

                        // For one product company setting, a column marked ServiceCondition is
                        // stored as Collapsed whatever its current state. The live column itself
                        // is not changed here.
                        if (ACalProductInfo.Company == CompanyName.Telveria)
                        {
                            //隐去ServiceCondition列的显示
                            if (currentMark.ToUpper() == "SERVICECONDITION")
                            {
                                config.Visibility = Visibility.Collapsed;
                            }
                        }
                        ColumnConfigInfos.Add(config);
                    }
                }
                // 如果文件名为空，用户不愿意保留列的配置信息
                if (string.IsNullOrEmpty(SaveColumnSequenceAndWidthFile))
                {
                    return;
                }

                string strTemp = string.Empty;
                foreach (var tempEntity in ColumnConfigInfos)
                {
                    int visibility = (byte)tempEntity.Visibility;
                    string visibilityStr = visibility.ToString();    //0  visible  1 hidden  2 collapsed
                    // The width is written with DataGridLength.ToString, which gives "Auto", a
                    // number, a star form such as "2*", "SizeToHeader" or "SizeToCells". The
                    // reader accepts all of these forms.
                    strTemp = strTemp + tempEntity.DisplayIndex + "-" + tempEntity.Name + "-" + tempEntity.Width.ToString() + "-" + visibilityStr + " ";
                }
                // Drops the trailing space. With no entries the string is empty, so Remove throws
                // and the catch handles it, and no file is written.
                strTemp = strTemp.Remove(strTemp.Length - 1, 1);
                string myFolder = Cal2FileSystem.Instance.UserModifiedDataGridPath;
                // The folder is created on demand before the first write.
                if (!Directory.Exists(myFolder))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(myFolder);
                    directoryInfo.Create();
                }

                string fileName = myFolder + SaveColumnSequenceAndWidthFile + SUFFIX;
                // Overwrites the whole file with the current snapshot.
                File.WriteAllText(fileName, strTemp);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion Private Methods

        #region Static Methods

        /// <summary>
        /// Derives the key that links a column to its saved entry and its dialog entry. The order
        /// is SortMemberPath for a column without a header template, then the header text, then the
        /// text of a TextBlock loaded from the header template, or of a TextBlock inside a Border;
        /// anything else gives an empty string. The settings column has both a template and a
        /// header, so its mark is its Header.
        /// </summary>
        private string GetColumnMark(DataGridColumn column)
        {
            try
            {
                if (column.HeaderTemplate == null && column.SortMemberPath != string.Empty)
                {
                    return column.SortMemberPath;
                }
                if (column.Header != null)
                {
                    return column.Header.ToString();
                }
                if (column.HeaderTemplate != null)
                {
                    // LoadContent builds a fresh copy of the template on each call, so the Border
                    // check below loads it a second time.
                    TextBlock blockHeaderText = column.HeaderTemplate.LoadContent() as TextBlock;
                    if (blockHeaderText != null)
                    {
                        return blockHeaderText.Text;
                    }
                    else
                    {
                        Border border = column.HeaderTemplate.LoadContent() as Border;
                        if (border != null)
                        {
                            // A Border whose child is not a TextBlock makes this throw, and the
                            // catch turns that into an empty mark.
                            return (border.Child as TextBlock).Text;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            return string.Empty;
        }

        #endregion Static Methods
    }

    /// <summary>
    /// One saved column entry: its mark, display position, width and visibility, as read from or
    /// written to the file and kept in ColumnConfigInfos.
    /// </summary>
    public class ColumnConfigInfo
    {
        private string _Name;
        private int _DisplayIndex;
        private System.Windows.Controls.DataGridLength _Width;
        private System.Windows.Visibility _Visibility;

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public int DisplayIndex
        {
            get
            {
                return _DisplayIndex;
            }
            set
            {
                _DisplayIndex = value;
            }
        }

        public System.Windows.Controls.DataGridLength Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }

        public System.Windows.Visibility Visibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                _Visibility = value;
            }
        }
    }
}
