/*
 * Holds the code-behind of the ATC receive-DUT view, which only loads its XAML markup when it is
 * constructed.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.ATCTaskImportAssistant
{
    /// <summary>
    /// ATCReceiveDUTView.xaml 的交互逻辑
    /// </summary>
    public partial class ATCReceiveDUTView
    {
        public ATCReceiveDUTView()
        {
            // Loads the tree defined in the markup.
            InitializeComponent();
        }
    }
}
