/*
 * Lets the user enter, check and store the three zero readings a pressure gauge shows under static
 * pressure, for an as-found data set and an as-left data set. Each set is a grid of text rows;
 * Calculate and Save parse the rows into the StaticPressureZeroValueList of the matching
 * JJG875_2005_TestData and have that object compute a result and a pass status. InitializationItem
 * rebuilds the working test data from the inherited backup objects, and Save writes the edited
 * readings and static pressure back into those backups before closing. JJGCalibrationMode selects
 * between handling both sets, each optional, and handling only the as-found set. Commands add,
 * copy and delete whole sets, refusing to delete the last remaining one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.Metro.Controls;
using System.Windows;
using Cal2.DomainModel.Calibration.TestData;
using Microsoft.Win32;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG875_2005_YLJDataProgramItemsViewModel
{
    /// <summary>
    /// Exported under a string key so it can be found by that name. AsFoundTestData,
    /// AsLeftTestData, their BackUp counterparts, JJGCalibrationMode and RaiseCloseRequest are not
    /// declared here, so they come from TestItemViewModelBase, and every method below works on
    /// them.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG875_2005_LYJStaticPressureZeroItemViewModel")]
    public class JJG875_2005YLJStaticPressureZeroItemViewModel : TestItemViewModelBase
    {
        /// <summary>
        /// Key returned by the View override; it is private and only read here, so the view name
        /// stays fixed for the life of the object.
        /// </summary>
        private string _View = "Cal2UI_PressureDataProgram_JJG875_2005YLJStaticPressureZeroItemView";
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Set by InitializationItem from the loaded UUTInfo with an as cast, so it becomes null
        /// when that info is not a PressureGaugeInfo. When both sets load, the as-left assignment
        /// runs last and wins.
        /// </summary>
        private PressureGaugeInfo _PressureGaugeInfo;
        public PressureGaugeInfo PressureGaugeInfo
        {
            get { return _PressureGaugeInfo; }
            set
            {
                SetPropertyValue(ref _PressureGaugeInfo, value, "PressureGaugeInfo");
            }
        }

        /// <summary>
        /// Within this class it is only ever set to false, and only when loaded data already holds
        /// a complete set of three readings.
        /// </summary>
        private bool _IsNew;
        public bool IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                SetPropertyValue(ref _IsNew, value, "IsNew");
            }
        }

        /// <summary>
        /// Editable as-found rows, each holding the first, second and third readings as text.
        /// Calculate and Save flatten the rows into three values per row and accept exactly three
        /// values, so in practice a single row is expected.
        /// </summary>
        private ObservableCollection<JJG875_2005StaticPressureZeroItemData> _AsFoundStaticPressureZeroItemData;

        public ObservableCollection<JJG875_2005StaticPressureZeroItemData> AsFoundStaticPressureZeroItemData
        {
            get { return _AsFoundStaticPressureZeroItemData; }
            set
            {
                SetPropertyValue(ref _AsFoundStaticPressureZeroItemData, value, "AsFoundStaticPressureZeroItemData");
            }
        }

        /// <summary>
        /// As-left counterpart of the as-found rows, read and written by the same steps in the
        /// as-left branches.
        /// </summary>
        private ObservableCollection<JJG875_2005StaticPressureZeroItemData> _AsLeftStaticPressureZeroItemData;

        public ObservableCollection<JJG875_2005StaticPressureZeroItemData> AsLeftStaticPressureZeroItemData
        {
            get { return _AsLeftStaticPressureZeroItemData; }
            set
            {
                SetPropertyValue(ref _AsLeftStaticPressureZeroItemData, value, "AsLeftStaticPressureZeroItemData");
            }
        }

        /// <summary>
        /// Tells the view whether an as-found set exists; set true on load, new or copy and false
        /// on delete or when no as-found backup is present in JJG mode.
        /// </summary>
        private bool _IsHasAsFoundData;

        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set
            {
                SetPropertyValue(ref _IsHasAsFoundData, value, "IsHasAsFoundData");
            }
        }

        /// <summary>
        /// As-left counterpart of IsHasAsFoundData, changed by the as-left load, new, copy and
        /// delete steps.
        /// </summary>
        private bool _IsHasAsLeftData;

        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set
            {
                SetPropertyValue(ref _IsHasAsLeftData, value, "IsHasAsLeftData");
            }
        }

        /// <summary>
        /// Static pressure as typed. Save parses it with the selected unit, and any text that fails
        /// to parse, or a missing unit, is stored as 0 MPa.
        /// </summary>
        private string _StaticPressure;

        public string StaticPressure
        {
            get { return _StaticPressure; }
            set { SetPropertyValue(ref _StaticPressure, value, "StaticPressure"); }
        }

        /// <summary>
        /// Picked from StaticPressureUnitList so the selection is one of the list's own elements.
        /// InitializationItem finds it by Equals against the stored unit and leaves it unchanged if
        /// nothing matches.
        /// </summary>
        private Unit _StaticPressureUnit;

        public Unit StaticPressureUnit
        {
            get { return _StaticPressureUnit; }
            set { SetPropertyValue(ref _StaticPressureUnit, value, "StaticPressureUnit"); }
        }

        /// <summary>
        /// Filled once in the constructor with the pressure units from Unit.GetPressureUnits and
        /// used as the source for unit matching.
        /// </summary>
        private List<Unit> _StaticPressureUnitList;

        public List<Unit> StaticPressureUnitList
        {
            get { return _StaticPressureUnitList; }
            set { SetPropertyValue(ref _StaticPressureUnitList, value, "StaticPressureUnitList"); }
        }

        /// <summary>
        /// Each command is bound in the constructor to the private handler of the same name.
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }

        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }

        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }

        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }

        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// The two row collections are created before anything else so handlers can Clear and Add
        /// without null checks. The test data itself is only attached later, by InitializationItem
        /// or the New and Copy commands.
        /// </summary>
        public JJG875_2005YLJStaticPressureZeroItemViewModel()
        {
            AsFoundStaticPressureZeroItemData = new ObservableCollection<JJG875_2005StaticPressureZeroItemData>();
            AsLeftStaticPressureZeroItemData = new ObservableCollection<JJG875_2005StaticPressureZeroItemData>();

            StaticPressureUnitList = Unit.GetPressureUnits();

            CalculateCommand = new DelegateCommand(Calculate);
            NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
        }

        /// <summary>
        /// Parses the grid into the test data, runs the zero calculation, and reports qualified,
        /// unqualified with details, or incomplete data in a message box. Unlike Save, it stops at
        /// the first incomplete set and writes nothing to the backups.
        /// </summary>
        private void Calculate()
        {
            // In JJG mode each set is handled only if present, so a missing as-found or as-left
            // set is skipped rather than treated as an error.
            if (JJGCalibrationMode)
            {
                bool asFoundQualified = true;
                string asFoundMessage = string.Empty;

                bool asLeftQualified = true;
                string asLeftMessage = string.Empty;

                if (AsFoundTestData != null)
                {
                    JJG875_2005_TestData asFoundTestData = AsFoundTestData as JJG875_2005_TestData;

                    // Cleared before refilling so that running Calculate again replaces the old
                    // values instead of appending to them.
                    asFoundTestData.StaticPressureZeroValueList.Clear();

                    for (int i = 0; i < AsFoundStaticPressureZeroItemData.Count; i++)
                    {
                        // A reading that fails double.TryParse is stored as NaN rather than
                        // skipped, so positions 0, 1 and 2 still mean first, second and third. For
                        // example, a row with "0.002", "abc" and "" becomes [0.002, NaN, NaN].
                        double tempValue = double.NaN;
                        if (double.TryParse(AsFoundStaticPressureZeroItemData[i].FirstStaticPressureZeroValue, out tempValue))
                        {
                            asFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            asFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsFoundStaticPressureZeroItemData[i].SecondStaticPressureZeroValue, out tempValue))
                        {
                            asFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            asFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsFoundStaticPressureZeroItemData[i].ThirdStaticPressureZeroValue, out tempValue))
                        {
                            asFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            asFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }
                    }

                    // Requires exactly three values with no NaN. One row of "0.002", "-0.001", "0"
                    // gives [0.002, -0.001, 0] and is calculated; an empty grid gives zero values
                    // and two rows give six, and both count as incomplete.
                    if (asFoundTestData.StaticPressureZeroValueList != null && asFoundTestData.StaticPressureZeroValueList.Count == 3 && !asFoundTestData.StaticPressureZeroValueList.Contains(double.NaN))
                    {
                        // CalculateStaticPressureZero returns the text used in the unqualified
                        // summary and sets TestItemOfStaticPressureZero, which is checked right
                        // after to decide qualification.
                        asFoundMessage = asFoundTestData.CalculateStaticPressureZero();

                        if (asFoundTestData.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Pass)
                        {
                            asFoundQualified = false;
                        }
                    }
                    else
                    {
                        // For incomplete data the set is marked InCalibration with a NaN maximum
                        // error, and the method returns at once. The as-left set is then not
                        // evaluated and no summary is shown.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        asFoundTestData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                        asFoundTestData.MaxStaticPressureZeroError = double.NaN;
                        return;
                    }
                }

                // Same steps as the as-found set; this point is reached only when the as-found set
                // was complete or absent.
                if (AsLeftTestData != null)
                {
                    JJG875_2005_TestData asLeftTestData = AsLeftTestData as JJG875_2005_TestData;

                    asLeftTestData.StaticPressureZeroValueList.Clear();

                    for (int i = 0; i < AsLeftStaticPressureZeroItemData.Count; i++)
                    {
                        double tempValue = double.NaN;
                        if (double.TryParse(AsLeftStaticPressureZeroItemData[i].FirstStaticPressureZeroValue, out tempValue))
                        {
                            asLeftTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            asLeftTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsLeftStaticPressureZeroItemData[i].SecondStaticPressureZeroValue, out tempValue))
                        {
                            asLeftTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            asLeftTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsLeftStaticPressureZeroItemData[i].ThirdStaticPressureZeroValue, out tempValue))
                        {
                            asLeftTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            asLeftTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }
                    }
                    // Same gate as for the as-found values: exactly three parsed readings and none
                    // of them NaN.
                    if (asLeftTestData.StaticPressureZeroValueList != null && asLeftTestData.StaticPressureZeroValueList.Count == 3 && !asLeftTestData.StaticPressureZeroValueList.Contains(double.NaN))
                    {
                        asLeftMessage = asLeftTestData.CalculateStaticPressureZero();

                        if (asLeftTestData.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Pass)
                        {
                            asLeftQualified = false;
                        }
                    }
                    else
                    {
                        // An incomplete as-left set is handled like an incomplete as-found set,
                        // except the as-found result computed above stays in place.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                        asLeftTestData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                        asLeftTestData.MaxStaticPressureZeroError = double.NaN;
                        return;
                    }
                }

                // The summary is built from failing sets only, as-found first, each under its own
                // heading. If both pass, or both sets are absent, the text stays empty and the
                // qualified message is shown.
                string message  = string.Empty;

                if (!asFoundQualified)
                    message += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + asFoundMessage;

                if (!asLeftQualified)
                    message += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + asLeftMessage;

                if (string.IsNullOrEmpty(message))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + message);
                }
            }
            else
            {
                // Outside JJG mode only the as-found set is handled, and AsFoundTestData is used
                // without a null check, so it is expected to be loaded.
                bool asFoundQualified = true;
                string asFoundMessage = string.Empty;

                JJG875_2005_TestData asFoundTestData = AsFoundTestData as JJG875_2005_TestData;

                asFoundTestData.StaticPressureZeroValueList.Clear();

                for (int i = 0; i < AsFoundStaticPressureZeroItemData.Count; i++)
                {
                    double tempValue = double.NaN;
                    if (double.TryParse(AsFoundStaticPressureZeroItemData[i].FirstStaticPressureZeroValue, out tempValue))
                    {
                        asFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                    }
                    else
                    {
                        asFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                    }

                    if (double.TryParse(AsFoundStaticPressureZeroItemData[i].SecondStaticPressureZeroValue, out tempValue))
                    {
                        asFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                    }
                    else
                    {
                        asFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                    }

                    if (double.TryParse(AsFoundStaticPressureZeroItemData[i].ThirdStaticPressureZeroValue, out tempValue))
                    {
                        asFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                    }
                    else
                    {
                        asFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                    }
                }

                if (asFoundTestData.StaticPressureZeroValueList != null && asFoundTestData.StaticPressureZeroValueList.Count == 3 && !asFoundTestData.StaticPressureZeroValueList.Contains(double.NaN))
                {
                    asFoundMessage = asFoundTestData.CalculateStaticPressureZero();

                    if (asFoundTestData.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Pass)
                    {
                        asFoundQualified = false;
                    }

                    // With a single set, the verdict is shown directly instead of going through
                    // the combined summary.
                    if(asFoundQualified)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + asFoundMessage);
                }
                else
                {
                    // Incomplete as-found data is marked InCalibration with a NaN maximum error,
                    // matching the JJG branch.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                    asFoundTestData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                    asFoundTestData.MaxStaticPressureZeroError = double.NaN;
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the grid into the working test data and then into the backup object, which is
        /// what InitializationItem reloads from, then closes with true. Unlike Calculate,
        /// incomplete data is still saved; it just gets the InCalibration status and no message is
        /// shown.
        /// </summary>
        public override void Save()
        {
            if (JJGCalibrationMode)
            {
                if (AsFoundTestData != null)
                {
                    JJG875_2005_TestData tempTestData = AsFoundTestData as JJG875_2005_TestData;
                    DigitalPressureGaugeInfo tempUUTInfo = AsFoundTestData.UUTInfo as DigitalPressureGaugeInfo;

                    // Same parsing as Calculate: the list is cleared, and three entries are added
                    // per row, with NaN for each unparsable reading.
                    tempTestData.StaticPressureZeroValueList.Clear();
                    for (int i = 0; i < AsFoundStaticPressureZeroItemData.Count; i++)
                    {
                        double tempValue = double.NaN;
                        if (double.TryParse(AsFoundStaticPressureZeroItemData[i].FirstStaticPressureZeroValue, out tempValue))
                        {
                            tempTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            tempTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsFoundStaticPressureZeroItemData[i].SecondStaticPressureZeroValue, out tempValue))
                        {
                            tempTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            tempTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsFoundStaticPressureZeroItemData[i].ThirdStaticPressureZeroValue, out tempValue))
                        {
                            tempTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            tempTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }
                    }


                    // On the first save of a set that has no backup yet, a new
                    // JJG875_2005_TestData is built from the working set's UUT info and profile,
                    // with accuracy taken from the global digital pressure gauge setting, and
                    // typed as AsFound.
                    if (BackUpAsFoundTestData == null && AsFoundTestData != null)
                    {
                        BackUpAsFoundTestData = new JJG875_2005_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        BackUpAsFoundTestData.DataType = TestDataType.AsFound;

                        BackUpAsFoundTestData.Profile = tempTestData.Profile;
                        BackUpAsFoundTestData.ReferenceDecimalDigits = tempTestData.ReferenceDecimalDigits;
                        BackUpAsFoundTestData.UUTInfo = tempTestData.UUTInfo;

                        // UUT digits come from the gauge resolution, and reference digits always
                        // end as one more, overriding the value copied just above. For example, 3
                        // UUT digits give 4 reference digits.
                        BackUpAsFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution);
                        BackUpAsFoundTestData.ReferenceDecimalDigits = BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }

                    JJG875_2005_TestData backUpTestData = BackUpAsFoundTestData as JJG875_2005_TestData;

                    // The one StaticPressure field is written into both backups. For example,
                    // "1.6" with a unit selected becomes a Pressure of 1.6 in that unit's text,
                    // while blank text becomes 0 MPa.
                    double tempStaticPressure = double.NaN;
                    if (double.TryParse(StaticPressure, out tempStaticPressure) && StaticPressureUnit != null)
                    {
                        backUpTestData.StaticPressure = new Pressure(tempStaticPressure, StaticPressureUnit.ToString());
                    }
                    else
                    {
                        backUpTestData.StaticPressure = new Pressure(0, "MPa");
                    }

                    // The backup takes the freshly parsed list and is then recalculated or marked
                    // InCalibration. This way its stored status follows the saved readings even
                    // when Calculate was never run.
                    backUpTestData.StaticPressureZeroValueList = tempTestData.StaticPressureZeroValueList;

                    if (backUpTestData.StaticPressureZeroValueList != null && backUpTestData.StaticPressureZeroValueList.Count == 3 && !backUpTestData.StaticPressureZeroValueList.Contains(double.NaN))
                    {
                        backUpTestData.CalculateStaticPressureZero();
                    }
                    else
                    {
                        backUpTestData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                    }

                }
                else
                {
                    // If the working as-found set was deleted while a backup still exists, the
                    // backup is dropped so the deletion persists after saving.
                    if (BackUpAsFoundTestData != null && AsFoundTestData == null)
                    {
                        BackUpAsFoundTestData = null;
                    }
                }

                // Mirrors the as-found save for the as-left set: parse, create a backup typed
                // AsLeft if needed, then store the static pressure and the recalculated status.
                if (AsLeftTestData != null)
                {
                    JJG875_2005_TestData tempTestData = AsLeftTestData as JJG875_2005_TestData;
                    DigitalPressureGaugeInfo tempUUTInfo = AsLeftTestData.UUTInfo as DigitalPressureGaugeInfo;

                    tempTestData.StaticPressureZeroValueList.Clear();
                    for (int i = 0; i < AsLeftStaticPressureZeroItemData.Count; i++)
                    {
                        double tempValue = double.NaN;
                        if (double.TryParse(AsLeftStaticPressureZeroItemData[i].FirstStaticPressureZeroValue, out tempValue))
                        {
                            tempTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            tempTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsLeftStaticPressureZeroItemData[i].SecondStaticPressureZeroValue, out tempValue))
                        {
                            tempTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            tempTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }

                        if (double.TryParse(AsLeftStaticPressureZeroItemData[i].ThirdStaticPressureZeroValue, out tempValue))
                        {
                            tempTestData.StaticPressureZeroValueList.Add(tempValue);
                        }
                        else
                        {
                            tempTestData.StaticPressureZeroValueList.Add(double.NaN);
                        }
                    }

                    // The as-left backup is created only on the first save, like the as-found one,
                    // with reference digits again ending one above the UUT digits.
                    if (BackUpAsLeftTestData == null && AsLeftTestData != null)
                    {
                        BackUpAsLeftTestData = new JJG875_2005_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        
                        BackUpAsLeftTestData.Profile = tempTestData.Profile;
                        BackUpAsLeftTestData.ReferenceDecimalDigits = tempTestData.ReferenceDecimalDigits;
                        BackUpAsLeftTestData.UUTInfo = tempTestData.UUTInfo;

                        BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution);
                        BackUpAsLeftTestData.ReferenceDecimalDigits = BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }

                    JJG875_2005_TestData backUpTestData = BackUpAsLeftTestData as JJG875_2005_TestData;

                    double tempStaticPressure = double.NaN;
                    if (double.TryParse(StaticPressure, out tempStaticPressure) && StaticPressureUnit != null)
                    {
                        backUpTestData.StaticPressure = new Pressure(tempStaticPressure, StaticPressureUnit.ToString());
                    }
                    else
                    {
                        backUpTestData.StaticPressure = new Pressure(0, "MPa");
                    }

                    backUpTestData.StaticPressureZeroValueList = tempTestData.StaticPressureZeroValueList;

                    // Same completeness gate as Calculate: the as-left backup is recalculated only
                    // when exactly three numbers were parsed.
                    if (backUpTestData.StaticPressureZeroValueList != null && backUpTestData.StaticPressureZeroValueList.Count == 3 && !backUpTestData.StaticPressureZeroValueList.Contains(double.NaN))
                    {
                        backUpTestData.CalculateStaticPressureZero();
                    }
                    else
                    {
                        backUpTestData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                    }

                }
                else
                {
                    // Dropping the as-left backup once its working set is gone keeps a deleted
                    // as-left set from coming back on the next load.
                    if (BackUpAsLeftTestData != null && AsLeftTestData == null)
                    {
                        BackUpAsLeftTestData = null;
                    }
                }
            }
            else
            {
                // Outside JJG mode, the existing as-found backup is used as is; no backup is
                // created here.
                JJG875_2005_TestData tempAsFoundTestData = AsFoundTestData as JJG875_2005_TestData;
                JJG875_2005_TestData backUpAsFoundTestData = BackUpAsFoundTestData as JJG875_2005_TestData;

                tempAsFoundTestData.StaticPressureZeroValueList.Clear();
                for (int i = 0; i < AsFoundStaticPressureZeroItemData.Count; i++)
                {
                    double tempValue = double.NaN;
                    if (double.TryParse(AsFoundStaticPressureZeroItemData[i].FirstStaticPressureZeroValue, out tempValue))
                    {
                        tempAsFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                    }
                    else
                    {
                        tempAsFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                    }

                    if (double.TryParse(AsFoundStaticPressureZeroItemData[i].SecondStaticPressureZeroValue, out tempValue))
                    {
                        tempAsFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                    }
                    else
                    {
                        tempAsFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                    }

                    if (double.TryParse(AsFoundStaticPressureZeroItemData[i].ThirdStaticPressureZeroValue, out tempValue))
                    {
                        tempAsFoundTestData.StaticPressureZeroValueList.Add(tempValue);
                    }
                    else
                    {
                        tempAsFoundTestData.StaticPressureZeroValueList.Add(double.NaN);
                    }
                }

                // Same static pressure rule as the JJG branch: a parsed value with a selected
                // unit, otherwise 0 MPa.
                double tempStaticPressure = double.NaN;
                if (double.TryParse(StaticPressure, out tempStaticPressure) && StaticPressureUnit != null)
                {
                    backUpAsFoundTestData.StaticPressure = new Pressure(tempStaticPressure, StaticPressureUnit.ToString());
                }
                else
                {
                    backUpAsFoundTestData.StaticPressure = new Pressure(0, "MPa");
                }

                backUpAsFoundTestData.StaticPressureZeroValueList = tempAsFoundTestData.StaticPressureZeroValueList;

                // As in the JJG branch, the backup is recalculated only for three parsed readings
                // and is otherwise marked InCalibration.
                if (backUpAsFoundTestData.StaticPressureZeroValueList != null && backUpAsFoundTestData.StaticPressureZeroValueList.Count == 3 && !backUpAsFoundTestData.StaticPressureZeroValueList.Contains(double.NaN))
                {
                    backUpAsFoundTestData.CalculateStaticPressureZero();
                }
                else
                {
                    backUpAsFoundTestData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                }
            }

            // Closes with true only after both sets, or the single as-found set, have been written
            // to the backups.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with false and writes nothing, so edits stay on the working objects and the
        /// backups keep their last saved state.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Rebuilds the working test data and the grid from the backups. In JJG mode a missing
        /// backup clears and hides that set; otherwise only the as-found set is loaded.
        /// </summary>
        public override void InitializationItem()
        {
            if (JJGCalibrationMode)
            {
                if (BackUpAsFoundTestData != null)
                {
                    IsHasAsFoundData = true;

                    // The rows are cleared first so that loading again does not pile up rows,
                    // which would break the three-values check.
                    AsFoundStaticPressureZeroItemData.Clear();

                    // The working set is obtained by passing the backup through BuildData and
                    // LoadData. Save later copies edits into the backup explicitly.
                    byte[] temp = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(temp);


                    var tempUUTInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    var tempAsFoundTestData = AsFoundTestData as JJG875_2005_TestData;
                    
                    this.PressureGaugeInfo = tempUUTInfo;

                    // A null static pressure is replaced by a default Pressure so that the Unit
                    // read in the matching loop below has an object to read from.
                    if (tempAsFoundTestData.StaticPressure == null)
                        tempAsFoundTestData.StaticPressure = new Pressure();

                    StaticPressure = tempAsFoundTestData.StaticPressureStr;

                    // The unit is selected by Equals against the stored unit, so the chosen item
                    // is an element of StaticPressureUnitList; with no match the previous
                    // selection stays.
                    for (int i = 0; i < StaticPressureUnitList.Count; i++)
                    {
                        if (StaticPressureUnitList[i].Equals(tempAsFoundTestData.StaticPressure.Unit))
                        {
                            StaticPressureUnit = StaticPressureUnitList[i];

                            break;
                        }
                    }

                    // The tolerance is computed before the zero calculation below, for every
                    // loaded set, including ones with no readings yet.
                    tempAsFoundTestData.CalculateToleranceOfStaticPressureZero();

                    // Only a complete stored set of three readings is turned into a filled row.
                    // Numbers are turned back into text with ToString, and the result is
                    // recomputed so the loaded status matches the readings.
                    if (tempAsFoundTestData.StaticPressureZeroValueList != null && tempAsFoundTestData.StaticPressureZeroValueList.Count == 3 && !tempAsFoundTestData.StaticPressureZeroValueList.Contains(double.NaN))
                    {
                        IsNew = false;

                        JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();

                        if (double.IsNaN(tempAsFoundTestData.StaticPressureZeroValueList[0]))
                            item.FirstStaticPressureZeroValue = "";
                        else
                            item.FirstStaticPressureZeroValue = tempAsFoundTestData.StaticPressureZeroValueList[0].ToString();

                        if (double.IsNaN(tempAsFoundTestData.StaticPressureZeroValueList[1]))
                            item.SecondStaticPressureZeroValue = "";
                        else
                            item.SecondStaticPressureZeroValue = tempAsFoundTestData.StaticPressureZeroValueList[1].ToString();

                        if (double.IsNaN(tempAsFoundTestData.StaticPressureZeroValueList[2]))
                            item.ThirdStaticPressureZeroValue = "";
                        else
                            item.ThirdStaticPressureZeroValue = tempAsFoundTestData.StaticPressureZeroValueList[2].ToString();

                        AsFoundStaticPressureZeroItemData.Add(item);

                        tempAsFoundTestData.CalculateStaticPressureZero();
                    }
                    else
                    {
                        // A set without a complete set of readings still gets one blank row, so
                        // the user has a place to type the three readings.
                        JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();
                        AsFoundStaticPressureZeroItemData.Add(item);
                    }
                }
                else
                {
                    // With no backup, the working as-found set is cleared and hidden, so the view
                    // starts without it.
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }

                if (BackUpAsLeftTestData != null)
                {
                    // The as-left set is loaded with the same steps as the as-found set, and its
                    // UUT info then overwrites PressureGaugeInfo.
                    IsHasAsLeftData = true;

                    AsLeftStaticPressureZeroItemData.Clear();

                    byte[] temp = BackUpAsLeftTestData.BuildData();
                    AsLeftTestData = TestDataBase.LoadData(temp);


                    var tempUUTInfo = AsLeftTestData.UUTInfo as PressureGaugeInfo;
                    var tempAsLeftTestData = AsLeftTestData as JJG875_2005_TestData;

                    this.PressureGaugeInfo = tempUUTInfo;

                    if (tempAsLeftTestData.StaticPressure == null)
                        tempAsLeftTestData.StaticPressure = new Pressure();

                    StaticPressure = tempAsLeftTestData.StaticPressureStr;

                    for (int i = 0; i < StaticPressureUnitList.Count; i++)
                    {
                        if (StaticPressureUnitList[i].Equals(tempAsLeftTestData.StaticPressure.Unit))
                        {
                            StaticPressureUnit = StaticPressureUnitList[i];

                            break;
                        }
                    }

                    tempAsLeftTestData.CalculateToleranceOfStaticPressureZero();

                    // A complete stored as-left set becomes one filled row, as on the as-found
                    // side.
                    if (tempAsLeftTestData.StaticPressureZeroValueList != null && tempAsLeftTestData.StaticPressureZeroValueList.Count == 3 && !tempAsLeftTestData.StaticPressureZeroValueList.Contains(double.NaN))
                    {
                        IsNew = false;

                        JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();

                        if (double.IsNaN(tempAsLeftTestData.StaticPressureZeroValueList[0]))
                            item.FirstStaticPressureZeroValue = "";
                        else
                            item.FirstStaticPressureZeroValue = tempAsLeftTestData.StaticPressureZeroValueList[0].ToString();

                        if (double.IsNaN(tempAsLeftTestData.StaticPressureZeroValueList[1]))
                            item.SecondStaticPressureZeroValue = "";
                        else
                            item.SecondStaticPressureZeroValue = tempAsLeftTestData.StaticPressureZeroValueList[1].ToString();

                        if (double.IsNaN(tempAsLeftTestData.StaticPressureZeroValueList[2]))
                            item.ThirdStaticPressureZeroValue = "";
                        else
                            item.ThirdStaticPressureZeroValue = tempAsLeftTestData.StaticPressureZeroValueList[2].ToString();

                        AsLeftStaticPressureZeroItemData.Add(item);

                        tempAsLeftTestData.CalculateZeroShift();
                    }
                    else
                    {
                        JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();
                        AsLeftStaticPressureZeroItemData.Add(item);
                    }
                }
                else
                {
                    // With no as-left backup, the working as-left set is cleared and hidden.
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }
            }
            else
            {
                // Outside JJG mode nothing happens when there is no as-found backup, and
                // IsHasAsFoundData is left unchanged.
                if (BackUpAsFoundTestData != null)
                {
                    AsFoundStaticPressureZeroItemData.Clear();

                    byte[] temp = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(temp);

                    var tempUUTInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    var tempAsFoundTestData = AsFoundTestData as JJG875_2005_TestData;

                    this.PressureGaugeInfo = tempUUTInfo;

                    // Here a missing static pressure becomes NaN MPa, and StaticPressureStr is
                    // rebuilt from P: NaN gives an empty box, while 1.6 gives "1.6".
                    if (tempAsFoundTestData.StaticPressure == null)
                        tempAsFoundTestData.StaticPressure = new Pressure(double.NaN, "MPa");

                    tempAsFoundTestData.StaticPressureStr = double.IsNaN(tempAsFoundTestData.StaticPressure.P) ? "" : string.Format("{0}", tempAsFoundTestData.StaticPressure.P);

                    StaticPressure = tempAsFoundTestData.StaticPressureStr;
                    for (int i = 0; i < StaticPressureUnitList.Count; i++)
                    {
                        if (StaticPressureUnitList[i].Equals(tempAsFoundTestData.StaticPressure.Unit))
                        {
                            StaticPressureUnit = StaticPressureUnitList[i];

                            break;
                        }
                    }

                    tempAsFoundTestData.CalculateToleranceOfStaticPressureZero();

                    // Same rebuild of one filled row from a complete stored set as in the JJG
                    // branch.
                    if (tempAsFoundTestData.StaticPressureZeroValueList != null && tempAsFoundTestData.StaticPressureZeroValueList.Count == 3 && !tempAsFoundTestData.StaticPressureZeroValueList.Contains(double.NaN))
                    {
                        IsNew = false;

                        JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();

                        if (double.IsNaN(tempAsFoundTestData.StaticPressureZeroValueList[0]))
                            item.FirstStaticPressureZeroValue = "";
                        else
                            item.FirstStaticPressureZeroValue = tempAsFoundTestData.StaticPressureZeroValueList[0].ToString();

                        if (double.IsNaN(tempAsFoundTestData.StaticPressureZeroValueList[1]))
                            item.SecondStaticPressureZeroValue = "";
                        else
                            item.SecondStaticPressureZeroValue = tempAsFoundTestData.StaticPressureZeroValueList[1].ToString();

                        if (double.IsNaN(tempAsFoundTestData.StaticPressureZeroValueList[2]))
                            item.ThirdStaticPressureZeroValue = "";
                        else
                            item.ThirdStaticPressureZeroValue = tempAsFoundTestData.StaticPressureZeroValueList[2].ToString();

                        AsFoundStaticPressureZeroItemData.Add(item);

                        tempAsFoundTestData.CalculateAllSetpoints();
                    }
                    else
                    {
                        JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();
                        AsFoundStaticPressureZeroItemData.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the gauge data stored in each existing backup. The flag only ever goes from true
        /// to false and every check runs, so the result is true only when all checks pass for every
        /// backup present.
        /// </summary>
        public override bool Validate()
        {
            bool flag = true;

            if (BackUpAsFoundTestData != null)
            {
                PressureGaugeInfo tempUUTInfo = BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;
                // Both ends of the range must be numbers; a NaN at either end fails at once.
                if (!double.IsNaN(tempUUTInfo.Range.Down.P) && !double.IsNaN(tempUUTInfo.Range.Up.P))
                {
                    // The order rule applies only when either end is positive. For example, 0 to
                    // 1.6 passes and 1.6 to 0 fails, while -0.1 to 0 and -1 to -2 skip this rule
                    // because neither end is above zero.
                    if ((tempUUTInfo.Range.Down.P > 0 || tempUUTInfo.Range.Up.P > 0) && tempUUTInfo.Range.Down.P >= tempUUTInfo.Range.Up.P)
                        flag = false;
                }
                else
                    flag = false;
                if (tempUUTInfo.Range.IsEmpty())
                    flag = false;
                // Resolution and full-scale accuracy percent must both be set; NaN in either fails
                // validation.
                if (double.IsNaN(tempUUTInfo.Resolution) || double.IsNaN(tempUUTInfo.Accuracy.FSPercent))
                    flag = false;
            }

            if (BackUpAsLeftTestData != null)
            {
                // The as-left backup gets the same range, emptiness, resolution and accuracy
                // checks as the as-found one.
                PressureGaugeInfo tempUUTInfo1 = BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;

                if (!double.IsNaN(tempUUTInfo1.Range.Down.P) && !double.IsNaN(tempUUTInfo1.Range.Up.P))
                {
                    if ((tempUUTInfo1.Range.Down.P > 0 || tempUUTInfo1.Range.Up.P > 0) && tempUUTInfo1.Range.Down.P >= tempUUTInfo1.Range.Up.P)
                        flag = false;
                }
                else
                    flag = false;
                if (tempUUTInfo1.Range.IsEmpty())
                    flag = false;
                if (double.IsNaN(tempUUTInfo1.Resolution) || double.IsNaN(tempUUTInfo1.Accuracy.FSPercent))
                    flag = false;
            }

            return flag;
        }

        /// <summary>
        /// Builds an empty as-found set from the as-left set's UUT info and profile, so
        /// AsLeftTestData must not be null when this runs.
        /// </summary>
        private void NewAsFoundTestData()
        {

            AsFoundTestData = new JJG875_2005_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            AsFoundTestData.DataType = TestDataType.AsFound;

            PressureGaugeInfo tempUUTInfo = AsFoundTestData.UUTInfo as PressureGaugeInfo;
            JJG875_2005_TestData jjgTestData = AsFoundTestData as JJG875_2005_TestData;

            // Digits follow the same rule as in Save: UUT digits from the resolution, and
            // reference digits one more.
            jjgTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution);
            jjgTestData.ReferenceDecimalDigits = jjgTestData.UUTDecimalDigits + 1;

            jjgTestData.CalculateToleranceOfStaticPressureZero();


            // One blank row is added without clearing first. Calculate and Save accept only one
            // row, and DeleteAsFoundTestData empties the collection.
            JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();
            AsFoundStaticPressureZeroItemData.Add(item);

            IsHasAsFoundData = true;
        }

        /// <summary>
        /// Asks for confirmation, then refuses to remove the as-found set when no as-left set
        /// exists, so at least one set always remains. Its backup is dropped on the next Save.
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            bool flag = ACalMessageBox.ShowQuestion(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (flag)
            {
                if (AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(
                       LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                       LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    AsFoundTestData = null;

                    AsFoundStaticPressureZeroItemData.Clear();

                    IsHasAsFoundData = false;
                }
            }
        }

        /// <summary>
        /// Replaces the as-found set with a rebuilt copy of the as-left set and copies the text of
        /// as-left row 0, so the as-left grid must hold at least one row.
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            if (AsLeftTestData != null)
            {
                byte[] temp = AsLeftTestData.BuildData();
                AsFoundTestData = TestDataBase.LoadData(temp);

                JJG875_2005_TestData jjgTestData = AsFoundTestData as JJG875_2005_TestData;

                // The as-found grid is cleared first, so the copy always ends as exactly one row.
                AsFoundStaticPressureZeroItemData.Clear();
                JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();
                item.FirstStaticPressureZeroValue = AsLeftStaticPressureZeroItemData[0].FirstStaticPressureZeroValue;
                item.SecondStaticPressureZeroValue = AsLeftStaticPressureZeroItemData[0].SecondStaticPressureZeroValue;
                item.ThirdStaticPressureZeroValue = AsLeftStaticPressureZeroItemData[0].ThirdStaticPressureZeroValue;
                AsFoundStaticPressureZeroItemData.Add(item);

                IsHasAsFoundData = true;
            }
            else
            {
                ACalMessageBox.ShowInfo(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }

        /// <summary>
        /// Builds an empty as-left set from the as-found set's UUT info and profile, so
        /// AsFoundTestData must not be null when this runs.
        /// </summary>
        private void NewAsLeftTestData()
        {

            AsLeftTestData = new JJG875_2005_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            AsLeftTestData.DataType = TestDataType.AsLeft;

            PressureGaugeInfo tempUUTInfo = AsLeftTestData.UUTInfo as PressureGaugeInfo;
            JJG875_2005_TestData jjgTestData = AsLeftTestData as JJG875_2005_TestData;

            // UUT digits come from the gauge resolution, and reference digits are set one higher,
            // as in Save.
            jjgTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempUUTInfo.Resolution);
            jjgTestData.ReferenceDecimalDigits = jjgTestData.UUTDecimalDigits + 1;

            jjgTestData.CalculateToleranceOfStaticPressureZero();

            JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();
            AsLeftStaticPressureZeroItemData.Add(item);

            IsHasAsLeftData = true;
        }

        /// <summary>
        /// After confirmation, removes the as-left set unless the as-found set is missing, so at
        /// least one set remains; its backup is dropped on the next Save.
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            bool flag = ACalMessageBox.ShowQuestion(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (flag)
            {
                if (AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(
                       LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                       LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    AsLeftTestData = null;

                    AsLeftStaticPressureZeroItemData.Clear();
                    IsHasAsLeftData = false;
                }
            }
        }

        /// <summary>
        /// Replaces the as-left set with a rebuilt copy of the as-found set and copies the text of
        /// as-found row 0, so the as-found grid must hold at least one row.
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            if (AsFoundTestData != null)
            {
                byte[] temp = AsFoundTestData.BuildData();
                AsLeftTestData = TestDataBase.LoadData(temp);

                JJG875_2005_TestData jjgTestData = AsLeftTestData as JJG875_2005_TestData;

                // The as-left grid is cleared first, so the copy always ends as exactly one row.
                AsLeftStaticPressureZeroItemData.Clear();
                JJG875_2005StaticPressureZeroItemData item = new JJG875_2005StaticPressureZeroItemData();
                item.FirstStaticPressureZeroValue = AsFoundStaticPressureZeroItemData[0].FirstStaticPressureZeroValue;
                item.SecondStaticPressureZeroValue = AsFoundStaticPressureZeroItemData[0].SecondStaticPressureZeroValue;
                item.ThirdStaticPressureZeroValue = AsFoundStaticPressureZeroItemData[0].ThirdStaticPressureZeroValue;
                AsLeftStaticPressureZeroItemData.Add(item);

                IsHasAsLeftData = true;
            }
            else
            {
                ACalMessageBox.ShowInfo(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }
    }
}
