/*
 * Surface-thermometer test program view model for indicator calibration, exported to MEF, with a
 * new instance for every import. It supplies the view names, the JJG1409_2013_TestData type and
 * the manual collection method name, and it turns channel verification off.
 * WriteCurrentSetPointDataToTestData finds the set point data for the current point and group,
 * syncing with the profile if needed. It builds the panel's current set point data from it and
 * then records the panel data. WriteDutTestDataToSetPointData copies the collected readings into
 * UUTData by index. Unlike the glass-thermometer program, it adds no wait before reading.
 */
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    using Cal2.Device.Interfaces;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using Cal2.Windows.Mvvm;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_SurfaceThermometerTestProgramVM")]
    public class SurfaceThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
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
            {
                return "Cal2UI_TemperatureTestProgram_SurfaceThermometer_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_SurfaceThermometer_TestProgramUserControl_ListView";
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                // The panel's test data must be of this type. Otherwise
                // WriteCurrentSetPointDataToTestData returns before doing any work.
                return typeof(JJG1409_2013_TestData);
            }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // Method name string that the base class uses to choose the per-point indicator
                // collection routine.
                return "ManualCollectDataProcessOfIndicator";
            }
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var tdata = dutPanel.TestData as JJG1409_2013_TestData;

            if (tdata == null)
                return;

            if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                // Looks up the point by InnerID. On a miss, syncs the indicator item with the
                // task's profile once and retries, so a profile point not yet in the test data can
                // be found.
                var sptemp = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (sptemp == null)
                {
                    tdata.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    sptemp = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // Group indexes are 1-based. Group 3 needs at least 3 round-trip entries and reads
                // element 2; with fewer entries, nothing is written and no record data is set.
                if (sptemp == null || sptemp.RoundTripSetPointData == null || sptemp.RoundTripSetPointData.Count < CurrentGroupIndex)
                    return;

                var data = sptemp.RoundTripSetPointData[CurrentGroupIndex - 1];

                TemperatureIndicatorSetPointDataBase sp = BuildSetPointIndicatorData(data, dutPanel);
                dutPanel.CurrentSetPointData = sp;
                SetIndicatorPointData(data, sp);
            }
            // Reached for non-indicator item types as well, with no set point update before it.
            dutPanel.SetCalRecordData(dataType);
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Reading i goes into UUTData[i]. Null readings or null temperatures leave that slot
            // unchanged. UUTData must hold at least DataCount entries.
            var iSPData = spData as ThermometerSetPointDataBase;
            if (iSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var item = dutPanel.CollectDataList[i];
                    if (item != null)
                    {
                        if (item.TemperatureValue != null)
                            iSPData.UUTData[i].Value = item.TemperatureValue.Value;
                    }
                }
            }
        }
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }
    }
}
