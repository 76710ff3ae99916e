/*
 * Holds one collector channel's serializable parameters plus runtime-only state: a display index,
 * a measured value string and the device-under-test panel linked to the channel. Assigning a
 * channel control derives that panel from the control's DataContext, and a change to a non-null
 * panel is reported through OnChannelDUTInfoChanged. The control, the panel, the measured value
 * and the event handlers are all left out of serialization.
 */
using Cal2.Device.Base;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    [System.Serializable]
    public class ParallelCollectorChannelParameterViewModel : ParallelCollectorChannelParameterInfo
    {
        #region Properties
        private int _DisplayIndex;
        public int DisplayIndex
        {
            get { return _DisplayIndex; }
            set { SetPropertyValue(ref _DisplayIndex, value, "DisplayIndex"); }
        }

        [System.NonSerialized]
        private string _MeasureValue = string.Empty;
        public string MeasureValue
        {
            get { return _MeasureValue; }
            set { SetPropertyValue(ref _MeasureValue, value, "MeasureValue"); }
        }

        [System.NonSerialized]
        private UUTTestPanelViewModelBase _DUTInfo;
        public UUTTestPanelViewModelBase DUTInfo
        {
            get
            {
                return _DUTInfo;
            }
            set
            {
                // The event fires only when SetPropertyValue returns true and the new panel is
                // non-null, so clearing the link to null raises nothing.
                if (SetPropertyValue(ref _DUTInfo, value,"DUTInfo"))
                {
                    if (value != null)
                    {
                        if (OnChannelDUTInfoChanged != null)
                            OnChannelDUTInfoChanged(this, value);
                    }

                }
            }
        }


        [System.NonSerialized]
        private UUTChannelInfo _ChannelControl;
        public UUTChannelInfo ChannelControl
        {
            get { return _ChannelControl; }
            set
            {
                _ChannelControl = value;
                // A null control, or one whose DataContext is not a UUTTestPanelViewModelBase,
                // sets DUTInfo to null, so the linked panel follows the control just assigned.
                if (_ChannelControl != null && _ChannelControl.DataContext is UUTTestPanelViewModelBase)
                {
                    this.DUTInfo = _ChannelControl.DataContext as UUTTestPanelViewModelBase;
                }
                else
                {
                    this.DUTInfo = null;
                }
            }
        }
     
        #endregion

        #region Events and Handlers
        //當DUTInfo change時,通知外部狀態
        [field: System.NonSerialized]
        public event OnChannelDUTInfoChangedDelegate OnChannelDUTInfoChanged;
        #endregion

    }
}
