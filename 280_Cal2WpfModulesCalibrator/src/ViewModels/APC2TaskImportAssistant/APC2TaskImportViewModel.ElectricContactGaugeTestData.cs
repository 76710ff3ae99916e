/*
 * Turns one imported instrument result for an electric contact pressure gauge into an
 * ElectricContactPressureGauge_TestData object. The single method first copies environment values
 * onto the shared calibrationRecord field. It then builds a calibration profile from the
 * configured test points and contact points. Finally it walks each repeat cycle and turns raw
 * result points into pressure rows and contact switching rows. A result point is matched to a
 * configured set point by cycle, direction and exact set value, and a set point with no match gets
 * NaN readings. calibrationRecord.UUTInfo must be set before the call, because the range and the
 * test data constructor read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Selbera.Comm.Devices.DPC2;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Common;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {

        /// <summary>
        /// Builds the test data for one result record. instrumentInfo must be a
        /// DIPressureContactGauge: the code casts it with "as" and dereferences the result
        /// directly, so any other type fails with a null reference. The isOneWay argument is
        /// overwritten from the process mode before it is read. isTapped decides which reading
        /// fills the tapped values.
        /// </summary>
        private ElectricContactPressureGauge_TestData InitElectricContactPressureGaugeTestData(DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo, bool isTapped, bool isOneWay)
        {
            ObservableCollection<DialPressureGaugeSetPointData> DialPressureGaugeSourcePressureDatasForNotTapped = new ObservableCollection<DialPressureGaugeSetPointData>();
            ObservableCollection<DialPressureGaugeSetPointData> DialPressureGaugeSourcePressureDatasForDown = new ObservableCollection<DialPressureGaugeSetPointData>();
            ObservableCollection<ElectricContactPressureGaugeSetPointData> ElectricContactSourceDatas = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
            // The environment values go onto calibrationRecord.CalibrationInfo. The temperature
            // unit is stored as the display text of the unit parsed from TempUnitID.
            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();
            // The set point counts split the configured test points by sign, and zero counts as
            // non-negative. For example, set values -0.1, 0, 0.5 and 1.0 give SetPointNumber 3 and
            // NegativeSetPointNumber 1.
            ElectricContactPressureGaugeCalibrationProfile profile = new ElectricContactPressureGaugeCalibrationProfile()
            {
                EnablePressureTestItem = (instrumentInfo as DIPressureContactGauge).TestInfo.IndicationEnable,
                IsTapping = isTapped,
                EnableElectricContactPointTestItem = (instrumentInfo as DIPressureContactGauge).TestInfo.ContactEnable,
                ElectricContactSetPoints = new ObservableCollection<CalibrationPointInfo>(),
                ElectricContactSetPointNumber = (instrumentInfo as DIPressureContactGauge).ContactPoints.Length,
                Range = (this.calibrationRecord.UUTInfo as PressureGaugeInfo).Range,
                SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count(),
                NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count(),
                Points = new ObservableCollection<CalibrationPointInfo>()
            };

            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Profile points are rounded to 7 decimals and numbered from 1 in the order of
                // TestPointList.
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7))
                {
                    Unit = instrumentInfo.InputRange.Unit.Name,
                    SequenceNumber = i + 1
                };
                profile.Points.Add(point);
            }
            // Contact points become ElectricContactSetPoints with their own 1-based numbering.
            // They use the unit of the instrument input range, the same unit as the pressure
            // points.
            for (int i = 0; i < (instrumentInfo as DIPressureContactGauge).ContactPoints.Length; i++)
            {
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45((instrumentInfo as DIPressureContactGauge).ContactPoints[i].ContactValue, 7))
                {
                    Unit = instrumentInfo.InputRange.Unit.Name,
                    SequenceNumber = i + 1
                };
                profile.ElectricContactSetPoints.Add(point);
            }
            // The number of repeats sets both the profile cycles and the number of iterations of
            // the cycle loop below.
            profile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // The accuracy comes from the global dial pressure gauge setting, not from the
            // instrument record.
            ElectricContactPressureGauge_TestData electricContactPressureGaugeTestData = new ElectricContactPressureGauge_TestData(this.calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            // A disabled test item is marked NotCalibration. Its rows are still built below.
            if (!profile.EnablePressureTestItem)
            {
                electricContactPressureGaugeTestData.TestItemOfPressureReadingError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            if (!profile.EnableElectricContactPointTestItem)
            {
                electricContactPressureGaugeTestData.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            // Contact data is cleared once, before the cycle loop, so it ends up holding only the
            // rows added by this method.
            electricContactPressureGaugeTestData.SourceElectricContactData.Clear();
            // The passed value is replaced. Ascending process mode gives false, which means rows
            // are built for both directions. Every other mode gives true, which means one
            // direction only. The mode is read from instrumentInfo, not from the result record.
            isOneWay = (instrumentInfo.TestInfo.ProcessSetting.ProcessMode == DIStroke.Ascending) ? false : true;
            var cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // Each cycle appends its rows to the same SourcePressureData and
            // SourceElectricContactData collections. Rows from all cycles therefore accumulate in
            // cycle order.
            for (int cycleIndex = 0; cycleIndex < cycles; cycleIndex++)
            {
                // Depends on the ResultData to get Process Point Informance.
                #region Resolve the Resultdata from DIInstrumment with one kind of Process Point
                if (instrumentResultData.ResultData.ProcessPointList != null && instrumentResultData.ResultData.ProcessPointList.ResultPoints != null)
                {
                    if (instrumentResultData.ResultData.ProcessPointList != null)
                    {
                        // New collections are made for each cycle, so rows from the previous cycle
                        // are not appended a second time.
                        DialPressureGaugeSourcePressureDatasForNotTapped = new ObservableCollection<DialPressureGaugeSetPointData>();
                        DialPressureGaugeSourcePressureDatasForDown = new ObservableCollection<DialPressureGaugeSetPointData>();
                        var processPointSource = instrumentResultData.ResultData.ProcessPointList;
                        // RepeatIndex is compared with the zero-based cycleIndex, so the first
                        // cycle takes points with RepeatIndex 0.
                        var tempList = processPointSource != null ? processPointSource.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList() : null;
                        for (int process_ID = 0; process_ID < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; process_ID++)
                        {
                            // SetPoint keeps the raw configured value, not the 7-decimal rounded
                            // value. The exact equality tests below compare it with the SetValue
                            // of the result points.
                            CalibrationPointInfo calPointInfo = new CalibrationPointInfo()
                            {
                                SequenceNumber = process_ID + 1,
                                Unit = instrumentInfo.InputRange.Unit.Name,
                                SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[process_ID].SetValue,
                            };
                            // The up row and the down row share the same calPointInfo instance.
                            var SourcePressureDataForNotTapped = new DialPressureGaugeSetPointData(electricContactPressureGaugeTestData, calPointInfo);
                            var SourcePressureDataForDown = new DialPressureGaugeSetPointData(electricContactPressureGaugeTestData, calPointInfo);
                            var ascResultPoint = tempList.Where(t => t.ProcessDirection == ProcessDirection.Ascending && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                            // In one-way mode the descending reading reuses the ascending result
                            // point. Otherwise it is looked up separately, and the first match is
                            // taken when several exist.
                            DITResultProcessPoint descResultPoint = (isOneWay) ? ascResultPoint : tempList.Where(t => t.ProcessDirection == ProcessDirection.Descending && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                            SourcePressureDataForNotTapped.SequenceNumber = process_ID + 1;
                            // Down rows continue the up numbering in reverse. With 5 test points,
                            // process_ID 0 gets 1 up and 10 down, and process_ID 4 gets 5 up and 6
                            // down.
                            SourcePressureDataForDown.SequenceNumber = 2 * instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count - process_ID;
                            SourcePressureDataForNotTapped.CycleIndex = cycleIndex + 1;
                            SourcePressureDataForDown.CycleIndex = cycleIndex + 1;
                            SourcePressureDataForNotTapped.CalibrationPoint = calPointInfo;
                            SourcePressureDataForDown.CalibrationPoint = calPointInfo;
                            // A set point with no matching result point in this cycle gets NaN for
                            // the reference and the readings. The row is still added, so every
                            // cycle has the same number of rows.
                            SourcePressureDataForNotTapped.RefValue = ascResultPoint != null ? ascResultPoint.InputValue : double.NaN;
                            SourcePressureDataForDown.RefValue = descResultPoint != null ? descResultPoint.InputValue : double.NaN;
                            SourcePressureDataForNotTapped.NotTappedUUTValue = ascResultPoint != null ? ascResultPoint.OutputValue : double.NaN;
                            SourcePressureDataForDown.NotTappedUUTValue = descResultPoint != null ? descResultPoint.OutputValue : double.NaN;
                            // For a tapped test, the tapped reading comes from OutputSecondValue.
                            // OutputValue holds the reading before tapping.
                            if (isTapped)
                            {
                                SourcePressureDataForNotTapped.TappedUUTValue = ascResultPoint != null ? ascResultPoint.OutputSecondValue : double.NaN;
                                SourcePressureDataForDown.TappedUUTValue = descResultPoint != null ? descResultPoint.OutputSecondValue : double.NaN;
                            }
                            else
                            {
                                // Without tapping, the tapped value copies the untapped reading,
                                // so both fields hold the same number.
                                SourcePressureDataForNotTapped.TappedUUTValue = ascResultPoint != null ? ascResultPoint.OutputValue : double.NaN;
                                SourcePressureDataForDown.TappedUUTValue = descResultPoint != null ? descResultPoint.OutputValue : double.NaN;
                            }
                            DialPressureGaugeSourcePressureDatasForNotTapped.Add(SourcePressureDataForNotTapped);
                            DialPressureGaugeSourcePressureDatasForDown.Add(SourcePressureDataForDown);
                        }
                    }
                }
                #endregion
                #region Resolve the Resultdata from DIInstrumment with two kinds of Process Point(electric contact point process point and other point process point)
                // This branch runs independently of the pressure branch above and fills only the
                // electric contact rows.
                if (instrumentResultData.ResultData.ContactPointLists != null)
                {
                    ElectricContactSourceDatas = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                    var contactPointLists = instrumentResultData.ResultData.ContactPointLists.ToList();
                    List<DITResultContactPoint> contactResultPointList = new List<DITResultContactPoint>();
                    // The result points of all contact lists are merged into one list, so a single
                    // cycle filter covers every contact point.
                    foreach (DITResultContactPointList resultContactPoint in contactPointLists)
                    {
                        contactResultPointList.AddRange(resultContactPoint.ResultPoints);
                    }
                    List<DITResultContactPoint> tempList = contactResultPointList.Where(t => t.RepeatIndex == cycleIndex).ToList();
                    // Each contact list gives one row. The set point is taken from the first
                    // result point of the list, so every list needs at least one result point.
                    for (int process_ID = 0; process_ID < contactPointLists.Count; process_ID++)
                    {
                        CalibrationPointInfo calPointInfo = new CalibrationPointInfo()
                        {
                            SequenceNumber = process_ID + 1,
                            Unit = instrumentInfo.InputRange.Unit.Name,
                            SetPoint = contactPointLists[process_ID].ResultPoints[0].SetValue,
                        };
                        var SourcePressureDataForNotTapped = new ElectricContactPressureGaugeSetPointData(electricContactPressureGaugeTestData, calPointInfo);
                        var ascResultPoint = tempList.Where(t => t.ProcessDirection == ProcessDirection.Ascending && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        // As for pressure rows, one-way mode reuses the ascending contact point
                        // for the descending switching value.
                        DITResultContactPoint descResultPoint = (isOneWay) ? ascResultPoint : tempList.Where(t => t.ProcessDirection == ProcessDirection.Descending && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        SourcePressureDataForNotTapped.SequenceNumber = process_ID + 1;
                        SourcePressureDataForNotTapped.CycleIndex = cycleIndex + 1;
                        SourcePressureDataForNotTapped.CalibrationPoint = calPointInfo;
                        // ActionValue is the pressure at which the contact switched in that
                        // direction. It is NaN when no point matches.
                        SourcePressureDataForNotTapped.AscSwitchingValue = ascResultPoint != null ? ascResultPoint.ActionValue : double.NaN;
                        SourcePressureDataForNotTapped.DescSwitchingValue = descResultPoint != null ? descResultPoint.ActionValue : double.NaN;
                        ElectricContactSourceDatas.Add(SourcePressureDataForNotTapped);
                    }
                }
                #endregion
                #region Handle the samples of source datas
                // Only a one-way process under ISO17025 keeps the up rows alone.
                if (isOneWay && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // Inside this branch isOneWay is always true, so the method is always set to
                    // OneWay.
                    electricContactPressureGaugeTestData.Profile.DivisionMethod = (isOneWay == true
                        ? CalibrationPointDivisionMethod.OneWay
                        : CalibrationPointDivisionMethod.Symmetric);
                    for (int i = 0; i < DialPressureGaugeSourcePressureDatasForNotTapped.Count; i++)
                    {
                        electricContactPressureGaugeTestData.SourcePressureData.Add(DialPressureGaugeSourcePressureDatasForNotTapped[i]);
                    }
                    for (int i = 0; i < ElectricContactSourceDatas.Count; i++)
                    {
                        electricContactPressureGaugeTestData.SourceElectricContactData.Add(ElectricContactSourceDatas[i]);
                    }
                }
                else
                {
                    // Symmetric is used for two-way processes and also for one-way processes under
                    // other standards. In the one-way case the down rows repeat the ascending
                    // readings, because descResultPoint was set to the ascending point.
                    electricContactPressureGaugeTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < DialPressureGaugeSourcePressureDatasForNotTapped.Count; i++)
                    {
                        electricContactPressureGaugeTestData.SourcePressureData.Add(DialPressureGaugeSourcePressureDatasForNotTapped[i]);
                    }
                    // Down rows are appended in reverse, so their sequence numbers run upward
                    // after the up rows. With 5 points the order is 1 to 5, then 6 to 10.
                    for (int i = DialPressureGaugeSourcePressureDatasForDown.Count - 1; i > -1; i--)
                    {
                        electricContactPressureGaugeTestData.SourcePressureData.Add(DialPressureGaugeSourcePressureDatasForDown[i]);
                    }
                    for (int i = 0; i < ElectricContactSourceDatas.Count; i++)
                    {
                        electricContactPressureGaugeTestData.SourceElectricContactData.Add(ElectricContactSourceDatas[i]);
                    }
                }
                #endregion
            }

            // The caller receives the test data with one DivisionMethod, the one set by the last
            // cycle.
            return electricContactPressureGaugeTestData;
        }
    }
}
