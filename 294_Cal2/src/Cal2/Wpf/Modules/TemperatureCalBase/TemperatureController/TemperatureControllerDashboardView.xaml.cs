/*
 * Hosts one UcTemperatureControllerView per controller view model in a list, and uses each view
 * model as that view's DataContext. Adding, deleting and resizing the window all end by
 * recomputing item heights, so the controls share the window's height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.TemperatureController
{
    /// <summary>
    /// Interaction logic for TemperatureControllerDashboardView.xaml
    /// </summary>
    public partial class TemperatureControllerDashboardView : MetroWindow
    {
        public TemperatureControllerDashboardView()
        {
            InitializeComponent();
        }

        #region ***Proeprties of IView

        public void AddTemperatureController(TemperatureControllerViewModel tcViewModel)
        {
            UcTemperatureControllerView ucView = new UcTemperatureControllerView();
            ucView.DataContext = tcViewModel;
            this.lstTemperatureController.Items.Add(ucView);
            ResetHeight();
        }

        public void DeleteTemperatureController(TemperatureControllerViewModel tcViewModel)
        {
            for (int i = 0; i < this.lstTemperatureController.Items.Count; i++)
            {
                UcTemperatureControllerView ucView = this.lstTemperatureController.Items[i] as UcTemperatureControllerView;
                if (ucView == null)
                    continue;
                // Matches by reference on DataContext and removes only the first matching view.
                if (ucView.DataContext == tcViewModel)
                {
                    this.lstTemperatureController.Items.Remove(ucView);
                    break;
                }
            }
            ResetHeight();
        }

        private void ResetHeight()
        {
            // The window height minus 30 is shared evenly, with a floor of 350. With ActualHeight
            // 1030 and 2 items, each gets 500; with 4 items, 250 is raised to 350. With no items,
            // the loop below sets nothing.
            double itemHeight = (this.ActualHeight - 30) / this.lstTemperatureController.Items.Count;
            if (itemHeight < 350)
                itemHeight = 350;
            foreach (UcTemperatureControllerView ucView in this.lstTemperatureController.Items)
            {
                ucView.Height = itemHeight;
            }
        }
        #endregion

        private void wndScanUUT_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetHeight();
        }
    }
}
