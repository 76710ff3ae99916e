/*
 * Code-behind for the batch-operation dialog, a MetroWindow exported under the key
 * "Cal2UI_CalCertificate_BatchOperationView" through ExportUIVisualizer.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.CalCertificates.Views
{
    /// <summary>
    /// BatchOperationView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_CalCertificate_BatchOperationView")]
    public partial class BatchOperationView : MetroWindow
    {
        public BatchOperationView()
        {
            // Builds the XAML-defined content, which must exist before any named element is used.
            InitializeComponent();
        }
    }
}
