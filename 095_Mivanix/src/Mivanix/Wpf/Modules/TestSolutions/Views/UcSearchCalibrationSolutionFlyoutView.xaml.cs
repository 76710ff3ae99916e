/*
 * Code-behind for a search flyout whose only logic puts keyboard focus into solutionsNOTextBox
 * when the flyout opens, so the user can type straight away.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// UcSearchCalibrationSolutionFlyoutView.xaml 的交互逻辑
    /// </summary>
    public partial class UcSearchCalibrationSolutionFlyoutView : Flyout
    {
        public UcSearchCalibrationSolutionFlyoutView()
        {
            InitializeComponent();
        }

        private void flyout_IsOpenChanged(object sender, EventArgs e)
        {
            // IsOpenChanged fires on both opening and closing, and focus is moved only on opening.
            if (this.IsOpen)
            {
                Keyboard.Focus(solutionsNOTextBox);
            }
        }
    }
}
