/*
 * Code-behind for a WPF user control whose content and layout are defined entirely in its XAML;
 * the class adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel.Composition;//引入MEF的使用
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataProgramBase.Views.DPCTaskImportAssistant
{
    /// <summary>
    /// DPCTaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class DPCTaskImportView : UserControl
    {
        public DPCTaskImportView()
        {
            this.InitializeComponent();
        }
    }
}
