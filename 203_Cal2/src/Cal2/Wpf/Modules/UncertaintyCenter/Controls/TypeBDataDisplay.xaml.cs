/*
 * WPF user control with no logic of its own; its visual content is built from the XAML by
 * InitializeComponent.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// TypeBDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TypeBDataDisplay : UserControl
    {
        public TypeBDataDisplay()
        {
            InitializeComponent();
        }
    }
}
