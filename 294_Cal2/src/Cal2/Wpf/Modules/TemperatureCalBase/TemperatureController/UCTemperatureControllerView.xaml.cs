/*
 * User control that displays one temperature controller, and whose DataContext is set by the
 * dashboard window. Its NonShared creation policy gives each composition import a fresh instance.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.TemperatureController
{
    /// <summary>
    /// Interaction logic for UcTemperatureControllerView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcTemperatureControllerView : UserControl
    {
        public UcTemperatureControllerView()
        {
            InitializeComponent();
        }
    }
}
