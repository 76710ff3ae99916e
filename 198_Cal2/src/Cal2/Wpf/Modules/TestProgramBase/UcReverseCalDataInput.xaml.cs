/*
 * Code-behind for a user control that only loads its XAML layout and adds no members beyond the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcReverseCalDataInput.xaml 的交互逻辑
    /// </summary>
    public partial class UcReverseCalDataInput : UserControl
    {
        public UcReverseCalDataInput()
        {
            InitializeComponent();
        }
    }
}
