/*
 * Shows the open test programs in two ways at once: as tabs and as a list. AddTestProgram resolves
 * each program's tab view and list view through the IUserControlLocator service and binds both to
 * the program's view model. Removal and selection later find entries by comparing DataContext with
 * that same view model reference. SetListView and SetDefaultView add any online program that is
 * missing, tab header heights are recalculated after every add or delete, and Ctrl+Q reveals the
 * calibration log panel.
 */
#pragma warning disable 1591

namespace Cal2.Wpf.Modules.TestProgramBase.Views {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.Windows.Interfaces;
    using Cal2.Core.Services;
    using Cal2.Wpf.Modules.TestProgramBase.Controls;
    using Cal2.Wpf.ModuleBase;

    /// <summary>
    /// TestProgramDashboardView.xaml 的交互逻辑
    /// </summary>
    public partial class TestProgramDashboardView : MetroWindow
    {
        public Border TaskManager
        {
            get { return taskmanager; }
            set { taskmanager = value; }
        }

        public TestProgramDashboardView()
        {
            InitializeComponent();
        }       

        /// <summary>
        /// Clears ModuleManager's CurrentModuleActivatedViewKey before closing the window. Because
        /// this method hides Window.Close, it runs only when called through this type.
        /// </summary>
        public void Close()
        {
            object test=this.DataContext;
            ModuleManager.Instance.CurrentModuleActivatedViewKey = null;
            base.Close();
        }

        /// <summary>
        /// 添加一个新的测试程序选项卡
        /// </summary>
        /// <param name="tpViewModel"></param>
        public void AddTestProgram(TestProgramViewModelBase tpViewModel)
        {
            TestProgramDashboardViewModel vm = this.DataContext as TestProgramDashboardViewModel;
            object viewobj=null;
            // If the tab view cannot be located, nothing is added at all, not even the list entry.
            if (ServiceLocator.Instance.Resolve<IUserControlLocator>().TryLocate(tpViewModel.View, out viewobj))
            {
                UcTestProgramBase tpView = viewobj as UcTestProgramBase;
                tpView.DataContext = tpViewModel;   //give the instance for processing data of test program

                TabItem newtabItem = new TabItem();
                // The tab's DataContext is the view model itself, which is the key that
                // DeleteTestProgram and SetActiveTestProgram match by reference.
                newtabItem.DataContext = tpView.DataContext;
                newtabItem.Header = new UcTestProgramTabHeader() { HorizontalContentAlignment = HorizontalAlignment.Stretch };
                newtabItem.Content = tpView;
                tabTestProgram.Items.Add(newtabItem);

                SetTabItemHeaderHeight();

                //viewobj add to list view
                object viewlistobj = null;
                // The list view is resolved from the ListView key of the same view model, and the
                // program then takes the dashboard's current IsListView mode.
                if (ServiceLocator.Instance.Resolve<IUserControlLocator>().TryLocate(tpViewModel.ListView, out viewlistobj))
                {
                    UcTestProgramBase tplstView = viewlistobj as UcTestProgramBase;
                    tplstView.DataContext = tpViewModel;   //give the instance for processing data of test program

                    lstTestProgram.Items.Add(tplstView);
                    tpViewModel.IsListView = vm.IsListView;
                }          
            }
        }

        /// <summary>
        /// 删除当前测试程序选项卡
        /// </summary>
        /// <param name="tpViewModel"></param>
        public void DeleteTestProgram(TestProgramViewModelBase tpViewModel)
        {
            TestProgramDashboardViewModel vm = this.DataContext as TestProgramDashboardViewModel;
            // Removes the first tab and the first list entry bound to the given view model,
            // skipping entries of other types. Header heights are recalculated between the two
            // searches.
            for (int i = 0; i < this.tabTestProgram.Items.Count; i++)
            {
                TabItem tab = this.tabTestProgram.Items[i] as TabItem;
                if (tab == null)
                {
                    continue;
                }

                if (tab.DataContext == tpViewModel)
                {
                    this.tabTestProgram.Items.Remove(tab);
                    break;
                }
            }
            SetTabItemHeaderHeight();

            //delete the instance of list view
            for (int i = 0; i < this.lstTestProgram.Items.Count; i++)
            {
                UcTestProgramBase pView = this.lstTestProgram.Items[i] as UcTestProgramBase;
                if (pView == null)
                {
                    continue;
                }

                if (pView.DataContext == tpViewModel)
                {
                    this.lstTestProgram.Items.Remove(pView);
                    return;
                }
            }
        }

