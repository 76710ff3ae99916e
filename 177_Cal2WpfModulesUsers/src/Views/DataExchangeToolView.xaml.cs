/*
 * Window for DataExchangeToolViewModel, exported under the key that its View property returns; the
 * constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// DataExchangeToolView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_DataExchangeToolView")]
    public partial class DataExchangeToolView : Cal2.Metro.Controls.MetroWindow
    {
        public DataExchangeToolView()
        {
            InitializeComponent();
        }
    }
}
