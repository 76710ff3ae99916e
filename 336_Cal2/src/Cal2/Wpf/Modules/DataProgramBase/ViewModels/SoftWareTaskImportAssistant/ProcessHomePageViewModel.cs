/*
 * Backs a migration dialog in which the user picks instrument categories, which kinds of data to
 * migrate and a date range, then runs the migration on a background thread. The OK command
 * converts the category flags into type IDs and passes them, with the kind flags and dates, to a
 * new ProcessDataSyncTool. While the tool runs, a property observer turns its CurrentItem
 * notifications into ProgressText. On success an information box is shown and the dialog closes
 * with true; Cancel aborts a running thread and closes with false.
 */
using Cal2.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// NonShared means MEF gives every import of this view model its own instance, so each dialog
    /// starts with fresh flags and dates.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_ProcessDataMigration")]
    public class ProcessHomePageViewModel : EmbedToolViewModel
    {
        #region Private Files
        string _Title;
        string _ProgressText;
        ProcessDataSyncTool _SyncTool;
        DateTime _DateOfStartTime;
        DateTime _DateOfEndTime;

        #endregion

        #region Overrided
        /// <summary>
        /// Names the view to open; the string matches the ExportUIVisualizer key on
        /// ProcessHomePageView.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2.Wpf.Modules.DataProgramBase.Views.ProcessDataMigration.ProcessHomePageView";
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Kept so that Abort can reach the worker started by Start.
        /// </summary>
        private Thread syncThread { get; set; }


        public string Title
        {
            get { return this._Title; }
            set { this.SetPropertyValue(ref this._Title, value, () => this.Title); }
        }

        /// <summary>
        /// Set only after the migration and its completion message finish without an exception; the
        /// finally block reads it to decide whether to close the dialog.
        /// </summary>
        private bool UserCloseFlag { get; set; } = false;

        bool _IsWorking = false;
        public bool IsWorking
        {
            get { return _IsWorking; }
            set { SetPropertyValue(ref _IsWorking, value, "IsWorking"); }
        }
        /// <summary>
        /// Drives whether the OK command can run: it needs no migration in progress plus valid
        /// input.
        /// </summary>
        public bool CanExecute
        {
            get { return !IsWorking && ValidInput; }
        }

        private bool ValidInput
        {
            get
            {
                // Requires at least one instrument category and at least one data kind. For
                // example, with every category flag cleared the result is false whatever the
                // data-kind flags are.
                return (IsRTDIndicator2Indicator ||
                        IsRTDSwitch2Switch ||
                        IsRTDTransmitter2Transmitter ||
                        IsTCIndicator2Indicator ||
                        IsTCSwitch2Switch ||
                        IsTCTransmitter2Transmitter)
                        && (IsMigratingCalibrate ||  IsMigratingCertificate || IsMigratingDUTs);
            }
        }

        public string ProgressText
        {
            get { return _ProgressText; }
            set { SetPropertyValue(ref _ProgressText, value, "ProgressText"); }
        }

        public ProcessDataSyncTool SyncTool
        {
            get { return _SyncTool; }
            set { SetPropertyValue(ref _SyncTool, value, "SyncTool"); }
        }

        public DateTime DateOfStartTime
        {
            get { return _DateOfStartTime; }
            set { SetPropertyValue(ref _DateOfStartTime, value, "DateOfStartTime"); }
        }

        public DateTime DateOfEndTime
        {
            get { return _DateOfEndTime; }
            set { SetPropertyValue(ref _DateOfEndTime, value, "DateOfEndTime"); }
        }

        bool _IsRTDIndicator2Indicator = true;
        public bool IsRTDIndicator2Indicator
        {
            get
            {
                return _IsRTDIndicator2Indicator;
            }
            set
            {
                this.SetPropertyValue(ref this._IsRTDIndicator2Indicator, value, () => this.IsRTDIndicator2Indicator);
            }
        }

        bool _IsTCIndicator2Indicator = true;
        public bool IsTCIndicator2Indicator
        {
            get
            {
                return _IsTCIndicator2Indicator;
            }
            set
            {
                this.SetPropertyValue(ref this._IsTCIndicator2Indicator, value, () => this.IsTCIndicator2Indicator);
            }
        }


        bool _IsRTDTransmitter2Transmitter = true;
        public bool IsRTDTransmitter2Transmitter
        {
            get
            {
                return _IsRTDTransmitter2Transmitter;
            }
            set
            {
                this.SetPropertyValue(ref this._IsRTDTransmitter2Transmitter, value, () => this.IsRTDTransmitter2Transmitter);
            }
        }

        bool _IsTCTransmitter2Transmitter = true;
        public bool IsTCTransmitter2Transmitter
        {
            get
            {
                return _IsTCTransmitter2Transmitter;
            }
            set
            {
                this.SetPropertyValue(ref this._IsTCTransmitter2Transmitter, value, () => this.IsTCTransmitter2Transmitter);
            }
        }

        bool _IsRTDSwitch2Switch = true;
        public bool IsRTDSwitch2Switch
        {
            get
            {
                return _IsRTDSwitch2Switch;
            }
            set
            {
                this.SetPropertyValue(ref this._IsRTDSwitch2Switch, value, () => this.IsRTDSwitch2Switch);
            }
        }

        bool _IsTCSwitch2Switch = true;
        public bool IsTCSwitch2Switch
        {
            get
            {
                return _IsTCSwitch2Switch;
            }
            set
            {
                this.SetPropertyValue(ref this._IsTCSwitch2Switch, value, () => this.IsTCSwitch2Switch);
            }
        }

        bool _IsMigratingCalibrate = true;
        public bool IsMigratingCalibrate
        {
            get { return _IsMigratingCalibrate; }
            set { this.SetPropertyValue(ref this._IsMigratingCalibrate, value, () => this.IsMigratingCalibrate); }
        }

        bool _IsMigratingCertificate = true;
        public bool IsMigratingCertificate
        {
            get { return _IsMigratingCertificate; }
            set { this.SetPropertyValue(ref this._IsMigratingCertificate, value, () => this.IsMigratingCertificate); }
        }
        bool _IsMigratingDUTs = true;
        public bool IsMigratingDUTs
        {
            get { return _IsMigratingDUTs; }
            set { this.SetPropertyValue(ref this._IsMigratingDUTs, value, () => this.IsMigratingDUTs); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        #endregion

        #region Constructor

        public ProcessHomePageViewModel()
        {
            // The second lambda is the command's can-execute test, so OK is enabled according to
            // CanExecute.
            this.OKCommand = new DelegateCommand(this.Start, () => this.CanExecute);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            // Defaults the range to a fixed early start date and the moment the dialog is created
            // as its end.
            this.DateOfStartTime = new DateTime(2000, 1, 1);
            this.DateOfEndTime = DateTime.Now;
        }

        private void Start()
        {
            // Guards against starting a second worker while IsWorking is set.
            if (this.IsWorking)
                return;

            syncThread = new Thread(new ThreadStart(this.RunSyncTool));
            // A background thread does not keep the process alive if the application exits during
            // a migration.
            syncThread.IsBackground = true;
            // The culture is applied before Start so that localized strings read on the worker
            // thread use the UI language.
            LanguageHelper.Instance.SetNonUIThreadCulture(syncThread);
            syncThread.Start();
        }

        private void Cancel()
        {
            if (IsWorking)
                this.Abort();

            this.RaiseCloseRequest(false);
        }

        private void RunSyncTool()
        {
            try
            {
                IsWorking = true;
                SyncTool = new ProcessDataSyncTool();
                // The observer is disposed when the using block ends, which removes the handler
                // once the migration is over.
                using (PropertyObserver<ProcessDataSyncTool> toolObserver = new PropertyObserver<ProcessDataSyncTool>(SyncTool))
                {
                    toolObserver.RegisterHandler(t => t.CurrentItem, (ProcessDataSyncTool syncTool) => {
                        // Runs for every CurrentItem notification, including the ones
                        // SetProgressInfo raises on each item, so the text shows the heading
                        // followed by the child text with its counts.
                        ProgressText = string.Format("{0} : {1}", SyncTool.CurrentItem, SyncTool.CurrntChildItemName, SyncTool.CurrntChildItemNum, SyncTool.CurrntChildItemCount);
                    });

                    List<int> uutTypeIDs = new List<int>();
                    uutTypeIDs = GetConvertedUUTTypeID();

                    // Runs synchronously on this worker thread.
                    SyncTool.Migrate(IsMigratingDUTs, IsMigratingCalibrate, IsMigratingCertificate, uutTypeIDs, DateOfStartTime, DateOfEndTime);

                    // Message boxes must be shown on the UI thread, so the call is marshalled
                    // through the dispatcher.
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_ACALDBMIGRATION_FINISH");
                    });

                    UserCloseFlag = true;
                }
            }
            catch (Exception exc)
            {
                // On failure the error text is shown and UserCloseFlag stays false, so the dialog
                // stays open for another attempt.
                ExceptionHelper.HandleException(exc);
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", exc.Message);
                });
            }
            finally
            {
                // Runs on both success and failure, clearing the progress line and turning
                // IsWorking off, which affects CanExecute.
                ProgressText = "";
                IsWorking = false;

                if (UserCloseFlag)
                {
                    DispatcherInvoke(() =>
                    {
                        // Closes the dialog with true only after a completed run.
                        this.RaiseCloseRequest(true);
                    });
                }
            }
        }

        /// <summary>
        /// Maps each checked category flag to its fixed type ID, in the order RTD indicator,
        /// switch, transmitter, then TC indicator, switch, transmitter; with all six flags on, the
        /// list has six IDs.
        /// </summary>
        public List<int> GetConvertedUUTTypeID()
        {
            List<int> result = new List<int>();
            if (IsRTDIndicator2Indicator)
                result.Add(300010);

            if (IsRTDSwitch2Switch)
                result.Add(300030);

            if (IsRTDTransmitter2Transmitter)
                result.Add(300020);

            if (IsTCIndicator2Indicator)
                result.Add(310010);

            if (IsTCSwitch2Switch)
                result.Add(310030);

            if (IsTCTransmitter2Transmitter)
                result.Add(310020);

            return result;
        }

        /// <summary>
        /// Any exception thrown by Thread.Abort is swallowed, so Cancel always goes on to close the
        /// dialog.
        /// </summary>
        private void Abort()
        {
            if (this.syncThread != null)
            {
                try
                {
                    this.syncThread.Abort();
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion
    }
}
