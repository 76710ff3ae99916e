/*
 * Holds the editing state for the static-pressure influence test of a pressure transmitter,
 * working on an as-found and an as-left JJG882_2004_TestData set. InitializationItem rebuilds the
 * editable sets from the bytes of BackUpAsFoundTestData and BackUpAsLeftTestData and fills the
 * display properties. The user then edits text fields. Calculate parses that text into numbers,
 * runs the pass judgement and reports it in message boxes without writing to the backups. Save
 * parses the text again, writes the static-pressure fields and a fresh judgement into the backup
 * sets, then raises a close request; Cancel only raises the close request. JJGCalibrationMode
 * decides whether both sets are handled or only the as-found set. The new, copy and delete
 * commands let the user build or remove either set, but a set can't be deleted while the other one
 * is absent.
 */
namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG882_2004_YLBDataProgramItemsViewModel {
    using System;
    using System.ComponentModel.Composition;
    using System.Collections.Generic;
    using System.Windows;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.Interfaces;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Util;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.MetrologyBase;

    /// <summary>
    /// 静压影响项试验 记录
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG882_2004_YLBStaticPressureItemViewModel")]
    public class JJG882_2004YLBStaticPressureItemViewModel : TestItemViewModelBase {
        /// <summary>
        /// View key returned by the View override; it is set once in the constructor and never
        /// changes afterwards.
        /// </summary>
        private string _View;
        private PressureTransmitterInfo _PressureTransmitterInfo;
        /// <summary>
        /// Set to false by InitializationItem whenever a loaded set already carries a
        /// StaticPressureValue; nothing in this class sets it back to true.
        /// </summary>
        private bool _IsNew;
        private bool _IsHasAsFoundData;
        private bool _IsHasAsLeftData;
        /// <summary>
        /// Static pressure as typed by the user; Save parses it and stores it on the backup sets as
        /// a Pressure in MPa.
        /// </summary>
        private string _StaticPressure;
        private string _OutputSignalStr;
        private StaticPressureType _StaticPressureType;
        /// <summary>
        /// Filled once in the constructor; InitializationItem matches loaded types against it by ID
        /// and falls back to its first entry.
        /// </summary>
        private List<StaticPressureType> _StaticPressureTypeList;
        /// <summary>
        /// Updated only by StaticPressureTypeSelectedChanged, so loading data does not refresh it.
        /// </summary>
        private bool _IsRangeValueChange;
        private string _OutputUnit;

        public override string View {
            get {
                return _View;
            }
        }
        /// <summary>
        /// 被校表实体类
        /// </summary>
        public PressureTransmitterInfo PressureTransmitterInfo {
            get {
                return _PressureTransmitterInfo;
            }
            set {
                // Like every property below, this passes its own name as the literal string, which
                // must stay equal to the property name if the property is renamed.
                SetPropertyValue<PressureTransmitterInfo>(ref _PressureTransmitterInfo, value, "PressureTransmitterInfo");
            }
        }

        public bool IsNew {
            get {
                return _IsNew;
            }
            set {
                SetPropertyValue<bool>(ref _IsNew, value, "IsNew");
            }
        }
        public bool IsHasAsFoundData {
            get {
                return _IsHasAsFoundData;
            }
            set {
                SetPropertyValue<bool>(ref _IsHasAsFoundData, value, "IsHasAsFoundData");
            }
        }
        public bool IsHasAsLeftData {
            get {
                return _IsHasAsLeftData;
            }
            set {
                SetPropertyValue<bool>(ref _IsHasAsLeftData, value, "IsHasAsLeftData");
            }
        }
        public string StaticPressure {
            get {
                return _StaticPressure;
            }
            set {
                SetPropertyValue<string>(ref _StaticPressure, value, "StaticPressure");
            }
        }

        /// <summary>
        /// Either the transmitter's output signal text or a localized pressure label, chosen in
        /// InitializationItem by IsElectricSignalData.
        /// </summary>
        public string OutputSignalStr {
            get {
                return _OutputSignalStr;
            }
            set {
                SetPropertyValue<string>(ref _OutputSignalStr, value, "OutputSignalStr");
            }
        }

        /// <summary>
        /// Selected static-pressure change type; Save copies it into StaticPressureValueChangeType
        /// of each edited set before handing that value to the backup.
        /// </summary>
        public StaticPressureType StaticPressureType {
            get {
                return _StaticPressureType;
            }
            set {
                SetPropertyValue<StaticPressureType>(ref _StaticPressureType, value, "StaticPressureType");
            }
        }

        public List<StaticPressureType> StaticPressureTypeList {
            get {
                return _StaticPressureTypeList;
            }
            set {
                SetPropertyValue<List<StaticPressureType>>(ref _StaticPressureTypeList, value, "StaticPressureTypeList");
            }
        }

        public bool IsRangeValueChange {
            get {
                return _IsRangeValueChange;
            }
            set {
                SetPropertyValue<bool>(ref _IsRangeValueChange, value, "IsRangeValueChange");
            }
        }

        public string OutputUnit {
            get {
                return _OutputUnit;
            }
            set {
                SetPropertyValue<string>(ref _OutputUnit, value, "OutputUnit");
            }
        }

        /// <summary>
        /// Commands are assigned only in the constructor, because their setters are private.
        /// </summary>
        public IDelegateCommand CalculateCommand {
            get;
            private set;
        }

        public IDelegateCommand StaticPressureTypeSelectedChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand NewAsFoundTestDataCommand {
            get;
            private set;
        }

        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand {
            get;
            private set;
        }

        public IDelegateCommand NewAsLeftTestDataCommand {
            get;
            private set;
        }

        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand {
            get;
            private set;
        }

        public IDelegateCommand DeleteAsFoundTestDataCommand {
            get;
            private set;
        }

        public IDelegateCommand DeleteAsLeftTestDataCommand {
            get;
            private set;
        }

        public JJG882_2004YLBStaticPressureItemViewModel() {
            // The type list must be filled here, before InitializationItem runs, because
            // InitializationItem indexes StaticPressureTypeList without creating it.
            _View = "Cal2UI_PressureDataProgram_JJG882_2004YLBStaticPressureItemView";

            StaticPressureTypeList = StaticPressureType.GetStaticPressureTypeItems();
            CalculateCommand = new DelegateCommand(Calculate);
            StaticPressureTypeSelectedChangedCommand = new DelegateCommand(StaticPressureTypeSelectedChanged);
            NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }
        /// <summary>
        /// 测试判断
        /// </summary>
        private void Calculate() {
            // In JJG mode either set may be null and each present set is judged; in the other mode
            // only the as-found set is judged, and it is cast and used without a null check.
            if (JJGCalibrationMode) {
                // A set that is absent keeps its flag true, so with both sets absent the method
                // reports the result as qualified.
                bool asFoundJudge = true;
                string asFoundPassDescriptionHint = string.Empty;
                bool asLeftJudge = true;
                string asLeftPassDescriptionHint = string.Empty;
                if (AsFoundTestData != null) {
                    JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
                    // double.TryParse leaves temp at 0 when it fails, so each failure branch
                    // writes NaN explicitly. A blank or non-numeric field is then marked as
                    // missing rather than read as zero: "" gives NaN, while "0.25" gives 0.25
                    // under the current culture.
                    double temp = Double.NaN;
                    if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderAtmosphereValueStr, out temp)) {
                        asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderStaticPressureStr, out temp)) {
                        asFoundData.StaticPressureValue.LowerUnderStaticPressure = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.LowerUnderStaticPressure = Double.NaN;
                    }
                    if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderAtmosphereValueStr, out temp)) {
                        asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderStaticPressureStr, out temp)) {
                        asFoundData.StaticPressureValue.UpperUnderStaticPressure = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.UpperUnderStaticPressure = Double.NaN;
                    }
                    // The tolerance text comes from ToleranceOfStaticPressureZeroStr, but the
                    // parsed number goes into ToleranceOfStaticPressure.
                    if (double.TryParse(asFoundData.ToleranceOfStaticPressureZeroStr, out temp)) {
                        asFoundData.ToleranceOfStaticPressure = temp;
                    }
                    else {
                        asFoundData.ToleranceOfStaticPressure = Double.NaN;
                    }

                    // The judgement runs only when IsVaildData accepts the parsed values. The hint
                    // text returned by DoIsPassStaticPressure is kept for the summary, and the
                    // pass or fail result is read from TestItemOfStaticPressure as it stands after
                    // the call. Any status other than Pass counts as a failure.
                    if (asFoundData.StaticPressureValue != null && asFoundData.StaticPressureValue.IsVaildData()) {
                        asFoundPassDescriptionHint = asFoundData.DoIsPassStaticPressure();
                        if (asFoundData.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.Pass) {
                            asFoundJudge = false;
                        }
                    }
                    else {
                        // Incomplete data resets the status to InCalibration and the maximum error
                        // to NaN, then returns at once. The as-left set is never parsed or judged
                        // and no summary is shown: if the as-found data is incomplete, a failing
                        // as-left set goes unreported.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        asFoundData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundData.MaxStaticPressureError = Double.NaN;
                        return;
                    }
                }
                // Same parse-and-judge steps as the as-found set, reaching this point only when
                // the as-found set was absent or judged.
                if (AsLeftTestData != null) {
                    JJG882_2004_TestData asLeftData = AsLeftTestData as JJG882_2004_TestData;
                    double temp = Double.NaN;
                    if (double.TryParse(asLeftData.StaticPressureValue.LowerUnderAtmosphereValueStr, out temp)) {
                        asLeftData.StaticPressureValue.LowerUnderAtmosphereValue = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.LowerUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.StaticPressureValue.LowerUnderStaticPressureStr, out temp)) {
                        asLeftData.StaticPressureValue.LowerUnderStaticPressure = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.LowerUnderStaticPressure = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.StaticPressureValue.UpperUnderAtmosphereValueStr, out temp)) {
                        asLeftData.StaticPressureValue.UpperUnderAtmosphereValue = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.UpperUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.StaticPressureValue.UpperUnderStaticPressureStr, out temp)) {
                        asLeftData.StaticPressureValue.UpperUnderStaticPressure = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.UpperUnderStaticPressure = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.ToleranceOfStaticPressureZeroStr, out temp)) {
                        asLeftData.ToleranceOfStaticPressure = temp;
                    }
                    else {
                        asLeftData.ToleranceOfStaticPressure = Double.NaN;
                    }

                    if (asLeftData.StaticPressureValue != null && asLeftData.StaticPressureValue.IsVaildData()) {
                        asLeftPassDescriptionHint = asLeftData.DoIsPassStaticPressure();
                        if (asLeftData.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.Pass) {
                            asLeftJudge = false;
                        }
                    }
                    else {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        asLeftData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                        asLeftData.MaxStaticPressureError = Double.NaN;
                        return;
                    }
                }
                // Hints are added only for failing sets. For example, if as-found passes and
                // as-left fails, the message is the unqualified text, a line break, the as-left
                // label, ":\r\n" and the as-left hint. When nothing failed, the string stays empty
                // and the qualified message is shown.
                string passDescriptionHint = string.Empty;
                if (!asFoundJudge) {
                    passDescriptionHint += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + asFoundPassDescriptionHint;
                }
                if (!asLeftJudge) {
                    passDescriptionHint += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + asLeftPassDescriptionHint;
                }
                if (string.IsNullOrEmpty(passDescriptionHint)) {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + passDescriptionHint);
                }
            }
            else {
                // Non-JJG mode handles only the as-found set and shows its result directly,
                // without building a combined summary.
                bool asFoundJudge = true;
                string asFoundPassDescriptionHint = string.Empty;
                JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
                // The failure branches write NaN for the same reason as in the JJG branch:
                // TryParse leaves 0 otherwise.
                double temp = Double.NaN;
                if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderAtmosphereValueStr, out temp)) {
                    asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = temp;
                }
                else {
                    asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = Double.NaN;
                }
                if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderStaticPressureStr, out temp)) {
                    asFoundData.StaticPressureValue.LowerUnderStaticPressure = temp;
                }
                else {
                    asFoundData.StaticPressureValue.LowerUnderStaticPressure = Double.NaN;
                }
                if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderAtmosphereValueStr, out temp)) {
                    asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = temp;
                }
                else {
                    asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = Double.NaN;
                }
                if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderStaticPressureStr, out temp)) {
                    asFoundData.StaticPressureValue.UpperUnderStaticPressure = temp;
                }
                else {
                    asFoundData.StaticPressureValue.UpperUnderStaticPressure = Double.NaN;
                }
                if (double.TryParse(asFoundData.ToleranceOfStaticPressureZeroStr, out temp)) {
                    asFoundData.ToleranceOfStaticPressure = temp;
                }
                else {
                    asFoundData.ToleranceOfStaticPressure = Double.NaN;
                }

                if (asFoundData.StaticPressureValue != null && asFoundData.StaticPressureValue.IsVaildData()) {
                    asFoundPassDescriptionHint = asFoundData.DoIsPassStaticPressure();
                    if (asFoundData.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.Pass) {
                        asFoundJudge = false;
                    }
                    // The judgement message is shown right here; there is no later summary step in
                    // this mode.
                    if (asFoundJudge) {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    }
                    else {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + asFoundPassDescriptionHint);
                    }
                }
                else {
                    // Unlike the JJG branch, this incomplete case has nothing left to skip, so it
                    // just marks the set InCalibration with a NaN error and falls through to the
                    // end of the method.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                    asFoundData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                    asFoundData.MaxStaticPressureError = Double.NaN;
                }
            }
        }
        /// <summary>
        /// 保存返回
        /// </summary>
        public override void Save() {
            // Save parses the text fields again rather than relying on Calculate, so the numbers
            // written to the backups always come from the latest text even if Calculate was never
            // run. Unlike Calculate, it shows no messages.
            if (JJGCalibrationMode) {
                if (AsFoundTestData != null) {
                    JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
                    // ass is needed only when a new backup has to be created below, to derive the
                    // decimal digits from its Resolution.
                    PressureTransmitterInfo ass = AsFoundTestData.UUTInfo as PressureTransmitterInfo;

                    double temp = Double.NaN;
                    if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderAtmosphereValueStr, out temp)) {
                        asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderStaticPressureStr, out temp)) {
                        asFoundData.StaticPressureValue.LowerUnderStaticPressure = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.LowerUnderStaticPressure = Double.NaN;
                    }
                    if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderAtmosphereValueStr, out temp)) {
                        asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderStaticPressureStr, out temp)) {
                        asFoundData.StaticPressureValue.UpperUnderStaticPressure = temp;
                    }
                    else {
                        asFoundData.StaticPressureValue.UpperUnderStaticPressure = Double.NaN;
                    }
                    if (double.TryParse(asFoundData.ToleranceOfStaticPressureZeroStr, out temp)) {
                        asFoundData.ToleranceOfStaticPressure = temp;
                    }
                    else {
                        asFoundData.ToleranceOfStaticPressure = Double.NaN;
                    }

                    // A backup is missing when the set was created in this editor, for example
                    // through NewAsFoundTestData or CopyAsLeftToAsFoundTestData. It is built from
                    // the edited set's UUTInfo and Profile. ReferenceDecimalDigits is assigned
                    // twice, and the final value is UUTDecimalDigits + 1: if GetDataDigits yields
                    // 2, the reference digits become 3.
                    if (BackUpAsFoundTestData == null && AsFoundTestData != null) {
                        BackUpAsFoundTestData = new JJG882_2004_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                        BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        BackUpAsFoundTestData.Profile = asFoundData.Profile;
                        BackUpAsFoundTestData.ReferenceDecimalDigits = asFoundData.ReferenceDecimalDigits;
                        BackUpAsFoundTestData.UUTInfo = asFoundData.UUTInfo;
                        BackUpAsFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(ass.Resolution);
                        BackUpAsFoundTestData.ReferenceDecimalDigits = BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }

                    // The same StaticPressure text feeds both sets. "10" becomes a 10 MPa
                    // Pressure, while an empty or non-numeric entry becomes Pressure.Empty.
                    JJG882_2004_TestData backUpasFoundData = BackUpAsFoundTestData as JJG882_2004_TestData;
                    double tempStaticPressure = Double.NaN;
                    if (double.TryParse(StaticPressure, out tempStaticPressure)) {
                        backUpasFoundData.StaticPressure = new Pressure(tempStaticPressure, "MPa");
                    }
                    else {
                        backUpasFoundData.StaticPressure = Pressure.Empty;
                    }
                    // The selected type is written into the edited value before that value is
                    // handed to the backup, so the backup carries the user's current choice.
                    asFoundData.StaticPressureValue.StaticPressureValueChangeType = StaticPressureType;
                    // Only the static pressure, the set-point value and the tolerance are written
                    // back from the edited set. Any other edits to that set are not transferred to
                    // the backup here.
                    backUpasFoundData.StaticPressureValue = asFoundData.StaticPressureValue;
                    backUpasFoundData.ToleranceOfStaticPressure = asFoundData.ToleranceOfStaticPressure;

                    // The judgement is recomputed on the backup so the stored status matches the
                    // stored values, and the returned hint text is discarded. Invalid or
                    // incomplete values are stored with the status InCalibration.
                    if (backUpasFoundData.StaticPressureValue != null && backUpasFoundData.StaticPressureValue.IsVaildData()) {
                        backUpasFoundData.DoIsPassStaticPressure();
                    }
                    else {
                        backUpasFoundData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else {
                    // Reached when the as-found set was deleted in the editor; clearing the backup
                    // makes the deletion part of what is saved.
                    if (BackUpAsFoundTestData != null && AsFoundTestData == null) {
                        BackUpAsFoundTestData = null;
                    }
                }
                // As-left data goes through the same parse, backup-creation, write-back and
                // judgement steps as the as-found data.
                if (AsLeftTestData != null) {
                    JJG882_2004_TestData asLeftData = AsLeftTestData as JJG882_2004_TestData;
                    PressureTransmitterInfo ass = AsLeftTestData.UUTInfo as PressureTransmitterInfo;

                    double temp = Double.NaN;
                    if (double.TryParse(asLeftData.StaticPressureValue.LowerUnderAtmosphereValueStr, out temp)) {
                        asLeftData.StaticPressureValue.LowerUnderAtmosphereValue = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.LowerUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.StaticPressureValue.LowerUnderStaticPressureStr, out temp)) {
                        asLeftData.StaticPressureValue.LowerUnderStaticPressure = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.LowerUnderStaticPressure = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.StaticPressureValue.UpperUnderAtmosphereValueStr, out temp)) {
                        asLeftData.StaticPressureValue.UpperUnderAtmosphereValue = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.UpperUnderAtmosphereValue = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.StaticPressureValue.UpperUnderStaticPressureStr, out temp)) {
                        asLeftData.StaticPressureValue.UpperUnderStaticPressure = temp;
                    }
                    else {
                        asLeftData.StaticPressureValue.UpperUnderStaticPressure = Double.NaN;
                    }
                    if (double.TryParse(asLeftData.ToleranceOfStaticPressureZeroStr, out temp)) {
                        asLeftData.ToleranceOfStaticPressure = temp;
                    }
                    else {
                        asLeftData.ToleranceOfStaticPressure = Double.NaN;
                    }

                    // As with the as-found backup, the final ReferenceDecimalDigits is
                    // UUTDecimalDigits + 1, overriding the value copied from the edited set.
                    if (BackUpAsLeftTestData == null && AsLeftTestData != null) {
                        BackUpAsLeftTestData = new JJG882_2004_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                        BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        BackUpAsLeftTestData.Profile = asLeftData.Profile;
                        BackUpAsLeftTestData.ReferenceDecimalDigits = asLeftData.ReferenceDecimalDigits;
                        BackUpAsLeftTestData.UUTInfo = asLeftData.UUTInfo;
                        BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(ass.Resolution);
                        BackUpAsLeftTestData.ReferenceDecimalDigits = BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }

                    JJG882_2004_TestData backUpasLeftData = BackUpAsLeftTestData as JJG882_2004_TestData;
                    double tempStaticPressure = Double.NaN;
                    if (double.TryParse(StaticPressure, out tempStaticPressure)) {
                        backUpasLeftData.StaticPressure = new Pressure(tempStaticPressure, "MPa");
                    }
                    else {
                        backUpasLeftData.StaticPressure = Pressure.Empty;
                    }
                    asLeftData.StaticPressureValue.StaticPressureValueChangeType = StaticPressureType;
                    backUpasLeftData.StaticPressureValue = asLeftData.StaticPressureValue;
                    backUpasLeftData.ToleranceOfStaticPressure = asLeftData.ToleranceOfStaticPressure;

                    if (backUpasLeftData.StaticPressureValue != null && backUpasLeftData.StaticPressureValue.IsVaildData()) {
                        backUpasLeftData.DoIsPassStaticPressure();
                    }
                    else {
                        backUpasLeftData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else {
                    // Clears the as-left backup when that set was deleted, so the saved result
                    // matches what the editor shows.
                    if (BackUpAsLeftTestData != null && AsLeftTestData == null) {
                        BackUpAsLeftTestData = null;
                    }
                }
            }
            else {
                // Non-JJG mode expects both the edited as-found set and its backup to be present:
                // no backup is created here, and backUpasFoundData is used directly.
                JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
                JJG882_2004_TestData backUpasFoundData = BackUpAsFoundTestData as JJG882_2004_TestData;

                double temp = Double.NaN;
                if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderAtmosphereValueStr, out temp)) {
                    asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = temp;
                }
                else {
                    asFoundData.StaticPressureValue.LowerUnderAtmosphereValue = Double.NaN;
                }
                if (double.TryParse(asFoundData.StaticPressureValue.LowerUnderStaticPressureStr, out temp)) {
                    asFoundData.StaticPressureValue.LowerUnderStaticPressure = temp;
                }
                else {
                    asFoundData.StaticPressureValue.LowerUnderStaticPressure = Double.NaN;
                }
                if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderAtmosphereValueStr, out temp)) {
                    asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = temp;
                }
                else {
                    asFoundData.StaticPressureValue.UpperUnderAtmosphereValue = Double.NaN;
                }
                if (double.TryParse(asFoundData.StaticPressureValue.UpperUnderStaticPressureStr, out temp)) {
                    asFoundData.StaticPressureValue.UpperUnderStaticPressure = temp;
                }
                else {
                    asFoundData.StaticPressureValue.UpperUnderStaticPressure = Double.NaN;
                }
                if (double.TryParse(asFoundData.ToleranceOfStaticPressureZeroStr, out temp)) {
                    asFoundData.ToleranceOfStaticPressure = temp;
                }
                else {
                    asFoundData.ToleranceOfStaticPressure = Double.NaN;
                }
                // Same MPa conversion as in JJG mode, with Pressure.Empty when the text does not
                // parse.
                double tempStaticPressure = Double.NaN;
                if (double.TryParse(StaticPressure, out tempStaticPressure)) {
                    backUpasFoundData.StaticPressure = new Pressure(tempStaticPressure, "MPa");
                }
                else {
                    backUpasFoundData.StaticPressure = Pressure.Empty;
                }
                asFoundData.StaticPressureValue.StaticPressureValueChangeType = StaticPressureType;
                backUpasFoundData.StaticPressureValue = asFoundData.StaticPressureValue;
                backUpasFoundData.ToleranceOfStaticPressure = asFoundData.ToleranceOfStaticPressure;

                // Same final judgement as in JJG mode, stored on the backup without showing any
                // message.
                if(backUpasFoundData.StaticPressureValue != null && backUpasFoundData.StaticPressureValue.IsVaildData()) {
                    backUpasFoundData.DoIsPassStaticPressure();
                }
                else {
                    backUpasFoundData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                }
            }

            // Passes true only after the backups have been updated; Cancel passes false and writes
            // nothing to the backups.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消返回
        /// </summary>
        public override void Cancel() {
            // Nothing is parsed or written back, so the backups keep whatever they held before the
            // editor opened.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        public override void InitializationItem() {
            // JJG mode loads each backup set that exists and sets the matching IsHas flag; the
            // other mode loads only the as-found set.
            if (JJGCalibrationMode) {
                if (BackUpAsFoundTestData != null) {
                    IsHasAsFoundData = true;
                    // The editable set is rebuilt from the backup's BuildData bytes through
                    // TestDataBase.LoadData. Edits go to the rebuilt set until Save writes the
                    // chosen fields back to the backup.
                    byte[] bytes = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(bytes);
                    PressureTransmitterInfo tt = AsFoundTestData.UUTInfo as PressureTransmitterInfo;
                    PressureTransmitterInfo = tt;
                    // When the data is not an electric signal, a localized pressure label is shown
                    // instead of the output signal value.
                    if (PressureTransmitterInfo.IsElectricSignalData) {
                        OutputSignalStr = PressureTransmitterInfo.OutputSignal.ToString();
                    }
                    else {
                        OutputSignalStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE");
                    }
                    OutputUnit = tt.GetOutputSignalUnit();
                    JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
                    StaticPressure = asFoundData.StaticPressureStr;
                    // For an existing value, the list entry with the same ID becomes the
                    // selection. If no entry matches, StaticPressureType keeps whatever it held
                    // before.
                    if (asFoundData.StaticPressureValue != null) {
                        IsNew = false;
                        for (int i = 0; i < StaticPressureTypeList.Count; i++) {
                            if (StaticPressureTypeList[i].ID == asFoundData.StaticPressureValue.StaticPressureValueChangeType.ID) {
                                StaticPressureType = StaticPressureTypeList[i];
                                break;
                            }
                        }
                    }
                    else {
                        // A set without a value gets a fresh one, defaulting to the first type in
                        // the list; with an empty list, the type is left unset on both the value
                        // and the selection.
                        asFoundData.StaticPressureValue = new StaticPressureSetPointData();
                        if (StaticPressureTypeList != null && StaticPressureTypeList.Count > 0) {
                            asFoundData.StaticPressureValue.StaticPressureValueChangeType = StaticPressureTypeList[0];
                            StaticPressureType = StaticPressureTypeList[0];
                        }
                    }
                }
                else {
                    // Without a backup, the editable set is cleared and its flag lowered, so the
                    // new and copy commands have to create it.
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }

                // This runs after the as-found block. When both sets exist,
                // PressureTransmitterInfo, OutputSignalStr, OutputUnit, StaticPressure and
                // StaticPressureType end up taken from the as-left set.
                if (BackUpAsLeftTestData != null) {
                    IsHasAsLeftData = true;
                    byte[] bytes = BackUpAsLeftTestData.BuildData();
                    AsLeftTestData = TestDataBase.LoadData(bytes);
                    PressureTransmitterInfo tt = AsLeftTestData.UUTInfo as PressureTransmitterInfo;
                    PressureTransmitterInfo = tt;
                    if (PressureTransmitterInfo.IsElectricSignalData) {
                        OutputSignalStr = PressureTransmitterInfo.OutputSignal.ToString();
                    }
                    else {
                        OutputSignalStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE");
                    }
                    OutputUnit = tt.GetOutputSignalUnit();
                    JJG882_2004_TestData asLeftData = AsLeftTestData as JJG882_2004_TestData;
                    StaticPressure = asLeftData.StaticPressureStr;
                    if (asLeftData.StaticPressureValue != null) {
                        IsNew = false;
                        for (int i = 0; i < StaticPressureTypeList.Count; i++) {
                            if (StaticPressureTypeList[i].ID == asLeftData.StaticPressureValue.StaticPressureValueChangeType.ID) {
                                StaticPressureType = StaticPressureTypeList[i];
                                break;
                            }
                        }
                    }
                    else {
                        asLeftData.StaticPressureValue = new StaticPressureSetPointData();
                        if (StaticPressureTypeList != null && StaticPressureTypeList.Count > 0) {
                            asLeftData.StaticPressureValue.StaticPressureValueChangeType = StaticPressureTypeList[0];
                            StaticPressureType = StaticPressureTypeList[0];
                        }
                    }
                }
                else {
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }

            }
            else {
                // Only the as-found set is loaded, and IsHasAsFoundData is not touched; when there
                // is no backup, nothing here changes.
                if (BackUpAsFoundTestData != null) {
                    byte[] bytes = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(bytes);
                    PressureTransmitterInfo tt = AsFoundTestData.UUTInfo as PressureTransmitterInfo;
                    PressureTransmitterInfo = tt;
                    if (PressureTransmitterInfo.IsElectricSignalData) {
                        OutputSignalStr = PressureTransmitterInfo.OutputSignal.ToString();
                    }
                    else {
                        OutputSignalStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE");
                    }
                    OutputUnit = tt.GetOutputSignalUnit();
                    JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
                    StaticPressure = asFoundData.StaticPressureStr;
                    // The type is matched by ID exactly as in JJG mode, keeping the prior
                    // selection when no entry matches.
                    if (asFoundData.StaticPressureValue != null) {
                        IsNew = false;
                        for (int i = 0; i < StaticPressureTypeList.Count; i++) {
                            if (StaticPressureTypeList[i].ID == asFoundData.StaticPressureValue.StaticPressureValueChangeType.ID) {
                                StaticPressureType = StaticPressureTypeList[i];
                                break;
                            }
                        }
                    }
                    else {
                        asFoundData.StaticPressureValue = new StaticPressureSetPointData();
                        if (StaticPressureTypeList != null && StaticPressureTypeList.Count > 0) {
                            asFoundData.StaticPressureValue.StaticPressureValueChangeType = StaticPressureTypeList[0];
                            StaticPressureType = StaticPressureTypeList[0];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 验证返回的值
        /// </summary>
        /// <returns></returns>
        public override bool Validate() {
            // Only the backup sets are checked, so unsaved edits have no effect on the result.
            // Each check can only clear the flag, and with neither backup present the method
            // returns true.
            bool judge = true;
            if (BackUpAsFoundTestData != null) {
                PressureGaugeInfo ass = BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;
                // Fails when either bound is NaN, or when either bound is positive and Down is not
                // below Up. For example, Down 0 and Up 1.6 passes, Down 2 and Up 1 fails, and Down
                // -0.1 and Up -0.5 passes this check because neither bound is positive.
                if ((double.IsNaN(ass.Range.Down.P) || double.IsNaN(ass.Range.Up.P)) || ((ass.Range.Down.P > 0 || ass.Range.Up.P > 0) && ass.Range.Down.P >= ass.Range.Up.P)) {
                    judge = false;
                }
                // An empty range fails even when both bounds passed the check above.
                if (ass.Range.IsEmpty()) {
                    judge = false;
                }
                // Resolution and full-scale accuracy must both be numbers; NaN in either fails.
                if (Double.IsNaN(ass.Resolution) || Double.IsNaN(ass.Accuracy.FSPercent)) {
                    judge = false;
                }
            }
            // The as-left backup gets the same range, emptiness, resolution and accuracy checks as
            // the as-found backup.
            if (BackUpAsLeftTestData != null) {
                PressureGaugeInfo ass = BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;
                if ((double.IsNaN(ass.Range.Down.P) || double.IsNaN(ass.Range.Up.P)) || ((ass.Range.Down.P > 0 || ass.Range.Up.P > 0) && ass.Range.Down.P >= ass.Range.Up.P)) {
                    judge = false;
                }
                if (ass.Range.IsEmpty()) {
                    judge = false;
                }
                if (Double.IsNaN(ass.Resolution) || Double.IsNaN(ass.Accuracy.FSPercent)) {
                    judge = false;
                }
            }
            return judge;
        }
        /// <summary>
        /// 创建始测数据
        /// </summary>
        private void NewAsFoundTestData() {
            // The new set takes UUTInfo and Profile from the as-left set, so this command needs
            // AsLeftTestData to exist. The accuracy comes from the global pressure-transmitter
            // settings.
            AsFoundTestData = new JJG882_2004_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            AsFoundTestData.DataType = TestDataType.AsFound;
            PressureTransmitterInfo ass = AsFoundTestData.UUTInfo as PressureTransmitterInfo;
            JJG882_2004_TestData asFoundData = AsFoundTestData as JJG882_2004_TestData;
            // The decimal digits are derived the same way Save derives them for a new backup: the
            // reference digits are always one more than the UUT digits.
            asFoundData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(ass.Resolution);
            asFoundData.ReferenceDecimalDigits = asFoundData.UUTDecimalDigits + 1;
            // An empty set-point object gives Calculate and Save something to parse into. Its
            // change type is left unset here and is filled from StaticPressureType when Save runs.
            asFoundData.StaticPressureValue = new StaticPressureSetPointData();
            IsHasAsFoundData = true;
        }

        /// <summary>
        /// 删除始测数据
        /// </summary>
        private void DeleteAsFoundTestData() {
            // Deleting needs a Yes answer, and it is refused while the as-left set is absent, so
            // at least one set always remains.
            bool isDelete = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (isDelete) {
                if (AsLeftTestData == null) {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else {
                    // Only the editable set is cleared here; the backup is cleared by Save when it
                    // finds AsFoundTestData null.
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }
            }
        }

        /// <summary>
        /// 末测数据复制为始测数据
        /// </summary>
        private void CopyAsLeftToAsFoundTestData() {
            if (AsLeftTestData != null) {
                // The copy is made through a BuildData and LoadData round trip. Whatever DataType
                // the bytes carry is what the new as-found set gets, since none is assigned here.
                byte[] bytes = AsLeftTestData.BuildData();
                AsFoundTestData = TestDataBase.LoadData(bytes);
                IsHasAsFoundData = true;
            }
            else {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }
        /// <summary>
        /// 创建末测数据
        /// </summary>
        private void NewAsLeftTestData() {
            // 除前程数据获取不一样，其他都一样
            AsLeftTestData = new JJG882_2004_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            // This set is marked AsLeft explicitly because the constructor does not receive the
            // data type.
            AsLeftTestData.DataType = TestDataType.AsLeft;
            PressureTransmitterInfo ass = AsLeftTestData.UUTInfo as PressureTransmitterInfo;
            JJG882_2004_TestData asLeftData = AsLeftTestData as JJG882_2004_TestData;
            // As for a new as-found set, the reference digits are set one above the UUT digits
            // derived from Resolution.
            asLeftData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(ass.Resolution);
            asLeftData.ReferenceDecimalDigits = asLeftData.UUTDecimalDigits + 1;

            // The set-point object starts empty, and its change type is filled by Save from the
            // current selection.
            asLeftData.StaticPressureValue = new StaticPressureSetPointData();
            IsHasAsLeftData = true;
        }
        /// <summary>
        /// 删除末测数据
        /// </summary>
        private void DeleteAsLeftTestData() {
            // This is the mirror of DeleteAsFoundTestData: it confirms first, then refuses while
            // the as-found set is absent.
            bool isDelete = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (isDelete) {
                if (AsFoundTestData == null) {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else {
                    // The as-left backup stays intact until Save runs and finds this set null.
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }
            }
        }

        /// <summary>
        /// 始测数据复制为末测数据
        /// </summary>
        private void CopyAsFoundToAsLeftTestData() {
            if (AsFoundTestData != null) {
                // Like CopyAsLeftToAsFoundTestData, the copy goes through the byte round trip
                // without assigning a DataType.
                byte[] bytes = AsFoundTestData.BuildData();
                AsLeftTestData = TestDataBase.LoadData(bytes);
                IsHasAsLeftData = true;
            }
            else {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }

        /// <summary>
        /// 静压类型选择改变事件
        /// </summary>
        private void StaticPressureTypeSelectedChanged() {
            // IsRangeValueChange is true only when the selection equals
            // StaticPressureType.RangeValueChange; any other selection, including none, makes it
            // false.
            if (StaticPressureType == StaticPressureType.RangeValueChange)
                IsRangeValueChange = true;
            else
                IsRangeValueChange = false;
        }
    }
}
