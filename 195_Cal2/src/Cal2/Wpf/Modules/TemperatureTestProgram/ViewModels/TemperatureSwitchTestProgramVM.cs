/*
 * Provides the view model for the temperature-switch test program. It turns off channel
 * verification, names the views to load, and stores the switching temperatures measured at the
 * current set point into the DUT panel's switch test data. WriteCurrentSetPointDataToTestData
 * finds the record by the set point's InnerID, copies dates and reference info into it, fills the
 * high or low switching values, and then hands the record to the panel. Record data storage
 * through SetCalRecordData runs at the end unless an early return was taken.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_TemperatureSwitchTestProgramVM")]
    public class TemperatureSwitchTestProgramVM : TemperatureTestProgramViewModelBase
    {
        public override  bool IsShowVerifyChannelButton
        {
            get { return false;}
        }

        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_Switch_TestProgramUserControl"; }
        }

        public override string ListView
        {
            get { return  "Cal2UI_TemperatureTestProgram_Switch_TestProgramUserControl_ListView";}
        }

        public override Type TestDataReflectionType
        {
            get { return typeof (TemperatureSwitchTestData); }
        }

        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var testData = dutPanel.TestData as TemperatureSwitchTestData;
            if (testData == null) return;
            // Only Switch items write set-point data. Other item types skip straight to record
            // storage.
            if(CurrentCalibrationItem.Type==TemperatureCalibrationItemType.Switch)
            {
                //执行点
                var statusOfSetPointData = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                // If no record matches, the item is synced with the task's calibration profile and
                // the lookup is tried again. If it still misses, the method returns before any
                // record data is stored.
                if(statusOfSetPointData==null)
                {
                    testData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    statusOfSetPointData = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                if(statusOfSetPointData==null)return;

                //同步一些始末时间
                if (CurrentSetPoint.StartTestDate.HasValue && !statusOfSetPointData.StartTestDate.HasValue)
                    statusOfSetPointData.StartTestDate = CurrentSetPoint.StartTestDate;
                // The start date is copied only while the record has none, so the first start time
                // is kept. The finish date is overwritten on every call, so the latest one wins.
                if (CurrentSetPoint.FinishTestDate.HasValue)
                    statusOfSetPointData.FinishTestDate = CurrentSetPoint.FinishTestDate;

                WriteReferenceInfoToSetPointData(statusOfSetPointData);

                // In automatic mode one value is written for the current group, and the group
                // index is 1-based: group 1 writes slot 0. An ascending run fills
                // HighSwitchingValue and a descending run fills LowSwitchingValue.
                if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                {
                    if (IsAscCalibration)
                    {
                        statusOfSetPointData.HighSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                    else
                    {
                        statusOfSetPointData.LowSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                }
                else
                {
                    // In manual mode, each collected row i fills both slot i of the high list and
                    // slot i of the low list. Both lists must be at least as long as
                    // CollectDataList.
                    for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                    {
                        statusOfSetPointData.HighSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).AscSwitchValue.Value;
                        statusOfSetPointData.LowSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).DescSwitchValue.Value;
                    }
                }

                // The filled record becomes the panel's current set-point data.
                dutPanel.CurrentSetPointData = statusOfSetPointData;
            }
            //数据流存储
            dutPanel.SetCalRecordData(dataType);
        }
    }
}
