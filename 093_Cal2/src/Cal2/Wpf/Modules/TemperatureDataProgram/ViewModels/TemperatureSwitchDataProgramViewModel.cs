/*
 * Holds the calibration-data screen for temperature switches, where the as-found and as-left data
 * of several records are edited point by point. InitializeSetPointDatas builds one
 * TemperatureTestDataViewModel per side, taking each record's switch test item through a selector.
 * SynchronousTestData and InitializeTestDataByTestDataStatus then read those view models'
 * SetPointDatas. They copy each row's summary set point into every record's switch test item
 * through ImportCommonData. Both therefore depend on InitializeSetPointDatas having built
 * AsFoundTestDataViewModel and AsLeftTestDataViewModel first.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// 开关数据程序ViewModel
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_TemperatureSwitchDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TemperatureSwitchDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region 成员及属性
        /// <summary>
        /// Backing value for View, assigned once in the constructor and never changed afterwards.
        /// </summary>
        private string _View = string.Empty;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Reports TemperatureSwitchTestData as the concrete test data type handled by this
        /// program.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(TemperatureSwitchTestData); }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public TemperatureSwitchDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_TemperatureSwitchDataProgramView";
        }
        #endregion

        public override void InitializeCalibrationRecord(Cal2.DomainModel.Calibration.CalibrationRecord record)
        {
            // The base initialization runs first and the title is assigned after it, so the
            // switch-specific "new" text is the one left in Title.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TEMPERATURESWITCH");
        }
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // As in InitializeCalibrationRecord, the title is set after the base call, here with
            // the "edit" text.
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TEMPERATURESWITCH");
        }

        #region 初始化各种数检数据

        /// <summary>
        /// 初始化ViewModel中各种检定数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records, the existing as-found and as-left view models are kept rather than
            // replaced.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            //初始化AsFound
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector returns null when a record has no as-found data or it is not switch
            // test data, and Initialize skips such records. The as-found view model therefore
            // lists only records that have switch as-found data.
            AsFoundTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
            {
                var testData = t.AsFoundData as TemperatureSwitchTestData;
                return testData != null ? testData.TestItemOfSwitch : null;
            });

            //初始化AsLeft
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            // Same selection as above for the as-left side; a record can appear on one side and
            // not the other.
            AsLeftTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
            {
                var testData = t.AsLeftData as TemperatureSwitchTestData;
                return testData != null ? testData.TestItemOfSwitch : null;
            });
        }

        /// <summary>
        /// 同步数据，将被检单位和标准设备中的共有数据配置信息复制到检定结果中
        /// </summary>
        protected override void SynchronousTestData()
        {
            // With no records there is nothing to sync, so the base sync and the copy of point
            // settings are both skipped.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;
            // The base synchronization runs before the point data is copied into each record.
            base.SynchronousTestData();

            foreach (var record in CalibrationRecords)
            {
                // Records whose TestData is not switch test data are left untouched on both sides.
                var testDataForData = record.TestData as TemperatureSwitchTestData;
                if (testDataForData != null)
                {
                    var asFound = record.AsFoundData as TemperatureSwitchTestData;
                    if (asFound != null)
                    {
                        // Each row of the as-found view model stands for one calibration point and
                        // contributes its summary set point. The whole list goes into this
                        // record's switch test item. Example: with 3 points and 2 records, both
                        // records import the same 3 summary entries.
                        var list = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            var pointList = new ObservableCollection<SetPointDataBase>(list);
                            asFound.TestItemOfSwitch.ImportCommonData(pointList);
                        }
                        // Points the as-found data at the record's own UUTInfo object.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    var asLeft = record.AsLeftData as TemperatureSwitchTestData;
                    if (asLeft != null)
                    {
                        // Same copy for the as-left side, using the summaries of the as-left view
                        // model.
                        var list = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            var pointList = new ObservableCollection<SetPointDataBase>(list);
                            asLeft.TestItemOfSwitch.ImportCommonData(pointList);
                        }
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// 根据检定数据状态信息初始化检定结果
        /// </summary>
        /// <param name="testDataStatus">检定数据状态</param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            // The status list and CalibrationRecords are paired by index, so status i decides
            // which data record i keeps.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] == null)
                    continue;

                // Existing as-found data is kept as it is. Only missing data is created with
                // GetNewTestData and seeded with the common point summaries of the as-found view
                // model.
                if (testDataStatus[i].IsAsFoundTestData)
                {
                    if (CalibrationRecords[i].AsFoundData == null)
                    {
                        CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                        var list = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            var pointList = new ObservableCollection<SetPointDataBase>(list);
                            (CalibrationRecords[i].AsFoundData as TemperatureSwitchTestData).TestItemOfSwitch.ImportCommonData(pointList);
                        }
                    }
                }
                else
                {
                    // Status without as-found data removes any as-found data the record had.
                    CalibrationRecords[i].AsFoundData = null;
                }

                if (testDataStatus[i].IsAsLeftTestData)
                {
                    if (CalibrationRecords[i].AsLeftData == null)
                    {
                        // Same creation and seeding for as-left data, taking the summaries from
                        // the as-left view model.
                        CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                        var list = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            var pointList = new ObservableCollection<SetPointDataBase>(list);
                            (CalibrationRecords[i].AsLeftData as TemperatureSwitchTestData).TestItemOfSwitch.ImportCommonData(pointList);
                        }
                    }
                }
                else
                {
                    CalibrationRecords[i].AsLeftData = null;
                }
            }
        }

        #endregion

        #region 验证&提示
        /// <summary>
        /// 检查传感器与仪表基本信息是否应该输入
        /// </summary>
        /// <param name="errorMessage">错误消息</param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool flag = true;
            // The base result is kept and returned unless the switch-specific check below fails.
            flag = base.ValidBaseInfo(ref errorMessage);

            // A record whose UUTInfo is null or not TemperatureSwitchInfo gets a "gauge must not
            // be empty" line appended to errorMessage. It fails validation whatever the base check
            // returned.
            var uutInfo1 = CalRecord.UUTInfo as TemperatureSwitchInfo;
            if (uutInfo1 == null)
            {
                errorMessage +=  LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return flag;
        }

        #endregion
    }
}
