/*
 * Prompt window that creates a LoadLayoutTipViewModel, binds to it, and hands it a reference to
 * itself so its commands can set DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.TipWindow
{
    /// <summary>
    /// LoadLayoutTipView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadLayoutTipView : Window
    {
        public LoadLayoutTipView()
        {
            InitializeComponent();
            this.DataContext = lltvm;
            lltvm.lltv = this;
        }
        public LoadLayoutTipViewModel lltvm = new LoadLayoutTipViewModel();
    }
}
