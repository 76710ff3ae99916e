/*
 * Imports instruments and their test results from a DPC2 device into the calibration database.
 * ImportDUT asks the device for an instrument description, with up to three attempts. It turns the
 * description into a UUT with DIInstrumentToUUT and saves it through UUTDAO. ImportTaskResult
 * passes the selected as-left and as-found results to ImportRecord and marks them imported. The
 * private Initialize_* methods fill a UUT from a dial gauge, digital gauge, transmitter or sensor
 * description, storing a serialized calibration profile built from the device's test points and
 * adding any accuracy class missing from the matching global settings list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Devices;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    using UUT = Cal2.DomainModel.UUT;
    public partial class TaskImportHelpers:DPC2TaskImportViewModel
    {
        /// <summary>
        /// Backing field for Instance, created on the first access and shared by every caller
        /// afterwards.
        /// </summary>
        private static TaskImportHelpers _Instance;

        /// <summary>
        /// 获取该类的实例,单例模式
        /// </summary>
        public static TaskImportHelpers Instance
        {
            get
            {
                // The null check and the construction both run under _Lock, so concurrent first
                // accesses still create a single instance.
                lock (_Lock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new TaskImportHelpers();
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Read from GlobalParam on every access, so it always reflects the task name selected at
        /// that moment.
        /// </summary>
        public int TaskNameChoose { get { return GlobalParam.Instance.SelectedTaskNameNoSetting.ID; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        private TaskImportHelpers()
        {

        }

        /// <summary>
        /// Returns true only when UUTDAO.Save succeeds. isOnline turns false only when the device
        /// gave no response or an incorrect one. An exception outside the retry loop shows a
        /// message box, sets StatusFlag to Failed and leaves isOnline true.
        /// </summary>
        public bool ImportDUT(ScanedTask dut, DPC2Device decice,out bool isOnline)
        {
            isOnline = true;
            try
            {
                iResponse<DIInstrument> response = null;
                int count = 0;
                // Up to three calls, leaving at the first one that does not throw, and only the
                // third failure is logged. For example, throw, throw, success leaves count at 2
                // with a response, while three throws leave count at 3 and response null.
                do
                {
                    try
                    {
                        response = decice.GetTaskInstrument(dut.DeviceID);
                        break;
                    }
                    catch (Exception e)
                    {
                        count++;
                        if (count > 2) 
                        {
                            Cal2Logger.Instance.Exception(e);
                        }
                    }
                }
                while (count < 3);

                // Reached with null after three failed attempts, which counts as the device being
                // offline.
                if (response==null)
                {
                    isOnline = false;
                    return false;
                }

                if (!response.IsCorrect)
                {
                    // The device's error content is logged with ImportShowDetail as a prefix, and
                    // the import stops as offline.
                    Cal2Logger.Instance.Exception(new Exception(this.ImportShowDetail + ":" + response.GetContent(true, true)));
                    isOnline = false;
                    return false;
                }
                else
                {
                    // DIInstrumentToUUT sets this flag through ref, and it is handed on to
                    // UUTDAO.Save together with the UUT.
                    bool isNew = false;

                    UUT uut = DIInstrumentToUUT(response.Result, ref isNew);

                    if (uut != null)
                    {
                        return UUTDAO.Save(uut, isNew);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string msg = string.Format("{0} {1} {2}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTUUT"), dut.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILD"));
                // The message box is shown through DispatcherInvoke, with the text built here from
                // localized strings and the device name.
                DispatcherInvoke(() => { ACalMessageBox.ShowInfo(title, msg); });
                StatusFlag = UpdateControlsStatus.Failed;
                return false;
            }
        }

        /// <summary>
        /// Returns how many ImportRecord calls were made: in setting mode always 1, otherwise one
        /// per selected result. Any exception returns 0, even if some records were imported before
        /// it.
        /// </summary>
        public int ImportTaskResult(ScanedTask task, bool settingMode)
        {
            try
            {
                int count = 0;
                // SN is set on the shared singleton to the task's device number before any record
                // is imported.
                TaskImportHelpers.Instance.SN = task.DeviceNo;
                if (settingMode)
                {
                    // Setting mode imports at most one selected as-left and one selected as-found
                    // result together in a single ImportRecord call, passing null for a side with
                    // no selection.
                    TaskResultInfo ltask = task.AsLeftTaskResultInfo.FirstOrDefault(p => p.IsSelected);
                    TaskResultInfo rtask = task.AsFoundTaskResultInfo.FirstOrDefault(p => p.IsSelected);

                    ImportRecord(task, ltask == null ? null : ltask.ResultInfo, rtask == null ? null : rtask.ResultInfo);
                    if (ltask != null)
                    {
                        // The selected item is looked up again, and Imported is set before
                        // IsSelected is cleared. Clearing first would make the second lookup find
                        // nothing and fail.
                        task.AsLeftTaskResultInfo.FirstOrDefault(p => p.IsSelected).Imported = true;
                        task.AsLeftTaskResultInfo.FirstOrDefault(p => p.IsSelected).IsSelected = false;
                    }
                    if (rtask != null)
                    {
                        task.AsFoundTaskResultInfo.FirstOrDefault(p => p.IsSelected).Imported = true;
                        task.AsFoundTaskResultInfo.FirstOrDefault(p => p.IsSelected).IsSelected = false;
                    }
                    // Counted once whatever was selected; with no selection ImportRecord still
                    // receives two nulls and the result is 1.
                    count++;
                }
                else
                {
                    // Default mode imports each selected result on its own. AsLeft results go in
                    // the as-left argument, and any other result type goes in the as-found
                    // argument.
                    foreach (TaskResultInfo item in task.DefaultTaskResultInfo)
                    {
                        if (item.IsSelected)
                        {
                            if (item.ResultInfo.ResultType == ResultType.AsLeft)
                                ImportRecord(task, item.ResultInfo, null);
                            else
                                ImportRecord(task, null, item.ResultInfo);
                            item.IsSelected = false;
                            item.Imported = true;
                            count++;
                        }
                    }
                }
                // The task is marked imported and deselected even when nothing in it was selected.
                task.Imported = true;
                task.IsSelected = false;
                return count;
            }
            catch (Exception e)
            {
                // The error is reported only when the task carries an instrument; otherwise the
                // failure just returns 0.
                if (task.Instrument!=null)
                {
                    ImportErrorMessage(e, task.Instrument.Name);
                }
                return 0;
            }
        }

        #region buildCalPoint
        /// <summary>
        /// 根据压力表构造UUT类型
        /// </summary>
        /// <param name="dIInstrument"></param>
        /// <returns></returns>
        private void Initialize_PressureDialGaugeUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            // Cast to reach ScaleDivision below.
            DIPressureDialGauge pressureDialGauge = dIInstrument as DIPressureDialGauge;

            #region 设置uut的属性，准确度等级，默认允许值为10个
            // The tolerance type depends on the company configured in ACalProductInfo:
            // VerificationLevel for the one value tested, FullSpan for all others.
            if (ACalProductInfo.Company == CompanyName.Selbera)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }
            uut.Shotpin = true;
            // The accuracy class comes from the first error entry, whose tolerance is read as a
            // DISpanErrorTolerance.
            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            // Resolution from the accuracy decimals: AccuracyDecimals 2 gives 1/10^2 = 0.01.
            uut.Resolution = 1 / Math.Pow(10, (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);
            // Rounded to three decimals, a scale division of 0.01234 becomes 0.012, and this is
            // the Resolution left on the UUT.
            uut.Resolution = Math.Round(pressureDialGauge.ScaleDivision, 3); //precision digitals than 3
            uut.OutputSignalString = string.Empty;

            // Copied into a local so the lambdas below compare against a fixed number.
            double tolerenceLevel = uut.ToleranceLevelSelectedItem;

            // An accuracy class below 1, such as 0.4 or 0.25, makes the gauge a precision gauge,
            // but only for the Selbera company. Everything else, including 1.6, is an ordinary dial
            // gauge.
            if (uut.ToleranceLevelSelectedItem < 1 && ACalProductInfo.Company == CompanyName.Selbera)//1条件根据表的精度，将uut分精密表和普通压力表
            {
                // Precision gauge: type 100110 with the common precision subtype by default. When
                // process settings exist, a Period readout keeps that subtype and any other
                // readout format selects PrecisionGauge300Box.
                uut.CurrentUUTType = UUTTypeHelper.GetUUTType(100110);

                uut.UUTSubTypeID = PrecisionPressureGaugeType.CommonPrecisionGauge.UUTTypeID;
                if (dIInstrument.TestInfo != null && dIInstrument.TestInfo.ProcessSetting != null)
                {
                    uut.UUTSubTypeID = (dIInstrument.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).ReadoutFormat ==
                        ReadoutFormatType.Period ? PrecisionPressureGaugeType.CommonPrecisionGauge.UUTTypeID
                        : PrecisionPressureGaugeType.PrecisionGauge300Box.UUTTypeID;
                }

                try
                {
                    // First throws when no listed class lies within 1e-5 of the level, and the
                    // catch then adds the level as a custom accuracy. A level of 0.4 matching a
                    // stored 0.4000001 is found; 0.35 missing from the list is saved. Any other
                    // exception here also ends in SaveCustomAccuracy.
                    _ = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tolerenceLevel) < 1e-5).First();
                }
                catch
                {
                    //逐点判断精度,如没有匹配的精度,则添加至列表
                    SaveCustomAccuracy(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PrecisionPressureGauge");
                }
            }
            else
            {
                // Ordinary dial gauge, type 100100, checked against the dial gauge grade list.
                uut.CurrentUUTType = UUTTypeHelper.GetUUTType(100100);

                #region 若普通压力表准确度等级和精密表压力表准确度等级判断
                try
                {
                    _ = ((AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tolerenceLevel) < 1e-5).First();
                }
                catch
                {
                    //逐点判断精度,如没有匹配的精度,则添加至列表
                    SaveCustomAccuracy(((AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DialPressureGauge");
                }
                #endregion
            }
            #endregion

            #region 设置校准点位
            // Setpoints are counted by sign, and zero counts as positive.
            int negativePointNumber = 0;
            int positivePointNumber = 0;

            // Number of decimal digits used to round each setpoint.
            int numberDigit = dIInstrument.InputRange.Digits;

            //先进性top采集
            List<DITPoint> tPoints = null;
            // Without test info or process settings, tPoints stays null and the profile keeps its
            // default points, counts, cycles and tapping.
            if (dIInstrument.TestInfo != null && dIInstrument.TestInfo.ProcessSetting != null)
            {
                tPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            // Reads .Value of InputSignalLRV and InputSignalURV, so the UUT's input range must
            // already be set before this method runs.
            profile.Range = new PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
            profile.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);

            if (tPoints != null)
            {
                profile.Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>();
                profile.SetPointNumber = tPoints.Count;
                for (int j = 0; j < tPoints.Count; j++)
                {
                    int id;
                    if (tPoints[j].SetValue < 0)
                    {
                        id = negativePointNumber++;
                    }
                    else
                    {
                        id = positivePointNumber++;
                    }

                    // Each setpoint is rounded by RoundDouble45 to numberDigit digits in the range
                    // unit. SequenceNumber runs from 1 in the device's order.
                    CalibrationPoint.CalibrationPointInfo point = new CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(tPoints[j].SetValue, numberDigit), profile.Range.Unit.Name);
                    point.SequenceNumber = j + 1;
                    profile.Points.Add(point);
                }

                // The counts are split by sign, replacing the total set above. Setpoints -10, 0,
                // 50, 100 give SetPointNumber 3 and NegativeSetPointNumber 1.
                profile.SetPointNumber = positivePointNumber;
                profile.NegativeSetPointNumber = negativePointNumber;
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;

                // Tapping is copied only for the Gauge category, read from the dial gauge process
                // settings.
                if (dIInstrument.Category == InstrumentCategory.Gauge)
                    profile.IsTapping = (dIInstrument.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;
            }

            // Set whether or not test info exists; SetDivisionMethod receives TestInfo as it is.
            profile.DivisionMethod = SetDivisionMethod(dIInstrument.TestInfo);

            // The finished profile is stored on the UUT as the serialized byte buffer.
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
            #endregion
        }

        /// <summary>
        /// 根据数字压力表构造UUT
        /// </summary>
        /// <param name="dIInstrument"></param>
        /// <returns></returns>
        private void Initialize_PressureDigitalGaugeUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            // Same flow as the dial gauge, without choosing a UUT type or subtype and without
            // tapping. Resolution comes from the accuracy decimals only.
            DIPressureDigitalGauge digitalPressureGauge = dIInstrument as DIPressureDigitalGauge;
            #region 设置uut的属性，准确度等级，默认允许值为10个
            if (ACalProductInfo.Company == CompanyName.Selbera)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }
            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            uut.Resolution = 1 / Math.Pow(10, (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);
            uut.OutputSignalString = string.Empty;

            double tolerenceLevel = uut.ToleranceLevelSelectedItem;

            {
                try
                {
                    // Unmatched classes go to the digital gauge custom list, as in the dial gauge
                    // check.
                    _ = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tolerenceLevel) < 1e-5).First();
                }
                catch
                {
                    //逐点判断精度,如没有匹配的精度,则添加至列表
                    SaveCustomAccuracy(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DigitalPressureGauge");
                }
            }

            #endregion

            #region 设置校准点位
            int negativePointNumber = 0;
            int positivePointNumber = 0;

            int numberDigit = dIInstrument.InputRange.Digits;

            //先进性top采集
            List<DITPoint> tPoints = null;
            // Only TestInfo is checked here, so ProcessSetting is read whenever test info exists.
            if (dIInstrument.TestInfo != null)
            {
                tPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            profile.Range = new PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
            profile.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);

            if (tPoints != null)
            {
                profile.Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>();
                profile.SetPointNumber = tPoints.Count;
                for (int j = 0; j < tPoints.Count; j++)
                {
                    int id;
                    if (tPoints[j].SetValue < 0)
                    {
                        id = negativePointNumber++;
                    }
                    else
                    {
                        id = positivePointNumber++;
                    }

                    CalibrationPoint.CalibrationPointInfo point = new CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(tPoints[j].SetValue, numberDigit), profile.Range.Unit.Name);
                    point.SequenceNumber = j + 1;
                    profile.Points.Add(point);
                }

                // Final counts by sign, as in the dial gauge method.
                profile.SetPointNumber = positivePointNumber;
                profile.NegativeSetPointNumber = negativePointNumber;
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }

            profile.DivisionMethod = SetDivisionMethod(dIInstrument.TestInfo);

            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
            #endregion
        }

        /// <summary>
        /// 根据压力变送器构造UUT
        /// </summary>
        /// <param name="dIInstrument"></param>
        /// <returns></returns>
        private void Initialize_PressureTransmitterUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            // Accepts a transmitter or a sensor; any other instrument returns with the UUT
            // unchanged.
            DIPressureInstrument pressureTransimtter = dIInstrument as DIPressureTransmitter;
            if (pressureTransimtter == null)
            {
                pressureTransimtter = dIInstrument as DIPressureSensor;
            }
            if (pressureTransimtter == null)
                return;

            // Type and subtype come from TaskQueryHelpers only when the UUT is not already of type
            // 100300.
            if (uut.CurrentUUTType != UUTTypeHelper.GetUUTType(100300))
            {
                //设置uut的类型以及子类型
                TaskQueryHelpers.Instance.InitTransmitterDUTType(uut);
            }

            if (ACalProductInfo.Company == CompanyName.Selbera)
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            else
                uut.SelectedToleranceType = AccuracyType.FullSpan;

            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            uut.Resolution = 1 / Math.Pow(10, (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);

            // Transmitters get their subtype from GetTransmitSubUUTTypeConstant, and sensors
            // always get 10030010. Only subtypes 10030030 and 10030040 then set a pressure output
            // signal; others keep their output type.
            if (pressureTransimtter is DIPressureTransmitter)
                uut.UUTSubTypeID = GetTransmitSubUUTTypeConstant(pressureTransimtter as DIPressureTransmitter);
            else
                uut.UUTSubTypeID = 10030010;

            //设置输出信号类型
            if (uut.UUTSubTypeID == 10030030)
                uut.OutputSignalTypeID = SignalType.Pressure.ID;
            else if (uut.UUTSubTypeID == 10030040)
                uut.OutputSignalTypeID = SignalType.Pressure.ID;

            double tolerenceLevel = uut.ToleranceLevelSelectedItem;

            try
            {
                _ = ((AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tolerenceLevel) < 1e-5).First();
            }
            catch
            {
                //逐点判断精度,如没有匹配的精度,则添加至列表
                SaveCustomAccuracy(((AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy).CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureTransmitter");
            }

            // Supply values are fixed at 24 V, two-wire with supply, whatever the record held
            // before.
            uut.PowerSupplyValue = 24;
            uut.PowerSupplyUnit = "V";
            uut.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;

            #region 设置校准点位
            int negativePointNumber = 0;
            int positivePointNumber = 0;

            int numberDigit = dIInstrument.InputRange.Digits;

            //先进性top采集
            List<DITPoint> tPoints = null;
            if (dIInstrument.TestInfo != null)
            {
                tPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            PressureTransmitterCalibrationProfile profile = new PressureTransmitterCalibrationProfile();
            profile.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            profile.Range = new PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
            // Here the cycles and points are set only when test points exist.
            if (tPoints != null)
            {
                profile.SetPointNumber = tPoints.Count;
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
                profile.Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>();
                for (int j = 0; j < tPoints.Count; j++)
                {
                    int id;
                    if (tPoints[j].SetValue < 0)
                    {
                        id = negativePointNumber++;
                    }
                    else
                    {
                        id = positivePointNumber++;
                    }

                    CalibrationPoint.CalibrationPointInfo point = new CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(tPoints[j].SetValue, numberDigit), profile.Range.Unit.Name);
                    point.SequenceNumber = j + 1;
                    profile.Points.Add(point);
                }
            }

            // Assigned even without test points, so both counts are 0 in that case.
            profile.SetPointNumber = positivePointNumber;
            profile.NegativeSetPointNumber = negativePointNumber;

            //设置变送器输出类型
            if (pressureTransimtter is DIPressureTransmitter && (pressureTransimtter as DIPressureTransmitter).TransmitterType == TransmitterType.HART)
            {
                switch ((pressureTransimtter as DIPressureTransmitter).HartProcessType)
                {
                    case HARTProcessType.PV:
                        profile.SelectedHART = HART.PV;
                        break;
                    case HARTProcessType.Percent:
                        profile.SelectedHART = HART.Percent;
                        break;
                    case HARTProcessType.AO:
                        profile.SelectedHART = HART.AO;
                        break;
                    case HARTProcessType.LOOP:
                        profile.SelectedHART = HART.LOOP;
                        break;
                }
                uut.HARTProcessItem = profile.SelectedHART;
            }

            profile.DivisionMethod = SetDivisionMethod(dIInstrument.TestInfo);

            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();

            #endregion
        }

        /// <summary>
        /// 根据压力传感器构造UUT
        /// </summary>
        /// <param name="dIInstrument"></param>
        /// <returns></returns>
        private void Initialize_PressureSensorUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            // Sensor setup. The power supply is read only outside the Selbera company; under Selbera
            // the record keeps its current supply values.
            DIPressureSensor pressureSensor = dIInstrument as DIPressureSensor;

            #region 设置uut的属性，准确度等级，默认允许值为10个
            // The profile configuration is taken from the UUT type as it stands before this method
            // changes anything.
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            profile.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);

            if (ACalProductInfo.Company == CompanyName.Selbera)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;

                //采集供电数据
                if (dIInstrument.TestInfo != null && dIInstrument.TestInfo.ProcessSetting is DITWithSupplyProcessTestSettings)
                {
                    // The supply value and unit come from the running supply settings. A supply
                    // type other than mA, V or None leaves the unit unchanged.
                    DITWithSupplyProcessTestSettings p = dIInstrument.TestInfo.ProcessSetting as DITWithSupplyProcessTestSettings;

                    uut.PowerSupplyValue = p.RunningSupplyValue;
                    if (p.RunningSupplyType == SupplyType.mA) uut.PowerSupplyUnit = ElectricSignalUnit.mA.Name;
                    else if (p.RunningSupplyType == SupplyType.V) uut.PowerSupplyUnit = ElectricSignalUnit.Volts.Name;
                    else if (p.RunningSupplyType == SupplyType.None) uut.PowerSupplyUnit = ElectricSignalUnit.Disable.Name;
                }
                else
                {
                    // Without supply settings, the supply is set to 0 and disabled.
                    uut.PowerSupplyValue = 0;
                    uut.PowerSupplyUnit = ElectricSignalUnit.Disable.Name;
                }
            }
            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            uut.Resolution = 1 / Math.Pow(10, (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);
            uut.OutputSignalString = string.Empty;

            double tolerenceLevel = uut.ToleranceLevelSelectedItem;

            try
            {
                _ = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tolerenceLevel) < 1e-5).First();
            }
            catch
            {
                //逐点判断精度,如没有匹配的精度,则添加至列表
                SaveCustomAccuracy(GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureSensor");
            }

            #endregion

            #region 设置校准点位
            int numberDigit = dIInstrument.InputRange.Digits;

            //先进性top采集
            List<DITPoint> tPoints = null;
            if (dIInstrument.TestInfo != null)
            {
                tPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            profile.Range = new PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
            if (tPoints != null)
            {
                profile.SetPointNumber = tPoints.Count;
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;

                profile.Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>();
                for (int j = 0; j < tPoints.Count; j++)
                {
                    // Sensor setpoints are not rounded and not split by sign; SetPointNumber keeps
                    // the total count and NegativeSetPointNumber is left as it was.
                    CalibrationPoint.CalibrationPointInfo point = new CalibrationPoint.CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(tPoints[j].SetValue, profile.Range.Unit.Name));
                    point.SequenceNumber = j + 1;
                    profile.Points.Add(point);
                }
            }

            profile.DivisionMethod = SetDivisionMethod(dIInstrument.TestInfo);

            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
            #endregion
        }
        #endregion
    }
}
