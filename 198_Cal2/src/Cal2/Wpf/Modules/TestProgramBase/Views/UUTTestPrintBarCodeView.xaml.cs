/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer name; the constructor only loads
 * the XAML-declared window, so its bar code printing content comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// Interaction logic for UUTTestPrintBarCodeView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UIUUTTestPrintBarCodeView")]
    public partial class UUTTestPrintBarCodeView : MetroWindow
    {
        public UUTTestPrintBarCodeView()
        {
            InitializeComponent();         
        }

    }
}
