/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer name; the constructor only
 * builds the test queue window declared in XAML.
 */
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// UUTTestQueueWindowView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_UUTTestQueueView")]
   public partial class UUTTestQueueWindowView:MetroWindow
   {
       public UUTTestQueueWindowView()
       {
           InitializeComponent();
       }
   }
}
