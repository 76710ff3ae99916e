/*
 * Code-behind for the page bar; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.ModuleBase.Controls.Paging
{
    /// <summary>
    /// UcPageBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcPageBar : UserControl
    {
        public UcPageBar()
        {
            InitializeComponent();
        }
    }
}
