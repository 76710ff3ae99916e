/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; it adds no
 * handlers, state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// Flowmeter1ProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class Flowmeter1ProfileView : UserControl
    {
        public Flowmeter1ProfileView()
        {
            InitializeComponent();
        }
    }
}
