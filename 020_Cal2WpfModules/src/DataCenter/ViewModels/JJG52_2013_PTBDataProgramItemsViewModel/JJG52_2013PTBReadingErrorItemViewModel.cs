/*
 * Edits the as-found and as-left reading-error records of a pressure gauge and decides whether
 * they pass. InitializationItem turns each saved backup record into a working copy through a
 * BuildData/LoadData round trip and prepares it with InitialData. The commands then create, copy,
 * delete, recalculate or re-profile the working copies. Save hands each working record's
 * PressureData and Profile to its backup, recalculates the backup and closes with true, while
 * Cancel closes with false without writing anything. JJGCalibrationMode chooses between handling
 * both records and handling the as-found record alone, and hysteresis or tapped items marked
 * NotCalibration are kept out of resets and out of the pass judgment.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Windows;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.Core;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_PTBDataProgramItemsViewModel
{
    /// <summary>
    /// The class works on four records inherited from TestItemViewModelBase: the working
    /// AsFoundTestData and AsLeftTestData that the view edits, and BackUpAsFoundTestData and
    /// BackUpAsLeftTestData, which receive results only in Save and are read by Validate and
    /// InitializationItem.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG52_2013_PTBReadingErrorItemViewModel")]
    public class JJG52_2013PTBReadingErrorItemViewModel : TestItemViewModelBase
    {
        #region 字段属性

        /// <summary>
        /// Key of the view paired with this view model. It is fixed in the constructor and returned
        /// unchanged by View.
        /// </summary>
        private string _View;
        /// <summary>
        /// UUT description of the record most recently passed to InitialData. NewCalibrationProfile
        /// reads its Range and RangeType, so InitialData must have run before that command is used.
        /// </summary>
        private PressureGaugeInfo _PressureGaugeInfo = null;
        /// <summary>
        /// MEF sets this field during composition, after the constructor has run, so it is usable
        /// from command handlers but not from the constructor. NewCalibrationProfile uses it to
        /// open the profile dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// True when InitialData found no rows in the record's PressureData and generated them from
        /// the profile; false when rows were already there.
        /// </summary>
        private bool _IsNew = false;
        /// <summary>
        /// The three show flags mirror the item statuses of the last record passed to InitialData.
        /// Each is false only when its item is NotCalibration, so when both records are loaded the
        /// as-left record's statuses decide them.
        /// </summary>
        private bool _IsShowReadingError = false;
        private bool _IsShowHysteresisError = false;
        private bool _IsShowTappedError = false;
        /// <summary>
        /// Set true when the matching working record is loaded, created or copied in, and false
        /// when it is deleted or has no backup to load from.
        /// </summary>
        private bool _IsHasAsFoundData = false;
        private bool _IsHasAsLeftData = false;
        /// <summary>
        /// Profile shown and edited in the view. InitialData points it at the loaded record's
        /// profile, and NewCalibrationProfile replaces it with the dialog's profile when the dialog
        /// is confirmed.
        /// </summary>
        private CalibrationProfileBase _Profile = null;

        public override string View
        {
            get { return _View; }
        }

        public PressureGaugeInfo PressureGaugeInfo
        {
            get { return _PressureGaugeInfo; }
            set { SetPropertyValue(ref _PressureGaugeInfo, value, "PressureGaugeInfo"); }
        }

        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, "IsNew"); }
        }

        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set { SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError"); }
        }

        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        public bool IsShowTappedError
        {
            get { return _IsShowTappedError; }
            set { SetPropertyValue(ref _IsShowTappedError, value, "IsShowTappedError"); }
        }

        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set { SetPropertyValue(ref _IsHasAsFoundData, value, "IsHasAsFoundData"); }
        }

        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set { SetPropertyValue(ref _IsHasAsLeftData, value, "IsHasAsLeftData"); }
        }

        public CalibrationProfileBase Profile
        {
            get { return this._Profile; }
            set { this.SetPropertyValue(ref this._Profile, value, "Profile"); }
        }

        /// <summary>
        /// Each command is a DelegateCommand over a private handler, created once in the
        /// constructor; the private setters mean only this class can replace them.
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }

        public IDelegateCommand NewCalibrationProfileCommand { get; private set; }

        /// <summary>
        /// Builds the as-found record from the as-left record's UUT info and profile, so an as-left
        /// record has to exist when this command runs.
        /// </summary>
        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// Builds the as-left record from the as-found record's UUT info and profile, so an
        /// as-found record has to exist when this command runs.
        /// </summary>
        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }

        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// Both delete commands ask for confirmation and refuse to remove a record when the other
        /// one is already missing.
        /// </summary>
        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        #endregion

        #region 事件处理

        /// <summary>
        /// Only the view key and the command wiring are set here; the records are prepared later by
        /// InitializationItem.
        /// </summary>
        public JJG52_2013PTBReadingErrorItemViewModel()
        {
            this._View = "Cal2UI_PressureDataProgram_JJG52_2013PTBReadingErrorItemView";
            this.CalculateCommand = new DelegateCommand(Calculate);
            this.NewCalibrationProfileCommand = new DelegateCommand(NewCalibrationProfile);
            this.NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            this.CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            this.NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            this.CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            this.DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            this.DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }

        //计算
        private void Calculate()
        {
            // In JJG mode each existing record is assigned, validated and calculated in turn,
            // as-found first. An invalid record shows the incomplete-data message, clears its
            // results and returns at once, so a bad as-found record keeps the as-left record from
            // being calculated and no pass/fail summary appears.
            if (JJGCalibrationMode)
            {
                // isceshihege and temp hold the as-found verdict and the text returned by
                // CalculateAllSetpoints; isjiaozhunmehege and temp1 do the same for as-left. Both
                // verdicts start true, so a record that does not exist never counts as failing.
                bool isceshihege = true;
                string temp = string.Empty;

                bool isjiaozhunmehege = true;
                string temp1 = string.Empty;

                //判断是否具备计算数据条件
                if (this.AsFoundTestData != null)
                {
                    // AssignmentData runs before IsValidPressureData and CalculateAllSetpoints, so
                    // validation and calculation both see whatever it assigns.
                    JJG52_2013_TestIemData data = this.AsFoundTestData as JJG52_2013_TestIemData;
                    data.AssignmentData();
                    if (data.IsValidPressureData())
                    {
                        ////计算数据
                        temp = data.CalculateAllSetpoints();
                        ////判断是否合格
                        if (data.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            // The reading-error item is always judged: even NotCalibration is not
                            // Pass and therefore fails, unlike the two checks below.
                            isceshihege = false;
                        }
                        // Hysteresis and tapped changes fail only when they are judged and not
                        // Pass. Example: HysteresisError NotCalibration skips this check and
                        // leaves the verdict true, while any hysteresis status other than Pass or
                        // NotCalibration sets it false.
                        if (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration &&
                            data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                        {
                            isceshihege = false;
                        }
                        if (data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration &&
                            data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass)
                        {
                            isceshihege = false;
                        }
                    }
                    else
                    {
                        // Incomplete data: the reading item goes back to InCalibration even if it
                        // was NotCalibration, hysteresis and tapped items go back to InCalibration
                        // unless they are NotCalibration, and all three maxima become NaN so no
                        // stale result stays visible.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                        data.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) data.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) data.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;

                        data.MaxReadingError = double.NaN;
                        data.MaxHysteresisError = double.NaN;
                        data.MaxTappedChanges = double.NaN;
                        // Returning here skips the as-left record and the summary message below.
                        return;
                    }
                }

                //判断是否具备计算数据条件
                if (this.AsLeftTestData != null)
                {
                    // Same sequence as for as-found, writing the verdict to isjiaozhunmehege and
                    // the calculation text to temp1.
                    JJG52_2013_TestIemData data = this.AsLeftTestData as JJG52_2013_TestIemData;
                    data.AssignmentData();
                    if (data.IsValidPressureData())
                    {
                        ////计算数据
                        temp1 = data.CalculateAllSetpoints();
                        ////判断是否合格
                        if (data.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            isjiaozhunmehege = false;
                        }
                        if (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration &&
                            data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                        {
                            isjiaozhunmehege = false;
                        }
                        if (data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration &&
                            data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass)
                        {
                            isjiaozhunmehege = false;
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                        data.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) data.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) data.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;

                        data.MaxReadingError = double.NaN;
                        data.MaxHysteresisError = double.NaN;
                        data.MaxTappedChanges = double.NaN;
                        // Returning here skips the summary, though an as-found record calculated
                        // above keeps its new results.
                        return;
                    }
                }

                // The summary adds the calculation text only for failing records. Example:
                // as-found passes and as-left fails, so msg becomes the as-left label, a colon, a
                // line break and temp1. When neither record exists, both verdicts stay true, msg
                // stays empty and the qualified message is shown.
                string msg = string.Empty;
                if (!isceshihege) msg = msg + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + temp;
                if (!isjiaozhunmehege) msg = msg + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + temp1;

                if (string.IsNullOrEmpty(msg))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + msg);
                }
            }
            else
            {
                // Outside JJG mode only the as-found record is handled, and it is used directly,
                // so it must exist when this runs; the verdict is shown at once instead of through
                // a combined summary.
                bool isceshihege = true;
                string temp = string.Empty;

                //判断是否具备计算数据条件
                JJG52_2013_TestIemData data = this.AsFoundTestData as JJG52_2013_TestIemData;
                data.AssignmentData();
                if (data.IsValidPressureData())
                {
                    ////计算数据
                    temp = data.CalculateAllSetpoints();
                    ////判断是否合格
                    if (data.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                    {
                        isceshihege = false;
                    }
                    if (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration &&
                        data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                    {
                        isceshihege = false;
                    }
                    if (data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration &&
                        data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass)
                    {
                        isceshihege = false;
                    }

                    // Qualified only when all three checks passed; otherwise the message carries
                    // the text returned by CalculateAllSetpoints.
                    if (isceshihege)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + temp);
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                    // Same reset as in the JJG branch; no return is needed because nothing follows
                    // in this method.
                    data.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) data.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    if (data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) data.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;

                    data.MaxReadingError = double.NaN;
                    data.MaxHysteresisError = double.NaN;
                    data.MaxTappedChanges = double.NaN;
                }
            }
        }

        public override void Save()
        {
            // Save writes into the backup records, not the working ones: the working record is
            // assigned, its PressureData and Profile are handed to the backup, and the backup is
            // recalculated, so the stored results match the stored data.
            if (JJGCalibrationMode)
            {
                //取As Found数据
                if (this.AsFoundTestData != null)
                {
                    //取As Found数据
                    JJG52_2013_TestIemData asFoundTestData = this.AsFoundTestData as JJG52_2013_TestIemData;
                    // uutInfo supplies Resolution for the backup's digit counts when a backup has
                    // to be created.
                    PressureGaugeInfo uutInfo = this.AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    asFoundTestData.AssignmentData();
                    //备份数据
                    if (this.BackUpAsFoundTestData == null && this.AsFoundTestData != null)
                    {
                        // A backup is created only when a working record exists without one, for
                        // example after NewAsFoundTestData or a copy. It takes the working
                        // record's UUT info and profile and the global dial-gauge accuracy.
                        this.BackUpAsFoundTestData = new JJG52_2013_TestIemData(this.AsFoundTestData.UUTInfo,
                                                                        this.AsFoundTestData.Profile,
                                                                        GlobalParam.Instance.DialPressureGauge.Accuracy);
                        this.BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        this.BackUpAsFoundTestData.ReferenceDecimalDigits = asFoundTestData.ReferenceDecimalDigits;
                        this.BackUpAsFoundTestData.UUTInfo = asFoundTestData.UUTInfo;
                        // UUT digits come from Resolution times DefaultEstimatedAccuracy, and the
                        // reference digits are then set to one more than that, replacing the value
                        // copied just above. Example: 2 UUT digits give 3 reference digits.
                        this.BackUpAsFoundTestData.UUTDecimalDigits =
                            DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                        this.BackUpAsFoundTestData.ReferenceDecimalDigits = this.BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }
                    JJG52_2013_TestIemData backUpasFoundTestData = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
                    // An existing backup keeps its own UUT info and digit counts; only
                    // PressureData and Profile are taken from the working record.
                    backUpasFoundTestData.PressureData = asFoundTestData.PressureData;
                    backUpasFoundTestData.Profile = asFoundTestData.Profile;
                    //计算数据
                    if (backUpasFoundTestData.IsValidPressureData())
                    {
                        // The text returned by CalculateAllSetpoints is not used because Save
                        // shows no messages.
                        backUpasFoundTestData.CalculateAllSetpoints();
                    }
                    else
                    {
                        // Invalid data is stored with the reading item, the judged hysteresis and
                        // tapped items and the overall TestResult at InCalibration, so an
                        // incomplete record is saved as still in calibration rather than with
                        // earlier results.
                        backUpasFoundTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backUpasFoundTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) backUpasFoundTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backUpasFoundTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) backUpasFoundTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                        backUpasFoundTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    //丢弃数据
                    if (this.BackUpAsFoundTestData != null && this.AsFoundTestData == null)
                    {
                        // A working record that was deleted takes its backup with it, so Save is
                        // where a deletion actually takes effect.
                        this.BackUpAsFoundTestData = null;
                    }
                }

                //取As Left 数据
                if (this.AsLeftTestData != null)
                {
                    //获取数据
                    JJG52_2013_TestIemData asLeftTestData = this.AsLeftTestData as JJG52_2013_TestIemData;
                    // uutInfo supplies Resolution for the as-left backup's digit counts when a
                    // backup has to be created.
                    PressureGaugeInfo uutInfo = this.AsLeftTestData.UUTInfo as PressureGaugeInfo;
                    asLeftTestData.AssignmentData();
                    //备份数据
                    if (this.BackUpAsLeftTestData == null && this.AsLeftTestData != null)
                    {
                        // Created the same way as the as-found backup, but tagged as AsLeft;
                        // reference digits again end up one more than UUT digits.
                        this.BackUpAsLeftTestData = new JJG52_2013_TestIemData(this.AsLeftTestData.UUTInfo,
                                                                        this.AsLeftTestData.Profile,
                                                                        GlobalParam.Instance.DialPressureGauge.Accuracy);
                        this.BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        this.BackUpAsLeftTestData.ReferenceDecimalDigits = asLeftTestData.ReferenceDecimalDigits;
                        this.BackUpAsLeftTestData.UUTInfo = asLeftTestData.UUTInfo;
                        this.BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                        this.BackUpAsLeftTestData.ReferenceDecimalDigits = this.BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }
                    // As with as-found, an existing backup receives only PressureData and Profile
                    // from the working record.
                    JJG52_2013_TestIemData backUpasLeftTestData = this.BackUpAsLeftTestData as JJG52_2013_TestIemData;
                    backUpasLeftTestData.PressureData = asLeftTestData.PressureData;
                    backUpasLeftTestData.Profile = asLeftTestData.Profile;
                    //计算数据
                    if (backUpasLeftTestData.IsValidPressureData())
                    {
                        backUpasLeftTestData.CalculateAllSetpoints();
                    }
                    else
                    {
                        // Incomplete as-left data is stored as still in calibration, with the same
                        // status rules as the as-found backup.
                        backUpasLeftTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backUpasLeftTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) backUpasLeftTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backUpasLeftTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) backUpasLeftTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                        backUpasLeftTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    //丢弃数据
                    if (this.BackUpAsLeftTestData != null && this.AsLeftTestData == null)
                    {
                        // Removing the as-left backup here is what makes an earlier as-left
                        // deletion permanent.
                        this.BackUpAsLeftTestData = null;
                    }
                }
            }
            else
            {
                // Outside JJG mode the as-found backup must already exist, since it is updated
                // here without being created, and no as-left record is saved.
                JJG52_2013_TestIemData asFoundTestData = this.AsFoundTestData as JJG52_2013_TestIemData;
                JJG52_2013_TestIemData backUpasFoundTestData = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
                asFoundTestData.AssignmentData();
                backUpasFoundTestData.PressureData = asFoundTestData.PressureData;
                backUpasFoundTestData.Profile = asFoundTestData.Profile;

                //计算数据
                if (backUpasFoundTestData.IsValidPressureData())
                {
                    backUpasFoundTestData.CalculateAllSetpoints();
                }
                else
                {
                    backUpasFoundTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if (backUpasFoundTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) backUpasFoundTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    if (backUpasFoundTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) backUpasFoundTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                    backUpasFoundTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                }
            }

            // Closing with true happens whether or not the data were valid; invalid data has
            // already been stored as InCalibration.
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // The backups are not written, so the next InitializationItem rebuilds the working
            // records from their last saved state.
            this.RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            // Validate checks the UUT info of the backup records, not the working ones, and keeps
            // checking after a failure so one call covers both records; a missing record is
            // skipped.
            bool result = true;
            if (this.BackUpAsFoundTestData != null)
            {
                PressureGaugeInfo uutInfo = this.BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;
                // The range fails when either end is NaN, or when an end is positive and the lower
                // end is not below the upper. Example: Down 10, Up 5 fails because 10 > 0 and 10
                // >= 5; Down -100, Up 0 passes this test because neither end is positive, so the
                // order is not compared.
                if (double.IsNaN(uutInfo.Range.Down.P) || double.IsNaN(uutInfo.Range.Up.P) ||
                    ((uutInfo.Range.Down.P > 0 || uutInfo.Range.Up.P > 0) &&
                    uutInfo.Range.Down.P >= uutInfo.Range.Up.P))
                    result = false;

                // A range can pass the NaN and order checks and still fail through IsEmpty.
                if (uutInfo.Range.IsEmpty())
                    result = false;

                // Resolution and the full-scale accuracy percent feed the digit counts of the
                // rows, so NaN in either one fails validation.
                if (double.IsNaN(uutInfo.Resolution) || double.IsNaN(uutInfo.Accuracy.FSPercent))
                    result = false;
            }

            if (this.BackUpAsLeftTestData != null)
            {
                PressureGaugeInfo uutInfo = this.BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;
                // Same range rule for the as-left backup; for example Down 0, Up 0 passes this
                // test because neither end is positive, leaving IsEmpty to judge it.
                if (double.IsNaN(uutInfo.Range.Down.P) || double.IsNaN(uutInfo.Range.Up.P) ||
                    ((uutInfo.Range.Down.P > 0 || uutInfo.Range.Up.P > 0) &&
                    uutInfo.Range.Down.P >= uutInfo.Range.Up.P))
                    result = false;

                if (uutInfo.Range.IsEmpty())
                    result = false;

                if (double.IsNaN(uutInfo.Resolution) || double.IsNaN(uutInfo.Accuracy.FSPercent))
                    result = false;
            }

            return result;
        }

        //新建校准剖面
        private void NewCalibrationProfile()
        {
            // The dialog is told to show an initial full-scale point only for MechanicalMV ranges.
            bool isShowInitialFSDPoint = false;
            if (this.PressureGaugeInfo.Range.RangeType == PressureRangeType.MechanicalMV) isShowInitialFSDPoint = true;

            // With no profile yet, a fresh electric-contact profile takes its set-point count from
            // the global dial-gauge settings.
            if (this.Profile == null)
            {
                //初始化校准剖面配置
                this.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                this.Profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
            }
            // These settings are written to the current Profile object before the dialog opens, so
            // the range, the symmetric division and any defaulted negative count remain on it even
            // if the dialog is cancelled.
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            profile.Range = this.PressureGaugeInfo.Range;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // 0 is treated as not configured and becomes 3; any other negative set-point count is
            // kept.
            if (profile.NegativeSetPointNumber == 0)
                profile.NegativeSetPointNumber = 3;

            //初始化校准配置ViewModel
            NewCalibrationProfileViewModel newCalibrationProfileViewModel = new NewCalibrationProfileViewModel(
                 profile, isShowInitialFSDPoint, null);
            // ShowDialog returns a nullable bool; only an explicit true counts as confirmation,
            // and null or false keeps the old profile and data.
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewCalibrationProfileView",
                                                         newCalibrationProfileViewModel);
            //确认创建校准剖面
            if (result.HasValue && result.Value)
            {
                this.Profile = newCalibrationProfileViewModel.Profile;
            }

            // In JJG mode a confirmed profile rebuilds the as-left rows and then makes the
            // as-found rows clones of them; the as-found record is rebuilt on its own only when
            // there is no as-left record.
            if (JJGCalibrationMode)
            {
                //As Left数据刷新
                if (this.AsLeftTestData != null)
                {
                    //确认创建校准剖面
                    if (result.HasValue && result.Value)
                    {
                        JJG52_2013_TestIemData asLeftTestData = this.AsLeftTestData as JJG52_2013_TestIemData;
                        // The as-left record's uutInfo also sets the as-found digit counts further
                        // down.
                        PressureGaugeInfo uutInfo = this.AsLeftTestData.UUTInfo as PressureGaugeInfo;

                        // The old rows are replaced by an empty collection, so readings entered
                        // before the profile change are discarded.
                        asLeftTestData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                        asLeftTestData.Profile = newCalibrationProfileViewModel.Profile;
                        // Rounding the product to 7 places before counting digits removes binary
                        // noise; for instance 0.1 * 0.2 is 0.020000000000000004 as a double and
                        // rounds to 0.02. Reference digits are one more than UUT digits.
                        asLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
                        asLeftTestData.ReferenceDecimalDigits = asLeftTestData.UUTDecimalDigits + 1;
                        // One row per point per cycle, with points in the inner loop. Example: 2
                        // cycles and 5 points give 10 rows, SequenceNumber 1 to 5 in each cycle
                        // and CycleIndex 0 for the first five and 1 for the rest.
                        for (int j = 0; j < asLeftTestData.Profile.Cycles; j++)
                        {
                            for (int k = 0; k < asLeftTestData.Profile.Points.Count; k++)
                            {
                                RoundTripDialPressureGaugeSetPointData setPointData = new RoundTripDialPressureGaugeSetPointData();
                                setPointData.TestData = this.AsLeftTestData;
                                setPointData.CalibrationPoint = asLeftTestData.Profile.Points[k];
                                setPointData.AscRefValue = asLeftTestData.Profile.Points[k].SetPoint;
                                setPointData.DescRefValue = asLeftTestData.Profile.Points[k].SetPoint;
                                setPointData.SequenceNumber = k + 1;
                                setPointData.CycleIndex = j;
                                // Row digits come from Resolution times FSPercent divided by 100.
                                // Example: Resolution 0.5 and FSPercent 1.6 pass 0.008 to
                                // GetDataDigits.
                                setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                                asLeftTestData.PressureData.Add(setPointData);
                            }
                        }
                        //计算数据
                        asLeftTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                        if (asLeftTestData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asLeftTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            asLeftTestData.MaxReadingError = double.NaN;
                        }
                        if (asLeftTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asLeftTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                            asLeftTestData.MaxHysteresisError = double.NaN;
                        }
                        if (asLeftTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asLeftTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                            asLeftTestData.MaxTappedChanges = double.NaN;
                        }
                        // A new ListCollectionView is needed because PressureData was replaced and
                        // a view stays bound to the collection it was built on. The rows are
                        // grouped by CycleNumber for display.
                        asLeftTestData.GroupedTestDataList = new ListCollectionView(asLeftTestData.PressureData);
                        asLeftTestData.GroupedTestDataList.GroupDescriptions.Clear();
                        asLeftTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));

                        ////重新刷新AsFound校准剖面
                        if (this.AsFoundTestData != null)
                        {
                            // The as-found record gets the same profile and a clone of every
                            // as-left row, so both records share one row layout; its own readings
                            // are discarded as well.
                            this.AsFoundTestData.Profile = newCalibrationProfileViewModel.Profile;
                            JJG52_2013_TestIemData asFoundTestData = this.AsFoundTestData as JJG52_2013_TestIemData;
                            asFoundTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                            asFoundTestData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                            asFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
                            asFoundTestData.ReferenceDecimalDigits = asFoundTestData.UUTDecimalDigits + 1;
                            for (int i = 0; i < asLeftTestData.PressureData.Count; i++)
                            {
                                // Each row is cloned instead of being added as the same object, so
                                // the two records hold separate row objects.
                                RoundTripDialPressureGaugeSetPointData setPointData = asLeftTestData.PressureData[i].Clone() as RoundTripDialPressureGaugeSetPointData;
                                asFoundTestData.PressureData.Add(setPointData);
                            }
                            if (asFoundTestData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundTestData.MaxReadingError = double.NaN;
                            }
                            if (asFoundTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundTestData.MaxHysteresisError = double.NaN;
                            }
                            if (asFoundTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundTestData.MaxTappedChanges = double.NaN;
                            }
                            asFoundTestData.GroupedTestDataList = new ListCollectionView(asFoundTestData.PressureData);
                            asFoundTestData.GroupedTestDataList.GroupDescriptions.Clear();
                            asFoundTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                        }
                    }
                }
                else
                {
                    //As Found数据处理
                    if (this.AsLeftTestData == null)
                    {
                        //确认创建校准剖面
                        if (result.HasValue && result.Value)
                        {
                            // Reached only without an as-left record, so the as-found record is
                            // rebuilt alone from the new profile; unlike the as-left path, its
                            // TestResult is not changed here.
                            JJG52_2013_TestIemData asFoundTestData = this.AsFoundTestData as JJG52_2013_TestIemData;
                            PressureGaugeInfo uutInfo = this.AsFoundTestData.UUTInfo as PressureGaugeInfo;

                            asFoundTestData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                            asFoundTestData.Profile = newCalibrationProfileViewModel.Profile;
                            asFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
                            asFoundTestData.ReferenceDecimalDigits = asFoundTestData.UUTDecimalDigits + 1;
                            // Same cycle-by-point layout as the as-left rebuild, with each row
                            // pointing back to the as-found record.
                            for (int j = 0; j < asFoundTestData.Profile.Cycles; j++)
                            {
                                for (int k = 0; k < asFoundTestData.Profile.Points.Count; k++)
                                {
                                    RoundTripDialPressureGaugeSetPointData setPointData = new RoundTripDialPressureGaugeSetPointData();
                                    setPointData.TestData = this.AsFoundTestData;
                                    setPointData.CalibrationPoint = asFoundTestData.Profile.Points[k];
                                    setPointData.AscRefValue = asFoundTestData.Profile.Points[k].SetPoint;
                                    setPointData.DescRefValue = asFoundTestData.Profile.Points[k].SetPoint;
                                    setPointData.SequenceNumber = k + 1;
                                    setPointData.CycleIndex = j;
                                    setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                                    asFoundTestData.PressureData.Add(setPointData);
                                }
                            }

                            // Judged items are reset to InCalibration with NaN maxima because the
                            // new rows have no readings.
                            if (asFoundTestData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundTestData.MaxReadingError = double.NaN;
                            }
                            if (asFoundTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundTestData.MaxHysteresisError = double.NaN;
                            }
                            if (asFoundTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundTestData.MaxTappedChanges = double.NaN;
                            }
                            asFoundTestData.GroupedTestDataList = new ListCollectionView(asFoundTestData.PressureData);
                            asFoundTestData.GroupedTestDataList.GroupDescriptions.Clear();
                            asFoundTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                        }
                    }
                }
            }
            else
            {
                //As Found数据处理
                //确认创建校准剖面
                if (result.HasValue && result.Value)
                {
                    // Outside JJG mode only the as-found record is rebuilt, in the same way, and
                    // it must exist when the dialog is confirmed.
                    JJG52_2013_TestIemData asFoundTestData = this.AsFoundTestData as JJG52_2013_TestIemData;
                    PressureGaugeInfo uutInfo = this.AsFoundTestData.UUTInfo as PressureGaugeInfo;

                    asFoundTestData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                    asFoundTestData.Profile = newCalibrationProfileViewModel.Profile;
                    asFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
                    asFoundTestData.ReferenceDecimalDigits = asFoundTestData.UUTDecimalDigits + 1;
                    for (int j = 0; j < asFoundTestData.Profile.Cycles; j++)
                    {
                        for (int k = 0; k < asFoundTestData.Profile.Points.Count; k++)
                        {
                            RoundTripDialPressureGaugeSetPointData setPointData = new RoundTripDialPressureGaugeSetPointData();
                            setPointData.TestData = this.AsFoundTestData;
                            setPointData.CalibrationPoint = asFoundTestData.Profile.Points[k];
                            setPointData.AscRefValue = asFoundTestData.Profile.Points[k].SetPoint;
                            setPointData.DescRefValue = asFoundTestData.Profile.Points[k].SetPoint;
                            setPointData.SequenceNumber = k + 1;
                            setPointData.CycleIndex = j;
                            setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                            asFoundTestData.PressureData.Add(setPointData);
                        }
                    }

                    if (asFoundTestData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        asFoundTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundTestData.MaxReadingError = double.NaN;
                    }
                    if (asFoundTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        asFoundTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundTestData.MaxHysteresisError = double.NaN;
                    }
                    if (asFoundTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        asFoundTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundTestData.MaxTappedChanges = double.NaN;
                    }
                    asFoundTestData.GroupedTestDataList = new ListCollectionView(asFoundTestData.PressureData);
                    asFoundTestData.GroupedTestDataList.GroupDescriptions.Clear();
                    asFoundTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                }
            }
        }

        public override void InitializationItem()
        {
            // Each backup is serialized with BuildData and loaded back with TestDataBase.LoadData,
            // giving a working record separate from the backup, so edits reach the backup only
            // through Save.
            if (JJGCalibrationMode)
            {
                //AsFound Data
                if (this.BackUpAsFoundTestData != null)
                {
                    this.IsHasAsFoundData = true;
                    byte[] data = this.BackUpAsFoundTestData.BuildData();
                    this.AsFoundTestData = TestDataBase.LoadData(data);
                    // InitialData runs once per record; the as-left call runs after this one, so
                    // its UUT info, show flags, IsNew and Profile are what remain on the view
                    // model when both records exist.
                    InitialData(AsFoundTestData);
                }
                else
                {
                    // Without a backup the working record is cleared so a record from an earlier
                    // load does not carry over.
                    this.AsFoundTestData = null;
                    this.IsHasAsFoundData = false;
                }

                //AsLeft Data
                if (this.BackUpAsLeftTestData != null)
                {
                    this.IsHasAsLeftData = true;
                    byte[] data = this.BackUpAsLeftTestData.BuildData();
                    this.AsLeftTestData = TestDataBase.LoadData(data);
                    InitialData(AsLeftTestData);
                }
                else
                {
                    this.AsLeftTestData = null;
                    this.IsHasAsLeftData = false;
                }
            }
            else
            {
                //AsFound Data
                if (this.BackUpAsFoundTestData != null)
                {
                    // Outside JJG mode only as-found is loaded, and a missing backup leaves
                    // AsFoundTestData unchanged.
                    byte[] data = this.BackUpAsFoundTestData.BuildData();
                    this.AsFoundTestData = TestDataBase.LoadData(data);
                    InitialData(AsFoundTestData);
                }
            }
        }

        private void InitialData(TestDataBase testData)
        {
            // Publishes the record's UUT info, sets the show flags from its item statuses,
            // computes tolerances, generates rows from the profile when the record has none, and
            // wraps the rows in a grouped view.
            PressureGaugeInfo uutInfo = testData.UUTInfo as PressureGaugeInfo;
            PressureGaugeInfo = uutInfo;
            JJG52_2013_TestIemData data = testData as JJG52_2013_TestIemData;
            if (data.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) this.IsShowReadingError = false;
            else this.IsShowReadingError = true;

            if (data.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration) this.IsShowHysteresisError = false;
            else this.IsShowHysteresisError = true;

            if (data.TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration) this.IsShowTappedError = false;
            else this.IsShowTappedError = true;

            data.CalculateToleranceOfPressureData();
            // Existing rows mean previously entered data, so IsNew is false and the profile is
            // left as stored.
            if (data.PressureData != null && data.PressureData.Count > 0)
            {
                this.IsNew = false;
            }
            else
            {
                this.IsNew = true;
                // A record with no profile gets a symmetric electric-contact profile over the UUT
                // range, with the global set-point count and 3 negative points, divided under the
                // JJG standard.
                if (data.Profile == null)
                {
                    data.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                    PressureCalibrationProfile profile = data.Profile as PressureCalibrationProfile;
                    profile.Range = uutInfo.Range;
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                    profile.NegativeSetPointNumber = 3;
                    profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }
                else
                {
                    // An existing profile keeps its division method unless its ID is 0, in which
                    // case Symmetric is used, and keeps a nonzero set-point count; its points are
                    // divided again for the current UUT range in every case.
                    PressureCalibrationProfile profile = data.Profile as PressureCalibrationProfile;
                    profile.Range = uutInfo.Range;
                    if (profile.SetPointNumber == 0)
                    {
                        profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                    }
                    CalibrationPointDivisionMethod method = profile.DivisionMethod;
                    if (profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }
                // Rows here are one per point with CycleIndex left at its default, whereas
                // NewCalibrationProfile adds one set of rows per cycle.
                data.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                for (int i = 0; i < data.Profile.Points.Count; i++)
                {
                    RoundTripDialPressureGaugeSetPointData setPointData = new RoundTripDialPressureGaugeSetPointData();
                    setPointData.TestData = testData;
                    setPointData.CalibrationPoint = data.Profile.Points[i];
                    setPointData.AscRefValue = data.Profile.Points[i].SetPoint;
                    setPointData.DescRefValue = data.Profile.Points[i].SetPoint;
                    setPointData.SequenceNumber = i + 1;
                    setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                    data.PressureData.Add(setPointData);

                }
            }
            // Profile is assigned after any generation above so the view sees the record's final
            // profile; the grouped view is rebuilt whether or not rows were generated.
            Profile = testData.Profile;
            data.GroupedTestDataList = new ListCollectionView(data.PressureData);
            data.GroupedTestDataList.GroupDescriptions.Clear();
            data.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        //新建 As Found data
        private void NewAsFoundTestData()
        {
            // Starts from the as-left record's UUT info and profile with the global dial-gauge
            // accuracy, so the as-left record must exist; the new record gets fresh rows and no
            // readings.
            this.AsFoundTestData = new JJG52_2013_TestIemData(this.AsLeftTestData.UUTInfo,
                                                    this.AsLeftTestData.Profile,
                                                        GlobalParam.Instance.DialPressureGauge.Accuracy);
            this.AsFoundTestData.DataType = TestDataType.AsFound;
            PressureGaugeInfo uutInfo = this.AsFoundTestData.UUTInfo as PressureGaugeInfo;
            JJG52_2013_TestIemData asFoundTestData = this.AsFoundTestData as JJG52_2013_TestIemData;
            // Same digit rule as elsewhere: the rounded Resolution times DefaultEstimatedAccuracy
            // sets UUT digits, and reference digits are one more.
            asFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            asFoundTestData.ReferenceDecimalDigits = asFoundTestData.UUTDecimalDigits + 1;
            asFoundTestData.CalculateToleranceOfPressureData();
            // If no profile is present a default symmetric one is built; otherwise the given
            // profile is set to the UUT range and its points are divided again under the JJG
            // standard.
            if (asFoundTestData.Profile == null)
            {
                asFoundTestData.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                PressureCalibrationProfile profile = asFoundTestData.Profile as PressureCalibrationProfile;
                profile.Range = uutInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                PressureCalibrationProfile profile = asFoundTestData.Profile as PressureCalibrationProfile;
                profile.Range = uutInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            // One row per profile point, numbered from 1, each pointing back to the new as-found
            // record.
            asFoundTestData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
            for (int i = 0; i < asFoundTestData.Profile.Points.Count; i++)
            {
                RoundTripDialPressureGaugeSetPointData setPointData = new RoundTripDialPressureGaugeSetPointData();
                setPointData.TestData = this.AsFoundTestData;
                setPointData.CalibrationPoint = asFoundTestData.Profile.Points[i];
                setPointData.AscRefValue = asFoundTestData.Profile.Points[i].SetPoint;
                setPointData.DescRefValue = asFoundTestData.Profile.Points[i].SetPoint;
                setPointData.SequenceNumber = i + 1;
                setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                asFoundTestData.PressureData.Add(setPointData);

            }
            // The flag is set before the grouped view is built; the view is grouped by CycleNumber
            // like the other records.
            this.IsHasAsFoundData = true;
            asFoundTestData.GroupedTestDataList = new ListCollectionView(asFoundTestData.PressureData);
            asFoundTestData.GroupedTestDataList.GroupDescriptions.Clear();
            asFoundTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        //删除 As Found data
        private void DeleteAsFoundTestData()
        {
            // Only a Yes answer continues; the record is then removed only when the other one
            // exists, so at least one record stays, and the backup itself is dropped in Save.
            bool result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                     LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (result)
            {
                if (this.AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    this.AsFoundTestData = null;
                    this.IsHasAsFoundData = false;
                }
            }
        }

        //复制 As Left data  → As Founddata
        private void CopyAsLeftToAsFoundTestData()
        {
            // The copy goes through BuildData and LoadData so the as-found record becomes a
            // separate record rather than a second reference to the as-left one.
            if (this.AsLeftTestData != null)
            {
                //拷贝数据
                byte[] data = this.AsLeftTestData.BuildData();
                // InitialData is not run on the copy, so the show flags, IsNew and Profile on the
                // view model stay as they were.
                this.AsFoundTestData = TestDataBase.LoadData(data);
                this.IsHasAsFoundData = true;
                // The grouped view is built only for a non-null result, while the flag above is
                // set either way.
                if (this.AsFoundTestData != null)
                {
                    JJG52_2013_TestIemData asFoundTestData = this.AsFoundTestData as JJG52_2013_TestIemData;
                    asFoundTestData.GroupedTestDataList = new ListCollectionView(asFoundTestData.PressureData);
                    asFoundTestData.GroupedTestDataList.GroupDescriptions.Clear();
                    asFoundTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }

        //新建 As Left data
        private void NewAsLeftTestData()
        {
            // Starts from the as-found record's UUT info and profile with the global dial-gauge
            // accuracy, so the as-found record must exist; the new record gets fresh rows and no
            // readings.
            this.AsLeftTestData = new JJG52_2013_TestIemData(this.AsFoundTestData.UUTInfo,
                                                this.AsFoundTestData.Profile,
                                                    GlobalParam.Instance.DialPressureGauge.Accuracy);
            this.AsLeftTestData.DataType = TestDataType.AsLeft;

            PressureGaugeInfo uutInfo = this.AsLeftTestData.UUTInfo as PressureGaugeInfo;
            JJG52_2013_TestIemData asLeftTestData = this.AsLeftTestData as JJG52_2013_TestIemData;
            // UUT digits come from the rounded Resolution times DefaultEstimatedAccuracy, and
            // reference digits are one more.
            asLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            asLeftTestData.ReferenceDecimalDigits = asLeftTestData.UUTDecimalDigits + 1;
            asLeftTestData.CalculateToleranceOfPressureData();
            // If no profile is present a default symmetric one is built; otherwise the given
            // profile is set to the UUT range and its points are divided again.
            if (asLeftTestData.Profile == null)
            {
                asLeftTestData.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                PressureCalibrationProfile profile = asLeftTestData.Profile as PressureCalibrationProfile;
                profile.Range = uutInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                PressureCalibrationProfile profile = asLeftTestData.Profile as PressureCalibrationProfile;
                profile.Range = uutInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            // One row per profile point, numbered from 1, each pointing back to the new as-left
            // record.
            asLeftTestData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
            for (int i = 0; i < asLeftTestData.Profile.Points.Count; i++)
            {
                RoundTripDialPressureGaugeSetPointData setPointData = new RoundTripDialPressureGaugeSetPointData();
                setPointData.TestData = this.AsLeftTestData;
                setPointData.CalibrationPoint = asLeftTestData.Profile.Points[i];
                setPointData.AscRefValue = asLeftTestData.Profile.Points[i].SetPoint;
                setPointData.DescRefValue = asLeftTestData.Profile.Points[i].SetPoint;
                setPointData.SequenceNumber = i + 1;
                setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                asLeftTestData.PressureData.Add(setPointData);

            }

            this.IsHasAsLeftData = true;
            asLeftTestData.GroupedTestDataList = new ListCollectionView(asLeftTestData.PressureData);
            asLeftTestData.GroupedTestDataList.GroupDescriptions.Clear();
            asLeftTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        //删除 As Left data
        private void DeleteAsLeftTestData()
        {
            // Only a Yes answer continues; the as-left record is removed only when an as-found
            // record exists, and its backup is dropped in Save.
            bool result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (result)
            {
                if (this.AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    this.AsLeftTestData = null;
                    this.IsHasAsLeftData = false;
                }
            }
        }

        //复制 As Found data → As Left data
        private void CopyAsFoundToAsLeftTestData()
        {
            // The copy goes through BuildData and LoadData so the as-left record becomes a
            // separate record rather than a second reference to the as-found one; InitialData is
            // not run on it.
            if (this.AsFoundTestData != null)
            {
                //拷贝数据
                byte[] data = this.AsFoundTestData.BuildData();
                this.AsLeftTestData = TestDataBase.LoadData(data);
                this.IsHasAsLeftData = true;
                // The grouped view is built over the copy's own PressureData only when LoadData
                // returned a record.
                if (this.AsLeftTestData != null)
                {
                    JJG52_2013_TestIemData asLeftTestData = this.AsLeftTestData as JJG52_2013_TestIemData;
                    asLeftTestData.GroupedTestDataList = new ListCollectionView(asLeftTestData.PressureData);
                    asLeftTestData.GroupedTestDataList.GroupDescriptions.Clear();
                    asLeftTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }

        #endregion

    }
}
