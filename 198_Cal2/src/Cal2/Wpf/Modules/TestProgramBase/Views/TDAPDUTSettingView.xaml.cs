/*
 * Code-behind for a MetroWindow exported as a UI visualizer under the key
 * Cal2UI_TDAPDUTSettingView. The constructor only loads the XAML-defined content, so all behaviour
 * lives in the markup and its DataContext.
 */
#pragma warning disable 1591

namespace Cal2.Wpf.Modules.TestProgramBase.Views {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Windows.UI;
    using Cal2.DomainModel.TestConfiguration;

    [ExportUIVisualizer("Cal2UI_TDAPDUTSettingView")]
    public partial class TDAPDUTSettingView : Cal2.Metro.Controls.MetroWindow {

        public TDAPDUTSettingView()
        {
            this.InitializeComponent();           
        }       
    }
}
