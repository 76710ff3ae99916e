/*
 * Shows a progress dialog while a caller-supplied worker thread runs, and closes it when that
 * thread ends. When the view's Loaded command fires, Start makes the worker a background thread,
 * applies the UI culture to it and starts it. A second thread then polls it every 100 ms and, once
 * it has finished, requests a close with true through the dispatcher. Any window closing runs
 * OnClosingWindow, which aborts the worker and raises a close request with false.
 */
using System.Threading;
using System.ComponentModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class ProgressViewModel : ViewModel
    {
        public Thread GenerateThread;
        private string _Title;
        private string _PromptInfo;
        bool userCloseFlag = false;

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        public IDelegateCommand LoadedCommand { get; private set; }

        public string Title
        {
            get { return this._Title; }
            set { this.SetPropertyValue(ref _Title, value); }
        }

        public string PromptInfo
        {
            get { return this._PromptInfo; }
            set { this.SetPropertyValue(ref _PromptInfo, value); }
        }

        public ProgressViewModel(Thread t, string title, string promptInfo)
        {
            this.LoadedCommand = new DelegateCommand(Load);
            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            this.Title = title;
            this.PromptInfo = promptInfo;
            this.GenerateThread = t;
        }

        private void Load()
        {
            Start();
        }

        /// <summary>
        /// Must run only once, because starting an already started thread throws.
        /// </summary>
        public void Start()
        {
            // As a background thread, the worker does not keep the process alive after the
            // application exits.
            GenerateThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(GenerateThread);
            GenerateThread.Start();

            Thread waitThread = new Thread(() =>
                {
                    while (GenerateThread.IsAlive)
                    {
                        Thread.Sleep(100);
                    }
                    CloseDialog(true);
                });
            waitThread.Start();
        }

        /// <summary>
        /// Close Window
        /// </summary>
        private void CloseDialog(bool dialogresult)
        {
            // This is called from the polling thread, so the close request is handed to the
            // dispatcher rather than raised directly.
            base.DispatcherInvoke(() =>
            {
                this.RaiseCloseRequest(dialogresult);
            });
        }

        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                // Leaving Cancel false lets the window finish closing.
                e.Cancel = false;
                this.Abort();
                this.RaiseCloseRequest(false);
                return;
            }
        }

        private void Abort()
        {
            if (GenerateThread != null)
            {
                try
                {
                    // Exceptions from Abort are swallowed so that closing still goes ahead.
                    GenerateThread.Abort();
                }
                catch
                {
                }
            }
        }
    }
}
