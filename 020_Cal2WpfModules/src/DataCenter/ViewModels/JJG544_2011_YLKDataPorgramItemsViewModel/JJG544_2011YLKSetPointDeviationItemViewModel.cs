/*
 * Drives an editor for one pressure switch test item that holds a working as-found record and a
 * working as-left record, each paired with a backup record. InitializationItem rebuilds the
 * working records from the backups through BuildData and LoadData. InitialData then sets the
 * visibility flags and creates point rows when a record has none. Commands let the user create,
 * copy, delete, re-profile and re-tolerance the working records, and Calculate evaluates them and
 * reports the outcome in a message box. Save pushes the working data into the backups and
 * recalculates them before closing, while Cancel closes without that step. When JJGCalibrationMode
 * is false, only the as-found record is used.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Data;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Cal2.DomainModel.Calibration;
namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG544_2011_YLKDataPorgramItemsViewModel
{
    /// <summary>
    /// View model for the set-point deviation test item, exported under the key in the attribute.
    /// AsFoundTestData, AsLeftTestData, their BackUp counterparts and JJGCalibrationMode come from
    /// TestItemViewModelBase. Every method here casts these records to JJG544_2011_TestData before
    /// working on them.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG544_2011_YLKSetPointDeviationItemViewModel")]
    public class JJG544_2011YLKSetPointDeviationItemViewModel : TestItemViewModelBase
    {

        #region Property

        /// <summary>
        /// Key of the view that displays this item. It is fixed in the constructor and has no
        /// setter.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }
        private string _View;

        /// <summary>
        /// UUT description of the record last passed through InitialData. NewCalibrationProfile
        /// reads its Range, so InitialData must have run first. In JJG mode with both records
        /// present, the as-left record wins because it is initialised second.
        /// </summary>
        public PressureSwitchInfo PressureGaugeInfo
        {
            get { return _PressureGaugeInfo; }
            set { SetPropertyValue(ref _PressureGaugeInfo, value, "PressureGaugeInfo"); }
        }
        private PressureSwitchInfo _PressureGaugeInfo;

        /// <summary>
        /// True when the record last initialised already had point rows was false, that is, when
        /// InitialData found PressureData null or empty and had to generate the rows itself.
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, "IsNew"); }
        }
        private bool _IsNew;

        /// <summary>
        /// Set by InitialData and false only when the set-point deviation item is NotCalibration.
        /// IsShowLowDeviation and IsShowHighDeviation narrow the shown case further by the switch's
        /// trip type.
        /// </summary>
        public bool IsShowSetPointDeviation
        {
            get { return _IsShowSetPointDeviation; }
            set { SetPropertyValue(ref _IsShowSetPointDeviation, value, "IsShowSetPointDeviation"); }
        }

        private bool _IsShowSetPointDeviation;

        /// <summary>
        /// Set by InitialData and false only when the repeatability item is NotCalibration.
        /// </summary>
        public bool IsShowRepeatabilityError
        {
            get { return _IsShowRepeatabilityError; }
            set { SetPropertyValue(ref _IsShowRepeatabilityError, value, "IsShowRepeatabilityError"); }
        }

        private bool _IsShowRepeatabilityError;

        /// <summary>
        /// Set by InitialData and false only when the differential gap item is NotCalibration.
        /// IsRegulateDifferentGap and IsShowUnRegulateDifferentGap then split the shown case by the
        /// UUT's RegulateDifferentGap value.
        /// </summary>
        public bool IsShowDifferentialGap
        {
            get { return _IsShowDifferentialGap; }
            set { SetPropertyValue(ref _IsShowDifferentialGap, value, "IsShowDifferentialGap"); }
        }

        private bool _IsShowDifferentialGap;

        /// <summary>
        /// True while a working as-found record exists. The methods that create, copy or delete
        /// that record set it alongside, and the JJG branch of InitializationItem sets it from
        /// whether a backup is present.
        /// </summary>
        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set { SetPropertyValue(ref _IsHasAsFoundData, value, "IsHasAsFoundData"); }
        }

        private bool _IsHasAsFoundData;

        /// <summary>
        /// As-left counterpart of IsHasAsFoundData, kept in step by the create, copy and delete
        /// commands and by the JJG branch of InitializationItem.
        /// </summary>
        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set { SetPropertyValue(ref _IsHasAsLeftData, value, "IsHasAsLeftData"); }
        }

        private bool _IsHasAsLeftData;

        /// <summary>
        /// Calibration profile shown by the view. InitialData copies the record's profile here, and
        /// NewCalibrationProfile edits it and replaces it with the dialog's result when the dialog
        /// is accepted.
        /// </summary>
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { SetPropertyValue(ref _Profile, value, "Profile"); }
        }

        private CalibrationProfileBase _Profile;

        /// <summary>
        /// True only when the differential gap item is calibrated and the UUT is
        /// RegulateType.Regulate. In that calibrated case exactly one of this flag and
        /// IsShowUnRegulateDifferentGap is true; otherwise both are false.
        /// </summary>
        public bool IsRegulateDifferentGap
        {
            get { return _IsRegulateDifferentGap; }
            set { SetPropertyValue(ref _IsRegulateDifferentGap, value, "IsRegulateDifferentGap"); }
        }

        private bool _IsRegulateDifferentGap;

        public bool IsShowUnRegulateDifferentGap
        {
            get { return _IsShowUnRegulateDifferentGap; }
            set { SetPropertyValue(ref _IsShowUnRegulateDifferentGap, value, "IsShowUnRegulateDifferentGap"); }
        }

        private bool _IsShowUnRegulateDifferentGap;

        /// <summary>
        /// Shown when set-point deviation is calibrated and the trip type is anything other than
        /// High. IsShowHighDeviation covers the High case, so at most one of the two is true.
        /// </summary>
        public bool IsShowLowDeviation
        {
            get { return _IsShowLowDeviation; }
            set { SetPropertyValue(ref _IsShowLowDeviation, value, "IsShowLowDeviation"); }
        }

        private bool _IsShowLowDeviation;

        /// <summary>
        /// Counterpart of IsShowLowDeviation for switches whose TripType is High.
        /// </summary>
        public bool IsShowHighDeviation
        {
            get { return _IsShowHighDeviation; }
            set { SetPropertyValue(ref _IsShowHighDeviation, value, "IsShowHighDeviation"); }
        }

        private bool _IsShowHighDeviation;

        #endregion

        #region Command

        /// <summary>
        /// Commands bound by the view. Each one wraps one private method below, is created once in
        /// the constructor and is never replaced, which is why the setters are private.
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }

        public IDelegateCommand NewCalibrationProfileCommand { get; private set; }

        public IDelegateCommand EditToleranceOfDifferentialGapCommand { get; private set; }

        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }

        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }

        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        #endregion

        #region ctor && Interfaces func
        /// <summary>
        /// Dialog service filled in by MEF composition after construction, so it is still null
        /// inside the constructor. NewCalibrationProfile and EditToleranceOfDifferentialGap call
        /// ShowDialog on it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Only fixes the view key and wires the commands. No test data is touched until
        /// InitializationItem runs.
        /// </summary>
        public JJG544_2011YLKSetPointDeviationItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG544_2011YLKSetPointDeviationItemView";

            CalculateCommand = new DelegateCommand(Calculate);
            NewCalibrationProfileCommand = new DelegateCommand(NewCalibrationProfile);
            EditToleranceOfDifferentialGapCommand = new DelegateCommand(EditToleranceOfDifferentialGap);
            NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }

        /// <summary>
        /// Evaluates the working records without saving them and reports pass or fail in a message
        /// box. For each record, AssignmentData runs first, and IsValidPressureData then decides
        /// between CalculateAllSetpoints and the incomplete-data path.
        /// </summary>
        private void Calculate()
        {
            if (this.JJGCalibrationMode)
            {
                // A record counts as qualified unless one of its three items ends in a status
                // other than NotCalibration or Pass. For example, set-point deviation Pass,
                // repeatability NotCalibration and a differential gap in any third status make it
                // unqualified. The message strings keep what CalculateAllSetpoints returned.
                bool isValidFound = true;
                string asFoundTestMessage = string.Empty;
                bool isValidLeft = true;
                string asLeftTestMessage = string.Empty;

                #region AsFoundTest
                // A missing as-found record is simply skipped in JJG mode, so as-left data can be
                // calculated on its own.
                if (this.AsFoundTestData != null)
                {
                    var tempData = this.AsFoundTestData as JJG544_2011_TestData;
                    // AssignmentData runs before the validity check on every path, so both the
                    // check and the calculation see what it produced.
                    tempData.AssignmentData();
                    if (tempData.IsValidPressureData())
                    {
                        // CalculateAllSetpoints updates the item statuses read just below and
                        // returns the text that is later appended to the unqualified message.
                        asFoundTestMessage = tempData.CalculateAllSetpoints();

                        if (tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration
                            && tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.Pass)
                        {
                            isValidFound = false;
                        }
                        if (tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration
                            && tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass)
                        {
                            isValidFound = false;
                        }
                        if (tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration
                            && tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.Pass)
                        {
                            isValidFound = false;
                        }
                    }
                    else
                    {
                        // Incomplete data path: items that are part of the test drop back to
                        // InCalibration and the four max-error results become NaN. The method then
                        // returns, so no qualified or unqualified message appears and, in JJG
                        // mode, the as-left record is never examined.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                        if (tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                            tempData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                            tempData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                            tempData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;

                        tempData.MaxErrorOfMaxDifferentialGap = double.NaN;
                        tempData.MaxErrorOfMinDifferentialGap = double.NaN;
                        tempData.MaxErrorOfRepeatability = double.NaN;
                        tempData.MaxErrorOfSetPoint = double.NaN;
                        return;
                    }
                }
                #endregion

                #region AsLeftTest
                // Same steps as the as-found block, writing isValidLeft and asLeftTestMessage
                // instead. This block is only reached when the as-found record was absent or
                // complete.
                if (this.AsLeftTestData != null)
                {
                    var tempData = this.AsLeftTestData as JJG544_2011_TestData;
                    tempData.AssignmentData();
                    if (tempData.IsValidPressureData())
                    {
                        asLeftTestMessage = tempData.CalculateAllSetpoints();

                        if (tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration
                            && tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.Pass)
                        {
                            isValidLeft = false;
                        }
                        if (tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration
                            && tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass)
                        {
                            isValidLeft = false;
                        }
                        if (tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration
                            && tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.Pass)
                        {
                            isValidLeft = false;
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                        if (tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                            tempData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                            tempData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                            tempData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;

                        tempData.MaxErrorOfMaxDifferentialGap = double.NaN;
                        tempData.MaxErrorOfMinDifferentialGap = double.NaN;
                        tempData.MaxErrorOfRepeatability = double.NaN;
                        tempData.MaxErrorOfSetPoint = double.NaN;
                        return;
                    }
                }
                #endregion

                // Builds one text with a labelled section for each unqualified record: the
                // as-found label, a colon, a line break and its CalculateAllSetpoints text. When
                // the as-left record also failed, its own labelled section follows.
                string message = string.Empty;
                if (!isValidFound)
                    message += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + asFoundTestMessage;
                if (!isValidLeft)
                    message += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + asLeftTestMessage;

                // An empty message means neither record failed. This includes the case where
                // neither record exists, which also reports qualified.
                if (string.IsNullOrEmpty(message))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + message);
                }

            }
            else
            {
                // Without JJGCalibrationMode only the as-found record is evaluated. It is read
                // without a null check, so it must exist on this path.
                bool isValidFound = true;
                string asFoundTestMessage = string.Empty;

                var tempData = this.AsFoundTestData as JJG544_2011_TestData;
                tempData.AssignmentData();
                if (tempData.IsValidPressureData())
                {
                    asFoundTestMessage = tempData.CalculateAllSetpoints();

                    if (tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration
                        && tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.Pass)
                    {
                        isValidFound = false;
                    }
                    if (tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration
                        && tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass)
                    {
                        isValidFound = false;
                    }
                    if (tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration
                       && tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.Pass)
                    {
                        isValidFound = false;
                    }

                    // On this path the unqualified message carries the as-found text without the
                    // labelled section used in JJG mode.
                    if (isValidFound)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                             LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + asFoundTestMessage);

                    return;
                }
                else
                {
                    // Same incomplete-data handling as in JJG mode: active items go back to
                    // InCalibration and the four max errors become NaN.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                    if (tempData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                        tempData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                    if (tempData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                        tempData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                    if (tempData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                        tempData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;

                    tempData.MaxErrorOfMinDifferentialGap = double.NaN;
                    tempData.MaxErrorOfMaxDifferentialGap = double.NaN;
                    tempData.MaxErrorOfRepeatability = double.NaN;
                    tempData.MaxErrorOfSetPoint = double.NaN;
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the working records into the backup records, recalculates the backups, and then
        /// requests the close with true.
        /// </summary>
        public override void Save()
        {
            if (this.JJGCalibrationMode)
            {
                if (AsFoundTestData != null)
                {
                    // For each working record, the steps are: run AssignmentData, create a backup
                    // if none exists, copy the rows, profile and differential gap tolerances into
                    // it, then recalculate it or mark it incomplete.
                    var AsFoundTestData_ = this.AsFoundTestData as JJG544_2011_TestData;
                    var uutInfo_ = this.AsFoundTestData.UUTInfo as PressureSwitchInfo;
                    AsFoundTestData_.AssignmentData();

                    // A backup already exists when the working record came from
                    // InitializationItem. It is null when the record was added in this editor
                    // through a New or Copy command, and it is then built from the working
                    // record's UUT info and profile.
                    if (this.BackUpAsFoundTestData == null && this.AsFoundTestData != null)
                    {
                        this.BackUpAsFoundTestData = new JJG544_2011_TestData(this.AsFoundTestData.UUTInfo, this.AsFoundTestData.Profile,
                                                                 GlobalParam.Instance.PressureSwitch.Accuracy);
                        this.BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        this.BackUpAsFoundTestData.ReferenceDecimalDigits = AsFoundTestData_.ReferenceDecimalDigits;
                        this.BackUpAsFoundTestData.UUTInfo = AsFoundTestData_.UUTInfo;
                        // The backup's digit counts come from the UUT resolution, and the
                        // reference value ends one digit finer. For example, if GetDataDigits
                        // gives 2 for the resolution, ReferenceDecimalDigits becomes 3, replacing
                        // the value copied two lines above.
                        this.BackUpAsFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo_.Resolution);
                        this.BackUpAsFoundTestData.ReferenceDecimalDigits = this.BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }

                    // Only these four members are carried from the working record into the backup.
                    // The backup then derives its own results from them.
                    var bAsFoundTestData = this.BackUpAsFoundTestData as JJG544_2011_TestData;
                    bAsFoundTestData.PressureData = AsFoundTestData_.PressureData;
                    bAsFoundTestData.Profile = AsFoundTestData_.Profile;
                    bAsFoundTestData.ToleranceOfMaxDifferentialGap = AsFoundTestData_.ToleranceOfMaxDifferentialGap;
                    bAsFoundTestData.ToleranceOfMinDifferentialGap = AsFoundTestData_.ToleranceOfMinDifferentialGap;

                    // Unlike Calculate, an incomplete record here raises no message and keeps its
                    // max-error values. Its active items are only set back to InCalibration.
                    if (bAsFoundTestData.IsValidPressureData())
                    {
                        bAsFoundTestData.CalculateAllSetpoints();
                    }
                    else
                    {
                        if (bAsFoundTestData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                            bAsFoundTestData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                        if (bAsFoundTestData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                            bAsFoundTestData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                        if (bAsFoundTestData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                            bAsFoundTestData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Deleting the working as-found record takes effect in the backups only at
                    // this point, when its backup is dropped.
                    if (this.BackUpAsFoundTestData != null && this.AsFoundTestData == null)
                    {
                        this.BackUpAsFoundTestData = null;
                    }
                }

                if (AsLeftTestData != null)
                {
                    var AsLeftTestData_ = this.AsLeftTestData as JJG544_2011_TestData;
                    var uutInfo_ = this.AsLeftTestData.UUTInfo as PressureSwitchInfo;
                    AsLeftTestData_.AssignmentData();

                    // A newly created as-left backup also takes the pressure control range bounds
                    // and their tolerances from the working record, which the as-found backup does
                    // not.
                    if (this.BackUpAsLeftTestData == null && this.AsLeftTestData != null)
                    {
                        this.BackUpAsLeftTestData = new JJG544_2011_TestData(this.AsLeftTestData.UUTInfo, this.AsLeftTestData.Profile,
                                                                GlobalParam.Instance.PressureSwitch.Accuracy);
                        ((JJG544_2011_TestData)this.BackUpAsLeftTestData).ToleranceOfPressureControlRangeLower = AsLeftTestData_.ToleranceOfPressureControlRangeLower;
                        ((JJG544_2011_TestData)this.BackUpAsLeftTestData).ToleranceOfPressureControlRangeUpper = AsLeftTestData_.ToleranceOfPressureControlRangeUpper;
                        ((JJG544_2011_TestData)this.BackUpAsLeftTestData).PressureControlRangeLower = AsLeftTestData_.PressureControlRangeLower;
                        ((JJG544_2011_TestData)this.BackUpAsLeftTestData).PressureControlRangeUpper = AsLeftTestData_.PressureControlRangeUpper;
                        // Marks the backup as the as-left record, just as the as-found backup is
                        // marked AsFound above.
                        this.BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        this.BackUpAsLeftTestData.ReferenceDecimalDigits = AsLeftTestData_.ReferenceDecimalDigits;
                        this.BackUpAsLeftTestData.UUTInfo = AsLeftTestData_.UUTInfo;
                        this.BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo_.Resolution);
                        this.BackUpAsLeftTestData.ReferenceDecimalDigits = this.BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }

                    var bAsLeftTestData = this.BackUpAsLeftTestData as JJG544_2011_TestData;
                    bAsLeftTestData.PressureData = AsLeftTestData_.PressureData;
                    bAsLeftTestData.Profile = AsLeftTestData_.Profile;
                    bAsLeftTestData.ToleranceOfMaxDifferentialGap = AsLeftTestData_.ToleranceOfMaxDifferentialGap;
                    bAsLeftTestData.ToleranceOfMinDifferentialGap = AsLeftTestData_.ToleranceOfMinDifferentialGap;

                    if (bAsLeftTestData.IsValidPressureData())
                    {
                        bAsLeftTestData.CalculateAllSetpoints();
                    }
                    else
                    {
                        if (bAsLeftTestData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                            bAsLeftTestData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                        if (bAsLeftTestData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                            bAsLeftTestData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                        if (bAsLeftTestData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                            bAsLeftTestData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // As for as-found, a deleted working as-left record clears its backup here.
                    if (this.BackUpAsLeftTestData != null && this.AsLeftTestData == null)
                    {
                        this.BackUpAsLeftTestData = null;
                    }
                }
            }
            else
            {
                // Outside JJG mode the as-found backup is expected to exist already, so it is
                // updated without being created and without a null check.
                var asFladData = this.AsFoundTestData as JJG544_2011_TestData;
                var bData = this.BackUpAsFoundTestData as JJG544_2011_TestData;
                asFladData.AssignmentData();

                bData.PressureData = asFladData.PressureData;
                bData.Profile = asFladData.Profile;
                bData.ToleranceOfMaxDifferentialGap = asFladData.ToleranceOfMaxDifferentialGap;
                bData.ToleranceOfMinDifferentialGap = asFladData.ToleranceOfMinDifferentialGap;

                // As in JJG mode, an incomplete record only has its active items set back to
                // InCalibration.
                if (bData.IsValidPressureData())
                {
                    bData.CalculateAllSetpoints();
                }
                else
                {
                    if (bData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                        bData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                    if (bData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                        bData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                    if (bData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                        bData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                }
            }

            // Reached after both records are processed in every mode. It passes true, while Cancel
            // passes false.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with false and copies nothing into the backups, so this class carries none of the
        /// working edits over.
        /// </summary>
        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Checks the UUT description of each existing backup and returns false if any check fails.
        /// It does not stop at the first failure, and with no backups it returns true.
        /// </summary>
        public override bool Validate()
        {
            bool res = true;
            if (this.BackUpAsFoundTestData != null)
            {
                var uutInfo = this.BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;

                // A NaN bound fails. Otherwise Down must be below Up, but that comparison is only
                // made when at least one bound is positive. For example, Down 10 and Up 5 fails,
                // while Down -1 and Up -5 passes this test.
                if (double.IsNaN(uutInfo.Range.Down.P) || double.IsNaN(uutInfo.Range.Up.P))
                {
                    res = false;
                }
                else if ((uutInfo.Range.Down.P > 0 || uutInfo.Range.Up.P > 0) && uutInfo.Range.Down.P >= uutInfo.Range.Up.P)
                {
                    res = false;
                }

                // IsEmpty is checked on its own, so a range can pass the bound tests above and
                // still fail here.
                if (uutInfo.Range.IsEmpty())
                    res = false;

                // Resolution and the full-scale accuracy percentage must both be numbers. The New
                // commands feed both into GetDataDigits when they create rows.
                if (double.IsNaN(uutInfo.Resolution) || double.IsNaN(uutInfo.Accuracy.FSPercent))
                    res = false;
            }

            // The as-left backup is checked with the same rules as the as-found backup.
            if (this.BackUpAsLeftTestData != null)
            {
                var uutInfo = this.BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;

                if (double.IsNaN(uutInfo.Range.Down.P) || double.IsNaN(uutInfo.Range.Up.P))
                {
                    res = false;
                }
                else if ((uutInfo.Range.Down.P > 0 || uutInfo.Range.Up.P > 0) && uutInfo.Range.Down.P >= uutInfo.Range.Up.P)
                {
                    res = false;
                }

                if (uutInfo.Range.IsEmpty())
                    res = false;

                if (double.IsNaN(uutInfo.Resolution) || double.IsNaN(uutInfo.Accuracy.FSPercent))
                    res = false;
            }

            return res;
        }

        /// <summary>
        /// Opens the profile dialog and, if it is accepted, rebuilds the point rows of the working
        /// records for the new profile. Any readings already entered in those rows are discarded.
        /// </summary>
        private void NewCalibrationProfile()
        {
            // Passed to the dialog view model as false on every call.
            bool previousProfileValid = false;

            // With no profile yet, a new one starts with one set point.
            if (this.Profile == null)
            {
                this.Profile = new PressureSwitchCalibrationProfile();
                this.Profile.SetPointNumber = 1;
            }

            var calibProfile = this.Profile as PressureSwitchCalibrationProfile;
            // Range and the Symmetric division method are written onto this.Profile before the
            // dialog opens, whether or not the dialog is later accepted. PressureGaugeInfo must
            // already have been set by InitialData.
            calibProfile.Range = this.PressureGaugeInfo.Range;
            calibProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // A count of 0 negative set points is raised to 3 before the dialog; any other value
            // is kept.
            if (calibProfile.NegativeSetPointNumber == 0)
                calibProfile.NegativeSetPointNumber = 3;

            NewCalibrationProfileViewModel vm = new NewCalibrationProfileViewModel(calibProfile, previousProfileValid, true, null);
            bool? isPassed = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewCalibrationProfileView", vm);
            // ShowDialog returns a nullable bool, and only an explicit true counts as accepted.
            // False and null keep the current profile object and leave the test records alone.
            if (isPassed.HasValue && isPassed.Value)
            {
                this.Profile = vm.Profile;
            }

            // In JJG mode, the as-left record is rebuilt first when it is present, and the
            // as-found record then receives clones of its rows. Without an as-left record, only
            // the as-found record is rebuilt.
            if (this.JJGCalibrationMode)
            {
                if (this.AsLeftTestData != null)
                {
                    if (isPassed.HasValue && isPassed.Value)
                    {
                        var asLeftData = this.AsLeftTestData as JJG544_2011_TestData;
                        var asLeftUUTInfo = this.AsLeftTestData.UUTInfo as PressureSwitchInfo;
                        // Rows are laid out one per profile point per cycle, with SequenceNumber
                        // 1-based within a cycle and CycleIndex 0-based. For example, 2 cycles and
                        // 3 points give 6 rows numbered 1,2,3,1,2,3 with cycle indices
                        // 0,0,0,1,1,1.
                        asLeftData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureSwitchSetPointData>();
                        asLeftData.Profile = vm.Profile;

                        for (int i = 0; i < asLeftData.Profile.Cycles; i++)
                        {
                            for (int j = 0; j < asLeftData.Profile.Points.Count; j++)
                            {
                                RoundTripPressureSwitchSetPointData data = new RoundTripPressureSwitchSetPointData();
                                data.TestData = this.AsLeftTestData;
                                data.CalibrationPoint = asLeftData.Profile.Points[j];
                                data.SequenceNumber = j + 1;
                                data.CycleIndex = i;
                                asLeftData.PressureData.Add(data);
                            }
                        }

                        // Each item still part of the test returns to InCalibration and its max
                        // errors become NaN, because the old results belong to the discarded rows.
                        // NotCalibration items keep their status.
                        if (asLeftData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asLeftData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                            asLeftData.MaxErrorOfSetPoint = double.NaN;
                        }
                        if (asLeftData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asLeftData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                            asLeftData.MaxErrorOfRepeatability = double.NaN;
                        }
                        if (asLeftData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asLeftData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                            asLeftData.MaxErrorOfMaxDifferentialGap = double.NaN;
                            asLeftData.MaxErrorOfMinDifferentialGap = double.NaN;
                        }

                        // The grouped view is built over the new collection, so it has to be
                        // rebuilt whenever PressureData is replaced. Grouping by SequenceNumber
                        // collects the rows for the same point from every cycle, giving 3 groups
                        // of 2 rows in the example above.
                        asLeftData.GroupedTestDataList = new ListCollectionView(asLeftData.PressureData);
                        asLeftData.GroupedTestDataList.GroupDescriptions.Clear();
                        asLeftData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));

                        if (this.AsFoundTestData != null)
                        {
                            // The as-found record takes the same profile plus element-wise clones
                            // of the as-left rows, instead of rows built from the profile, so both
                            // records have the same layout.
                            this.AsFoundTestData.Profile = vm.Profile;
                            var asFoundData = this.AsFoundTestData as JJG544_2011_TestData;
                            asFoundData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureSwitchSetPointData>();
                            for (int i = 0; i < asLeftData.PressureData.Count; i++)
                            {
                                var copyData = asLeftData.PressureData[i].Clone() as RoundTripPressureSwitchSetPointData;
                                asFoundData.PressureData.Add(copyData);
                            }

                            if (asFoundData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundData.MaxErrorOfSetPoint = double.NaN;
                            }
                            if (asFoundData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundData.MaxErrorOfRepeatability = double.NaN;
                            }
                            if (asFoundData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                asFoundData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundData.MaxErrorOfMinDifferentialGap = double.NaN;
                                asFoundData.MaxErrorOfMaxDifferentialGap = double.NaN;
                            }

                            asFoundData.GroupedTestDataList = new ListCollectionView(asFoundData.PressureData);
                            asFoundData.GroupedTestDataList.GroupDescriptions.Clear();
                            asFoundData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
                        }
                    }
                }
                else
                {
                    // Without an as-left record, the as-found record is rebuilt from the accepted
                    // profile in the same way.
                    if (isPassed.HasValue && isPassed.Value)
                    {
                        var asFoundData = this.AsFoundTestData as JJG544_2011_TestData;
                        var asFoundUUTInfo = this.AsFoundTestData.UUTInfo as PressureSwitchInfo;
                        asFoundData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureSwitchSetPointData>();
                        asFoundData.Profile = vm.Profile;

                        for (int i = 0; i < asFoundData.Profile.Cycles; i++)
                        {
                            for (int j = 0; j < asFoundData.Profile.Points.Count; j++)
                            {
                                RoundTripPressureSwitchSetPointData data = new RoundTripPressureSwitchSetPointData();
                                data.TestData = this.AsFoundTestData;
                                data.CalibrationPoint = asFoundData.Profile.Points[j];
                                data.SequenceNumber = j + 1;
                                data.CycleIndex = i;
                                asFoundData.PressureData.Add(data);
                            }
                        }

                        if (asFoundData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asFoundData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                            asFoundData.MaxErrorOfSetPoint = double.NaN;
                        }
                        if (asFoundData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asFoundData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                            asFoundData.MaxErrorOfRepeatability = double.NaN;
                        }
                        if (asFoundData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            asFoundData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                            asFoundData.MaxErrorOfMaxDifferentialGap = double.NaN;
                            asFoundData.MaxErrorOfMinDifferentialGap = double.NaN;
                        }

                        asFoundData.GroupedTestDataList = new ListCollectionView(asFoundData.PressureData);
                        asFoundData.GroupedTestDataList.GroupDescriptions.Clear();
                        asFoundData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
                    }
                }
            }
            else
            {
                // Outside JJG mode only the as-found record is used, and it is rebuilt the same
                // way.
                if (isPassed.HasValue && isPassed.Value)
                {
                    var asFoundData = this.AsFoundTestData as JJG544_2011_TestData;
                    var asFoundUUTInfo = this.AsFoundTestData.UUTInfo as PressureSwitchInfo;
                    asFoundData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureSwitchSetPointData>();
                    asFoundData.Profile = vm.Profile;

                    for (int i = 0; i < asFoundData.Profile.Cycles; i++)
                    {
                        for (int j = 0; j < asFoundData.Profile.Points.Count; j++)
                        {
                            RoundTripPressureSwitchSetPointData data = new RoundTripPressureSwitchSetPointData();
                            data.TestData = this.AsFoundTestData;
                            data.CalibrationPoint = asFoundData.Profile.Points[j];
                            data.SequenceNumber = j + 1;
                            data.CycleIndex = i;
                            asFoundData.PressureData.Add(data);
                        }
                    }

                    if (asFoundData.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        asFoundData.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundData.MaxErrorOfSetPoint = double.NaN;
                    }
                    if (asFoundData.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        asFoundData.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundData.MaxErrorOfRepeatability = double.NaN;
                    }
                    if (asFoundData.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        asFoundData.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundData.MaxErrorOfMaxDifferentialGap = double.NaN;
                        asFoundData.MaxErrorOfMinDifferentialGap = double.NaN;
                    }

                    asFoundData.GroupedTestDataList = new ListCollectionView(asFoundData.PressureData);
                    asFoundData.GroupedTestDataList.GroupDescriptions.Clear();
                    asFoundData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
                }
            }
        }

        /// <summary>
        /// Lets the user edit the minimum and maximum differential gap tolerances in a dialog. The
        /// values are copied back only when the dialog returns true.
        /// </summary>
        private void EditToleranceOfDifferentialGap()
        {
            if (this.JJGCalibrationMode)
            {
                if (this.AsLeftTestData != null)
                {
                    // In JJG mode the as-left record is edited when it exists, and the accepted
                    // values are mirrored onto the as-found record so both records keep the same
                    // tolerances.
                    EditToleranceOfDifferentialGapViewModel vm = new EditToleranceOfDifferentialGapViewModel(this.AsLeftTestData);
                    bool? isPassed = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_EditToleranceOfDifferentialGapView", vm);
                    if (isPassed.HasValue && isPassed.Value)
                    {
                        var tempData = this.AsLeftTestData as JJG544_2011_TestData;
                        var vmTestData = vm.TestData as JJG544_2011_TestData;

                        tempData.ToleranceOfMinDifferentialGap = vmTestData.ToleranceOfMinDifferentialGap;
                        tempData.ToleranceOfMaxDifferentialGap = vmTestData.ToleranceOfMaxDifferentialGap;

                        if (this.AsFoundTestData != null)
                        {
                            var tempData_ = this.AsFoundTestData as JJG544_2011_TestData;
                            tempData_.ToleranceOfMinDifferentialGap = tempData.ToleranceOfMinDifferentialGap;
                            tempData_.ToleranceOfMaxDifferentialGap = tempData.ToleranceOfMaxDifferentialGap;
                        }
                    }
                }
                else
                {

                    // Without an as-left record, the dialog edits the as-found record.
                    EditToleranceOfDifferentialGapViewModel vm = new EditToleranceOfDifferentialGapViewModel(this.AsFoundTestData);
                    bool? isPassed = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_EditToleranceOfDifferentialGapView", vm);
                    if (isPassed.HasValue && isPassed.Value)
                    {
                        var tempData = this.AsFoundTestData as JJG544_2011_TestData;
                        var vmTestData = vm.TestData as JJG544_2011_TestData;

                        tempData.ToleranceOfMinDifferentialGap = vmTestData.ToleranceOfMinDifferentialGap;
                        tempData.ToleranceOfMaxDifferentialGap = vmTestData.ToleranceOfMaxDifferentialGap;
                    }
                }
            }
            else
            {
                // Outside JJG mode the as-found record is the only one edited.
                EditToleranceOfDifferentialGapViewModel vm = new EditToleranceOfDifferentialGapViewModel(this.AsFoundTestData);
                bool? isPassed = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_EditToleranceOfDifferentialGapView", vm);
                if (isPassed.HasValue && isPassed.Value)
                {
                    var tempData = this.AsFoundTestData as JJG544_2011_TestData;
                    var vmTestData = vm.TestData as JJG544_2011_TestData;

                    tempData.ToleranceOfMinDifferentialGap = vmTestData.ToleranceOfMinDifferentialGap;
                    tempData.ToleranceOfMaxDifferentialGap = vmTestData.ToleranceOfMaxDifferentialGap;
                }
            }
        }

        /// <summary>
        /// Builds the working records from the backups, so edits stay off the backups until Save
        /// copies them across. In JJG mode a missing backup clears its working record and flag.
        /// Outside JJG mode only the as-found backup is loaded, and the flags are left unchanged.
        /// </summary>
        public override void InitializationItem()
        {
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsFoundTestData != null)
                {
                    this.IsHasAsFoundData = true;
                    // The backup is turned into bytes and loaded back with LoadData, and that
                    // result becomes the working record rather than the backup reference itself.
                    byte[] bytesAs = this.BackUpAsFoundTestData.BuildData();
                    this.AsFoundTestData = TestDataBase.LoadData(bytesAs);

                    // InitialData runs after the record is assigned. With both records present it
                    // runs twice, and the as-left call sets the shared flags, Profile and
                    // PressureGaugeInfo last.
                    InitialData(this.AsFoundTestData);
                }
                else
                {
                    this.AsFoundTestData = null;
                    this.IsHasAsFoundData = false;
                }

                if (this.BackUpAsLeftTestData != null)
                {
                    this.IsHasAsLeftData = true;
                    byte[] bytesAs = this.BackUpAsLeftTestData.BuildData();
                    this.AsLeftTestData = TestDataBase.LoadData(bytesAs);

                    InitialData(this.AsLeftTestData);
                }
                else
                {
                    this.AsLeftTestData = null;
                    this.IsHasAsLeftData = false;
                }
            }
            else
            {
                // Outside JJG mode, a missing as-found backup leaves the current working record
                // and flags as they are.
                if (this.BackUpAsFoundTestData != null)
                {
                    var asFladData = this.BackUpAsFoundTestData.BuildData();
                    this.AsFoundTestData = TestDataBase.LoadData(asFladData);

                    InitialData(this.AsFoundTestData);
                }
            }
        }

        /// <summary>
        /// Prepares one loaded record for display. It sets PressureGaugeInfo and the visibility
        /// flags from the item statuses and UUT info, computes the pressure tolerances, creates
        /// point rows when the record has none, and finally exposes the profile and a grouped view
        /// of the rows.
        /// </summary>
        private void InitialData(TestDataBase testData)
        {
            var uutInfo = testData.UUTInfo as PressureSwitchInfo;
            this.PressureGaugeInfo = uutInfo;

            var tempData = testData as JJG544_2011_TestData;

            // A NotCalibration set-point item hides all three deviation views. Otherwise TripType
            // High shows the high view, and any other trip type shows the low view.
            if (tempData.TestItemOfSetPointDeviation == CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.IsShowSetPointDeviation = false;
                this.IsShowLowDeviation = false;
                this.IsShowHighDeviation = false;
            }
            else
            {
                if (uutInfo.TripType == PressureSwitchTripType.High)
                {
                    this.IsShowHighDeviation = true;
                    this.IsShowLowDeviation = false;
                }
                else
                {
                    this.IsShowLowDeviation = true;
                    this.IsShowHighDeviation = false;
                }
                this.IsShowSetPointDeviation = true;
            }

            if (tempData.TestItemOfRepeatabilityError == CalibrationRecordTestItemStatus.NotCalibration)
                this.IsShowRepeatabilityError = false;
            else
                this.IsShowRepeatabilityError = true;

            // Regulate shows the regulated gap view, and any other RegulateDifferentGap value
            // shows the unregulated one.
            if (tempData.TestItemOfDifferentialGap == CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.IsRegulateDifferentGap = false;
                this.IsShowUnRegulateDifferentGap = false;
                this.IsShowDifferentialGap = false;
            }
            else
            {
                if (uutInfo.RegulateDifferentGap == RegulateType.Regulate)
                {
                    this.IsShowUnRegulateDifferentGap = false;
                    this.IsRegulateDifferentGap = true;
                }
                else
                {
                    this.IsShowUnRegulateDifferentGap = true;
                    this.IsRegulateDifferentGap = false;
                }
                this.IsShowDifferentialGap = true;
            }

            // Tolerances are computed before the row check, so they are set for records that
            // already hold readings as well as for new ones.
            tempData.CalculateToleranceOfPressureData();
            // Existing rows, and the readings in them, are kept exactly as loaded. A null or empty
            // PressureData marks the record as new.
            if (tempData.PressureData != null && tempData.PressureData.Count > 0)
            {
                this.IsNew = false;
            }
            else
            {
                this.IsNew = true;

                // A missing profile gets symmetric division with one set point and one negative
                // set point. An existing profile keeps its settings but takes the UUT range. In
                // both cases Points is regenerated by AutoDivideSetPoints for a JJG configuration.
                if (tempData.Profile == null)
                {
                    tempData.Profile = new PressureSwitchCalibrationProfile();
                    var _profileVM = tempData.Profile as PressureSwitchCalibrationProfile;
                    _profileVM.Range = uutInfo.Range;
                    _profileVM.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    _profileVM.SetPointNumber = 1;
                    _profileVM.NegativeSetPointNumber = 1;
                    _profileVM.Points = _profileVM.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }
                else
                {
                    var _profileVM = tempData.Profile as PressureSwitchCalibrationProfile;
                    _profileVM.Range = uutInfo.Range;
                    _profileVM.Points = _profileVM.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }

                // Rows follow the same layout as in NewCalibrationProfile: Cycles times
                // Points.Count rows, with sequence numbers repeating in each cycle.
                tempData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureSwitchSetPointData>();
                for (int i = 0; i < tempData.Profile.Cycles; i++)
                {
                    for (int j = 0; j < tempData.Profile.Points.Count; j++)
                    {
                        RoundTripPressureSwitchSetPointData data = new RoundTripPressureSwitchSetPointData();
                        data.TestData = testData;
                        data.CalibrationPoint = tempData.Profile.Points[j];
                        data.SequenceNumber = j + 1;
                        data.CycleIndex = i;
                        tempData.PressureData.Add(data);
                    }
                }
            }
            // Both the new-record and loaded-record paths reach this point with a non-null
            // PressureData, so the grouped view always wraps the rows that are in place at the
            // end.
            this.Profile = testData.Profile;
            tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
            tempData.GroupedTestDataList.GroupDescriptions.Clear();
            tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
        }

        /// <summary>
        /// Creates a fresh as-found record from the as-left record's UUT info and profile, so
        /// AsLeftTestData must be set. Decimal digits, tolerances, profile points and empty rows
        /// are prepared much as InitialData does for a new record.
        /// </summary>
        private void NewAsFoundTestData()
        {
            // The accuracy comes from the global pressure switch setting, not from the as-left
            // record.
            this.AsFoundTestData = new JJG544_2011_TestData(this.AsLeftTestData.UUTInfo, this.AsLeftTestData.Profile,
                                                            GlobalParam.Instance.PressureSwitch.Accuracy);
            this.AsFoundTestData.DataType = TestDataType.AsFound;

            var uutInfo = this.AsFoundTestData.UUTInfo as PressureSwitchInfo;

            var tempData = this.AsFoundTestData as JJG544_2011_TestData;
            tempData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            // Reference values get one decimal digit more than the UUT; for example, 2 UUT digits
            // give 3 reference digits.
            tempData.ReferenceDecimalDigits = tempData.UUTDecimalDigits + 1;
            tempData.CalculateToleranceOfPressureData();

            // Same profile setup as in InitialData: a missing profile gets the symmetric one-point
            // defaults, an existing one takes the UUT range, and its points are regenerated.
            if (tempData.Profile == null)
            {
                tempData.Profile = new PressureSwitchCalibrationProfile();
                var _profileVM = tempData.Profile as PressureSwitchCalibrationProfile;
                _profileVM.Range = uutInfo.Range;
                _profileVM.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                _profileVM.SetPointNumber = 1;
                _profileVM.NegativeSetPointNumber = 1;
                _profileVM.Points = _profileVM.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                var _profileVM = tempData.Profile as PressureSwitchCalibrationProfile;
                _profileVM.Range = uutInfo.Range;
                _profileVM.Points = _profileVM.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }

            tempData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureSwitchSetPointData>();
            for (int i = 0; i < tempData.Profile.Cycles; i++)
            {
                for (int j = 0; j < tempData.Profile.Points.Count; j++)
                {
                    RoundTripPressureSwitchSetPointData data = new RoundTripPressureSwitchSetPointData();
                    data.TestData = this.AsFoundTestData;
                    data.CalibrationPoint = tempData.Profile.Points[j];
                    data.SequenceNumber = j + 1;
                    // Unlike in InitialData, rows created here also get DataDigits, from
                    // resolution times the full-scale accuracy percentage divided by 100. For
                    // example, resolution 0.1 and 0.5 %FS pass 0.0005 to GetDataDigits.
                    data.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                    data.CycleIndex = i;
                    tempData.PressureData.Add(data);
                }
            }
            this.IsHasAsFoundData = true;
            tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
            tempData.GroupedTestDataList.GroupDescriptions.Clear();
            tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
        }

        /// <summary>
        /// Asks for confirmation, then clears the working as-found record only if an as-left record
        /// remains, so at least one record is always kept. The matching backup is dropped later, by
        /// Save.
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            bool isDele = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                       LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == System.Windows.MessageBoxResult.Yes;
            if (isDele)
            {
                if (this.AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                    return;
                }
                else
                {
                    this.AsFoundTestData = null;
                    this.IsHasAsFoundData = false;
                }
            }
        }

        /// <summary>
        /// Replaces the working as-found record with a record loaded from the as-left record's
        /// BuildData bytes, then rebuilds its grouped view.
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            if (this.AsLeftTestData != null)
            {
                // The copy goes through BuildData and LoadData instead of assigning the as-left
                // reference.
                byte[] bytesAs = this.AsLeftTestData.BuildData();
                this.AsFoundTestData = TestDataBase.LoadData(bytesAs);
                this.IsHasAsFoundData = true;
                // IsHasAsFoundData is set to true before this null check, so it stays true even
                // when LoadData returns null.
                if (this.AsFoundTestData == null) return;
                var tempData = this.AsFoundTestData as JJG544_2011_TestData;
                // A grouped view is built over the loaded rows, the same way InitialData does it.
                tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
                tempData.GroupedTestDataList.GroupDescriptions.Clear();
                tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }

        /// <summary>
        /// Creates a fresh as-left record from the as-found record's UUT info and profile, so
        /// AsFoundTestData must be set. It also copies the pressure control range bounds and their
        /// tolerances, which NewAsFoundTestData does not.
        /// </summary>
        private void NewAsLeftTestData()
        {
            this.AsLeftTestData = new JJG544_2011_TestData(this.AsFoundTestData.UUTInfo, this.AsFoundTestData.Profile,
                                                           GlobalParam.Instance.PressureSwitch.Accuracy);
            ((JJG544_2011_TestData)this.AsLeftTestData).ToleranceOfPressureControlRangeLower = ((JJG544_2011_TestData)this.AsFoundTestData).ToleranceOfPressureControlRangeLower;
            ((JJG544_2011_TestData)this.AsLeftTestData).ToleranceOfPressureControlRangeUpper = ((JJG544_2011_TestData)this.AsFoundTestData).ToleranceOfPressureControlRangeUpper;
            ((JJG544_2011_TestData)this.AsLeftTestData).PressureControlRangeLower = ((JJG544_2011_TestData)this.AsFoundTestData).PressureControlRangeLower;
            ((JJG544_2011_TestData)this.AsLeftTestData).PressureControlRangeUpper = ((JJG544_2011_TestData)this.AsFoundTestData).PressureControlRangeUpper;
            // The remaining steps match NewAsFoundTestData, with the as-left record as owner of
            // the new rows.
            this.AsLeftTestData.DataType = TestDataType.AsLeft;

            var uutInfo = this.AsLeftTestData.UUTInfo as PressureSwitchInfo;
            var tempData = this.AsLeftTestData as JJG544_2011_TestData;
            tempData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            tempData.ReferenceDecimalDigits = tempData.UUTDecimalDigits + 1;
            tempData.CalculateToleranceOfPressureData();

            if (tempData.Profile == null)
            {
                tempData.Profile = new PressureSwitchCalibrationProfile();
                var _profileVM = tempData.Profile as PressureSwitchCalibrationProfile;
                _profileVM.Range = uutInfo.Range;
                _profileVM.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                _profileVM.SetPointNumber = 1;
                _profileVM.NegativeSetPointNumber = 1;
                _profileVM.Points = _profileVM.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                var _profileVM = tempData.Profile as PressureSwitchCalibrationProfile;
                _profileVM.Range = uutInfo.Range;
                _profileVM.Points = _profileVM.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }

            tempData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureSwitchSetPointData>();
            for (int i = 0; i < tempData.Profile.Cycles; i++)
            {
                for (int j = 0; j < tempData.Profile.Points.Count; j++)
                {
                    RoundTripPressureSwitchSetPointData data = new RoundTripPressureSwitchSetPointData();
                    data.TestData = this.AsLeftTestData;
                    data.CalibrationPoint = tempData.Profile.Points[j];
                    data.SequenceNumber = j + 1;
                    // Row digits use the same resolution and accuracy product as in
                    // NewAsFoundTestData.
                    data.DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01);
                    data.CycleIndex = i;
                    tempData.PressureData.Add(data);
                }
            }
            this.IsHasAsLeftData = true;

            tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
            tempData.GroupedTestDataList.GroupDescriptions.Clear();
            tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
        }

        /// <summary>
        /// Mirror of DeleteAsFoundTestData: the as-left record is cleared only after confirmation,
        /// and only if an as-found record remains.
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            bool isDele = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                       LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == System.Windows.MessageBoxResult.Yes;
            if (isDele)
            {
                if (this.AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                          LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                    return;
                }
                else
                {
                    this.AsLeftTestData = null;
                    this.IsHasAsLeftData = false;
                }
            }
        }

        /// <summary>
        /// Mirror of CopyAsLeftToAsFoundTestData in the other direction. Here too the flag is set
        /// before the null check on the loaded record.
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            if (this.AsFoundTestData != null)
            {
                byte[] bytesAs = this.AsFoundTestData.BuildData();
                this.AsLeftTestData = TestDataBase.LoadData(bytesAs);
                this.IsHasAsLeftData = true;
                if (this.AsLeftTestData == null) return;
                var tempData = this.AsLeftTestData as JJG544_2011_TestData;
                tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
                tempData.GroupedTestDataList.GroupDescriptions.Clear();
                tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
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
