/*
 * Control with two parallel drop-down selections, one over SwitchableControlModuleInfo items and
 * one over SwitchablePressureRangeMode items. Lists and commands arrive through dependency
 * properties. When a menu item is clicked, its handler closes the matching popup toggle, reads the
 * item's Tag and executes SetModuleCommand or SetRangeModeListCommand with it. CurrentModule is
 * mirrored into rangeText by its change callback, with "---" standing for no value. The two Get
 * commands and the two lists are only exposed for binding; this code-behind neither invokes nor
 * reads them.
 */
using Cal2.Metro.Controls;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcSwitchControllerControlModule.xaml 的交互逻辑
    /// </summary>
    public partial class UcSwitchControllerControlModule : UserControl
    {
        public UcSwitchControllerControlModule()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Title text for binding; null by default and not used in this code-behind.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Display flag, false by default; nothing in this code-behind reads it.
        /// </summary>
        public static readonly DependencyProperty IsShowTextProperty =
            DependencyProperty.Register("IsShowText", typeof(bool), typeof(UcSwitchControllerControlModule), new PropertyMetadata(false));
        public bool IsShowText
        {
            get { return (bool)GetValue(IsShowTextProperty); }
            set { SetValue(IsShowTextProperty, value); }
        }
        #region CurrentModule
        /// <summary>
        /// 表示当前开关控制装置模块适配器的依赖属性对象。
        /// </summary>
        public static readonly DependencyProperty CurrentModuleProperty =
            DependencyProperty.Register("CurrentModule", typeof(object), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null, new PropertyChangedCallback(ChangedCallback)));

        /// <summary>
        /// 获取或设置当前的开关控制装置模块。
        /// </summary>
        public object CurrentModule
        {
            get { return GetValue(CurrentModuleProperty); }
            set { SetValue(CurrentModuleProperty, value); }
        }
        /// <summary>
        /// Writes the new CurrentModule into rangeText. Null shows "---", and any other object
        /// shows its ToString(), so a string value appears unchanged. If anything throws, including
        /// ToString itself, the text falls back to "---" as well.
        /// </summary>
        private static void ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
                try
                {
                    if (e.NewValue == null)
                    {
                      (d as UcSwitchControllerControlModule).rangeText.Text = "---";
                    }
                    else
                    {
                       (d as UcSwitchControllerControlModule).rangeText.Text = e.NewValue.ToString();
                    }
                }
                catch
                {
                  (d as UcSwitchControllerControlModule).rangeText.Text = "---";
                }
        }
        #endregion

        #region ModuleList
        /// <summary>
        /// Source list for the module menu. It is typed IEnumerable so any collection can be bound,
        /// and it is null by default.
        /// </summary>
        public static readonly DependencyProperty ModuleListProperty =
            DependencyProperty.Register("ModuleList", typeof(IEnumerable), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null));
        /// <summary>
        /// 获取开关控制装置列表。
        /// </summary>
        public IEnumerable ModuleList
        {
            get { return (IEnumerable)GetValue(ModuleListProperty); }
            set { SetValue(ModuleListProperty, value); }
        }
        #endregion
        #region GetModuleListCommand
        /// <summary>
        /// 表示获取开关控制装置列表模块命令的依赖属性对象。
        /// </summary>
        public static readonly DependencyProperty GetModuleListCommandProperty =
            DependencyProperty.Register("GetModuleListCommand", typeof(IDelegateCommand), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置刷新当前开关控制装置列表模块的命令。
        /// </summary>
        public IDelegateCommand GetModuleListCommand
        {
            get { return (IDelegateCommand)GetValue(GetModuleListCommandProperty); }
            set { SetValue(GetModuleListCommandProperty, value); }
        }
        #endregion

        #region SetModuleCommand
        /// <summary>
        /// 表示指定开关的依赖属性对象。
        /// </summary>
        public static readonly DependencyProperty SetModuleCommandProperty =
            DependencyProperty.Register("SetModuleCommand", typeof(IDelegateCommand), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置指定开关或解除指定开关的命令。
        /// </summary>
        public IDelegateCommand SetModuleCommand
        {
            get { return (IDelegateCommand)GetValue(SetModuleCommandProperty); }
            set { SetValue(SetModuleCommandProperty, value); }
        }
        #endregion
        /// <summary>
        /// Handles a click on a module menu item. Unchecking tooglePopupButton first closes the
        /// popup, whether or not a command follows.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            tooglePopupButton.IsChecked = false;
            // e.Source is the element that raised the Click. The Tag therefore comes from the
            // clicked MenuItem even when the handler is attached on a parent of the items.
            var item = e.Source as MenuItem;
            // The Tag must hold a SwitchableControlModuleInfo or be null; a null Tag skips the
            // command.
            var module = (SwitchableControlModuleInfo)item.Tag;
            // SetModuleCommand receives the chosen module as its parameter.
            if (module != null) SetModuleCommand.Execute(module);
        }



        /// <summary>
        /// False by default; this code-behind never reads it.
        /// </summary>
        public bool RangeModeSwitchable
        {
            get { return (bool)GetValue(RangeModeSwitchableProperty); }
            set { SetValue(RangeModeSwitchableProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RangeModeSwitchable.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RangeModeSwitchableProperty =
            DependencyProperty.Register("RangeModeSwitchable", typeof(bool), typeof(UcSwitchControllerControlModule), new PropertyMetadata(false));




        #region RangeModeList
        /// <summary>
        /// 获取压力量程切换包含的压力量程信息列表。
        /// </summary>
        public IEnumerable RangeModeList
        {
            // Source list for the range-mode menu, null by default.
            get { return (IEnumerable)GetValue(RangeModeListProperty); }
            set { SetValue(RangeModeListProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RangeModeList.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RangeModeListProperty =
            DependencyProperty.Register("RangeModeList", typeof(IEnumerable), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null));

        #endregion

        #region GetRangeModeListCommand
        /// <summary>
        /// 表示获取压力量程切换包含的压力量程信息列表命令的依赖属性对象。
        /// </summary>
        public static readonly DependencyProperty GetRangeModeListCommandProperty =
            DependencyProperty.Register("GetRangeModeListCommand", typeof(IDelegateCommand), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置刷新当前压力量程切换包含的压力量程信息列表命令
        /// </summary>
        public IDelegateCommand GetRangeModeListCommand
        {
            get { return (IDelegateCommand)GetValue(GetRangeModeListCommandProperty); }
            set { SetValue(GetRangeModeListCommandProperty, value); }
        }
        #endregion

        #region SetRangeModeListCommand
        /// <summary>
        /// 表示进行压力量程切换的依赖属性对象。
        /// </summary>
        public static readonly DependencyProperty SetRangeModeListCommandProperty =
            DependencyProperty.Register("SetRangeModeListCommand", typeof(IDelegateCommand), typeof(UcSwitchControllerControlModule), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置指定压力量程的命令。
        /// </summary>
        public IDelegateCommand SetRangeModeListCommand
        {
            // Despite the List in its name, it is executed with a single
            // SwitchablePressureRangeMode taken from the clicked item.
            get { return (IDelegateCommand)GetValue(SetRangeModeListCommandProperty); }
            set { SetValue(SetRangeModeListCommandProperty, value); }
        }
        #endregion
        /// <summary>
        /// Same flow as MenuItem_Click, applied to range modes. It closes
        /// rangeModeTooglePopupButton, takes the clicked item's Tag as a
        /// SwitchablePressureRangeMode and executes SetRangeModeListCommand with it unless the Tag
        /// is null.
        /// </summary>
        private void RangeModeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            rangeModeTooglePopupButton.IsChecked = false;
            var item = e.Source as MenuItem;
            var module = (SwitchablePressureRangeMode)item.Tag;
            if (module != null) SetRangeModeListCommand.Execute(module);
        }
    }
}
