/*
 * Code-behind for a user control marked with ExportUserControl and a string key; NonShared
 * creation gives a separate instance for each request, and the constructor only loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Views.Base
{
    /// <summary>
    /// UcOnlineSolutionView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_ThermohygrometerCalBase_UcOnlineSolutionViewd")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcOnlineSolutionView
    {
        public UcOnlineSolutionView()
        {
            this.InitializeComponent();
        }

        private void UcOnlineSolutionStatusPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
