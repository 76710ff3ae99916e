/*
 * Wraps one acquisition channel for binding. It holds the raw channel info, the end tied to it,
 * the chosen CJC mode, a shared-channel flag and a list of sub-channel wrappers. A and B are
 * read-only views onto the first and second list entries. The wrapper never fills that list
 * itself.
 */
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel
{
	public class DataAcquisitionChannelInfoBinding : SimpleViewModel
	{
		private DataAcquisitionChannelInfo _ChannelInfo;

		public DataAcquisitionChannelInfo ChannelInfo
		{
			get { return _ChannelInfo; }
			// Unlike the other properties, this setter writes the field directly without
			// SetPropertyValue. Both the constructor's assignment and any later change therefore
			// skip that helper.
			set { _ChannelInfo = value; }
		}

		private EndInfoBase _AssociatedEndInfo;
		/// <summary>
		/// 相关联的端口,如果该值为Null，说明这个通道当前并没有被任何端口所使用，可以被占用.
		/// 可以用AssociatedEndInfo.IsOpened属性来判断
		/// </summary>
		public EndInfoBase AssociatedEndInfo
		{
			get { return _AssociatedEndInfo; }
			set { this.SetPropertyValue(ref _AssociatedEndInfo, value, () => this.AssociatedEndInfo); }
		}

		/// <summary>
		/// A new channel starts in Inner mode until a caller selects another CJC type.
		/// </summary>
		private CJCModeType _SelectedCJCType = CJCModeType.Inner;
		public CJCModeType SelectedCJCType
		{
			get { return _SelectedCJCType; }
			set { this.SetPropertyValue(ref _SelectedCJCType, value, () => this.SelectedCJCType); }
		}

		private ObservableCollection<DataAcquisitionSubChannelInfoBinding> _SubChannelInfoList = new ObservableCollection<DataAcquisitionSubChannelInfoBinding>();
		/// <summary>
		/// 两个子通道的列表
		/// </summary>
		public ObservableCollection<DataAcquisitionSubChannelInfoBinding> SubChannelInfoList
		{
			get { return _SubChannelInfoList; }
			set { this.SetPropertyValue(ref _SubChannelInfoList, value, () => this.SubChannelInfoList); }
		}

		/// <summary>
		/// A通道
		/// </summary>
		public DataAcquisitionSubChannelInfoBinding SubChannelInfoA
		{
			get
			{
				// Guards against a null list, since the setter accepts one. An empty list gives
				// null here.
				if (SubChannelInfoList != null && SubChannelInfoList.Count > 0)
				{
                    return SubChannelInfoList[0];
				}
                return null;
			}
		}

		/// <summary>
		/// B通道
		/// </summary>
		public DataAcquisitionSubChannelInfoBinding SubChannelInfoB
		{
			get
			{
				// B needs at least two entries. With one sub-channel, A returns it and B returns
				// null.
				if (SubChannelInfoList != null && SubChannelInfoList.Count > 1)
				{
                    return SubChannelInfoList[1];
				}
				return null;
			}
		}

        /// <summary>
        /// 是否为共用通道,如果为共用通道,那么DAQ的AB通道就只支持CJC或者Inner中的一个，用不了这个通道.
        /// </summary>
        public bool IsSharedChannel
        {
            get { return _IsSharedChannel; }
            set { this.SetPropertyValue(ref _IsSharedChannel, value, () => this.IsSharedChannel); }
        }
        /// <summary>
        /// Channels start as not shared until a caller sets the flag.
        /// </summary>
        private bool _IsSharedChannel = false;

		public DataAcquisitionChannelInfoBinding(DataAcquisitionChannelInfo channelInfo)
		{
			this.ChannelInfo = channelInfo;
		}
	}
}
