/*
 * View-model wrapper for one data acquisition board. It holds the board info and two lists of
 * channel bindings, occupied and available. Both lists start empty and non-null. This class never
 * fills them or moves channels between them, so callers own that bookkeeping.
 */
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel
{
    public class DataAcquisitionBoardInfoBinding : SimpleViewModel
    {
        private DataAcquisitionBoardInfo _BoardInfo;
        public DataAcquisitionBoardInfo BoardInfo
        {
            get { return _BoardInfo; }
            // Setters pass through the base SetPropertyValue helper with an expression naming the
            // property. The constructor also assigns BoardInfo through this setter rather than
            // writing the field.
            set { this.SetPropertyValue(ref _BoardInfo, value, () => this.BoardInfo); }
        }

        private ObservableCollection<DataAcquisitionChannelInfoBinding> _OccupiedChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();
        /// <summary>
        /// 占用的通道的列表
        /// </summary>
        public ObservableCollection<DataAcquisitionChannelInfoBinding> OccupiedChannels
        {
            get { return _OccupiedChannels; }
            set { this.SetPropertyValue(ref _OccupiedChannels, value, () => this.OccupiedChannels); }
        }

        private ObservableCollection<DataAcquisitionChannelInfoBinding> _AvaiableChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();
        public ObservableCollection<DataAcquisitionChannelInfoBinding> AvaiableChannels
        {
            get { return _AvaiableChannels; }
            set { this.SetPropertyValue(ref _AvaiableChannels, value, () => this.AvaiableChannels); }
        }

        public DataAcquisitionBoardInfoBinding(DataAcquisitionBoardInfo boardInfo)
        {
            this.BoardInfo = boardInfo;
        }
    }
}
