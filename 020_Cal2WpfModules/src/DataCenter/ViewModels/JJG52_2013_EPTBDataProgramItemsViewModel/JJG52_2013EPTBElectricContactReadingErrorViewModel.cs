/*
 * Backs the editing dialog for the electric-contact reading-error item of a pressure-gauge record,
 * which holds an as-found and an as-left dataset. InitializationItem builds working datasets from
 * the backup datasets by serializing each backup with BuildData and loading the bytes back. When a
 * dataset has no set-point rows, it generates them from the electric-contact calibration profile.
 * The commands let the user create, delete or copy either dataset, edit the profile, and run
 * Calculate, which parses the typed switching values and reports a qualified or unqualified
 * verdict. Save parses the text again, points each backup at the working rows and profile,
 * recomputes the backup and asks the host to close, while Validate checks the gauge info held by
 * the backups. When JJGCalibrationMode is true both datasets are handled; otherwise only the
 * as-found pair is used.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Cal2DomainModel= Cal2.DomainModel;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_EPTBDataProgramItemsViewModel
{
    /// <summary>
    /// JJG52_2013EPTBElectricContactReadingErrorViewModel
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG52_2013_EPTBElectricContactReadingErrorViewModel")]
    public class JJG52_2013EPTBElectricContactReadingErrorViewModel : TestItemViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Key of the view shown for this view model; it is set once in the constructor and exposed
        /// only through the read-only View property.
        /// </summary>
        private string _View;
        /// <summary>
        /// Gauge info of the most recently loaded dataset. InitializationItem sets it from AsFound
        /// and then from AsLeft, so when both exist it ends as the AsLeft gauge info;
        /// NewECalibrationProfile reads its Range and adjust type.
        /// </summary>
        private PressureGaugeInfo _PressureGaugeInfo;
        /// <summary>
        /// True when InitializationItem found no set-point rows in a dataset and generated them
        /// from the profile; with both datasets loaded, the AsLeft outcome is the one that remains.
        /// </summary>
        private bool _IsNew;
        /// <summary>
        /// Set true when an AsFound dataset is loaded, created or copied in, and false when it is
        /// deleted or, in JJG mode, when no AsFound backup exists.
        /// </summary>
        private bool _IsHasAsFoundData;
        /// <summary>
        /// Same rule as the AsFound flag, applied to the AsLeft dataset.
        /// </summary>
        private bool _IsHasAsLeftData;
        /// <summary>
        /// Profile object that NewECalibrationProfile edits; InitializationItem points it at the
        /// loaded dataset's profile, and the AsLeft profile wins when both datasets exist.
        /// </summary>
        private CalibrationProfileBase _Profile;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// 界面
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// 压力表信息
        /// </summary>
        public PressureGaugeInfo PressureGaugeInfo
        {
            get { return _PressureGaugeInfo; }
            // The setter goes through SetPropertyValue with the property named by the lambda, like
            // every other bindable property here, so a replacement made in InitializationItem is
            // reported under PressureGaugeInfo.
            set { SetPropertyValue(ref _PressureGaugeInfo, value, () => PressureGaugeInfo); }
        }

        /// <summary>
        /// 是否新建
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, () => IsNew); }
        }

        /// <summary>
        /// 是否含有AsFound数据
        /// </summary>
        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set { SetPropertyValue(ref _IsHasAsFoundData, value, () => IsHasAsFoundData); }
        }

        /// <summary>
        /// 是否含有AsLeft数据
        /// </summary>
        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set { SetPropertyValue(ref _IsHasAsLeftData, value, () => IsHasAsLeftData); }
        }

        /// <summary>
        /// No null check on set: NewECalibrationProfile creates an electric-contact profile itself
        /// whenever this is still null.
        /// </summary>
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { SetPropertyValue(ref _Profile, value, () => Profile); }
        }

        /// <summary>
        /// 计算
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }

        /// <summary>
        /// 编辑电接点校准方案
        /// </summary>
        public IDelegateCommand NewECalibrationProfileCommand { get; private set; }

        /// <summary>
        /// 新建AsFound测试数据
        /// </summary>
        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// 拷贝AsLeft数据到AsFound数据
        /// </summary>
        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// 新建AsLeft测试数据
        /// </summary>
        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// 拷贝AsFound数据到AsLeft数据
        /// </summary>
        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// 删除AsFound数据
        /// </summary>
        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// 删除AsLeft数据
        /// </summary>
        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        #endregion Public Properties

        #region Dependency Object

        /// <summary>
        /// dialog服务
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion Dependency Object

        #region Construction

        /// <summary>
        /// 构造
        /// </summary>
        public JJG52_2013EPTBElectricContactReadingErrorViewModel()
        {
            // Every command below is created once here and never replaced, since their setters are
            // private and only this constructor assigns them.
            _View = "Cal2UI_PressureDataProgram_JJG52_2013EPTBElectricContactReadingErrorView";
            CalculateCommand = new DelegateCommand(Calculate);
            NewECalibrationProfileCommand = new DelegateCommand(NewECalibrationProfile);
            NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }
        #endregion
        #region Events

        /// <summary>
        /// 计算
        /// </summary>
        private void Calculate()
        {
            // JJG mode evaluates AsFound and then AsLeft, each only if present; the else branch
            // evaluates AsFound alone and shows its verdict directly.
            if (JJGCalibrationMode == true)
            {
                // Both results start as passing, so a dataset that is absent never makes the
                // combined verdict unqualified.
                bool beforeAdjustResult = true;
                string beforeAdjustInfo = string.Empty;
                bool afterAdjustResult = true;
                string afterAdjustInfo = string.Empty;
                // AsFound is handled first; if its rows are incomplete the method returns before
                // AsLeft is parsed or calculated.
                if (AsFoundTestData != null)
                {
                    // The as cast gives the same object typed as JJG52_2013_TestIemData, which
                    // exposes the electric-contact rows and their calculation methods.
                    JJG52_2013_TestIemData data = AsFoundTestData as JJG52_2013_TestIemData;
                    // Turns each row's typed text into the numeric fields the calculation uses.
                    // Text that double.TryParse rejects under the current culture, such as "1.2x",
                    // becomes NaN, so a number from an earlier parse never survives a later bad
                    // entry.
                    for (int count = 0; count < data.ElectricContactPressureData.Count; count++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(data.ElectricContactPressureData[count].AscSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].AscSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].AscSwitchingValue = double.NaN;
                        // The descending switching value is parsed independently, so one row can
                        // have a valid ascending value and a NaN descending value.
                        if (double.TryParse(data.ElectricContactPressureData[count].DescSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].DescSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].DescSwitchingValue = double.NaN;
                    }
                    // Set points are calculated only when IsValidElectricContactPressureData
                    // accepts every row; the returned text is kept for the unqualified message.
                    if (data.IsValidElectricContactPressureData())
                    {
                        beforeAdjustInfo = data.CalculateAllElectricContactSetpoints();
                        // The pass/fail verdict is read from the status that
                        // CalculateAllElectricContactSetpoints leaves on the dataset, not from its
                        // returned text.
                        if (data.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            beforeAdjustResult = false;
                        }
                    }
                    else
                    {
                        // Incomplete rows: the user is told, the item is marked InCalibration and
                        // both maxima become NaN so no earlier result stays visible, then the
                        // method stops without any verdict message.
                        ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        data.TestItemOfElectricContactReadingError
                         = CalibrationRecordTestItemStatus.InCalibration;
                        data.MaxElectricContactDifferentialGap = Double.NaN;
                        data.MaxElectricContactSetPointDeviation = Double.NaN;
                        return;
                    }
                }
                // AsLeft follows the same parse, validate and calculate steps, storing its outcome
                // in afterAdjustResult and afterAdjustInfo.
                if (AsLeftTestData != null)
                {
                    JJG52_2013_TestIemData data = AsLeftTestData as JJG52_2013_TestIemData;
                    // Parsing is repeated on the AsLeft rows because each dataset owns its own row
                    // collection here.
                    for (int count = 0; count < data.ElectricContactPressureData.Count; count++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(data.ElectricContactPressureData[count].AscSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].AscSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].AscSwitchingValue = double.NaN;
                        if (double.TryParse(data.ElectricContactPressureData[count].DescSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].DescSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].DescSwitchingValue = double.NaN;
                    }
                    if (data.IsValidElectricContactPressureData())
                    {
                        afterAdjustInfo = data.CalculateAllElectricContactSetpoints();
                        if (data.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.Pass)
                        {
                            afterAdjustResult = false;
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        data.TestItemOfElectricContactReadingError
                         = CalibrationRecordTestItemStatus.InCalibration;
                        data.MaxElectricContactDifferentialGap = Double.NaN;
                        data.MaxElectricContactSetPointDeviation = Double.NaN;
                        // Returning here also skips the verdict message, even when AsFound was
                        // calculated successfully above.
                        return;
                    }
                }

                // The message is built only from failing datasets. For example, AsFound passing
                // and AsLeft failing gives the AsLeft label, a colon, a line break and the AsLeft
                // info; if both pass the message stays empty.
                string msg = string.Empty;
                if (!beforeAdjustResult)
                    msg += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" +
                        beforeAdjustInfo;

                if (!afterAdjustResult)
                    msg += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + afterAdjustInfo;

                // An empty message means every present dataset passed, so the qualified text is
                // shown; otherwise the unqualified text is followed by a line break and the
                // collected details.
                if (string.IsNullOrEmpty(msg))
                {
                    ACalMessageBox.ShowInfo(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + msg);
                }
            }
            else
            {
                // Outside JJG mode, AsFoundTestData must be a JJG52_2013_TestIemData, because it
                // is used without a null check.
                bool beforeAdjustResult = true;
                string beforeAdjustInfo = string.Empty;
                JJG52_2013_TestIemData data = AsFoundTestData as JJG52_2013_TestIemData;
                for (int count = 0; count < data.ElectricContactPressureData.Count; count++)
                {
                    double value = double.NaN;
                    if (double.TryParse(data.ElectricContactPressureData[count].AscSwitchingValueStr, out value))
                        data.ElectricContactPressureData[count].AscSwitchingValue = value;
                    else
                        data.ElectricContactPressureData[count].AscSwitchingValue = double.NaN;
                    if (double.TryParse(data.ElectricContactPressureData[count].DescSwitchingValueStr, out value))
                        data.ElectricContactPressureData[count].DescSwitchingValue = value;
                    else
                        data.ElectricContactPressureData[count].DescSwitchingValue = double.NaN;
                }
                // Unlike the JJG branch, the verdict is shown right inside the valid branch, with
                // the calculation text appended when the status is not Pass.
                if (data.IsValidElectricContactPressureData())
                {
                    beforeAdjustInfo = data.CalculateAllElectricContactSetpoints();
                    if (data.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.Pass)
                    {
                        beforeAdjustResult = false;
                    }
                    if (beforeAdjustResult)
                        ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    else
                        ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED")
                        + "\r\n" + beforeAdjustInfo);
                }
                else
                {
                    // Incomplete rows get the same reset as in JJG mode: an information message,
                    // InCalibration status and NaN maxima.
                    ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                    data.TestItemOfElectricContactReadingError
                        = CalibrationRecordTestItemStatus.InCalibration;
                    data.MaxElectricContactDifferentialGap = Double.NaN;
                    data.MaxElectricContactSetPointDeviation = Double.NaN;
                }
            }
        }

        /// <summary>
        /// Commits the working datasets into their backups. For each dataset it re-parses the text,
        /// creates a backup if needed, shares the rows and profile with the backup and recomputes
        /// it, then requests closing with a positive result.
        /// </summary>
        public override void Save()
        {
            // In JJG mode each side is committed separately, and a side the user removed in this
            // dialog also has its backup cleared.
            if (JJGCalibrationMode == true)
            {
                if (AsFoundTestData != null)
                {
                    JJG52_2013_TestIemData data = AsFoundTestData as JJG52_2013_TestIemData;
                    // Gauge info cast to the electric-contact type; its Resolution is read only
                    // when a new backup has to be created below.
                    var UUTInfo = AsFoundTestData.UUTInfo as ElectricContactPressureGaugeInfo;

                    // The text is parsed again so the numeric fields match what is typed even when
                    // Calculate was not run before saving.
                    for (int count = 0; count < data.ElectricContactPressureData.Count; count++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(data.ElectricContactPressureData[count].AscSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].AscSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].AscSwitchingValue = double.NaN;
                        if (double.TryParse(data.ElectricContactPressureData[count].DescSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].DescSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].DescSwitchingValue = double.NaN;
                    }

                    // A backup is created the first time a dataset is saved without one, for
                    // example after NewAsFoundTestData or a copy made while no AsFound backup
                    // existed.
                    if (BackUpAsFoundTestData == null && AsFoundTestData != null)
                    {
                        // The new backup takes the working UUT info and profile plus the dial
                        // gauge accuracy from GlobalParam, and is tagged as AsFound.
                        BackUpAsFoundTestData = new JJG52_2013_TestIemData(AsFoundTestData.UUTInfo,
                            AsFoundTestData.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                        BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        BackUpAsFoundTestData.ReferenceDecimalDigits = data.ReferenceDecimalDigits;
                        BackUpAsFoundTestData.UUTInfo = data.UUTInfo;
                        // UUTDecimalDigits comes from Resolution times DefaultEstimatedAccuracy,
                        // and ReferenceDecimalDigits ends one higher, replacing the value copied
                        // from data two lines earlier; for example, 2 UUT digits give 3 reference
                        // digits.
                        BackUpAsFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(UUTInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                        BackUpAsFoundTestData.ReferenceDecimalDigits = BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }
                    // From here on the backup and the working data refer to the same row
                    // collection and profile objects, so the recalculation below writes into rows
                    // that the working copy also holds.
                    JJG52_2013_TestIemData bdata = BackUpAsFoundTestData as JJG52_2013_TestIemData;
                    bdata.ElectricContactPressureData = data.ElectricContactPressureData;
                    bdata.Profile = data.Profile;
                    // Invalid rows do not block the save; the backup is just left marked
                    // InCalibration.
                    if (bdata.IsValidElectricContactPressureData())
                    {
                        bdata.CalculateAllElectricContactSetpoints();
                    }
                    else
                    {
                        bdata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // AsFound was deleted in this dialog, so its backup is dropped as well; a
                    // later InitializationItem then finds no AsFound data and clears
                    // IsHasAsFoundData.
                    if (BackUpAsFoundTestData != null && AsFoundTestData == null)
                    {
                        BackUpAsFoundTestData = null;
                    }
                }
                // AsLeft is committed by the same steps, with a newly created backup tagged
                // AsLeft.
                if (AsLeftTestData != null)
                {
                    JJG52_2013_TestIemData data = AsLeftTestData as JJG52_2013_TestIemData;
                    // As on the AsFound side, this cast supplies the Resolution used only when a
                    // new AsLeft backup is built.
                    var UUTInfo = AsLeftTestData.UUTInfo as ElectricContactPressureGaugeInfo;
                    for (int count = 0; count < data.ElectricContactPressureData.Count; count++)
                    {
                        double value = double.NaN;
                        if (double.TryParse(data.ElectricContactPressureData[count].AscSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].AscSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].AscSwitchingValue = double.NaN;
                        if (double.TryParse(data.ElectricContactPressureData[count].DescSwitchingValueStr, out value))
                            data.ElectricContactPressureData[count].DescSwitchingValue = value;
                        else
                            data.ElectricContactPressureData[count].DescSwitchingValue = double.NaN;
                    }

                    // The AsLeft backup is created only when missing; an existing backup keeps its
                    // digit counts and only receives the new rows and profile.
                    if (BackUpAsLeftTestData == null && AsLeftTestData != null)
                    {
                        BackUpAsLeftTestData = new JJG52_2013_TestIemData(AsLeftTestData.UUTInfo,
                            AsLeftTestData.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                        BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        BackUpAsLeftTestData.ReferenceDecimalDigits = data.ReferenceDecimalDigits;
                        BackUpAsLeftTestData.UUTInfo = data.UUTInfo;
                        BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(UUTInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                        BackUpAsLeftTestData.ReferenceDecimalDigits = BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }
                    JJG52_2013_TestIemData bdata = BackUpAsLeftTestData as JJG52_2013_TestIemData;
                    // The AsLeft backup now shares the working row collection, so its results and
                    // the on-screen rows are the same objects.
                    bdata.ElectricContactPressureData = data.ElectricContactPressureData;
                    BackUpAsLeftTestData.Profile = data.Profile;
                    if (bdata.IsValidElectricContactPressureData())
                    {
                        bdata.CalculateAllElectricContactSetpoints();
                    }
                    else
                    {
                        // As on the AsFound side, an incomplete AsLeft table is saved with
                        // InCalibration status rather than rejected.
                        bdata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // AsLeft was deleted in this dialog, so the AsLeft backup is cleared too.
                    if (BackUpAsLeftTestData != null && AsLeftTestData == null)
                    {
                        BackUpAsLeftTestData = null;
                    }
                }
            }
            else
            {
                // Outside JJG mode only the AsFound pair is committed. Both the working copy and
                // its backup are used directly, so InitializationItem must have loaded AsFound
                // from an existing backup.
                JJG52_2013_TestIemData data = AsFoundTestData as JJG52_2013_TestIemData;
                JJG52_2013_TestIemData bdata = BackUpAsFoundTestData as JJG52_2013_TestIemData;
                for (int count = 0; count < data.ElectricContactPressureData.Count; count++)
                {
                    double value = double.NaN;
                    if (double.TryParse(data.ElectricContactPressureData[count].AscSwitchingValueStr, out value))
                        data.ElectricContactPressureData[count].AscSwitchingValue = value;
                    else
                        data.ElectricContactPressureData[count].AscSwitchingValue = double.NaN;
                    if (double.TryParse(data.ElectricContactPressureData[count].DescSwitchingValueStr, out value))
                        data.ElectricContactPressureData[count].DescSwitchingValue = value;
                    else
                        data.ElectricContactPressureData[count].DescSwitchingValue = double.NaN;
                }
                // The backup takes over the working row collection and profile, the same sharing
                // used in JJG mode.
                bdata.ElectricContactPressureData = data.ElectricContactPressureData;
                bdata.Profile = data.Profile;
                if (bdata.IsValidElectricContactPressureData())
                {
                    bdata.CalculateAllElectricContactSetpoints();
                }
                else
                {
                    bdata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }

            // Closing is requested after the commit whether or not the rows were valid; Save
            // passes true here, while Cancel passes false.
            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Writes nothing to the backups; it only requests closing with false, the counterpart
            // of Save's true.
            RaiseCloseRequest(false);
        }

        private void NewECalibrationProfile()
        {
            // Creates an electric-contact profile when none is loaded; otherwise the existing
            // profile object is edited in place.
            if (Profile == null)
            {
                Profile = new ElectricContactPressureGaugeCalibrationProfile();
            }
            // The profile is treated as an ElectricContactPressureGaugeCalibrationProfile from
            // here on, which holds for the profiles created in this class.
            var profile = Profile as ElectricContactPressureGaugeCalibrationProfile;
            // PressureGaugeInfo must already be set, as InitializationItem does. Range and adjust
            // type are written before the dialog opens, so these writes stay on the profile even
            // if the dialog is cancelled.
            profile.Range = PressureGaugeInfo.Range;
            if (PressureGaugeInfo is ElectricContactPressureGaugeInfo)
                profile.ElectricContactAdjustType = (PressureGaugeInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
            // A point count of 0 gets the default of 3 set points, or 2 for ThreeAdjustment, whose
            // rows pair each lower point with an upper-limit point.
            if (profile.ElectricContactSetPointNumber == 0)
            {
                profile.ElectricContactSetPointNumber = 3;
                if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                     profile.ElectricContactSetPointNumber = 2;
            }

            // JJG mode edits the AsLeft profile when AsLeft exists and then mirrors it into
            // AsFound; without AsLeft, only AsFound is edited.
            if (JJGCalibrationMode == true)
            {
                if (AsLeftTestData != null)
                {
                    NewECalibrationProfileViewModel vm = new NewECalibrationProfileViewModel(
                       profile, false, null);
                    // The edited profile is applied only for a result of true; false or null
                    // leaves both datasets untouched.
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewECalibrationProfileView", vm);
                    if (result == true)
                    {
                        // The AsLeft dataset takes the profile returned by the dialog view model
                        // rather than the local profile variable.
                        AsLeftTestData.Profile = vm.Profile;
                        JJG52_2013_TestIemData lmtdata = AsLeftTestData as JJG52_2013_TestIemData;
                        // Results calculated against the old profile are discarded by setting
                        // InCalibration and NaN maxima; an item that is still NotCalibration keeps
                        // that status.
                        if (lmtdata.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            lmtdata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            lmtdata.MaxElectricContactDifferentialGap = double.NaN;
                            lmtdata.MaxElectricContactSetPointDeviation = double.NaN;
                        }

                        if (AsFoundTestData != null)
                        {
                            // AsFound is kept in step with AsLeft: it receives the same returned
                            // profile.
                            AsFoundTestData.Profile = vm.Profile;
                            JJG52_2013_TestIemData ldata = AsFoundTestData as JJG52_2013_TestIemData;
                            // AsFound's rows are replaced by a new collection holding the Clone
                            // result of each AsLeft row, in the same order; the AsLeft rows are
                            // left as they are.
                            ldata.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                            for (int i = 0; i < lmtdata.ElectricContactPressureData.Count; i++)
                            {
                                ElectricContactPressureGaugeSetPointData nmtdata = lmtdata.ElectricContactPressureData[i].Clone() as ElectricContactPressureGaugeSetPointData;
                                ldata.ElectricContactPressureData.Add(nmtdata);
                            }
                            // The AsFound item gets the same stale-result reset, again skipped
                            // when it is NotCalibration.
                            if (ldata.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                ldata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                                ldata.MaxElectricContactDifferentialGap = double.NaN;
                                ldata.MaxElectricContactSetPointDeviation = double.NaN;
                            }
                        }
                    }
                }
                else
                {
                    // No AsLeft in JJG mode, so the profile goes to AsFound, which is used
                    // directly. This relies on at least one dataset existing, which both delete
                    // commands enforce.
                    NewECalibrationProfileViewModel vm = new NewECalibrationProfileViewModel(
                        profile, false, null);
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewECalibrationProfileView", vm);
                    if (result == true)
                    {
                        // Only AsFound's profile changes here; its rows are not rebuilt from the
                        // new profile.
                        AsFoundTestData.Profile = vm.Profile;
                        JJG52_2013_TestIemData ldata = AsFoundTestData as JJG52_2013_TestIemData;
                        if (ldata.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            ldata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            ldata.MaxElectricContactDifferentialGap = double.NaN;
                            ldata.MaxElectricContactSetPointDeviation = double.NaN;
                        }
                    }
                }
            }
            else
            {
                // Outside JJG mode the edit always targets AsFound, with the same reset of stale
                // results.
                NewECalibrationProfileViewModel vm = new NewECalibrationProfileViewModel(
                    profile, false, null);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewECalibrationProfileView", vm);
                if (result == true)
                {
                    // As in JJG mode, AsFound takes the profile that the dialog view model
                    // returns.
                    AsFoundTestData.Profile = vm.Profile;
                    JJG52_2013_TestIemData ldata = AsFoundTestData as JJG52_2013_TestIemData;
                    if (ldata.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        ldata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        ldata.MaxElectricContactDifferentialGap = double.NaN;
                        ldata.MaxElectricContactSetPointDeviation = double.NaN;
                    }
                }
            }
        }
        #endregion
        #region 公用方法
        /// <summary>
        /// Checks the gauge info stored on each existing backup. Every failed check clears isValid,
        /// and there is no early return, so all checks run.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = true;

            if (BackUpAsFoundTestData != null)
            {
                PressureGaugeInfo uutInfo = BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;
                // Range rule: both ends must be numbers, and either both ends are at or below zero
                // or Down is below Up. For example, 0 to 1.6 passes, -0.1 to 0 passes, 1.0 to 0.6
                // fails and NaN to 1.6 fails.
                if (!(!double.IsNaN(uutInfo.Range.Down.P) && !double.IsNaN(uutInfo.Range.Up.P)) || !((uutInfo.Range.Down.P <= 0 && uutInfo.Range.Up.P <= 0) ||
                    (uutInfo.Range.Down.P < uutInfo.Range.Up.P)))
                    isValid = false;
                // IsEmpty is checked separately, so a range that passes the rule above, such as 0
                // to 0, can still be rejected if IsEmpty reports it empty.
                if (uutInfo.Range.IsEmpty())
                    isValid = false;
                // A NaN resolution or full-scale accuracy percentage also fails, since both feed
                // the digit counts derived when rows and backups are built.
                if (double.IsNaN(uutInfo.Resolution) || double.IsNaN(uutInfo.Accuracy.FSPercent))
                    isValid = false;
            }

            // The AsLeft backup gets the same three checks; a backup that is absent is skipped
            // rather than counted as a failure.
            if (BackUpAsLeftTestData != null)
            {
                PressureGaugeInfo uutInfo = BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;
                if (!(!double.IsNaN(uutInfo.Range.Down.P) && !double.IsNaN(uutInfo.Range.Up.P)) || !((uutInfo.Range.Down.P <= 0 && uutInfo.Range.Up.P <= 0) ||
                    (uutInfo.Range.Down.P < uutInfo.Range.Up.P)))
                    isValid = false;
                if (uutInfo.Range.IsEmpty())
                    isValid = false;
                if (double.IsNaN(uutInfo.Resolution) || double.IsNaN(uutInfo.Accuracy.FSPercent))
                    isValid = false;
            }

            return isValid;
        }
        #endregion
        #region Fill Datas

        /// <summary>
        /// 数据初始化
        /// </summary>
        public override void InitializationItem()
        {
            // JJG mode loads both backups into working datasets and sets the presence flags; the
            // else branch loads AsFound only and leaves the flags unchanged.
            if (JJGCalibrationMode == true)
            {
                if (BackUpAsFoundTestData != null)
                {
                    IsHasAsFoundData = true;
                    // The working dataset is produced by serializing the backup with BuildData and
                    // loading the bytes with TestDataBase.LoadData, instead of assigning the
                    // backup itself; Save later points the backup at the edited rows.
                    byte[] buffer = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(buffer);
                    PressureGaugeInfo uutInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    PressureGaugeInfo = uutInfo;
                    JJG52_2013_TestIemData testItemData = AsFoundTestData as JJG52_2013_TestIemData;
                    // Tolerances are refreshed before the rows are validated or calculated.
                    testItemData.CalculateToleranceOfElectricContactPressureData();
                    // Stored rows are recalculated only when valid; invalid stored rows are shown
                    // as loaded, without a fresh result.
                    if (testItemData.ElectricContactPressureData != null && testItemData.ElectricContactPressureData.Count > 0)
                    {
                        IsNew = false;
                        if (testItemData.IsValidElectricContactPressureData())
                        {
                            testItemData.CalculateAllElectricContactSetpoints();
                        }
                    }
                    else
                    {
                        // No rows yet, so they are built from the profile, with a default profile
                        // created if the dataset has none.
                        IsNew = true;
                        if (testItemData.Profile == null)
                        {
                            // The new default profile has 3 points; it switches to ThreeAdjustment
                            // with 2 points when the gauge is an electric-contact gauge of that
                            // type.
                            testItemData.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                            var profile = testItemData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                            profile.ElectricContactSetPointNumber = 3;
                            if (uutInfo is ElectricContactPressureGaugeInfo)
                            {
                                var euutInfo = uutInfo as ElectricContactPressureGaugeInfo;
                                if (euutInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                                {
                                    profile.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                                    profile.ElectricContactSetPointNumber = 2;
                                } 
                            }
                        }
                        var profile1 = testItemData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                        // The profile's Range always follows the gauge range here, and a zero
                        // point count gets the same default as above before
                        // AutoDivideElectricContactSetPoints fills the set-point lists.
                        profile1.Range = uutInfo.Range;
                        if (profile1.ElectricContactSetPointNumber == 0)
                        {
                            profile1.ElectricContactSetPointNumber = 3;
                            if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                                profile1.ElectricContactSetPointNumber = 2;
                        }
                        profile1.AutoDivideElectricContactSetPoints();
                        // Rows are built per index up to the point count, and the bounds checks
                        // skip indexes a list lacks. ThreeAdjustment with 2 points and 2 entries
                        // in each list gives lower 0 (no. 1), upper 0 (no. 2), lower 1 (no. 3),
                        // upper 1 (no. 4); 3 points with only 1 lower entry gives one row.
                        testItemData.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                        int temp = 0;
                        for (int count = 0; count < profile1.ElectricContactSetPointNumber; count++)
                        {
                            if(profile1.ElectricContactSetPoints.Count -1 >= count)
                            {
                                var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                                {
                                    TestData = AsFoundTestData,
                                    CalibrationPoint = profile1.ElectricContactSetPoints[count],
                                    SequenceNumber = ++temp,
                                };
                                testItemData.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                            }

                            // Upper-limit rows exist only for ThreeAdjustment, and each one
                            // follows the lower row of the same index.
                            if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                            {
                                if (profile1.ElectricContactUpperLimitSetPoints.Count - 1 >= count)
                                {
                                    var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                                    {
                                        TestData = AsFoundTestData,
                                        CalibrationPoint = profile1.ElectricContactUpperLimitSetPoints[count],
                                        SequenceNumber = ++temp,
                                    };
                                    testItemData.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                                }
                            }
                        }
                    }
                    // Profile is set after the rows are built, so it points at the profile they
                    // came from; when an AsLeft backup exists, the block below overwrites it.
                    Profile = AsFoundTestData.Profile;
                }
                else
                {
                    // With no AsFound backup, the working AsFound is cleared so the view starts
                    // without an AsFound dataset.
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }

                // AsLeft is loaded the same way and, when present, leaves its own gauge info,
                // IsNew and Profile as the final values.
                if (BackUpAsLeftTestData != null)
                {
                    IsHasAsLeftData = true;
                    byte[] buffer = BackUpAsLeftTestData.BuildData();
                    AsLeftTestData = TestDataBase.LoadData(buffer);
                    PressureGaugeInfo uutInfo = AsLeftTestData.UUTInfo as PressureGaugeInfo;
                    PressureGaugeInfo = uutInfo;
                    JJG52_2013_TestIemData testItemData = AsLeftTestData as JJG52_2013_TestIemData;
                    // As-left follows the same rules as as-found, except that each row gets a
                    // digit count.
                    testItemData.CalculateToleranceOfElectricContactPressureData();
                    if (testItemData.ElectricContactPressureData != null && testItemData.ElectricContactPressureData.Count > 0)
                    {
                        IsNew = false;
                        if (testItemData.IsValidElectricContactPressureData())
                        {
                            testItemData.CalculateAllElectricContactSetpoints();
                        }
                    }
                    else
                    {
                        IsNew = true;
                        if (testItemData.Profile == null)
                        {
                            testItemData.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                            var profile = testItemData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                            profile.ElectricContactSetPointNumber = 3;
                            if (uutInfo is ElectricContactPressureGaugeInfo)
                            {
                                var euutInfo = uutInfo as ElectricContactPressureGaugeInfo;
                                if (euutInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                                {
                                    profile.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                                    profile.ElectricContactSetPointNumber = 2;
                                }
                            }
                        }
                        var profile1 = testItemData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                        profile1.Range = uutInfo.Range;
                        if (profile1.ElectricContactSetPointNumber == 0)
                        {
                            profile1.ElectricContactSetPointNumber = 3;
                            if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                                profile1.ElectricContactSetPointNumber = 2;
                        }
                        profile1.AutoDivideElectricContactSetPoints();
                        testItemData.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                        int temp = 0;
                        for (int count = 0; count < profile1.ElectricContactSetPointNumber; count++)
                        {
                            if (profile1.ElectricContactSetPoints.Count - 1 >= count)
                            {
                                // DataDigits comes from Resolution × FSPercent × 0.01; for
                                // example, a resolution of 0.02 and 1.6 % pass 0.00032 to
                                // GetDataDigits.
                                var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                                {
                                    TestData = AsLeftTestData,
                                    CalibrationPoint = profile1.ElectricContactSetPoints[count],
                                    SequenceNumber = ++temp,
                                    DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                                };
                                testItemData.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                            }
                            if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                            {
                                if (profile1.ElectricContactUpperLimitSetPoints.Count - 1 >= count)
                                {
                                    var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                                    {
                                        TestData = AsLeftTestData,
                                        CalibrationPoint = profile1.ElectricContactUpperLimitSetPoints[count],
                                        SequenceNumber = ++temp,
                                        DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                                    };
                                    testItemData.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                                }
                            }
                        }
                    }
                    // With AsLeft loaded, the profile NewECalibrationProfile edits is the AsLeft
                    // one.
                    Profile = AsLeftTestData.Profile;
                }
                else
                {
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }
            }
            else
            {
                // Outside JJG mode only the AsFound backup is loaded, by the same steps.
                // IsHasAsFoundData is not touched, and a missing backup leaves AsFoundTestData as
                // it was.
                if (BackUpAsFoundTestData != null)
                {
                    byte[] buffer = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(buffer);
                    PressureGaugeInfo uutInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    PressureGaugeInfo = uutInfo;
                    JJG52_2013_TestIemData testItemData = AsFoundTestData as JJG52_2013_TestIemData;
                    testItemData.CalculateToleranceOfElectricContactPressureData();
                    if (testItemData.ElectricContactPressureData != null && testItemData.ElectricContactPressureData.Count > 0)
                    {
                        IsNew = false;
                        if (testItemData.IsValidElectricContactPressureData())
                        {
                            testItemData.CalculateAllElectricContactSetpoints();
                        }
                    }
                    else
                    {
                        IsNew = true;
                        if (testItemData.Profile == null)
                        {
                            testItemData.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                            var profile = testItemData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                            profile.ElectricContactSetPointNumber = 3;
                            if (uutInfo is ElectricContactPressureGaugeInfo)
                            {
                                var euutInfo = uutInfo as ElectricContactPressureGaugeInfo;
                                if (euutInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                                {
                                    profile.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                                    profile.ElectricContactSetPointNumber = 2;
                                }
                            }
                        }
                        var profile1 = testItemData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                        profile1.Range = uutInfo.Range;
                        if (profile1.ElectricContactSetPointNumber == 0)
                        {
                            profile1.ElectricContactSetPointNumber = 3;
                            if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                                profile1.ElectricContactSetPointNumber = 2;
                        }
                        profile1.AutoDivideElectricContactSetPoints();
                        testItemData.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                        int temp = 0;
                        for (int count = 0; count < profile1.ElectricContactSetPointNumber; count++)
                        {
                            if (profile1.ElectricContactSetPoints.Count - 1 >= count)
                            {
                                // Rows get a DataDigits value here as well, derived the same way
                                // as for AsLeft in JJG mode.
                                var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                                {
                                    TestData = AsFoundTestData,
                                    CalibrationPoint = profile1.ElectricContactSetPoints[count],
                                    SequenceNumber = ++temp,
                                    DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                                };
                                testItemData.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                            }
                            if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                            {
                                if (profile1.ElectricContactUpperLimitSetPoints.Count - 1 >= count)
                                {
                                    var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                                    {
                                        TestData = AsFoundTestData,
                                        CalibrationPoint = profile1.ElectricContactUpperLimitSetPoints[count],
                                        SequenceNumber = ++temp,
                                        DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                                    };
                                    testItemData.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                                }
                            }
                        }
                    }

                    Profile = AsFoundTestData.Profile;
                }
            }
        }
        #endregion
        #region AsFound
        /// <summary>
        /// 新建AsFound测试数据
        /// </summary>
        private void NewAsFoundTestData()
        {
            // Builds AsFound from AsLeft's UUT info and profile, so AsLeft must exist when this
            // command runs.
            AsFoundTestData = new JJG52_2013_TestIemData(AsLeftTestData.UUTInfo,
                AsLeftTestData.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            AsFoundTestData.DataType = TestDataType.AsFound;
            PressureGaugeInfo uutInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
            JJG52_2013_TestIemData data = AsFoundTestData as JJG52_2013_TestIemData;
            // The product is rounded to 7 places first, which trims floating residue such as 0.1 *
            // 0.2 = 0.020000000000000004 to 0.02 before GetDataDigits. ReferenceDecimalDigits is
            // one more, for example 2 and 3.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            // Both tolerance sets are computed before any electric-contact rows exist.
            data.CalculateToleranceOfPressureData();
            data.CalculateToleranceOfElectricContactPressureData();

            // A missing profile gets the same default as in InitializationItem: 3 points, or
            // ThreeAdjustment with 2 points for gauges of that type.
            if (data.Profile == null)
            {
                data.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                var profile = data.Profile as ElectricContactPressureGaugeCalibrationProfile;
                profile.ElectricContactSetPointNumber = 3;
                if (uutInfo is ElectricContactPressureGaugeInfo)
                {
                    var euutInfo = uutInfo as ElectricContactPressureGaugeInfo;
                    if (euutInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        profile.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                        profile.ElectricContactSetPointNumber = 2;
                    }
                }
            }
            var profile1 = data.Profile as ElectricContactPressureGaugeCalibrationProfile;
            // Range follows the gauge, then AutoDivideElectricContactSetPoints fills the lists
            // that the row loop reads.
            profile1.Range = uutInfo.Range;
            profile1.AutoDivideElectricContactSetPoints();
            // Any existing rows are replaced. Rows are numbered from 1 in build order and link
            // back to AsFoundTestData through TestData, with the same lower and upper interleaving
            // as InitializationItem.
            data.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
            int temp = 0;
            for (int count = 0; count < profile1.ElectricContactSetPointNumber; count++)
            {
                if (profile1.ElectricContactSetPoints.Count - 1 >= count)
                {
                    var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                    {
                        TestData = AsFoundTestData,
                        CalibrationPoint = profile1.ElectricContactSetPoints[count],
                        SequenceNumber = ++temp,
                        DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                    };
                    data.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                }
                if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    if (profile1.ElectricContactUpperLimitSetPoints.Count - 1 >= count)
                    {
                        var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                        {
                            TestData = AsFoundTestData,
                            CalibrationPoint = profile1.ElectricContactUpperLimitSetPoints[count],
                            SequenceNumber = ++temp,
                            DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                        };
                        data.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                    }
                }
            }
            // The flag is set only after the rows are in place.
            IsHasAsFoundData = true;
        }

        /// <summary>
        /// 删除AsFound测试数据
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            // Asks for confirmation first; only a Yes answer continues.
            bool result = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")
                ) == System.Windows.MessageBoxResult.Yes;
            if (result == true)
            {
                // Refuses to delete AsFound while AsLeft is absent, so the dialog always keeps at
                // least one dataset; the backup stays until Save clears it.
                if (AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                    return;
                }
                // Only the working dataset is removed here; the matching backup is dropped later
                // by Save.
                AsFoundTestData = null;
                IsHasAsFoundData=false;
            }
        }

        /// <summary>
        /// 拷贝AsLeft数据到AsFound数据
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            // Copies by serializing AsLeft and loading the bytes, rather than assigning the AsLeft
            // object to AsFound.
            if (AsLeftTestData != null)
            {
                byte[] buffer = AsLeftTestData.BuildData();
                AsFoundTestData = TestDataBase.LoadData(buffer);
                IsHasAsFoundData=true;
            }
            else
            {
                // Nothing to copy, so the user is told and AsFound is left unchanged.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }
        #endregion
        #region AsLeft
        /// <summary>
        /// 新建AsLeft测试数据
        /// </summary>
        private void NewAsLeftTestData()
        {
            // Mirror of NewAsFoundTestData: AsFound must exist, because its UUT info and profile
            // seed the new AsLeft dataset.
            AsLeftTestData = new JJG52_2013_TestIemData(AsFoundTestData.UUTInfo,
                AsFoundTestData.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            AsLeftTestData.DataType = TestDataType.AsLeft;
            PressureGaugeInfo uutInfo = AsLeftTestData.UUTInfo as PressureGaugeInfo;
            JJG52_2013_TestIemData data = AsLeftTestData as JJG52_2013_TestIemData;
            // Same digit rule as for AsFound: a product rounded to 7 places sets the UUT digits,
            // and the reference gets one more.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.CalculateToleranceOfPressureData();
            data.CalculateToleranceOfElectricContactPressureData();

            if (data.Profile == null)
            {
                data.Profile = new ElectricContactPressureGaugeCalibrationProfile();
                var profile = data.Profile as ElectricContactPressureGaugeCalibrationProfile;
                profile.ElectricContactSetPointNumber = 3;
                if (uutInfo is ElectricContactPressureGaugeInfo)
                {
                    var euutInfo = uutInfo as ElectricContactPressureGaugeInfo;
                    if (euutInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        profile.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                        profile.ElectricContactSetPointNumber = 2;
                    }
                }
            }
            var profile1 = data.Profile as ElectricContactPressureGaugeCalibrationProfile;
            profile1.Range = uutInfo.Range;
            profile1.AutoDivideElectricContactSetPoints();
            // Rows are rebuilt from the profile with the same numbering and interleaving, linked
            // to AsLeftTestData.
            data.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
            int temp = 0;
            for (int count = 0; count < profile1.ElectricContactSetPointNumber; count++)
            {
                if (profile1.ElectricContactSetPoints.Count - 1 >= count)
                {
                    var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                    {
                        TestData = AsLeftTestData,
                        CalibrationPoint = profile1.ElectricContactSetPoints[count],
                        SequenceNumber = ++temp,
                        DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                    };
                    data.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                }
                if (profile1.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    if (profile1.ElectricContactUpperLimitSetPoints.Count - 1 >= count)
                    {
                        var electricContactPressureGaugeSetPointData = new ElectricContactPressureGaugeSetPointData()
                        {
                            TestData = AsLeftTestData,
                            CalibrationPoint = profile1.ElectricContactUpperLimitSetPoints[count],
                            SequenceNumber = ++temp,
                            DataDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution * uutInfo.Accuracy.FSPercent * 0.01d),
                        };
                        data.ElectricContactPressureData.Add(electricContactPressureGaugeSetPointData);
                    }
                }
            }
            // Marks AsLeft present once its rows are built.
            IsHasAsLeftData = true;
        }

        /// <summary>
        /// 删除AsLeft测试数据
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            bool result = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")
                ) == System.Windows.MessageBoxResult.Yes;
            if (result == true)
            {
                // Symmetric guard: AsLeft cannot be deleted while AsFound is absent, which keeps
                // at least one dataset.
                if (AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                    return;
                }
                // Only the working AsLeft is cleared; Save then drops its backup.
                AsLeftTestData = null;
                IsHasAsLeftData = false;
            }
        }

        /// <summary>
        /// 拷贝AsFound数据到AsLeft数据
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            // Copies AsFound into AsLeft through the same BuildData and LoadData round trip.
            if (AsFoundTestData != null)
            {
                byte[] buffer = AsFoundTestData.BuildData();
                AsLeftTestData = TestDataBase.LoadData(buffer);
                IsHasAsLeftData=true;
            }
            else
            {
                // Without AsFound there is nothing to copy; AsLeft and its flag stay as they were.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }
        #endregion
    }
}
