/*
 * Edits the reading-error and hysteresis test data of a pressure transmitter, held in the
 * inherited AsFoundTestData and AsLeftTestData records. InitializationItem makes working copies of
 * the BackUp records by serializing them with BuildData and reloading them with
 * TestDataBase.LoadData. IntialData then sets the display flags and, when a record has no rows,
 * builds a profile and its set-point rows. The commands create, copy or delete either record,
 * rebuild rows from a calibration profile dialog, and run Calculate to judge pass or fail. Save
 * writes pressure data and profile back into the BackUp records, recalculates them and raises a
 * close request; Cancel only raises a close request with false. When JJGCalibrationMode is off,
 * only the AsFound record is handled.
 */
namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG882_2004_YLBDataProgramItemsViewModel
{
    using Cal2.DomainModel.Calibration;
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
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Text;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// The string passed to ExportViewModel is the name under which this class is exported for
    /// composition, so changing it changes the key it is found by.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG882_2004_YLBReadingErrorItemViewModel")]
    public class JJG882_2004YLBReadingErrorItemViewModel : TestItemViewModelBase
    {
        /// <summary>
        /// Assigned once in the constructor and exposed only through the read-only View override,
        /// so each instance reports the same view name for its whole life.
        /// </summary>
        private string _View;
        /// <summary>
        /// Get the view name
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// IntialData assigns this from the loaded record's UUTInfo. NewCalibrationProfile and the
        /// row builders read it for the range and for PressureToEMF, so those methods need
        /// IntialData to have run first.
        /// </summary>
        private PressureTransmitterInfo _PressureTransmitterInfo;
        /// <summary>
        /// 获取或设置 被校压力变送器信息
        /// </summary>
        public PressureTransmitterInfo PressureTransmitterInfo
        {
            get { return _PressureTransmitterInfo; }
            set
            {
                SetPropertyValue(ref this._PressureTransmitterInfo, value, () => this.PressureTransmitterInfo);
            }
        }

        /// <summary>
        /// IntialData sets this to false when the record already had pressure rows, and to true
        /// when it found none and generated them.
        /// </summary>
        private bool _IsNew;
        /// <summary>
        /// 获取或设置 是否为新建文件（或者此测试数据为新建）
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                SetPropertyValue(ref this._IsNew, value, () => this.IsNew);
            }
        }

        /// <summary>
        /// IntialData sets this to false only when the record's reading-error item is
        /// NotCalibration; every other status shows the reading-error section.
        /// </summary>
        private bool _IsShowReadingError;
        /// <summary>
        /// Gets or sets a value indicating whether IsShowReadingError.
        /// </summary>
        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set
            {
                SetPropertyValue(ref this._IsShowReadingError, value, () => this.IsShowReadingError);
            }
        }

        /// <summary>
        /// Copied from IsElectricSignalData in IntialData. It also decides whether OutputSignalStr
        /// shows the transmitter's output signal or the localized pressure signal-type label.
        /// </summary>
        private bool _IsShowElectricity;
        /// <summary>
        /// Gets or sets a value indicating whether IsShowElectricity.
        /// </summary>
        public bool IsShowElectricity
        {
            get { return _IsShowElectricity; }
            set
            {
                SetPropertyValue(ref this._IsShowElectricity, value, () => this.IsShowElectricity);
            }
        }

        /// <summary>
        /// Follows the same rule as IsShowReadingError, but is driven by the record's
        /// hysteresis-error status.
        /// </summary>
        private bool _IsShowHysteresisError;
        /// <summary>
        /// Gets or sets a value indicating whether IsShowHysteresisError.
        /// </summary>
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set
            {
                SetPropertyValue(ref this._IsShowHysteresisError, value, () => this.IsShowHysteresisError);
            }
        }

        /// <summary>
        /// Tracks whether an AsFound record is present. InitializationItem sets it from the backup,
        /// NewAsFoundTestData and CopyAsLeftToAsFoundTestData set it to true, and
        /// DeleteAsFoundTestData clears it.
        /// </summary>
        private bool _IsHasAsFoundData;
        /// <summary>
        /// Gets or sets a value indicating whether IsHasAsFoundData.
        /// </summary>
        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set
            {
                SetPropertyValue(ref this._IsHasAsFoundData, value, () => this.IsHasAsFoundData);
            }
        }

        /// <summary>
        /// Tracks whether an AsLeft record is present, under the same rules as IsHasAsFoundData but
        /// for the AsLeft record and its own commands.
        /// </summary>
        private bool _IsHasAsLeftData;
        /// <summary>
        /// Gets or sets a value indicating whether IsHasAsLeftData.
        /// </summary>
        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set
            {
                SetPropertyValue(ref this._IsHasAsLeftData, value, () => this.IsHasAsLeftData);
            }
        }

        /// <summary>
        /// The view model's own profile reference. IntialData fills it from the record's profile, a
        /// confirmed profile dialog replaces it, and NewCalibrationProfile creates one when it is
        /// null.
        /// </summary>
        private CalibrationProfileBase _Profile;
        /// <summary>
        /// Gets or sets the Profile.
        /// </summary>
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set
            {
                SetPropertyValue(ref this._Profile, value, () => this.Profile);
            }
        }

        /// <summary>
        /// Holds the transmitter's OutputSignal text when IsShowElectricity is true. Otherwise it
        /// holds the localized pressure signal-type label.
        /// </summary>
        private string _OutputSignalStr;
        /// <summary>
        /// Gets or sets the OutputSignalStr.
        /// </summary>
        public string OutputSignalStr
        {
            get { return _OutputSignalStr; }
            set
            {
                SetPropertyValue(ref this._OutputSignalStr, value, () => this.OutputSignalStr);
            }
        }
       
        /// <summary>
        /// Taken from PressureTransmitterInfo.GetOutputSignalUnit in IntialData, whichever signal
        /// type the record uses.
        /// </summary>
        private string _OutputSignalUnit;
        /// <summary>
        /// Gets or sets the OutputSignalUnit
        /// </summary>
        public string OutputSignalUnit
        {
            get { return _OutputSignalUnit; }
            set
            {
                SetPropertyValue(ref this._OutputSignalUnit, value, () => this.OutputSignalUnit);
            }
        }

        /// <summary>
        /// Gets the Calculate command
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }

        /// <summary>
        /// Gets the NewCalibrationProfile command
        /// </summary>
        public IDelegateCommand NewCalibrationProfileCommand { get; private set; }

        /// <summary>
        /// Gets the NewAsFoundTestData command
        /// </summary>
        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// Gets the CopyAsLeftToAsFoundTestData command
        /// </summary>
        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// Gets the NewAsLeftTestData command
        /// </summary>
        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// Gets the CopyAsFoundToAsLeftTestData command
        /// </summary>
        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// Gets the DeleteAsFoundTestData command
        /// </summary>
        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// Gets the DeleteAsLeftTestData command
        /// </summary>
        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        
        /// <summary>
        /// Filled by MEF through the Import attribute after the constructor has run.
        /// NewCalibrationProfile calls ShowDialog on it, so the instance must have been composed
        /// before that command is used.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Initializes a new instance of JJG882_2004YLBReadingErrorItemViewModel
        /// </summary>
        public JJG882_2004YLBReadingErrorItemViewModel() : base()
        {
            this._View = "Cal2UI_PressureDataProgram_JJG882_2004YLBReadingErrorItemView";

            // Each command is built from an execute action only, with no can-execute predicate.
            // Whatever guarding exists against absent records sits inside the wrapped methods.
            this.CalculateCommand = new DelegateCommand(Calculate);
            this.NewCalibrationProfileCommand = new DelegateCommand(NewCalibrationProfile);
            this.NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            this.CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            this.NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            this.CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            this.DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            this.DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }

        #region Method
        /// <summary>
        /// In JJGCalibrationMode, each record that is present is prepared with AssignmentData and
        /// then checked with IsValidPressureData. A valid record is run through
        /// CalculateAllSetpoints, and it fails when its reading error is not Pass, or when its
        /// hysteresis status is neither NotCalibration nor Pass. One dialog then reports either
        /// qualified or unqualified, and the unqualified text carries the failing records'
        /// calculation messages.
        /// </summary>
        private void Calculate()
        {
            if (JJGCalibrationMode)
            {
                // The flags start true so that an absent record counts as passing and adds nothing
                // to the summary text.
                bool aFlag = true;
                string asound="";
                bool aLflag = true;
                string asleft="";
                if (AsFoundTestData != null)
                {
                    JJG882_2004_TestData tempasound = AsFoundTestData as JJG882_2004_TestData;
                    // AssignmentData runs before validation and calculation, so
                    // IsValidPressureData and CalculateAllSetpoints both see the record as this
                    // step leaves it.
                    tempasound.AssignmentData();
                    if (tempasound.IsValidPressureData())
                    {
                        // The string returned by CalculateAllSetpoints is kept only for the
                        // unqualified summary and is discarded when this record passes.
                        asound = tempasound.CalculateAllSetpoints();
                        if (tempasound.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            aFlag = false;
                        }
                        // A hysteresis status of NotCalibration means the item is not tested and
                        // does not fail the record. For example, reading error Pass with
                        // hysteresis NotCalibration leaves aFlag true.
                        if (tempasound.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && 
                            tempasound.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                        {
                            aFlag = false;
                        }                        
                    }
                    else
                    {
                        // Incomplete AsFound data stops the whole calculation. The return below
                        // comes before the AsLeft block, so the AsLeft record is not evaluated and
                        // no summary is shown.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        // Both statuses fall back to InCalibration, except a NotCalibration
                        // hysteresis status, which keeps marking the item as not tested.
                        tempasound.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempasound.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                                tempasound.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                         // NaN marks both maximum errors as not computed, so values left from an
                         // earlier calculation do not persist on incomplete data.
                         tempasound.MaxReadingError = double.NaN;
                         tempasound.MaxHysteresisError = double.NaN;
                         return;
                    }
                }

                // Handles the AsLeft record the same way as the AsFound block. It is reached only
                // when the AsFound record is absent or valid.
                if (AsLeftTestData != null)
                {
                    JJG882_2004_TestData tempasleft = AsLeftTestData as JJG882_2004_TestData;
                    tempasleft.AssignmentData();
                    if (tempasleft.IsValidPressureData())
                    {
                        asleft = tempasleft.CalculateAllSetpoints();
                        if (tempasleft.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            aLflag = false;
                        }
                        if (tempasleft.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && 
                            tempasleft.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                        {
                            aLflag = false;
                        }                        
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        tempasleft.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempasleft.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            tempasleft.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        tempasleft.MaxReadingError = double.NaN;
                        tempasleft.MaxHysteresisError = double.NaN;
                        return;
                    }
                }

                // The summary is built from the failing records only. For example, if AsFound
                // fails and AsLeft passes, result is the AsFound label, a colon and a line break,
                // then asound. An empty result therefore means that every present record passed.
                string result = string.Empty;
                if(!aFlag)
                    result += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA")+":\r\n" + asound;
                if(!aLflag)
                    result += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA")+":\r\n"+asleft;
                if (string.IsNullOrEmpty(result))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + result);
                }
            }
            else
            {
                // Outside JJGCalibrationMode only the AsFound record is judged. It is read without
                // a null check, so this path expects InitializationItem to have loaded an AsFound
                // backup.
                bool result=true;
                string resultMessage = string.Empty;
                JJG882_2004_TestData tempasound = AsFoundTestData as JJG882_2004_TestData;
                tempasound.AssignmentData();
                if (tempasound.IsValidPressureData())
                {
                    resultMessage = tempasound.CalculateAllSetpoints();
                    if (tempasound.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                    {
                        result = false;
                    }
                    if (tempasound.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration &&
                        tempasound.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                    {
                        result = false;
                    }
                    // A passing record shows only the qualified message. A failing one appends the
                    // CalculateAllSetpoints text to the unqualified message.
                    if(result)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + resultMessage);
                }
                else
                {
                    // Invalid data gets the same message and the same status and NaN reset as in
                    // the JJG branch. No return is needed because nothing follows in this branch.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                    tempasound.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if (tempasound.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        tempasound.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    tempasound.MaxReadingError = double.NaN;
                    tempasound.MaxHysteresisError = double.NaN;
                }
            }
        }

        /// <summary>
        /// 保存数据（事件）
        /// </summary>
        public override void Save()
        {
            // Save pushes the working copies back into the BackUp records. Up to this point, edits
            // live only in the copies that InitializationItem deserialized, so this is the step
            // that makes them stick.
            if (JJGCalibrationMode)
            {
                if (AsFoundTestData != null)
                {
                    JJG882_2004_TestData tempAsFoundData = AsFoundTestData as JJG882_2004_TestData;
                    PressureTransmitterInfo tempInfo = AsFoundTestData.UUTInfo as PressureTransmitterInfo;
                    tempAsFoundData.AssignmentData();

                    // When no backup exists yet, as after NewAsFoundTestData or a copy command, a
                    // fresh JJG882_2004_TestData is built. It takes the working record's UUTInfo
                    // and Profile and the global transmitter accuracy, and is tagged AsFound.
                    if (BackUpAsFoundTestData == null && AsFoundTestData != null)
                    {
                        BackUpAsFoundTestData = new JJG882_2004_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                        BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        BackUpAsFoundTestData.ReferenceDecimalDigits = tempAsFoundData.ReferenceDecimalDigits;
                        BackUpAsFoundTestData.UUTInfo = tempAsFoundData.UUTInfo;
                        // UUTDecimalDigits comes from the transmitter resolution, and
                        // ReferenceDecimalDigits is set to one more. This overrides the value
                        // copied two lines earlier; for example, if GetDataDigits yields 3, the
                        // reference digits become 4.
                        BackUpAsFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempInfo.Resolution);
                        BackUpAsFoundTestData.ReferenceDecimalDigits = BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }

                    // A backup that already existed keeps its own decimal digits and other
                    // settings. Only PressureData and Profile are carried over from the working
                    // record.
                    JJG882_2004_TestData tempBackUpAsFoundData = BackUpAsFoundTestData as JJG882_2004_TestData;
                    tempBackUpAsFoundData.PressureData = tempAsFoundData.PressureData;
                    tempBackUpAsFoundData.Profile = tempAsFoundData.Profile;

                    // The backup is recalculated so that its stored statuses match the saved data.
                    // On invalid data its statuses fall back to InCalibration, as in Calculate,
                    // but without a message and without resetting the maximum errors to NaN.
                    if (tempBackUpAsFoundData.IsValidPressureData())
                    {
                        tempBackUpAsFoundData.CalculateAllSetpoints();
                    }
                    else
                    {
                        tempBackUpAsFoundData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempBackUpAsFoundData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            tempBackUpAsFoundData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // A working record that was deleted in the dialog drops its backup as well, so
                    // the deletion takes effect only on Save.
                    if (BackUpAsFoundTestData != null && AsFoundTestData == null)
                    {
                        BackUpAsFoundTestData = null;
                    }
                }

                // Mirrors the AsFound write-back for the AsLeft record, creating the backup tagged
                // AsLeft when none exists.
                if (AsLeftTestData != null)
                {
                    JJG882_2004_TestData tempAsLeftData = AsLeftTestData as JJG882_2004_TestData;
                    PressureTransmitterInfo tempInfo = AsLeftTestData.UUTInfo as PressureTransmitterInfo;
                    tempAsLeftData.AssignmentData();

                    if (BackUpAsLeftTestData == null && AsLeftTestData != null)
                    {
                        BackUpAsLeftTestData = new JJG882_2004_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                        BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        BackUpAsLeftTestData.ReferenceDecimalDigits = tempAsLeftData.ReferenceDecimalDigits;
                        BackUpAsLeftTestData.UUTInfo = tempAsLeftData.UUTInfo;
                        BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempInfo.Resolution);
                        BackUpAsLeftTestData.ReferenceDecimalDigits = BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }

                    JJG882_2004_TestData tempBackUpAsLeftData = BackUpAsLeftTestData as JJG882_2004_TestData;
                    tempBackUpAsLeftData.PressureData = tempAsLeftData.PressureData;
                    tempBackUpAsLeftData.Profile = tempAsLeftData.Profile;

                    if (tempBackUpAsLeftData.IsValidPressureData())
                    {
                        tempBackUpAsLeftData.CalculateAllSetpoints();
                    }
                    else
                    {
                        tempBackUpAsLeftData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (tempBackUpAsLeftData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            tempBackUpAsLeftData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    if (BackUpAsLeftTestData != null && AsLeftTestData == null)
                    {
                        BackUpAsLeftTestData = null;
                    }
                }
            }
            else
            {
                // Outside JJGCalibrationMode no backup is created here. Both AsFoundTestData and
                // BackUpAsFoundTestData must therefore already be present, which
                // InitializationItem provides when a backup was loaded.
                JJG882_2004_TestData tempAsFoundData = AsFoundTestData as JJG882_2004_TestData;
                JJG882_2004_TestData tempBackUpAsFoundData = BackUpAsFoundTestData as JJG882_2004_TestData;
                tempAsFoundData.AssignmentData();
                tempBackUpAsFoundData.PressureData = tempAsFoundData.PressureData;
                tempBackUpAsFoundData.Profile = tempAsFoundData.Profile;
                if (tempBackUpAsFoundData.IsValidPressureData())
                {
                    tempBackUpAsFoundData.CalculateAllSetpoints();
                }
                else
                {
                    tempBackUpAsFoundData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if(tempBackUpAsFoundData.TestItemOfHysteresisError!=CalibrationRecordTestItemStatus.NotCalibration)
                        tempBackUpAsFoundData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            // The close request with true is raised after the write-back. Save does not call
            // Validate itself.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消数据（事件）
        /// </summary>
        public override void Cancel()
        {
            // Closing with false leaves the BackUp records as they were, because all edits were
            // made on the deserialized working copies.
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// 数据校验，如果量程、分辨力和准确度都有效，则为true，否则为false
        /// </summary>
        /// <returns>是否数据有效</returns>
        public override bool Validate()
        {
            // Each backup that is present is checked on its UUTInfo. The result is false if either
            // range end is NaN, if at least one end is positive and Down is not below Up, if the
            // range is empty, or if resolution or FSPercent is NaN.
            bool validate = true;

            // Down 10 and Up 5 fails the order check. Down -100 and Up -50 skips it, because
            // neither end is positive. Down 0 and Up 0 also skips it and is decided by
            // Range.IsEmpty.
            if (BackUpAsFoundTestData != null)
            {
                PressureTransmitterInfo tempInfo = BackUpAsFoundTestData.UUTInfo as PressureTransmitterInfo;
                if ((double.IsNaN(tempInfo.Range.Down.P) || double.IsNaN(tempInfo.Range.Up.P))
                || ((tempInfo.Range.Down.P > 0 || tempInfo.Range.Up.P > 0) && tempInfo.Range.Down.P >= tempInfo.Range.Up.P))
                    validate = false;

                if (tempInfo.Range.IsEmpty())
                    validate = false;

                if (double.IsNaN(tempInfo.Resolution) || double.IsNaN(tempInfo.Accuracy.FSPercent))
                    validate = false;
            }

            // The AsLeft backup goes through the same checks. A failure in either backup makes the
            // result false.
            if (BackUpAsLeftTestData != null)
            {
                PressureTransmitterInfo tempInfo = BackUpAsLeftTestData.UUTInfo as PressureTransmitterInfo;
                if ((double.IsNaN(tempInfo.Range.Down.P) || double.IsNaN(tempInfo.Range.Up.P))
                || ((tempInfo.Range.Down.P > 0 || tempInfo.Range.Up.P > 0) && tempInfo.Range.Down.P >= tempInfo.Range.Up.P))
                    validate = false;

                if (tempInfo.Range.IsEmpty())
                    validate = false;

                if (double.IsNaN(tempInfo.Resolution) || double.IsNaN(tempInfo.Accuracy.FSPercent))
                    validate = false;
            }

            return validate;
        }

        /// <summary>
        /// 新建校准点方案（事件）
        /// </summary>
        private void NewCalibrationProfile()
        {
            #region "是否零点校准"
            // A FrontZero range type turns on zero-point calibration in the profile dialog; any
            // other range type leaves it off.
            bool zeroCalibration = false;
            if (PressureTransmitterInfo.Range.RangeType == PressureRangeType.FrontZero)
                zeroCalibration = true;
            #endregion
            // A missing profile is created with a set-point count chosen by accuracy. FSPercent
            // 0.1 or lower uses the ZeroPointOne count, and higher values such as 0.25 use the
            // ZeroPointTwo count. When both records exist, the AsLeft check runs last and its
            // accuracy decides.
            if (Profile == null)
            {
                Profile = new PressureCalibrationProfile();
                if (AsFoundTestData != null)
                {
                    PressureTransmitterInfo tempInfo = AsFoundTestData.UUTInfo as PressureTransmitterInfo;
                    if(tempInfo.Accuracy.FSPercent <= 0.1)
                        Profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                    else
                        Profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                }
                if (AsLeftTestData != null)
                {
                    PressureTransmitterInfo tempInfo = AsLeftTestData.UUTInfo as PressureTransmitterInfo;
                    if (tempInfo.Accuracy.FSPercent <= 0.1)
                        Profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                    else
                        Profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                }
            }
            // Range, Symmetric division and, only when it is 0, a NegativeSetPointNumber of 3 are
            // written into Profile itself before the dialog opens. These changes therefore remain
            // even if the dialog is cancelled, while a non-zero negative count set earlier is
            // kept.
            PressureCalibrationProfile tempProfile = Profile as PressureCalibrationProfile;
            tempProfile.Range = PressureTransmitterInfo.Range;
            tempProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            if (tempProfile.NegativeSetPointNumber == 0)
                tempProfile.NegativeSetPointNumber = 3;

            NewCalibrationProfileViewModel createCalibrationProfilevm = new NewCalibrationProfileViewModel(tempProfile, zeroCalibration, false, null);

            // ShowDialog returns a nullable bool, and only true counts as confirmation. False or
            // null keeps the previous Profile and leaves every record's rows untouched.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewCalibrationProfileView", createCalibrationProfilevm);
            if (result.HasValue && result.Value)
            {
                Profile = createCalibrationProfilevm.Profile;
            }

            // In JJGCalibrationMode an AsLeft record, when present, is rebuilt first and then
            // serves as the template for the AsFound rows. Without one, the AsFound record is
            // rebuilt on its own.
            if (JJGCalibrationMode)
            {
                
                if (AsLeftTestData != null)
                {
                    if (result.HasValue && result.Value)
                    {   
                        JJG882_2004_TestData tempData = AsLeftTestData as JJG882_2004_TestData;
                        PressureTransmitterInfo tempInfo = AsLeftTestData.UUTInfo as PressureTransmitterInfo;
                        
                        // The new collection gets Cycles times Points rows. Each row gets its
                        // point, a NominalValue from PressureToEMF of the set point, both
                        // reference values prefilled with the set point, a 1-based SequenceNumber
                        // within the cycle and a 0-based CycleIndex. For example, 2 cycles and 5
                        // points give 10 rows, numbered 1 to 5 twice with CycleIndex 0, then 1.
                        tempData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
                        tempData.Profile = createCalibrationProfilevm.Profile;

                        for (int cycleNumber = 0; cycleNumber < tempData.Profile.Cycles; cycleNumber++)
                        {
                            for (int position = 0; position < tempData.Profile.Points.Count; position++)
                            {
                                RoundTripPressureTransmitterSetPointData roundTripPressureItemData = new RoundTripPressureTransmitterSetPointData();
                                roundTripPressureItemData.TestData = AsLeftTestData;

                                roundTripPressureItemData.CalibrationPoint = tempData.Profile.Points[position];
                                roundTripPressureItemData.NominalValue = PressureTransmitterInfo.PressureToEMF(tempData.Profile.Points[position].SetPoint);
                                roundTripPressureItemData.AscRefValue = tempData.Profile.Points[position].SetPoint;
                                roundTripPressureItemData.DescRefValue = tempData.Profile.Points[position].SetPoint;
                                roundTripPressureItemData.SequenceNumber = position + 1;
                                roundTripPressureItemData.CycleIndex = cycleNumber;
                                tempData.PressureData.Add(roundTripPressureItemData);
                            }
                        }
                        // Items marked NotCalibration stay untested. Any other status is reset to
                        // InCalibration with a NaN maximum, because the old results belong to the
                        // replaced rows.
                        if (tempData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration) 
                        {
                            tempData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            tempData.MaxReadingError = double.NaN;
                        }
                        if (tempData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) 
                        {
                            tempData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                            tempData.MaxHysteresisError = double.NaN;
                        }

                        // A new ListCollectionView is needed because a view is bound to the
                        // collection it was built on, and PressureData was just replaced. Rows are
                        // grouped by their CycleNumber property.
                        tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
                        tempData.GroupedTestDataList.GroupDescriptions.Clear();
                        tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));

                        if (AsFoundTestData != null)
                        {
                            // The AsFound record takes the same profile and a clone of every
                            // AsLeft row in order. Both records end up with the same point layout
                            // and the same prefilled values.
                            AsFoundTestData.Profile = createCalibrationProfilevm.Profile;

                            JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
                            asFoundData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
                            for (int position = 0; position < tempData.PressureData.Count; position++)
                            {
                                RoundTripPressureTransmitterSetPointData roundTripPressureItemData = tempData.PressureData[position].Clone() as RoundTripPressureTransmitterSetPointData;
                                asFoundData.PressureData.Add(roundTripPressureItemData);
                            }

                            if (asFoundData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration) 
                            {
                                asFoundData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundData.MaxReadingError = double.NaN;
                            }
                            if (asFoundData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) 
                            {
                                asFoundData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                                asFoundData.MaxHysteresisError = double.NaN;
                            }

                            asFoundData.GroupedTestDataList = new ListCollectionView(asFoundData.PressureData);
                            asFoundData.GroupedTestDataList.GroupDescriptions.Clear();
                            asFoundData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                        }
                    }
                }
                else
                {
                    // With no AsLeft record, the AsFound record is rebuilt the same way. This path
                    // needs AsFoundTestData to be present.
                    if (result.HasValue && result.Value)
                    {
                        JJG882_2004_TestData tempData = AsFoundTestData as JJG882_2004_TestData;
                        PressureTransmitterInfo tempInfo = AsFoundTestData.UUTInfo as PressureTransmitterInfo;

                        tempData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
                        tempData.Profile = createCalibrationProfilevm.Profile;

                        for (int cycleNumber = 0; cycleNumber < tempData.Profile.Cycles; cycleNumber++)
                        {
                            for (int position = 0; position < tempData.Profile.Points.Count; position++)
                            {
                                RoundTripPressureTransmitterSetPointData roundTripPressureItemData = new RoundTripPressureTransmitterSetPointData();
                                roundTripPressureItemData.TestData = AsFoundTestData;

                                roundTripPressureItemData.CalibrationPoint = tempData.Profile.Points[position];
                                roundTripPressureItemData.NominalValue = PressureTransmitterInfo.PressureToEMF(tempData.Profile.Points[position].SetPoint);
                                roundTripPressureItemData.AscRefValue = tempData.Profile.Points[position].SetPoint;
                                roundTripPressureItemData.DescRefValue = tempData.Profile.Points[position].SetPoint;
                                roundTripPressureItemData.SequenceNumber = position + 1;
                                roundTripPressureItemData.CycleIndex = cycleNumber;
                                tempData.PressureData.Add(roundTripPressureItemData);
                            }
                        }
                        if (tempData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration) 
                        {
                            tempData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            tempData.MaxReadingError = double.NaN;
                        }
                        if (tempData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) 
                        {
                            tempData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                            tempData.MaxHysteresisError = double.NaN;
                        }

                        tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
                        tempData.GroupedTestDataList.GroupDescriptions.Clear();
                        tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                    }
                }
            }
            else
            {
                // Outside JJGCalibrationMode only the AsFound record is rebuilt, following the
                // same cycle-by-point layout and status reset.
                if (result.HasValue && result.Value)
                {
                    JJG882_2004_TestData tempData = AsFoundTestData as JJG882_2004_TestData;
                    PressureTransmitterInfo tempInfo = AsFoundTestData.UUTInfo as PressureTransmitterInfo;

                    tempData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
                    tempData.Profile = createCalibrationProfilevm.Profile;

                    for (int cycleNumber = 0; cycleNumber < tempData.Profile.Cycles; cycleNumber++)
                    {
                        for (int position = 0; position < tempData.Profile.Points.Count; position++)
                        {
                            RoundTripPressureTransmitterSetPointData roundTripPressureItemData = new RoundTripPressureTransmitterSetPointData();
                            roundTripPressureItemData.TestData = AsFoundTestData;

                            roundTripPressureItemData.CalibrationPoint = tempData.Profile.Points[position];
                            roundTripPressureItemData.NominalValue = PressureTransmitterInfo.PressureToEMF(tempData.Profile.Points[position].SetPoint);
                            roundTripPressureItemData.AscRefValue = tempData.Profile.Points[position].SetPoint;
                            roundTripPressureItemData.DescRefValue = tempData.Profile.Points[position].SetPoint;
                            roundTripPressureItemData.SequenceNumber = position + 1;
                            roundTripPressureItemData.CycleIndex = cycleNumber;
                            tempData.PressureData.Add(roundTripPressureItemData);
                        }
                    }
                    if (tempData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration) 
                    {
                        tempData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        tempData.MaxReadingError = double.NaN;
                    }
                    if (tempData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) 
                    {
                        tempData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        tempData.MaxHysteresisError = double.NaN;
                    }

                    tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
                    tempData.GroupedTestDataList.GroupDescriptions.Clear();
                    tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                }
            }
        }

        #region 子
        /// <summary>
        /// 初始化数据
        /// </summary>
        public override void InitializationItem()
        {
            // Working copies are produced by a BuildData and LoadData round trip, so edits in the
            // dialog do not reach the BackUp records until Save. A missing backup leaves that
            // working record null and its IsHas flag false.
            if (JJGCalibrationMode)
            {
                if (BackUpAsFoundTestData != null)
                {
                    IsHasAsFoundData = true;
                    byte[] tempBytes = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(tempBytes);
                    IntialData(AsFoundTestData);
                }
                else
                {
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }

                if (BackUpAsLeftTestData != null)
                {
                    IsHasAsLeftData = true;
                    byte[] tempBytes = BackUpAsLeftTestData.BuildData();
                    AsLeftTestData = TestDataBase.LoadData(tempBytes);
                    IntialData(AsLeftTestData);
                }
                else
                {
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }
            }
            else
            {
                // Outside JJGCalibrationMode only the AsFound backup is loaded, and the IsHas
                // flags are not changed.
                if (BackUpAsFoundTestData != null)
                {
                    byte[] tempBytes = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(tempBytes);
                    IntialData(AsFoundTestData);
                }                
            }
        }

        /// <summary>
        /// Fills the dialog state from one loaded record. When both records are loaded, the AsLeft
        /// call runs second, so its transmitter info, display flags, output signal and Profile are
        /// what remain.
        /// </summary>
        private void IntialData(TestDataBase testData)
        {
            PressureTransmitterInfo info = testData.UUTInfo as PressureTransmitterInfo;
            // The transmitter info is assigned first because the signal flags, the output unit and
            // PressureToEMF below all read it through the property.
            this.PressureTransmitterInfo = info;
            IsShowElectricity = PressureTransmitterInfo.IsElectricSignalData;

            JJG882_2004_TestData tempData = testData as JJG882_2004_TestData;

            if (IsShowElectricity)
            {
                OutputSignalStr = PressureTransmitterInfo.OutputSignal.ToString();
            }
            else
            {
                OutputSignalStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE");
            }
            OutputSignalUnit = PressureTransmitterInfo.GetOutputSignalUnit();

            if (tempData.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowReadingError = false;
            else
                IsShowReadingError = true;

            if (tempData.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowHysteresisError = false;
            else
                IsShowHysteresisError = true;

            // Tolerances are calculated before the row check, so they are set up both for existing
            // rows and before new ones are generated.
            tempData.CalculateToleranceOfPressureData();

            // Existing rows are kept and recalculated only when IsValidPressureData accepts them.
            // Invalid rows are left as loaded, with no message.
            if (tempData.PressureData != null && tempData.PressureData.Count > 0)
            {
                IsNew = false;
                if (tempData.IsValidPressureData())
                {
                    tempData.CalculateAllSetpoints();
                }
            }
            else
            {
                IsNew = true;

                // A record without a profile gets a new one. It has the transmitter range,
                // Symmetric division, the accuracy-based set-point count (0.1 or lower uses the
                // ZeroPointOne count) and 3 negative points, with points divided for the JJG
                // standard.
                if (tempData.Profile == null)
                {
                    tempData.Profile = new PressureCalibrationProfile();
                    PressureCalibrationProfile tempProfile = tempData.Profile as PressureCalibrationProfile;
                    tempProfile.Range = info.Range;
                    tempProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    if (info.Accuracy.FSPercent <= 0.1)
                        tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                    else
                        tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                    tempProfile.NegativeSetPointNumber = 3;
                    tempProfile.Points = tempProfile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }
                else
                {
                    // An existing profile keeps its counts. Only its range is reset to the
                    // transmitter's and its points are divided again.
                    PressureCalibrationProfile tempProfile = tempData.Profile as PressureCalibrationProfile;
                    tempProfile.Range = info.Range;
                    tempProfile.Points = tempProfile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }


                // This builder makes a single pass with one row per point. CycleIndex is left
                // unset, and DataDigits comes straight from the resolution.
                tempData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

                for (int position = 0; position < tempData.Profile.Points.Count; position++)
                {
                    RoundTripPressureTransmitterSetPointData roundTripPressureItemData = new RoundTripPressureTransmitterSetPointData();
                    roundTripPressureItemData.TestData = testData;
                    roundTripPressureItemData.CalibrationPoint = tempData.Profile.Points[position];
                    roundTripPressureItemData.NominalValue = PressureTransmitterInfo.PressureToEMF(tempData.Profile.Points[position].SetPoint);
                    roundTripPressureItemData.AscRefValue = tempData.Profile.Points[position].SetPoint;
                    roundTripPressureItemData.DescRefValue = tempData.Profile.Points[position].SetPoint;
                    roundTripPressureItemData.SequenceNumber = position + 1;
                    roundTripPressureItemData.DataDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                    tempData.PressureData.Add(roundTripPressureItemData);
                }
            }
            // Profile is taken from the record after any profile creation above, and the grouped
            // view is rebuilt whether the rows were loaded or generated.
            this.Profile = testData.Profile;

            tempData.GroupedTestDataList = new ListCollectionView(tempData.PressureData);
            tempData.GroupedTestDataList.GroupDescriptions.Clear();
            tempData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// 新建后置数据
        /// </summary>
        private void NewAsFoundTestData()
        {
            // The new record takes AsLeftTestData's UUTInfo and Profile, so the AsLeft record must
            // be present when this command runs.
            AsFoundTestData = new JJG882_2004_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);

            AsFoundTestData.DataType = TestDataType.AsFound;

            PressureTransmitterInfo tempUUTInfo = AsFoundTestData.UUTInfo as PressureTransmitterInfo;
            JJG882_2004_TestData tempAsFoundData = AsFoundTestData as JJG882_2004_TestData;
            
            // For example, if GetDataDigits gives 2 for the resolution, reference values are shown
            // with 3 digits.
            tempAsFoundData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution);
            tempAsFoundData.ReferenceDecimalDigits = tempAsFoundData.UUTDecimalDigits + 1;
            tempAsFoundData.CalculateToleranceOfPressureData();
            // A missing profile is built the same way as in IntialData. An existing one keeps its
            // counts, while its range is reset and its points are divided again for the JJG
            // standard.
            if (tempAsFoundData.Profile == null)
            {
                tempAsFoundData.Profile = new PressureCalibrationProfile();
                PressureCalibrationProfile tempProfile = tempAsFoundData.Profile as PressureCalibrationProfile;
                tempProfile.Range = tempUUTInfo.Range;
                tempProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                if (tempUUTInfo.Accuracy.FSPercent <= 0.1)
                    tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                else
                    tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                tempProfile.NegativeSetPointNumber = 3;
                tempProfile.Points = tempProfile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                PressureCalibrationProfile tempProfile = tempAsFoundData.Profile as PressureCalibrationProfile;
                tempProfile.Range = tempUUTInfo.Range;
                tempProfile.Points = tempProfile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }            

            tempAsFoundData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

            // Rows are laid out Cycles times Points, as in NewCalibrationProfile. DataDigits here
            // comes from resolution times FSPercent times 0.01; for example, resolution 0.01 and
            // FSPercent 0.25 pass 0.000025 to GetDataDigits.
            for (int cycleNumber = 0; cycleNumber < tempAsFoundData.Profile.Cycles; cycleNumber++)
            {
                for (int position = 0; position < tempAsFoundData.Profile.Points.Count; position++)
                {
                    RoundTripPressureTransmitterSetPointData roundTripPressureItemData = new RoundTripPressureTransmitterSetPointData();
                    roundTripPressureItemData.TestData = AsFoundTestData;
                    roundTripPressureItemData.CalibrationPoint = tempAsFoundData.Profile.Points[position];

                    // NominalValue is converted through the view model's PressureTransmitterInfo,
                    // which IntialData set, rather than through tempUUTInfo.
                    roundTripPressureItemData.NominalValue = PressureTransmitterInfo.PressureToEMF(tempAsFoundData.Profile.Points[position].SetPoint);
                    roundTripPressureItemData.AscRefValue = tempAsFoundData.Profile.Points[position].SetPoint;
                    roundTripPressureItemData.DescRefValue = tempAsFoundData.Profile.Points[position].SetPoint;
                    roundTripPressureItemData.SequenceNumber = position + 1;
                    roundTripPressureItemData.DataDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution * tempUUTInfo.Accuracy.FSPercent * 0.01);
                    roundTripPressureItemData.CycleIndex = cycleNumber;
                    tempAsFoundData.PressureData.Add(roundTripPressureItemData);
                }
            }

            IsHasAsFoundData = true;

            // The grouped view is created over the new collection, grouped by CycleNumber as
            // everywhere else in this class.
            tempAsFoundData.GroupedTestDataList = new ListCollectionView(tempAsFoundData.PressureData);
            tempAsFoundData.GroupedTestDataList.GroupDescriptions.Clear();
            tempAsFoundData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// 删除后置数据
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            // Only a Yes answer proceeds. Deletion is refused while no AsLeft record exists, so at
            // least one record remains.
            bool result = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;

            if (result)
            {
                if (AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }

            }
        }

        /// <summary>
        /// 复制前置转后置数据
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            // The BuildData and LoadData round trip gives the AsFound record its own deserialized
            // copy of the AsLeft data instead of a shared reference.
            if (AsLeftTestData != null)
            {
                byte[] tempBytes = AsLeftTestData.BuildData();
                AsFoundTestData = TestDataBase.LoadData(tempBytes);
                IsHasAsFoundData = true;

                // If LoadData returns null, the method returns before building a grouped view.
                if (AsFoundTestData == null)
                    return;

                JJG882_2004_TestData testData = AsFoundTestData as JJG882_2004_TestData;
                // A new grouped view is built because the deserialized record carries its own
                // PressureData collection.
                testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
                testData.GroupedTestDataList.GroupDescriptions.Clear();
                testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            else
            {
                // With no AsLeft record there is nothing to copy, and only the localized failure
                // message is shown.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }

        /// <summary>
        /// 新建前置数据
        /// </summary>
        private void NewAsLeftTestData()
        {
            // Mirrors NewAsFoundTestData but takes UUTInfo and Profile from AsFoundTestData, which
            // must be present, and tags the record AsLeft.
            AsLeftTestData = new JJG882_2004_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);

            AsLeftTestData.DataType = TestDataType.AsLeft;

            PressureTransmitterInfo tempUUTInfo = AsLeftTestData.UUTInfo as PressureTransmitterInfo;
            JJG882_2004_TestData tempAsLeftData = AsLeftTestData as JJG882_2004_TestData;

            tempAsLeftData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution);
            tempAsLeftData.ReferenceDecimalDigits = tempAsLeftData.UUTDecimalDigits + 1;
            // Tolerances are calculated before the profile and rows are built, in the same order
            // as NewAsFoundTestData.
            tempAsLeftData.CalculateToleranceOfPressureData();
            if (tempAsLeftData.Profile == null)
            {
                tempAsLeftData.Profile = new PressureCalibrationProfile();
                PressureCalibrationProfile tempProfile = tempAsLeftData.Profile as PressureCalibrationProfile;
                tempProfile.Range = tempUUTInfo.Range;
                tempProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                if (tempUUTInfo.Accuracy.FSPercent <= 0.1)
                    tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                else
                    tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                tempProfile.NegativeSetPointNumber = 3;
                tempProfile.Points = tempProfile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                PressureCalibrationProfile tempProfile = tempAsLeftData.Profile as PressureCalibrationProfile;
                tempProfile.Range = tempUUTInfo.Range;
                tempProfile.Points = tempProfile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }            

            tempAsLeftData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

            // Rows are laid out Cycles times Points, with DataDigits from resolution times
            // FSPercent times 0.01 and NominalValue from the view model's PressureTransmitterInfo.
            for (int cycleNumber = 0; cycleNumber < tempAsLeftData.Profile.Cycles; cycleNumber++)
            {
                for (int position = 0; position < tempAsLeftData.Profile.Points.Count; position++)
                {
                    RoundTripPressureTransmitterSetPointData roundTripPressureItemData = new RoundTripPressureTransmitterSetPointData();
                    roundTripPressureItemData.TestData = AsLeftTestData;
                    roundTripPressureItemData.CalibrationPoint = tempAsLeftData.Profile.Points[position];

                    roundTripPressureItemData.NominalValue = PressureTransmitterInfo.PressureToEMF(tempAsLeftData.Profile.Points[position].SetPoint);
                    roundTripPressureItemData.AscRefValue = tempAsLeftData.Profile.Points[position].SetPoint;
                    roundTripPressureItemData.DescRefValue = tempAsLeftData.Profile.Points[position].SetPoint;
                    roundTripPressureItemData.SequenceNumber = position + 1;
                    roundTripPressureItemData.DataDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution * tempUUTInfo.Accuracy.FSPercent * 0.01);
                    roundTripPressureItemData.CycleIndex = cycleNumber;
                    tempAsLeftData.PressureData.Add(roundTripPressureItemData);
                }
            }

            // The flag is set only after all rows exist, and the grouped view is rebuilt over the
            // new collection.
            IsHasAsLeftData = true;

            tempAsLeftData.GroupedTestDataList = new ListCollectionView(tempAsLeftData.PressureData);
            tempAsLeftData.GroupedTestDataList.GroupDescriptions.Clear();
            tempAsLeftData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// 删除前置数据
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            // Only a Yes answer proceeds. Deletion is refused while no AsFound record exists, so
            // one record always stays for Save.
            bool result = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;

            if (result)
            {
                if (AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }

            }
        }

        /// <summary>
        /// 复制后置转前置数据
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            // Deserializes a copy of the AsFound record into AsLeftTestData. This mirrors
            // CopyAsLeftToAsFoundTestData, including the early return on a null load.
            if (AsFoundTestData != null)
            {
                byte[] tempBytes = AsFoundTestData.BuildData();
                AsLeftTestData = TestDataBase.LoadData(tempBytes);
                IsHasAsLeftData = true;

                if (AsLeftTestData == null)
                    return;

                JJG882_2004_TestData testData = AsLeftTestData as JJG882_2004_TestData;
                // A new grouped view is built over the copied record's own PressureData, grouped
                // by CycleNumber.
                testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
                testData.GroupedTestDataList.GroupDescriptions.Clear();
                testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            else
            {
                // Without an AsFound record the copy is refused with a localized message, and
                // AsLeftTestData is left unchanged.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }
        #endregion
        #endregion
    }
}
