/*
 * Holds the code-behind of the reference-receiving view in the ATC2 assistant namespace, declared
 * here as ATCReceiveReferenceView. Construction only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.TAU;
using Selbera.Comm.Devices.ATCU;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.ATC2TaskImportAssistant
{
    /// <summary>
    /// ATC2ReceiveReferenceView.xaml 的交互逻辑
    /// </summary>
    public partial class ATCReceiveReferenceView
    {
        public ATCReceiveReferenceView()
        {
            // Must run first so that the controls and bindings declared in the markup exist.
            InitializeComponent();
        }   
    }
}
