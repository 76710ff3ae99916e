/*
 * Removes an installed application after the user enters a fixed key. The button handler checks
 * the key, then finds the install folder through GetAppPath using registry names taken from app
 * settings. It deletes that folder, deletes the product's installer registry key and closes the
 * window. Any failure along the way is shown in a message box and the window stays open.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using UninstallAuxiliaryTool.Properties;

namespace UninstallAuxiliaryTool
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        const string DEFAULT_PASSWORD = "ACal";  //卸载程序密钥
        public MainWindow()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The typed text must equal the constant exactly, compared case-sensitively.
            if (passwordBox.Text != DEFAULT_PASSWORD)  //密钥不正确
            {
                MessageBox.Show(Properties.Resources.PasswordError, Properties.Resources.Error, 
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                try
                {
                    //获取应用程序安装路径
                    var path = GetAppPath(ConfigurationManager.AppSettings["CompanyName"], ConfigurationManager.AppSettings["SoftName"]);
                    // Drops the stored path's last character, so "C:\App\" becomes "C:\App"; a
                    // null path from GetAppPath stays null and the folder step below is skipped.
                    path = path?.Remove(path.Length - 1, 1);
                    //卸载应用程序
                    if (Directory.Exists(path)&&Directory.GetFiles(path).Count() != 0)
                        Directory.Delete(path, true);

                    //移除安装信息
                    var currentMachine = Registry.LocalMachine;
                    // If ProductID is not configured, the key becomes the Products folder itself,
                    // so the registry step is skipped.
                    var productId = ConfigurationManager.AppSettings["ProductID"];
                    var uninstallKey = @"SOFTWARE\Classes\Installer\Products\" + productId;
                    if (!string.IsNullOrEmpty(productId))
                        currentMachine.DeleteSubKeyTree(uninstallKey, false);
                    MessageBox.Show(Properties.Resources.OperationSuccessful, Properties.Resources.Information,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // Reached only after both deletion steps finish without throwing.
                    this.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), Properties.Resources.Exception,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// 获取应用程序安装路径
        /// </summary>
        /// <param name="CompanyName">公司名称</param>
        /// <param name="softName">软件名称</param>
        public string GetAppPath(string CompanyName, string softName)
        {
            var RegeditPath = string.Empty;
            // On a 64-bit system the value is read under Wow6432Node, where registry keys from
            // 32-bit installers are redirected.
            if (Environment.Is64BitOperatingSystem)
            {
                RegeditPath = $@"SOFTWARE\Wow6432Node\{CompanyName}\{softName}";
            }
            else
            {
                RegeditPath = $@"SOFTWARE\{CompanyName}\{softName}";
            }

            var AppPath = string.Empty;
            try
            {
                // A missing key makes OpenSubKey return null and a missing value makes GetValue
                // return null, so either case throws here and ends in the catch below.
                AppPath = Registry.LocalMachine.OpenSubKey(RegeditPath).GetValue("AppPath").ToString();
            }
            catch //注册表中键值不存在
            {
                return null;
            }
            return AppPath;
        }
    }
}
