/*
 * Code-behind for the toolbar user control. It only loads the control's XAML-defined content in
 * the constructor and adds no behaviour of its own.
 */
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// UcOnlineSolutionToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class UcOnlineSolutionToolbar : UserControl
    {
        public UcOnlineSolutionToolbar()
        {
            InitializeComponent();
        }
    }
}
