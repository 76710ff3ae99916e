/*
 * Sets the width of the card's collection column once, on the first Loaded event where the data
 * context is a test-program view model. The width depends on the profile's reading count, with a
 * fallback that depends on the UUT type ID.
 */
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// UcOnlineSolutionTaskCard.xaml 的交互逻辑
    /// </summary>
    public partial class UcOnlineSolutionTaskCard : UserControl
    {
        /// <summary>
        /// Set only after a width is applied, so a Loaded event that fires before the data context
        /// is set is retried on later loads.
        /// </summary>
        private bool isSetCollectWidth = false;
        public UcOnlineSolutionTaskCard()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isSetCollectWidth)
            {
                if (this.DataContext is ThermohygrometerTestProgramViewModelBase)
                {
                    // Fallback width for reading counts outside 1–5. It is 65 for UUT type 600040.
                    int width = 135;
                    int uutTypeID = (this.DataContext as ThermohygrometerTestProgramViewModelBase).CalibrationTask.UUTType.UUTTypeID;
                    if (uutTypeID == 600040)
                    {
                        width = 65;
                    }
                    int readTimes = (this.DataContext as ThermohygrometerTestProgramViewModelBase).CalibrationTask.CalProfile.ReadingTimes;
                    // Reading count 1 gives 415, 2 or 4 gives 205, and 3 or 5 gives 135. Any other
                    // count, for example 6, uses the fallback.
                    collectWidth.Width = readTimes == 1 ? 415 : (readTimes == 2 || readTimes == 4 ? 205 : (readTimes == 3 || readTimes == 5 ? 135 : width));
                    isSetCollectWidth = true;
                }
            }
        }
    }
}
