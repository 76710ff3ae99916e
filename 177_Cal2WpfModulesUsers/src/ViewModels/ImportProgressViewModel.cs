/*
 * Copies system log records from the shared log database into the local log database on a
 * background thread while a progress dialog is shown. LoadedCommand sets the title and starts the
 * worker. The worker pages through the source logs 10000 at a time, ordered by CreateDate, inserts
 * those whose ID is not already in the target, and saves once per page. When done or failed it
 * closes the dialog through the dispatcher. userCloseFlag tells OnClosingWindow whether the close
 * came from the worker or from the user, who triggers an abort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using System.Data.Entity;
using System.Linq;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    public class ImportProgressViewModel : ViewModel
    {
        /// <summary>
        /// Kept so Abort can reach the worker after the user closes the window.
        /// </summary>
        private Thread generateThread;
        private string _Title;
        private string _PromptInfo;
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        public IDelegateCommand LoadedCommand { get; private set; }
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value);
            }
        }

        public string PromptInfo
        {
            get
            {
                return _PromptInfo;
            }
            set
            {
                SetPropertyValue(ref _PromptInfo, value);
            }
        }

        /// <summary>
        /// Set to true by the worker just before it requests the close, so OnClosingWindow does not
        /// abort a thread that has already finished.
        /// </summary>
        private bool userCloseFlag = false;
        public ImportProgressViewModel()
            : base()
        {
            LoadedCommand = new DelegateCommand(Load);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
        }

        private void Load()
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_IMPORTLOGS");
            //调用ImportData
            Start();
        }
        public void Start()
        {
            generateThread = new Thread(new ThreadStart(ImportData));
            // A background thread does not keep the process alive if the application exits
            // mid-import.
            generateThread.IsBackground = true;
            // Culture is applied before Start, since the worker itself fetches localized text.
            LanguageHelper.Instance.SetNonUIThreadCulture(generateThread);
            generateThread.Start();
        }

        public void ImportData()
        {
            try
            {
                PromptInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_IMPORTLOGS_WORKING");
                SyncData();
                // Must be set before CloseDialog; otherwise the closing event would treat this as
                // a user close and abort the worker.
                userCloseFlag = true;
                CloseDialog(true);
            }
            catch (ThreadAbortException)
            {
                // The user closed the dialog; the close request has already been raised.
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                userCloseFlag = true;
                CloseDialog(false);
                // The worker is not the UI thread, so the error box is shown through the
                // dispatcher after the close request.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message);
                });
            }
        }
        /// <summary>
        /// Ceiling division. For 25000 rows and 10000 per page: 25000 / 10000 = 2, with a remainder
        /// of 5000 &gt; 0, so the result is 3. Zero rows give 0 pages.
        /// </summary>
        private int GetPageCount(int rowCount, int pageSize)
        {
            int result;
            result = rowCount / pageSize;
            rowCount %= pageSize;
            if (rowCount > 0) result = result + 1;
            return result;
        }

        private void SyncData()
        {
            // page is 1-based. The do-while always fetches the first page, even when the source is
            // empty.
            int page = 1;
            int pageCount = 0;
            int pagingSize = 10000;//10000条为一批上传
            int totalRows = 0;
            do
            {
                List<SystemLog> list = null;
                // A fresh source context is opened per page and disposed before writing. totalRows
                // is re-read each time, so pageCount follows the current source size.
                using (Cal2Context context = Cal2Context.CreateSharedSystemLogDbInstance(false))
                {
                    list = context.GetPagingData<SystemLog, DateTime>(t => t.ID != null, t => t.CreateDate, page, pagingSize, out totalRows);
                    pageCount = GetPageCount(totalRows, pagingSize);
                }
                if (list != null)
                {
                    using (Cal2Context client = Cal2Context.CreateSystemLogDbInstance(false))
                    {
                        foreach (var sourceLog in list)
                        {
                            // One count query per record skips IDs already present, so running the
                            // import again does not insert duplicates.
                            int count = client.SystemLogs.Count(t => t.ID == sourceLog.ID);
                            if (count == 0)
                            {
                                client.SystemLogs.Add(sourceLog);
                            }
                        }
                        // Saves once per page, so an abort or error keeps the pages already
                        // written.
                        client.SaveChanges();
                    }
                }
            }
            while (++page <= pageCount);
        }
        private void CloseDialog(bool dialogresult)
        {
            // Close requests must reach the window on the UI thread, so the worker marshals them
            // through the dispatcher.
            DispatcherInvoke(() =>
            {
                RaiseCloseRequest(dialogresult);
            });
        }
        private void OnClosingWindow(CancelEventArgs e)
        {
            // Runs only for a close the worker did not start. The window is allowed to close, the
            // worker is aborted and the result is false.
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                RaiseCloseRequest(false);
            }
        }
        private void Abort()
        {
            if (generateThread != null)
            {
                // Any exception from aborting the thread is swallowed so the window can still
                // close.
                try
                {
                    generateThread.Abort();
                }
                catch
                {
                }
            }
        }
    }
}
