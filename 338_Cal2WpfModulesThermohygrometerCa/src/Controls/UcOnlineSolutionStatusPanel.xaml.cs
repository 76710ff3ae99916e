/*
 * Code-behind for the online solution status panel; its constructor only loads the XAML layout and
 * it adds no other members.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Business.Base;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcOnlineSolutionStatusPanel.xaml
    /// </summary>
    public partial class UcOnlineSolutionStatusPanel : UserControl
    {
        public UcOnlineSolutionStatusPanel()
        {
            InitializeComponent();
        }
    }
}
