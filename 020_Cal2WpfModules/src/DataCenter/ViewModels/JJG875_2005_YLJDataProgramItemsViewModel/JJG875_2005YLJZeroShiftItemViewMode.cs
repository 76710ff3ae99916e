/*
 * Edits the zero-shift test item of pressure gauge calibration data. The readings are held as grid
 * rows of five text values each, one set for as-found data and one for as-left data.
 * InitializationItem rebuilds the working test data from the backup objects and fills the rows
 * from them. Calculate parses the rows into each dataset's value list and reports pass or fail in
 * message boxes. Save parses the rows again, writes the values into the backups (creating them
 * when absent) and closes with true, while Cancel closes with false. JJGCalibrationMode chooses
 * between handling both datasets and handling as-found data only.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG875_2005_YLJDataProgramItemsViewModel
{
    /// <summary>
    /// Uses AsFoundTestData, AsLeftTestData, BackUpAsFoundTestData, BackUpAsLeftTestData,
    /// JJGCalibrationMode and RaiseCloseRequest from TestItemViewModelBase. The backup objects are
    /// what InitializationItem reads and what Save writes, so they carry edited values into and out
    /// of this view model, while the working datasets are the ones the grid and commands act on.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG875_2005_LYJZeroShiftItemViewModel")]
    public class JJG875_2005YLJZeroShiftItemViewMode : TestItemViewModelBase
    {
        /// <summary>
        /// View key, set once in the constructor and exposed only through the read-only View
        /// override.
        /// </summary>
        private string _View;
        public override string View
        {
            get { return this._View; }
        }

        /// <summary>
        /// Set by InitializationItem from the UUT info of each dataset it loads, as-found first and
        /// then as-left. When both backups exist it therefore ends up holding the as-left gauge
        /// info.
        /// </summary>
        private PressureGaugeInfo _PressureGaugeInfo;
        public PressureGaugeInfo PressureGaugeInfo
        {
            get { return _PressureGaugeInfo; }
            set { SetPropertyValue<PressureGaugeInfo>(ref _PressureGaugeInfo, value, "PressureGaugeInfo"); }
        }

        /// <summary>
        /// InitializationItem sets this to false when a backup holds a complete list of five
        /// values; a backup without one leaves the flag unchanged.
        /// </summary>
        private bool _IsNew;
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue<bool>(ref _IsNew, value, "IsNew"); }
        }

        /// <summary>
        /// As-found grid rows, each holding five readings as strings. The parsing in Calculate and
        /// Save expects exactly one row, because a row yields five values and the checks demand a
        /// count of five.
        /// </summary>
        private ObservableCollection<JJG875_2005ZeroShiftItemData> _AsFoundZeroShiftItemData;
        public ObservableCollection<JJG875_2005ZeroShiftItemData> AsFoundZeroShiftItemData
        {
            get { return _AsFoundZeroShiftItemData; }
            set { SetPropertyValue<ObservableCollection<JJG875_2005ZeroShiftItemData>>(ref _AsFoundZeroShiftItemData, value, "AsFoundZeroShiftItemData"); }
        }
        /// <summary>
        /// As-left counterpart of the as-found rows, with the same one-row expectation.
        /// </summary>
        private ObservableCollection<JJG875_2005ZeroShiftItemData> _AsLeftZeroShiftItemData;
        public ObservableCollection<JJG875_2005ZeroShiftItemData> AsLeftZeroShiftItemData
        {
            get { return _AsLeftZeroShiftItemData; }
            set { SetPropertyValue<ObservableCollection<JJG875_2005ZeroShiftItemData>>(ref _AsLeftZeroShiftItemData, value, "AsLeftZeroShiftItemData"); }
        }

        /// <summary>
        /// Flags whether an as-found dataset is present. InitializationItem, the new and copy
        /// commands set it to true, and the delete command clears it, so the view can follow the
        /// dataset's presence.
        /// </summary>
        private bool _IsHasAsFoundData;

        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set { SetPropertyValue<bool>(ref _IsHasAsFoundData, value, "IsHasAsFoundData"); }
        }

        /// <summary>
        /// Same presence flag for the as-left dataset, kept by the matching as-left methods.
        /// </summary>
        private bool _IsHasAsLeftData;
        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set { SetPropertyValue<bool>(ref _IsHasAsLeftData, value, "IsHasAsLeftData"); }
        }

        /// <summary>
        /// Each command is bound in the constructor to the private method of the same purpose
        /// below. None is given a can-execute condition, so the methods themselves check for
        /// missing datasets where they do so at all.
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }
        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }
        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }
        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }
        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }
        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }
        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// Creates both collections up front, so the methods can Clear and Add rows without null
        /// checks. The collections stay empty until InitializationItem or a new or copy command
        /// adds a row.
        /// </summary>
        public JJG875_2005YLJZeroShiftItemViewMode()
        {
            _View = "Cal2UI_PressureDataProgram_JJG875_2005YLJZeroShiftItemView";
            this.AsFoundZeroShiftItemData = new ObservableCollection<JJG875_2005ZeroShiftItemData>();
            this.AsLeftZeroShiftItemData = new ObservableCollection<JJG875_2005ZeroShiftItemData>();
            this.CalculateCommand = new DelegateCommand(Calculate);
            this.NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            this.CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            this.NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            this.CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            this.DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            this.DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }

        #region Metood
        /// <summary>
        /// Parses the grid into the test data, runs the zero-shift calculation and shows the
        /// outcome. It does not write to the backups; only Save does that.
        /// </summary>
        private void Calculate()
        {
            // JJG mode evaluates whichever of the two datasets exist and combines their results.
            // The other mode evaluates as-found data only, and it additionally treats an
            // unparsable field as incomplete.
            if (JJGCalibrationMode)
            {
                bool isAsFoundPass = true;
                string asFoundResult = string.Empty;
                bool isAsLeftPass = true;
                string asLeftResult = string.Empty;
                //AsFound
                if (AsFoundTestData != null)
                {
                    // The cast assumes the working data is a JJG875_2005_TestData, as every object
                    // this class creates is.
                    JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                    // Clearing first keeps repeated Calculate calls from appending onto values
                    // from an earlier run.
                    testData.ZeroShiftValueList.Clear();
                    // Each row appends its five fields in order, first to fifth. The Count == 5
                    // check that follows therefore passes only for exactly one row: no rows give 0
                    // entries and two rows give 10, and both land in the incomplete branch.
                    for (int i = 0; i < AsFoundZeroShiftItemData.Count; i++)
                    {
                        double value = double.NaN;
                        // An unparsable or empty field still adds an entry, as NaN, so positions
                        // stay aligned with the five fields. For example, fields "0.01", "",
                        // "0.02", "0.01", "0" give 0.01, NaN, 0.02, 0.01 and 0. In this branch
                        // that list still passes the count check.
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FirstZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].SecondZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].ThirdZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FourthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FifthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                    }
                    //计算
                    if (testData.ZeroShiftValueList != null && testData.ZeroShiftValueList.Count == 5)
                    {
                        // CalculateZeroShift returns the text shown on failure. Pass or fail is
                        // then read from TestItemOfZeroShift, which the calculation sets.
                        asFoundResult = testData.CalculateZeroShift();
                        if (testData.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass)
                        {
                            isAsFoundPass = false;
                        }
                    }
                    else
                    {
                        // On incomplete as-found data it marks the item in calibration, resets the
                        // maximum error to NaN and returns at once. The as-left dataset and the
                        // summary message are then skipped.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        testData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                        testData.MaxZeroShiftValueError = double.NaN;
                        return;
                    }
                }
                //AsLeft
                if (AsLeftTestData != null)
                {
                    // Same parse-and-check sequence as for as-found data, applied to the as-left
                    // rows and dataset.
                    JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
                    testData.ZeroShiftValueList.Clear();
                    for (int i = 0; i < AsLeftZeroShiftItemData.Count; i++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(AsLeftZeroShiftItemData[i].FirstZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].SecondZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].ThirdZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].FourthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].FifthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                    }
                    //计算
                    if (testData.ZeroShiftValueList != null && testData.ZeroShiftValueList.Count == 5)
                    {
                        asLeftResult = testData.CalculateZeroShift();
                        if (testData.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass)
                        {
                            isAsLeftPass = false;
                        }
                    }
                    else
                    {
                        // An early return here comes after any as-found calculation has already
                        // run, but no summary is shown.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        testData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                        testData.MaxZeroShiftValueError = double.NaN;
                        return;
                    }
                }
                // Builds the failure text from the failed datasets only. For example, if as-found
                // fails and as-left passes, the message holds just the as-found label, a line
                // break and its result text.
                string message = string.Empty;
                if (!isAsFoundPass)
                    message += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + asFoundResult;
                if (!isAsLeftPass)
                    message += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + asLeftResult;
                // An empty message means no evaluated dataset failed. This includes the case where
                // neither dataset exists, since both pass flags start as true.
                if (string.IsNullOrEmpty(message))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED")+"\r\n" + message);
                }
            }
            else
            {
                // Only the as-found dataset is evaluated here, and the as-left rows are ignored.
                bool isLeftPass = true;
                string leftResult = string.Empty;

                {
                    // This branch dereferences AsFoundTestData without a null check, so the
                    // working as-found data must already be present.
                    JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                    testData.ZeroShiftValueList.Clear();
                    for (int i = 0; i < AsFoundZeroShiftItemData.Count; i++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FirstZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].SecondZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].ThirdZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FourthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FifthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                    }
                    //计算
                    if (testData.ZeroShiftValueList != null && testData.ZeroShiftValueList.Count == 5 && !testData.ZeroShiftValueList.Contains(double.NaN))
                    {
                        // Unlike the JJG branch, the condition above also rejects any NaN. The
                        // example list with one empty field is reported incomplete here instead of
                        // being calculated.
                        leftResult = testData.CalculateZeroShift();
                        if (testData.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass)
                        {
                            isLeftPass = false;
                        }
                        if (isLeftPass)
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                        else
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED")+"\r\n" + leftResult);
                    }
                    else
                    {
                        // This path marks the item in calibration just as the JJG branch does.
                        // Nothing follows it, so it needs no return.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        testData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                        testData.MaxZeroShiftValueError = double.NaN;
                    }
                }
            }
        }
        /// <summary>
        /// Copies the grid values into the backup objects and recalculates them there, then closes
        /// the dialog with true. It repeats Calculate's parsing but shows no messages.
        /// </summary>
        public override void Save()
        {
            // JJG mode saves both datasets and creates or drops backups to match which working
            // datasets exist.
            if (JJGCalibrationMode)
            {
                if (AsFoundTestData != null)
                {
                    JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                    // This gauge info is used only for its Resolution when a backup has to be
                    // created below.
                    DigitalPressureGaugeInfo uutInfo = AsFoundTestData.UUTInfo as DigitalPressureGaugeInfo;
                    // The list is rebuilt from the grid exactly as in Calculate, so a second row
                    // or a missing row changes the count away from five.
                    testData.ZeroShiftValueList.Clear();
                    for (int i = 0; i < AsFoundZeroShiftItemData.Count; i++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FirstZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].SecondZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].ThirdZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FourthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsFoundZeroShiftItemData[i].FifthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                    }
                    // A backup is created the first time one is missing. It is built from the
                    // working data's UUT info and profile, with accuracy taken from the global
                    // digital pressure gauge setting.
                    if (BackUpAsFoundTestData == null && AsFoundTestData != null)
                    {
                        BackUpAsFoundTestData = new JJG875_2005_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        BackUpAsFoundTestData.Profile = testData.Profile;
                        BackUpAsFoundTestData.ReferenceDecimalDigits = testData.ReferenceDecimalDigits;
                        BackUpAsFoundTestData.UUTInfo = testData.UUTInfo;
                        BackUpAsFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                        // This overwrites the reference digits copied two lines above, setting
                        // them one digit finer than the UUT digits. If GetDataDigits returns 3 for
                        // the resolution, the reference digits become 4.
                        BackUpAsFoundTestData.ReferenceDecimalDigits = BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }

                    JJG875_2005_TestData newTestData = BackUpAsFoundTestData as JJG875_2005_TestData;
                    // The parsed list is handed to the backup and the result is computed on the
                    // backup, not on the working data.
                    newTestData.ZeroShiftValueList = testData.ZeroShiftValueList;
                    if (newTestData.ZeroShiftValueList != null && newTestData.ZeroShiftValueList.Count == 5)
                    {
                        newTestData.CalculateZeroShift();
                    }
                    else
                    {
                        // A count other than five marks the backup in calibration without
                        // calculating, so a stale result is not left looking final.
                        newTestData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // If the as-found dataset was deleted in this session, its backup is dropped.
                    // The next InitializationItem then reports no as-found data.
                    if (BackUpAsFoundTestData != null && AsFoundTestData == null)
                    {
                        BackUpAsFoundTestData = null;
                    }
                }

                // As-left mirror of the as-found save, including backup creation with the AsLeft
                // data type.
                if (AsLeftTestData != null)
                {
                    JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
                    DigitalPressureGaugeInfo uutInfo = AsLeftTestData.UUTInfo as DigitalPressureGaugeInfo;
                    testData.ZeroShiftValueList.Clear();
                    for (int i = 0; i < AsLeftZeroShiftItemData.Count; i++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(AsLeftZeroShiftItemData[i].FirstZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].SecondZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].ThirdZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].FourthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                        if (double.TryParse(AsLeftZeroShiftItemData[i].FifthZeroShiftValue, out value))
                            testData.ZeroShiftValueList.Add(value);
                        else
                            testData.ZeroShiftValueList.Add(double.NaN);
                    }
                    if (BackUpAsLeftTestData == null && AsLeftTestData != null)
                    {
                        BackUpAsLeftTestData = new JJG875_2005_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        BackUpAsLeftTestData.Profile = testData.Profile;
                        BackUpAsLeftTestData.ReferenceDecimalDigits = testData.ReferenceDecimalDigits;
                        BackUpAsLeftTestData.UUTInfo = testData.UUTInfo;
                        BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                        BackUpAsLeftTestData.ReferenceDecimalDigits = BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }

                    JJG875_2005_TestData newTestData = BackUpAsLeftTestData as JJG875_2005_TestData;
                    newTestData.ZeroShiftValueList = testData.ZeroShiftValueList;
                    if (newTestData.ZeroShiftValueList != null && newTestData.ZeroShiftValueList.Count == 5)
                    {
                        newTestData.CalculateZeroShift();
                    }
                    else
                    {
                        newTestData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Drops the as-left backup after an as-left delete, matching the as-found
                    // case.
                    if (BackUpAsLeftTestData != null && AsLeftTestData == null)
                    {
                        BackUpAsLeftTestData = null;
                    }
                }
            }
            else
            {
                // Non-JJG mode saves only as-found data and does not create a backup.
                // BackUpAsFoundTestData must already exist here, as it is dereferenced directly.
                JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                JJG875_2005_TestData newTestData = BackUpAsFoundTestData as JJG875_2005_TestData;
                testData.ZeroShiftValueList.Clear();
                for (int i = 0; i < AsFoundZeroShiftItemData.Count; i++)
                {
                    double value = double.NaN;
                    if (double.TryParse(AsFoundZeroShiftItemData[i].FirstZeroShiftValue, out value))
                        testData.ZeroShiftValueList.Add(value);
                    else
                        testData.ZeroShiftValueList.Add(double.NaN);
                    if (double.TryParse(AsFoundZeroShiftItemData[i].SecondZeroShiftValue, out value))
                        testData.ZeroShiftValueList.Add(value);
                    else
                        testData.ZeroShiftValueList.Add(double.NaN);
                    if (double.TryParse(AsFoundZeroShiftItemData[i].ThirdZeroShiftValue, out value))
                        testData.ZeroShiftValueList.Add(value);
                    else
                        testData.ZeroShiftValueList.Add(double.NaN);
                    if (double.TryParse(AsFoundZeroShiftItemData[i].FourthZeroShiftValue, out value))
                        testData.ZeroShiftValueList.Add(value);
                    else
                        testData.ZeroShiftValueList.Add(double.NaN);
                    if (double.TryParse(AsFoundZeroShiftItemData[i].FifthZeroShiftValue, out value))
                        testData.ZeroShiftValueList.Add(value);
                    else
                        testData.ZeroShiftValueList.Add(double.NaN);
                }
                newTestData.ZeroShiftValueList = testData.ZeroShiftValueList;
                if (newTestData.ZeroShiftValueList != null && newTestData.ZeroShiftValueList.Count == 5)
                {
                    newTestData.CalculateZeroShift();
                }
                else
                {
                    newTestData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            // Reached after either branch, so a successful Save always requests closing with true.
            this.RaiseCloseRequest(true);
        }
        /// <summary>
        /// Closes with false and writes nothing to the backups. Grid edits therefore have no effect
        /// on stored data unless Save runs.
        /// </summary>
        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
        /// <summary>
        /// Fills the working datasets and grid rows from the backups, which is expected to run
        /// before the user edits anything.
        /// </summary>
        public override void InitializationItem()
        {
            if (JJGCalibrationMode)
            {
                // A backup present means an as-found dataset exists, so the flag is set before
                // loading.
                if (BackUpAsFoundTestData != null)
                {
                    IsHasAsFoundData = true;
                    AsFoundZeroShiftItemData.Clear();
                    // The working dataset is rebuilt from the backup's serialized bytes rather
                    // than assigned the backup reference. Edits then reach the backup only through
                    // Save.
                    byte[] data = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(data);
                    PressureGaugeInfo uutInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    PressureGaugeInfo = uutInfo;
                    JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                    // The tolerance is computed whether or not stored values exist.
                    testData.CalculateToleranceOfZeroShift();
                    // Only a stored list of exactly five values becomes a filled row. A NaN entry
                    // becomes an empty string and the other entries use ToString, so a later Save
                    // parses them back into the same positions. For example, 0.01, NaN, 0.02, 0.01
                    // and 0 give "0.01", "", "0.02", "0.01" and "0".
                    if (testData.ZeroShiftValueList != null && testData.ZeroShiftValueList.Count == 5)
                    {
                        //工作表的初始化
                        IsNew = false;
                        JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                        if(double.IsNaN(testData.ZeroShiftValueList[0]))
                            newItem.FirstZeroShiftValue = "";
                        else
                            newItem.FirstZeroShiftValue = testData.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[1]))
                            newItem.SecondZeroShiftValue = "";
                        else
                            newItem.SecondZeroShiftValue = testData.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[2]))
                            newItem.ThirdZeroShiftValue = "";
                        else
                            newItem.ThirdZeroShiftValue = testData.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[3]))
                            newItem.FourthZeroShiftValue = "";
                        else
                            newItem.FourthZeroShiftValue = testData.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[4]))
                            newItem.FifthZeroShiftValue = "";
                        else
                            newItem.FifthZeroShiftValue = testData.ZeroShiftValueList[4].ToString();
                        AsFoundZeroShiftItemData.Add(newItem);
                        // Recomputes the zero-shift result for the loaded values so the working
                        // data reflects them.
                        testData.CalculateZeroShift();
                    }
                    else
                    {
                        // Without a complete stored list, one new row is still added, so the grid
                        // always has a single row to type into.
                        JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                        AsFoundZeroShiftItemData.Add(newItem);
                    }
                }
                else
                {
                    // With no backup, the working as-found data and its flag are cleared, leaving
                    // the rows as they were.
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }
                


                // Same loading sequence for the as-left backup. Because it runs second, it decides
                // the final PressureGaugeInfo.
                if (BackUpAsLeftTestData != null)
                {
                    IsHasAsLeftData = true;
                    AsLeftZeroShiftItemData.Clear();
                    byte[] data = BackUpAsLeftTestData.BuildData();
                    AsLeftTestData = TestDataBase.LoadData(data);
                    PressureGaugeInfo uutInfo = AsLeftTestData.UUTInfo as PressureGaugeInfo;
                    PressureGaugeInfo = uutInfo;
                    JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
                    testData.CalculateToleranceOfZeroShift();
                    if (testData.ZeroShiftValueList != null && testData.ZeroShiftValueList.Count == 5)
                    {
                        //工作表的初始化
                        IsNew = false;
                        JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                        if (double.IsNaN(testData.ZeroShiftValueList[0]))
                            newItem.FirstZeroShiftValue = "";
                        else
                            newItem.FirstZeroShiftValue = testData.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[1]))
                            newItem.SecondZeroShiftValue = "";
                        else
                            newItem.SecondZeroShiftValue = testData.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[2]))
                            newItem.ThirdZeroShiftValue = "";
                        else
                            newItem.ThirdZeroShiftValue = testData.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[3]))
                            newItem.FourthZeroShiftValue = "";
                        else
                            newItem.FourthZeroShiftValue = testData.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[4]))
                            newItem.FifthZeroShiftValue = "";
                        else
                            newItem.FifthZeroShiftValue = testData.ZeroShiftValueList[4].ToString();
                        AsLeftZeroShiftItemData.Add(newItem);
                        testData.CalculateZeroShift();
                    }
                    else
                    {
                        JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                        AsLeftZeroShiftItemData.Add(newItem);
                    }
                }
                else
                {
                    // With no as-left backup, the working as-left data and its flag are cleared.
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }
            }
            else
            {
                // Non-JJG mode loads only as-found data and has no else branch. Without a backup,
                // the working data and flag are left untouched.
                if (BackUpAsFoundTestData != null)
                {
                    AsFoundZeroShiftItemData.Clear();
                    byte[] data = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(data);
                    PressureGaugeInfo uutInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    PressureGaugeInfo = uutInfo;
                    JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                    testData.CalculateToleranceOfZeroShift();
                    if (testData.ZeroShiftValueList != null && testData.ZeroShiftValueList.Count == 5)
                    {
                        //工作表的初始化
                        IsNew = false;
                        JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                        if (double.IsNaN(testData.ZeroShiftValueList[0]))
                            newItem.FirstZeroShiftValue = "";
                        else
                            newItem.FirstZeroShiftValue = testData.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[1]))
                            newItem.SecondZeroShiftValue = "";
                        else
                            newItem.SecondZeroShiftValue = testData.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[2]))
                            newItem.ThirdZeroShiftValue = "";
                        else
                            newItem.ThirdZeroShiftValue = testData.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[3]))
                            newItem.FourthZeroShiftValue = "";
                        else
                            newItem.FourthZeroShiftValue = testData.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(testData.ZeroShiftValueList[4]))
                            newItem.FifthZeroShiftValue = "";
                        else
                            newItem.FifthZeroShiftValue = testData.ZeroShiftValueList[4].ToString();
                        AsFoundZeroShiftItemData.Add(newItem);
                        // This branch runs CalculateAllSetpoints on the loaded values, where the
                        // JJG branch runs CalculateZeroShift.
                        testData.CalculateAllSetpoints();
                    }
                    else
                    {
                        JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                        AsFoundZeroShiftItemData.Add(newItem);
                    }
                }
            }
        }
        /// <summary>
        /// Checks the UUT info of each backup that exists. Every check runs and any failure turns
        /// the result false, so one bad field on either backup fails validation.
        /// </summary>
        public override bool Validate()
        {
            bool result = true;

            if (BackUpAsFoundTestData != null)
            {
                PressureGaugeInfo pgInfo = BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;
                // Both range ends must be numbers, otherwise the else branch fails validation.
                if (!double.IsNaN(pgInfo.Range.Down.P) && !double.IsNaN(pgInfo.Range.Up.P))
                {
                    // A range fails when its lower end is not below its upper end, unless both
                    // ends are at or below zero. Down 0 and Up 10 passes. Down 10 and Up 5 fails.
                    // Down -5 and Up -10 passes this check, because both ends are non-positive.
                    if (!(pgInfo.Range.Down.P <= 0 && pgInfo.Range.Up.P <= 0) && pgInfo.Range.Down.P >= pgInfo.Range.Up.P)
                        result = false;
                }
                else
                    result = false;
                // This check is separate from the ordering check, so a range that passes ordering
                // can still fail as empty.
                if (pgInfo.Range.IsEmpty())
                    result = false;
                // Resolution and full-scale accuracy percent must both be numbers.
                if (double.IsNaN(pgInfo.Resolution) || double.IsNaN(pgInfo.Accuracy.FSPercent))
                    result = false;
            }

            // Same three checks for the as-left backup's gauge info.
            if (BackUpAsLeftTestData != null)
            {
                PressureGaugeInfo pgInfo = BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;
                if (!double.IsNaN(pgInfo.Range.Down.P) && !double.IsNaN(pgInfo.Range.Up.P))
                {
                    if (!(pgInfo.Range.Down.P <= 0 && pgInfo.Range.Up.P <= 0) && pgInfo.Range.Down.P >= pgInfo.Range.Up.P)
                        result = false;
                }
                else
                    result = false;
                if (pgInfo.Range.IsEmpty())
                    result = false;
                if (double.IsNaN(pgInfo.Resolution) || double.IsNaN(pgInfo.Accuracy.FSPercent))
                    result = false;
            }
            return result;
        }


        /// <summary>
        /// Creates the as-found dataset from the as-left dataset's UUT info and profile, with
        /// accuracy taken from the global setting. It dereferences AsLeftTestData, so an as-left
        /// dataset must exist.
        /// </summary>
        private void NewAsFoundTestData()
        {
            //AsFound
            AsFoundTestData = new JJG875_2005_TestData(AsLeftTestData.UUTInfo as PressureGaugeInfo, AsLeftTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            AsFoundTestData.DataType = TestDataType.AsFound;
            PressureGaugeInfo info = AsFoundTestData.UUTInfo as PressureGaugeInfo;
            JJG875_2005_TestData JJGTestData = AsFoundTestData as JJG875_2005_TestData;
            // The digit counts follow the gauge resolution, with the reference digits one more
            // than the UUT digits, as Save does for new backups.
            JJGTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            JJGTestData.ReferenceDecimalDigits = JJGTestData.UUTDecimalDigits + 1;
            // The tolerance is computed now, so it is ready before any readings are entered.
            JJGTestData.CalculateToleranceOfZeroShift();
            JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
            // Appends a blank row without clearing the collection.
            AsFoundZeroShiftItemData.Add(newItem);
            IsHasAsFoundData = true;
        }
        /// <summary>
        /// Asks for confirmation, then refuses the delete when no as-left dataset exists, so at
        /// least one dataset is always kept. A "no" answer does nothing.
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            bool isDelete = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == System.Windows.MessageBoxResult.Yes;
            if (isDelete)
            {
                if (AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    // Only the working data, rows and flag are cleared here. The backup is removed
                    // later, by Save.
                    AsFoundTestData = null;
                    AsFoundZeroShiftItemData.Clear();
                    IsHasAsFoundData = false;
                }
            }
        }
        /// <summary>
        /// Duplicates the as-left dataset through BuildData and LoadData. The stored values come
        /// from the as-left test data, while the row text comes from the current as-left grid.
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            if (AsLeftTestData != null)
            {
                byte[] data = AsLeftTestData.BuildData();
                AsFoundTestData = TestDataBase.LoadData(data);
                JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                AsFoundZeroShiftItemData.Clear();

                JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                // Reads row 0 only, so the as-left collection must hold at least one row.
                newItem.FirstZeroShiftValue = AsLeftZeroShiftItemData[0].FirstZeroShiftValue;
                newItem.SecondZeroShiftValue = AsLeftZeroShiftItemData[0].SecondZeroShiftValue;
                newItem.ThirdZeroShiftValue = AsLeftZeroShiftItemData[0].ThirdZeroShiftValue;
                newItem.FourthZeroShiftValue = AsLeftZeroShiftItemData[0].FourthZeroShiftValue;
                newItem.FifthZeroShiftValue = AsLeftZeroShiftItemData[0].FifthZeroShiftValue;
                AsFoundZeroShiftItemData.Add(newItem);
                IsHasAsFoundData = true;
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }
        /// <summary>
        /// As-left counterpart of NewAsFoundTestData. It dereferences AsFoundTestData, so an
        /// as-found dataset must exist.
        /// </summary>
        private void NewAsLeftTestData()
        {
            AsLeftTestData = new JJG875_2005_TestData(AsFoundTestData.UUTInfo as PressureGaugeInfo, AsFoundTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            AsLeftTestData.DataType = TestDataType.AsLeft;
            PressureGaugeInfo info = AsLeftTestData.UUTInfo as PressureGaugeInfo;
            JJG875_2005_TestData JJGTestData = AsLeftTestData as JJG875_2005_TestData;
            // The digit rule is the same as for a new as-found dataset: reference digits are the
            // UUT digits plus one.
            JJGTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            JJGTestData.ReferenceDecimalDigits = JJGTestData.UUTDecimalDigits + 1;
            JJGTestData.CalculateToleranceOfZeroShift();
            JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
            AsLeftZeroShiftItemData.Add(newItem);
            IsHasAsLeftData = true;
        }
        /// <summary>
        /// Confirmed delete of as-left data, refused when no as-found dataset exists, so one
        /// dataset always remains.
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            bool isDelete = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == System.Windows.MessageBoxResult.Yes;
            if (isDelete)
            {
                if (AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    AsLeftTestData = null;
                    AsLeftZeroShiftItemData.Clear();
                    IsHasAsLeftData = false;
                }
            }
        }
        /// <summary>
        /// Duplicates the as-found dataset into as-left by serializing and reloading it, then
        /// copies the first as-found row's five strings into a single new as-left row.
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            if (AsFoundTestData != null)
            {
                byte[] data = AsFoundTestData.BuildData();
                AsLeftTestData = TestDataBase.LoadData(data);
                JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
                AsLeftZeroShiftItemData.Clear();

                JJG875_2005ZeroShiftItemData newItem = new JJG875_2005ZeroShiftItemData();
                // Row 0 must exist in the as-found collection, which InitializationItem and
                // NewAsFoundTestData each ensure by adding one.
                newItem.FirstZeroShiftValue = AsFoundZeroShiftItemData[0].FirstZeroShiftValue;
                newItem.SecondZeroShiftValue = AsFoundZeroShiftItemData[0].SecondZeroShiftValue;
                newItem.ThirdZeroShiftValue = AsFoundZeroShiftItemData[0].ThirdZeroShiftValue;
                newItem.FourthZeroShiftValue = AsFoundZeroShiftItemData[0].FourthZeroShiftValue;
                newItem.FifthZeroShiftValue = AsFoundZeroShiftItemData[0].FifthZeroShiftValue;
                AsLeftZeroShiftItemData.Add(newItem);
                IsHasAsLeftData = true;
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }
        #endregion
    }
}
