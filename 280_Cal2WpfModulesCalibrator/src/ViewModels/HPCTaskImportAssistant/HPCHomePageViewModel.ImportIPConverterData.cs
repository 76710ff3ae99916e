/*
 * Turns task results held by HPCdeviceInstance into CalibrationRecord objects for a
 * DIInstrumentIPConverter and saves each one through CalibrationDataBAO.SaveForDataCenter. When
 * mode is false, every selected entry of the task's ResultList becomes its own record. When mode
 * is true, the first selected as-found result and the first selected as-left result are merged
 * into one record, but only if their set points, repeat counts and direction shape agree. Each
 * record starts from InliCommonRecord, is filled by CommonIPConverterRecord, gets point data per
 * cycle and per set point, and is calculated and saved; its record number is then appended to
 * recordNos and ImportTaskCount is raised. Any exception is caught, shown to the user through the
 * dispatcher and logged.
 */
using System;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Windows;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Windows.Threading;


using Cal2.Wpf.Modules.Calibrator;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
  public partial class HPCHomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
  {


   #region 特殊
    /// <summary>
    /// recordNos is a ref string that grows by "[RecordNo]  " as each save completes, so after a
    /// failure the caller still holds the numbers of records saved before it.
    /// </summary>
    private void ImportIPConverterData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
    {
      // Every step runs inside one try. A failure anywhere ends the rest of the import and lands
      // in the catch: a blocked device call, an index past an array end, or a null from a failed
      // as cast. Records already saved stay saved.
      try
      {
        DIInstrumentPressure ip = null;
        // .Result blocks until the device call finishes. Both casts use as, so an instrument of
        // another type yields null here and in IPC, and the first point built later throws on
        // IPC.InputInfo.
        ip = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.Id).Result as DIInstrumentPressure;
        DIInstrumentIPConverter IPC = ip as DIInstrumentIPConverter;
        // These placeholders are replaced by device results before use. The exception is
        // leftResultInfo and foundResultInfo when no entry in their list is selected.
        DITestResultInfo leftResultInfo = new DITestResultInfo();
        DITestResultInfo foundResultInfo = new DITestResultInfo();
        DITestResultInfo resultInfo = new DITestResultInfo();
        // The result lists must be read from the device before they are walked; readTask is
        // skipped once IsHaveReadTask is set.
        if (!taskSelect.IsHaveReadTask)
        {
          readTask(taskSelect);
        }
        // True means the result is treated as one-way: only the upward input and output arrays are
        // read, and each descending value copies its ascending one. False means two-way data with
        // matching up and down arrays.
        bool isHaveIand = false;
        if (!mode)
        {
          // An empty ResultList saves nothing and leaves recordNos and ImportTaskCount unchanged.
          if (taskSelect.ResultList.Count > 0)
          {
            // Each entry yields at most one saved record, and unselected entries are skipped.
            foreach (TaskResultInfo trr in taskSelect.ResultList)
            {
              // Both values are reset for every entry, so the shape and readings of one result
              // never carry over to the next.
              resultInfo = new DITestResultInfo();
              isHaveIand = false;
              // A fresh common record is built for every entry, before the selection check, so no
              // point data from an earlier entry remains in it.
              CalibrationRecord crCommon = InliCommonRecord(lab);
              if (trr.IsSelected)
              {
                // Blocks until the device returns the stored result for this entry's id.
                resultInfo = HPCdeviceInstance.GetTaskAResult(trr.TaskResultInstance.Id).Result;
                // Only the first cycle decides the shape. For example, up and down arrays of 5
                // values each give two-way; a null down array, or 5 up values against 3 down
                // values, gives one-way. An empty ProcessDatas, or a shorter array in a later
                // cycle, throws and ends the import in the catch.
                if (resultInfo.ProcessDatas[0].InputUpDatas != null && resultInfo.ProcessDatas[0].InputDownDatas != null && resultInfo.ProcessDatas[0].InputDownDatas.Length == resultInfo.ProcessDatas[0].InputUpDatas.Length)
                {
                  isHaveIand = false;
                }
                else
                {
                  isHaveIand = true;
                }
                // The returned record replaces crCommon. Its AsFoundData and AsLeftData must be
                // JJG23_1989_TestData, or the as casts below yield null and the next access
                // throws.
                crCommon = CommonIPConverterRecord(crCommon, IPC, resultInfo);

                // Calibration mode, or an ISO17025 standard, keeps both as-found and as-left.
                // Otherwise the result is stored as as-found only, with a Symmetric or, for one-way data, OneWay profile.
                if (GlobalParam.Instance.IsCalibrationMode || crCommon.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                  // A Mix result puts the measured readings on the as-left side and gives the
                  // as-found side empty points with the same set points, cycles and sequence
                  // numbers. A Found result does the reverse. Any other result type leaves
                  // PressureData as CommonIPConverterRecord set it, yet the record is still
                  // calculated and saved.
                  if (resultInfo.ResultType == TaskResultTypes.Mix)
                  {
                    (crCommon.AsLeftData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                    // Points are added cycle by cycle. For example, Repeats 3 with 5 set points
                    // adds 15 entries, with SequenceNumber 1 to 5 repeated for CycleIndex 0, 1 and
                    // 2. ProcessDatas must hold at least Repeats cycles.
                    for (int cycleIndex = 0; cycleIndex < resultInfo.Repeats; cycleIndex++)
                    {
                      // The readings for this pass come from the process data whose index matches
                      // the cycle.
                      DITestProcessData dITestProcessData = resultInfo.ProcessDatas[cycleIndex];
                      for (int pointIndex = 0; pointIndex < resultInfo.CalPoints.Length; pointIndex++)
                      {
                        CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = pointIndex + 1;
                        calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                        // Each stored set point goes through floatToDouble. The unit always comes
                        // from the instrument's input side.
                        double setPoint = floatToDouble(resultInfo.CalPoints[pointIndex]);
                        calibrationPointInfo.SetPoint = setPoint;
                        RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                        if (!isHaveIand)
                        {
                          // Each point refers back to the test data that owns it. Two-way data
                          // takes its ascending and descending readings from the arrays at the
                          // same index as the set point.
                          pdata.TestData = crCommon.AsLeftData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                          pdata.DescRefValue = dITestProcessData.InputDownDatas[pointIndex];
                          pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                          pdata.DescUUTValue = dITestProcessData.OutputDownDatas[pointIndex];
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }
                        else
                        {
                          // One-way data switches the whole as-left profile to OneWay; the same
                          // value is written again for every point.
                          crCommon.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                          pdata.TestData = crCommon.AsLeftData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                          // Descending values copy the ascending ones, so both directions hold the
                          // single reading the device took.
                          pdata.DescRefValue = pdata.AscRefValue;
                          pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                          pdata.DescUUTValue = pdata.AscUUTValue;
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }

                      }
                    }
                    (crCommon.AsFoundData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                    for (int cycleIndex = 0; cycleIndex < resultInfo.Repeats; cycleIndex++)
                    {
                      for (int pointIndex = 0; pointIndex < resultInfo.CalPoints.Length; pointIndex++)
                      {
                        CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = pointIndex + 1;
                        calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                        double setPoint = floatToDouble(resultInfo.CalPoints[pointIndex]);
                        calibrationPointInfo.SetPoint = setPoint;
                        RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                        if (!isHaveIand)
                        {
                          // These entries carry only set point, sequence and cycle, so both sides
                          // of the record line up point for point.
                          pdata.TestData = crCommon.AsFoundData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }
                        else
                        {
                          // The as-found profile gets the same one-way switch, so both sides keep
                          // the same division method.
                          crCommon.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                          pdata.TestData = crCommon.AsFoundData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }
                      }
                    }
                  }
                  // A Found result fills the as-found side with readings from each cycle, in the
                  // same order as the Mix case.
                  if (resultInfo.ResultType == TaskResultTypes.Found)
                  {
                    (crCommon.AsFoundData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                    for (int cycleIndex = 0; cycleIndex < resultInfo.Repeats; cycleIndex++)
                    {
                      // The cycle's process data supplies readings at the set point's index.
                      DITestProcessData dITestProcessData = resultInfo.ProcessDatas[cycleIndex];
                      for (int pointIndex = 0; pointIndex < resultInfo.CalPoints.Length; pointIndex++)
                      {
                        CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = pointIndex + 1;
                        calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                        double setPoint = floatToDouble(resultInfo.CalPoints[pointIndex]);
                        calibrationPointInfo.SetPoint = setPoint;
                        RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                        if (!isHaveIand)
                        {
                          // Two-way readings are taken directly from the up and down arrays.
                          pdata.TestData = crCommon.AsFoundData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                          pdata.DescRefValue = dITestProcessData.InputDownDatas[pointIndex];
                          pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                          pdata.DescUUTValue = dITestProcessData.OutputDownDatas[pointIndex];
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }
                        else
                        {
                          // One-way data sets OneWay on the as-found profile and mirrors each
                          // ascending value into its descending slot.
                          crCommon.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                          pdata.TestData = crCommon.AsFoundData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                          pdata.DescRefValue = pdata.AscRefValue;
                          pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                          pdata.DescUUTValue = pdata.AscUUTValue;
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }
                      }
                    }
                    (crCommon.AsLeftData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                    for (int cycleIndex = 0; cycleIndex < resultInfo.Repeats; cycleIndex++)
                    {
                      for (int pointIndex = 0; pointIndex < resultInfo.CalPoints.Length; pointIndex++)
                      {
                        CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = pointIndex + 1;
                        calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;

                        double setPoint = floatToDouble(resultInfo.CalPoints[pointIndex]);
                        calibrationPointInfo.SetPoint = setPoint;
                        RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                        if (!isHaveIand)
                        {
                          pdata.TestData = crCommon.AsLeftData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }
                        else
                        {
                          crCommon.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                          pdata.TestData = crCommon.AsLeftData;
                          pdata.CalibrationPoint = calibrationPointInfo;
                          pdata.SequenceNumber = pointIndex + 1;
                          pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                          pdata.CycleIndex = cycleIndex;
                          (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                        }
                      }
                    }
                  }
                  // As-found is calculated first and as-left second, so when both exist
                  // CalibrationResult ends up holding the as-left TestResult. UUTInfo is copied in
                  // before each Calculate call.
                  if (crCommon.AsFoundData != null)
                  {
                    crCommon.AsFoundData.UUTInfo = crCommon.UUTInfo;
                    crCommon.AsFoundData.Calculate();
                    crCommon.CalibrationInfo.CalibrationResult = crCommon.AsFoundData.TestResult;
                  }
                  // The as-left calculation runs last and overwrites the overall result set just
                  // above.
                  if (crCommon.AsLeftData != null)
                  {
                    crCommon.AsLeftData.UUTInfo = crCommon.UUTInfo;
                    crCommon.AsLeftData.Calculate();
                    crCommon.CalibrationInfo.CalibrationResult = crCommon.AsLeftData.TestResult;
                  }

                  // The record is saved only after both sides are calculated, so the stored
                  // results match the point data.
                  CalibrationDataBAO.SaveForDataCenter(crCommon);
                  // For example, a saved record numbered A1 appends "[A1]  ", with two trailing
                  // spaces as the separator.
                  recordNos += string.Format("[{0}]  ", crCommon.CalibrationInfo.RecordNo);
                  // ImportTaskCount counts saved records rather than tasks; in this mode one task
                  // can add several.
                  this.ImportTaskCount++;
                }
                else
                {
                  // Outside calibration mode, one-way data uses a OneWay profile and two-way data
                  // a Symmetric one, and the as-left data is not filled.
                  crCommon.AsFoundData.Profile.DivisionMethod = isHaveIand ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;
                  (crCommon.AsFoundData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                  // Only AsFoundData receives readings here; AsLeftData is neither filled nor
                  // calculated on this path.
                  for (int cycleIndex = 0; cycleIndex < resultInfo.Repeats; cycleIndex++)
                  {
                    // Readings for this pass come from the process data at the cycle's index.
                    DITestProcessData dITestProcessData = resultInfo.ProcessDatas[cycleIndex];
                    for (int pointIndex = 0; pointIndex < resultInfo.CalPoints.Length; pointIndex++)
                    {
                      CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                      calibrationPointInfo.SequenceNumber = pointIndex + 1;
                      calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                      double setPoint = floatToDouble(resultInfo.CalPoints[pointIndex]);
                      calibrationPointInfo.SetPoint = setPoint;
                      RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                      // Two-way data copies both directions from the device arrays.
                      if (!isHaveIand)
                      {
                        pdata.TestData = crCommon.AsFoundData;
                        pdata.CalibrationPoint = calibrationPointInfo;
                        pdata.SequenceNumber = pointIndex + 1;
                        pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                        pdata.DescRefValue = dITestProcessData.InputDownDatas[pointIndex];
                        pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                        pdata.DescUUTValue = dITestProcessData.OutputDownDatas[pointIndex];
                        pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                        pdata.CycleIndex = cycleIndex;
                        (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                      }
                      else
                      {
                        // One-way data mirrors each ascending value into its descending slot,
                        // matching the OneWay profile set above.
                        pdata.TestData = crCommon.AsFoundData;
                        pdata.CalibrationPoint = calibrationPointInfo;
                        pdata.SequenceNumber = pointIndex + 1;
                        pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                        pdata.DescRefValue = pdata.AscRefValue;
                        pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                        pdata.DescUUTValue = pdata.AscUUTValue;
                        pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                        pdata.CycleIndex = cycleIndex;
                        (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                      }
                    }
                  }
                  // The overall CalibrationResult comes from the as-found side alone.
                  crCommon.AsFoundData.UUTInfo = crCommon.UUTInfo;
                  crCommon.AsFoundData.Calculate();
                  crCommon.CalibrationInfo.CalibrationResult = crCommon.AsFoundData.TestResult; ;

                  // Each selected entry is saved as soon as it is built, before the next entry is
                  // fetched.
                  CalibrationDataBAO.SaveForDataCenter(crCommon);
                  recordNos += string.Format("[{0}]  ", crCommon.CalibrationInfo.RecordNo);
                  this.ImportTaskCount++;
                }

              }
            }
          }
        }
        else
        {
          // These flags record whether a selected as-found or as-left result exists, and whether
          // each one is one-way.
          bool isHaveFtask = false;
          bool isHaveFiandTask = false;
          bool isHaveLtask = false;
          bool isHaveLiandTask = false;

          // Only the first selected entry counts, because the loop breaks; any later selected
          // entries are ignored.
          if (taskSelect.FoundResultList.Count > 0)
          {
            foreach (TaskResultInfo trr in taskSelect.FoundResultList)
            {
              if (trr.IsSelected)
              {
                isHaveFtask = true;
                // Blocks until the device returns the as-found result.
                foundResultInfo = HPCdeviceInstance.GetTaskAResult(trr.TaskResultInstance.Id).Result;
                break;
              }
            }
            if (isHaveFtask)
            {
              // The same first-cycle shape test as in the other mode, applied to the as-found
              // result.
              if (foundResultInfo.ProcessDatas[0].InputUpDatas != null && foundResultInfo.ProcessDatas[0].InputDownDatas != null && foundResultInfo.ProcessDatas[0].InputDownDatas.Length == foundResultInfo.ProcessDatas[0].InputUpDatas.Length)
              {
                isHaveFiandTask = false;
              }
              else
              {
                isHaveFiandTask = true;
              }
            }
          }

          if (taskSelect.LeftResultList.Count > 0)
          {
            foreach (TaskResultInfo trr in taskSelect.LeftResultList)
            {
              if (trr.IsSelected)
              {
                isHaveLtask = true;
                // Blocks until the device returns the as-left result.
                leftResultInfo = HPCdeviceInstance.GetTaskAResult(trr.TaskResultInstance.Id).Result;
                break;
              }
            }
            if (isHaveLtask)
            {
              // The same first-cycle shape test, applied to the as-left result.
              if (leftResultInfo.ProcessDatas[0].InputUpDatas != null && leftResultInfo.ProcessDatas[0].InputDownDatas != null && leftResultInfo.ProcessDatas[0].InputDownDatas.Length == leftResultInfo.ProcessDatas[0].InputUpDatas.Length)
              {
                isHaveLiandTask = false;
              }
              else
              {
                isHaveLiandTask = true;
              }
            }
          }
          // With nothing selected on either side, the method returns without saving, showing a
          // message or touching recordNos.
          if (!isHaveFtask && !isHaveLtask)
          {
            return;
          }

          // Both results merge only when they have the same number of set points with equal values
          // in order, the same one-way flag and the same Repeats. A mismatch returns silently,
          // with nothing saved and no message. For example, found points 0, 50, 100 against left
          // points 0, 50, 90 return at the third point.
          if (isHaveFtask && isHaveLtask)
          {
            if (foundResultInfo.CalPoints.Length == leftResultInfo.CalPoints.Length)
            {
              for (int i4 = 0; i4 < foundResultInfo.CalPoints.Length; i4++)
              {
                // Set points are compared exactly as stored, with !=, before any floatToDouble
                // conversion.
                if (foundResultInfo.CalPoints[i4] != leftResultInfo.CalPoints[i4])
                {
                  return;
                }
              }
            }

            // This also covers the case of differing point counts, which the loop above did not
            // check.
            if (foundResultInfo.CalPoints.Length != leftResultInfo.CalPoints.Length || isHaveFiandTask != isHaveLiandTask || foundResultInfo.Repeats != leftResultInfo.Repeats)
            {
              return;
            }
            // Both flags are equal at this point, so either one can decide the shape.
            isHaveIand = isHaveFiandTask;
          }

          if (isHaveFtask && !isHaveLtask)
          {
            // With only one side selected, that side's flag decides the shape.
            isHaveIand = isHaveFiandTask;
          }
          if (!isHaveFtask && isHaveLtask)
          {
            isHaveIand = isHaveLiandTask;
          }

          // A single record holds both sides in this mode.
          CalibrationRecord crCommon = InliCommonRecord(lab);
          if (isHaveFtask)
          {
            // The as-found result seeds the record whenever it exists, even when an as-left result
            // is also present.
            crCommon = CommonIPConverterRecord(crCommon, IPC, foundResultInfo);
            (crCommon.AsFoundData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            for (int cycleIndex = 0; cycleIndex < foundResultInfo.Repeats; cycleIndex++)
            {
              // The as-found readings for this cycle fill the as-found side.
              DITestProcessData dITestProcessData = foundResultInfo.ProcessDatas[cycleIndex];
              for (int pointIndex = 0; pointIndex < foundResultInfo.CalPoints.Length; pointIndex++)
              {
                CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                calibrationPointInfo.SequenceNumber = pointIndex + 1;
                calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                double setPoint = floatToDouble(foundResultInfo.CalPoints[pointIndex]);
                calibrationPointInfo.SetPoint = setPoint;
                RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                // Two-way readings come from matching up and down arrays.
                if (!isHaveIand)
                {
                  pdata.TestData = crCommon.AsFoundData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                  pdata.DescRefValue = dITestProcessData.InputDownDatas[pointIndex];
                  pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                  pdata.DescUUTValue = dITestProcessData.OutputDownDatas[pointIndex];
                  pdata.CycleIndex = cycleIndex;
                  (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                }
                else
                {
                  // One-way data sets a OneWay profile and mirrors ascending values into
                  // descending ones.
                  crCommon.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                  pdata.TestData = crCommon.AsFoundData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                  pdata.DescRefValue = pdata.AscRefValue;
                  pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                  pdata.DescUUTValue = pdata.AscUUTValue;
                  pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                  pdata.CycleIndex = cycleIndex;
                  (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                }

              }
            }
            (crCommon.AsLeftData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            // The as-left side reuses the as-found set points and Repeats; the checks above made
            // these equal to the as-left values when both results exist.
            for (int cycleIndex = 0; cycleIndex < foundResultInfo.Repeats; cycleIndex++)
            {
              // Without an as-left result, this empty process data is never read, and the as-left
              // points carry set points only.
              DITestProcessData dITestProcessData = new DITestProcessData();
              if (isHaveLtask)
              {
                // The as-left readings come from the cycle with the same index as the as-found
                // cycle.
                dITestProcessData = leftResultInfo.ProcessDatas[cycleIndex];
              }
              for (int pointIndex = 0; pointIndex < foundResultInfo.CalPoints.Length; pointIndex++)
              {
                CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                calibrationPointInfo.SequenceNumber = pointIndex + 1;
                calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                double setPoint = floatToDouble(foundResultInfo.CalPoints[pointIndex]);
                calibrationPointInfo.SetPoint = setPoint;
                RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                if (!isHaveIand)
                {
                  pdata.TestData = crCommon.AsLeftData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.CycleIndex = cycleIndex;
                  // Readings are filled only when an as-left result was selected.
                  if (isHaveLtask)
                  {

                    pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                    pdata.DescRefValue = dITestProcessData.InputDownDatas[pointIndex];
                    pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                    pdata.DescUUTValue = dITestProcessData.OutputDownDatas[pointIndex];
                  }
                  (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                }
                else
                {
                  // The as-left profile follows the shared one-way flag, even when no as-left
                  // readings exist.
                  crCommon.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                  pdata.TestData = crCommon.AsLeftData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.CycleIndex = cycleIndex;
                  // One-way as-left readings mirror ascending values into descending ones, as on
                  // the as-found side.
                  if (isHaveLtask)
                  {
                    pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                    pdata.DescRefValue = pdata.AscRefValue;
                    pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                    pdata.DescUUTValue = pdata.AscUUTValue;
                  }
                  (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                }
              }
            }

            // Both sides are calculated, as-found first and as-left last, so the overall result is
            // the as-left TestResult.
            crCommon.AsFoundData.UUTInfo = crCommon.UUTInfo;
            crCommon.AsFoundData.Calculate();
            crCommon.CalibrationInfo.CalibrationResult = crCommon.AsFoundData.TestResult;

            crCommon.AsLeftData.UUTInfo = crCommon.UUTInfo;
            crCommon.AsLeftData.Calculate();
            crCommon.CalibrationInfo.CalibrationResult = crCommon.AsLeftData.TestResult;
            // One save covers the merged record, and one record number is appended.
            CalibrationDataBAO.SaveForDataCenter(crCommon);
            recordNos += string.Format("[{0}]  ", crCommon.CalibrationInfo.RecordNo);
            // A merged import raises the count by one, whether one or two results were used.
            this.ImportTaskCount++;
          }
          else
          {
            // Only an as-left result exists on this path. It seeds the record and fills the
            // as-left side with readings, and the as-found side gets empty points.
            crCommon = CommonIPConverterRecord(crCommon, IPC, leftResultInfo);
            (crCommon.AsLeftData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            for (int cycleIndex = 0; cycleIndex < leftResultInfo.Repeats; cycleIndex++)
            {
              // Readings for this cycle come from the as-left process data.
              DITestProcessData dITestProcessData = leftResultInfo.ProcessDatas[cycleIndex];
              for (int pointIndex = 0; pointIndex < leftResultInfo.CalPoints.Length; pointIndex++)
              {
                CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                calibrationPointInfo.SequenceNumber = pointIndex + 1;
                calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                double setPoint = floatToDouble(leftResultInfo.CalPoints[pointIndex]);
                calibrationPointInfo.SetPoint = setPoint;
                RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                // Two-way as-left readings come from the device arrays at the set point's index.
                if (!isHaveIand)
                {
                  pdata.TestData = crCommon.AsLeftData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                  pdata.DescRefValue = dITestProcessData.InputDownDatas[pointIndex];
                  pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                  pdata.DescUUTValue = dITestProcessData.OutputDownDatas[pointIndex];
                  pdata.CycleIndex = cycleIndex;
                  (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                }
                else
                {
                  // One-way data sets OneWay on the as-left profile and mirrors each ascending
                  // value into its descending slot.
                  crCommon.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                  pdata.TestData = crCommon.AsLeftData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.AscRefValue = dITestProcessData.InputUpDatas[pointIndex];
                  pdata.DescRefValue = pdata.AscRefValue;
                  pdata.AscUUTValue = dITestProcessData.OutputUpDatas[pointIndex];
                  pdata.DescUUTValue = pdata.AscUUTValue;
                  pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                  pdata.CycleIndex = cycleIndex;
                  (crCommon.AsLeftData as JJG23_1989_TestData).PressureData.Add(pdata);
                }
              }
            }
            (crCommon.AsFoundData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            // The as-found side receives the same points with no readings.
            for (int cycleIndex = 0; cycleIndex < leftResultInfo.Repeats; cycleIndex++)
            {
              for (int pointIndex = 0; pointIndex < leftResultInfo.CalPoints.Length; pointIndex++)
              {
                CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                calibrationPointInfo.SequenceNumber = pointIndex + 1;
                calibrationPointInfo.Unit = IPC.InputInfo.Unit.Name;
                double setPoint = floatToDouble(leftResultInfo.CalPoints[pointIndex]);
                calibrationPointInfo.SetPoint = setPoint;
                RoundTripIPConvertersSetPointData pdata = new RoundTripIPConvertersSetPointData();
                // These as-found entries carry only set point, sequence and cycle.
                if (!isHaveIand)
                {
                  pdata.TestData = crCommon.AsFoundData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                  pdata.CycleIndex = cycleIndex;
                  (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                }
                else
                {
                  // The as-found profile gets the same one-way switch, so both sides keep the same
                  // division method.
                  crCommon.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                  pdata.TestData = crCommon.AsFoundData;
                  pdata.CalibrationPoint = calibrationPointInfo;
                  pdata.SequenceNumber = pointIndex + 1;
                  pdata.CalibrationPoint.SequenceNumber = pointIndex + 1;
                  pdata.CycleIndex = cycleIndex;
                  (crCommon.AsFoundData as JJG23_1989_TestData).PressureData.Add(pdata);
                }
              }
            }
            // Calculation order again leaves CalibrationResult holding the as-left TestResult.
            crCommon.AsFoundData.UUTInfo = crCommon.UUTInfo;
            crCommon.AsFoundData.Calculate();
            crCommon.CalibrationInfo.CalibrationResult = crCommon.AsFoundData.TestResult; 
            crCommon.AsLeftData.UUTInfo = crCommon.UUTInfo;
            crCommon.AsLeftData.Calculate();
            crCommon.CalibrationInfo.CalibrationResult = crCommon.AsLeftData.TestResult;
            // The record is saved once, after both sides are calculated.
            CalibrationDataBAO.SaveForDataCenter(crCommon);
            recordNos += string.Format("[{0}]  ", crCommon.CalibrationInfo.RecordNo);
            this.ImportTaskCount++;
          }

        }
      }
      catch (Exception ex)
      {
        // The message pairs the device name with a localized import-failure text, and
        // DispatcherInvoke raises the box.
        string messageBoxCaption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
        string message = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
        this.DispatcherInvoke(() =>
        {
          ACalMessageBox.ShowInfo(messageBoxCaption, message);
        });
        // The exception is logged and not rethrown, so the caller carries on; recordNos still
        // lists the records saved before the failure.
        Cal2Logger.Instance.Exception(ex);
      }
    }
   #endregion

  }
}
