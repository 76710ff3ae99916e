/*
 * Code-behind for QrCodeLabelHelpView, a MetroWindow tagged with ExportUIVisualizer under its key
 * string, with no logic beyond loading the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Selbera.Domain;

using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.Settings.Views
{
    [ExportUIVisualizer("Cal2_QrCodes_ExtraTextContentHelpView")]
    public partial class QrCodeLabelHelpView : MetroWindow
    {
        #region CONSTRUCTION
        public QrCodeLabelHelpView()
        {
            // Builds the window content declared in XAML.
            InitializeComponent();
        }
        #endregion
    }
}
