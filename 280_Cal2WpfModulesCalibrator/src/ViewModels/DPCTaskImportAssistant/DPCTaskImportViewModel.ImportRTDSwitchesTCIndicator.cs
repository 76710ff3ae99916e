/*
 * Converts a scanned task into the as-found and as-left process test data of a calibration record,
 * for RTD switch and TC indicator records, then calculates, saves and counts it. Both import
 * methods follow the same order. A helper fills the UUT info, then set-point collections are built
 * for each half the task marks as calibrated. The task's CalState trims the record to the halves
 * it keeps, and Calculate runs on what remains, so CalibrationResult ends as the last calculated
 * half's result. The record is saved through CalibrationDataBAO; a successful save extends the
 * caller's recordNos string and the shared ImportTaskCount, and any exception stops that task's
 * import, shows a message through DispatcherInvoke and is logged.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;


using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.DataClass;


using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Exceptions;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Newtonsoft.Json;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using SetPointData = Cal2.DomainModel.Calibration.SetPointData;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Imports one scanned RTD switch task into calibrationRecord and saves it. recordNos is
        /// passed by ref so each successful save extends the caller's running list; a failed save
        /// or an exception leaves it unchanged.
        /// </summary>
        public void ImportP_RTDSwitches(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                // Reassigning the parameter changes only this method's reference, since
                // calibrationRecord is not passed by ref; every later step works on the record
                // returned by the helper.
                calibrationRecord = SetRTDSwitchesUUTInfo(calibrationRecord, scanedTask);

                //只有UUT校准过的数据才能导进来
                bool isAsFoundData = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                // These flags choose which halves get built; the CalState switch further down
                // chooses which built halves survive, so a half may be built here and then
                // discarded.
                bool isAsLeftData = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                //获取单周期数目
                if (isAsFoundData)
                {
                   // The cycle count bounds the loop below; the up and down output lists of
                   // CalDataAsFound must hold at least this many entries, or indexing past their
                   // end throws into the catch block and nothing is saved.
                   int switchCycleCountAsFound = GetSwitchCycleCount(scanedTask, true);

                   ObservableCollection<RTDSwitches_SetPointData> switches_SetPointDataListAsFound = new ObservableCollection<SetPointData.RTDSwitches_SetPointData>();
                    // One set point tied to AsFoundData collects all cycles; RTD switch data is
                    // imported for the first calibration point only, TaskCalPointList[0], so that
                    // list must not be empty.
                    RTDSwitches_SetPointData asFoundSetPointData = new RTDSwitches_SetPointData(calibrationRecord.AsFoundData);

                    asFoundSetPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                    asFoundSetPointData.SequenceNumber = 1;

                    // Example: a count of 3 adds cycles with CycleIndex 1, 2 and 3, reading
                    // entries 0 to 2 of the up and down lists; a count of 0 leaves the set point
                    // with an empty cycle list, which is still stored.
                    for (int i = 0; i < switchCycleCountAsFound; i++)
                    {
                        RTDSwitches_SingleCyclePointData asFoundTestData = new RTDSwitches_SingleCyclePointData();
                        // Every cycle shares SequenceNumber 1 because they all belong to the
                        // single set point; CycleIndex tells them apart.
                        asFoundTestData.SequenceNumber = 1;
                        //铣测点
                        asFoundTestData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        asFoundTestData.CycleIndex = i + 1;
                        // The up-going process output becomes the set value and the down-going one
                        // the reset value; each is also kept as a string rounded by
                        // DecimalDigitsRound to the digit count passed beside it.
                        asFoundTestData.SetValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        asFoundTestData.SetValueStr = DecimalDigitsRound.Round(asFoundTestData.SetValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        asFoundTestData.ResetValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        asFoundTestData.ResetValueStr = DecimalDigitsRound.Round(asFoundTestData.ResetValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        // SetPointError is read after both values are filled; its string form is
                        // set only when it is a number, so a NaN error leaves SetPointErrorStr at
                        // its default.
                        if (!double.IsNaN(asFoundTestData.SetPointError))
                        {
                            asFoundTestData.SetPointErrorStr = DecimalDigitsRound.Round(asFoundTestData.SetPointError, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        }

                        // The whole chain is checked so a record without a profile, or with an
                        // empty point list, gets no CalibrationPoint instead of throwing; when
                        // present, the profile's first point is used for every cycle.
                        if (calibrationRecord.TestConfiguration != null && calibrationRecord.TestConfiguration.Profile != null && calibrationRecord.TestConfiguration.Profile.Points != null && calibrationRecord.TestConfiguration.Profile.Points.Count > 0)
                        {
                            asFoundTestData.CalibrationPoint = calibrationRecord.TestConfiguration.Profile.Points[0];
                        }

                        asFoundSetPointData.SetPointDataList.Add(asFoundTestData);
                    }

                    // The as cast yields null if AsFoundData is not a
                    // Process_RTD_Switches_TestData, and the assignment then throws a
                    // NullReferenceException handled by the catch block; SourceProcessData ends
                    // holding the single set point built above.
                    switches_SetPointDataListAsFound.Add(asFoundSetPointData);
                    (calibrationRecord.AsFoundData as Process_RTD_Switches_TestData).SourceProcessData = new ObservableCollection<RTDSwitches_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_RTD_Switches_TestData).SourceProcessData = switches_SetPointDataListAsFound;
                }

                //AsLeft
                if (isAsLeftData)
                {
                    ObservableCollection<RTDSwitches_SetPointData> switches_SetPointDataListAsLeft = new ObservableCollection<SetPointData.RTDSwitches_SetPointData>();

                    // Same construction as the as-found half, reading CalDataAsLeft and the
                    // as-left cycle count instead.
                    int switchCycleCountAsLeft = GetSwitchCycleCount(scanedTask, false);

                    // The as-left set point data is built from AsLeftData, and its rounding
                    // digits are also taken from AsLeftData.
                    RTDSwitches_SetPointData asLeftSetPointData = new RTDSwitches_SetPointData(calibrationRecord.AsLeftData);

                    // As-left also uses only the first calibration point, so TaskCalPointList must
                    // be non-empty here as well.
                    asLeftSetPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                    asLeftSetPointData.SequenceNumber = 1;

                    // Cycles again take CycleIndex 1 upward and need the as-left up and down
                    // output lists to be at least switchCycleCountAsLeft long.
                    for (int i = 0; i < switchCycleCountAsLeft; i++)
                    {
                        RTDSwitches_SingleCyclePointData asLeftTestData = new RTDSwitches_SingleCyclePointData();
                        asLeftTestData.SequenceNumber = 1;
                        //铣测点
                        asLeftTestData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        asLeftTestData.CycleIndex = i + 1;
                        asLeftTestData.SetValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        asLeftTestData.SetValueStr = DecimalDigitsRound.Round(asLeftTestData.SetValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        asLeftTestData.ResetValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        asLeftTestData.ResetValueStr = DecimalDigitsRound.Round(asLeftTestData.ResetValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        if (!double.IsNaN(asLeftTestData.SetPointError))
                        {
                            asLeftTestData.SetPointErrorStr = DecimalDigitsRound.Round(asLeftTestData.SetPointError, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        }

                        if (calibrationRecord.TestConfiguration != null && calibrationRecord.TestConfiguration.Profile != null && calibrationRecord.TestConfiguration.Profile.Points != null && calibrationRecord.TestConfiguration.Profile.Points.Count > 0)
                        {
                            asLeftTestData.CalibrationPoint = calibrationRecord.TestConfiguration.Profile.Points[0];
                        }

                        asLeftSetPointData.SetPointDataList.Add(asLeftTestData);
                    }


                    // The same as cast rule applies: AsLeftData must be a
                    // Process_RTD_Switches_TestData or the assignment throws into the catch block.
                    switches_SetPointDataListAsLeft.Add(asLeftSetPointData);
                    (calibrationRecord.AsLeftData as Process_RTD_Switches_TestData).SourceProcessData = new ObservableCollection<RTDSwitches_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_RTD_Switches_TestData).SourceProcessData = switches_SetPointDataListAsLeft;
                }

                // CalState decides which built halves stay in the record; a half set to null here
                // is also skipped by the Calculate and result steps below. A state not listed
                // leaves both halves as they are.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        // Only as-found was measured, so any as-left data is dropped.
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        // Only as-left was measured, so the as-found half is dropped in every mode.
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    // Both halves were measured; both are kept except outside calibration mode
                    // with a JJG standard, where only as-found survives.
                    case ExcuteState.AsFoundAndAsLeft:
                        //非校准模式且为JJG标准时,只保留AsFound数据
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }

                // The order matters: as-left is calculated after as-found, so when both halves
                // remain the record's CalibrationResult is the as-left TestResult, and with only
                // one half it is that half's result.
                if (calibrationRecord.AsFoundData != null)
                {
                    // The UUTInfo filled by the setup helper is attached to the test data before
                    // Calculate runs.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                //保存数据
                bool isOK = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Only a save that returns true counts as imported. Example: with recordNos
                // holding "[A1]  " and RecordNo "A2", it becomes "[A1]  [A2]  " and
                // ImportTaskCount goes up by one.
                if (isOK)
                {
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                string message = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // Any failure in building, calculating or saving lands here; the record is not
                // saved and recordNos and ImportTaskCount stay as they were. The message names the
                // task's UUTID followed by the localized failure text.
                string messageInfo = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));

                // The message box call is handed to DispatcherInvoke as an Action rather than
                // shown directly, then the exception is logged; the method returns normally
                // instead of rethrowing.
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(message, messageInfo);
                }));
                Cal2Logger.Instance.Exception(ex);
            }
        }//end: ImportP_RTDSwitches


        /// <summary>
        /// Imports one scanned TC indicator task with the same build, trim, calculate and save
        /// steps as ImportP_RTDSwitches, but builds one set point per calibration point, each
        /// holding a single entry with ascending and descending readings.
        /// </summary>
        public void ImportP_TCIndicator(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                //设置UUT信息
                calibrationRecord = SetTCInditorUUTInfo(calibrationRecord, scanedTask);

                //只有UUT校准过的数据才能导进来
                bool isAsFoundData = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                // As in the RTD switch import, these flags choose which halves are built, and
                // CalState later chooses which are kept.
                bool isAsLeftData = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                //AsFound
                if (isAsFoundData)
                {
                    //去掉NaN值
                    int bNoNaNCount = GetBNoNaNCount(scanedTask, true);

                    // bNoNaNCount sets how many calibration points are imported, taken in order
                    // from index 0; TaskCalPointList and the four as-found input and output lists
                    // must each hold at least that many entries.
                    ObservableCollection<TCIndicator_SetPointData> setPointDataList = new ObservableCollection<TCIndicator_SetPointData>();

                    //Asc，Desc
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // Example: a count of 2 builds set points with SequenceNumber 1 and 2,
                        // using TaskCalPointList[0] and [1] and entries 0 and 1 of each list.
                        for (int i = 0; i<bNoNaNCount;i++)
                        {
                            // Each set point is tied to AsFoundData, and its cycle entry is
                            // constructed with that set point's TestData.
                            TCIndicator_SetPointData asFoundTestData = new TCIndicator_SetPointData(calibrationRecord.AsFoundData);

                            //铣测点
                            asFoundTestData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            asFoundTestData.SequenceNumber = i + 1;

                            TCIndicator_SingleCyclePointData asFoundTestData2 = new TCIndicator_SingleCyclePointData(asFoundTestData.TestData);
                            asFoundTestData2.SequenceNumber = i + 1;

                            asFoundTestData2.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // Up lists fill the ascending readings and down lists the descending
                            // ones; input lists give the reference values, rounded to
                            // ReferenceDecimalDigits, and output lists give the UUT values,
                            // rounded to UUTDecimalDigits.
                            asFoundTestData2.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            asFoundTestData2.AscRefValueStr = DecimalDigitsRound.Round(asFoundTestData2.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asFoundTestData2.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            asFoundTestData2.AscUUTValueStr = DecimalDigitsRound.Round(asFoundTestData2.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            asFoundTestData2.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            asFoundTestData2.DescRefValueStr = DecimalDigitsRound.Round(asFoundTestData2.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asFoundTestData2.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            asFoundTestData2.DescUUTValueStr = DecimalDigitsRound.Round(asFoundTestData2.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                            asFoundTestData.SetPointDataList.Add(asFoundTestData2);
                            // Each set point holds exactly one cycle entry, and set points are
                            // added in calibration point order.
                            setPointDataList.Add(asFoundTestData);
                        }
                        (calibrationRecord.AsFoundData as Process_TC_Indicator_TestData).SourceProcessData = new ObservableCollection<TCIndicator_SetPointData>();
                        (calibrationRecord.AsFoundData as Process_TC_Indicator_TestData).SourceProcessData = setPointDataList;
                    }
                    else
                    {
                        //只有Asc
                        for (int i = 0; i < bNoNaNCount; i++)
                        {
                            // This branch fills the same ascending and descending fields from the
                            // same lists as the JJG branch above.
                            TCIndicator_SetPointData asFoundTestData = new TCIndicator_SetPointData(calibrationRecord.AsFoundData);


                            //铣测点
                            asFoundTestData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            asFoundTestData.SequenceNumber = i + 1;


                            TCIndicator_SingleCyclePointData asFoundTestData2 = new TCIndicator_SingleCyclePointData(asFoundTestData.TestData);
                            asFoundTestData2.SequenceNumber = i + 1;

                            asFoundTestData2.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            asFoundTestData2.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            asFoundTestData2.AscRefValueStr = DecimalDigitsRound.Round(asFoundTestData2.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asFoundTestData2.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            asFoundTestData2.AscUUTValueStr = DecimalDigitsRound.Round(asFoundTestData2.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            asFoundTestData2.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            asFoundTestData2.DescRefValueStr = DecimalDigitsRound.Round(asFoundTestData2.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asFoundTestData2.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            asFoundTestData2.DescUUTValueStr = DecimalDigitsRound.Round(asFoundTestData2.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                            asFoundTestData.SetPointDataList.Add(asFoundTestData2);
                            setPointDataList.Add(asFoundTestData);
                        }
                        (calibrationRecord.AsFoundData as Process_TC_Indicator_TestData).SourceProcessData = new ObservableCollection<TCIndicator_SetPointData>();
                        (calibrationRecord.AsFoundData as Process_TC_Indicator_TestData).SourceProcessData = setPointDataList;
                    }
                }

                //AsLeft
                if (isAsLeftData)
                {
                    // The as-left half repeats the as-found construction with bNoNaNCount taken
                    // for as-left and values read from CalDataAsLeft.
                    ObservableCollection<TCIndicator_SetPointData> setPointDataList = new ObservableCollection<TCIndicator_SetPointData>();
                    //去掉NaN值
                    int bNoNaNCount = GetBNoNaNCount(scanedTask, false);

                    //Asc，Desc
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // Needs bNoNaNCount entries in TaskCalPointList and in each of the four
                        // CalDataAsLeft input and output lists.
                        for (int i = 0; i < bNoNaNCount; i++)
                        {
                            // As-left points are built from AsLeftData, while all rounding digits
                            // come from AsFoundData. AsFoundData must be non-null at this point.
                            TCIndicator_SetPointData asLeftTestData = new TCIndicator_SetPointData(calibrationRecord.AsLeftData);

                            //铣测点
                            asLeftTestData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            asLeftTestData.SequenceNumber = i + 1;

                            // As in the as-found half, the cycle entry is built from the set
                            // point's TestData and carries the same SequenceNumber and SetPoint.
                            TCIndicator_SingleCyclePointData asLeftTestData2 = new TCIndicator_SingleCyclePointData(asLeftTestData.TestData);
                            asLeftTestData2.SequenceNumber = i + 1;

                            asLeftTestData2.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            asLeftTestData2.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            asLeftTestData2.AscRefValueStr = DecimalDigitsRound.Round(asLeftTestData2.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asLeftTestData2.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            asLeftTestData2.AscUUTValueStr = DecimalDigitsRound.Round(asLeftTestData2.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            asLeftTestData2.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            asLeftTestData2.DescRefValueStr = DecimalDigitsRound.Round(asLeftTestData2.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asLeftTestData2.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            asLeftTestData2.DescUUTValueStr = DecimalDigitsRound.Round(asLeftTestData2.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                            asLeftTestData.SetPointDataList.Add(asLeftTestData2);
                            setPointDataList.Add(asLeftTestData);
                        }
                        (calibrationRecord.AsLeftData as Process_TC_Indicator_TestData).SourceProcessData = new ObservableCollection<TCIndicator_SetPointData>();
                        (calibrationRecord.AsLeftData as Process_TC_Indicator_TestData).SourceProcessData = setPointDataList;
                    }
                    else
                    {
                        //只有Asc
                        for (int i = 0; i < bNoNaNCount; i++)
                        {
                            // This branch fills the same ascending and descending as-left fields
                            // from the same lists as the JJG branch above.
                            TCIndicator_SetPointData asLeftTestData = new TCIndicator_SetPointData(calibrationRecord.AsLeftData);

                            //铣测点
                            asLeftTestData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            asLeftTestData.SequenceNumber = i + 1;

                            TCIndicator_SingleCyclePointData asLeftTestData2 = new TCIndicator_SingleCyclePointData(asLeftTestData.TestData);
                            asLeftTestData2.SequenceNumber = i + 1;

                            asLeftTestData2.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            asLeftTestData2.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            asLeftTestData2.AscRefValueStr = DecimalDigitsRound.Round(asLeftTestData2.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asLeftTestData2.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            asLeftTestData2.AscUUTValueStr = DecimalDigitsRound.Round(asLeftTestData2.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            asLeftTestData2.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            asLeftTestData2.DescRefValueStr = DecimalDigitsRound.Round(asLeftTestData2.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            asLeftTestData2.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            asLeftTestData2.DescUUTValueStr = DecimalDigitsRound.Round(asLeftTestData2.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                            asLeftTestData.SetPointDataList.Add(asLeftTestData2);
                            setPointDataList.Add(asLeftTestData);
                        }
                        (calibrationRecord.AsLeftData as Process_TC_Indicator_TestData).SourceProcessData = new ObservableCollection<TCIndicator_SetPointData>();
                        (calibrationRecord.AsLeftData as Process_TC_Indicator_TestData).SourceProcessData = setPointDataList;
                    }
                }

                // Unlike the RTD switch import, no mode or standard check applies here: AsFound
                // keeps only as-found, AsLeft keeps only as-left, and AsFoundAndAsLeft keeps both.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        break;
                }

                // As before, as-left is calculated last, so its TestResult is the final
                // CalibrationResult whenever both halves remain.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                //保存数据
                bool isOK = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (isOK)
                {
                    // Same bookkeeping as the RTD switch import: the record number is appended in
                    // brackets followed by two spaces, and the import count goes up only after a
                    // successful save.
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                // Failures are handled as in the RTD switch import: the record is not saved, the
                // UUTID-based message is sent through DispatcherInvoke, and the exception is
                // logged without being rethrown.
                string message = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string messageInfo = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));

                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(message, messageInfo);
                }));
                Cal2Logger.Instance.Exception(ex);
            }
        }//end: ImportP_TCIndicator
    }
}
