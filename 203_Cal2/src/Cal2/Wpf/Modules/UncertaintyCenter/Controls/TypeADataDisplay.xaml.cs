/*
 * WPF user control whose content comes entirely from its XAML markup, loaded when the constructor
 * calls InitializeComponent.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// TypeADataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TypeADataDisplay : UserControl
    {
        public TypeADataDisplay()
        {
            InitializeComponent();
        }
    }
}
