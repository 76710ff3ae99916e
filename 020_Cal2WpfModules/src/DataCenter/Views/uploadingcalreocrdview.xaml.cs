/*
 * Code-behind for a ModuleViewBase view whose only work is loading its markup through
 * InitializeComponent when constructed.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views {
    using Cal2.Wpf.ModuleBase;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// UploadingCalReocrdView
    /// </summary>
    public partial class UploadingCalReocrdView : ModuleViewBase {
        public UploadingCalReocrdView() {
            this.InitializeComponent();
        }
    }
}
