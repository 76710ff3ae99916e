/*
 * Turns one scanned dial-gauge task into as-found and as-left test data on a calibration record,
 * calculates the results and saves the record. ImportP_DialData first lets CommonDialRecord
 * prepare the record. It then builds one up-stroke and one down-stroke set-point entry for each
 * task calibration point, and appends the up entries in order followed by the down entries in
 * reverse, so the points run up the scale and back down. The calibration-mode flag, the industry
 * standard and the task's execution state decide which containers are filled and from which
 * readings, and a closing switch nulls the container that does not apply. Any failure stops the
 * import of this task and is reported and logged.
 */
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Win32;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.TAU;
using Selbera.Comm.Common;
using Selbera.Comm.Data;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices.DPCEX;
using Selbera.IO.USB;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Device;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.Calibrator.Views.DPCTaskImportAssistant;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 导入数据
        /// <summary>
        /// Works on the record returned by CommonDialRecord rather than the one passed in, since
        /// the parameter is reassigned by value. On success the record is saved, its record number
        /// is appended to recordNos and ImportTaskCount grows by one. On failure neither recordNos
        /// nor the count changes, but containers already filled on the record object keep their
        /// added points.
        /// </summary>
        public void ImportP_DialData(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Every index into TaskCalPointList and the up and down input and output lists assumes
            // at least TaskCalPoints entries; a shorter list throws and ends up in the catch
            // below.
            try
            {

                calibrationRecord = CommonDialRecord(calibrationRecord, scanedTask);
                #region 参数校准数据
                // Scratch lists that are rebuilt for each container: Sel collects the up-stroke
                // entries in rising order and Rev collects the down-stroke entries, which are
                // later added in reverse.
                ObservableCollection<DialPressureGaugeSetPointData> SelSetPointDataList =
                    new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> RevSetPointDataList =
                    new ObservableCollection<DialPressureGaugeSetPointData>();
                // After removing the double negation this reads: calibration mode is on, or the
                // standard is ISO17025, or the task state is AsFound. Only then are as-found
                // points taken from the task's CalDataAsFound readings; otherwise the else-if
                // branch below fills the as-found container instead.
                if (!(!GlobalParam.Instance.IsCalibrationMode && !(calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025))
                    || scanedTask.CalState == ExcuteState.AsFound)
                {
                    SelSetPointDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                    RevSetPointDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPoints; i++)
                    {
                        // The up and down entries share this one point object, so both strokes of
                        // a point carry the same set point and unit.
                        CalibrationPointInfo SourceData = new CalibrationPointInfo();
                        SourceData.SequenceNumber = i + 1;
                        SourceData.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                        double setPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        SourceData.SetPoint = setPoint;
                        // The converted set point is rounded by RoundDouble45 with 7 digits before
                        // any entry uses it.
                        SourceData.SetPoint = DecimalDigitsRound.RoundDouble45(SourceData.SetPoint, 7);
                        // The entries are bound to the as-found container even though they are
                        // added to it only after the loop.
                        DialPressureGaugeSetPointData left = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, SourceData);
                        DialPressureGaugeSetPointData rignt = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, SourceData);
                        if (scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Symmetric)
                        {
                            left.SequenceNumber = i + 1;
                            // Symmetric numbering, e.g. 5 points: up entries get 1..5 and down
                            // entries get 10 for i=0 down to 6 for i=4. The top point is therefore
                            // counted on both strokes, giving 10 numbers in all.
                            rignt.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                        }
                        else
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                left.SequenceNumber = i + 1;
                                // Dissymmetric ISO17025 numbering, e.g. 5 points: down entries get
                                // 9 for i=0 down to 5 for i=4. The top point's down entry shares
                                // number 5 with its up entry, and the reversed add below starts at
                                // Count-2, so it is left out and the numbers run 1..9 without a
                                // gap.
                                rignt.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i - 1;
                            }
                            else
                            {
                                left.SequenceNumber = i + 1;
                                rignt.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                            }
                        }

                        // All entries belong to a single cycle, and the displayed decimals follow
                        // the task's UUTInputDecimals.
                        left.CycleIndex = 1;
                        rignt.CycleIndex = 1;
                        left.DataDigits = (int)scanedTask.TaskCalInfo.UUTInputDecimals;
                        rignt.DataDigits = (int)scanedTask.TaskCalInfo.UUTInputDecimals;
                        left.CalibrationPoint = SourceData;
                        rignt.CalibrationPoint = SourceData;
                        // Up-stroke entries take the up-process lists and down-stroke entries the
                        // down-process lists: the input list gives the reference value and the
                        // output list gives the reading tapped from the unit under test.
                        left.RefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        rignt.RefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        left.TappedUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        rignt.TappedUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        SelSetPointDataList.Add(left);
                        RevSetPointDataList.Add(rignt);
                    }

                    // The container type is chosen here: DialPressureGauge_TestData when
                    // UUTFSError is at least 1 or the product company code cast to int equals 200,
                    // otherwise PrecisePressureGauge_TestData. The record's container must be of
                    // the chosen type, because the 'as' cast yields null for any other type and
                    // the Add would then throw.
                    if (scanedTask.TaskCalInfo.UUTFSError - 1 >= 0 || (int)ACalProductInfo.Company == 200)
                    {
                        // Up entries go in first, in rising point order.
                        for (int i = 0; i < SelSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(SelSetPointDataList[i]);
                        }
                        // Only ISO17025 with dissymmetric points uses RoundTrip division and drops
                        // the top down entry. Every other combination keeps all down entries and
                        // uses Symmetric division.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Dissymmetric)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                            // Starting at Count-2 skips the top point's down entry, whose number
                            // repeats the last up entry, as traced above.
                            for (int i = RevSetPointDataList.Count - 2; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }
                        else
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Starting at Count-1 appends every down entry from the top point back
                            // to the first, matching the descending down numbers.
                            for (int i = RevSetPointDataList.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }

                    }
                    else
                    {
                        // Same filling as the branch above, but for a
                        // PrecisePressureGauge_TestData container.
                        for (int i = 0; i < SelSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(SelSetPointDataList[i]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Dissymmetric)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                            for (int i = RevSetPointDataList.Count - 2; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }
                        else
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = RevSetPointDataList.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }
                    }
                }
                else if (scanedTask.CalState == ExcuteState.AsLeft || scanedTask.CalState == ExcuteState.AsFoundAndAsLeft)
                {
                    // This branch is reached only outside calibration mode, with a standard other
                    // than ISO17025 and a task in state AsLeft or AsFoundAndAsLeft. It places the
                    // task's as-left readings into the as-found container.
                    SelSetPointDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                    RevSetPointDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPoints; i++)
                    {
                        CalibrationPointInfo SourceData = new CalibrationPointInfo();
                        SourceData.SequenceNumber = i + 1;
                        SourceData.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                        double setPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        SourceData.SetPoint = setPoint;
                        SourceData.SetPoint = DecimalDigitsRound.RoundDouble45(SourceData.SetPoint, 7);
                        DialPressureGaugeSetPointData left = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, SourceData);
                        DialPressureGaugeSetPointData rignt = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, SourceData);
                        // Here the numbering is always the symmetric 1..2N form, whatever
                        // TaskPointMode says, and the division method below is always Symmetric.
                        left.SequenceNumber = i + 1;
                        rignt.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                        left.CycleIndex = 1;
                        rignt.CycleIndex = 1;
                        left.DataDigits = (int)scanedTask.TaskCalInfo.UUTInputDecimals;
                        rignt.DataDigits = (int)scanedTask.TaskCalInfo.UUTInputDecimals;
                        left.CalibrationPoint = SourceData;
                        rignt.CalibrationPoint = SourceData;
                        // CalDataAsLeft is read here although the entries are bound to and stored
                        // in AsFoundData.
                        left.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        rignt.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        left.TappedUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        rignt.TappedUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        SelSetPointDataList.Add(left);
                        RevSetPointDataList.Add(rignt);
                    }

                    // The container type is chosen by the same rule as in the as-found branch.
                    if (scanedTask.TaskCalInfo.UUTFSError - 1 >= 0 || (int)ACalProductInfo.Company == 200)
                    {
                        for (int i = 0; i < SelSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(SelSetPointDataList[i]);
                        }
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        for (int i = RevSetPointDataList.Count - 1; i > -1; i--)
                        {
                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < SelSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(SelSetPointDataList[i]);
                        }
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        for (int i = RevSetPointDataList.Count - 1; i > -1; i--)
                        {
                            (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                        }
                    }
                }
                #region Asleft
                // The as-left container is filled only in calibration mode or under ISO17025. This
                // runs for every task state, so an AsFound task still reads the CalDataAsLeft
                // lists here before the switch below nulls AsLeftData.
                if (GlobalParam.Instance.IsCalibrationMode
                   || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    SelSetPointDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                    RevSetPointDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPoints; i++)
                    {
                        CalibrationPointInfo SourceData = new CalibrationPointInfo();
                        SourceData.SequenceNumber = i + 1;
                        SourceData.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                        double setPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        SourceData.SetPoint = setPoint;
                        SourceData.SetPoint = DecimalDigitsRound.RoundDouble45(SourceData.SetPoint, 7);
                        // Unlike the branches above, these entries are bound to the as-left
                        // container.
                        DialPressureGaugeSetPointData left = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, SourceData);
                        DialPressureGaugeSetPointData rignt = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, SourceData);
                        // Sequence numbering follows the same three cases as the as-found branch,
                        // including the 2N-i-1 form for dissymmetric ISO17025.
                        if (scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Symmetric)
                        {
                            left.SequenceNumber = i + 1;
                            rignt.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                        }
                        else
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                left.SequenceNumber = i + 1;
                                rignt.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i - 1;
                            }
                            else
                            {
                                left.SequenceNumber = i + 1;
                                rignt.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                            }
                        }
                        left.CycleIndex = 1;
                        rignt.CycleIndex = 1;
                        left.DataDigits = (int)scanedTask.TaskCalInfo.UUTInputDecimals;
                        rignt.DataDigits = (int)scanedTask.TaskCalInfo.UUTInputDecimals;
                        left.CalibrationPoint = SourceData;
                        rignt.CalibrationPoint = SourceData;
                        left.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        rignt.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        left.TappedUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        rignt.TappedUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        SelSetPointDataList.Add(left);
                        RevSetPointDataList.Add(rignt);
                    }

                    // The container type and the RoundTrip or Symmetric choice follow the same
                    // rules as for as-found data, applied here to AsLeftData.
                    if (scanedTask.TaskCalInfo.UUTFSError - 1 >= 0 || (int)ACalProductInfo.Company == 200)
                    {
                        for (int i = 0; i < SelSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(SelSetPointDataList[i]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Dissymmetric)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                            // The top point's down entry is skipped here for the same reason as in
                            // the as-found RoundTrip case.
                            for (int i = RevSetPointDataList.Count - 2; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }
                        else
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = RevSetPointDataList.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }

                    }
                    else
                    {
                        for (int i = 0; i < SelSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(SelSetPointDataList[i]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Dissymmetric)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                            for (int i = RevSetPointDataList.Count - 2; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }
                        else
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = RevSetPointDataList.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(RevSetPointDataList[i]);
                            }
                        }
                     }
                }
                #endregion

                // Drops the container that the task state does not use, so that the calculation
                // below runs only on data that belongs to the record.
                switch (scanedTask.CalState)
                {
                    // An as-found-only task keeps no as-left data, even if the as-left region
                    // above filled it.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        // Outside calibration mode under JJG, the as-left readings already sit in
                        // the as-found container from the else-if branch, so the as-left container
                        // is dropped. In every other case the as-found container is dropped.
                        if (!GlobalParam.Instance.IsCalibrationMode
                            && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // Both containers are kept unless the record is outside calibration mode under
                    // JJG. In that case only the as-found container remains, and it holds the
                    // as-left readings.
                    case ExcuteState.AsFoundAndAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode
                            && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }

                #endregion

                // UUTInfo is copied onto each container before Calculate, which sets the
                // container's TestResult.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }

                // The as-left check runs second, so when both containers survive the record's
                // CalibrationResult ends up as the as-left result.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                // The record is saved only after both calculations, so the saved result reflects
                // the final CalibrationResult.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Each imported record adds its number in brackets followed by two spaces, e.g.
                // record number X adds "[X]  ", so several imports build one running list.
                recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                this.ImportTaskCount++;
            }
            catch (Exception ex)
            {
                // The message names the UUT ID from the scanned task, so the user can tell which
                // task failed.
                string caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string messageBoxText = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box call is passed through DispatcherInvoke rather than shown
                // directly from this method.
                DispatcherInvoke(new Action(() =>
                ACalMessageBox.ShowInfo(caption, messageBoxText)));
                // The exception is logged after the message is queued. It is not rethrown, so the
                // caller goes on with the next task.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion
    }
}
