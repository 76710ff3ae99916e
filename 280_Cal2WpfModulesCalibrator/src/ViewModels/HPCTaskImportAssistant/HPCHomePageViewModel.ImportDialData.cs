/*
 * Turns the results of a pressure-gauge task read from a connected calibrator into saved
 * calibration records. ImportDialData fetches the task's instrument and uses its full-scale
 * accuracy to build either a dial-gauge or a precision-gauge record. It fills the gauge info,
 * profile, standard settings and calibration interval, then turns each test cycle's up- and
 * down-stroke readings into set-point entries of the as-found and as-left data sets. With mode
 * false every selected result becomes its own record. With mode true, one selected as-found result
 * and one selected as-left result are checked for a match and joined into a single record. Each
 * saved record's number is appended to recordNos and ImportTaskCount goes up; any exception is
 * logged and reported to the user with the device name.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.HPCTask;
using System.Collections.ObjectModel;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Data.Common;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// 导入任务的虚拟机
    /// </summary>
    public partial class HPCHomePageViewModel:EmbedToolViewModel
    {
        #region Methods

        #region ImportDialData
        /// <summary>
        /// 导入表压表现场校准上下行试验任务
        /// </summary>
        /// <param name="taskSelect">选择的任务</param>
        /// <param name="lab">实验室</param>
        /// <param name="mode">导入模式，true代表上下行，false代表仅下行</param>
        /// <param name="recordNos">记录编号</param>
        private void ImportDialData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // The try covers the whole task. An exception from a device call, a cast, a null gauge
            // or an array index leaves the rest of this task's results unprocessed and goes to the
            // catch, which reports the device by name. Records already saved and counted before
            // the throw stay saved, and their numbers stay in recordNos, so a partial import is
            // possible.
            try
            {
                // The instrument variable starts as null and is filled from the device call in the
                // next statement. Every later gauge property is read through the dial-gauge view
                // of this object, so the instrument behind the task decides the UUT fields, range,
                // unit and accuracy written into each record built below.
                Selbera.Comm.Devices.HPCTask.DIInstrumentPressure hpcTempPressureGauge = null;
                // .Result blocks until the calibrator returns the instrument. The cast yields null
                // for non-pressure instruments.
                hpcTempPressureGauge = HPCdeviceInstance.GetTaskInstrument(((DIInstrument)taskSelect.TaskInstrument).Id).Result as DIInstrumentPressure;
                // A non-dial pressure instrument gives null here, and the first use of
                // hpcTempDialGauge then throws into the catch.
                Selbera.Comm.Devices.HPCTask.DIInstrumentPressureDialGauge hpcTempDialGauge = hpcTempPressureGauge as Selbera.Comm.Devices.HPCTask.DIInstrumentPressureDialGauge;
                // The three result holders start as empty objects rather than null. In up/down
                // mode an unselected side keeps its empty object, and its fields are read only
                // when the matching ready flag is set. The empty instance therefore never supplies
                // points, cycles or readings to a saved record.
                Selbera.Comm.Devices.HPCTask.DITestResultInfo foundTaskResult = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();
                Selbera.Comm.Devices.HPCTask.DITestResultInfo leftTaskResult = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();
                // commonTaskResult serves only the one-record-per-result path and is replaced for
                // every result there. foundTaskResult and leftTaskResult serve only the up/down
                // path, so the two groups never mix within one call.
                Selbera.Comm.Devices.HPCTask.DITestResultInfo commonTaskResult = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();

                // ResultList, FoundResultList and LeftResultList are iterated below without null
                // checks, so they must exist once this check passes or readTask returns.
                // IsHaveReadTask is what lets a second import of the same task skip reading from
                // the device again.
                if (!taskSelect.IsHaveReadTask)
                {
                    // Results are read from the device only once per task; later calls reuse the
                    // lists filled by readTask.
                    readTask(taskSelect);
                }

                // testChange true marks a one-way test: only up-stroke readings are used, and they
                // are copied into the down-stroke entries. False means both strokes carry their
                // own readings. The flag picks which inner-loop branch builds the entries and,
                // under ISO 17025, whether the division becomes OneWay.
                bool testChange = false;
                // tappedChange decides whether NotTappedUUTValue is filled on each entry, whether
                // the profile's IsTapping is set, and, under JJG, whether the TappedChanges item
                // is joined or excluded. Both flags start false, so a path that never sets them
                // treats the test as two-way and untapped.
                bool tappedChange = false;


                #region 仅导入下行模式
                // mode false imports each selected result as its own record. mode true joins one
                // as-found and one as-left result into a single record.
                if (!mode)
                {
                    #region 导入仅下行试验
                    // An empty ResultList produces no record and no message, and leaves recordNos
                    // and ImportTaskCount unchanged. The method then returns normally after the
                    // try without the user being told that nothing was imported.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Results are handled one after another in list order, so their record
                        // numbers appear in recordNos in that order. A throw on one result stops
                        // all later results of this task, while the earlier ones are already saved
                        // and counted.
                        foreach (TaskResultInfo hpcTask in taskSelect.ResultList)
                        {
                            // Flags and the result object are reset on every pass so one result's
                            // mode cannot leak into the next record.
                            commonTaskResult = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();
                            testChange = false;
                            tappedChange = false;
                            // A fresh record is built for every result, but it is only filled and
                            // saved if that result is selected.
                            CalibrationRecord xmlTemp = InliCommonRecord(lab);
                            // Selection is read from the task's own result entry. The full result
                            // data is requested from the device only for selected entries, so an
                            // unselected entry causes no device call, and its freshly built record
                            // object is simply dropped.
                            if (hpcTask.IsSelected)
                            {
                                // The result is fetched synchronously. ProcessDatas must hold at
                                // least one entry, because the first cycle is used to decide the
                                // test mode.
                                commonTaskResult = HPCdeviceInstance.GetTaskAResult(hpcTask.TaskResultInstance.Id).Result;

                                //试验模式，上下行是false，仅上行是true
                                if (commonTaskResult.ProcessDatas[0].InputUpDatas != null && commonTaskResult.ProcessDatas[0].InputDownDatas != null && commonTaskResult.ProcessDatas[0].InputDownDatas.Length == commonTaskResult.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Example: 5 up and 5 down inputs in the first cycle keep
                                    // testChange false, so every down-stroke entry takes its own
                                    // reading. 5 up and 3 down inputs, or a missing down array,
                                    // make it true. Later cycles are not inspected, so they must
                                    // have the same shape as the first cycle.
                                    testChange = false;
                                }
                                else
                                {
                                    // The test counts as one-way when either input array is
                                    // missing or the up and down arrays differ in length; the
                                    // loops below then copy up-stroke readings into the
                                    // down-stroke entries instead of reading InputDownDatas.
                                    testChange = true;
                                }

                                //修约模式，不修约是false，修约是true
                                DITappingTestProcessData temp = commonTaskResult.ProcessDatas[0] as DITappingTestProcessData;
                                // The as cast gives null for plain process data, which carries no
                                // untapped readings. tappedChange then stays false, and
                                // NotTappedUUTValue is never assigned on any entry of this record.
                                if (temp != null)
                                {
                                    // Tapped and untapped readings are both needed. Only a
                                    // tapping-process result that carries both untapped arrays
                                    // turns on the tapped-change item and the NotTappedUUTValue
                                    // fields.
                                    if (temp.OutputUpNotTappedDatas != null && temp.OutputDownNotTappedDatas != null && temp.OutputDownDatas.Length == temp.OutputUpDatas.Length)
                                    {
                                        // Once this is true, every cycle's OutputUpNotTappedDatas
                                        // and OutputDownNotTappedDatas are read by point index in
                                        // the loops below. Every cycle must therefore be tapping
                                        // data with at least CalPoints.Length untapped values for
                                        // each stroke.
                                        tappedChange = true;
                                    }
                                }

                                //表压表和精密表仪表对象赋值
                                if (hpcTempDialGauge.AccuracyFS >= 1 || ACalProductInfo.Company == CompanyName.ValdeLio)
                                {
                                    #region 表压仪表对象赋值
                                    // Example: an accuracy of 1.6 % FS, or anything of 1 % or
                                    // coarser, builds a dial-gauge record. A finer grade such as
                                    // 0.4 goes to the precision-gauge branch further down unless
                                    // the product-company check passes. This choice fixes the UUT
                                    // type, the data-set classes and which accuracy grade list is
                                    // consulted.
                                    xmlTemp.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo();
                                    // FirstOrDefault gives null if type 100100 is not loaded.
                                    // Later code reading UUTType would then throw into the catch.
                                    xmlTemp.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                                    // Both gauge branches use the pressure-instruments
                                    // classification. Only the UUT type, the info class and the
                                    // data-set classes differ between them.
                                    xmlTemp.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                                    // The name and serial number come from the calibrator's
                                    // instrument definition. The fallback record number further
                                    // down uses the task instrument's DeviceName instead, which
                                    // comes from the task rather than from this fetched instrument
                                    // object.
                                    xmlTemp.UUTInfo.UUTName = hpcTempDialGauge.DeviceName;
                                    xmlTemp.UUTInfo.FactoryNo = hpcTempDialGauge.SN;
                                    // LRV and URV arrive as float and are widened through
                                    // floatToDouble before the range is built. The unit name comes
                                    // from the instrument's input info, the same unit later
                                    // written on every set point, so range, points and readings
                                    // share one unit.
                                    double lowerLimit = floatToDouble(hpcTempDialGauge.InputInfo.LRV);
                                    double upperLimit = floatToDouble(hpcTempDialGauge.InputInfo.URV);
                                    // In this path the scale division is widened with
                                    // floatToDouble. The up/down path instead rounds it to 7
                                    // decimals with RoundDouble45 before storing it as the
                                    // resolution.
                                    double reso = floatToDouble(hpcTempDialGauge.ScaleDivision);
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range = new Cal2.MetrologyBase.PressureRange(lowerLimit, upperLimit, hpcTempDialGauge.InputInfo.Unit.Name);
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Resolution = reso;
                                    ((Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo)xmlTemp.UUTInfo).ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;//环境使用条件
                                    // Only the absolute, differential and gauge pressure types are
                                    // mapped. Any other type leaves SensorType as the newly
                                    // created info object holds it, and the import goes on without
                                    // an error.
                                    switch (hpcTempDialGauge.InputInfo.PressureType)
                                    {
                                        case Selbera.Comm.Data.Common.PressureType.Absolute://绝压
                                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.A;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Differential://差压
                                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.D;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Gauge://表压
                                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.G;
                                            break;
                                    }
                                    // The default profile for the type decides the standard (JJG,
                                    // ISO 17025 or other), the calibration items and the industry
                                    // norms used below.
                                    xmlTemp.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(xmlTemp.UUTInfo.UUTType);
                                    // Init and LoadCalibrationItemsSetting both take a collection,
                                    // so the single configuration is wrapped in a one-element
                                    // ObservableCollection to reuse those batch helpers for one
                                    // record.
                                    ObservableCollection<UUTConfiguration> addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                                    addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                                    // Items are initialised first, then the saved item settings
                                    // are loaded over them. A new one-element collection is built
                                    // for each call.
                                    CalibrationItemHelper.Init(addUUTConfiguration);
                                    addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                                    addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                                    // Both helpers receive the same UUTConfiguration instance. The
                                    // item list read on the next line therefore already reflects
                                    // the initialisation followed by the stored item settings.
                                    GlobalParamDAO.LoadCalibrationItemsSetting(addUUTConfiguration, null);
                                    // The record shares the profile's item list, so the
                                    // TappedChanges setting below also changes that list.
                                    xmlTemp.CalibrationInfo.CalibrationItemConfig = xmlTemp.UUTConfiguration.CalibrationItemList;

                                    // 国标需同步设置需要检定项
                                    if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                    {
                                        // All() is used here only to run the assignment on every
                                        // TappedChanges item. The lambda returns true so no item
                                        // stops the walk.
                                        if (tappedChange) xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                                        else xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                                    }
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy = new PressureAccuracy();
                                    //此行修改测量不确定度类型。计量标准必须是检定，测试标准必须是校准。
                                    if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                                    else
                                    {
                                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;
                                    }
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(hpcTempDialGauge.AccuracyFS, 7);
                                    // AccuracyStr is taken after Type and FSPercent are set, so
                                    // the displayed text reflects both.
                                    xmlTemp.UUTInfo.AccuracyStr = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.ToString();
                                    try
                                    {
                                        // First() throws when no preset grade lies within 0.00001
                                        // of the gauge's accuracy. The catch relies on that throw:
                                        // it adds the value to the custom grade list and saves the
                                        // list, joined with ':', under CalSettings so later
                                        // imports and the UI accept the grade.
                                        double doubleTemp = ((AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        ((AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.Add(((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent);
                                        // SetValue only stages the joined list, and Save must
                                        // follow for it to persist. The in-memory
                                        // CustomAccuracyList is changed first. If saving throws,
                                        // the grade is already accepted for the rest of this
                                        // session, and the exception reaches the outer catch and
                                        // ends this task's import.
                                        Cal2.DataAccess.DataClass.SystemSetDAO settings = new Cal2.DataAccess.DataClass.SystemSetDAO("", "CalSettings");
                                        settings.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", Cal2.Util.DataConverter.JoinWithIC(((AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.ToArray(), ":"));
                                        settings.Save();
                                    }
                                    // Numbering happens once for each record, before saving. The
                                    // number later appended to recordNos is exactly what this call
                                    // and the fallback below leave in RecordNo.
                                    Cal2.Wpf.Business.Helper.SnHelper.SetRecordNo(xmlTemp, P06Prefix);
                                    // The serial helper may leave the record number empty, so the
                                    // prefix plus the device name is used as a fallback. Two
                                    // imports of the same device can then produce the same number.
                                    if (string.IsNullOrEmpty(xmlTemp.CalibrationInfo.RecordNo)) xmlTemp.CalibrationInfo.RecordNo = P06Prefix + ((DIInstrument)taskSelect.TaskInstrument).DeviceName;

                                    // The interval comes from the period definition for this
                                    // gauge. With none defined, the record keeps the defaults from
                                    // InliCommonRecord.
                                    CalibratingPeriodDefinition cp = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(xmlTemp.UUTInfo);
                                    if (cp != null)
                                    {
                                        // The interval value and the date-type id are copied from
                                        // the same definition, so the due-date calculation later
                                        // works from one consistent pair. A missing definition
                                        // leaves both as InliCommonRecord set them.
                                        xmlTemp.CalibrationInfo.CalIntervalValue = cp.Value;
                                        xmlTemp.CalibrationInfo.CalIntervalDateType = cp.DateType.ID;
                                    }
                                    //取得有效时间相关属性
                                    xmlTemp.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                                    // The notes stored on the calibrator become the record's
                                    // remark unchanged and replace whatever InliCommonRecord
                                    // placed there.
                                    xmlTemp.CalibrationInfo.Remark = hpcTempDialGauge.Notes;
                                    // Only the first norm fills the code and name fields. All
                                    // norms are copied into the serializable list.
                                    if (xmlTemp.UUTConfiguration.IndustryNorms != null && xmlTemp.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        xmlTemp.CalibrationInfo.IndustryNormCode = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                                        xmlTemp.CalibrationInfo.IndustryNormName = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                                        xmlTemp.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                                        foreach (var i in xmlTemp.UUTConfiguration.IndustryNorms)
                                        {
                                            // Each profile norm is wrapped in a
                                            // SerializableIndustryNorm. The record holds these
                                            // wrapper objects built from the norms rather than the
                                            // profile's norm objects themselves.
                                            Cal2.DomainModel.Calibration.SerializableIndustryNorm tempObject = new Cal2.DomainModel.Calibration.SerializableIndustryNorm(i);
                                            xmlTemp.CalibrationInfo.IndustryNormList.Add(tempObject);
                                        }
                                    }
                                    // JJG means verification business. JJGCalibrationMode then
                                    // follows the global calibration switch. Every other standard
                                    // is calibration and always sets the flag.
                                    if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                    {
                                        // Verification or calibration business is decided only by
                                        // the profile's standard type. The gauge, the result type
                                        // and the import mode have no part in it.
                                        xmlTemp.CalibrationInfo.BusinessType = BusinessType.Verification;
                                        if (GlobalParam.Instance.IsCalibrationMode)
                                        {
                                            xmlTemp.JJGCalibrationMode = true;
                                        }
                                        else
                                        {
                                            xmlTemp.JJGCalibrationMode = false;
                                        }
                                    }
                                    else
                                    {
                                        xmlTemp.CalibrationInfo.BusinessType = BusinessType.Calibration;
                                        xmlTemp.JJGCalibrationMode = true;
                                    }
                                    // The device's execution time becomes the calibration date.
                                    // The due date below is therefore counted from when the test
                                    // ran on the calibrator, not from the moment of import.
                                    xmlTemp.CalibrationInfo.CalibrationDate = commonTaskResult.ExecuteDateTime;
                                    // Temperature and humidity are stored as text as received. The
                                    // unit is always the default ambient-temperature unit, not one
                                    // sent by the device.
                                    xmlTemp.CalibrationInfo.Temperature = commonTaskResult.Temperature.ToString();
                                    xmlTemp.CalibrationInfo.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                                    xmlTemp.CalibrationInfo.Humidity = commonTaskResult.Humidity.ToString();
                                    // The due date is computed only when CalIntervalValue has a
                                    // value, from the period definition above or the default record.
                                    if (xmlTemp.CalibrationInfo.CalIntervalValue.HasValue)
                                        xmlTemp.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(xmlTemp.CalibrationInfo.CalibrationDate, xmlTemp.CalibrationInfo.CalIntervalValue.Value, xmlTemp.CalibrationInfo.CalIntervalDateTypeObject);
                                    // A fresh profile is built from this result's points and
                                    // repeats instead of reusing the default UUT profile. The data
                                    // sets then always match what the device actually measured,
                                    // whatever the configured default holds.
                                    PressureCalibrationProfile plfTemp = new PressureCalibrationProfile();
                                    plfTemp.Range = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range;
                                    plfTemp.IsTapping = tappedChange;
                                    // The profile holds the set points rounded to 7 decimals,
                                    // while the set-point entries below use the widened float
                                    // values.
                                    plfTemp.SetPointNumber = commonTaskResult.CalPoints.Length;
                                    plfTemp.Points = new ObservableCollection<CalibrationPointInfo>();
                                    // Example: CalPoints {0, 0.5, 1.0} give three profile points
                                    // numbered 1, 2 and 3, and SetPointNumber 3. Each value is
                                    // passed through RoundDouble45 to 7 decimals before it becomes
                                    // a profile point.
                                    for (int j = 0; j < commonTaskResult.CalPoints.Length; j++)
                                    {
                                        CalibrationPointInfo cpointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(commonTaskResult.CalPoints[j], 7));
                                        cpointTemp.SequenceNumber = j + 1;
                                        plfTemp.Points.Add(cpointTemp);
                                    }
                                    // Cycles equals Repeats, which every outer loop below uses as
                                    // its count, so ProcessDatas is indexed from 0 to Repeats - 1.
                                    // Zero repeats gives data sets with no set points at all,
                                    // which are still calculated and saved.
                                    plfTemp.Cycles = commonTaskResult.Repeats;
                                    // AsFoundData and AsLeftData share the same profile object, so
                                    // a DivisionMethod set through either one applies to both.
                                    xmlTemp.AsFoundData = new DialPressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, (AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                                    xmlTemp.AsLeftData = new DialPressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, (AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                                    // Both lists are replaced at the start of every cycle. These
                                    // first instances are only placeholders and are never filled.
                                    ObservableCollection<DialPressureGaugeSetPointData> foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    ObservableCollection<DialPressureGaugeSetPointData> leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    //导入试验结果
                                    if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode || xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//校准或者新ISO模式
                                    {
                                        // Only DialGauge and ErrorTest results fill the data sets.
                                        // Any other result type skips both blocks, yet the record
                                        // is still calculated and saved with empty data sets and
                                        // counted in ImportTaskCount.
                                        if (commonTaskResult.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.DialGauge)//类型是压力表
                                        {
                                            #region //外层：试验循环
                                            // In calibration or ISO 17025 mode, a dial-gauge
                                            // result puts its measured readings into AsLeftData.
                                            // The second loop only builds empty matching set
                                            // points in AsFoundData, so both data sets have the
                                            // same shape.
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                // New lists for each cycle keep that cycle's entries
                                                // together. SourcePressureData therefore receives
                                                // cycle 1 complete, then cycle 2, and so on, never
                                                // interleaved.
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                // ProcessDatas is indexed by cycle, so it must hold
                                                // at least Repeats entries, or the index throws and
                                                // the import for this device is reported as failed.
                                                DITappingTestProcessData hpcTappedTemp = commonTaskResult.ProcessDatas[j] as DITappingTestProcessData;
                                                // Both variables refer to the same cycle object.
                                                // hpcTappedTemp is null for plain process data, and
                                                // it is dereferenced only when tappedChange is true.
                                                DITestProcessData tcprocesData = commonTaskResult.ProcessDatas[j];
                                                #region //内层：校准点
                                                // The point count comes from CalPoints, so every
                                                // input and output array of each cycle must hold at
                                                // least CalPoints.Length values. A shorter array
                                                // makes the indexing throw into the catch.
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    // A separate point object carrying the instrument's
                                                    // unit is created for each point in each cycle. The
                                                    // rounded profile points built above are not reused
                                                    // here.
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    // Set points are widened from float. Each entry gets
                                                    // its own CalibrationPointInfo, which both strokes
                                                    // of that point share.
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        // The constructor is given the data set the entry
                                                        // belongs to. Here that is AsLeftData, because in
                                                        // this mode a dial-gauge result counts as the
                                                        // as-left measurement.
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        // Up-stroke points are numbered 1..n and down-stroke
                                                        // points 2n..n+1, so with 5 points the down stroke
                                                        // runs 10,9,8,7,6 and one cycle covers 1..10 without
                                                        // gaps.
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程

                                                        // CycleIndex is 1-based. Example: the third repeat,
                                                        // j = 2, gives CycleIndex 3 on both strokes of every
                                                        // point in that cycle.
                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                                        // RefValue is the calibrator's reference input and
                                                        // TappedUUTValue is the gauge output. Both strokes
                                                        // read their own arrays at the same point index k.
                                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[k];
                                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[k];
                                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[k];
                                                        if (tappedChange)
                                                        {
                                                            // Each stroke gets its own untapped reading: the up
                                                            // stroke from OutputUpNotTappedDatas and the down
                                                            // stroke from OutputDownNotTappedDatas, at the same
                                                            // index.
                                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[k];
                                                        }
                                                        // Despite their names, foundDatas gathers this
                                                        // cycle's up-stroke entries and leftDatas its
                                                        // down-stroke entries. The order in which they are
                                                        // appended after the loop decides the final
                                                        // sequence.
                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        // The one-way branch creates the same pair with the
                                                        // same numbering as the two-way branch. The
                                                        // set-point layout is therefore the same in both
                                                        // test modes, and only the readings differ.
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程

                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;
                                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[k];
                                                        // In a one-way test the down-stroke entry mirrors
                                                        // the up-stroke reading, so symmetric or one-way
                                                        // calculations still find a value at every sequence
                                                        // number.
                                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                                        // The gauge reading is mirrored the same way as the
                                                        // reference value, so the down-stroke entry has no
                                                        // reading of its own.
                                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                                        if (tappedChange)
                                                        {
                                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                                        }
                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                // OneWay division is used only for ISO 17025 with a
                                                // one-way test. It keeps just the up-stroke entries
                                                // (1..n). All other cases keep both strokes with
                                                // Symmetric division.
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    // Division is assigned on every cycle, but
                                                    // testChange and the standard do not change within
                                                    // one result. Each cycle writes the same value, so
                                                    // the last write matches the first.
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // leftDatas is not used here. Example: with 5 points
                                                    // only entries 1 to 5 of each cycle enter
                                                    // SourcePressureData, and the mirrored down-stroke
                                                    // entries are dropped.
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    // Up-stroke entries go in first, in ascending point
                                                    // order, before the reversed down-stroke list.
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    // The down-stroke list is appended in reverse so the
                                                    // set points follow 1..n then n+1..2n; with 5 points
                                                    // the cycle is added as 1,2,3,4,5,6,7,8,9,10, the
                                                    // order in which the gauge was driven up and back
                                                    // down.
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }
                                            }
                                            #endregion
                                            #region //外层：精度循环
                                            // The second loop builds set points without readings
                                            // for the other data set, so both sets have the same
                                            // points and cycles.
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                // This second pass builds entries for AsFoundData
                                                // with the same numbering and cycles but sets no
                                                // reference or gauge values, so those keep their
                                                // defaults.
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                #region //内层：校准点
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        // Entries here are bound to AsFoundData, the
                                                        // counterpart of the AsLeftData entries in the first
                                                        // pass.
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;

                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;

                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                // Division is not set again in this pass. The value
                                                // chosen in the first pass already applies to both
                                                // data sets through their shared profile.
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    // The reversed down-stroke append matches the first
                                                    // pass, so both data sets list the same sequence
                                                    // numbers in the same order.
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }
                                            }

                                            #endregion
                                        }

                                        // An error-test result reverses the roles: the readings go
                                        // into AsFoundData and AsLeftData gets the empty set
                                        // points.
                                        if (commonTaskResult.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.ErrorTest)//误差试验
                                        {
                                            #region //外层：试验循环
                                            // For an error test the readings pass fills
                                            // AsFoundData, cycle by cycle, using the same
                                            // per-point logic as the dial-gauge block.
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                DITappingTestProcessData hpcTappedTemp = commonTaskResult.ProcessDatas[j] as DITappingTestProcessData;
                                                DITestProcessData tcprocesData = commonTaskResult.ProcessDatas[j];
                                                #region //内层：校准点
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        // Entries belong to AsFoundData, because an error
                                                        // test is treated as the as-found measurement.
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[k];
                                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[k];
                                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[k];
                                                        if (tappedChange)
                                                        {
                                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[k];
                                                        }
                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;
                                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[k];
                                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                                        if (tappedChange)
                                                        {
                                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                                        }
                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                // The division choice is the same as in the
                                                // dial-gauge block: OneWay only for a one-way test
                                                // under ISO 17025, otherwise Symmetric with both
                                                // strokes.
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }

                                            }
                                            #endregion
                                            #region //外层：精度循环
                                            // The matching empty pass now targets AsLeftData,
                                            // which receives set points and cycles but no
                                            // readings.
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                #region //内层：校准点
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        // Entries bound to AsLeftData receive only the
                                                        // numbering, the cycle index and the shared point
                                                        // object.
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k; //正反行程
                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;
                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }
                                            }

                                            #endregion
                                        }

                                        // Calculate needs the finished UUTInfo and all set points.
                                        // As-left is calculated last, so its TestResult overwrites
                                        // the as-found one and becomes the record's result.
                                        if (xmlTemp.AsFoundData != null)
                                        {
                                            // UUTInfo is assigned to the data set again just
                                            // before Calculate, so the calculation sees the gauge
                                            // info completed above, including range and accuracy.
                                            xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                                            xmlTemp.AsFoundData.Calculate();
                                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult;
                                        }
                                        // Both data sets were created above, so in this path both
                                        // checks pass and both data sets are calculated.
                                        if (xmlTemp.AsLeftData != null)
                                        {
                                            xmlTemp.AsLeftData.UUTInfo = xmlTemp.UUTInfo;
                                            xmlTemp.AsLeftData.Calculate();
                                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsLeftData.TestResult;
                                        }//不存在加载完之后修改数据的情况，所以没有必要将数据放置到主界面加载，再使用激活模式即可
                                        // One record is saved for each selected result. The record
                                        // number is appended as "[no]  " to the text returned to
                                        // the caller, and the import counter goes up.
                                        CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                                        // Example: two selected results numbered A and B append
                                        // [A], two spaces, [B] and two spaces to whatever text the
                                        // caller passed in.
                                        recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                                        // ImportTaskCount goes up once for each saved record, so
                                        // one task with three selected results adds three.
                                        ImportTaskCount++;
                                    }
                                    #endregion
                                    #region 导入表压表非校准模式试验 2015-12-25
                                    else
                                    {
                                        // Outside calibration and ISO 17025 mode, only AsFoundData
                                        // is filled, always with symmetric division. AsLeftData is
                                        // created but gets no set points and is not calculated.
                                        xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        #region //外层：试验循环
                                        // The result type is not checked in this mode. DialGauge,
                                        // ErrorTest and any other type all put their readings into
                                        // AsFoundData.
                                        for (int j = 0; j < commonTaskResult.Repeats; j++)
                                        {
                                            foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            DITappingTestProcessData hpcTappedTemp = commonTaskResult.ProcessDatas[j] as DITappingTestProcessData;
                                            DITestProcessData tcprocesData = commonTaskResult.ProcessDatas[j];
                                            #region //内层：校准点
                                            for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                            {
                                                CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                cpointTemp.SequenceNumber = k + 1;
                                                cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                cpointTemp.SetPoint = setPoint;
                                                if (!testChange)
                                                {
                                                    // Entries are bound to AsFoundData, because only
                                                    // that data set is filled in this mode.
                                                    DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    foundSttemp.SequenceNumber = k + 1;
                                                    forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                    foundSttemp.CycleIndex = j + 1;
                                                    forwardSttemp.CycleIndex = j + 1;
                                                    foundSttemp.CalibrationPoint = cpointTemp;
                                                    forwardSttemp.CalibrationPoint = cpointTemp;
                                                    foundSttemp.RefValue = tcprocesData.InputUpDatas[k];
                                                    forwardSttemp.RefValue = tcprocesData.InputDownDatas[k];
                                                    foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                    forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[k];
                                                    if (tappedChange)
                                                    {
                                                        foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                        forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[k];
                                                    }
                                                    foundDatas.Add(foundSttemp);
                                                    leftDatas.Add(forwardSttemp);//反行程
                                                }
                                                else//单向试验
                                                {
                                                    DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    oneWayBack.SequenceNumber = k + 1;
                                                    oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                    oneWayBack.CycleIndex = j + 1;
                                                    oneWayForward.CycleIndex = j + 1;
                                                    oneWayBack.CalibrationPoint = cpointTemp;
                                                    oneWayForward.CalibrationPoint = cpointTemp;
                                                    oneWayBack.RefValue = tcprocesData.InputUpDatas[k];
                                                    oneWayForward.RefValue = oneWayBack.RefValue;
                                                    oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                    oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                                    if (tappedChange)
                                                    {
                                                        oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                        oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                                    }
                                                    foundDatas.Add(oneWayBack);
                                                    leftDatas.Add(oneWayForward);
                                                }
                                            }
                                            #endregion
                                            // Even for a one-way test both strokes are appended
                                            // here, because this mode always uses symmetric
                                            // division. The down-stroke entries then carry the
                                            // mirrored up-stroke readings.
                                            for (int k = 0; k < foundDatas.Count; k++)
                                            {
                                                (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                            }
                                            for (int k = leftDatas.Count - 1; k > -1; k--)
                                            {
                                                (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                            }
                                        }
                                        #endregion
                                        // Only the as-found result is calculated here, so
                                        // CalibrationResult comes from it alone.
                                        xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                                        // AsLeftData is left without set points and is never
                                        // calculated in this mode.
                                        xmlTemp.AsFoundData.Calculate();
                                        xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult; //不存在加载完之后修改数据的情况，所以没有必要将数据放置到主界面加载，再使用激活模式即可
                                        // The record is saved whatever Calculate produced. No
                                        // check of the test outcome stands between calculating and
                                        // saving.
                                        CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                                        recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                                        ImportTaskCount++;
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region 精密表仪表对象赋值
                                    // Precision gauges get their own info type, which the data-set
                                    // constructors further down cast to
                                    // PrecisionPressureGaugeInfo.
                                    xmlTemp.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo();
                                    // FirstOrDefault gives null if the precision type is absent
                                    // from uutTypeList. Reading SubUUTTypeList a few steps later
                                    // then throws into the catch.
                                    xmlTemp.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                                    xmlTemp.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                                    xmlTemp.UUTInfo.UUTName = hpcTempDialGauge.DeviceName;
                                    xmlTemp.UUTInfo.FactoryNo = hpcTempDialGauge.SN;
                                    // Precision gauges also need a sub-type. The first configured
                                    // sub-type is taken, so the type with id 100110 must exist and
                                    // have at least one sub-type, or this line throws.
                                    xmlTemp.UUTInfo.SubUUTType = xmlTemp.UUTInfo.UUTType.SubUUTTypeList[0];
                                    // The range limits are widened from float exactly as in the
                                    // dial-gauge branch.
                                    double lowerLimit = floatToDouble(hpcTempDialGauge.InputInfo.LRV);
                                    double upperLimit = floatToDouble(hpcTempDialGauge.InputInfo.URV);
                                    double reso = floatToDouble(hpcTempDialGauge.ScaleDivision);
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range = new Cal2.MetrologyBase.PressureRange(lowerLimit, upperLimit, hpcTempDialGauge.InputInfo.Unit.Name);
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Resolution = reso;
                                    ((Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo)xmlTemp.UUTInfo).ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;//环境使用条件
                                    // The sensor-type mapping is the same as for dial gauges, and
                                    // unmapped types keep the info object's initial value.
                                    switch (hpcTempDialGauge.InputInfo.PressureType)
                                    {
                                        case Selbera.Comm.Data.Common.PressureType.Absolute://绝压
                                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.A;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Differential://差压
                                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.D;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Gauge://表压
                                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.G;
                                            break;
                                    }
                                    // The profile lookup uses the precision type, so the standard
                                    // type, calibration items and norms can differ from the
                                    // dial-gauge branch for the same instrument.
                                    xmlTemp.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(xmlTemp.UUTInfo.UUTType);
                                    ObservableCollection<UUTConfiguration> addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                                    addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                                    CalibrationItemHelper.Init(addUUTConfiguration);
                                    addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                                    addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                                    // The stored item settings are loaded over the initialised
                                    // items of the precision profile, in the same two-step order
                                    // as for dial gauges.
                                    GlobalParamDAO.LoadCalibrationItemsSetting(addUUTConfiguration, null);
                                    xmlTemp.CalibrationInfo.CalibrationItemConfig = xmlTemp.UUTConfiguration.CalibrationItemList;

                                    // 国标需同步设置需要检定项
                                    if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                    {
                                        // The TappedChanges item follows the selected result's
                                        // tapping flag, as in the dial-gauge branch.
                                        if (tappedChange) xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                                        else xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                                    }
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy = new PressureAccuracy();
                                    //此行修改测量不确定度类型。计量标准必须是检定，测试标准必须是校准。
                                    if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                                    else
                                    {
                                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;
                                    }
                                    ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(hpcTempDialGauge.AccuracyFS, 7);
                                    // The accuracy text is produced after Type and FSPercent are
                                    // set, so it reflects both the precision grade and the
                                    // standard type.
                                    xmlTemp.UUTInfo.AccuracyStr = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.ToString();
                                    try
                                    {
                                        // The same fallback as for dial gauges, but against the
                                        // precision-gauge grade list, which is saved under its own
                                        // key.
                                        double doubleTemp = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        // The precision grade list belongs to a different setting
                                        // object from the dial-gauge list and is used here without
                                        // the AccuracyGradesSetting cast.
                                        Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add(((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent);
                                        Cal2.DataAccess.DataClass.SystemSetDAO settings = new Cal2.DataAccess.DataClass.SystemSetDAO("", "CalSettings");
                                        settings.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", Cal2.Util.DataConverter.JoinWithIC(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                                        settings.Save();
                                    }
                                    Cal2.Wpf.Business.Helper.SnHelper.SetRecordNo(xmlTemp, P06Prefix);
                                    // The same fallback as for dial gauges: when SetRecordNo
                                    // leaves the number empty, it becomes the prefix plus the task
                                    // instrument's device name.
                                    if (string.IsNullOrEmpty(xmlTemp.CalibrationInfo.RecordNo)) xmlTemp.CalibrationInfo.RecordNo = P06Prefix + ((DIInstrument)taskSelect.TaskInstrument).DeviceName;

                                    // The period definition is looked up with the precision info,
                                    // so a precision gauge can get a different interval from a
                                    // dial gauge.
                                    CalibratingPeriodDefinition cp = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(xmlTemp.UUTInfo);
                                    if (cp != null)
                                    {
                                        xmlTemp.CalibrationInfo.CalIntervalValue = cp.Value;
                                        xmlTemp.CalibrationInfo.CalIntervalDateType = cp.DateType.ID;
                                    }
                                    //取得有效时间相关属性
                                    xmlTemp.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                                    xmlTemp.CalibrationInfo.Remark = hpcTempDialGauge.Notes;
                                    if (xmlTemp.UUTConfiguration.IndustryNorms != null && xmlTemp.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        xmlTemp.CalibrationInfo.IndustryNormCode = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                                        xmlTemp.CalibrationInfo.IndustryNormName = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                                        xmlTemp.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                                        foreach (var i in xmlTemp.UUTConfiguration.IndustryNorms)
                                        {
                                            Cal2.DomainModel.Calibration.SerializableIndustryNorm tempObject = new Cal2.DomainModel.Calibration.SerializableIndustryNorm(i);
                                            xmlTemp.CalibrationInfo.IndustryNormList.Add(tempObject);
                                        }
                                    }
                                    if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                    {
                                        xmlTemp.CalibrationInfo.BusinessType = BusinessType.Verification;
                                        if (GlobalParam.Instance.IsCalibrationMode)
                                        {
                                            xmlTemp.JJGCalibrationMode = true;
                                        }
                                        else
                                        {
                                            xmlTemp.JJGCalibrationMode = false;
                                        }
                                    }
                                    else
                                    {
                                        xmlTemp.CalibrationInfo.BusinessType = BusinessType.Calibration;
                                        xmlTemp.JJGCalibrationMode = true;
                                    }
                                    // The calibration date comes from the device result, and the
                                    // due date below is counted from it.
                                    xmlTemp.CalibrationInfo.CalibrationDate = commonTaskResult.ExecuteDateTime;
                                    // Here the due date is computed before temperature and
                                    // humidity are set. It depends only on the calibration date
                                    // and interval set above.
                                    if (xmlTemp.CalibrationInfo.CalIntervalValue.HasValue)
                                        xmlTemp.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(xmlTemp.CalibrationInfo.CalibrationDate, xmlTemp.CalibrationInfo.CalIntervalValue.Value, xmlTemp.CalibrationInfo.CalIntervalDateTypeObject);
                                    xmlTemp.CalibrationInfo.Temperature = commonTaskResult.Temperature.ToString();
                                    xmlTemp.CalibrationInfo.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                                    xmlTemp.CalibrationInfo.Humidity = commonTaskResult.Humidity.ToString();
                                    // The profile is built from this result's points and repeats,
                                    // exactly as for dial gauges.
                                    PressureCalibrationProfile plfTemp = new PressureCalibrationProfile();
                                    plfTemp.Range = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range;
                                    plfTemp.IsTapping = tappedChange;
                                    plfTemp.SetPointNumber = commonTaskResult.CalPoints.Length;
                                    plfTemp.Points = new ObservableCollection<CalibrationPointInfo>();
                                    for (int j = 0; j < commonTaskResult.CalPoints.Length; j++)
                                    {
                                        CalibrationPointInfo cpointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(commonTaskResult.CalPoints[j], 7));
                                        cpointTemp.SequenceNumber = j + 1;
                                        plfTemp.Points.Add(cpointTemp);
                                    }
                                    plfTemp.Cycles = commonTaskResult.Repeats;
                                    // The data sets are PrecisePressureGauge_TestData and use the
                                    // precision grade settings, but their entries are still
                                    // DialPressureGaugeSetPointData objects added to
                                    // SourcePressureData.
                                    xmlTemp.AsFoundData = new PrecisePressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                                    xmlTemp.AsLeftData = new PrecisePressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                                    ObservableCollection<DialPressureGaugeSetPointData> foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    ObservableCollection<DialPressureGaugeSetPointData> leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    //导入试验结果
                                    if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode || xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//校准或者新ISO模式
                                    {
                                        // For precision gauges in calibration or ISO 17025 mode, a
                                        // DialGauge result again goes to AsLeftData with readings
                                        // and to AsFoundData as empty points.
                                        if (commonTaskResult.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.DialGauge)//类型是压力表
                                        {
                                            #region //外层：试验循环
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                DITappingTestProcessData hpcTappedTemp = commonTaskResult.ProcessDatas[j] as DITappingTestProcessData;
                                                DITestProcessData tcprocesData = commonTaskResult.ProcessDatas[j];
                                                #region //内层：校准点
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        // Entries with readings are bound to AsLeftData, as
                                                        // in the dial-gauge branch.
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程

                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[k];
                                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[k];
                                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[k];
                                                        if (tappedChange)
                                                        {
                                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[k];
                                                        }
                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程

                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;
                                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[k];
                                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                                        if (tappedChange)
                                                        {
                                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                                        }
                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                // OneWay division only for a one-way test under ISO
                                                // 17025. Otherwise the division is Symmetric and
                                                // both strokes are appended.
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }
                                            }
                                            #endregion
                                            #region //外层：精度循环
                                            // The second pass adds empty entries to AsFoundData,
                                            // so both precision data sets share one layout.
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                #region //内层：校准点
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;

                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;

                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }
                                            }

                                            #endregion
                                        }

                                        // An ErrorTest result swaps the roles: readings go to
                                        // AsFoundData, and AsLeftData gets the empty layout.
                                        if (commonTaskResult.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.ErrorTest)//误差试验
                                        {
                                            #region //外层：试验循环
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                DITappingTestProcessData hpcTappedTemp = commonTaskResult.ProcessDatas[j] as DITappingTestProcessData;
                                                DITestProcessData tcprocesData = commonTaskResult.ProcessDatas[j];
                                                #region //内层：校准点
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[k];
                                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[k];
                                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[k];
                                                        if (tappedChange)
                                                        {
                                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[k];
                                                        }
                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;
                                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[k];
                                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                                        if (tappedChange)
                                                        {
                                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                                        }
                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }

                                            }
                                            #endregion
                                            #region //外层：精度循环
                                            // This empty pass completes AsLeftData with matching
                                            // set points and cycles but no readings.
                                            for (int j = 0; j < commonTaskResult.Repeats; j++)
                                            {
                                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                #region //内层：校准点
                                                for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                                {
                                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                    cpointTemp.SequenceNumber = k + 1;
                                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                    double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                    cpointTemp.SetPoint = setPoint;
                                                    if (!testChange)
                                                    {
                                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        foundSttemp.SequenceNumber = k + 1;
                                                        forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k; //正反行程
                                                        foundSttemp.CycleIndex = j + 1;
                                                        forwardSttemp.CycleIndex = j + 1;
                                                        foundSttemp.CalibrationPoint = cpointTemp;
                                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                                        foundDatas.Add(foundSttemp);
                                                        leftDatas.Add(forwardSttemp);//反行程
                                                    }
                                                    else//单向试验
                                                    {
                                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                                        oneWayBack.SequenceNumber = k + 1;
                                                        oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                        oneWayBack.CycleIndex = j + 1;
                                                        oneWayForward.CycleIndex = j + 1;
                                                        oneWayBack.CalibrationPoint = cpointTemp;
                                                        oneWayForward.CalibrationPoint = cpointTemp;
                                                        foundDatas.Add(oneWayBack);
                                                        leftDatas.Add(oneWayForward);
                                                    }

                                                }
                                                #endregion
                                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int k = 0; k < foundDatas.Count; k++)
                                                    {
                                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                                    }
                                                    for (int k = leftDatas.Count - 1; k > -1; k--)
                                                    {
                                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                                    }
                                                }
                                            }

                                            #endregion
                                        }

                                        // Calculation order matters here as in the dial branch.
                                        // The result of AsLeftData, written second, is the one
                                        // kept on the record.
                                        if (xmlTemp.AsFoundData != null)
                                        {
                                            xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                                            xmlTemp.AsFoundData.Calculate();
                                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult;
                                        }
                                        if (xmlTemp.AsLeftData != null)
                                        {
                                            xmlTemp.AsLeftData.UUTInfo = xmlTemp.UUTInfo;
                                            xmlTemp.AsLeftData.Calculate();
                                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsLeftData.TestResult;
                                        }//不存在加载完之后修改数据的情况，所以没有必要将数据放置到主界面加载，再使用激活模式即可
                                        // One precision record is saved for each selected result,
                                        // numbered and counted the same way as dial-gauge records.
                                        CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                                        recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                                        ImportTaskCount++;
                                    }
                                    #endregion
                                    #region 导入精密表非校准模式试验 2015-12-31
                                    else
                                    {
                                        // Outside calibration and ISO 17025 mode the precision
                                        // record fills only AsFoundData, always with symmetric
                                        // division.
                                        xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        #region //外层：试验循环
                                        for (int j = 0; j < commonTaskResult.Repeats; j++)
                                        {
                                            foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            DITappingTestProcessData hpcTappedTemp = commonTaskResult.ProcessDatas[j] as DITappingTestProcessData;
                                            DITestProcessData tcprocesData = commonTaskResult.ProcessDatas[j];
                                            #region //内层：校准点
                                            for (int k = 0; k < commonTaskResult.CalPoints.Length; k++)
                                            {
                                                CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                                cpointTemp.SequenceNumber = k + 1;
                                                cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(commonTaskResult.CalPoints[k]);
                                                cpointTemp.SetPoint = setPoint;
                                                if (!testChange)
                                                {
                                                    DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    foundSttemp.SequenceNumber = k + 1;
                                                    forwardSttemp.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                    foundSttemp.CycleIndex = j + 1;
                                                    forwardSttemp.CycleIndex = j + 1;
                                                    foundSttemp.CalibrationPoint = cpointTemp;
                                                    forwardSttemp.CalibrationPoint = cpointTemp;
                                                    foundSttemp.RefValue = tcprocesData.InputUpDatas[k];
                                                    forwardSttemp.RefValue = tcprocesData.InputDownDatas[k];
                                                    foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                    forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[k];
                                                    if (tappedChange)
                                                    {
                                                        foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                        forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[k];
                                                    }
                                                    foundDatas.Add(foundSttemp);
                                                    leftDatas.Add(forwardSttemp);//反行程
                                                }
                                                else//单向试验
                                                {
                                                    DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                                    oneWayBack.SequenceNumber = k + 1;
                                                    oneWayForward.SequenceNumber = commonTaskResult.CalPoints.Length * 2 - k;//正反行程
                                                    oneWayBack.CycleIndex = j + 1;
                                                    oneWayForward.CycleIndex = j + 1;
                                                    oneWayBack.CalibrationPoint = cpointTemp;
                                                    oneWayForward.CalibrationPoint = cpointTemp;
                                                    oneWayBack.RefValue = tcprocesData.InputUpDatas[k];
                                                    oneWayForward.RefValue = oneWayBack.RefValue;
                                                    oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[k];
                                                    oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                                    if (tappedChange)
                                                    {
                                                        oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[k];
                                                        oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                                    }
                                                    foundDatas.Add(oneWayBack);
                                                    leftDatas.Add(oneWayForward);
                                                }
                                            }
                                            #endregion
                                            // Up-stroke entries go in first and down-stroke
                                            // entries follow in reverse, whatever the test mode.
                                            for (int k = 0; k < foundDatas.Count; k++)
                                            {
                                                (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[k]);
                                            }
                                            for (int k = leftDatas.Count - 1; k > -1; k--)
                                            {
                                                (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[k]);
                                            }
                                        }
                                        #endregion
                                        // Only AsFoundData is calculated, so the record's result
                                        // comes from the as-found readings alone.
                                        xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                                        xmlTemp.AsFoundData.Calculate();
                                        xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult;//不存在加载完之后修改数据的情况，所以没有必要将数据放置到主界面加载，再使用激活模式即可
                                        CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                                        recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                                        ImportTaskCount++;
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                #region 上下行模式
                else
                {
                    #region 有上行试验，有下行试验
                    // In up/down mode a single record combines one as-found result and one as-left
                    // result. Only the first selected entry of each list is used, and any further
                    // selected entries are ignored.
                    CalibrationRecord xmlTemp = InliCommonRecord(lab);
                    //根据勾选状况创建校准记录，在后续创建校准记录时，必须使用该路径获得校准记录
                    bool foundReady = false;
                    // leftReady becomes true only when an as-left entry is selected and its result
                    // fetched. Together with foundReady it picks one of the four cases handled
                    // below.
                    bool leftReady = false;
                    // Each side keeps its own one-way and tapping flags until they are compared.
                    // The shared testChange and tappedChange are set only after that comparison.
                    bool foundTestChange = false;
                    bool foundTappedChange = false;
                    bool leftTestChange = false;
                    bool leftTappedChange = false;
                    // An empty as-found list leaves foundReady false; the as-left side decides
                    // alone.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected as-found entry is fetched. The break stops the
                        // loop, so later selections cause no device call and are ignored.
                        foreach (TaskResultInfo hpcTask in taskSelect.FoundResultList)
                        {
                            if (hpcTask.IsSelected)
                            {
                                foundReady = true;
                                foundTaskResult = HPCdeviceInstance.GetTaskAResult(hpcTask.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        // The test mode and tapping flags are worked out separately for each side
                        // so the two sides can be checked against each other below.
                        if (foundReady)
                        {
                            //试验模式，上下行是false，仅上行是true
                            if (!(foundTaskResult.ProcessDatas[0].InputUpDatas != null && foundTaskResult.ProcessDatas[0].InputDownDatas != null && foundTaskResult.ProcessDatas[0].InputDownDatas.Length == foundTaskResult.ProcessDatas[0].InputUpDatas.Length))
                            {
                                // The test is negated because the flag starts false and only
                                // becomes true for a one-way result. The condition is the same as
                                // in single mode.
                                foundTestChange = true;
                            }
                            //修约模式，不修约是false，修约是true
                            DITappingTestProcessData temp = foundTaskResult.ProcessDatas[0] as DITappingTestProcessData;
                            if (temp != null)
                            {
                                // This is the same tapping check as in single mode, applied to the
                                // first cycle of the as-found result.
                                if (temp.OutputUpNotTappedDatas != null && temp.OutputDownNotTappedDatas != null && temp.OutputDownDatas.Length == temp.OutputUpDatas.Length)
                                {
                                    foundTappedChange = true;
                                }
                            }
                        }
                    }
                    // An empty as-left list leaves leftReady false.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        // The as-left list is scanned the same way, taking only its first selected
                        // entry.
                        foreach (TaskResultInfo hpcTask in taskSelect.LeftResultList)
                        {
                            if (hpcTask.IsSelected)
                            {
                                leftReady = true;
                                leftTaskResult = HPCdeviceInstance.GetTaskAResult(hpcTask.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        if (leftReady)
                        {
                            //试验模式，上下行是false，仅上行是true
                            if (!(leftTaskResult.ProcessDatas[0].InputUpDatas != null && leftTaskResult.ProcessDatas[0].InputDownDatas != null && leftTaskResult.ProcessDatas[0].InputDownDatas.Length == leftTaskResult.ProcessDatas[0].InputUpDatas.Length))
                            {
                                // The as-left flags are worked out by the same rules as the
                                // as-found ones, so the two sides can be compared exactly.
                                leftTestChange = true;
                            }
                            //修约模式，不修约是false，修约是true
                            DITappingTestProcessData temp = leftTaskResult.ProcessDatas[0] as DITappingTestProcessData;
                            if (temp != null)
                            {
                                if (temp.OutputUpNotTappedDatas != null && temp.OutputDownNotTappedDatas != null && temp.OutputDownDatas.Length == temp.OutputUpDatas.Length)
                                {
                                    leftTappedChange = true;
                                }
                            }
                        }
                    }
                    // If nothing is selected on either side, the task is skipped without a record
                    // or a message.
                    if (!foundReady && !leftReady)
                    {
                        // Returning here skips the rest of the try. The catch does not run, and
                        // recordNos and ImportTaskCount stay unchanged.
                        return;
                    }
                    else if (foundReady && leftReady)
                    {
                        //需要判断校准点
                        if (foundTaskResult.CalPoints.Length == leftTaskResult.CalPoints.Length)
                        {
                            // Example: as-found points {0, 1, 2} and as-left points {0, 1, 2.5}
                            // differ at index 2, so the task is skipped. With unequal lengths this
                            // loop is skipped, and the next check returns instead.
                            for (int i = 0; i < foundTaskResult.CalPoints.Length; i++)
                            {
                                // Set points are compared as exact floats. Any difference skips
                                // the task silently, because the as-found and as-left points share
                                // one profile.
                                if (foundTaskResult.CalPoints[i] != leftTaskResult.CalPoints[i])
                                {
                                    return;
                                }
                            }
                        }
                        // Both sides must also agree on point count, one-way mode, tapping and
                        // number of cycles. A mismatch returns without saving and without telling
                        // the user.
                        if (foundTaskResult.CalPoints.Length == leftTaskResult.CalPoints.Length && foundTestChange == leftTestChange && foundTappedChange == leftTappedChange && foundTaskResult.Repeats == leftTaskResult.Repeats)
                        {
                            // The flags agree on both sides, so the as-found values stand for
                            // both.
                            testChange = foundTestChange;
                            tappedChange = foundTappedChange;
                        }
                        else
                        {
                            // Example: an as-found result with 3 repeats and an as-left result
                            // with 2 repeats end up here, and nothing is saved.
                            return;
                        }

                    }
                    else//有上行，没下行或者有下行，没上行
                    {
                        // With only one side selected, that side's flags are used unchanged.
                        if (foundReady && !leftReady)
                        {
                            // Only as-found is selected, so its flags decide the test mode and
                            // tapping for the whole record.
                            testChange = foundTestChange;
                            tappedChange = foundTappedChange;
                        }
                        else if (!foundReady && leftReady)
                        {
                            // Only as-left is selected, so its flags decide the test mode and
                            // tapping.
                            testChange = leftTestChange;
                            tappedChange = leftTappedChange;
                        }
                    }

                    // Same accuracy rule as in single mode: 1 % FS or coarser, or that one
                    // company, gives a dial-gauge record.
                    if (hpcTempDialGauge.AccuracyFS >= 1 || ACalProductInfo.Company == CompanyName.ValdeLio)
                    {
                        #region 表压仪表对象赋值
                        // The dial-gauge record in up/down mode is filled by the same steps as in
                        // single mode, except that the resolution is rounded rather than widened.
                        xmlTemp.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo();
                        xmlTemp.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                        xmlTemp.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                        xmlTemp.UUTInfo.UUTName = hpcTempDialGauge.DeviceName;
                        xmlTemp.UUTInfo.FactoryNo = hpcTempDialGauge.SN;
                        double lowerLimit = floatToDouble(hpcTempDialGauge.InputInfo.LRV);
                        // The range limits are widened from float as in single mode, with the unit
                        // taken from the instrument's input info.
                        double upperLimit = floatToDouble(hpcTempDialGauge.InputInfo.URV);
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range = new Cal2.MetrologyBase.PressureRange(lowerLimit, upperLimit, hpcTempDialGauge.InputInfo.Unit.Name);
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Resolution = DecimalDigitsRound.RoundDouble45(hpcTempDialGauge.ScaleDivision, 7);
                        ((Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo)xmlTemp.UUTInfo).ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;//环境使用条件
                        // The sensor-type mapping is the same as in single mode, and unmapped
                        // types keep the initial value.
                        switch (hpcTempDialGauge.InputInfo.PressureType)
                        {
                            case Selbera.Comm.Data.Common.PressureType.Absolute://绝压
                                ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.A;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Differential://差压
                                ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.D;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Gauge://表压
                                ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.G;
                                break;
                        }
                        // The default profile for the dial type fixes the standard type, which
                        // also decides the division rule and the business type further down.
                        xmlTemp.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(xmlTemp.UUTInfo.UUTType);
                        ObservableCollection<UUTConfiguration> addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                        addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                        CalibrationItemHelper.Init(addUUTConfiguration);
                        addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                        addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                        GlobalParamDAO.LoadCalibrationItemsSetting(addUUTConfiguration, null);
                        xmlTemp.CalibrationInfo.CalibrationItemConfig = xmlTemp.UUTConfiguration.CalibrationItemList;

                        // 国标需同步设置需要检定项
                        if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            // TappedChanges follows the combined tapping flag. When both sides
                            // were selected, that flag equals each side's own flag.
                            if (tappedChange) xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                            else xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        }
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy = new PressureAccuracy();

                        //此行修改测量不确定度类型。计量标准必须是检定，测试标准必须是校准。
                        if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                        else
                        {
                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;
                        }
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(hpcTempDialGauge.AccuracyFS, 7);
                        // The accuracy text is taken after the type and FSPercent are set, as in
                        // single mode.
                        xmlTemp.UUTInfo.AccuracyStr = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.ToString();
                        try
                        {
                            // A grade not within 0.00001 of any preset throws here. The catch then
                            // adds it as a custom dial grade, once for the combined record.
                            double doubleTemp = ((AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent) < 0.00001).First();
                        }
                        catch
                        {
                            ((AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.Add(((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent);
                            Cal2.DataAccess.DataClass.SystemSetDAO settings = new Cal2.DataAccess.DataClass.SystemSetDAO("", "CalSettings");
                            settings.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", Cal2.Util.DataConverter.JoinWithIC(((AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.ToArray(), ":"));
                            settings.Save();
                        }
                        // The record number is assigned once for the combined record.
                        Cal2.Wpf.Business.Helper.SnHelper.SetRecordNo(xmlTemp, P06Prefix);
                        // The fallback number built from the prefix and the task's device name
                        // applies to the combined record.
                        if (string.IsNullOrEmpty(xmlTemp.CalibrationInfo.RecordNo)) xmlTemp.CalibrationInfo.RecordNo = P06Prefix + ((DIInstrument)taskSelect.TaskInstrument).DeviceName;

                        // The interval lookup for the combined record. A missing definition leaves
                        // the values InliCommonRecord set.
                        CalibratingPeriodDefinition cp = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(xmlTemp.UUTInfo);
                        if (cp != null)
                        {
                            xmlTemp.CalibrationInfo.CalIntervalValue = cp.Value;
                            xmlTemp.CalibrationInfo.CalIntervalDateType = cp.DateType.ID;
                        }
                        //取得有效时间相关属性
                        xmlTemp.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                        xmlTemp.CalibrationInfo.Remark = hpcTempDialGauge.Notes;
                        if (xmlTemp.UUTConfiguration.IndustryNorms != null && xmlTemp.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            xmlTemp.CalibrationInfo.IndustryNormCode = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                            xmlTemp.CalibrationInfo.IndustryNormName = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                            xmlTemp.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                            foreach (var i in xmlTemp.UUTConfiguration.IndustryNorms)
                            {
                                Cal2.DomainModel.Calibration.SerializableIndustryNorm tempObject = new Cal2.DomainModel.Calibration.SerializableIndustryNorm(i);
                                xmlTemp.CalibrationInfo.IndustryNormList.Add(tempObject);
                            }
                        }
                        if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            xmlTemp.CalibrationInfo.BusinessType = BusinessType.Verification;
                            if (GlobalParam.Instance.IsCalibrationMode)
                            {
                                xmlTemp.JJGCalibrationMode = true;
                            }
                            else
                            {
                                xmlTemp.JJGCalibrationMode = false;
                            }
                        }
                        else
                        {
                            xmlTemp.CalibrationInfo.BusinessType = BusinessType.Calibration;
                            xmlTemp.JJGCalibrationMode = true;
                        }

                        // When an as-found result exists, its date, environment, points and cycle
                        // count define the record, even if an as-left result was also selected.
                        if (foundReady && leftReady || foundReady && !leftReady)
                        {
                            // The calibration date is set before the due date is computed from it,
                            // so this order must be kept.
                            xmlTemp.CalibrationInfo.CalibrationDate = foundTaskResult.ExecuteDateTime;
                            if (xmlTemp.CalibrationInfo.CalIntervalValue.HasValue)
                                xmlTemp.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(xmlTemp.CalibrationInfo.CalibrationDate, xmlTemp.CalibrationInfo.CalIntervalValue.Value, xmlTemp.CalibrationInfo.CalIntervalDateTypeObject);
                            xmlTemp.CalibrationInfo.Temperature = foundTaskResult.Temperature.ToString();
                            xmlTemp.CalibrationInfo.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            xmlTemp.CalibrationInfo.Humidity = foundTaskResult.Humidity.ToString();
                            // The shared profile is built from the as-found points and repeats.
                            PressureCalibrationProfile plfTemp = new PressureCalibrationProfile();
                            plfTemp.Range = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range;
                            plfTemp.IsTapping = tappedChange;
                            plfTemp.SetPointNumber = foundTaskResult.CalPoints.Length;
                            plfTemp.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < foundTaskResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo cpointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(foundTaskResult.CalPoints[i], 7));
                                cpointTemp.SequenceNumber = i + 1;
                                plfTemp.Points.Add(cpointTemp);
                            }
                            plfTemp.Cycles = foundTaskResult.Repeats;
                            // Both data sets share this profile, so the points and cycles come
                            // from the as-found result.
                            xmlTemp.AsFoundData = new DialPressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, (AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                            // AsLeftData shares the same profile object, so a DivisionMethod
                            // written through either data set applies to both.
                            xmlTemp.AsLeftData = new DialPressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, (AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();

                            #region //外层：试验循环
                            // The as-found result fills AsFoundData with its readings, in the same
                            // up-then-reversed-down order as above.
                            for (int i = 0; i < foundTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                // The as-found cycles are read by index, up to the as-found repeat
                                // count.
                                DITappingTestProcessData hpcTappedTemp = foundTaskResult.ProcessDatas[i] as DITappingTestProcessData;
                                DITestProcessData tcprocesData = foundTaskResult.ProcessDatas[i];
                                #region //内层：校准点
                                for (int j = 0; j < foundTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(foundTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;

                                    if (!testChange)
                                    {
                                        // Entries carrying the as-found readings are bound to
                                        // AsFoundData.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[j];
                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[j];
                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[j];
                                        if (tappedChange)
                                        {
                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[j];
                                        }
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[j];
                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                        if (tappedChange)
                                        {
                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                        }
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                // OneWay division keeps only the up-stroke entries for a one-way
                                // ISO 17025 test. Otherwise both strokes are kept with Symmetric
                                // division.
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion
                            #region //外层：精度循环
                            // The second pass builds AsLeftData from the as-left readings, but it
                            // is still driven by the as-found repeat count and points.
                            for (int i = 0; i < foundTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                // Without an as-left result these stay as empty objects and the
                                // leftReady guards skip all reads, so AsLeftData gets set points
                                // with no readings.
                                DITappingTestProcessData hpcTappedTemp = new DITappingTestProcessData();
                                DITestProcessData tcprocesData = new DITestProcessData();
                                if (leftReady)
                                {
                                    // The as-left cycles are read with the as-found index and
                                    // point count. The earlier checks ensure both sides have the
                                    // same repeats and points.
                                    hpcTappedTemp = leftTaskResult.ProcessDatas[i] as DITappingTestProcessData;
                                    tcprocesData = leftTaskResult.ProcessDatas[i];
                                }
                                #region //内层：校准点
                                // Points and numbering in this pass still come from the as-found
                                // result. When both sides are selected, the earlier checks have
                                // made them equal.
                                for (int j = 0; j < foundTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(foundTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;
                                    if (!testChange)
                                    {
                                        // Entries are bound to AsLeftData. Their readings come
                                        // from the as-left cycle when an as-left result was
                                        // selected.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        // Without an as-left result this block is skipped and the
                                        // entries keep default readings, so AsLeftData copies the
                                        // as-found layout without values.
                                        if (leftReady)
                                        {
                                            foundSttemp.RefValue = tcprocesData.InputUpDatas[j];
                                            forwardSttemp.RefValue = tcprocesData.InputDownDatas[j];
                                            foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                            forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[j];
                                            if (tappedChange)
                                            {
                                                foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                                forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[j];
                                            }
                                        }
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        if (leftReady)
                                        {
                                            oneWayBack.RefValue = tcprocesData.InputUpDatas[j];
                                            oneWayForward.RefValue = oneWayBack.RefValue;
                                            oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                            oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                            if (tappedChange)
                                            {
                                                oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                                oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                            }
                                        }
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                // Division is not set in this pass, because the first pass already
                                // set it on the shared profile.
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion

                            // Both data sets are calculated in turn, as-found first.
                            xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsFoundData.Calculate();
                            // As-left is calculated last, so its result is the one stored on the
                            // record.
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult;
                            xmlTemp.AsLeftData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsLeftData.Calculate();
                            // This as-left result replaces the as-found result just stored.
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsLeftData.TestResult;
                            // One combined record is saved for the task, so ImportTaskCount goes
                            // up by one however many entries were selected.
                            CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                            recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                        else if (leftReady && !foundReady)
                        {
                            // With only an as-left result, that result supplies the date,
                            // environment and profile. Its readings go into AsLeftData, and
                            // AsFoundData gets empty set points.
                            xmlTemp.CalibrationInfo.CalibrationDate = leftTaskResult.ExecuteDateTime;
                            // The due date counts from the as-left execution time.
                            if (xmlTemp.CalibrationInfo.CalIntervalValue.HasValue)
                                xmlTemp.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(xmlTemp.CalibrationInfo.CalibrationDate, xmlTemp.CalibrationInfo.CalIntervalValue.Value, xmlTemp.CalibrationInfo.CalIntervalDateTypeObject);
                            xmlTemp.CalibrationInfo.Temperature = leftTaskResult.Temperature.ToString();
                            xmlTemp.CalibrationInfo.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            xmlTemp.CalibrationInfo.Humidity = leftTaskResult.Humidity.ToString();
                            PressureCalibrationProfile plfTemp = new PressureCalibrationProfile();
                            plfTemp.Range = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range;
                            plfTemp.IsTapping = tappedChange;
                            plfTemp.SetPointNumber = leftTaskResult.CalPoints.Length;
                            plfTemp.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < leftTaskResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo cpointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(leftTaskResult.CalPoints[i], 7));
                                cpointTemp.SequenceNumber = i + 1;
                                plfTemp.Points.Add(cpointTemp);
                            }
                            // The as-left repeat count sets the number of cycles used by both
                            // passes below.
                            plfTemp.Cycles = leftTaskResult.Repeats;
                            // When only as-left is selected, both data sets use the as-left
                            // profile.
                            xmlTemp.AsFoundData = new DialPressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, (AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                            xmlTemp.AsLeftData = new DialPressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, (AccuracyGradesSetting)Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();

                            #region //外层：试验循环
                            for (int i = 0; i < leftTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                // The as-left cycles supply the readings in this case.
                                DITappingTestProcessData hpcTappedTemp = leftTaskResult.ProcessDatas[i] as DITappingTestProcessData;
                                DITestProcessData tcprocesData = leftTaskResult.ProcessDatas[i];
                                #region //内层：校准点
                                for (int j = 0; j < leftTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(leftTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;

                                    if (!testChange)
                                    {
                                        // Entries carrying the as-left readings are bound to
                                        // AsLeftData.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[j];
                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[j];
                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[j];
                                        if (tappedChange)
                                        {
                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[j];
                                        }
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                        // The as-left division is set again after the loop,
                                        // depending on the standard.
                                        xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[j];
                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                        if (tappedChange)
                                        {
                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                        }
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                // The division rule matches the other paths: OneWay only for a
                                // one-way ISO 17025 test.
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion
                            #region //外层：精度循环
                            // The second pass gives AsFoundData the as-left layout without
                            // readings.
                            for (int i = 0; i < leftTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                #region //内层：校准点
                                for (int j = 0; j < leftTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(leftTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;
                                    if (!testChange)
                                    {
                                        // Empty entries bound to AsFoundData, with numbering and
                                        // cycles only.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion


                            // AsFoundData holds no readings here, yet it is still calculated
                            // before AsLeftData.
                            xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsFoundData.Calculate();
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult;
                            xmlTemp.AsLeftData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsLeftData.Calculate();
                            // The stored result is the as-left one, even though as-left carries
                            // the only readings here.
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsLeftData.TestResult;
                            // The combined record is saved once and its number appended like the
                            // others.
                            CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                            recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                        #endregion
                    }
                    #region 精密表仪表对象赋值
                    else
                    {
                        //精密表仪表对象赋值
                        xmlTemp.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo();
                        // The precision type lookup. If the type is missing, the SubUUTType step
                        // below throws.
                        xmlTemp.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                        xmlTemp.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                        xmlTemp.UUTInfo.UUTName = hpcTempDialGauge.DeviceName;
                        xmlTemp.UUTInfo.FactoryNo = hpcTempDialGauge.SN;
                        // The first configured sub-type of type 100110 is used. An empty sub-type
                        // list makes this throw, and the task is reported as failed.
                        xmlTemp.UUTInfo.SubUUTType = xmlTemp.UUTInfo.UUTType.SubUUTTypeList[0];
                        // The range limits are widened from float as in the other branches.
                        double lowerLimit = floatToDouble(hpcTempDialGauge.InputInfo.LRV);
                        double upperLimit = floatToDouble(hpcTempDialGauge.InputInfo.URV);
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range = new Cal2.MetrologyBase.PressureRange(lowerLimit, upperLimit, hpcTempDialGauge.InputInfo.Unit.Name);
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Resolution = DecimalDigitsRound.RoundDouble45(hpcTempDialGauge.ScaleDivision, 7);
                        ((Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo)xmlTemp.UUTInfo).ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;//环境使用条件
                        // The sensor-type mapping is the same as for dial gauges.
                        switch (hpcTempDialGauge.InputInfo.PressureType)
                        {
                            case Selbera.Comm.Data.Common.PressureType.Absolute://绝压
                                ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.A;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Differential://差压
                                ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.D;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Gauge://表压
                                ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).SensorType = PressureSensorType.G;
                                break;
                        }
                        // The precision profile for the combined record fixes the standard type,
                        // the items and the norms.
                        xmlTemp.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(xmlTemp.UUTInfo.UUTType);
                        ObservableCollection<UUTConfiguration> addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                        addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                        CalibrationItemHelper.Init(addUUTConfiguration);
                        addUUTConfiguration = new ObservableCollection<UUTConfiguration>();
                        addUUTConfiguration.Add(xmlTemp.UUTConfiguration);
                        GlobalParamDAO.LoadCalibrationItemsSetting(addUUTConfiguration, null);
                        xmlTemp.CalibrationInfo.CalibrationItemConfig = xmlTemp.UUTConfiguration.CalibrationItemList;

                        // 国标需同步设置需要检定项
                        if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            // Under JJG, TappedChanges follows the combined tapping flag.
                            if (tappedChange) xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                            else xmlTemp.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        }
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy = new PressureAccuracy();
                        //此行修改测量不确定度类型。计量标准必须是检定，测试标准必须是校准。
                        if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                        else
                        {
                            ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;
                        }
                        ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(hpcTempDialGauge.AccuracyFS, 7);
                        // The accuracy text is produced after Type and FSPercent are set.
                        xmlTemp.UUTInfo.AccuracyStr = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.ToString();
                        // Any exception inside this try, including a failed grade lookup, leads to
                        // the catch, which adds the accuracy to the custom precision grade list
                        // and saves it.
                        try
                        {
                            double doubleTemp = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)(xmlTemp.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo)).Accuracy.FSPercent) < 0.00001).First();
                        }
                        catch
                        {
                            // The precision custom list is updated in memory before it is saved
                            // under the PrecisionPressureGauge key.
                            Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add(((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Accuracy.FSPercent);
                            Cal2.DataAccess.DataClass.SystemSetDAO settings = new Cal2.DataAccess.DataClass.SystemSetDAO("", "CalSettings");
                            settings.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", Cal2.Util.DataConverter.JoinWithIC(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                            settings.Save();
                        }
                        // The combined precision record is numbered once, with the same fallback
                        // as the other branches.
                        Cal2.Wpf.Business.Helper.SnHelper.SetRecordNo(xmlTemp, P06Prefix);
                        if (string.IsNullOrEmpty(xmlTemp.CalibrationInfo.RecordNo)) xmlTemp.CalibrationInfo.RecordNo = P06Prefix + ((DIInstrument)taskSelect.TaskInstrument).DeviceName;

                        // The interval comes from the precision period definition when one exists.
                        CalibratingPeriodDefinition cp = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(xmlTemp.UUTInfo);
                        if (cp != null)
                        {
                            xmlTemp.CalibrationInfo.CalIntervalValue = cp.Value;
                            xmlTemp.CalibrationInfo.CalIntervalDateType = cp.DateType.ID;
                        }
                        //取得有效时间相关属性
                        xmlTemp.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                        // The calibrator's notes become the remark of the combined record.
                        xmlTemp.CalibrationInfo.Remark = hpcTempDialGauge.Notes;
                        if (xmlTemp.UUTConfiguration.IndustryNorms != null && xmlTemp.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            xmlTemp.CalibrationInfo.IndustryNormCode = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                            xmlTemp.CalibrationInfo.IndustryNormName = xmlTemp.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                            xmlTemp.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                            foreach (var i in xmlTemp.UUTConfiguration.IndustryNorms)
                            {
                                Cal2.DomainModel.Calibration.SerializableIndustryNorm tempObject = new Cal2.DomainModel.Calibration.SerializableIndustryNorm(i);
                                xmlTemp.CalibrationInfo.IndustryNormList.Add(tempObject);
                            }
                        }
                        // The business type follows the precision profile's standard type.
                        if (xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            xmlTemp.CalibrationInfo.BusinessType = BusinessType.Verification;
                            if (GlobalParam.Instance.IsCalibrationMode)
                            {
                                xmlTemp.JJGCalibrationMode = true;
                            }
                            else
                            {
                                xmlTemp.JJGCalibrationMode = false;
                            }
                        }
                        else
                        {
                            xmlTemp.CalibrationInfo.BusinessType = BusinessType.Calibration;
                            xmlTemp.JJGCalibrationMode = true;
                        }

                        if (foundReady && leftReady || foundReady && !leftReady)
                        {
                            // The as-found side defines the record whenever it exists, matching
                            // the dial-gauge branch.
                            xmlTemp.CalibrationInfo.CalibrationDate = foundTaskResult.ExecuteDateTime;
                            if (xmlTemp.CalibrationInfo.CalIntervalValue.HasValue)
                                xmlTemp.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(xmlTemp.CalibrationInfo.CalibrationDate, xmlTemp.CalibrationInfo.CalIntervalValue.Value, xmlTemp.CalibrationInfo.CalIntervalDateTypeObject);
                            xmlTemp.CalibrationInfo.Temperature = foundTaskResult.Temperature.ToString();
                            xmlTemp.CalibrationInfo.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            xmlTemp.CalibrationInfo.Humidity = foundTaskResult.Humidity.ToString();
                            // The shared precision profile is built from the as-found points and
                            // repeats.
                            PressureCalibrationProfile plfTemp = new PressureCalibrationProfile();
                            plfTemp.Range = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range;
                            plfTemp.IsTapping = tappedChange;
                            plfTemp.SetPointNumber = foundTaskResult.CalPoints.Length;
                            plfTemp.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < foundTaskResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo cpointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(foundTaskResult.CalPoints[i], 7));
                                cpointTemp.SequenceNumber = i + 1;
                                plfTemp.Points.Add(cpointTemp);
                            }
                            plfTemp.Cycles = foundTaskResult.Repeats;
                            // Precision-gauge data objects use the precision grade settings
                            // instead of the dial-gauge grades.
                            xmlTemp.AsFoundData = new PrecisePressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            xmlTemp.AsLeftData = new PrecisePressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();

                            #region //外层：试验循环
                            for (int i = 0; i < foundTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                // The as-found cycles supply the readings for AsFoundData.
                                DITappingTestProcessData hpcTappedTemp = foundTaskResult.ProcessDatas[i] as DITappingTestProcessData;
                                DITestProcessData tcprocesData = foundTaskResult.ProcessDatas[i];
                                #region //内层：校准点
                                for (int j = 0; j < foundTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(foundTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;

                                    if (!testChange)
                                    {
                                        // Entries carrying the as-found readings are bound to
                                        // AsFoundData.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[j];
                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[j];
                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[j];
                                        if (tappedChange)
                                        {
                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[j];
                                        }
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[j];
                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                        if (tappedChange)
                                        {
                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                        }
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                // OneWay for a one-way ISO 17025 test, otherwise Symmetric with
                                // both strokes.
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion
                            #region //外层：精度循环
                            // The second pass fills AsLeftData from the as-left cycles when they
                            // exist.
                            for (int i = 0; i < foundTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                DITappingTestProcessData hpcTappedTemp = new DITappingTestProcessData();
                                DITestProcessData tcprocesData = new DITestProcessData();
                                if (leftReady)
                                {
                                    // The as-left process data is read only when an as-left result
                                    // was selected. Otherwise the empty objects stay in place and
                                    // no readings are written.
                                    hpcTappedTemp = leftTaskResult.ProcessDatas[i] as DITappingTestProcessData;
                                    tcprocesData = leftTaskResult.ProcessDatas[i];
                                }
                                #region //内层：校准点
                                // Points come from the as-found result, which the earlier checks
                                // matched to the as-left one.
                                for (int j = 0; j < foundTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(foundTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;
                                    if (!testChange)
                                    {
                                        // Entries are bound to AsLeftData.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j; //正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        // The as-left readings are written only when an as-left
                                        // result was selected.
                                        if (leftReady)
                                        {
                                            foundSttemp.RefValue = tcprocesData.InputUpDatas[j];
                                            forwardSttemp.RefValue = tcprocesData.InputDownDatas[j];
                                            foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                            forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[j];
                                            if (tappedChange)
                                            {
                                                foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                                forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[j];
                                            }
                                        }
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = foundTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        if (leftReady)
                                        {
                                            oneWayBack.RefValue = tcprocesData.InputUpDatas[j];
                                            oneWayForward.RefValue = oneWayBack.RefValue;
                                            oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                            oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                            if (tappedChange)
                                            {
                                                oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                                oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                            }
                                        }
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                // The division is not reset in this pass.
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion

                            // As-found is calculated first, and as-left second supplies the final
                            // result.
                            xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsFoundData.Calculate();
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult;
                            xmlTemp.AsLeftData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsLeftData.Calculate();
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsLeftData.TestResult;
                            // One combined precision record is saved and counted.
                            CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                            recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                        else if (leftReady && !foundReady)
                        {
                            // Only an as-left result was selected, so its readings go into
                            // AsLeftData, and AsFoundData gets matching set points with no
                            // readings.
                            xmlTemp.CalibrationInfo.CalibrationDate = leftTaskResult.ExecuteDateTime;
                            if (xmlTemp.CalibrationInfo.CalIntervalValue.HasValue)
                                xmlTemp.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(xmlTemp.CalibrationInfo.CalibrationDate, xmlTemp.CalibrationInfo.CalIntervalValue.Value, xmlTemp.CalibrationInfo.CalIntervalDateTypeObject);
                            xmlTemp.CalibrationInfo.Temperature = leftTaskResult.Temperature.ToString();
                            xmlTemp.CalibrationInfo.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            xmlTemp.CalibrationInfo.Humidity = leftTaskResult.Humidity.ToString();
                            // The profile is built from the as-left points and repeats when only
                            // as-left is selected.
                            PressureCalibrationProfile plfTemp = new PressureCalibrationProfile();
                            plfTemp.Range = ((Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)xmlTemp.UUTInfo).Range;
                            plfTemp.IsTapping = tappedChange;
                            plfTemp.SetPointNumber = leftTaskResult.CalPoints.Length;
                            plfTemp.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < leftTaskResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo cpointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(leftTaskResult.CalPoints[i], 7));
                                cpointTemp.SequenceNumber = i + 1;
                                plfTemp.Points.Add(cpointTemp);
                            }
                            plfTemp.Cycles = leftTaskResult.Repeats;
                            // AsFoundData uses the as-left profile and receives empty entries
                            // later.
                            xmlTemp.AsFoundData = new PrecisePressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            xmlTemp.AsLeftData = new PrecisePressureGauge_TestData((Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo)xmlTemp.UUTInfo, plfTemp, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();

                            #region //外层：试验循环
                            for (int i = 0; i < leftTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                // The as-left cycles supply the readings.
                                DITappingTestProcessData hpcTappedTemp = leftTaskResult.ProcessDatas[i] as DITappingTestProcessData;
                                DITestProcessData tcprocesData = leftTaskResult.ProcessDatas[i];
                                #region //内层：校准点
                                for (int j = 0; j < leftTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(leftTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;

                                    if (!testChange)
                                    {
                                        // Entries carrying the as-left readings are bound to
                                        // AsLeftData.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        foundSttemp.RefValue = tcprocesData.InputUpDatas[j];
                                        forwardSttemp.RefValue = tcprocesData.InputDownDatas[j];
                                        foundSttemp.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        forwardSttemp.TappedUUTValue = tcprocesData.OutputDownDatas[j];
                                        if (tappedChange)
                                        {
                                            foundSttemp.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            forwardSttemp.NotTappedUUTValue = hpcTappedTemp.OutputDownNotTappedDatas[j];
                                        }
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                        // Setting Symmetric inside the point loop is replaced
                                        // after the loop by the rule that depends on the standard.
                                        xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsLeftData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        oneWayBack.RefValue = tcprocesData.InputUpDatas[j];
                                        oneWayForward.RefValue = oneWayBack.RefValue;
                                        oneWayBack.TappedUUTValue = tcprocesData.OutputUpDatas[j];
                                        oneWayForward.TappedUUTValue = oneWayBack.TappedUUTValue;
                                        if (tappedChange)
                                        {
                                            oneWayBack.NotTappedUUTValue = hpcTappedTemp.OutputUpNotTappedDatas[j];
                                            oneWayForward.NotTappedUUTValue = oneWayBack.NotTappedUUTValue;
                                        }
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                // The division rule is the same as in the other paths.
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    xmlTemp.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    xmlTemp.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion
                            #region //外层：精度循环
                            // The second pass gives AsFoundData the as-left layout without
                            // readings.
                            for (int i = 0; i < leftTaskResult.Repeats; i++)
                            {
                                foundDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                leftDatas = new ObservableCollection<DialPressureGaugeSetPointData>();
                                #region //内层：校准点
                                for (int j = 0; j < leftTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpointTemp = new CalibrationPointInfo();
                                    cpointTemp.SequenceNumber = j + 1;
                                    cpointTemp.Unit = ((DIInstrument)hpcTempDialGauge).InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(leftTaskResult.CalPoints[j]);
                                    cpointTemp.SetPoint = setPoint;
                                    if (!testChange)
                                    {
                                        // Empty entries bound to AsFoundData.
                                        DialPressureGaugeSetPointData foundSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData forwardSttemp = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        foundSttemp.SequenceNumber = j + 1;
                                        forwardSttemp.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        foundSttemp.CycleIndex = i + 1;
                                        forwardSttemp.CycleIndex = i + 1;
                                        foundSttemp.CalibrationPoint = cpointTemp;
                                        forwardSttemp.CalibrationPoint = cpointTemp;
                                        foundDatas.Add(foundSttemp);
                                        leftDatas.Add(forwardSttemp);//反行程
                                    }
                                    else//单向试验
                                    {
                                        DialPressureGaugeSetPointData oneWayBack = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        DialPressureGaugeSetPointData oneWayForward = new DialPressureGaugeSetPointData(xmlTemp.AsFoundData, cpointTemp);
                                        oneWayBack.SequenceNumber = j + 1;
                                        oneWayForward.SequenceNumber = leftTaskResult.CalPoints.Length * 2 - j;//正反行程
                                        oneWayBack.CycleIndex = i + 1;
                                        oneWayForward.CycleIndex = i + 1;
                                        oneWayBack.CalibrationPoint = cpointTemp;
                                        oneWayForward.CalibrationPoint = cpointTemp;
                                        foundDatas.Add(oneWayBack);
                                        leftDatas.Add(oneWayForward);
                                    }
                                }
                                #endregion
                                // The division is not reset in this pass.
                                if (testChange && xmlTemp.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < foundDatas.Count; j++)
                                    {
                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(foundDatas[j]);
                                    }
                                    for (int j = leftDatas.Count - 1; j > -1; j--)
                                    {
                                        (xmlTemp.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(leftDatas[j]);
                                    }
                                }

                            }
                            #endregion


                            // Both data sets are calculated, as-found first.
                            xmlTemp.AsFoundData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsFoundData.Calculate();
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsFoundData.TestResult;
                            xmlTemp.AsLeftData.UUTInfo = xmlTemp.UUTInfo;
                            xmlTemp.AsLeftData.Calculate();
                            // The final result comes from the as-left data.
                            xmlTemp.CalibrationInfo.CalibrationResult = xmlTemp.AsLeftData.TestResult;
                            // The as-left-only precision record is saved once and counted.
                            CalibrationDataBAO.SaveForDataCenter(xmlTemp);
                            recordNos += string.Format("[{0}]  ", xmlTemp.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                    }
                    #endregion
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure for this device, such as a wrong instrument type, a short data array
                // or a missing interval, ends up here. Records already saved by this call stay
                // saved.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The device name is read from the task instrument, so the message still names the
                // device when the gauge cast was the cause.
                string message = string.Format("{0} {1}",((DIInstrument)taskSelect.TaskInstrument).DeviceName,LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box must be shown on the UI thread, so it is marshalled through the
                // dispatcher; the import itself may run off that thread.
                base.DispatcherInvoke(new Action(() =>
                {
                    // ShowInfo shows the localized title and message, and the exception text is
                    // not shown to the user.
                    ACalMessageBox.ShowInfo(info, message);
                }));
                // The exception is logged in full. The user only sees the device name and a
                // generic message.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

        #endregion
    }
}
