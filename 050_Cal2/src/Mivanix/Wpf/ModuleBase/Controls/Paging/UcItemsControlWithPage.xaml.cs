/*
 * A paged content control that wraps content between a top and a bottom page bar, both found in
 * its template. The control binds each bar to itself. A bar sends a command key string through
 * ExecuteJumpPageCommand. ExecuteJumpPage then runs the matching external page command, clamps the
 * target page to the config's first and last page numbers, and stores it in QueryPageNumber. It
 * then fires a private refresh event whose three handlers run in order: flag the config as
 * refreshing, run RefreshCommand, clear the jump number. Changes on the bound PagingConfig are
 * turned into PropertyChanged notifications for the Can* properties. A page size change saves the
 * config and jumps to the first page.
 */
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using Cal2.Windows.Mvvm;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.ModuleBase.Controls.Paging
{
    /// <summary>
    /// UcItemsControlWithPage.xaml 的交互逻辑
    /// </summary>
    public partial class UcItemsControlWithPage : ContentControl, INotifyPropertyChanged
    {
        private const string NAME_TOP_UCPAGEBAR = "pbTopPageBar";
        private const string NAME_BOTTOM_UCPAGEBAR = "pbBottomPageBar";
        private const string NAME_NUMERICUPDOWN_TEXTBOX = "PART_TextBox";
        private const int PAGE_STEP = 1;

        #region 静态成员
        /// <summary>
        /// These key strings are the command parameters that ExecuteJumpPage compares by value to
        /// decide which page to go to.
        /// </summary>
        public static string JumpToPageCommandKey { get; private set; } = "JumpToPageCommandKey";
        public static string PreviousPageCommandKey { get; private set; } = "PreviousPageCommandKey";
        public static string NextPageCommandKey { get; private set; } = "NextPageCommandKey";
        public static string FirstPageCommandKey { get; private set; } = "FirstPageCommandKey";
        public static string LastPageCommandKey { get; private set; } = "LastPageCommandKey";
        #endregion

        #region DependencyProperty

        /// <summary>
        /// Registered under the name "PagingInfo", which matches the CLR wrapper; bindings use that
        /// name, not the field name.
        /// </summary>
        public static readonly DependencyProperty PagingConfigProperty = DependencyProperty.Register("PagingInfo", typeof(PagingConfig), typeof(UcItemsControlWithPage), new PropertyMetadata(null, PagingInfoChanged));

        public static readonly DependencyProperty RefreshCommandParameterProperty = DependencyProperty.Register("RefreshCommandParameter", typeof(object), typeof(UcItemsControlWithPage));

        public static readonly DependencyProperty PageBarPositionProperty = DependencyProperty.Register("PageBarPosition", typeof(PageBarPosition), typeof(UcItemsControlWithPage), new PropertyMetadata(PageBarPosition.Bottom, PageBarPositionChanged));

        public static readonly DependencyProperty RefreshCommandProperty = DependencyProperty.Register("RefreshCommand", typeof(ICommand), typeof(UcItemsControlWithPage));

        public static readonly DependencyProperty JumpToPageCommandProperty = DependencyProperty.Register("JumpToPageCommand", typeof(ICommand), typeof(UcItemsControlWithPage));
        public static readonly DependencyProperty FirstPageCommandProperty = DependencyProperty.Register("FirstPageCommand", typeof(ICommand), typeof(UcItemsControlWithPage));
        public static readonly DependencyProperty PreviousPageCommandProperty = DependencyProperty.Register("PreviousPageCommand", typeof(ICommand), typeof(UcItemsControlWithPage));
        public static readonly DependencyProperty NextPageCommandProperty = DependencyProperty.Register("NextPageCommand", typeof(ICommand), typeof(UcItemsControlWithPage));
        public static readonly DependencyProperty LastPageCommandProperty = DependencyProperty.Register("LastPageCommand", typeof(ICommand), typeof(UcItemsControlWithPage));
        #endregion

        #region 事件
        /// <summary>
        /// Its handlers run in subscription order, so ToRefresh, Refreshing and Refreshed always
        /// fire in that sequence.
        /// </summary>
        private event PagingEventHandler _RefreshEvent;

        #endregion

        /// <summary>
        /// Filled from the template in the constructor; PageBarPositionChanged toggles their
        /// visibility.
        /// </summary>
        private UcPageBar _TopPageBar;
        private UcPageBar _BottomPageBar;

        public UcItemsControlWithPage()
        {
            InitializeComponent();

            // The template must be applied first, or Template.FindName would not find the named
            // page bars.
            this.ApplyTemplate();

            _TopPageBar = this.Template.FindName(NAME_TOP_UCPAGEBAR, this) as UcPageBar;
            _BottomPageBar = this.Template.FindName(NAME_BOTTOM_UCPAGEBAR, this) as UcPageBar;

            InitializeUcPageBar(_TopPageBar);
            InitializeUcPageBar(_BottomPageBar);

            // 允许重复“追加包含”, 从而可以自定义刷新过程，同时支持默认刷新过程
            _RefreshEvent -= ToRefresh;
            _RefreshEvent += ToRefresh;
            _RefreshEvent -= Refreshing;
            _RefreshEvent += Refreshing;
            _RefreshEvent -= Refreshed;
            _RefreshEvent += Refreshed;
            
            // Wraps ExecuteJumpPage so the page bars, which have this control as DataContext, can
            // pass a command key as the parameter.
            ExecuteJumpPageCommand = new DelegateCommand(ExecuteJumpPage);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExecuteJumpPageCommand"));
        }

        #region 属性
        public PagingConfig PagingInfo {
            get { return (PagingConfig)GetValue(PagingConfigProperty); }
            set { SetValue(PagingConfigProperty, value); }
        }

        private static void PagingInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcItemsControlWithPage ccTemp = d as UcItemsControlWithPage;
            if (ccTemp == null) return;

            PagingConfig newConfig = e.NewValue as PagingConfig;
            if (newConfig == null) return;

            // The same config can arrive again; removing the handler first keeps it from being
            // attached twice.
            newConfig.PropertyChanged -= ccTemp.PageNumberChanged;
            newConfig.PropertyChanged += ccTemp.PageNumberChanged;

            newConfig.PropertyChanged -= ccTemp.PageSizeChanged;
            newConfig.PropertyChanged += ccTemp.PageSizeChanged;

            // The Can* properties depend on the current config, so they are re-raised
            // whenever a config arrives.
            ccTemp.RefreshCanJumpPage();
        }

        #region -RefreshCommandParameter-
        public object RefreshCommandParameter {
            get { return GetValue(RefreshCommandParameterProperty); }
            set { SetValue(RefreshCommandParameterProperty, value); }
        }
        #endregion

        #region -PageBarPosition-
        public PageBarPosition PageBarPosition {
            get { return (PageBarPosition)GetValue(PageBarPositionProperty); }
            set { SetValue(PageBarPositionProperty, value); }
        }

        private static void PageBarPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcItemsControlWithPage ccTemp = d as UcItemsControlWithPage;
            if (ccTemp == null) return;

            UcPageBar topFunctionBar = ccTemp._TopPageBar;
            UcPageBar bottomFunctionBar = ccTemp._BottomPageBar;

            // PageBarPosition.None and any unlisted value collapse both bars.
            switch ((PageBarPosition)e.NewValue)
            {
                case PageBarPosition.Top:
                    topFunctionBar.Visibility = Visibility.Visible;
                    bottomFunctionBar.Visibility = Visibility.Collapsed;
                    break;

                case PageBarPosition.Bottom:
                    topFunctionBar.Visibility = Visibility.Collapsed;
                    bottomFunctionBar.Visibility = Visibility.Visible;
                    break;

                case PageBarPosition.Both:
                    topFunctionBar.Visibility = Visibility.Visible;
                    bottomFunctionBar.Visibility = Visibility.Visible;
                    break;

                case PageBarPosition.None:
                default:
                    topFunctionBar.Visibility = Visibility.Collapsed;
                    bottomFunctionBar.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        #endregion
        
        #region -CanJumpToPage-
        public bool CanJumpToPage {
            get
            {
                if (PagingInfo == null)
                    return false;

                // JumpPageNumber is nullable; when it is null both lifted comparisons are false.
                // With first page 1 and last page 10, a jump number of 12 gives false.
                return PagingInfo.JumpPageNumber >= PagingInfo.FirstPageNumber && PagingInfo.JumpPageNumber <= PagingInfo.LastPageNumber;
            }
        }
        #endregion

        #region -CanPreviousPage-
        public bool CanPreviousPage {
            get
            {
                if (PagingInfo == null)
                    return false;

                // With PageNumber 1 and FirstPageNumber 1, 0 >= 1 is false, so there is no
                // previous page.
                return (PagingInfo.PageNumber - 1 >= PagingInfo.FirstPageNumber);
            }
        }
        #endregion

        #region -CanNextPage-
        public bool CanNextPage {
            get
            {
                if (PagingInfo == null)
                    return false;

                return (PagingInfo.PageNumber + 1 <= PagingInfo.LastPageNumber);
            }
        }
        #endregion

        #region -CanFirstPage-
        public bool CanFirstPage {
            get
            {
                if (PagingInfo == null)
                    return false;

                // CanFirstPage and CanLastPage reduce to the same test: the range is not empty.
                return (PagingInfo.FirstPageNumber <= PagingInfo.LastPageNumber);
            }
        }
        #endregion

        #region -CanLastPage-
        public bool CanLastPage {
            get
            {
                if (PagingInfo == null)
                    return false;

                return (PagingInfo.LastPageNumber >= PagingInfo.FirstPageNumber);
            }
        }
        #endregion
        #endregion

        #region 命令属性
        public ICommand RefreshCommand {
            get { return (ICommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }

        public ICommand ExecuteJumpPageCommand {
            get; private set;
        }

        public ICommand JumpToPageCommand {
            get { return (ICommand)GetValue(JumpToPageCommandProperty); }
            set { SetValue(JumpToPageCommandProperty, value); }
        }

        public ICommand FirstPageCommand {
            get { return (ICommand)GetValue(FirstPageCommandProperty); }
            set { SetValue(FirstPageCommandProperty, value); }
        }

        public ICommand PreviousPageCommand {
            get { return (ICommand)GetValue(PreviousPageCommandProperty); }
            set { SetValue(PreviousPageCommandProperty, value); }
        }

        public ICommand NextPageCommand {
            get { return (ICommand)GetValue(NextPageCommandProperty); }
            set { SetValue(NextPageCommandProperty, value); }
        }

        public ICommand LastPageCommand {
            get { return (ICommand)GetValue(LastPageCommandProperty); }
            set { SetValue(LastPageCommandProperty, value); }
        }
        #endregion

        #region 上下分页块初始化
        /// <summary>
        /// PageBar的初始化
        /// </summary>
        /// <param name="ucPageBar">ucPageBar对象</param>
        private void InitializeUcPageBar(UcPageBar ucPageBar)
        {
            // Makes bindings inside the bar resolve against this control's Can* properties and
            // commands.
            ucPageBar.DataContext = this;

            NumericUpDown nud = ucPageBar.nudJumpToPage;

            // 隐藏 NumericUpDown textbox的滚动条
            nud.ApplyTemplate();
            TextBox tb = nud.Template.FindName(NAME_NUMERICUPDOWN_TEXTBOX, nud) as TextBox;
            tb.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
        #endregion

        #region 执行跳转命令
        /// <summary>
        /// Unknown keys, a missing config, or a refresh already in progress leave the page
        /// unchanged. For a known key, the matching external command receives the config before
        /// QueryPageNumber is updated.
        /// </summary>
        private void ExecuteJumpPage(object param)
        {
            string commandKey = param as string;
            if (commandKey == null)
                return;

            PagingConfig config = this.PagingInfo;
            if (config == null)
                return;

            // While ToRefresh's flag stays set, every further page command is ignored.
            if (config.IsInnerRefreshing)
                return;

            // 确定跳转页码
            bool canExecuteCommand = false;
            // This default is only used if a key below matched, and each branch overwrites it.
            int jumpToPageNum = 1;
            // A jump needs an entered number; with JumpPageNumber null, canExecuteCommand stays
            // false and no refresh happens.
            if (commandKey == JumpToPageCommandKey && config.JumpPageNumber.HasValue)
            {
                jumpToPageNum = config.JumpPageNumber.Value;
                canExecuteCommand = true;

                if (this.JumpToPageCommand != null && JumpToPageCommand.CanExecute(config))
                    this.JumpToPageCommand.Execute(config);
            }
            else if (commandKey == PreviousPageCommandKey)
            {
                jumpToPageNum = config.PageNumber - 1;
                canExecuteCommand = true;

                if (this.PreviousPageCommand != null && PreviousPageCommand.CanExecute(config))
                    this.PreviousPageCommand.Execute(config);
            }
            else if (commandKey == NextPageCommandKey)
            {
                jumpToPageNum = config.PageNumber + 1;
                canExecuteCommand = true;

                if (this.NextPageCommand != null && NextPageCommand.CanExecute(config))
                    this.NextPageCommand.Execute(config);
            }
            else if (commandKey == FirstPageCommandKey)
            {
                jumpToPageNum = config.FirstPageNumber;
                canExecuteCommand = true;

                if (this.FirstPageCommand != null && FirstPageCommand.CanExecute(config))
                    this.FirstPageCommand.Execute(config);
            }
            else if (commandKey == LastPageCommandKey)
            {
                jumpToPageNum = config.LastPageNumber;
                canExecuteCommand = true;

                if (this.LastPageCommand != null && LastPageCommand.CanExecute(config))
                    this.LastPageCommand.Execute(config);
            }



            // 限制页码
            if (jumpToPageNum < config.FirstPageNumber)
            {
                jumpToPageNum = config.FirstPageNumber;
            }
            if (jumpToPageNum > config.LastPageNumber)
            {
                jumpToPageNum = config.LastPageNumber;
            }

            if (canExecuteCommand)
            {
                config.QueryPageNumber = jumpToPageNum;
                PagingEventArgs args = new PagingEventArgs()
                {
                    Config = config,
                };

                // All three handlers are attached in the constructor, so the event is not null
                // here.
                _RefreshEvent(this, args);
            }
        }
        #endregion

        #region PagingConfig 属性改变触发函数
        /// <summary>
        /// Maps each changed PagingConfig property to the Can* properties that depend on it, so
        /// page bar buttons re-query their enabled state. Other property names are ignored.
        /// </summary>
        private void PageNumberChanged(object sender, PropertyChangedEventArgs e)
        {
            PagingConfig cfg = sender as PagingConfig;
            if (cfg == null)
                return;

            // Without listeners there is nothing to notify.
            if (this.PropertyChanged == null)
                return;

            switch (e.PropertyName)
            {
                // A page count change can move any bound, so all Can* properties are re-raised.
                case "PageCount":
                    RefreshCanJumpPage();
                    break;
                case "JumpPageNumber":
                    PropertyChanged(this, new PropertyChangedEventArgs("CanJumpToPage"));
                    break;
                case "PageNumber":
                    PropertyChanged(this, new PropertyChangedEventArgs("CanPreviousPage"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CanNextPage"));
                    break;
                case "FirstPageNumber":
                    PropertyChanged(this, new PropertyChangedEventArgs("CanJumpToPage"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CanPreviousPage"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CanFirstPage"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CanLastPage"));
                    break;
                case "LastPageNumber":
                    PropertyChanged(this, new PropertyChangedEventArgs("CanJumpToPage"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CanNextPage"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CanFirstPage"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CanLastPage"));
                    break;
            }
        }

        /// <summary>
        /// Raises all five Can* notifications. It is used when a new config is set and when
        /// PageCount changes.
        /// </summary>
        private void RefreshCanJumpPage()
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CanJumpToPage"));
                PropertyChanged(this, new PropertyChangedEventArgs("CanPreviousPage"));
                PropertyChanged(this, new PropertyChangedEventArgs("CanNextPage"));
                PropertyChanged(this, new PropertyChangedEventArgs("CanFirstPage"));
                PropertyChanged(this, new PropertyChangedEventArgs("CanLastPage"));
            }
        }

        /// <summary>
        /// Attached to the same PropertyChanged as PageNumberChanged. It reacts only to
        /// ItemsCountPerPage.
        /// </summary>
        private void PageSizeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemsCountPerPage")
            {
                SavePagingConfig();
                // Goes back to the first page after a page size change. This passes through the
                // same path as the bar's first-page button, including the IsInnerRefreshing check.
                ExecuteJumpPage(FirstPageCommandKey);
            }
        }
        #endregion

        #region 保存配置
        private void SavePagingConfig()
        {
            PagingConfig cfg = this.PagingInfo;
            // Only a config with a non-empty Key is registered with the PagingConfigManager
            // singleton and written out by SaveToIni.
            if (cfg != null && !string.IsNullOrEmpty(cfg.Key))
            {
                PagingConfigManager.Instance.Register(this.PagingInfo.Key, this.PagingInfo);
                PagingConfigManager.Instance.SaveToIni();
            }
        }
        #endregion

        #region 刷新事件处理
        private void ToRefresh(object sender, PagingEventArgs e)
        {
            PagingConfig cfg = e.Config;
            // First handler; setting this flag makes ExecuteJumpPage reject new page commands
            // while it is true.
            cfg.IsInnerRefreshing = true;
        }

        private void Refreshing(object sender, PagingEventArgs e)
        {
            PagingConfig cfg = e.Config;
            // RefreshCommand receives RefreshCommandParameter, not the config. The target page is
            // taken from the config's QueryPageNumber, set just before.
            if (RefreshCommand != null && RefreshCommand.CanExecute(this.RefreshCommandParameter))
            {
                this.RefreshCommand.Execute(this.RefreshCommandParameter);
            }
        }

        private void Refreshed(object sender, PagingEventArgs e)
        {
            PagingConfig cfg = e.Config;
            // Clearing the jump number makes CanJumpToPage false and the jump key inert until a
            // new number is entered. If the config raises the change, PageNumberChanged re-raises
            // CanJumpToPage.
            cfg.JumpPageNumber = null;
        }
        #endregion


        /// <summary>
        /// Carries change notifications for the Can* properties and ExecuteJumpPageCommand, which
        /// are plain CLR properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
