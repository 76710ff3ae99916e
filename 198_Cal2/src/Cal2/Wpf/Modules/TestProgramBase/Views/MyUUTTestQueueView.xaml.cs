/*
 * Code-behind for a ModuleViewBase view whose constructor only builds the content declared in its
 * XAML, so its layout and bindings all live in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.Views;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// MyUUTTestQueueView.xaml 的交互逻辑
    /// </summary>
    public partial class MyUUTTestQueueView : ModuleViewBase
    {
        public MyUUTTestQueueView()
        {
            InitializeComponent();
        }

    }
}
