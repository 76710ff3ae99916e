/*
 * Code-behind for the UUT import MetroWindow, marked with an ExportUIVisualizer key; its
 * constructor only loads the XAML layout.
 */
using System.Windows;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// UUTImportView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_UUT_ImportUUTView")] 
    public partial class UUTImportView : MetroWindow
    {
        public UUTImportView()
        {
            InitializeComponent(); 
        }
    }
}
