/*
 * Hosts a data entry window exported under a UI visualizer key; its code-behind only keeps six
 * named elements at half the width of a wrap panel as that panel resizes.
 */
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using System.Windows.Input;
using System.Windows;

namespace Cal2.Wpf.Modules.ElectricalDataProgram.ViewModels
{
    /// <summary>
    /// 校准数据录入界面
    /// </summary>
    [ExportUIVisualizer("Cal2UI_JJF1587_2016_DigitalMultimeterDataProgramView")]
    public partial class JJF1587_2016_DigitalMultimeterDataProgramView : Metro.Controls.MetroWindow
    {
        public JJF1587_2016_DigitalMultimeterDataProgramView()
        {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void WrapPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var wp = sender as System.Windows.Controls.WrapPanel;
            if (wp != null)
            {
                // Half width lets two elements share each row, e.g. a 900-wide panel gives each
                // 450.
                var width = wp.ActualWidth / 2;
                this.dca.Width = this.dcv.Width = this.aca.Width = this.acv.Width = this.dco.Width = this.ape.Width = width;
            }
        }
    }
}
