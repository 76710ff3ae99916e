/*
 * Code-behind for a Metro window that closes itself with the result carried by a close request and
 * numbers its data grid rows from one.
 */
using Cal2.Windows.Mvvm;
using System.Windows.Controls;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// ACalCoreServiceManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class ACalCoreServiceManagementView : Cal2.Metro.Controls.MetroWindow
    {
        public ACalCoreServiceManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Setting DialogResult on a window shown with ShowDialog closes it and hands e.Result back
        /// to the caller.
        /// </summary>
        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            DialogResult = e.Result;
        }




        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1 and the tenth shows 10.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
