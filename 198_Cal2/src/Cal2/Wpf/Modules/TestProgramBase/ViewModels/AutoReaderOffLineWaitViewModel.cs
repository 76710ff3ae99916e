/*
 * Shows a countdown while waiting for automatic readers to come online, and closes once enough
 * consecutive checks find a reader open or time runs out. The constructor loads a format string,
 * stores the readers and limits, then starts CheckIsOnLine on a background task. That loop polls
 * every 200 ms, lowers WaitTime once a second and refreshes Message. OK cancels the shared token
 * source, which ends the loop early with a false close result.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class AutoReaderOffLineWaitViewModel : ViewModel
    {
        public IDelegateCommand OkCommond { get; private set; }
        private string _Message;
        public int WaitTime
        {
            get { return _WaitTime; }
            set { SetPropertyValue(ref _WaitTime, value, () => WaitTime); }
        }
        public int SuccessCount
        {
            get { return _SuccessCount; }
            set { SetPropertyValue(ref _SuccessCount, value, () => SuccessCount); }
        }
        public string Message
        {
            get { return _Message; }
            set { SetPropertyValue(ref _Message, value, () => Message); }
        }

        ObservableCollection<AutoReaderViewModel> AutoReaders = new ObservableCollection<AutoReaderViewModel>();
        private CancellationTokenSource cts = new CancellationTokenSource();

        private readonly string NotificationMessage = string.Empty;
        private readonly int RetryInterval = 200;
        private int _WaitTime = 15;
        private int _SuccessCount = 3;

        public AutoReaderOffLineWaitViewModel(ObservableCollection<AutoReaderViewModel> autoReaders, int waitTime, int successCount)
        {
            NotificationMessage = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_OFFLINEMESSAGE");
            OkCommond = new DelegateCommand(OK);

            AutoReaders = autoReaders;
            WaitTime = waitTime;
            SuccessCount = successCount;

            // Polling runs off the calling thread, so Message and WaitTime are set from this task.
            Task.Factory.StartNew(() =>
            {
                CheckIsOnLine(cts.Token);
            }, cts.Token);
        }

        private void CheckIsOnLine(CancellationToken cancellationToken)
        {
            bool isOnLine = false;
            int successCount = 0;
            int loopCount = 0;
            var autoReaders = AutoReaders;

            Message = string.Format(NotificationMessage, WaitTime);
            // WaitTime counts down in seconds. A starting value of 0 or less skips the loop
            // entirely.
            while (WaitTime > 0)
            {
                if (cancellationToken.IsCancellationRequested) break;

                // Any one open reader counts as online. A poll with none resets the streak, so
                // with SuccessCount 3 three polls in a row must see a reader open.
                isOnLine = autoReaders.Any(t => t.AIRStatus.IsOpen);
                if (isOnLine)
                {
                    successCount++;
                }
                else
                {
                    successCount = 0;
                }
                if (successCount >= SuccessCount)
                {
                    break;
                }

                loopCount++;
                Thread.Sleep(RetryInterval);
                // Five 200 ms sleeps make one second: at loopCount 5 the product is 1000, so
                // WaitTime drops by one and the counter restarts.
                if (loopCount * RetryInterval == 1000)
                {
                    WaitTime--;
                    loopCount = 0;
                    Message = string.Format(NotificationMessage, WaitTime);
                }
            }
            AutoReaders = null;
            // The close result is whether the required run of online checks was reached, so false
            // means time ran out or OK cancelled the wait.
            RaiseCloseRequest(successCount >= SuccessCount);
        }

        private void OK()
        {
            // The loop checks the token at the top of each pass, so it stops within about one
            // sleep and raises the close request itself.
            cts.Cancel();
            AutoReaders = null;
        }
    }
}
