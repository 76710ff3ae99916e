/*
 * Code-behind for a view registered as a UI visualizer under a string key; its constructor only
 * loads the XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestSolutions.Views;
using Cal2.Wpf.Modules.TestSolutions;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Views
{
     ///<summary>
    /// NewThermohygrometerCalTaskView.xaml 的交互逻辑
    ///</summary>
    [ExportUIVisualizer("Cal2UINewThermohygrometerCalTaskView")]
    public partial class NewThermohygrometerCalTaskView
    {
        public NewThermohygrometerCalTaskView()
        {
            InitializeComponent();
        }
    }
}
