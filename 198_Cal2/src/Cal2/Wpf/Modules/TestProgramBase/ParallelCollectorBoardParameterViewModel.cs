/*
 * Adds display and selection state to the inherited board parameter info so a board can be shown
 * as a checkable row with six fixed channel slots and its device-under-test panels. Checking the
 * row drives IsEnabledSetting, which mirrors the check flag. Each channel property reads one
 * position, 0 to 5, of the inherited ChannelInfoList.
 */
using System.Collections.ObjectModel;
using System.Timers;
using Cal2.Core.Interfaces;
using Cal2.Device.Base;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;


namespace Cal2.Wpf.Modules.TestProgramBase
{
    [System.Serializable]
    public class ParallelCollectorBoardParameterViewModel : ParallelCollectorBoardParameterInfo, ICheckedObject
    {
        #region Properties
        private int _DisplayIndex;
        public int DisplayIndex
        {
            get { return _DisplayIndex; }
            set { SetPropertyValue(ref _DisplayIndex, value, "DisplayIndex"); }
        }

        private bool _IsChecked ;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                // The field must be written first: IsEnabledSetting's setter raises
                // PropertyChanged for IsEnabledSetting, and its getter reads _IsChecked, so
                // bindings see the new check state.
                IsEnabledSetting = _IsChecked;
                
            }
        }
        /// <summary>
        /// Has no backing field of its own and always returns _IsChecked, so the setter only
        /// notifies bindings and any value passed to it is discarded.
        /// </summary>
        public bool IsEnabledSetting
        {
            get
            {
                return _IsChecked;
            }
            set
            {        
                RaisePropertyChanged("IsEnabledSetting");
            }
        }
        public ParallelCollectorChannelParameterInfo ChannelInfo1
        {
            get { return GetChannelInfo(0); }
        }
        public ParallelCollectorChannelParameterInfo ChannelInfo2
        {
            get { return GetChannelInfo(1); }
        }
        public ParallelCollectorChannelParameterInfo ChannelInfo3
        {
            get { return GetChannelInfo(2); }
        }
        public ParallelCollectorChannelParameterInfo ChannelInfo4
        {
            get { return GetChannelInfo(3); }
        }
        public ParallelCollectorChannelParameterInfo ChannelInfo5
        {
            get { return GetChannelInfo(4); }
        }
        public ParallelCollectorChannelParameterInfo ChannelInfo6
        {
            get { return GetChannelInfo(5); }
        }
        private ParallelCollectorChannelParameterInfo GetChannelInfo(int channelIndex)
        {

            // A missing or short list yields null rather than an exception; with four entries,
            // ChannelInfo5 and ChannelInfo6 (indexes 4 and 5) both return null.
            return ChannelInfoList != null && ChannelInfoList.Count > 0 && channelIndex < ChannelInfoList.Count ? ChannelInfoList[channelIndex] : null;
        }
        /// <summary>
        /// Excluded from serialization, so the panel list is not carried in a serialized copy of
        /// the board.
        /// </summary>
        [System.NonSerialized]
        private ObservableCollection<UUTTestPanelViewModelBase> _DUTInfoList = new ObservableCollection<UUTTestPanelViewModelBase>();
        public ObservableCollection<UUTTestPanelViewModelBase> DUTInfoList
        {
            get
            {
                return _DUTInfoList;
            }
            set
            {
                SetPropertyValue(ref _DUTInfoList, value, "DUTInfoList");
            }
        }
        #endregion

        public ParallelCollectorBoardParameterViewModel()
        {
        }
    }
}
