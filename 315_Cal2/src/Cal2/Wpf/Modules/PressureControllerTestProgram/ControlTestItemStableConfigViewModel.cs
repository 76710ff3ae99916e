/*
 * View model for a confirm-only dialog that edits three settings: a delay in whole seconds, a data
 * size limit and a collection time limit, the last held as a scaled double. The caller passes the
 * initial values to the constructor and reads the properties back afterwards. The OK command asks
 * the hosting view to close with a true result.
 */
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram
{
    public class ControlTestItemStableConfigViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }

        private int _DelayCollectSecond;
        public int DelayCollectSecond
        {
            get
            {
                return _DelayCollectSecond;
            }
            set
            {
                SetPropertyValue(ref _DelayCollectSecond, value, () => DelayCollectSecond);
            }
        }

        private int _LimitDataSize;
        public int LimitDataSize
        {
            get
            {
                return _LimitDataSize;
            }
            set
            {
                SetPropertyValue(ref _LimitDataSize, value, () => LimitDataSize);
            }
        }

        private double _LimitCollectionTime;
        public double LimitCollectionTime
        {
            get
            {
                return _LimitCollectionTime;
            }
            set
            {
                SetPropertyValue(ref _LimitCollectionTime, value, () => LimitCollectionTime);
            }
        }

        public ControlTestItemStableConfigViewModel(int delayCollectSecond, int limitDataSize, int limitCollectionTime)
        {
            this.OKCommand = new DelegateCommand(this.OK);
            this.DelayCollectSecond = delayCollectSecond;
            this.LimitDataSize = limitDataSize;
            // Dividing by 1000.0 forces floating-point division, so 2500 becomes 2.5 instead of
            // the integer result 2.
            this.LimitCollectionTime = limitCollectionTime / 1000.0;
        }

        private void OK()
        {
            // Raises the close request with true, so the caller can tell the dialog was confirmed.
            base.RaiseCloseRequest(true);
        }
    }
}
