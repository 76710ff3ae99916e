/*
 * Code-behind for a MetroWindow. HandleCloseRequest copies a close request's result into
 * DialogResult, and ShowTrialFirst switches the tab control to the tab at index 2.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Business.Views
{
    public partial class ACalStandaloneRegisterManagerView : MetroWindow
    {
        public static readonly RoutedEvent ClickEvent;

        public ACalStandaloneRegisterManagerView()
        {
            InitializeComponent();
        }

        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = e.Result;
        }

        public void ShowTrialFirst()
        {
            tab.SelectedIndex = 2;
        }
    }
}
