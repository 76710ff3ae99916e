/*
 * WPF user control defined wholly in XAML; the constructor only calls InitializeComponent so that
 * the markup content is created.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// TypeCompoundDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TypeCompoundDataDisplay : UserControl
    {
        public TypeCompoundDataDisplay()
        {
            InitializeComponent();
        }
    }
}
