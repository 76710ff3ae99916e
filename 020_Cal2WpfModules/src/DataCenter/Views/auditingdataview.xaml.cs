/*
 * Code-behind for a ModuleViewBase view; warning 1591 (missing XML comments) is off, and the
 * constructor only loads the markup through InitializeComponent.
 */
#pragma warning disable 1591

namespace Cal2.Wpf.Modules.DataCenter.Views {
    using Cal2.Wpf.ModuleBase;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// AuditingDataView
    /// </summary>
    public partial class AuditingDataView : ModuleViewBase {
        public AuditingDataView() {
            this.InitializeComponent();
        }
    }
}
#pragma warning restore 1591
