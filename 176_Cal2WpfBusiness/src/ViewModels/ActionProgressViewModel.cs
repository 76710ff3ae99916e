/*
 * Runs a supplied action on a background thread while a dialog shows a prompt message, and closes
 * the dialog with true once the action returns. If the window is closed earlier, the worker thread
 * is aborted and the dialog closes with false. The constructor starts the work immediately.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel;
using System.Threading;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ActionProgressViewModel : ViewModel
    {
        private Thread generateThread;
        private bool userCloseFlag = false;

        public IDelegateCommand OnClosingWindowCommand
        {
            get;
            private set;
        }

        private bool _IsVisible;
        public bool IsVisible
        {
            get { return _IsVisible; }
            set { SetPropertyValue(ref _IsVisible, value); }
        }

        private string _PromptInfo;
        public string PromptInfo
        {
            get { return _PromptInfo; }
            set { SetPropertyValue(ref _PromptInfo, value); }
        }


        public ActionProgressViewModel(Action action, string msg)
        {
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(this.OnClosingWindow);
            this.func = action;
            this.PromptInfo = msg;
            Start();
        }

        /// <summary>
        /// Lets the close go ahead, stops the worker and reports false to the caller.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                this.Abort();
                RaiseCloseRequest(false);
            }
        }

        private void Abort()
        {
            if (generateThread != null)
            {
                try
                {
                    // Any exception thrown by Abort is swallowed.
                    generateThread.Abort();
                }
                catch
                {

                }
            }
        }

        Action func = null;
        private void Start()
        {
            // A background thread, so an unfinished action does not keep the process alive.
            generateThread = new Thread(Run);
            generateThread.IsBackground = true;

            //for multi-lang.
            LanguageHelper.Instance.SetNonUIThreadCulture(generateThread);
            generateThread.Start();
        }

        private void Run()
        {
            // Setting IsVisible runs asynchronously through the delegate's BeginInvoke, so the
            // action starts without waiting for it.
            Action action = () =>
            {
                IsVisible = true;
            };
            action.BeginInvoke(null, null);

            func.Invoke();
            // The reference is dropped once the action has run.
            this.func = null;
            CloseDialog(true);
        }

        private void CloseDialog(bool dialogresult)
        {
            // Run executes on the worker thread, so the close request is marshalled through
            // DispatcherInvoke.
            this.DispatcherInvoke(new Action(() =>
            {
                RaiseCloseRequest(dialogresult);
            }));
        }
    }
}
