/*
 * Code-behind for the temperature-field task DUT info user control; it only loads the control's
 * XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
	/// <summary>
	/// UcTempFieldTaskDUTInfo.xaml 的交互逻辑
	/// </summary>
	public partial class UcTempFieldTaskDUTInfo : UserControl
	{
        #region # constructor
        public UcTempFieldTaskDUTInfo()
		{
			// Builds the visual tree and named elements declared in the XAML.
			this.InitializeComponent();

		}
        #endregion
    }
}
