using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// UcBatchCreateDutWithModelWizardView.xaml 的交互逻辑
    /// </summary>
    public partial class UcBatchCreateDutWithModelWizardView : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UcBatchCreateDutWithModelWizardView"/> class.
        /// </summary>
        public UcBatchCreateDutWithModelWizardView()
        {
            // A plain UserControl for the batch creation wizard; it has no visualizer key, so a
            // parent view must host it.
            this.InitializeComponent();
        }
        #endregion
    }
}