        public void SetActiveTestProgram(TestProgramViewModelBase tpViewModel)
        {
            TestProgramDashboardViewModel vm = this.DataContext as TestProgramDashboardViewModel;
            // In list mode the selected tab is left unchanged.
            if (vm.IsListView)  //Do not change when list view
            {
                return;
            }

            for (int i = 0; i < this.tabTestProgram.Items.Count; i++)
            {
                TabItem tab = this.tabTestProgram.Items[i] as TabItem;
                if (tab == null)
                {
                    continue;
                }

                if (tab.DataContext == tpViewModel)
                {
                    this.tabTestProgram.SelectedItem = tab;
                    return;
                }
            }
        }

        public void SetListView()
        {
            TestProgramDashboardViewModel vm = this.DataContext as TestProgramDashboardViewModel;
            // Adds every online program that no list entry is bound to; note that AddTestProgram
            // also creates a tab for each program it adds.
            foreach (var tp in vm.OnlineTestProgramViewModelList)
            {
                bool find = false;
                for (int i = 0; i < this.lstTestProgram.Items.Count; i++)
                {
                    UcTestProgramBase pView = this.lstTestProgram.Items[i] as UcTestProgramBase;
                    if (pView.DataContext==tp )
                    {
                        find = true;
                        break;
                    }
                }
                if (find==false)
                    AddTestProgram(tp);
            }
        }

        public void SetDefaultView()
        {
            TestProgramDashboardViewModel vm = this.DataContext as TestProgramDashboardViewModel;
            // Works like SetListView, but looks for a bound TabItem in the tab control instead of
            // the list.
            foreach (var tp in vm.OnlineTestProgramViewModelList)
            {
                bool find = false;
                for (int i = 0; i < this.tabTestProgram.Items.Count; i++)
                {
                    TabItem pView = this.tabTestProgram.Items[i] as TabItem;
                    if (pView.DataContext == tp)
                    {
                        find = true;
                        break;
                    }
                }
                if (find == false)
                    AddTestProgram(tp);
            }
        }

        /// <summary>
        /// A single tab gets height 0, which hides its header, while two or more tabs each get a
        /// 50-high header. Example: deleting down to one tab changes that tab's height from 50 to
        /// 0.
        /// </summary>
        public void SetTabItemHeaderHeight() 
        {
            if (this.tabTestProgram.Items.Count > 0)
            {
                foreach (TabItem item in this.tabTestProgram.Items)
                {
                    item.Height = this.tabTestProgram.Items.Count == 1 ? 0 : 50;
                }
            }
        }

        #region 关于校验日志区域属性
        /// <summary>
        /// 是否显示校准日志面板
        /// </summary>
        public Boolean IsShowCalibrationLogsPanel
        {
            get
            {
                return (Boolean)this.GetValue(IsShowCalibrationLogsPanelProperty);
            }
            set
            {
                this.SetValue(IsShowCalibrationLogsPanelProperty, value);
            }
        }
        /// <summary>
        /// Defaults to false; within this class only the Ctrl+Q handler sets it, and always to
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsShowCalibrationLogsPanelProperty = DependencyProperty.Register("IsShowCalibrationLogsPanel", typeof(Boolean), typeof(TestProgramDashboardView), new PropertyMetadata(false));
        #endregion

        private void wndScanUUT_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // HasFlag also accepts Ctrl held together with other modifiers, so Ctrl+Shift+Q opens
            // the panel as well.
            if (e.KeyboardDevice.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Control) && e.Key == System.Windows.Input.Key.Q)
            {
                this.IsShowCalibrationLogsPanel = true;
            }
        }
    }
}
