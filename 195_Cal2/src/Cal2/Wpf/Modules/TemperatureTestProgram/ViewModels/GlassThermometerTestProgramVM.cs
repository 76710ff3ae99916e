/*
 * Glass-thermometer test program view model for indicator calibration, exported to MEF under a
 * string key. The base class runs the program. This class supplies the view names, the test data
 * type and the name of the per-point collection method, and it turns channel verification off. It
 * also copies collected panel readings into set point data, and that data into the test record.
 * Before manual collection, BeforeManualCollectDataProcessOfIndicator blocks in a timed wait that
 * Skip can end early through the shared _isSkipWatingTime flag. That flag can only change during
 * the wait if Skip runs on another thread than the one running the loop.
 */
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using Cal2.Windows.Mvvm;

    /// <summary>
    /// NonShared gives every import its own instance, so the skip flag and the timer state belong
    /// to one program only.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_GlassThermometerTestProgramVM")]
    public class GlassThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        /// <summary>
        /// Set by Skip when the user confirms. It is reset at the start of each wait so that a skip
        /// from an earlier point does not cut short the next wait.
        /// </summary>
        private bool _isSkipWatingTime = false;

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
                return "Cal2UI_TemperatureTestProgram_GlassThermometer_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_GlassThermometer_TestProgramUserControl_ListView";
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                // WriteCurrentSetPointDataToTestData casts the panel's test data to this type and
                // returns without writing anything, not even record data, when the cast fails.
                return typeof(JJG111_2003_TestData);
            }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // Returned as a method name string, which the base class uses to choose the
                // per-point collection routine for indicators.
                return "ManualCollectDataProcessOfIndicator";
            }
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var tdata = dutPanel.TestData as JJG111_2003_TestData;

            if (tdata == null)
                return;

            if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                // Matches the current calibration point by InnerID. If no match is found, the
                // indicator item is synced with the task's profile once and searched again, so a
                // point that is in the profile but not yet in the test data can still be found.
                var sptemp = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (sptemp == null)
                {
                    tdata.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    sptemp = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // CurrentGroupIndex is 1-based. For example, group 2 reads element 1 and needs a
                // Count of at least 2; with fewer elements the method returns before
                // SetCalRecordData.
                if (sptemp == null || sptemp.RoundTripSetPointData == null || sptemp.RoundTripSetPointData.Count < CurrentGroupIndex)
                    return;

                var data = sptemp.RoundTripSetPointData[CurrentGroupIndex - 1];

                // The built data is attached to the panel before SetIndicatorPointData receives
                // both it and the round-trip entry.
                TemperatureIndicatorSetPointDataBase sp = BuildSetPointIndicatorData(data, dutPanel);
                dutPanel.CurrentSetPointData = sp;
                SetIndicatorPointData(data, sp);
            }
            // Also runs for non-indicator items, which get no set point update here.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Copies reading i of the collected list into UUTData[i]. A slot whose reading or
        /// temperature is null keeps its previous value. UUTData needs at least DataCount entries.
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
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

        public override void BeforeManualCollectDataProcessOfIndicator()
        {
            // Swaps the collect button for the skip button while the wait runs; the order is
            // reversed after the loop.
            CollectDataButtonVisibility = Visibility.Hidden;
            SkipWaitingTimeVisibility = Visibility.Visible;
            // Cleared before the timer starts so that only a Skip during this wait can end it.
            _isSkipWatingTime = false;
            this.EnabledStateTime = false;
            ProgramStatus = TemperatureTestProgramStatus.WaiteTimeBeforeReading;
            IsOpenDataCollectionPanel = false;
            this.ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_CLINICAL_THERMOMETERS_PUTDUT"));
            // For example, WaiteMinutesBeforeReading = 5 gives a 5-minute span, so the loop below
            // holds the calling thread for about 300 s unless skipped.
            HeatPreservationTimeSpan = TimeSpan.FromMinutes(this.CurrentCalibrationParameter.WaiteMinutesBeforeReading);
            IsKeepTemperatureStatus = true;
            // Taken after the placement prompt, so the wait is measured from this moment.
            this.StartStateTime = DateTime.Now;
            EnabledStateTime = true;
            // Loops until the elapsed time reaches HeatPreservationTimeSpan or the skip flag is
            // set. The condition is checked after each pass, so even a zero span runs the body
            // once.
            do
            {
                if (_isSkipWatingTime)
                {
                    break;
                }
            } while (DateTime.Now - StartStateTime < HeatPreservationTimeSpan);
            EnabledStateTime = false;
            IsKeepTemperatureStatus = false;
            // The reading prompt comes before the collection state and panel are restored, so
            // collection is only offered once the wait has ended.
            this.ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_CLINICAL_THERMOMETERS_BEFOREREADING"));
            CollectDataButtonVisibility = Visibility.Visible;
            SkipWaitingTimeVisibility = Visibility.Hidden;
            ProgramStatus = TemperatureTestProgramStatus.CollectingData;
            IsOpenDataCollectionPanel = true;
        }

        protected override void Skip()
        {
            // Asks the user to confirm the skip, passing Yes and vitalTipCountDownSecond to the
            // prompt. Only a Yes or OK result ends the wait; any other result lets it run to its
            // full length.
            MessageBoxResult result = this.ShowModalQuestion(
               LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CLINICAL_THERMOMETERS_SKIP_TEST"),
               MessageBoxResult.Yes, vitalTipCountDownSecond);
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                _isSkipWatingTime = true;
            }
        }
    }
}
