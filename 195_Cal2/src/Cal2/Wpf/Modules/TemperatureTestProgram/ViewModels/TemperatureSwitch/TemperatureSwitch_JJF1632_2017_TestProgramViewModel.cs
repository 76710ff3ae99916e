/*
 * Provides the test-program view model for temperature switch tests that use
 * JJF1632_2017_TestData. It is exported under a string key, and a new instance is made for each
 * import. It sets the views it shows and turns off channel re-verification. Its main job is to
 * copy the switching temperatures for the current set point from a DUT panel into the matching set
 * point record, then have the panel write its calibration record.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureSwitch
{
    [ExportViewModel("Cal2Temperature_TemperatureSwitch_JJF1632_2017_TestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TemperatureSwitch_JJF1632_2017_TestProgramViewModel	:	TemperatureTestProgramViewModelBase
    {

        /// <summary>
        /// 测试项目界面中,是否显示数据采集通道复检按钮.
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }


        public override string View
        {
            get
            { return "Cal2UI_TemperatureTestProgram_Switch_Action_TestProgramUserControl"; }
        }

        /// <summary>
        /// Sets the list view.
        /// </summary>
        /// <value>The list view.</value>
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_Switch_TestProgramUserControl_ListView";
            }
        }

        public override Type TestDataReflectionType
        {
            // This is the class that WriteCurrentSetPointDataToTestData casts each panel's
            // TestData to.
            get { return typeof(JJF1632_2017_TestData); }
        }

        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            // Returns false for every calibration point, so channel settings are never flagged for
            // verification.
            return false;
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var testData = (dutPanel.TestData as JJF1632_2017_TestData);
            // If TestData is null or of another type, nothing is written, and SetCalRecordData is
            // skipped too.
            if (testData == null) return;

            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {
                var item = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                // If no set point record has the current set point's InnerID, the records are
                // resynced from the task's profile and searched once more. If it is still missing,
                // the method returns without writing the record.
                if (item == null)
                {
                    //重新加载校准点到测试数据中
                    testData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    item = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                if (item == null) return;
                WriteReferenceInfoToSetPointData(item);
                // In automatic mode only one slot is written. CurrentGroupIndex is 1-based, so
                // group 1 writes index 0. Ascending runs fill HighSwitchingValue and descending
                // runs fill LowSwitchingValue, both from the panel's single SwitchValue.
                if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)                 //【是否允许手动校准温控开关】
                {
                    if (IsAscCalibration)
                    {
                        item.HighSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                    else
                    {
                        item.LowSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                }
                else
                {
                    //判断接入开关数量
                    for (int i = 0; i < dutPanel.CollectDataList.Count; ++i)
                    {
                        item.HighSwitchingValue[i].Value = ((dutPanel.CollectDataList[i] as CollectionDataSwitch).AscSwitchValue.Value);
                        item.LowSwitchingValue[i].Value = ((dutPanel.CollectDataList[i] as CollectionDataSwitch).DescSwitchValue.Value);
                    }
                }
                dutPanel.CurrentSetPointData = item;
            }
            // Runs for any calibration item type once the test data cast has succeeded, not only
            // for Switch items.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Filled by MEF composition when the part is created.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
    }
}
