/*
 * Turns an imported ATC test result into a temperature calibration profile. GetCalibrationProfile
 * builds an indicator item from the process test points, adds a switch item when contact settings
 * exist, and returns null if required data is missing. Each indicator point gets one progress
 * entry per repeat group, plus a config entry listing the first two UUTs' GUIDs for which that
 * point is valid. The public one-argument overload builds a switch item with a repeat count of 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        private TemperatureCalibrationProfile GetCalibrationProfile(CalibrationRecord calRecord, ATCTestResult result, LabDevice labDevice)
        {
            // Missing record, UUT info or task test info yields null rather than an empty profile.
            if (calRecord == null || calRecord.UUTInfo == null || result == null || result.DIResult == null || result.DIResult.Task == null || result.DIResult.Task.TestInfo == null)
                return null;

            TemperatureCalibrationProfile calProfile = new TemperatureCalibrationProfile();
            calProfile.TestItems = new List<TemperatureCalibrationItem>();

            DIProcessTestSettings processSetting = result.DIResult.Task.TestInfo.ProcessTestSetting;
            if (processSetting != null)
            {
                // UutIDs is comma-separated; only the first two entries are used, as the first and
                // second UUT.
                List<string> uutids = result.DIResult.Task.UutIDs.Split(',').ToList();

                // An absent UUT leaves an empty string, which later stops that UUT from being
                // added to any point's config list.
                string comappom = uutids.Count > 0 ? ATCDataBase.GetACalGUID(uutids[0]) : string.Empty;
                string comappom2 = uutids.Count > 1 ? ATCDataBase.GetACalGUID(uutids[1]) : string.Empty;


                List<DIPoint> testPoints = new List<DIPoint>();
                // The point set comes from FirstTestPoints when it has entries, otherwise from
                // SecondTestPoints. Whichever list is not chosen is only consulted for per-point
                // validity.
                if (processSetting.FirstTestPoints != null && processSetting.FirstTestPoints.Count > 0)
                    testPoints = processSetting.FirstTestPoints;
                else if (processSetting.SecondTestPoints != null && processSetting.SecondTestPoints.Count > 0)
                    testPoints = processSetting.SecondTestPoints;

                if (testPoints.Count > 0)
                {
                    #region ATC temperature Indicator

                    // ProcessMode.OneWay maps to OneWay division; every other mode becomes
                    // Symmetric.
                    calProfile.PointDivisionMethod = processSetting.ProcessMode == ProcessMode.OneWay ? CalibrationPoint.CalibrationPointDivisionMethod.OneWay : CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

                    TemperatureCalibrationItem indicatorItem = new TemperatureIndicatorCalibrationItem();
                    indicatorItem.Type = TemperatureCalibrationItemType.Indicator;
                    indicatorItem.IsEnable = true;
                    // ReadingTimes sets the cycles per point, and Repeats sets both the up and
                    // down-trip group counts.
                    indicatorItem.Cycles = (int)processSetting.ReadingTimes;
                    indicatorItem.Groups = (int)processSetting.Repeats;
                    indicatorItem.DownTripGroups = (int)processSetting.Repeats;
                    indicatorItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                    indicatorItem.SetPointConfigDicts = new Dictionary<string, List<string>>();

                    // The UUT measure-range unit is applied to every indicator point.
                    string unit = (calRecord.UUTInfo as TemperatureUUTInfo).MeasureRange.Unit.ToString();
                    foreach (DIPoint point in testPoints)
                    {
                        GeneralTemperatureTaskCalPointInfo calPoint = indicatorItem.NewPoint(point.SetValue, unit);
                        calPoint.InnerID = ATCDataBase.GetACalGUID(point.Id);
                        calPoint.Reference = labDevice;
                        calPoint.EReference = labDevice;
                        calPoint.TestGroupProgress = new ObservableCollection<TestGroupProgress>();
                        // Repeats = 3 gives groups numbered 1, 2, 3; the flag is true for any mode
                        // other than one-way.
                        for (int group = 0; group < indicatorItem.Groups; group++)
                            calPoint.TestGroupProgress.Add(new TestGroupProgress((byte)(group + 1), processSetting.ProcessMode != ProcessMode.OneWay));
                        indicatorItem.Points.Add(calPoint);

                        List<string> uutConfigs = new List<string>();
                        // The config list gets a UUT's GUID only when that UUT's list holds a
                        // valid point with the same Id. For example, a point valid only in
                        // SecondTestPoints maps to just the second GUID.
                        if (processSetting.FirstTestPoints != null && !string.IsNullOrEmpty(comappom))
                        {
                            DIPoint firstPoint = processSetting.FirstTestPoints.FirstOrDefault(t => t.Id == point.Id);
                            if (firstPoint != null && firstPoint.IsValid) uutConfigs.Add(comappom);
                        }
                        if (processSetting.SecondTestPoints != null && !string.IsNullOrEmpty(comappom2))
                        {
                            DIPoint secondPoint = processSetting.SecondTestPoints.FirstOrDefault(t => t.Id == point.Id);
                            if (secondPoint != null && secondPoint.IsValid) uutConfigs.Add(comappom2);
                        }
                        // Keyed by InnerID, and Dictionary.Add throws on a repeated key, so two
                        // points with the same InnerID cannot both be added.
                        indicatorItem.SetPointConfigDicts.Add(calPoint.InnerID, uutConfigs);
                    }
                    calProfile.TestItems.Add(indicatorItem);

                    #endregion
                }
            }

            #region load ATC temperature Switch caliration profile

            if (result.DIResult.Task.TestInfo.ContactTestSettingList != null && result.DIResult.Task.TestInfo.ContactTestSettingList.Count > 0)
            {
                // The switch item reuses the indicator repeat count, or 1 when there is no process
                // setting.
                var switchItem = GetSwitchCalibrationItemProfile(result.DIResult.DUTInstrument, processSetting != null ? (int)processSetting.Repeats : 1);
                // A switch item without points is dropped.
                if (switchItem.Points.Count > 0) calProfile.TestItems.Add(switchItem);
            }

            #endregion

            // The profile is returned even when it holds no test items.
            return calProfile;
        }

        /// <summary>
        /// Builds a switch item with the repeat count fixed at 1.
        /// </summary>
        public TemperatureSwitchCalibrationItem GetSwitchCalibrationItemProfile(DIInstrument dIInstrument)
        {
            return GetSwitchCalibrationItemProfile(dIInstrument, 1);
        }
    }
}
