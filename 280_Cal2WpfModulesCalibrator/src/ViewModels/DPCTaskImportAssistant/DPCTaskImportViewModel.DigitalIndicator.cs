/*
 * Imports one scanned digital temperature-indicator task into a calibration record, fills its test
 * data, runs the analysis and saves it to the data center. ImportP_DigitalIndicator first calls
 * SetPro_DigitalInditorUUTInfo, which sets up the record: gauge information, input signal type,
 * calibration profile and empty as-found and as-left test data. It then turns the task's as-found
 * and as-left reading lists into set-point entries, drops whichever phase the task state rules
 * out, and analyses each phase that remains. A record number is added to the caller's list and the
 * shared ImportTaskCount grows only when the save succeeds.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Selbera.Comm.Data.DPC;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// DPC任务导入实体类
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {

        /// <summary>
        /// 导入温度显示仪校准数据
        /// </summary>
        /// <param name="scanedTask"></param>
        public void ImportP_DigitalIndicator(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, bool isTC)
        {
            // Every failure below, including an out-of-range list index or a failed cast, ends in
            // the catch block, which reports the task and returns instead of rethrowing, so the
            // caller can go on with its next task.
            try
            {
                //校准数据基本数据保存
                calibrationRecord = SetPro_DigitalInditorUUTInfo(calibrationRecord, scanedTask, isTC);
                //校准测试数据

                bool AsFoundCal = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                // A phase whose flag is false gets no set points here and keeps the empty test
                // data created during setup, unless the state switch below clears it.
                bool AsLeftCal = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

               
                // The count comes from GetBNoNaNCount with true for the as-found side, and it
                // bounds the loop index t. Every list read in the loop must hold at least that
                // many entries.
                if (AsFoundCal)
                {

                    //" 会导入校准点数量对应的记录
                    int AsFoundSetPointCount = GetBNoNaNCount(scanedTask, true);
                    // Holds the set points built for this phase; it replaces the test data's
                    // SourceProcessData only after the loop ends.
                    ObservableCollection<Pro_SetPointData_Base> asFoundSetPointDataList = new ObservableCollection<Pro_SetPointData_Base>();
                    // UUTConfiguration has been filled by the setup call above, which chooses how
                    // the test data is initialised for each standard type.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {


                        // Each pass builds one set point with one single-cycle reading: t = 0
                        // gives sequence number 1, nominal point TaskCalPointList[0], and the
                        // first up and down input/output values.
                        for (int t = 0; t < AsFoundSetPointCount; t++)
                        {
                            // The set point is tied to AsFoundData, created during setup, and gets
                            // a fresh CalibrationPointInfo.
                            var asFndSctpnt = new Pro_DigitalIndicator_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            asFndSctpnt.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            asFndSctpnt.SequenceNumber = t + 1;
                            // The nominal calibration point also serves as the reference value for
                            // the set point.
                            asFndSctpnt.UUTRefValue = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];

                            // The reading is created against the set point's own TestData, so it
                            // belongs to the set point it is added to below.
                            var item = new Pro_DigitalIndicator_SingleCyclePointData(asFndSctpnt.TestData);
                            item.SequenceNumber = t + 1;
                            item.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            // Up-process lists fill the ascending pair and down-process lists fill
                            // the descending pair; in each, the input list gives the reference
                            // value and the output list gives the UUT value.
                            item.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[t];
                            item.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[t];
                            item.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[t];
                            item.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[t];
                            asFndSctpnt.SetPointDataList.Add(item);

                            // Set points are added in index order, so their sequence numbers run
                            // 1, 2, 3 and so on.
                            asFoundSetPointDataList.Add(asFndSctpnt);



                        }
                        (calibrationRecord.AsFoundData as Pro_DigitalIndicator_TestData).SourceProcessData = asFoundSetPointDataList;
                    }
                    else
                    {
                        // Builds the as-found set points for standard types other than JJG from
                        // the same task lists and index range.
                        for (int t = 0; t < AsFoundSetPointCount; t++)
                        {
                            var asFndSctpnt = new Pro_DigitalIndicator_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            asFndSctpnt.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            asFndSctpnt.SequenceNumber = t + 1;
                            asFndSctpnt.UUTRefValue = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];

                            var item = new Pro_DigitalIndicator_SingleCyclePointData(asFndSctpnt.TestData);
                            item.SequenceNumber = t + 1;
                            item.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            item.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[t];
                            item.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[t];
                            item.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[t];
                            item.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[t];
                            asFndSctpnt.SetPointDataList.Add(item);

                            asFoundSetPointDataList.Add(asFndSctpnt);

                        }
                        (calibrationRecord.AsFoundData as Pro_DigitalIndicator_TestData).SourceProcessData = asFoundSetPointDataList;

                    }


                }
                if (AsLeftCal)
                {
                    //" 会导入校准点数量对应的记录
                    ObservableCollection<Pro_SetPointData_Base> asLeftSetPointDataList = new ObservableCollection<Pro_SetPointData_Base>();
                    // GetBNoNaNCount is called with false to count the as-left side; as-left
                    // readings come from CalDataAsLeft, while the nominal points still come from
                    // the shared TaskCalPointList.
                    int AsLeftSetPointCount = GetBNoNaNCount(scanedTask, false);

                    // The as-left set points follow the same layout as the as-found ones, but they
                    // are tied to AsLeftData.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {


                        // For t = 2, the set point gets sequence number 3 and TaskCalPointList[2],
                        // and its reading takes element 2 of each as-left up and down list.
                        for (int t = 0; t < AsLeftSetPointCount; t++)
                        {
                            var asLftSctpnt = new Pro_DigitalIndicator_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            asLftSctpnt.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            asLftSctpnt.SequenceNumber = t + 1;
                            asLftSctpnt.UUTRefValue = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];

                            var item = new Pro_DigitalIndicator_SingleCyclePointData(asLftSctpnt.TestData);
                            item.SequenceNumber = t + 1;
                            item.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            item.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[t];
                            item.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[t];
                            item.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[t];
                            item.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[t];
                            asLftSctpnt.SetPointDataList.Add(item);

                            asLeftSetPointDataList.Add(asLftSctpnt);



                        }
                        (calibrationRecord.AsLeftData as Pro_DigitalIndicator_TestData).SourceProcessData = asLeftSetPointDataList;

                    }
                    else
                    {
                        // Builds the as-left set points for standard types other than JJG.
                        for (int t = 0; t < AsLeftSetPointCount; t++)
                        {
                            var asLftSctpnt = new Pro_DigitalIndicator_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            asLftSctpnt.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            asLftSctpnt.SequenceNumber = t + 1;
                            asLftSctpnt.UUTRefValue = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];

                            var item = new Pro_DigitalIndicator_SingleCyclePointData(asLftSctpnt.TestData);
                            item.SequenceNumber = t + 1;
                            item.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[t];
                            item.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[t];
                            item.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[t];
                            item.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[t];
                            item.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[t];
                            asLftSctpnt.SetPointDataList.Add(item);

                            asLeftSetPointDataList.Add(asLftSctpnt);



                        }
                        (calibrationRecord.AsLeftData as Pro_DigitalIndicator_TestData).SourceProcessData = asLeftSetPointDataList;

                    }


                }

                // The task's execution state decides which phase is kept: the AsFound state drops
                // as-left data, the AsLeft state drops as-found data, and any other state keeps
                // both.
                switch (scanedTask.CalState)
                {
                    // 初校状态取消保存已测试数据
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null; break;
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null; break;
                    default: break;
                }




                //数据分析   以下2个数据块统计参考标准器（标准表）的证后测量相关数据。示值误差是被检表的精度等级判定，mpe是标准表精度等级判定


                if (calibrationRecord.AsFoundData != null)//standard表分析 证前证后通过最坏间接判定统一分析
                {
                    // The test data gets the record's gauge information before Calculate, so the
                    // analysis works on the ranges, accuracy and resolution set during setup.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate(); //数据分析
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;  //将分析结果（证前）归到证书的分析结果
                }
                // If both phases remain, this block runs second and overwrites the result, so the
                // record takes the as-left result, with the as-found result kept only in
                // AsFoundData.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate(); //数据分析
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;  //将分析结果（证后）归到证书的分析结果
                }

                // The record is saved whether the analysis passed or failed; only the save outcome
                // decides the counting below.
                bool saveResult = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);

                if (saveResult)
                {
                    // recordNos is passed by ref and grows across calls. After two saved tasks
                    // with record numbers A and B it holds "[A]  [B]  ".
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }

            }
            catch (Exception ex)
            {
                // The message is built on the calling thread and shown through DispatcherInvoke,
                // so the box is shown by the dispatcher's thread rather than the import thread.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowInfo(info, message);
                    }));
                // A failed task leaves recordNos and ImportTaskCount unchanged, because both are
                // updated only after a successful save.
                Cal2Logger.Instance.Exception(ex);
            }


        }




        /// <summary>
        /// Builds the record's setup for a digital temperature indicator: base flags, gauge
        /// information from the task and any matched UUT, the input signal type chosen by isTC, a
        /// single-cycle profile and new test data for both phases. The caller fills that test data
        /// afterwards and relies on it being Pro_DigitalIndicator_TestData.
        /// </summary>
        private CalibrationRecord SetPro_DigitalInditorUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask, bool isTC)
        {
            //基本信息
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            // This placeholder profile is replaced by the digital indicator profile after the
            // common UUT information has been set.
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // The record is always flagged for JJG calibration mode, whatever standard type the
            // UUT configuration later shows.
            calibrationRecord.JJGCalibrationMode = true;

            //被检表基本数据
            calibrationRecord.UUTInfo = new Pro_TemperatureIndicatorGaugeInfo();
            // If no entry in P_uutTypeList has that type ID, FirstOrDefault leaves UUTType null.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 400010).FirstOrDefault(); //温度显示仪编号是400010
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // The customer text from the task is applied first; the UUT match test that follows
            // uses IsNotMatchUUT, which this method does not set.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uutCustomInfo = null;
            // Without a match, only the task's UUT ID is kept, as the factory number. With a
            // match, GetUUTDetailInfo fills the record from the stored UUT and may set
            // uutCustomInfo through ref.
            if (IsNotMatchUUT) //如果没找到匹配的UUT信息构造
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else//如果匹配上则按匹配上的UUT构造信息
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uutCustomInfo);
            }



            // The typed view is needed for the indicator-only fields below; the gauge information
            // was created with this type at the start.
            Pro_TemperatureIndicatorGaugeInfo uutinfo = calibrationRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            

            

            uutinfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The gauge keeps the range as doubles through floatToDouble, while the profile below
            // takes the task's range values directly.
            double lrv = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double urv = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            //仪表要求 用户输入的信号为 自动+执行主机实际接收的温度信号
            uutinfo.InputSignalURV = urv;
            uutinfo.InputSignalLRV = lrv;
            uutinfo.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;
            // Resolution follows from the number of input decimals: 2 decimals give 1 / 10^2 =
            // 0.01, and 0 decimals give 1.
            uutinfo.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);

            // The signal type is found by matching the task's input app number, either among
            // thermocouple signal entries or among RTD signal entries. The matched type ID is then
            // looked up in sub-type lists taken from UUTTypeHelper.
            if (isTC)
            {

                //不同的TC根据APP 41 042  11 13 31号 code ser 分类 
                var tcSignals = TCSignalType.GetTCSignals();
                // FirstOrDefault expects an entry with this app number; the ID it gives is then
                // looked up in the sub-types of two temperature type groups combined.
                var appNumber = tcSignals.FirstOrDefault(t => t.BRARANIX31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).UUTTypeID;
                var tcSignalList = new List<Cal2.Wpf.ModuleBase.UUTType>();
                tcSignalList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
                tcSignalList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                // If no sub-type has that ID, InputSignalType is left null.
                uutinfo.InputSignalType = tcSignalList.FirstOrDefault(t => t.UUTTypeID == appNumber);
            }
            else
            {
                //不同的RTD根据APP 51 43号分类 
                var rtdSignals = RTDSignalType.GetRTDSignals();
                // The RTD path takes the entry's SubUUTType, not its UUTTypeID, and searches only
                // one temperature type group.
                var appNumber = rtdSignals.FirstOrDefault(t => t.BRARANIX31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).SubUUTType;
                var rtdSignalList = new List<Cal2.Wpf.ModuleBase.UUTType>();
                rtdSignalList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
                uutinfo.InputSignalType = rtdSignalList.FirstOrDefault(t => t.UUTTypeID == appNumber);
            }



            //通用基本属性
            calibrationRecord = SetPro_CommUUTInfo(calibrationRecord, scanedTask);

            //校准参数

            calibrationRecord.TestConfiguration.Profile = new Pro_Digital_IndicatorCalibrationProfile()
            {
                Cycles = 1,
                InputSignalURV = scanedTask.TaskCalInfo.UUTInputMax,
                InputSignalLRV = scanedTask.TaskCalInfo.UUTInputMin,
                InputSignalUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ?
                Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner : Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Fixed,

                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? 0 :
                          (float)scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value,


            };
            // The profile assigned just above has one cycle and symmetric division. Its set-point
            // count comes from the as-found up-output list, even when only as-left data is
            // imported. Internal reference CJC gives inner mode with value 0; any other mode gives
            // fixed mode with the task's CJC value as a float. AutoDivideSetPoints then builds the
            // profile's point list from that profile and the UUT configuration.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            // Both branches create the two test data objects from the same gauge information and
            // profile; only the JJG branch also loads calibration items.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.AsFoundData = new Pro_DigitalIndicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_DigitalIndicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                // Only the configured calibration items whose service condition is first
                // calibration are passed on, and only to the as-found test data.
                ObservableCollection<CalibrationItem> firstCalibrationItems = new ObservableCollection<CalibrationItem>(
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                calibrationRecord.AsFoundData.InitialCalibrationItems(firstCalibrationItems);
            }
            else
            {
                calibrationRecord.AsFoundData = new Pro_DigitalIndicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_DigitalIndicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            }


            // The method returns the same record it received, with its contents replaced; callers
            // use the return value as the record to keep working on.
            return calibrationRecord;
        }
    }
}
