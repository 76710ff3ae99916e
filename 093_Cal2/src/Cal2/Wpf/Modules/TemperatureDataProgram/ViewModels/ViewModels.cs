/*
 * Provides the view models behind the temperature repeatability data programs and a base shared by
 * thermocouple data programs. Each of the three concrete classes reports a view key and a
 * test-data type, sets a localized title when a record is created or edited, and builds As-Found
 * and As-Left TemperatureTestDataViewModel instances from the repeatability test item of every
 * calibration record. On synchronization they push the edited set-point summaries back into each
 * record's As-Found and As-Left data and copy the record's UUTInfo onto them. The repeatability
 * base turns the indicator test item's group count into numbered group titles, five groups per
 * title. The thermocouple base attaches a compensating cable, looked up from the task, to
 * cheap-metal thermocouple UUT info.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    #region ViewModel

    #region Repeatability DataProgram

    /// <summary>
    /// 重复性数据项目 - ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_NobleMetalTCRepeatabilityDataProgramViewModel")]
    public class NobleMetalTCRepeatabilityDataProgramViewModel : TemperatureRepeatabilityDataProgramViewModelBase
    {
        /// <summary>
        /// View key is fixed in the constructor and returned unchanged by View.
        /// </summary>
        private string _View = string.Empty;

        public override string View { get { return _View; } }

        /// <summary>
        /// Concrete test-data class handled by this program: noble-metal thermocouple repeatability
        /// data.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(NobleMetalTC_RepeatabilityTestData);
            }
        }

        /// <summary>
        /// Only the view key is set here; set-point data and child view models are built later
        /// through InitializeSetPointDatas.
        /// </summary>
        public NobleMetalTCRepeatabilityDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_NobleMetalTCRepeatabilityDataProgramView";
        }

        /// <summary>
        /// 为新增记录做初始化
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base call runs first, so the "new" title assigned below is the final value after
            // initialization.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TCREPEATABILITY");
        }

        /// <summary> 依据记录来刷新
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // The base call runs before the title is set, so the "edit" title is what remains
            // after loading existing records.
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TCREPEATABILITY");
        }

        /// <summary>
        /// Group titles come from the base; the As-Found and As-Left view models are rebuilt only
        /// when records exist, so an empty or null list keeps the previous ones.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            base.InitializeSetPointDatas();
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector returns null for a record whose As-Found data is not noble-metal
            // repeatability data, so Initialize receives null rather than an invalid cast.
            this.AsFoundTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsFoundData as NobleMetalTC_RepeatabilityTestData) == null ? null : (t.AsFoundData as NobleMetalTC_RepeatabilityTestData).TestItemOfRepeatability);

            // As-Left gets its own view model, so its set-point edits stay separate from As-Found.
            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsLeftData as NobleMetalTC_RepeatabilityTestData) == null ? null : (t.AsLeftData as NobleMetalTC_RepeatabilityTestData).TestItemOfRepeatability);
        }

        #region 数据同步

        protected override void SynchronousTestData()
        {
            // Sync needs a current record and at least two records; with a single record, or none,
            // even the base synchronization is skipped.
            if (CalRecord==null||CalibrationRecords == null || CalibrationRecords.Count < 2)
                return;
            // Base synchronization runs before the repeatability-specific copying below.
            base.SynchronousTestData();
            foreach (CalibrationRecord item in CalibrationRecords)
            {
                // A record is only touched when its TestData is noble-metal repeatability data;
                // other records are left as they are.
                var testData = item.TestData as NobleMetalTC_RepeatabilityTestData;
                if (testData != null)
                {
                    var AsFoundtestData = item.AsFoundData as NobleMetalTC_RepeatabilityTestData;
                    if (AsFoundtestData != null)
                    {
                        // Summaries are taken from the single shared As-Found view model, so every
                        // matching record receives the same set-point summary values.
                        var t1 = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (t1 != null)
                        {
                            // A fresh collection is built for each record, though it holds the
                            // objects that SetPointSummaryInfo returns rather than copies made
                            // here.
                            ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(t1);
                            AsFoundtestData.TestItemOfRepeatability.ImportCommonData(list1);
                        }
                        // UUTInfo is copied whether or not summaries were imported, keeping
                        // As-Found data tied to the record's current UUT.
                        item.AsFoundData.UUTInfo = item.UUTInfo;
                    }

                    // As-Left goes through the same steps, drawing on the As-Left view model's set
                    // points.
                    var AsLeftTestData = item.AsLeftData as NobleMetalTC_RepeatabilityTestData;
                    if (AsLeftTestData != null)
                    {
                        var t2 = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (t2 != null)
                        {
                            ObservableCollection<SetPointDataBase> list2 = new ObservableCollection<SetPointDataBase>(t2);
                            AsLeftTestData.TestItemOfRepeatability.ImportCommonData(list2);
                        }
                        item.AsLeftData.UUTInfo = item.UUTInfo;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 重复性数据项目 - ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_RTDRepeatabilityDataProgramViewModel")]
    public class RTDRepeatabilityDataProgramViewModel : TemperatureRepeatabilityDataProgramViewModelBase
    {
        private string _View = string.Empty;

        public override string View { get { return _View; } }

        /// <summary>
        /// Concrete test-data class handled by this program: RTD repeatability data.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(RTD_RepeatabilityTestData);
            }
        }

        public RTDRepeatabilityDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_RTDRepeatabilityDataProgramView";
        }

        /// <summary>
        /// 为新增记录做初始化
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_RTDREPEATABILITY");
        }

        /// <summary> 依据记录来刷新
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_RTDREPEATABILITY");
        }

        /// <summary>
        /// Same flow as the noble-metal class, but the selectors cast to RTD repeatability data and
        /// yield null for anything else.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            base.InitializeSetPointDatas();
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsFoundData as RTD_RepeatabilityTestData) == null ? null : (t.AsFoundData as RTD_RepeatabilityTestData).TestItemOfRepeatability);

            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsLeftData as RTD_RepeatabilityTestData) == null ? null : (t.AsLeftData as RTD_RepeatabilityTestData).TestItemOfRepeatability);
        }

        #region 数据同步

        /// <summary>
        /// Requires a current record and at least two records; for each record holding RTD
        /// repeatability data, As-Found and As-Left summaries are imported from their view models
        /// and UUTInfo is copied across.
        /// </summary>
        protected override void SynchronousTestData()
        {
            if (CalRecord==null||  CalibrationRecords == null || CalibrationRecords.Count < 2)
                return;
            base.SynchronousTestData();
            foreach (CalibrationRecord item in CalibrationRecords)
            {
                var testData = item.TestData as RTD_RepeatabilityTestData;
                if (testData != null)
                {
                    var AsFoundtestData = item.AsFoundData as RTD_RepeatabilityTestData;
                    if (AsFoundtestData != null)
                    {
                        var t1 = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (t1 != null)
                        {
                            ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(t1);
                            AsFoundtestData.TestItemOfRepeatability.ImportCommonData(list1);
                        }
                        item.AsFoundData.UUTInfo = item.UUTInfo;
                    }

                    var AsLeftTestData = item.AsLeftData as RTD_RepeatabilityTestData;
                    if (AsLeftTestData != null)
                    {
                        var t2 = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (t2 != null)
                        {
                            ObservableCollection<SetPointDataBase> list2 = new ObservableCollection<SetPointDataBase>(t2);
                            AsLeftTestData.TestItemOfRepeatability.ImportCommonData(list2);
                        }
                        item.AsLeftData.UUTInfo = item.UUTInfo;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 重复性数据项目 - ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_STDSTCRepeatabilityDataProgramViewModel")]
    public class STCTCRepeatabilityDataProgramViewModel : TemperatureRepeatabilityDataProgramViewModelBase
    {
        private string _View = string.Empty;

        public override string View { get { return _View; } }

        /// <summary>
        /// Concrete test-data class handled by this program: STDSTC repeatability data.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(STDSTC_RepeatabilityTestData);
            }
        }

        public STCTCRepeatabilityDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_STDSTCepeatabilityDataProgramView";
        }

        /// <summary>
        /// 为新增记录做初始化
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // The title resource keys here are the same ones used by the noble-metal class.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TCREPEATABILITY");
        }

        /// <summary> 依据记录来刷新
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TCREPEATABILITY");
        }

        /// <summary>
        /// Builds As-Found and As-Left view models from STDSTC repeatability items; records of
        /// other types yield null from the selectors.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            base.InitializeSetPointDatas();
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsFoundData as STDSTC_RepeatabilityTestData) == null ? null : (t.AsFoundData as STDSTC_RepeatabilityTestData).TestItemOfRepeatability);

            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsLeftData as STDSTC_RepeatabilityTestData) == null ? null : (t.AsLeftData as STDSTC_RepeatabilityTestData).TestItemOfRepeatability);
        }

        #region 数据同步

        /// <summary>
        /// Same synchronization as the other two repeatability classes, applied to records whose
        /// TestData is STDSTC repeatability data.
        /// </summary>
        protected override void SynchronousTestData()
        {
            if (CalRecord == null ||CalibrationRecords == null || CalibrationRecords.Count < 2)
                return;
            base.SynchronousTestData();
            foreach (CalibrationRecord item in CalibrationRecords)
            {
                var testData = item.TestData as STDSTC_RepeatabilityTestData;
                if (testData != null)
                {
                    var AsFoundtestData = item.AsFoundData as STDSTC_RepeatabilityTestData;
                    if (AsFoundtestData != null)
                    {
                        var t1 = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (t1 != null)
                        {
                            ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(t1);
                            AsFoundtestData.TestItemOfRepeatability.ImportCommonData(list1);
                        }
                        item.AsFoundData.UUTInfo = item.UUTInfo;
                    }

                    var AsLeftTestData = item.AsLeftData as STDSTC_RepeatabilityTestData;
                    if (AsLeftTestData != null)
                    {
                        var t2 = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (t2 != null)
                        {
                            ObservableCollection<SetPointDataBase> list2 = new ObservableCollection<SetPointDataBase>(t2);
                            AsLeftTestData.TestItemOfRepeatability.ImportCommonData(list2);
                        }
                        item.AsLeftData.UUTInfo = item.UUTInfo;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 重复性数据项目管理器 - ViewModel
    /// </summary>
    public abstract class TemperatureRepeatabilityDataProgramViewModelBase : TemperatureDataProgramViewModelBase
    {

        /// <summary>
        /// One entry per block of five groups, numbered from 1; replaced as a whole on each
        /// set-point initialization.
        /// </summary>
        private ObservableCollection<int> _GroupTitles;
        public ObservableCollection<int> GroupTitles
        {
            get { return _GroupTitles; }
            set
            {
                // Assigned through SetPropertyValue, which takes the property as an expression.
                SetPropertyValue(ref _GroupTitles, value, () => GroupTitles);
            }
        }


        public TemperatureRepeatabilityDataProgramViewModelBase()
        {

        }

        /// <summary>
        /// A new collection is created on every call, so titles from an earlier profile are
        /// discarded rather than appended to.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            GroupTitles = new ObservableCollection<int>();
            // Expects Profile to be a TemperatureCalibrationProfile with an Indicator test item;
            // otherwise the cast or lookup gives null and the next line throws
            // NullReferenceException.
            TemperatureCalibrationItem tti = (Profile as TemperatureCalibrationProfile).GetTestItem(TemperatureCalibrationItemType.Indicator);
            int Groups = tti.Groups;
            // Ceiling of Groups / 5: for 12 groups, 12 / 5 = 2 with remainder 2, giving 3 titles
            // (1, 2, 3); for 10 groups, exactly 2; for 0 groups, none.
            int groupcount = Groups / 5;
            if (Groups % 5 > 0)
                groupcount++;
            for (int i = 0; i < groupcount; i++)
            {
                GroupTitles.Add(i + 1);
            }
        }
    }

    /// <summary>
    /// 热电偶温度CalibrationDataProgram管理器 - ViewModel
    /// </summary>
    public abstract class TCDataProgramViewModelBase : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Acts only on cheap-metal thermocouple UUT info with a non-null task; any other UUT type
        /// is left unchanged.
        /// </summary>
        protected override void InitializeUUTInfoFromTask(UUTBaseInfo uutInfo, TemperatureCalTask task)
        {
            if (!(uutInfo is CheapMetalTCInfo) || task == null)
                return;

            // A missing UUTID entry, a failed DAO call or any other exception is swallowed by the
            // empty catch, leaving the cable setting as it was.
            try
            {
                // The task maps each UUT ID to a cable level ID, which is then used to load the
                // cable record.
                string celldid = task.TemperatureCompensatingCablesDic[uutInfo.UUTID];
                TemperatureCompensatingCable c = TemperatureCompensatingCableDAO.GetDataByLevelID(celldid);
                if (c != null)
                {
                    // The setting object is created lazily, so an existing setting keeps its other
                    // values and only its selected cable is replaced.
                    if ((uutInfo as CheapMetalTCInfo).CompensatingCableSetting == null)
                        (uutInfo as CheapMetalTCInfo).CompensatingCableSetting = new TemperatureCompensatingCableToDUT();
                    (uutInfo as CheapMetalTCInfo).CompensatingCableSetting.SeletedCable = c;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Protected so the class is only constructed through derived data-program view models.
        /// </summary>
        protected TCDataProgramViewModelBase()
        {
        }
    }
    #endregion

    #endregion
}
