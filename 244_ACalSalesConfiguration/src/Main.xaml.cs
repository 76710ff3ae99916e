/*
 * Main window that shows view-model messages through Messenger and lets the user switch language
 * from a combo box. Whenever the resource dictionary changes, it sends the localized Message and
 * SelectDisk texts to the view model on MainViewLangResourceMsg, so those strings follow the
 * current language. The message registration and the selection handler are set up before the first
 * SelectedIndex assignment, so the starting language is applied through the same path as a user's
 * choice.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using System.Windows.Threading;

namespace ACalSalesConfiguration
{
    /// <summary>
    /// 主程序窗
    /// </summary>
    public partial class Main : MetroWindow
    {
        public Main()
        {

            InitializeComponent();

            Messenger.Default.Register<string[]>(this, ViewModelMessage.MainViewShowMsg, ShowMsg);
            CbxLanguage.SelectionChanged += ComboBox_SelectionChanged;
            try
            {
                // Sends texts from whatever dictionary is loaded now; if the next line changes the
                // language, the handler sends them again.
                Messenger.Default.Send(new string[] { TryFindResource("Message") as string, TryFindResource("SelectDisk") as string }, ViewModelMessage.MainViewLangResourceMsg);
                // The handler is attached first, so this assignment runs ComboBox_SelectionChanged
                // and applies the company default: "Telveria" gives index 2 (en-us), and any other
                // or missing value gives 0 (zh-cn).
                CbxLanguage.SelectedIndex = ConfigurationManager.AppSettings["CompanyName"] == "Telveria" ? 2 : 0;

            }
            catch (Exception ex)
            {
                GlobalLogger.Logger.Error(ex);
            }
        }

        /// <summary>
        /// 显示信息框
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMsg(string[] msg)
        {
            // Each first entry is tried as a resource key and shown raw when no text is found.
            // With one entry the dialog shows that text; with two, such as {key, suffix}, it shows
            // the key's text followed by suffix, but only the raw key when no text exists. Any
            // other length shows nothing.
            if (msg != null)
            {
                if (msg.Length == 1)
                {
                    string result = TryFindResource(msg[0]) as string;

                    this.ShowMessageAsync(TryFindResource("Info") as string, string.IsNullOrEmpty(result) ? msg[0] : result);
                }

                if (msg.Length == 2)
                {

                    string result = TryFindResource(msg[0]) as string;
                    string info = string.IsNullOrEmpty(result) ? msg[0] : result + msg[1];

                    this.ShowMessageAsync(TryFindResource("Info") as string, info);
                }
            }
        }

        private string FindResource(string key)
        {
            try
            {
                return Application.Current.Resources.MergedDictionaries[0][key] as string;
            }
            catch
            {
                
                return null;
            }

        }


        /// <summary>
        /// 语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var c = (sender as ComboBox);
            string lan = "zh-cn";
            // Index 1 gives zh-tw, index 2 gives en-us, and 0 or any other index keeps zh-cn.
            switch (c.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    lan = "zh-tw";
                    break;

                case 2:
                    lan = "en-us";
                    break;
                default:
                    break;
            }
            // Texts are resent only when the dictionary was actually swapped; errors from the send
            // are ignored.
            if (LanguageHelper.SetLanguageAndReturnIsNeed(lan))
            {
                try
                {
                    Messenger.Default.Send(new string[] { TryFindResource("Message") as string, TryFindResource("SelectDisk") as string }, ViewModelMessage.MainViewLangResourceMsg);

                }
                catch { }

            }

        }
    }
}
