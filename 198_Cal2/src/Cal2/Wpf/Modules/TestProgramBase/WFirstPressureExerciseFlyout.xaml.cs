/*
 * Flyout code-behind whose constructor only loads the XAML layout; it adds no logic of its own.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcPressureExerciseFlyout.xaml 的交互逻辑
    /// </summary>
    public partial class UcPressureExerciseFlyout : Flyout
    {
        public UcPressureExerciseFlyout()
        {
            InitializeComponent();
        }
    }
}
