/*
 * Shows the two broadcast ports for the service and saves any edits to the user's settings INI
 * file. The constructor fills the listening and sending boxes from the view model's default
 * values. OK parses both boxes, rejects equal ports with a localized message, writes each port
 * under its own key in the Settings section and closes. Cancel closes without writing.
 */
using System;
using System.Text;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Views.DBManager
{
    /// <summary>
    /// BroadcastSetting.xaml 的交互逻辑
    /// </summary>
    public partial class BroadcastSetting : MetroWindow
    {
        public BroadcastSetting()
        {
            InitializeComponent();

            Load();
        }

        void Load()
        {
            ServerListeningPort.Text = ACalCoreServiceManagementViewModel.GetBroadCastDefaultPortClient2Server().ToString();
            ServerSendingPort.Text = ACalCoreServiceManagementViewModel.GetBroadCastDefaultPortServer2Client().ToString();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            int i1, i2;
            bool b1 = int.TryParse(this.ServerListeningPort.Text, out i1);
            bool b2 = int.TryParse(this.ServerSendingPort.Text, out i2);

            // If either box does not parse as an integer, the click does nothing: no message, no
            // write, and the window stays open.
            if (b1 && b2)
            {
                // For example, 5000 in both boxes shows the message and keeps the window open.
                if (i1.Equals(i2))
                {
                    MessageBox.Show(LanguageHelper.Instance.GetString("LANGS_BROADCAST_PORTSCANNOTBESAME"));
                    return;
                }
                else
                {
                    string file = Cal2FileSystem.Instance.MySettingsFile;
                    INIFile.WriteINIValue(file, "Settings", "ACalServiceSendingPort", i2.ToString());
                    INIFile.WriteINIValue(file, "Settings", "ACalServiceListeningPort", i1.ToString());

                    this.Close();
                }
            }
        }
    }
}
