/*
 * Backs the data-entry screen for surface thermometer calibrations whose test data is
 * JJG1409_2013_TestData. InitializeSetPointDatas builds the as-found and as-left temperature view
 * models from each record's indicator test item. SynchronousTestData and
 * InitializeTestDataByTestDataStatus then read those two view models' SetPointDatas, so they
 * depend on InitializeSetPointDatas having run first. SynchronousTestData copies set points, the
 * appearance check and UUT info into every record's as-found and as-left data. ValidBaseInfo also
 * rejects a current record whose UUT info is not a SurfaceThermometerInfo.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a new instance of this view model for each import instead of
    /// sharing one.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG1409_2013_SurfaceThermometerDataProgramViewModel")]
    public class JJG1409_2013_SurfaceThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region Fileds

        /// <summary>
        /// Holds the view key that View returns; it is set only in the constructor.
        /// </summary>
        string view = string.Empty;

        #endregion

        #region Properties

        public override string View
        {
            get
            {
                return view;
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                // Gives the base class the concrete test-data type used for this program.
                return typeof(JJG1409_2013_TestData);
            }
        }
        #endregion

        #region Constructor

        public JJG1409_2013_SurfaceThermometerDataProgramViewModel()
            : base()
        {
            // This string is the key returned by View.
            this.view = "Cal2UI_PressureDataProgram_JJG1409_2013_SurfaceThermometerDataProgramView";
        }

        #endregion

        #region Methods

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // The title is set after the base call, so it replaces any title the base may have
            // set.
            base.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_SURFACETHERMOMETER");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Used when existing records are opened for editing, so it takes the edit title rather
            // than the new one.
            base.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_SURFACETHERMOMETER");
        }

        /// <summary>
        /// 初始化温度设定点数据ViewModel集合
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records, the existing as-found and as-left view models are left as they are
            // and not replaced.
            if (this.CalibrationRecords == null || this.CalibrationRecords.Count == 0)
                return;
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector returns null when a record's as-found data is missing or is not
            // JJG1409_2013_TestData.
            this.AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords,
                t =>
                {
                    JJG1409_2013_TestData data = t.AsFoundData as JJG1409_2013_TestData;
                    return data == null ? null : data.TestItemOfIndicator;
                });
            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords,
                t =>
                {
                    JJG1409_2013_TestData data = t.AsLeftData as JJG1409_2013_TestData;
                    return data == null ? null : data.TestItemOfIndicator;
                });
        }

        /// <summary>
        /// 同步数据点至检测数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Synchronisation runs only when there is a current record and at least one
            // calibration record; with none it returns before the base step.
            if (this.CalRecord == null || this.CalibrationRecords == null || this.CalibrationRecords.Count < 1)
                return;

            // The base synchronisation runs before the per-record copy below.
            base.SynchronousTestData();

            foreach (CalibrationRecord record in this.CalibrationRecords)
            {
                // A record whose TestData is not JJG1409_2013_TestData is skipped entirely, even
                // when it has as-found or as-left data.
                JJG1409_2013_TestData data = record.TestData as JJG1409_2013_TestData;
                if (data == null)
                    continue;

                JJG1409_2013_TestData down = record.AsFoundData as JJG1409_2013_TestData;
                if (down != null)
                {
                    // Every record's as-found data gets the same set-point summaries. The new
                    // ObservableCollection is a separate list for each record, but the
                    // SetPointDataBase objects in it are shared.
                    IEnumerable<SetPointDataBase> setPoints = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);//数据点
                    if (setPoints != null)
                    {
                        ObservableCollection<SetPointDataBase> setPoints2 = new ObservableCollection<SetPointDataBase>(setPoints);
                        down.TestItemOfIndicator.ImportCommonData(setPoints2);  //导入数据点信息
                    }
                    // This is a reference assignment, so TestData, as-found and as-left data end
                    // up holding the same appearance-check object.
                    down.TestItemOfAppearanceCheck = data.TestItemOfAppearanceCheck;  //导入外观检测
                    // Keeps the as-found data's UUT info in step with the record's current UUT
                    // info.
                    record.AsFoundData.UUTInfo = record.UUTInfo;  //同步受检表信息
                }

                JJG1409_2013_TestData up = record.AsLeftData as JJG1409_2013_TestData;
                if (up != null)
                {
                    // The as-left branch mirrors the as-found branch but takes its set points from
                    // the as-left view model.
                    IEnumerable<SetPointDataBase> setPoints = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);//数据点
                    if (setPoints != null)
                    {
                        ObservableCollection<SetPointDataBase> setPoints2 = new ObservableCollection<SetPointDataBase>(setPoints);
                        up.TestItemOfIndicator.ImportCommonData(setPoints2);     //导入数据点信息   
                    }
                    up.TestItemOfAppearanceCheck = data.TestItemOfAppearanceCheck;   //导入外观检测数据
                    record.AsLeftData.UUTInfo = record.UUTInfo;   //同步受检表信息
                }
            }
        }

        /// <summary>
        /// 根据检测状态初始化检测数据
        /// </summary>
        /// <param name="testDataStatus"></param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            // testDataStatus[i] is paired with CalibrationRecords[i], so the record list must have
            // at least as many entries as the status list.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (this.CalibrationRecords[i] != null)
                {
                    #region 根据检测状态初始化调整前数据
                    if (testDataStatus[i].IsAsFoundTestData)                      //如果有检测示值数据,需要检查是否已经初始化,否则初始化
                    {
                        // Existing as-found data is kept unchanged. Only newly created data gets
                        // set points imported. For example, if the flag is true and data exists,
                        // nothing happens; if the flag is true and the data is null, it is created
                        // and filled.
                        if (this.CalibrationRecords[i].AsFoundData == null)
                        {
                            // The cast two lines below expects GetNewTestData to return
                            // JJG1409_2013_TestData.
                            this.CalibrationRecords[i].AsFoundData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);
                            IEnumerable<SetPointDataBase> setPoints = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);//数据点
                            if (setPoints != null)
                            {
                                ObservableCollection<SetPointDataBase> setPoints2 = new ObservableCollection<SetPointDataBase>(setPoints);
                                (this.CalibrationRecords[i].AsFoundData as JJG1409_2013_TestData).TestItemOfIndicator.ImportCommonData(setPoints2);  //导入数据点信息
                            }
                        }
                    }
                    else
                    {
                        // Turning the as-found flag off discards any as-found data the record had.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }
                    #endregion

                    #region 根据状态初始化调整后数据
                    // As-left handling follows the same create-or-clear rule, driven by
                    // IsAsLeftTestData.
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (this.CalibrationRecords[i].AsLeftData == null)
                        {
                            this.CalibrationRecords[i].AsLeftData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);
                            IEnumerable<SetPointDataBase> setPoints = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);//数据点
                            if (setPoints != null)
                            {
                                ObservableCollection<SetPointDataBase> setPoints2 = new ObservableCollection<SetPointDataBase>(setPoints);
                                (this.CalibrationRecords[i].AsLeftData as JJG1409_2013_TestData).TestItemOfIndicator.ImportCommonData(setPoints2);     //导入数据点信息
                            }
                        }
                    }
                    else
                    {
                        this.CalibrationRecords[i].AsLeftData = null;
                    }
                    #endregion
                }

            }
        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool flag = true;
            // The initial true is overwritten, so the result begins as whatever the base
            // validation returns.
            flag = base.ValidBaseInfo(ref errorMessage);
            // CalRecord is read without a null check here, so it must be set before validation.
            SurfaceThermometerInfo sti = this.CalRecord.UUTInfo as SurfaceThermometerInfo;
            if (sti == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                // A wrong UUT info type appends its message and returns false whatever the base
                // returned.
                return false;
            }

            return flag;
        }

        #endregion
    }
}
