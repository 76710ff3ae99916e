/*
 * Wraps one sub-channel's raw info together with the end currently linked to it. It mirrors the
 * channel wrapper's ChannelInfo and AssociatedEndInfo pair, without a mode, list or shared flag.
 */
using Cal2.Windows.Mvvm;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel
{
	public class DataAcquisitionSubChannelInfoBinding : SimpleViewModel
	{
		private DataAcquisitionSubChannelInfo _ChannelInfo;

		public DataAcquisitionSubChannelInfo ChannelInfo
		{
			get { return _ChannelInfo; }
			// A direct field write that skips SetPropertyValue, as in the channel wrapper.
			set { _ChannelInfo = value; }
		}

		private EndInfoBase _AssociatedEndInfo;
		/// <summary>
		/// 相关联的端口,如果该值为Null，说明这个通道当前并没有被任何端口所使用，可以被占用
		/// 可以用AssociatedEndInfo.IsOpened属性来判断
		/// </summary>
		public EndInfoBase AssociatedEndInfo
		{
			get { return _AssociatedEndInfo; }
			set { this.SetPropertyValue(ref _AssociatedEndInfo, value, () => this.AssociatedEndInfo); }
		}

		public DataAcquisitionSubChannelInfoBinding(DataAcquisitionSubChannelInfo channelInfo)
		{
			this.ChannelInfo = channelInfo;
		}
	}

}
