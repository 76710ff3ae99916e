/*
 * A user control that relays a child view's camera mask start notification outward, re-raising it
 * as its own OnCameraMaskStart event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Controls
{
	/// <summary>
	/// UcStationDutInfoView.xaml 的交互逻辑
	/// </summary>
	public partial class UcStationDutInfoView : UserControl
	{
		public event EventHandler OnCameraMaskStart;

		public UcStationDutInfoView()
		{
			InitializeComponent();
		}
		/// <summary>
		/// 摄像头遮罩开始接受的触发事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
		{
			// Nothing is raised when no handler is subscribed, and the child's sender and
			// arguments are replaced by this control and empty arguments.
			OnCameraMaskStart?.Invoke(this, EventArgs.Empty);
		}
	}
}
