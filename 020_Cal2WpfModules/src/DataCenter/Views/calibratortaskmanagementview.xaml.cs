/*
 * Code-behind for a ModuleViewBase view, with warning 1591 (missing XML comments) switched off;
 * its constructor does nothing beyond loading the markup through InitializeComponent.
 */
#pragma warning disable 1591

namespace Cal2.Wpf.Modules.DataCenter.Views {
    using Cal2.Wpf.ModuleBase;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// CalibratorTaskManagementView
    /// </summary>
    public partial class CalibratorTaskManagementView : ModuleViewBase {
        public CalibratorTaskManagementView() {
            this.InitializeComponent();
        }
    }
}
#pragma warning restore 1591
