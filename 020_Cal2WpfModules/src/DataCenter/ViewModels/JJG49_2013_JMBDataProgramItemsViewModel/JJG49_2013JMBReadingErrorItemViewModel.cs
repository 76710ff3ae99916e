/*
 * Backs an editing view for JJG49-2013 test data of a precision pressure gauge, where an as-found
 * working record and, in JJG calibration mode, an as-left working record are edited apart from the
 * BackUp records held by the base class. InitializationItem makes each working record by
 * serializing its BackUp record with BuildData and reloading it with TestDataBase.LoadData, then
 * InitialTestData sets the display properties and builds blank set-point rows when a record has
 * none. The commands create, copy or delete a working record, rebuild its rows from a profile
 * edited in a dialog, or run Calculate, which recomputes the records and shows a pass or fail
 * message. Save copies each working record's pressure data and profile into its BackUp record,
 * creating or clearing that record as needed, recomputes it and closes. Cancel closes without that
 * copy, and outside JJG mode only the as-found pair is handled.
 */
using System;
using System.Text;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG49_2013_JMBDataProgramItemsViewModel
{
    /// <summary>
    /// View model for one JJG49-2013 reading-error test item. AsFoundTestData, AsLeftTestData,
    /// BackUpAsFoundTestData, BackUpAsLeftTestData and JJGCalibrationMode come from
    /// TestItemViewModelBase, and every handler below branches on them. Several handlers cast those
    /// records straight to JJG49_2013_TestData or PrecisionPressureGaugeInfo and use the result, so
    /// they assume the records really are of those types.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_JJG49_2013_JMBReadingErrorItemViewModel")]
    public class JJG49_2013JMBReadingErrorItemViewModel : TestItemViewModelBase
    {
        
        /// <summary>
        /// Sets the fixed view key and binds each command to its private handler. Each
        /// DelegateCommand gets only the handler, so any check on whether a record exists is done
        /// inside the handler itself.
        /// </summary>
        public JJG49_2013JMBReadingErrorItemViewModel()
        {
            // Key returned by the View override. It is set only here and never changes.
            _View = "Cal2UI_PressureDataProgram_JJG49_2013JMBReadingErrorItemView";
            
            CalculateCommand = new DelegateCommand(Calculate);
            NewCalibrationProfileCommand = new DelegateCommand(NewCalibrationProfile);

            NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            
            NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            
            DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }

        private string _View;
        public override string View
        {
            get { return _View; }
        }
        
        /// <summary>
        /// UUT information shown in the view. It is set by InitialTestData, so in JJG mode with
        /// both records present the as-left record, which is initialized second, decides the value.
        /// NewCalibrationProfile reads its Range and range type.
        /// </summary>
        PrecisionPressureGaugeInfo _PressureGaugeInfo;
        public PrecisionPressureGaugeInfo PressureGaugeInfo 
        {
            get { return _PressureGaugeInfo; }
            set { base.SetPropertyValue<PrecisionPressureGaugeInfo>(ref _PressureGaugeInfo, value, "PressureGaugeInfo"); }
        }

        /// <summary>
        /// True when InitialTestData found the record without pressure rows and had to generate
        /// blank ones. False when the record already had rows.
        /// </summary>
        bool _IsNew;
        public bool IsNew
        {
            get { return _IsNew; }
            set { base.SetPropertyValue<bool>(ref _IsNew, value, "IsNew"); }
        }

        /// <summary>
        /// Visibility flag for the reading-error columns. InitialTestData sets it true unless the
        /// record's TestItemOfReadingError is NotCalibration.
        /// </summary>
        bool _IsShowReadingError;
        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set { base.SetPropertyValue<bool>(ref _IsShowReadingError, value, "IsShowReadingError"); }
        }

        /// <summary>
        /// Visibility flag for hysteresis results. It is false only when the record's
        /// TestItemOfHysteresisError is NotCalibration, which means the item is excluded from this
        /// calibration.
        /// </summary>
        bool _IsShowHysteresisError;
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { base.SetPropertyValue<bool>(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        /// <summary>
        /// Visibility flag for the tapped-change results. It is set the same way from
        /// TestItemOfTappedChanges.
        /// </summary>
        bool _IsShowTappedError;
        public bool IsShowTappedError
        {
            get { return _IsShowTappedError; }
            set { base.SetPropertyValue<bool>(ref _IsShowTappedError, value, "IsShowTappedError"); }
        }

        /// <summary>
        /// Tells the view whether an as-found working record exists. InitializationItem,
        /// NewAsFoundTestData, CopyAsLeftToAsFoundTestData and DeleteAsFoundTestData keep it in
        /// step with AsFoundTestData.
        /// </summary>
        bool _IsHasAsFoundData;
        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set { base.SetPropertyValue<bool>(ref _IsHasAsFoundData, value, "IsHasAsFoundData"); }
        }

        /// <summary>
        /// Tells the view whether an as-left working record exists. It is kept in step with
        /// AsLeftTestData by the as-left commands and by InitializationItem.
        /// </summary>
        bool _IsHasAsLeftData;
        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set { base.SetPropertyValue<bool>(ref _IsHasAsLeftData, value, "IsHasAsLeftData"); }
        }

        /// <summary>
        /// Calibration profile shown and edited in the view. InitialTestData sets it from the
        /// record's own profile, and NewCalibrationProfile replaces it when the dialog is accepted.
        /// </summary>
        CalibrationProfileBase _Profile;
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { base.SetPropertyValue<CalibrationProfileBase>(ref _Profile, value, "Profile"); }
        }

        /// <summary>
        /// Output signal unit text for the view. For a 300-box gauge it is a localized box label,
        /// and for every other gauge it is the signal unit of the range's lower end.
        /// </summary>
        private string _OutputSignalUnit;
        public string OutputSignalUnit
        {
            get { return _OutputSignalUnit; }
            set { base.SetPropertyValue<string>(ref _OutputSignalUnit, value, "OutputSignalUnit"); }
        }

        /// <summary>
        /// Chooses the accuracy passed to the JJG49_2013_TestData constructor. Save,
        /// NewAsFoundTestData and NewAsLeftTestData pass Accuracy_300 when it is true and Accuracy
        /// when it is false. InitialTestData sets it from the gauge type ID.
        /// </summary>
        bool _IsBox300PrecisionGauge;
        public bool IsBox300PrecisionGauge
        {
            get { return _IsBox300PrecisionGauge; }
            set { base.SetPropertyValue<bool>(ref _IsBox300PrecisionGauge, value, "IsBox300PrecisionGauge"); }
        }
        

        /// <summary>
        /// Commands bound by the view. Each one is assigned once in the constructor and cannot be
        /// replaced from outside, because its setter is private.
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }
        public IDelegateCommand NewCalibrationProfileCommand { get; private set; }

        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }
        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }
        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }

        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }
        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        // 找到新建页面
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region Command方法
        
        #region 计算
        /// <summary>
        /// Recomputes the working records and reports one verdict. For each record present,
        /// AssignmentData runs first, then IsValidPressureData decides whether
        /// CalculateAllSetpoints runs; the text it returns lists the failures. A record fails when
        /// its reading-error item is not Pass, or when its hysteresis or tapped item is included
        /// (not NotCalibration) and is not Pass. An invalid record instead shows an incomplete-data
        /// message, gets its statuses and maxima reset, and the method returns without a verdict.
        /// </summary>
        private void Calculate()
        {
            // JJG mode handles both records, and either one may be null. The else branch handles
            // only the as-found record and uses it without a null check.
            if (base.JJGCalibrationMode)
            {
                // Both flags start true, so a missing record never counts as a failure. For
                // example, with only an as-left record that passes, both flags stay true and the
                // qualified message is shown.
                bool qualified = true;                                              // 是否合格
                string unqualifyResultInformation = string.Empty;
                
                bool qualified2 = true;
                string unqualifyResultInformation2 = string.Empty;

                string unqualifyInformationAll;
                // The as-found record is handled first. If its data is invalid the method returns
                // there, so in that call the as-left record gets no AssignmentData and no
                // calculation.
                if (base.AsFoundTestData != null)
                {
                    JJG49_2013_TestData jJG49_2013_TestData1 = base.AsFoundTestData as JJG49_2013_TestData;
                    // AssignmentData runs before the validity check on every record, so
                    // IsValidPressureData and CalculateAllSetpoints see whatever it prepares.
                    jJG49_2013_TestData1.AssignmentData();
                    if (jJG49_2013_TestData1.IsValidPressureData())
                    {
                        // The failure text is kept but only shown if this record ends up
                        // unqualified. A passing record's text is dropped.
                        unqualifyResultInformation = jJG49_2013_TestData1.CalculateAllSetpoints();

                        // Unlike the other two items, reading error has no NotCalibration
                        // exception: any status other than Pass, including NotCalibration, marks
                        // the record unqualified.
                        if (jJG49_2013_TestData1.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            qualified = false;
                        }

                        // An excluded hysteresis item (NotCalibration) is skipped. For example,
                        // status Fail sets qualified to false, while NotCalibration leaves it
                        // unchanged.
                        if (jJG49_2013_TestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            if (jJG49_2013_TestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                            {
                                qualified = false;
                            }
                        }

                        // Tapped changes follow the same rule: the item counts only when it is
                        // included in the calibration.
                        if (jJG49_2013_TestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            if (jJG49_2013_TestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass)
                            {
                                qualified = false;
                            }
                        }

                    }
                    else 
                    {
                        // Incomplete data: the message is shown and the record's stored results
                        // are cleared, so old verdicts are not left next to data that cannot be
                        // evaluated.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        // Reading error is always put back to InCalibration. The other two items
                        // change only when they are included, so an excluded item stays excluded.
                        jJG49_2013_TestData1.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (jJG49_2013_TestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            jJG49_2013_TestData1.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (jJG49_2013_TestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                            jJG49_2013_TestData1.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                        // NaN marks the maxima as not computed, which replaces any values left
                        // over from an earlier calculation.
                        jJG49_2013_TestData1.MaxReadingError = double.NaN;
                        jJG49_2013_TestData1.MaxHysteresisError = double.NaN;
                        jJG49_2013_TestData1.MaxTappedChanges = double.NaN;
                        // Returning here skips both the as-left record and the verdict message.
                        return;
                    }
                    
                }
                
                // The as-left record goes through the same steps and is judged into qualified2 and
                // unqualifyResultInformation2, which are kept apart from the as-found results.
                if (base.AsLeftTestData != null)
                {
                    JJG49_2013_TestData jJG49_2013_TestData2 = base.AsLeftTestData as JJG49_2013_TestData;
                    jJG49_2013_TestData2.AssignmentData();
                    if (jJG49_2013_TestData2.IsValidPressureData())
                    {
                        unqualifyResultInformation2 = jJG49_2013_TestData2.CalculateAllSetpoints();

                        if (jJG49_2013_TestData2.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            qualified2 = false;
                        }

                        if (jJG49_2013_TestData2.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            if (jJG49_2013_TestData2.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                            {
                                qualified2 = false;
                            }
                        }

                        if (jJG49_2013_TestData2.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            if (jJG49_2013_TestData2.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass)
                            {
                                qualified2 = false;
                            }
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        jJG49_2013_TestData2.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (jJG49_2013_TestData2.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            jJG49_2013_TestData2.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (jJG49_2013_TestData2.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                            jJG49_2013_TestData2.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                        jJG49_2013_TestData2.MaxReadingError = double.NaN;
                        jJG49_2013_TestData2.MaxHysteresisError = double.NaN;
                        jJG49_2013_TestData2.MaxTappedChanges = double.NaN;
                        // Reached only after the as-found record, if any, was valid, so its
                        // results have already been recalculated at this point.
                        return;
                    }
                }

                #region 显示信息
                // Builds one message from every failing record, each under its localized label.
                // For example, if as-found fails and as-left passes, the text is the as-found
                // label, a line break, and the as-found failure text. The text stays empty only
                // when both flags are true.
                unqualifyInformationAll = string.Empty;
                if (!qualified)
                    unqualifyInformationAll += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + unqualifyResultInformation;
                if (!qualified2)
                    unqualifyInformationAll += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + unqualifyResultInformation2;
                // An empty combined text means no record failed, so the qualified message is
                // shown. Otherwise the unqualified heading is followed by the collected details.
                if (string.IsNullOrEmpty(unqualifyInformationAll))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + unqualifyInformationAll);
                }
                #endregion
            }
            else
            {
                // Non-JJG path: only the as-found record is evaluated, and its verdict is shown
                // directly rather than through a combined text.
                bool qualified = true;                                              // 是否合格
                string unqualifyResultInformation = string.Empty;

                JJG49_2013_TestData jJG49_2013_TestData1 = base.AsFoundTestData as JJG49_2013_TestData;
                jJG49_2013_TestData1.AssignmentData();
                if (jJG49_2013_TestData1.IsValidPressureData())
                {
                    unqualifyResultInformation = jJG49_2013_TestData1.CalculateAllSetpoints();
                    if (jJG49_2013_TestData1.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                    {
                        qualified = false;
                    }

                    if (jJG49_2013_TestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        if (jJG49_2013_TestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                        {
                            qualified = false;
                        }
                    }

                    if (jJG49_2013_TestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        if (jJG49_2013_TestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass)
                        {
                            qualified = false;
                        }
                    }

                    // Same pass rule as in JJG mode. The failure text from CalculateAllSetpoints
                    // is appended only when the record is unqualified.
                    if (qualified)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + unqualifyResultInformation);
                }
                else
                {
                    // Invalid data resets the as-found record exactly as in the JJG branch, then
                    // returns without a verdict.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                    jJG49_2013_TestData1.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if (jJG49_2013_TestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        jJG49_2013_TestData1.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    if (jJG49_2013_TestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        jJG49_2013_TestData1.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                    jJG49_2013_TestData1.MaxReadingError = double.NaN;
                    jJG49_2013_TestData1.MaxHysteresisError = double.NaN;
                    jJG49_2013_TestData1.MaxTappedChanges = double.NaN;
                    return;
                }
            }

        }
        #endregion

        #region 保存
        /// <summary>
        /// Copies the edits from the working records into the BackUp records, then asks to close
        /// with true. In JJG mode each side is handled on its own. If the working record exists,
        /// its BackUp record is created when missing, receives the working PressureData and
        /// Profile, and is recomputed or reset to InCalibration. If the working record is null, the
        /// BackUp record is cleared.
        /// </summary>
        public override void Save()
        {
            if (base.JJGCalibrationMode)
            {
                if (base.AsFoundTestData != null)
                {
                    JJG49_2013_TestData testData1 = base.AsFoundTestData as JJG49_2013_TestData;
                    // This cast is used only for Resolution when a new BackUp record has to be
                    // built below.
                    PrecisionPressureGaugeInfo uutInfo1 = base.AsFoundTestData.UUTInfo as PrecisionPressureGaugeInfo;
                    
                    // AssignmentData runs on the working record before its PressureData is handed
                    // to the BackUp record.
                    testData1.AssignmentData();
                    // A new BackUp record is built only when none exists, for example after
                    // NewAsFoundTestData or a copy command. An existing BackUp record keeps its
                    // UUT info, digit counts and data type, and only its PressureData and Profile
                    // are replaced below.
                    if (base.BackUpAsFoundTestData == null && base.AsFoundTestData != null)
                    {
                        // The 300-box flag decides which accuracy setting the new record is
                        // constructed with.
                        if (IsBox300PrecisionGauge)
                            base.BackUpAsFoundTestData = new JJG49_2013_TestData(
                                base.AsFoundTestData.UUTInfo,
                                base.AsFoundTestData.Profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300);
                        else
                            base.BackUpAsFoundTestData = new JJG49_2013_TestData(
                                base.AsFoundTestData.UUTInfo,
                                base.AsFoundTestData.Profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                        base.BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        base.BackUpAsFoundTestData.Profile = testData1.Profile;
                        base.BackUpAsFoundTestData.ReferenceDecimalDigits = testData1.ReferenceDecimalDigits;
                        base.BackUpAsFoundTestData.UUTInfo = testData1.UUTInfo;
                        // The UUT digit count is derived from Resolution times
                        // DefaultEstimatedAccuracy. The reference digit count becomes that number
                        // plus one, replacing the value copied from the working record two lines
                        // above. For example, if GetDataDigits returns 3, ReferenceDecimalDigits
                        // becomes 4.
                        base.BackUpAsFoundTestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(uutInfo1.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy);
                        base.BackUpAsFoundTestData.ReferenceDecimalDigits = base.BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }
                    JJG49_2013_TestData backTestData1 = base.BackUpAsFoundTestData as JJG49_2013_TestData;
                    // Only the set-point rows and the profile move from the working record into
                    // the BackUp record here, and they move on every save.
                    backTestData1.PressureData = testData1.PressureData;
                    backTestData1.Profile = testData1.Profile;
                    // A valid BackUp record is recomputed. An invalid one has its included items
                    // set to InCalibration. Unlike Calculate, no message is shown and the maxima
                    // are not changed.
                    if (backTestData1.IsValidPressureData())
                    {
                        backTestData1.CalculateAllSetpoints();
                    }
                    else
                    {
                        backTestData1.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backTestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            backTestData1.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backTestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                            backTestData1.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // The working as-found record was removed (by DeleteAsFoundTestData), so the
                    // BackUp record is dropped as well, and the deletion takes effect on save.
                    if (base.BackUpAsFoundTestData != null && base.AsFoundTestData == null)
                    {
                        base.BackUpAsFoundTestData = null;
                    }
                }

                // Same steps for the as-left side, judged independently of the as-found side.
                if (base.AsLeftTestData != null)
                {
                    JJG49_2013_TestData testData2 = base.AsLeftTestData as JJG49_2013_TestData;
                    PrecisionPressureGaugeInfo uutInfo2 = base.AsLeftTestData.UUTInfo as PrecisionPressureGaugeInfo;

                    testData2.AssignmentData();
                    if (base.BackUpAsLeftTestData == null && base.AsLeftTestData != null)
                    {
                        if (IsBox300PrecisionGauge)
                            base.BackUpAsLeftTestData = new JJG49_2013_TestData(
                                base.AsLeftTestData.UUTInfo,
                                base.AsLeftTestData.Profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300);
                        else
                            base.BackUpAsLeftTestData = new JJG49_2013_TestData(
                                base.AsLeftTestData.UUTInfo,
                                base.AsLeftTestData.Profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                        // A new BackUp as-left record is marked AsLeft, and its digit counts are
                        // derived the same way as on the as-found side.
                        base.BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        base.BackUpAsLeftTestData.ReferenceDecimalDigits = testData2.ReferenceDecimalDigits;
                        base.BackUpAsLeftTestData.UUTInfo = testData2.UUTInfo;
                        base.BackUpAsLeftTestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(uutInfo2.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy);
                        base.BackUpAsLeftTestData.ReferenceDecimalDigits = base.BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }
                    // The cast result is used without a null check, so the BackUp record is
                    // expected to be JJG49_2013_TestData.
                    JJG49_2013_TestData backTestData2 = base.BackUpAsLeftTestData as JJG49_2013_TestData;
                    backTestData2.PressureData = testData2.PressureData;
                    backTestData2.Profile = testData2.Profile;
                    if (backTestData2.IsValidPressureData())
                    {
                        backTestData2.CalculateAllSetpoints();
                    }
                    else
                    {
                        backTestData2.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backTestData2.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            backTestData2.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        if (backTestData2.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                            backTestData2.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // If the working as-left record was deleted, its BackUp record is cleared as
                    // well.
                    if (base.BackUpAsLeftTestData != null && base.AsLeftTestData == null)
                    {
                        base.BackUpAsLeftTestData = null;
                    }
                }
            }
            else 
            {
                // Non-JJG path: it expects both the working and the BackUp as-found records to
                // exist, which InitializationItem provides when a BackUp record was present. No
                // BackUp record is created here.
                JJG49_2013_TestData testData = base.AsFoundTestData as JJG49_2013_TestData;
                JJG49_2013_TestData backTestData = base.BackUpAsFoundTestData as JJG49_2013_TestData;
                
                testData.AssignmentData();
                backTestData.PressureData = testData.PressureData;
                backTestData.Profile = testData.Profile;

                // The same recompute-or-reset rule as in JJG mode, applied to the single BackUp
                // record.
                if (backTestData.IsValidPressureData())
                {
                    backTestData.CalculateAllSetpoints();
                }
                else 
                {
                    backTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if (backTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        backTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    if (backTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        backTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            
            // Reached on every path. Save closes with true, while Cancel below closes with false.
            RaiseCloseRequest(true);
        }
        #endregion

        #region 取消
        /// <summary>
        /// Closes without copying anything into the BackUp records, so edits made since
        /// InitializationItem never reach them.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion

        #region 验证
        /// <summary>
        /// Checks the UUT info of each BackUp record present, not the working records, so it sees
        /// the state the last Save left. The result is false if any check fails on either record;
        /// with no BackUp records at all it returns true.
        /// </summary>
        public override bool Validate()
        {
            bool result = true;

            if (BackUpAsFoundTestData != null)
            {
                // The cast to PressureGaugeInfo is used without a null check, so every BackUp
                // record is expected to carry pressure gauge info.
                PressureGaugeInfo gaugeInfo = BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;
                // Because && binds tighter than ||, this reads: either range end is NaN, OR (at
                // least one end is above zero AND the lower end is not below the upper end). For
                // example, Down 0 and Up 0 is not rejected here and is left to IsEmpty. Down −0.1
                // and Up 0 passes. Down 1.6 and Up 0 fails.
                if (!(!double.IsNaN(gaugeInfo.Range.Down.P) && !double.IsNaN(gaugeInfo.Range.Up.P)) || (gaugeInfo.Range.Down.P > 0 || gaugeInfo.Range.Up.P > 0) && gaugeInfo.Range.Down.P >= gaugeInfo.Range.Up.P)
                {
                    result = false;
                }
                // A range that reports itself empty fails as well, even if it passed the end-point
                // checks above.
                if (gaugeInfo.Range.IsEmpty())
                {
                    result = false;
                }
                // 验证分辨力/精度
                if (double.IsNaN(gaugeInfo.Resolution) || double.IsNaN(gaugeInfo.Accuracy.FSPercent))
                    result = false;
            }

            // The same range, resolution and accuracy checks are applied to the as-left BackUp
            // record.
            if (BackUpAsLeftTestData != null)
            {
                PressureGaugeInfo gaugeInfo = BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;
                if (!(!double.IsNaN(gaugeInfo.Range.Down.P) && !double.IsNaN(gaugeInfo.Range.Up.P)) || (gaugeInfo.Range.Down.P > 0 || gaugeInfo.Range.Up.P > 0) && gaugeInfo.Range.Down.P >= gaugeInfo.Range.Up.P)
                {
                    result = false;
                }
                if (gaugeInfo.Range.IsEmpty())
                {
                    result = false;
                }
                // 验证分辨力/精度
                if (double.IsNaN(gaugeInfo.Resolution) || double.IsNaN(gaugeInfo.Accuracy.FSPercent))
                    result = false;
            }

            return result;
        }
        #endregion

        #region 新建校准配置
        /// <summary>
        /// Opens the profile dialog and, if it is accepted, rebuilds blank set-point rows from the
        /// new profile. The new rows reset results that no longer match them. isTest is true only
        /// for range type AA, and it is passed on to the dialog view model unchanged.
        /// </summary>
        private void NewCalibrationProfile()
        {
            
            bool isTest = false;
            if (PressureGaugeInfo.Range.RangeType == Cal2.MetrologyBase.PressureRangeType.AA)
                isTest = true;

            // With no profile yet, a default one is created using the global set-point count. The
            // range and symmetric division are then forced on whichever profile goes into the
            // dialog.
            if (Profile == null)
            {
                Profile = new PressureCalibrationProfile() { SetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber };
            }
            PressureCalibrationProfile testProfile = Profile as PressureCalibrationProfile;
            testProfile.Range = PressureGaugeInfo.Range;
            testProfile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            // Zero negative set points is replaced by 3 before the dialog opens. Any other value
            // is kept.
            if (testProfile.NegativeSetPointNumber == 0)
                testProfile.NegativeSetPointNumber = 3;

            NewCalibrationProfileViewModel viewModel = new NewCalibrationProfileViewModel(testProfile, isTest, false, null);
            // The dialog returns a nullable bool, and only true counts as acceptance. False or
            // null leaves every record as it was, including its rows.
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewCalibrationProfileView", viewModel);

            // 新建Profile 修改了数据程序Profile 
            if (dialogResult == true)
            {
                Profile = viewModel.Profile;
            }

            // In JJG mode, when an as-left record exists, it is the one rebuilt from the profile,
            // and any as-found record receives clones of its rows. With no as-left record, the
            // as-found record is rebuilt, and it is expected to exist.
            if (base.JJGCalibrationMode)
            {
                if (base.AsLeftTestData != null)
                {
                    if (dialogResult == true)
                    {
                        JJG49_2013_TestData jJG49_2013_TestData = base.AsLeftTestData as JJG49_2013_TestData;
                        PrecisionPressureGaugeInfo precisionPressureGaugeInfo = base.AsLeftTestData.UUTInfo as PrecisionPressureGaugeInfo;

                        // The old rows are replaced with one row per point per cycle. For example,
                        // Cycles 2 and 6 points give 12 rows with SequenceNumber 1 to 6 twice, and
                        // CycleIndex 0 for the first six rows and 1 for the next six.
                        jJG49_2013_TestData.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData>();
                        jJG49_2013_TestData.Profile = viewModel.Profile;

                        // 生成数据
                        for (int icycle = 0; icycle < jJG49_2013_TestData.Profile.Cycles; icycle++)
                        {
                            for (int i = 0; i < jJG49_2013_TestData.Profile.Points.Count; i++)
                            {
                                RoundTripDialPressureGaugeSetPointData dialPressureReadingDataItem = new RoundTripDialPressureGaugeSetPointData();
                                dialPressureReadingDataItem.TestData = base.AsLeftTestData;
                                dialPressureReadingDataItem.CalibrationPoint = jJG49_2013_TestData.Profile.Points[i];
                                // Both the ascending and the descending reference values start at
                                // the point's set point.
                                dialPressureReadingDataItem.AscRefValue = jJG49_2013_TestData.Profile.Points[i].SetPoint;
                                dialPressureReadingDataItem.DescRefValue = jJG49_2013_TestData.Profile.Points[i].SetPoint;
                                dialPressureReadingDataItem.SequenceNumber = i + 1;
                                dialPressureReadingDataItem.CycleIndex = icycle;
                                // The digit count comes from Resolution × FSPercent × 0.01. For
                                // example, resolution 0.01 and FSPercent 0.4 pass 0.01 × 0.4 ×
                                // 0.01 = 0.00004 to GetDataDigits.
                                dialPressureReadingDataItem.DataDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(precisionPressureGaugeInfo.Resolution * precisionPressureGaugeInfo.Accuracy.FSPercent * 0.01);
                                jJG49_2013_TestData.PressureData.Add(dialPressureReadingDataItem);
                            }
                        }

                        // 修改结论
                        if (jJG49_2013_TestData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            // Included items go back to InCalibration with a NaN maximum, because
                            // their old results no longer match the blank rows. Items marked
                            // NotCalibration stay excluded.
                            jJG49_2013_TestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            jJG49_2013_TestData.MaxReadingError = double.NaN;
                        }
                        if (jJG49_2013_TestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            jJG49_2013_TestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                            jJG49_2013_TestData.MaxHysteresisError = double.NaN;
                        }
                        if (jJG49_2013_TestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            jJG49_2013_TestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                            jJG49_2013_TestData.MaxTappedChanges = double.NaN;
                        }

                        // PressureData was replaced, so the grouped view is rebuilt over the new
                        // collection and grouped by each row's CycleNumber property.
                        jJG49_2013_TestData.GroupedTestDataList = new System.Windows.Data.ListCollectionView(jJG49_2013_TestData.PressureData);
                        jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Clear();
                        jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));

                        if (base.AsFoundTestData != null)
                        {
                            // The as-found record takes the same profile object. Its rows are
                            // copies made by Clone from the as-left rows, rather than rows built
                            // from scratch, so both records start with matching rows.
                            base.AsFoundTestData.Profile = viewModel.Profile;
                            JJG49_2013_TestData jJG49_2013_TestData1 = base.AsFoundTestData as JJG49_2013_TestData;
                            jJG49_2013_TestData1.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData>();
                            for (int i = 0; i < jJG49_2013_TestData.PressureData.Count; i++)
                            {
                                RoundTripDialPressureGaugeSetPointData dialPressureReadingDataItem = jJG49_2013_TestData.PressureData[i].Clone() as RoundTripDialPressureGaugeSetPointData;
                                jJG49_2013_TestData1.PressureData.Add(dialPressureReadingDataItem);
                            }

                            // 修改结论
                            if (jJG49_2013_TestData1.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                jJG49_2013_TestData1.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                                jJG49_2013_TestData1.MaxReadingError = double.NaN;
                            }
                            if (jJG49_2013_TestData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                jJG49_2013_TestData1.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                                jJG49_2013_TestData1.MaxHysteresisError = double.NaN;
                            }
                            if (jJG49_2013_TestData1.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                jJG49_2013_TestData1.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                                jJG49_2013_TestData1.MaxTappedChanges = double.NaN;
                            }
                            // The as-found record also gets a new grouped view over its new row
                            // collection.
                            jJG49_2013_TestData1.GroupedTestDataList = new System.Windows.Data.ListCollectionView(jJG49_2013_TestData1.PressureData);
                            jJG49_2013_TestData1.GroupedTestDataList.GroupDescriptions.Clear();
                            jJG49_2013_TestData1.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
                        }
                    }
                }
                else
                {
                    // No as-left record: only the as-found record is rebuilt, using the same
                    // cycle-by-point row generation.
                    if (dialogResult == true)
                    {
                        JJG49_2013_TestData jJG49_2013_TestData = base.AsFoundTestData as JJG49_2013_TestData;
                        PrecisionPressureGaugeInfo precisionPressureGaugeInfo = base.AsFoundTestData.UUTInfo as PrecisionPressureGaugeInfo;

                        jJG49_2013_TestData.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData>();
                        jJG49_2013_TestData.Profile = viewModel.Profile;

                        // 生成数据
                        for (int icycle = 0; icycle < jJG49_2013_TestData.Profile.Cycles; icycle++)
                        {
                            for (int i = 0; i < jJG49_2013_TestData.Profile.Points.Count; i++)
                            {
                                RoundTripDialPressureGaugeSetPointData dialPressureReadingDataItem = new RoundTripDialPressureGaugeSetPointData();
                                dialPressureReadingDataItem.TestData = base.AsFoundTestData;
                                dialPressureReadingDataItem.CalibrationPoint = jJG49_2013_TestData.Profile.Points[i];
                                dialPressureReadingDataItem.AscRefValue = jJG49_2013_TestData.Profile.Points[i].SetPoint;
                                dialPressureReadingDataItem.DescRefValue = jJG49_2013_TestData.Profile.Points[i].SetPoint;
                                dialPressureReadingDataItem.SequenceNumber = i + 1;
                                dialPressureReadingDataItem.CycleIndex = icycle;
                                dialPressureReadingDataItem.DataDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(precisionPressureGaugeInfo.Resolution * precisionPressureGaugeInfo.Accuracy.FSPercent * 0.01);
                                jJG49_2013_TestData.PressureData.Add(dialPressureReadingDataItem);
                            }
                        }

                        // 修改结论
                        if (jJG49_2013_TestData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            jJG49_2013_TestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            jJG49_2013_TestData.MaxReadingError = double.NaN;
                        }
                        if (jJG49_2013_TestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            jJG49_2013_TestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                            jJG49_2013_TestData.MaxHysteresisError = double.NaN;
                        }
                        if (jJG49_2013_TestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            jJG49_2013_TestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                            jJG49_2013_TestData.MaxTappedChanges = double.NaN;
                        }

                        jJG49_2013_TestData.GroupedTestDataList = new System.Windows.Data.ListCollectionView(jJG49_2013_TestData.PressureData);
                        jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Clear();
                        jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
                    }
                }
            }
            else 
            {
                // Non-JJG path: the as-found record is rebuilt exactly as in the JJG branch that
                // has no as-left record.
                if (dialogResult == true)
                {
                    JJG49_2013_TestData jJG49_2013_TestData = base.AsFoundTestData as JJG49_2013_TestData;
                    PrecisionPressureGaugeInfo precisionPressureGaugeInfo = base.AsFoundTestData.UUTInfo as PrecisionPressureGaugeInfo;

                    jJG49_2013_TestData.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData>();
                    jJG49_2013_TestData.Profile = viewModel.Profile;

                    // 生成数据
                    for (int icycle = 0; icycle < jJG49_2013_TestData.Profile.Cycles; icycle++)
                    {
                        for (int i = 0; i < jJG49_2013_TestData.Profile.Points.Count; i++)
                        {
                            RoundTripDialPressureGaugeSetPointData dialPressureReadingDataItem = new RoundTripDialPressureGaugeSetPointData();
                            dialPressureReadingDataItem.TestData = base.AsFoundTestData;
                            dialPressureReadingDataItem.CalibrationPoint = jJG49_2013_TestData.Profile.Points[i];
                            dialPressureReadingDataItem.AscRefValue = jJG49_2013_TestData.Profile.Points[i].SetPoint;
                            dialPressureReadingDataItem.DescRefValue = jJG49_2013_TestData.Profile.Points[i].SetPoint;
                            dialPressureReadingDataItem.SequenceNumber = i + 1;
                            dialPressureReadingDataItem.CycleIndex = icycle;
                            dialPressureReadingDataItem.DataDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(precisionPressureGaugeInfo.Resolution * precisionPressureGaugeInfo.Accuracy.FSPercent * 0.01);
                            jJG49_2013_TestData.PressureData.Add(dialPressureReadingDataItem);
                        }
                    }

                    // 修改结论
                    if (jJG49_2013_TestData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        jJG49_2013_TestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        jJG49_2013_TestData.MaxReadingError = double.NaN;
                    }
                    if (jJG49_2013_TestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        jJG49_2013_TestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        jJG49_2013_TestData.MaxHysteresisError = double.NaN;
                    }
                    if (jJG49_2013_TestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        jJG49_2013_TestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                        jJG49_2013_TestData.MaxTappedChanges = double.NaN;
                    }

                    jJG49_2013_TestData.GroupedTestDataList = new System.Windows.Data.ListCollectionView(jJG49_2013_TestData.PressureData);
                    jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Clear();
                    jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
                }
            }

        }
        #endregion

        #region 初始化
        /// <summary>
        /// Builds working copies from the BackUp records. The BuildData then LoadData round trip
        /// gives an object built from bytes, so edits to the working record do not touch the BackUp
        /// record before Save. Each loaded record then goes through InitialTestData.
        /// </summary>
        public override void InitializationItem()
        {
            if (base.JJGCalibrationMode)
            {
                if (BackUpAsFoundTestData != null)
                {
                    // The flag is set before the record is loaded, so the view knows an as-found
                    // record exists.
                    IsHasAsFoundData = true;

                    byte[] asFoundData = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(asFoundData);
                    InitialTestData(AsFoundTestData);
                }
                else
                {
                    // With no BackUp record, the working record is cleared as well, so the view
                    // cannot show data left over from an earlier session.
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }

                if (BackUpAsLeftTestData != null)
                {
                    IsHasAsLeftData = true;

                    // The as-left record is loaded after the as-found record, so its
                    // InitialTestData call decides the shared view properties such as
                    // PressureGaugeInfo and Profile.
                    byte[] asLeftData = BackUpAsLeftTestData.BuildData();
                    AsLeftTestData = TestDataBase.LoadData(asLeftData);
                    InitialTestData(AsLeftTestData);
                }
                else
                {
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }
            }
            else 
            {
                // Non-JJG: only the as-found record is loaded, and the IsHas flags are not
                // touched.
                if (BackUpAsFoundTestData != null) 
                {
                    byte[] asFoundData = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(asFoundData);
                    InitialTestData(AsFoundTestData);
                }
            }
        }

        /// <summary>
        /// Sets the view properties from one record and makes sure it has rows and a grouped view.
        /// Every property it sets is shared by both records, so a later call overwrites an earlier
        /// one. The UUT info is expected to be PrecisionPressureGaugeInfo and the record
        /// JJG49_2013_TestData.
        /// </summary>
        private void InitialTestData(TestDataBase testData)
        {
            PrecisionPressureGaugeInfo uutInfo = testData.UUTInfo as PrecisionPressureGaugeInfo;
            PressureGaugeInfo = uutInfo;
            // The box type is recognised by comparing gauge type IDs, not by comparing the objects
            // themselves.
            if (uutInfo.PrecisionGaugeType.ID == PrecisionPressureGaugeType.PrecisionGauge300Box.ID)
            {
                OutputSignalUnit = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX");
                IsBox300PrecisionGauge = true;
            }
            else
            {
                OutputSignalUnit = uutInfo.Range.Down.SUnit;
                IsBox300PrecisionGauge = false;
            }

            JJG49_2013_TestData p = testData as JJG49_2013_TestData;

            // Each visibility flag is false exactly when its test item is NotCalibration.
            if (p.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowReadingError = false;
            else
                IsShowReadingError = true;

            if (p.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowHysteresisError = false;
            else
                IsShowHysteresisError = true;

            if (p.TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowTappedError = false;
            else
                IsShowTappedError = true;

            // Tolerances are calculated from whatever rows the record has at this point, before
            // any blank rows are generated below.
            p.CalculateToleranceOfPressureData();

            // Existing rows are kept as they are. Only a record without rows gets a profile and
            // new blank rows.
            if (p.PressureData != null && p.PressureData.Count > 0)
            {
                IsNew = false;
            }
            else 
            {
                IsNew = true;
                // A missing profile is replaced by a default symmetric one over the UUT range,
                // with the global set-point count and 2 negative set points. Its points are
                // divided under the JJG standard.
                if (p.Profile == null)
                {
                    p.Profile = new PressureCalibrationProfile();
                    PressureCalibrationProfile profile = p.Profile as PressureCalibrationProfile;
                    profile.Range = uutInfo.Range;
                    profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    profile.SetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber;
                    profile.NegativeSetPointNumber = 2;
                    profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration { StandardType = IndustryStandardType.JJG });
                }
                else 
                {
                    // An existing profile keeps its other settings, but its range is set to the
                    // UUT range and its points are divided again.
                    PressureCalibrationProfile p1 = p.Profile as PressureCalibrationProfile;
                    p1.Range = uutInfo.Range;
                    p1.Points = p1.AutoDivideSetPoints(new UUTConfiguration { StandardType = IndustryStandardType.JJG });
                }

                // Unlike the other row builders, this one has no cycle loop and leaves CycleIndex
                // unset, so it makes one row per point. For example, 6 points give 6 rows numbered
                // 1 to 6.
                p.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData>();
                for (int i = 0; i < p.Profile.Points.Count; i++)
                {
                    RoundTripDialPressureGaugeSetPointData dialPressureReadingDataItem = new RoundTripDialPressureGaugeSetPointData();
                    dialPressureReadingDataItem.TestData = testData;
                    dialPressureReadingDataItem.CalibrationPoint = p.Profile.Points[i];
                    dialPressureReadingDataItem.AscRefValue = p.Profile.Points[i].SetPoint;
                    dialPressureReadingDataItem.DescRefValue = p.Profile.Points[i].SetPoint;
                    dialPressureReadingDataItem.SequenceNumber = i + 1;
                    dialPressureReadingDataItem.DataDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                    p.PressureData.Add(dialPressureReadingDataItem);
                }
            }
            // The view's Profile follows the record's profile, whether the record already had one
            // or it was created above.
            Profile = testData.Profile;

            // The grouped view is rebuilt in both cases, so it always wraps the current
            // PressureData collection.
            p.GroupedTestDataList = new System.Windows.Data.ListCollectionView(p.PressureData);
            p.GroupedTestDataList.GroupDescriptions.Clear();
            p.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
        }
        #endregion

        /// <summary>
        /// Creates a blank as-found record from the as-left record's UUT info and profile, so an
        /// as-left record must exist. Accuracy follows the 300-box flag.
        /// </summary>
        private void NewAsFoundTestData()
        {
            if (IsBox300PrecisionGauge)
                base.AsFoundTestData = new JJG49_2013_TestData(
                    base.AsLeftTestData.UUTInfo,
                    base.AsLeftTestData.Profile,
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300);
            else
                base.AsFoundTestData = new JJG49_2013_TestData(
                    base.AsLeftTestData.UUTInfo,
                    base.AsLeftTestData.Profile,
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            

            base.AsFoundTestData.DataType = TestDataType.AsFound;

            PrecisionPressureGaugeInfo uutInfo = base.AsFoundTestData.UUTInfo as PrecisionPressureGaugeInfo;

            JJG49_2013_TestData jJG49_2013_TestData1 = base.AsFoundTestData as JJG49_2013_TestData;
            // Rounding to 7 places before counting digits removes tiny floating-point leftovers.
            // For example, 0.1 × 0.3 gives 0.030000000000000002 as a double, and rounding turns it
            // into 0.03. The reference digit count is set to one more than the UUT count.
            jJG49_2013_TestData1.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy, 7));
            jJG49_2013_TestData1.ReferenceDecimalDigits = jJG49_2013_TestData1.UUTDecimalDigits + 1;

            // Tolerances are calculated before the profile is set up and before the rows exist.
            jJG49_2013_TestData1.CalculateToleranceOfPressureData();

            // A missing profile gets defaults with 3 negative set points. An existing one has its
            // range set to the UUT range and its points divided again under JJG.
            if (jJG49_2013_TestData1.Profile == null)
            {
                jJG49_2013_TestData1.Profile = new PressureCalibrationProfile();
                PressureCalibrationProfile profile = jJG49_2013_TestData1.Profile as PressureCalibrationProfile;
                profile.Range = uutInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber; 
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration { StandardType = IndustryStandardType.JJG });
            }
            else 
            {
                PressureCalibrationProfile p = jJG49_2013_TestData1.Profile as PressureCalibrationProfile;
                p.Range = uutInfo.Range;
                p.Points = p.AutoDivideSetPoints(new UUTConfiguration { StandardType = IndustryStandardType.JJG });
            }
            

            // Rows are built per cycle and per point, with the cycle index set, as in
            // NewCalibrationProfile.
            jJG49_2013_TestData1.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData>();

            // 生成数据
            for (int icycle = 0; icycle < jJG49_2013_TestData1.Profile.Cycles; icycle++)
            {
                for (int i = 0; i < jJG49_2013_TestData1.Profile.Points.Count; i++)
                {
                    RoundTripDialPressureGaugeSetPointData dialPressureReadingDataItem = new RoundTripDialPressureGaugeSetPointData();
                    dialPressureReadingDataItem.TestData = base.AsFoundTestData;
                    dialPressureReadingDataItem.CycleIndex = icycle;
                    dialPressureReadingDataItem.CalibrationPoint = jJG49_2013_TestData1.Profile.Points[i];
                    dialPressureReadingDataItem.AscRefValue = jJG49_2013_TestData1.Profile.Points[i].SetPoint;
                    dialPressureReadingDataItem.DescRefValue = jJG49_2013_TestData1.Profile.Points[i].SetPoint;
                    dialPressureReadingDataItem.SequenceNumber = i + 1;
                    dialPressureReadingDataItem.DataDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                    jJG49_2013_TestData1.PressureData.Add(dialPressureReadingDataItem);
                }
            }

            // The flag is set after the rows exist and before the grouped view is attached.
            IsHasAsFoundData = true;

            jJG49_2013_TestData1.GroupedTestDataList = new System.Windows.Data.ListCollectionView(jJG49_2013_TestData1.PressureData);
            jJG49_2013_TestData1.GroupedTestDataList.GroupDescriptions.Clear();
            jJG49_2013_TestData1.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// Asks for confirmation, then clears only the working as-found record. If no as-left
        /// record exists it refuses, so at least one record stays. The BackUp record is cleared
        /// later, by Save.
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            bool isDellValue = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (isDellValue)
            {
                if (AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                    return;
                }

                base.AsFoundTestData = null;
                IsHasAsFoundData = false;
            }
        }

        /// <summary>
        /// Replaces the as-found record with a copy of the as-left record made by a BuildData and
        /// LoadData round trip, which yields a record built from bytes. The copy then gets its own
        /// grouped view over its own PressureData.
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            if (base.AsLeftTestData != null)
            {
                byte[] data = base.AsLeftTestData.BuildData();
                base.AsFoundTestData = TestDataBase.LoadData(data);

                IsHasAsFoundData = true;
                // A null result from LoadData leaves no grouped view to build, so the method stops
                // here.
                if (base.AsFoundTestData == null)
                    return;
                JJG49_2013_TestData jJG49_2013_TestData = base.AsFoundTestData as JJG49_2013_TestData;
                jJG49_2013_TestData.GroupedTestDataList = new System.Windows.Data.ListCollectionView(jJG49_2013_TestData.PressureData);
                jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Clear();
                jJG49_2013_TestData.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
            }
            else
            {
                // With no as-left record there is nothing to copy, so a message is shown and
                // AsFoundTestData is left unchanged.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }

        /// <summary>
        /// Mirror of NewAsFoundTestData: it builds a blank as-left record from the as-found
        /// record's UUT info and profile, so an as-found record must exist.
        /// </summary>
        private void NewAsLeftTestData()
        {
            if (IsBox300PrecisionGauge)
                base.AsLeftTestData = new JJG49_2013_TestData(
                    base.AsFoundTestData.UUTInfo,
                    base.AsFoundTestData.Profile,
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300);
            else
                base.AsLeftTestData = new JJG49_2013_TestData(
                    base.AsFoundTestData.UUTInfo,
                    base.AsFoundTestData.Profile,
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            
            base.AsLeftTestData.DataType = TestDataType.AsLeft;

            PrecisionPressureGaugeInfo uutInfo = base.AsLeftTestData.UUTInfo as PrecisionPressureGaugeInfo;

            JJG49_2013_TestData jJG49_2013_TestData1 = base.AsLeftTestData as JJG49_2013_TestData;
            // The same digit rules apply: the UUT digits come from the rounded product, and the
            // reference digits are one more.
            jJG49_2013_TestData1.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy, 7));
            jJG49_2013_TestData1.ReferenceDecimalDigits = jJG49_2013_TestData1.UUTDecimalDigits + 1;

            jJG49_2013_TestData1.CalculateToleranceOfPressureData();

            // The same profile defaults apply: 3 negative set points when the profile is created
            // here, otherwise only the range and points are redone.
            if (jJG49_2013_TestData1.Profile == null)
            {
                jJG49_2013_TestData1.Profile = new PressureCalibrationProfile();
                PressureCalibrationProfile profile = jJG49_2013_TestData1.Profile as PressureCalibrationProfile;
                profile.Range = uutInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                PressureCalibrationProfile p = jJG49_2013_TestData1.Profile as PressureCalibrationProfile;
                p.Range = uutInfo.Range;
                p.Points = p.AutoDivideSetPoints(new UUTConfiguration { StandardType = IndustryStandardType.JJG });
            }


            // New rows: one per point for each cycle, each one linked to the new as-left record.
            jJG49_2013_TestData1.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData>();

            // 生成数据
            for (int icycle = 0; icycle < jJG49_2013_TestData1.Profile.Cycles; icycle++)
            {
                for (int i = 0; i < jJG49_2013_TestData1.Profile.Points.Count; i++)
                {
                    RoundTripDialPressureGaugeSetPointData dialPressureReadingDataItem = new RoundTripDialPressureGaugeSetPointData();
                    dialPressureReadingDataItem.TestData = base.AsLeftTestData;
                    dialPressureReadingDataItem.CycleIndex = icycle;
                    dialPressureReadingDataItem.CalibrationPoint = jJG49_2013_TestData1.Profile.Points[i];
                    dialPressureReadingDataItem.AscRefValue = jJG49_2013_TestData1.Profile.Points[i].SetPoint;
                    dialPressureReadingDataItem.DescRefValue = jJG49_2013_TestData1.Profile.Points[i].SetPoint;
                    dialPressureReadingDataItem.SequenceNumber = i + 1;
                    dialPressureReadingDataItem.DataDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                    jJG49_2013_TestData1.PressureData.Add(dialPressureReadingDataItem);
                }
            }

            IsHasAsLeftData = true;

            jJG49_2013_TestData1.GroupedTestDataList = new System.Windows.Data.ListCollectionView(jJG49_2013_TestData1.PressureData);
            jJG49_2013_TestData1.GroupedTestDataList.GroupDescriptions.Clear();
            jJG49_2013_TestData1.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// Mirror of DeleteAsFoundTestData: deletion is refused when no as-found record exists, so
        /// at least one record stays.
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            bool isDellValue = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (isDellValue)
            {
                if (AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                    return;
                }
                // Only the working record is cleared here. Save then sees it as null and drops
                // BackUpAsLeftTestData.
                base.AsLeftTestData = null;
                IsHasAsLeftData = false;
            }
        }

        /// <summary>
        /// Mirror of CopyAsLeftToAsFoundTestData: the as-left record becomes a serialized copy of
        /// the as-found record, with its own grouped view.
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            if (base.AsFoundTestData != null)
            {
                byte[] data = base.AsFoundTestData.BuildData();
                base.AsLeftTestData = TestDataBase.LoadData(data);

                IsHasAsLeftData = true;
                if (base.AsLeftTestData == null)
                    return;
                JJG49_2013_TestData testData = base.AsLeftTestData as JJG49_2013_TestData;
                testData.GroupedTestDataList = new System.Windows.Data.ListCollectionView(testData.PressureData);
                testData.GroupedTestDataList.GroupDescriptions.Clear();
                testData.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
            }
            else
            {
                // With no as-found record, a message is shown and AsLeftTestData is left
                // unchanged.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }
        #endregion
    }
}
