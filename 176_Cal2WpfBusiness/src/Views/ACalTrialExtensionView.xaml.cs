/*
 * Code-behind for a MetroWindow that copies a close request's result into DialogResult. It enables
 * the ExportApply control only while the text box wired to TextBox_TextChanged holds text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Mvvm;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// ACalTrialExtensionView.xaml の相互作用ロジック
    /// </summary>
    public partial class ACalTrialExtensionView : MetroWindow
    {
        public ACalTrialExtensionView()
        {
            InitializeComponent();
        }

        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = e.Result;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            // Any non-empty text enables it, including whitespace only, and clearing the box
            // disables it again.
            ExportApply.IsEnabled = input != null && !input.Equals(String.Empty);
        }
    }
}
