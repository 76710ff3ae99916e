/*
 * Turns a scanned device task into a saved calibration record for an analogue indicator.
 * SetPro_AnalogueIndicatorUUTInfo first fills the record. Then, for the as-found and as-left
 * phases the task flags, one set-point entry is built per calibration point, each holding a single
 * cycle of ascending and descending readings, and the list goes into that phase's
 * SourceProcessData. The phase that does not match the task's CalState is dropped, and each
 * remaining phase is recalculated and its result copied to CalibrationInfo. The record is saved
 * through CalibrationDataBAO, and only a successful save appends its record number to recordNos
 * and increments ImportTaskCount.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Cal2.DomainModel;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Selbera.Comm.Devices.APC2;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
	/// <summary>
	/// DPC任务导入助手ViewModel
	/// </summary>
	public partial class DPCTaskImportViewModel : TaskImportBaseViewModel 
	{
		#region Methods

		/// <summary>
        /// ImportP_AnalogueIndicator
		/// </summary>
		/// <param name="scanedTask"></param>
        /// <param name="calibrationRecord"></param>  
        public void ImportP_AnalogueIndicator(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, bool isTC)
		{
            // Any exception while building, calculating or saving is caught below, so a failed
            // task never changes recordNos or ImportTaskCount and the caller can move on to the
            // next task.
            try
            {

                //准备校准记录
                calibrationRecord = SetPro_AnalogueIndicatorUUTInfo(calibrationRecord, scanedTask, isTC);

                // The two flags are tested independently, so a task can fill as-found data,
                // as-left data, both, or neither.
                bool isCalAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool isCalAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;
                // Assigned only by the save call near the end; it decides whether this task counts
                // as imported.
                bool isSave;
                // As-found readings come from TaskCalData.CalDataAsFound and are written into
                // calibrationRecord.AsFoundData, whose decimal-digit settings control the rounding
                // of the display strings.
                if (isCalAsFound)
                {

                    // The count from GetBNoNaNCount with true bounds the loop, so TaskCalPointList
                    // and the four as-found Up/Down lists must each hold at least this many
                    // entries. Indexing past the end throws, and the catch block reports it as bad
                    // task data.
                    int calI = GetBNoNaNCount(scanedTask, true);

                    
                    // Collects one entry per calibration point, in point order; it replaces
                    // SourceProcessData as a whole after the loop.
                    ObservableCollection<Pro_SetPointData_Base> proSetPointDataBaseCollection = new ObservableCollection<Pro_SetPointData_Base>();
                    // Both branches of this test build identical entries and assign them to the
                    // same property. The standard type does not change the result here.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // With calI = 3, this creates entries with sequence numbers 1, 2 and 3
                        // from TaskCalPointList[0], [1] and [2].
                        for (int i = 0; i < calI; i++)
                        {
                            // Each entry is tied to AsFoundData and gets a new
                            // CalibrationPointInfo. Its set point, nominal value and UUT reference
                            // value all take the same task calibration point.
                            Pro_AnalogueIndicator_SetPointData proAnalogueIndicatorSetPointData = new Pro_AnalogueIndicator_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo())
                            {
                                SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                SequenceNumber = i + 1,
                                NominalValue = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i]

                            };

                            // The cycle is built on the entry's TestData. Ascending fields read
                            // the Up lists and descending fields read the Down lists. Input values
                            // are rounded with ReferenceDecimalDigits and output values with
                            // UUTDecimalDigits. Each output value is stored both as the UUT value
                            // and as the EMF zero-deviation value.
                            Pro_AnalogueIndicator_SingleCyclePointData proAnalogueIndicatorSingleCyclePointData =
                                new Pro_AnalogueIndicator_SingleCyclePointData(proAnalogueIndicatorSetPointData.TestData)
                                    {
                                        SequenceNumber = i + 1,
                                        SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                        AscRefZeroDeviationValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i],
                                        AscRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i],
                                                calibrationRecord.AsFoundData.ReferenceDecimalDigits),
                                        AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i],
                                                calibrationRecord.AsFoundData.UUTDecimalDigits),
                                        DescRefZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i],
                                        DescRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i],
                                                calibrationRecord.AsFoundData.ReferenceDecimalDigits),
                                        DescUUTValue =
                                            scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i],
                                                calibrationRecord.AsFoundData.UUTDecimalDigits),
                                    };


                            // Each set point gets exactly one cycle; no repeated cycles are
                            // imported from the task.
                            proAnalogueIndicatorSetPointData.SetPointDataList.Add(proAnalogueIndicatorSingleCyclePointData);

                            // Entries are added in loop order, so their position in the collection
                            // matches their SequenceNumber minus one.
                            proSetPointDataBaseCollection.Add(proAnalogueIndicatorSetPointData);
                        }
                        
                        (calibrationRecord.AsFoundData as Pro_JJG951_2000_TestData).SourceProcessData =
                            proSetPointDataBaseCollection;
                    }
                    else
                    {
                        // Same loop as the JJG branch: same count, same point lists and same
                        // rounding rules.
                        for (int i = 0; i < calI; i++)
                        {
                            // Bound to AsFoundData with the calibration point as set point,
                            // nominal and reference value, as in the JJG branch.
                            Pro_AnalogueIndicator_SetPointData proAnalogueIndicatorSetPointData = new Pro_AnalogueIndicator_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo())
                            {
                                SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                SequenceNumber = i + 1,
                                NominalValue = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i]

                            };

                            // Same field mapping as the JJG branch: Up/Down input values rounded
                            // to reference digits, output values rounded to UUT digits and stored
                            // twice.
                            var proAnalogueIndicatorSingleCyclePointData =
                                new Pro_AnalogueIndicator_SingleCyclePointData(proAnalogueIndicatorSetPointData.TestData)
                                    {
                                        SequenceNumber = i + 1,
                                        SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                        AscRefZeroDeviationValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i],
                                        AscRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i],
                                                calibrationRecord.AsFoundData.ReferenceDecimalDigits),
                                        AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i],
                                                calibrationRecord.AsFoundData.UUTDecimalDigits),
                                        DescRefZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i],
                                        DescRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i],
                                                calibrationRecord.AsFoundData.ReferenceDecimalDigits),
                                        DescUUTValue =
                                            scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i],
                                                calibrationRecord.AsFoundData.UUTDecimalDigits),
                                    };


                            // One cycle per set point, as in the other branch.
                            proAnalogueIndicatorSetPointData.SetPointDataList.Add(proAnalogueIndicatorSingleCyclePointData);

                            // Kept in point order for the assignment after the loop. The cast
                            // there requires AsFoundData to be a Pro_JJG951_2000_TestData;
                            // otherwise the null result makes the assignment throw, and the catch
                            // block reports it.
                            proSetPointDataBaseCollection.Add(proAnalogueIndicatorSetPointData);
                        }


                        (calibrationRecord.AsFoundData as Pro_JJG951_2000_TestData).SourceProcessData = proSetPointDataBaseCollection;
                    }
                }
                // Runs even when the as-found block ran, reading CalDataAsLeft and writing into
                // AsLeftData with its own decimal-digit settings.
                if (isCalAsLeft)
                {
                    // A separate collection, so the as-found and as-left process data never share
                    // entries.
                    var proSetPointDataBaseCollection = new ObservableCollection<Pro_SetPointData_Base>();


                    // Passing false makes GetBNoNaNCount count for the as-left phase, so this loop
                    // bound can differ from the as-found one.
                    int calI = GetBNoNaNCount(scanedTask, false);

                    // As in the as-found block, both branches produce the same entries and the
                    // same assignment.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // Sequence numbers again start at 1 and follow TaskCalPointList from index
                        // 0, so as-found and as-left entries for the same point share a
                        // SequenceNumber.
                        for (int i = 0; i < calI; i++)
                        {
                            // Bound to AsLeftData, so the entry belongs to the as-left test data
                            // rather than the as-found one.
                            Pro_AnalogueIndicator_SetPointData proAnalogueIndicatorSetPointData = new Pro_AnalogueIndicator_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo())
                            {
                                SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                SequenceNumber = i + 1,
                                NominalValue = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i]

                            };

                            // Same mapping as for as-found, but from the CalDataAsLeft lists,
                            // rounded with AsLeftData's ReferenceDecimalDigits and
                            // UUTDecimalDigits.
                            Pro_AnalogueIndicator_SingleCyclePointData proAnalogueIndicatorSingleCyclePointData =
                                new Pro_AnalogueIndicator_SingleCyclePointData(proAnalogueIndicatorSetPointData.TestData)
                                    {
                                        SequenceNumber = i + 1,
                                        SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                        AscRefZeroDeviationValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i],
                                        AscRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i],
                                                calibrationRecord.AsLeftData.ReferenceDecimalDigits),
                                        AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i],
                                                calibrationRecord.AsLeftData.UUTDecimalDigits),
                                        DescRefZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i],
                                        DescRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i],
                                                calibrationRecord.AsLeftData.ReferenceDecimalDigits),
                                        DescUUTValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i],
                                                calibrationRecord.AsLeftData.UUTDecimalDigits),

                                    };
                            // One cycle per as-left set point.
                            proAnalogueIndicatorSetPointData.SetPointDataList.Add(proAnalogueIndicatorSingleCyclePointData);

                            // Added in point order. The assignment after the loop requires
                            // AsLeftData to be a Pro_JJG951_2000_TestData for the cast to succeed.
                            proSetPointDataBaseCollection.Add(proAnalogueIndicatorSetPointData);
                        }
                        (calibrationRecord.AsLeftData as Pro_JJG951_2000_TestData).SourceProcessData = proSetPointDataBaseCollection;
                    }
                    else
                    {
                        // Same loop as the JJG as-left branch.
                        for (int i = 0; i < calI; i++)
                        {
                            // Bound to AsLeftData, with the calibration point used for set point,
                            // nominal and reference value.
                            Pro_AnalogueIndicator_SetPointData proAnalogueIndicatorSetPointData = new Pro_AnalogueIndicator_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo())
                            {
                                SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                SequenceNumber = i + 1,
                                NominalValue = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i]

                            };

                            // Identical to the JJG as-left mapping: Up/Down input and output
                            // values from CalDataAsLeft with the same rounding.
                            var proAnalogueIndicatorSingleCyclePointData =
                                new Pro_AnalogueIndicator_SingleCyclePointData(proAnalogueIndicatorSetPointData.TestData)
                                    {
                                        SequenceNumber = i + 1,
                                        SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i],
                                        AscRefZeroDeviationValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i],
                                        AscRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i],
                                                calibrationRecord.AsLeftData.ReferenceDecimalDigits),
                                        AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i],
                                        AscRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i],
                                                calibrationRecord.AsLeftData.UUTDecimalDigits),
                                        DescRefZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i],
                                        DescRefZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i],
                                                calibrationRecord.AsLeftData.ReferenceDecimalDigits),
                                        DescUUTValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValue =
                                            scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i],
                                        DescRefEMFZeroDeviationValueStr =
                                            DecimalDigitsRound.Round(
                                                scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i],
                                                calibrationRecord.AsLeftData.UUTDecimalDigits),

                                    };
                            // Single cycle per set point.
                            proAnalogueIndicatorSetPointData.SetPointDataList.Add(proAnalogueIndicatorSingleCyclePointData);

                            // Collected in order and assigned to AsLeftData's SourceProcessData
                            // after the loop.
                            proSetPointDataBaseCollection.Add(proAnalogueIndicatorSetPointData);
                        }

                        (calibrationRecord.AsLeftData as Pro_JJG951_2000_TestData).SourceProcessData = proSetPointDataBaseCollection;
                    }
                }

                // The task's execution state decides which phase survives, even if both were
                // filled above. Any other state keeps both phases.
                switch (scanedTask.CalState)
                {
                    // An as-found-only task drops the as-left data, so only as-found results are
                    // calculated and saved.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    // An as-left-only task drops the as-found data.
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;
                        break;
                }

                // AsFoundData can be null here after the switch, so calculation runs only for
                // phases that are still present.
                if (calibrationRecord.AsFoundData != null)
                {
                    // UUTInfo is copied onto the test data before Calculate, which runs on the
                    // test data object.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    // The record's overall result takes the as-found test result.
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // This runs after the as-found block. When both phases remain, the as-left result
                // overwrites the as-found result in CalibrationInfo.
                if (calibrationRecord.AsLeftData != null)
                {
                    // Same order as for as-found: attach UUTInfo, calculate, then copy the result.
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                
                //保存校准记录
                isSave = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // A failed save that returns false, rather than throwing, skips both the
                // record-number append and the count, and shows no message.
                if (isSave)
                {
                    // Each saved record adds its number in brackets followed by two spaces.
                    // Starting from an empty string, saving records 12 and 13 gives "[12]  [13]
                    // ".
                    recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    // Counts only records that were actually saved.
                    ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                // The title and message texts are looked up through LanguageHelper, and the
                // message is prefixed with the task's UUTID so the user can see which task failed.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
               
                // The message box is shown through DispatcherInvoke rather than called directly.
                this.DispatcherInvoke(new Action(()=>{
                    ACalMessageBox.ShowInfo(info,message);
                }));

                // The exception is logged after the message is queued, and is not rethrown, so the
                // caller carries on.
                Cal2Logger.Instance.Exception(ex);

            }
		}


		#endregion

	}
}
