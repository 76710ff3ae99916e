/*
 * Shows one tab per online-solution view model, and each tab hosts a new UcOnlineSolutionView with
 * that view model as its DataContext. Tabs are removed by matching their DataContext by reference,
 * so callers must pass the same instance they added. Header heights are recomputed after every add
 * or remove.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Views.Base;
using Cal2.Wpf.Modules.TestSolutions.Views;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Views
{
    /// <summary>
    /// ThermohygrometerDashboardView.xaml 的交互逻辑
    /// </summary>
    public partial class ThermohygrometerDashboardView
    {
        public ThermohygrometerDashboardView()
        {
            this.InitializeComponent();
        }

        public void AddOnlineSolution(OnlineSolutionViewModel tpViewModel)
        {
            var userControl = new UcOnlineSolutionView();
            userControl.DataContext = tpViewModel;
            TabItem tabItem = new TabItem();
            tabItem.DataContext = userControl.DataContext;
            // The header text is copied once from WorkingSolution.Name and is not bound, so later
            // renames do not reach the tab.
            tabItem.Header = new TextBlock { Text = tpViewModel.WorkingSolution.Name, VerticalAlignment = VerticalAlignment.Center, FontSize = 14 };
            tabItem.Content = userControl;
            tabOnlineSolution.Items.Add(tabItem);
            SetTabItemHeaderHeight();
        }

        public void DeleteOnlineSolution(OnlineSolutionViewModel tpViewModel)
        {
            var vm = this.DataContext as OnlineSolutionViewModel;
            for (int i = 0; i < tabOnlineSolution.Items.Count; i++)
            {
                var tabItem = tabOnlineSolution.Items[i] as TabItem;
                if (tabItem == null)
                {
                    continue;
                }
                // Only the first tab holding this exact instance is removed; a view model that was
                // never added leaves the tabs unchanged.
                if (tabItem.DataContext != tpViewModel)
                {
                    continue;
                }
                tabOnlineSolution.Items.Remove(tabItem);
                break;
            }

            SetTabItemHeaderHeight();

        }

        public void SetTabItemHeaderHeight()
        {
            if (tabOnlineSolution.Items.Count > 0)
            {
                foreach (TabItem item in tabOnlineSolution.Items)
                {
                    // A single tab gets zero height, which hides its header, while two or more
                    // tabs all get 50, so going from two tabs to one hides the remaining header.
                    item.Height = tabOnlineSolution.Items.Count == 1 ? 0 : 50;
                }
            } 
        }
    }
}
