/*
 * A modal picker used by NewSystemDeviceViewModel.SelectDevice when a library holds several device
 * classes. It lists their short type names and returns the chosen one through SelectedDevice.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.SystemDevices.Views
{
    /// <summary>
    /// Cal2.Wpf.Modules.SystemDevices.Views.SelectSystemDeviceView 的交互逻辑
    /// </summary>
    public partial class SelectSystemDeviceView : MetroWindow
    {
        private string _SelectedDevice;

        public string SelectedDevice
        {
            get { return _SelectedDevice; }
        }


        public SelectSystemDeviceView(List<string> deviceTypeList)
        {
            InitializeComponent();

            this.cboDeviceList.ItemsSource = deviceTypeList;
            this.cboDeviceList.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // SelectedDevice stays null unless OK is pressed; setting DialogResult to true closes
            // the window and makes ShowDialog return true.
            _SelectedDevice = cboDeviceList.SelectedItem.ToString();
            this.DialogResult = true;
        }
    }

   
}
