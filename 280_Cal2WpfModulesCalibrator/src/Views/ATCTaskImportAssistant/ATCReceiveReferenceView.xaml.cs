/*
 * Holds the code-behind of the ATC reference-receiving view. Construction only loads its XAML, so
 * all layout and bindings live in the markup.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Devices.TAU;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.ATCTaskImportAssistant
{
    /// <summary>
    /// ATCReceiveReferenceView.xaml 的交互逻辑
    /// </summary>
    public partial class ATCReceiveReferenceView
    {
        public ATCReceiveReferenceView()
        {
            InitializeComponent();
        }   
    }
}
