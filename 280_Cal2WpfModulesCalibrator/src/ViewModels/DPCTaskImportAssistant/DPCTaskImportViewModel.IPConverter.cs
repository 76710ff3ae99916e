/*
 * Turns one scanned DPC task for an I/P converter into a calibration record and saves it.
 * CommonP_IPConverterRecord fills in the record's UUT details, loads the default profile and its
 * calibration items, and sets the record number, interval, due date, norms and business type. It
 * then creates empty as-found and as-left JJG23_1989_TestData sets from a profile built on the
 * task's points. ImportP_IPConverterData calls it first and fills each set's PressureData from the
 * task's up and down readings. It then drops one set according to CalState and mode, calculates
 * whichever sets remain, and saves the record. GlobalParam.Instance settings (IsCalibrationMode,
 * the accuracy lists) and the profile's StandardType decide which data each set gets and which set
 * survives.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Device.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Data.DPC;
using Cal2.Device.Base;
using System.Timers;
using TransferFunction = Cal2.DomainModel.TransferFunction;
using XmTransferFunction = Selbera.Comm.Data.DPC.TransferFunction;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds the record in dependency order: UUTInfo first, then UUTConfiguration, and only
        /// then the items that read StandardType from that profile. The record is reassigned from
        /// phaseUUTCustomer and GetUUTDetailInfo, so the caller must use the returned instance
        /// rather than the argument. The local uut is null unless GetUUTDetailInfo supplies an
        /// asset, and that decides where the calibration interval comes from.
        /// </summary>
        private CalibrationRecord CommonP_IPConverterRecord(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            // Any existing UUTInfo is replaced with a fresh IPConvertersInfo, so the later casts
            // to IPConvertersInfo hold. The type is the first entry in P_uutTypeList with the
            // given ID, or null when none has it.
            calibrationRecord.UUTInfo = new IPConvertersInfo();
            calibrationRecord.UUTInfo.UUTType =
            P_uutTypeList.AsEnumerable<UUTType>()
            .Where<UUTType>(t => t.UUTTypeID == 1001100).FirstOrDefault();

            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            //组合UUT客户信息
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            //导入资产
            DomainModel.UUT uut = null;
            //没有匹配的变送器信息
            if (IsNotMatchUUT)
            {
                // With no matching asset, the task's UUTID is kept only as the factory number and
                // uut stays null. The interval later falls back to CalibratingPeriodDAO.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                // GetUUTDetailInfo may set uut through the ref argument; its CalInterval and
                // CalIntervalDateType are read further down.
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }

            ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal = new Signal();
            ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.Type = SignalType.ElectricSignal;
            ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.LRV = scanedTask.TaskCalInfo.UUTInputMin;
            ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.URV = scanedTask.TaskCalInfo.UUTInputMax;
            ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.Unit =
            scanedTask.TaskCalInfo.UUTInputUnit;

            ((IPConvertersInfo)calibrationRecord.UUTInfo).OutputSignal = new PressureRange(scanedTask.TaskCalInfo.UUTOutputMin
            , scanedTask.TaskCalInfo.UUTOutputMax, scanedTask.TaskCalInfo.UUTOutputUnit);



            ((IPConvertersInfo)calibrationRecord.UUTInfo).Range = new PressureRange(scanedTask.TaskCalInfo.UUTOutputMin
            , scanedTask.TaskCalInfo.UUTOutputMax, scanedTask.TaskCalInfo.UUTOutputUnit);
            // Resolution is looked up from the absolute output span and the FS error, so an
            // inverted range gives the same span. For example, output min 100 and max 20 give a
            // span of 80.
            var resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(scanedTask.TaskCalInfo.UUTOutputMax-scanedTask.TaskCalInfo.UUTOutputMin), scanedTask.TaskCalInfo.UUTFSError);
            
            ((IPConvertersInfo)calibrationRecord.UUTInfo).Resolution = resolution;
            ((IPConvertersInfo)calibrationRecord.UUTInfo).TransferFunction =
                scanedTask.TaskCalInfo.UUTTransferFunc == XmTransferFunction.Linear ? TransferFunction.Linear : TransferFunction.Square;


            ((UUTBaseInfo)calibrationRecord.UUTInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            ((IPConvertersInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.G;
            // The default profile is taken by UUT type and becomes the record's configuration. Its
            // StandardType drives the accuracy type, business type and which test data survive the
            // import.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // The profile is wrapped in a one-element collection because the item helper and the
            // settings loader take collections. This way only this profile is initialised. Both
            // calls must run before CalibrationItemList is copied below.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>(){calibrationRecord.UUTConfiguration});
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);

            //加载校准项信息
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy = new PressureAccuracy();
            // JJG profiles express accuracy as a verification level and every other standard as
            // full span. The FS percent itself is rounded to 7 decimals either way.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;
            ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskCalInfo.UUTFSError, 7);
            ((UUTBaseInfo)calibrationRecord.UUTInfo).AccuracyStr = ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.ToString();
            // Checks whether the rounded FS percent matches a standard accuracy within 0.00001.
            // First throws when nothing matches, and the catch then appends the value to the
            // custom list. For example, 0.25 present in AccuracyList causes no write, while a
            // value absent from it is added and saved.
            double accuracy;
            try
            {
                accuracy = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.Where<double>(t => Math.Abs(t - ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent) < 0.00001).First<double>();
            }
            catch
            {
                // The catch handles any exception, not only the no-match case, and writes the
                // whole custom list back each time.
                GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add(((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent);
                // The custom list is stored as one string joined with ":" under key
                // CustomAccuracyList in the IPConverters section of CalSettings. Save persists it.
                var dao = new SystemSetDAO("", "CalSettings");
                dao.SetValue("", "CalSettings",
                 "CustomAccuracyList", "IPConverters",
                 DataConverter.JoinWithIC(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray(), ":"));
                dao.Save();


            }

            // SetRecordNo may leave the number empty; then it becomes RecordNoPrefix followed by
            // the UUT name, e.g. prefix "IP" and name "PT01" give "IPPT01".
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            //校准间隔信息
            if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
            {
                // The enclosing check already guarantees both asset values are non-null, so the
                // casts always run and the asset's interval wins over the default period.
                calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval == null ? (int?)null : (int)uut.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType == null ? (int?)null : (int)uut.CalIntervalDateType;
            }
            else
            {
                // Without asset interval data, the default period for this UUT info is used. If
                // that is also null, the interval stays unset and no due date is computed below.
                var data = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (data != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = data.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = data.DateType.ID;
                }
            }
           
            // Supplies the list of interval date types alongside the chosen one.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();


            //校准日期处理
            try
            {
                // The calibration date is the task's update time. If parsing fails, the error is
                // only logged and the date keeps whatever value the record already had.
                calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(scanedTask.TaskUpdateTime);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            if (calibrationRecord.CalibrationInfo.CalIntervalValue != null)
            {
                // The due date is derived from the calibration date, the interval value and
                // CalIntervalDateTypeObject, and is computed only when an interval value exists.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                    calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            }
            
            //标准名称
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm of the profile supplies the record's code and name. Every norm,
                // the first included, is then copied into a serializable list.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                SerializableIndustryNorm tempsz;
                foreach (DomainModel.TestConfiguration.IndustryNorm s in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    tempsz = new SerializableIndustryNorm(s);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(tempsz);
                }
            }

            // Under JJG the business type is verification, and JJGCalibrationMode mirrors the
            // global calibration mode. Any other standard is treated as calibration with
            // JJGCalibrationMode always true.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.JJGCalibrationMode = true;
                }
                else
                {
                    calibrationRecord.JJGCalibrationMode = false;
                }
            }
            else
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }

            //////////构造calibrationProfile
            IPConvertersCalibrationProfile calibrationInfo = new IPConvertersCalibrationProfile();
            ((IPConvertersCalibrationProfile)calibrationInfo).ElectricRange = ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal;
            // The set-point count comes from TaskCalPoints while values are read from
            // TaskCalPointList, so the list must hold at least that many entries. Each point is
            // rounded to 7 decimals and numbered from 1.
            calibrationInfo.SetPointNumber = scanedTask.TaskCalInfo.TaskCalPoints;
            calibrationInfo.Points = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo tempForJJG;
            for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPoints; i++)
            {
                tempForJJG = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(((double)(scanedTask.TaskCalInfo.TaskCalPointList[i])), 7));
                tempForJJG.SequenceNumber = i + 1;
                calibrationInfo.Points.Add(tempForJJG);
            }
            // Each point is taken once per direction, so one cycle is configured.
            calibrationInfo.Cycles = 1;

            //创建一个空的TestData
            calibrationRecord.AsFoundData = new JJG23_1989_TestData((UUTBaseInfo)calibrationRecord.UUTInfo, calibrationInfo,GlobalParam.Instance.IPConverters.Accuracy);
            // Both sets are created empty from the same profile and the global I/P converter
            // accuracy settings; their PressureData is filled by the caller.
            calibrationRecord.AsLeftData = new JJG23_1989_TestData((UUTBaseInfo)calibrationRecord.UUTInfo, calibrationInfo, GlobalParam.Instance.IPConverters.Accuracy);
            return calibrationRecord;
        }
        /// <summary>
        /// 导入I/P转换器任务采集数据
        /// </summary>
        /// <param name="scanedTask"></param>
        public void ImportP_IPConverterData(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {

            // Everything runs inside one try. Any failure skips the save, leaves recordNos and
            // ImportTaskCount unchanged, tells the user which UUTID failed, and logs the
            // exception.
            try
            {
                

                // The record has to be fully built first, because the set-point data below
                // reference its test data sets and read its StandardType.
                calibrationRecord = CommonP_IPConverterRecord(calibrationRecord, scanedTask);
                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData = new ObservableCollection<DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData>();
                // The as-found readings go into AsFoundData in calibration mode, under ISO17025,
                // or when the task holds only as-found data. Otherwise, in JJG verification mode
                // for AsLeft or AsFoundAndAsLeft, the task's as-left readings are placed in
                // AsFoundData, which is the set the switch below keeps in that mode.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 
                    || scanedTask.CalState==ExcuteState.AsFound)
                {
                    // The loop runs over TaskCalPointList. Each up and down input and output list
                    // of the task data is indexed by the same i, so each must be at least that
                    // long.
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo tempCalPoint = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                        tempCalPoint.SequenceNumber = i + 1;
                        tempCalPoint.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                        // Each set point is converted through floatToDouble and rounded to 7
                        // decimals, matching the rounding used for the profile's points.
                        double result = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        tempCalPoint.SetPoint = result;
                        tempCalPoint.SetPoint = DecimalDigitsRound.RoundDouble45(tempCalPoint.SetPoint, 7);


                        DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData tempOne = new DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData();
                        tempOne.TestData = calibrationRecord.AsFoundData;
                        tempOne.CalibrationPoint = tempCalPoint;
                        tempOne.SequenceNumber = i + 1;
                        tempOne.CycleIndex = 1;
                        // Up-process readings fill the ascending values and down-process readings
                        // fill the descending ones. Input lists become reference values and output
                        // lists become UUT values.
                        tempOne.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        tempOne.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        tempOne.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        tempOne.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(tempOne);

                    }
                    
                }
                //导入AsLeft
                else if (scanedTask.CalState == ExcuteState.AsLeft || scanedTask.CalState == ExcuteState.AsFoundAndAsLeft)
                {

                    // This is the same construction as above, reading the task's as-left lists
                    // while still adding to the AsFoundData collection.
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo tempCalPoint = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                        tempCalPoint.SequenceNumber = i + 1;
                        tempCalPoint.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                        double result = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        tempCalPoint.SetPoint = result;
                        tempCalPoint.SetPoint = DecimalDigitsRound.RoundDouble45(tempCalPoint.SetPoint, 7);
                        DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData tempOne = new DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData();
                        tempOne.TestData = calibrationRecord.AsFoundData;
                        tempOne.CalibrationPoint = tempCalPoint;
                        tempOne.SequenceNumber = i + 1;
                        tempOne.CycleIndex = 1;
                        tempOne.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        tempOne.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        tempOne.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        tempOne.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(tempOne);

                    }

                }
                


                //校准模式下，导入asleft部分数据
                ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData = new ObservableCollection<DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData>();
                // The as-left readings fill AsLeftData only in calibration mode or under ISO17025;
                // otherwise AsLeftData stays empty.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo tempCalPoint = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                        tempCalPoint.SequenceNumber = i + 1;
                        tempCalPoint.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                        double result = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        tempCalPoint.SetPoint = result;
                        tempCalPoint.SetPoint = DecimalDigitsRound.RoundDouble45(tempCalPoint.SetPoint, 7);

                        DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData tempOne = new DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData();
                        tempOne.TestData = calibrationRecord.AsLeftData;
                        tempOne.CalibrationPoint = tempCalPoint;
                        tempOne.SequenceNumber = i + 1;
                        tempOne.CycleIndex = 1;
                        tempOne.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        tempOne.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        tempOne.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        tempOne.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        
                        ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData.Add(tempOne);

                    }

                }
                //根据CalState来进行赋值
                switch (scanedTask.CalState)
                {
                    // An as-found-only task never keeps as-left data.
                    case ExcuteState.AsFound: calibrationRecord.AsLeftData = null; break;
                    case ExcuteState.AsLeft:
                        // For AsLeft in JJG verification mode, AsFoundData already holds the
                        // as-left readings, so the empty AsLeftData is dropped. In every other
                        // case the as-found set is dropped instead.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG) { calibrationRecord.AsLeftData = null; }
                        else
                            calibrationRecord.AsFoundData = null; break;
                    case ExcuteState.AsFoundAndAsLeft:
                        // For AsFoundAndAsLeft, both sets are kept except in JJG verification
                        // mode, where only AsFoundData, holding as-left readings, remains.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG) { calibrationRecord.AsLeftData = null; }
                        break;
                }
                //calculate
                if (calibrationRecord.AsFoundData != null)
                {
                    // The record's current UUTInfo is attached before Calculate runs. When both
                    // sets survive, the as-left result below overwrites the as-found result as the
                    // record's result.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = ((JJG23_1989_TestData)calibrationRecord.AsFoundData).TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = ((JJG23_1989_TestData)calibrationRecord.AsLeftData).TestResult;
                }
                

                // Only a successful save appends the record number as "[number]" plus two spaces
                // to recordNos and increments ImportTaskCount. A false return adds nothing and
                // shows no message.
                bool isSaveSuccess = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (isSaveSuccess)
                {

                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }

            }
            catch (Exception ex)
            {
                // The failure message is shown through DispatcherInvoke and prefixed with the
                // task's UUTID, so the user can see which task failed.
                this.DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));

                }
                );

                // The exception is logged after the message has been queued.
                Cal2Logger.Instance.Exception(ex);
            }

        }

    }
}
