/*
 * Code-behind for a MetroWindow marked with an ExportUIVisualizer key; the constructor only loads
 * the layout defined in XAML.
 */
using System.Windows;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// NewUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_UUT_NewUUTView")] 
    public partial class NewUUTView : MetroWindow
    {
        public NewUUTView()
        {
            InitializeComponent();
        } 
    }  
}
