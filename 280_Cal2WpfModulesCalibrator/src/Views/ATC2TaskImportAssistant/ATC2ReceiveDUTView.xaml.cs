/*
 * Holds the code-behind of the ATC2 receive-DUT view. It adds no state or behavior beyond loading
 * its XAML markup.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.TAU;

namespace Cal2.Wpf.Modules.Calibrator.Views.ATC2TaskImportAssistant
{
    /// <summary>
    /// ATC2ReceiveDUTView.xaml 的交互逻辑
    /// </summary>
    public partial class ATC2ReceiveDUTView
    {
        public ATC2ReceiveDUTView()
        {
            // Builds the elements declared in the XAML. Named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}
