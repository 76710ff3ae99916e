/*
 * Turns instrument rows read from a SQLite database into UUT objects, optionally saves them with
 * duplicate checks, and passes them on to calibration-data import. ImportDUTAndData first imports
 * customers and then loads the instrument table. For each row it maps the type IDs, fills the
 * common fields and then the fields for that class and type: signals, tolerance and resolution.
 * Temperature-class rows also load past calibration tasks, which some types use to infer
 * resolution or to scale tolerance. Each built UUT is collected with its row ID and instrument
 * type. When data import is requested, that list goes to ImportTaskData after the loop. Counts
 * travel back to the caller through ref parameters.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using TransferFunction = Cal2.DomainModel.TransferFunction;
    using Telveria.FW.BaseDAO;

    using Telveria.FW.Common;
    using Telveria.FW.Controller;
    using Telveria.FW.Machine.IXVOTRA;
    using Telveria.FW.Machine.Base;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
    using Cal2.Wpf.Modules.DataProgramBase.Views;
    using Newtonsoft.Json;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using Newtonsoft.Json.Linq;
    using Selbera.Domain;
    using Selbera.Domain.Thermology;
    using System.Collections.ObjectModel;
    using Cal2.Windows.Mvvm;
    using Unit = Selbera.Domain.Unit;

    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {

        /// <summary>
        /// Builds one UUT per instrument row. IsImportUUT decides whether each UUT is saved, and
        /// IsImportData decides whether the collected list is then passed to ImportTaskData. The
        /// ref counters are only incremented here and never reset, so whatever values the caller
        /// passes in are carried forward. uutCount rises once for each UUT that Save reports as
        /// saved. The two data counters are handed unchanged to ImportTaskData.
        /// </summary>
        void ImportDUTAndData(bool IsImportUUT, bool IsImportData, ref int uutCount, ref int dataSuccessCount, ref int datafaildCount)
        {
            // With both flags off nothing runs at all, so customers are not imported either.
            if (!IsImportData && !IsImportUUT) return;
            // Each entry pairs the source row ID and the instrument type with the built UUT. This
            // lets ImportTaskData find the past data for that row and attach it to the new object.
            List<Tuple<int, InstrumentTypeEnum, UUT>> uutList = new List<Tuple<int, InstrumentTypeEnum, UUT>>();
            //导入客户
            this.ImportCustomers();

            //读取被校器具表
            LorlaVex.DAO.Cal.tb_InstrumentsDataTable instrumentDataTable = new LorlaVex.DAO.Cal.tb_InstrumentsDataTable();
            // The adapter gets its own connection built from SQLiteDataHelper's connection string.
            // Disposing the adapter at the end of the using block ends its use of that connection.
            using (LorlaVex.DAO.CalTableAdapters.tb_InstrumentsTableAdapter adapter = new LorlaVex.DAO.CalTableAdapters.tb_InstrumentsTableAdapter())
            {
                adapter.Connection = new SQLiteConnection(SQLiteDataHelper.GetConnectionString());
                // GetData fills a new table with every instrument row, replacing the empty table
                // created just above.
                instrumentDataTable = adapter.GetData();
                // An empty or missing table ends the whole import here. Customers have already
                // been imported at this point, but no UUT or data import runs.
                if (instrumentDataTable == null || instrumentDataTable.Count == 0) return;
            }
            // Rows are handled one at a time, and each iteration builds a fresh UUT. A continue
            // drops the current row without adding it to uutList.
            foreach (LorlaVex.DAO.Cal.tb_InstrumentsRow instrumnetRow in instrumentDataTable)
            {
                //生成对应Json格式的文件，用于发布信号客户端电脑
                if (IsNeedCreatJsonCalUUTFile)
                {
                    // The whole typed row object is serialized, not just selected columns.
                    string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(instrumnetRow);
                    // File.WriteAllText replaces the file each time, so after the loop the file
                    // holds only the JSON of the last row processed.
                    File.WriteAllText(DefaultJsonUUTFilePath, jsonString, Encoding.UTF8);
                }
                //Class和Type在新旧软件中的映射
                int? uutClassID = GetUUTClassID(instrumnetRow.UUTTypeId);
                // The UUT is created before the mapping check, but it is dropped if either ID is
                // missing.
                int? uutTypeID = GetUUTTypeID(instrumnetRow.UUTTypeId);
                UUT uut = new UUT();
                // Unmapped rows are skipped entirely: they are not saved, not counted and not
                // passed to data import.
                if (uutClassID == null || uutTypeID == null)
                {
                    continue;
                }

                #region 参数赋值操作
                // The three values go into UUT properties whose names come from settings. Each
                // property is found by reflection on the UUT type, so the target property can be
                // changed in settings without code changes. Any failure in this block skips the
                // rest of it silently, including a name that does not match a property.
                try
                {
                    //自定义属性赋值
                    if (!string.IsNullOrEmpty(instrumnetRow.Identity))
                    {
                        // SetValue is called with a null index argument, which is the form used
                        // for a plain non-indexed property.
                        uut.GetType().GetProperty(SettingViewModel.IdentityACalProperty.ACalPropertyName).SetValue(uut, instrumnetRow.Identity,null); 
                    }
                    if (!string.IsNullOrEmpty(instrumnetRow.Description))
                    {
                        // Description is written only when it is non-empty, so an empty source
                        // value leaves the target property at its default.
                        uut.GetType().GetProperty(SettingViewModel.DescriptionACalProperty.ACalPropertyName).SetValue(uut, instrumnetRow.Description, null);
                    }
                    if (!string.IsNullOrEmpty(instrumnetRow.SerialNumber))
                    {
                        // Serial number follows the same rule as the two properties above.
                        uut.GetType().GetProperty(SettingViewModel.SerialNumberACalProperty.ACalPropertyName).SetValue(uut, instrumnetRow.SerialNumber, null);
                    }
                }
                catch
                { }
                //赋值类型
                uut.UUTClassID = uutClassID;
                // These IDs drive every class and type branch further down. They must be set
                // before those comparisons run.
                uut.UUTTypeID = uutTypeID;
                // Every imported UUT gets the same fixed category ID string.
                uut.NewCategoryID = "1";
                #endregion
                // Name falls back to Identity only when Description is empty and Name is still
                // empty. In every other case Name takes Description, including when Description is
                // empty but the reflection block already set Name.
                if (string.IsNullOrEmpty(instrumnetRow.Description) && string.IsNullOrEmpty(uut.Name))
                {
                    // For example, a row with no description and Identity "PT-01" gets the name
                    // "PT-01".
                    uut.Name = instrumnetRow.Identity;
                }
                else
                {
                    uut.Name = instrumnetRow.Description;
                }
                // The manufacturer is copied directly from the row, without a check for empty.
                uut.ManufacturerName = instrumnetRow.Manufacturer;
                // customerName holds the customer ID as text, not a name. It is parsed back into a
                // number below.
                string customerName = "";
                try
                {
                    // On a typed DataSet row, reading a column that holds DBNull throws. The catch
                    // turns such a row into an empty ID, so the customer lookup is skipped.
                    customerName = instrumnetRow.CustomerID.ToString();
                }
                catch
                {
                    customerName = "";
                }

                // The customer link is resolved only when the row carries a customer ID.
                if (!string.IsNullOrEmpty(customerName))
                {
                    // Any failure while resolving the customer is swallowed, and the UUT then
                    // keeps no customer. This includes a parse error or no matching row.
                    try
                    {
                        // The customer table is read once for each instrument that has a customer
                        // ID, not once for the whole import.
                        LorlaVex.DAO.Cal.tb_CustomerDataTable cusTable = null;
                        // This adapter also opens its own connection from the same connection
                        // string as the instruments adapter.
                        using (LorlaVex.DAO.CalTableAdapters.tb_CustomerTableAdapter adapter = new LorlaVex.DAO.CalTableAdapters.tb_CustomerTableAdapter() { Connection = new SQLiteConnection(SQLiteDataHelper.GetConnectionString()) })
                        {
                            // GetData returns every customer row. The matching row is then found
                            // in memory.
                            cusTable = adapter.GetData();
                        }
                        // A null table skips the lookup and leaves the UUT without a customer.
                        if (cusTable != null)
                        {
                            // long.Parse throws on text that is not a number, and the catch above
                            // absorbs it.
                            long pk = long.Parse(customerName);
                            // First throws when no row has this ID. That also lands in the empty
                            // catch, so an unknown customer ID leaves the UUT unlinked.
                            var cusRow = cusTable.First(t => t.ID ==pk);
                            if (cusRow != null)
                            {
                                // The Tag column of the source customer row is the value used as
                                // the customer name in the lookup.
                                var cusname = cusRow.Tag;
                                // The customer is found by that name through CustomerDAO. A null
                                // result leaves the UUT without a customer.
                                var customer = CustomerDAO.GetDataByCustomerName(cusname);
                                if (customer != null)
                                {
                                    //上位机暂定一个被校有且只有一个客户
                                    uut.NewCustomerID = customer.NewCustomerID;
                                    // The full customer object is loaded again by its ID, so
                                    // NewCustomerID and Customer refer to the same record.
                                    uut.Customer = CustomerDAO.GetDataByCustomerID(uut.NewCustomerID);
                                }
                            }
                        }
                    }
                    catch
                    { }
                }

                //2、校验类型、上次校准日期，下次日期，校准间隔，类型需要映射转换
                uut.ServiceCondition = ServiceConditionType.FirstCalibration;//测试时，全部默认为初次校准，避免无法保存校准数据
                //上次校准时间
                uut.CalDate = SetDatetimeValueValid(instrumnetRow.LastCalDate); 
                //下次校准时间
                uut.DueDate = SetDatetimeValueValid(instrumnetRow.NextCalDate);
                //校准间隔
                SetCalIntervalType(uut, instrumnetRow.CalibrationFrequencyID);


                //3、安装位置、备注
                uut.InstallLocation = instrumnetRow.InstallLocation;
                // The source remarks are appended after a space to whatever Remark already holds.
                // They do not replace it.
                uut.Remark = uut.Remark + " " + instrumnetRow.Remarks;
                //创建日期、修改日期
                uut.UpdateDate = uut.CreateDate = SetDatetimeValueValid(instrumnetRow.LastCalDate);
                //操作员姓名,先使用登陆用户名
                uut.Operator = GlobalParam.Instance.LoginUserName;
                //4、型号
                uut.Model = instrumnetRow.Model;

                //5、是否删除
                uut.IsDelete = false;

                //输入信号类型
                double inputLrvValue;
                // Both bounds must parse for the range to be used. If either one fails, neither
                // bound is written and the input unit is not set.
                double inputUrvValue;
                // The upper bound is parsed only when the lower one succeeds, because && stops at
                // the first false.
                if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLrvValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputUrvValue))
                {

                    // The parsed doubles go into nullable properties. Null further down therefore
                    // means the source range was missing or could not be parsed.
                    uut.InputSignalLRV = inputLrvValue;
                    uut.InputSignalURV = inputUrvValue;
                    // The unit is set only together with a valid range.
                    uut.InputSignalUnit = instrumnetRow.InputUnitName;
                }
                // The display string needs both bounds and a non-empty unit. Otherwise
                // InputSignalString is left as it was.
                if (uut.InputSignalLRV!=null && uut.InputSignalURV!=null && !string.IsNullOrEmpty(uut.InputSignalUnit))
                {
                    // For example, LRV 0, URV 10 and unit "bar" give "(0~10)bar".
                    uut.InputSignalString = string.Format("({0}~{1}){2}", uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                }
                //输出信号类型
                double outputLrvValue;
                double outputUrvValue;
                // The output range follows the same rule as the input: both bounds parse, or
                // nothing is written.
                if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLrvValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputUrvValue))
                {
                    // These generic output values can be replaced later by type-specific code,
                    // such as the HART branch below.
                    uut.OutputSignalLRV = outputLrvValue;
                    uut.OutputSignalURV = outputUrvValue;
                    // The output unit is copied only when both output bounds parsed.
                    uut.OutputSignalUnit = instrumnetRow.OutputUnitName;
                }
                // The output display string uses the same format as the input one. It is built
                // now, before any branch below changes the output fields.
                if (uut.OutputSignalLRV != null && uut.OutputSignalURV != null && !string.IsNullOrEmpty(uut.OutputSignalUnit))
                {
                    // For example, 4, 20 and "mA" give "(4~20)mA".
                    uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                }


                //根据不同类型，需要补全额外的参数
                #region 压力类型
                if (uut.UUTClassID == (int)UUTClassType.PressureModular)
                {
                    //Sensor
                    uut.SensorType = GetSensorType(instrumnetRow.PressureType);
                    // Every pressure-class UUT starts with a pressure input signal. The dynamic
                    // pressure module branch later replaces it with an electric input.
                    uut.InputSignalTypeID = SignalType.Pressure.ID;

                    // Each pressure type sets its own tolerance and resolution. A type that
                    // matches none of the branches below keeps only the common fields and the
                    // sensor type.
                    if (uut.UUTTypeID == (int)UUTType.PressureGauge)
                    {
                        //参数设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);

                        // An empty resolution clears Resolution. A non-empty value that fails to
                        // parse leaves Resolution as it was.
                        if (string.IsNullOrEmpty(instrumnetRow.Resolution))
                        {
                            // A null resolution is stored when the source gives none.
                            uut.Resolution = null;
                            
                        }
                        else
                        {
                            // The parsed value is assigned only on success.
                            double resolutionValue;
                            // A resolution like "0.01" is stored as the double 0.01.
                            if (DataConverter.ICStringToDouble(instrumnetRow.Resolution, out resolutionValue))
                                uut.Resolution = resolutionValue;
                        }
                    }
                    else if (uut.UUTTypeID == (int)UUTType.RPM)
                    {
                        // FSPercent decides whether this RPM gauge gets one full-span tolerance or
                        // two segments.
                        double fsPercentValue;
                        // Text that cannot be parsed is treated as 100 percent, which selects the
                        // single full-span tolerance.
                        if(!DataConverter.ICStringToDouble(instrumnetRow.FSPercent,out fsPercentValue))
                        {
                            // 100 here means the whole span is covered by the primary tolerance.
                            fsPercentValue = 100;
                        }
                        // A single full-span tolerance is used when FSPercent is 100 or more, or
                        // when either input bound is missing, because the split point needs both
                        // bounds. For example, 100 or 150 takes this path, and 60 with a 0 to 10
                        // range takes the segmented path.
                        if (fsPercentValue >= 100 || uut.InputSignalURV == null || uut.InputSignalLRV == null)
                        {
                            //参数设置
                            SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        }
                        else
                        {
                            // Custom tolerance tells the UUT to use the SegmentAccuracy set below
                            // instead of a full-span value.
                            uut.SelectedToleranceType = Cal2.MetrologyBase.AccuracyType.Custom;
                            // The split point is that share of the input span. For input 0 to 10
                            // and 60 percent, totalValue is 6. Both input bounds are set on this
                            // path.
                            double totalValue = Math.Abs(uut.InputSignalURV.Value - uut.InputSignalLRV.Value)* fsPercentValue * 0.01;
                            // upAccuracy is the primary Tolerance, used for the lower segment.
                            double upAccuracy;
                            // The parse result is not checked, so the segment gets whatever value
                            // the parse leaves in upAccuracy.
                            DataConverter.ICStringToDouble(instrumnetRow.Tolerance,out upAccuracy);
                            // downAccuracy comes from RDTolerance and is used for the upper
                            // segment.
                            double downAccuracy;
                            // As with Tolerance, the success flag of this parse is ignored.
                            DataConverter.ICStringToDouble(instrumnetRow.RDTolerance,out downAccuracy);
                            // A fresh collection is created so that only these two segments make
                            // up the custom accuracy.
                            SegmentAccuracy segmentAccuracy = new SegmentAccuracy();
                            // The collection must exist before the two Add calls below.
                            segmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                            // Two tolerance segments: from LRV up to the split point uses
                            // Tolerance, and from the split point up to URV uses RDTolerance. For
                            // input 0 to 10 at 60 percent, the segments are 0 to 6 and 6 to 10.
                            // Both segments meet at LRV plus totalValue.
                            segmentAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(uut.InputSignalLRV.Value, uut.InputSignalLRV.Value + totalValue, 0, upAccuracy,0, uut.InputSignalUnit));
                            // The two tolerances go into different constructor positions.
                            // Tolerance is the fourth argument of the first segment, and
                            // RDTolerance is the third argument of the second segment. The unused
                            // positions are zero.
                            segmentAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(uut.InputSignalLRV.Value + totalValue, uut.InputSignalURV.Value, downAccuracy,0, 0, uut.InputSignalUnit));
                            // Assigning the finished object attaches both segments to the UUT at
                            // once.
                            uut.SegmentAccuracy = segmentAccuracy;
                        }
                        //分辨率设置
                        uut.Resolution = 0.001;

                    }
                    else if (uut.UUTTypeID == (int)UUTType.UPM)
                    {
                        //分辨率设置
                        uut.Resolution = 0.001;
                        //精度等级
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);

                        //设置输出参数
                        uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                        // The match is exact and case-sensitive, so only "HART" itself selects the
                        // HART subtype.
                        if (instrumnetRow.OutputItemNickName.Equals("HART"))
                        {
                            // HART outputs and all other outputs get different fixed sub-type IDs.
                            uut.UUTSubTypeID = 10030020;
                            // A HART output always gets a 4 to 20 mA range. This replaces any
                            // output range parsed from the row.
                            uut.OutputSignalLRV = 4;
                            // The upper bound is fixed at 20 together with the lower bound of 4.
                            uut.OutputSignalURV = 20;
                            // The unit is forced to "mA" to match the fixed range.
                            uut.OutputSignalUnit = "mA";
                        }
                        else
                        {
                            // Non-HART outputs keep the output range and unit parsed earlier.
                            uut.UUTSubTypeID = 10030010;
                        }
                        //传递函数
                        uut.TransferFunctionObject = TransferFunction.Linear;
                    }
                    else if (uut.UUTTypeID == (int)UUTType.APM)
                    {
                        // The absolute tolerance from the row is converted below into a percent of
                        // span.
                        double tolValue;
                        // The success of this parse is not checked before the value is divided.
                        DataConverter.ICStringToDouble(instrumnetRow.Tolerance, out tolValue);
                        // The stored tolerance is an absolute value turned into a percent of the
                        // input span. Tolerance 0.05 over span 10 gives 0.5. It is set only when
                        // both input bounds are set and differ.
                        if (uut.InputSignalURV != null && uut.InputSignalLRV != null && uut.InputSignalURV.Value != uut.InputSignalLRV.Value)
                            uut.ToleranceSpan =( tolValue / Math.Abs(uut.InputSignalURV.Value - uut.InputSignalLRV.Value)) * 100.0;

                        // APM gauges get a fixed resolution of 0.001.
                        uut.Resolution = 0.001;
                        // The switch set point is marked as not regulated.
                        uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
                        // The switch deadband is marked as not regulated in the same way.
                        uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
                    }
                    else if (uut.UUTTypeID == (int)UUTType.DynamicPressureModule)
                    {
                        //输入输出类型
                        uut.InputSignalTypeID = SignalType.ElectricSignal.ID;
                        // The pressure output is set together with the electric input so that the
                        // two directions stay consistent.
                        uut.OutputSignalTypeID = SignalType.Pressure.ID;
                        //参数设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        //分辨率设置
                        uut.Resolution = 0.001;
                    }
                }
                #endregion
                #region 温度、流量、回路类型
                else if (uut.UUTClassID == (int)UUTClassType.TemperatureModular)
                {
                    //读取该器具的历史校准数据
                    CalibrationDataController calDataController = new CalibrationDataController();
                    // Past calibration tasks are read for every temperature-class row. Only the
                    // flow, revolution speed and liquid level branches use them. The source type
                    // ID is cast to int and then to InstrumentTypeEnum to pick the task kind.
                    List<BaseCalTask> calTaskList = calDataController.GetCalData((int)instrumnetRow.ID, (InstrumentTypeEnum)(int)instrumnetRow.UUTTypeId);
                    //显示控制RTD
                    if (uut.UUTTypeID == (int)UUTType.RTDIndicator)
                    {
                        //使用类型
                        var signalTypes = RTDSignalType.GetRTDIndicatorSignals();
                        // The temperature units are copied into a list so that the name match
                        // below can be run on them.
                        var unitTypes = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
                        // The RTD signal is chosen by the row's input app number. When no entry
                        // matches, FirstOrDefault gives null and null is stored.
                        var selectSignalType = signalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The match result is assigned whether or not it is null.
                        uut.InputRTDSignalObject = selectSignalType;
                        // The input range is parsed again with the same both-or-nothing rule as
                        // the generic parse above.
                        double inputLowValue;
                        // The upper bound gets a value only if the lower bound parsed.
                        double inputHighValue;
                        // On success this writes the same values as the generic parse. On failure
                        // the generic values stay.
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored together with the lower one.
                            uut.InputSignalURV = inputHighValue;
                            // The unit is set with the range, so a range without a unit does not
                            // occur on this path.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        // Resolution is derived from the input range when both bounds exist.
                        if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null)
                        {
                            // SetUUTResolution receives the lower and the upper bound, in that
                            // order.
                            uut.UUTResolution = SetUUTResolution(uut.InputSignalLRV, uut.InputSignalURV);
                        }
                        else
                        {
                            // 0.01 is the default resolution used by every temperature-class
                            // branch when its range is incomplete.
                            uut.UUTResolution = 0.01;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // The temperature unit whose name list contains the input unit name is
                        // chosen, or null when none does.
                        uut.TemperatureUnitObject = unitTypes.Where(t => t.Names.Contains(instrumnetRow.InputUnitName)).FirstOrDefault();

                    }
                    //显示记录TC
                    else if (uut.UUTTypeID == (int)UUTType.TCIndicator)
                    {
                        //使用类型
                        var signalTypes = TCSignalType.GetTCSignals();
                        // This branch mirrors the RTD indicator but uses thermocouple signal
                        // types. Resolution is set here after the tolerance.
                        var unitTypes = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
                        // The thermocouple signal is matched on the input app number, and null is
                        // stored when nothing matches.
                        var selectSignalType = signalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The input signal slot here is the TC one, not the RTD one.
                        uut.InputTCSignalObject = selectSignalType;
                        // The input range is parsed again with the same both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        // This parse has the same effect as the generic one.
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);

                        // Resolution comes from the input range. The fallback is 0.01.
                        if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null)
                        {
                            // Both bounds are passed to SetUUTResolution, lower first.
                            uut.UUTResolution = SetUUTResolution(uut.InputSignalLRV, uut.InputSignalURV);
                        }
                        else
                        {
                            // 0.01 is used when either bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                        // The temperature unit is matched by name in the same way as in the RTD
                        // branch.
                        uut.TemperatureUnitObject = unitTypes.Where(t => t.Names.Contains(instrumnetRow.InputUnitName)).FirstOrDefault();
                    }
                    //回路校验
                    //输入为：回路信号，输出为：回路信号
                    else if (uut.UUTTypeID == (int)UUTType.LoopSignalGenerator)
                    {
                        // Loop signal generators take their input from the loop signal list that
                        // has no convertor entries.
                        var signalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
                        // The transfer function list is read only to pick its first item.
                        var transferTypes = TransferFunction.GetTransferFunctiontItems();
                        // The first transfer function item is always used, whatever the row says.
                        uut.TransferFunctionObject = transferTypes.FirstOrDefault();
                        // Loop signals are matched on the _Loop variant of the app number
                        // property, not on ADT31XItemAppNumber.
                        var selectInputSignalType = signalTypes.Where(t => t.ADT31XItemAppNumber_Loop == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // A null match ends this row early. Its tolerance and resolution are never
                        // set, and it is not saved or passed to data import.
                        if (selectInputSignalType == null)
                        {
                            // This instrument is skipped and the remaining rows are still
                            // imported.
                            continue;
                        }
                        // The matched loop signal becomes the electric input object.
                        uut.Pro_InputEleSignalObject = selectInputSignalType;
                        // The input range is parsed again with the both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        //输入信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // Resolution comes from the input range and falls back to 0.01.
                        if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null)
                        {
                            // The lower bound is passed before the upper one.
                            uut.UUTResolution = SetUUTResolution(uut.InputSignalLRV, uut.InputSignalURV);
                        }
                        else
                        {
                            // This default applies when a bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                    }
                    //回路转换器
                    //输入为：回路信号，输出为：回路信号
                    else if (uut.UUTTypeID == (int)UUTType.LoopConvertor)
                    {
                        // Convertor inputs come from the plain loop list, and outputs come from
                        // the convertor list.
                        var inputSignalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
                        // Only output signals are taken from the convertor-specific list.
                        var outputSignalTypes = ElectricSignalUnit.GetLoopConvertorSignalType();
                        // The input is matched on the _Loop app number. No match stores null, and
                        // the row is still imported.
                        uut.Pro_InputEleSignalObject = inputSignalTypes.Where(t => t.ADT31XItemAppNumber_Loop == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The output is matched on the plain app number, so input and output use
                        // different lookup properties.
                        uut.Pro_OutputEleSignalObject = outputSignalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.OutputAppNumber).FirstOrDefault();
                        // The input range is parsed again with the both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        //输入信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        // Here the output range is parsed again.
                        double outputLowValue;
                        // The upper output bound gets a value only when the lower one parsed.
                        double outputHighValue;
                        //输出信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputHighValue))
                        {
                            // Only the bounds are written here. OutputSignalUnit keeps whatever
                            // the generic output parse set.
                            uut.OutputSignalLRV = outputLowValue;
                            // The upper output bound is stored with the lower one.
                            uut.OutputSignalURV = outputHighValue;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // Resolution is based on the output range here, not the input range.
                        if (uut != null && uut.OutputSignalLRV != null && uut.OutputSignalURV != null)
                        {
                            // The output bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.OutputSignalLRV, uut.OutputSignalURV);
                        }
                        else
                        {
                            // This default applies when an output bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                    }
                    //RPIT类型
                    else if (uut.UUTTypeID == (int)UUTType.RPIT)
                    {
                        //使用类型
                        var signalTypes = RTDSignalType.GetRTDIndicatorSignals();
                        // RPIT combines an RTD input, parsed input and output ranges, and a
                        // resolution taken from the output range.
                        var unitTypes = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
                        // The RTD input signal is matched on the plain app number and may be null.
                        var rtdInputSignalType = signalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The matched or null signal goes into the RTD input slot.
                        uut.InputRTDSignalObject = rtdInputSignalType;
                        // The input range is parsed again with the both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        //输入信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //输出信号，所属单位为RPIT专用的电信号类型。与TC输入设置类似
                        double outputLowValue;
                        // The output range is parsed with the same rule, and only the bounds are
                        // written.
                        double outputHighValue;
                        //输出信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputHighValue))
                        {
                            // The output unit is not set here. It keeps the value from the generic
                            // parse.
                            uut.OutputSignalLRV = outputLowValue;
                            // The upper output bound is stored with the lower one.
                            uut.OutputSignalURV = outputHighValue;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        //温度单位
                        uut.TemperatureUnitObject = unitTypes.Where(t => t.Names.Contains(instrumnetRow.InputUnitName)).FirstOrDefault();
                        // Resolution follows the output range, unlike the RTD and TC indicators.
                        if (uut != null && uut.OutputSignalLRV != null && uut.OutputSignalURV != null)
                        {
                            // The output bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.OutputSignalLRV, uut.OutputSignalURV);
                        }
                        else
                        {
                            // This default applies when an output bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                    }
                    //TCIT类型
                    else if (uut.UUTTypeID == (int)UUTType.TCIT)
                    {
                        //使用类型
                        var unitTypes = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
                        // TCIT mirrors RPIT but uses a thermocouple input.
                        var signalTypes = TCSignalType.GetTCSignals();
                        // The TC input is matched on the plain app number and may be null.
                        var tcInputSignalType = signalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The TC input slot receives the match.
                        uut.InputTCSignalObject = tcInputSignalType;
                        // The input range is parsed again with the both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        //输入信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //输出信号，所属单位为RPIT专用的电信号类型。与TC输入设置类似
                        double outputLowValue;
                        // The output range is parsed, and only the bounds are written.
                        double outputHighValue;
                        //输出信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputHighValue))
                        {
                            // The output unit keeps the value from the generic parse.
                            uut.OutputSignalLRV = outputLowValue;
                            // The upper output bound is stored with the lower one.
                            uut.OutputSignalURV = outputHighValue;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // Resolution follows the output range.
                        if (uut != null && uut.OutputSignalLRV != null && uut.OutputSignalURV != null)
                        {
                            // The output bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.OutputSignalLRV, uut.OutputSignalURV);
                        }
                        else
                        {
                            // This default applies when an output bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                        //温度单位
                        uut.TemperatureUnitObject = unitTypes.Where(t => t.Names.Contains(instrumnetRow.InputUnitName)).FirstOrDefault();
                    }
                    else if (uut.UUTTypeID == (int)UUTType.PhasicOutput)
                    {
                        //参数赋值
                        //输入信号
                        double inputLowValue;
                        // For phasic outputs the input range is parsed again here with the
                        // both-or-nothing rule.
                        double inputHighValue;
                        // On failure the generic values stay.
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //输出信号
                        double outputLowValue;
                        // The output range is parsed with the same rule.
                        double outputHighValue;
                        // The output unit is not touched here.
                        if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputHighValue))
                        {
                            // The lower output bound is stored as a nullable double.
                            uut.OutputSignalLRV = outputLowValue;
                            // The upper output bound is stored with it.
                            uut.OutputSignalURV = outputHighValue;
                        }
                        //输出信号类型
                        var outputFlowSignalTypes = FlowMeterSignalType.GetFlowElectricSignalList();
                        //输入信号单位类型
                        uut.InputSignalUnitObject =Cal2.MetrologyBase.Unit.GetUnit(instrumnetRow.InputUnitName);
                        //选中输出信号
                        uut.Pro_OutputEleSignalObject = outputFlowSignalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.OutputAppNumber).FirstOrDefault();
                        //参数设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // Resolution follows the output range.
                        if (uut != null && uut.OutputSignalLRV != null && uut.OutputSignalURV != null)
                        {
                            // The output bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.OutputSignalLRV, uut.OutputSignalURV);
                        }
                        else
                        {
                            // This default applies when an output bound is missing.
                            uut.UUTResolution = 0.01;
                        }

                    }
                    else if (uut.UUTTypeID == (int)UUTType.InstantaneousFlowMeter)
                    {
                        //参数赋值
                        //输入信号
                        double inputLowValue;
                        // For instantaneous flow meters the input range is parsed again here with
                        // the both-or-nothing rule.
                        double inputHighValue;
                        // On failure the generic values stay.
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //输出信号
                        double outputLowValue;
                        // The output range is parsed with the same rule.
                        double outputHighValue;
                        // Only the bounds are written.
                        if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputHighValue))
                        {
                            // The lower output bound is stored as a nullable double.
                            uut.OutputSignalLRV = outputLowValue;
                            // The upper output bound is stored with it.
                            uut.OutputSignalURV = outputHighValue;
                        }
                        //输出信号类型
                        var outputFlowSignalTypes = ElectricSignalUnit.GetInstantaneousPressureFlowmetersSignalType();
                        //输入信号类型
                        uut.Pro_InputEleSignalObject = outputFlowSignalTypes.Where(t => t.ADT31XItemAppNumber_Loop == instrumnetRow.InputAppNumber).FirstOrDefault();
                        //输出信号单位类型
                        var outputFlowUnitTypes = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
                        // The flow output unit is matched by name against the row's output unit
                        // name.
                        var selectOutputUnit = outputFlowUnitTypes.Where(t => t.Names.Contains(instrumnetRow.OutputUnitName)).FirstOrDefault();
                        if (selectOutputUnit.Display == null)
                        {
                            // When the match carries no display text, the first entry of the list
                            // is used instead.
                            uut.OutputFlowSignalObject = outputFlowUnitTypes.FirstOrDefault();
                        }
                        else
                        {
                            // Otherwise the matched entry is used as the output flow signal.
                            uut.OutputFlowSignalObject = selectOutputUnit;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);

                        // Resolution is inferred from the number of decimals in the first recorded
                        // reading of the first past task. For example "12.345" gives 0.001 and
                        // "12" gives 1. Five or more decimals leave resolution unchanged. The cast
                        // assumes the task is an IXVOTRACalTask, and anything else throws a
                        // NullReferenceException.
                        if (calTaskList != null && calTaskList.Count!=0)
                        {
                            // Readings from the first past task are gathered in order: as-found
                            // entries first, then as-left entries.
                            var resolutionStrList = new List<string>();
                            // The as-found process readings are added only when the list exists
                            // and is not empty.
                            if ((calTaskList[0] as IXVOTRACalTask).AsFoundUpProcessList != null && (calTaskList[0] as IXVOTRACalTask).AsFoundUpProcessList.Count > 0)
                            {
                                // These come first, so an as-found reading, when present, is the
                                // one inspected.
                                resolutionStrList.AddRange((calTaskList[0] as IXVOTRACalTask).AsFoundUpProcessList);
                            }
                            // The as-left process readings follow.
                            if ((calTaskList[0] as IXVOTRACalTask).AsLeftUpProcessList != null && (calTaskList[0] as IXVOTRACalTask).AsLeftUpProcessList.Count > 0)
                            {
                                // They are used only when the task has no as-found readings.
                                resolutionStrList.AddRange((calTaskList[0] as IXVOTRACalTask).AsLeftUpProcessList);
                            }
                            // With no readings at all, UUTResolution keeps any value it already
                            // has.
                            if (resolutionStrList.Count>0)
                            {
                                // Only the first reading decides the resolution.
                                if (resolutionStrList[0].Contains("."))
                                {
                                    // The part after the first dot is measured. For example,
                                    // "12.50" gives "50", which has length 2, so the resolution is
                                    // 0.01.
                                    string[] resolutionValues = resolutionStrList[0].Split('.');
                                    if (resolutionValues[1] != null)
                                    {
                                        // Trailing zeros count as decimals, because the text is
                                        // measured as written.
                                        switch (resolutionValues[1].Length)
                                        {
                                            // One decimal maps to 0.1.
                                            case 1:
                                                // For example, "3.5" gives 0.1.
                                                uut.UUTResolution = 0.1;
                                                // break leaves the switch after the assignment.
                                                break;
                                            // Two decimals map to 0.01.
                                            case 2:
                                                // For example, "3.25" gives 0.01.
                                                uut.UUTResolution = 0.01;
                                                // break leaves the switch.
                                                break;
                                            // Three decimals map to 0.001.
                                            case 3:
                                                // For example, "3.125" gives 0.001.
                                                uut.UUTResolution = 0.001;
                                                // break leaves the switch.
                                                break;
                                            // Four decimals map to 0.0001.
                                            case 4:
                                                // For example, "3.1250" gives 0.0001.
                                                uut.UUTResolution = 0.0001;
                                                // break leaves the switch.
                                                break;
                                            // Any other length leaves UUTResolution unchanged.
                                            default:
                                                // break leaves the switch without assigning
                                                // anything.
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A reading with no decimal point is treated as whole units.
                                    uut.UUTResolution = 1;
                                }
                            }
                            
                        }
                        else
                        {
                            // With no history, Resolution is set to 0.01 and UUTResolution is left
                            // as it was.
                            uut.Resolution = 0.01;
                        }

                    }
                    else if (uut.UUTTypeID == (int)UUTType.RevolutionSpeed)
                    {
                        //参数赋值
                        //输入信号
                        double inputLowValue;
                        // For revolution speed meters the input range is parsed again here with
                        // the both-or-nothing rule.
                        double inputHighValue;
                        // On failure the generic values stay.
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //输出信号
                        double outputLowValue;
                        // The output range is parsed with the same rule.
                        double outputHighValue;
                        // Only the bounds are written.
                        if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputHighValue))
                        {
                            // The lower output bound is stored as a nullable double.
                            uut.OutputSignalLRV = outputLowValue;
                            // The upper output bound is stored with it.
                            uut.OutputSignalURV = outputHighValue;
                        }
                        //输出信号类型
                        var outputFlowSignalTypes = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
                        // The input flow signal is matched on the row's input unit name, using the
                        // same list the flow meter uses for its output unit.
                        var selectOutputUnit = outputFlowSignalTypes.Where(t => t.Names.Contains(instrumnetRow.InputUnitName)).FirstOrDefault();
                        if (selectOutputUnit.Display == null)
                        {
                            // When the match has no display text, the first list entry is used.
                            uut.InputFlowSignalObject = outputFlowSignalTypes.FirstOrDefault();
                        }
                        else
                        {
                            // Otherwise the matched entry becomes the input flow signal.
                            uut.InputFlowSignalObject = selectOutputUnit;
                        }
                        //输入信号类型
                        var inFlowSignalTypes = ElectricSignalUnit.GetTachometersFlowmetersSignalType();
                        // The electric output is taken from the tachometer list, matched on the
                        // plain output app number.
                        uut.Pro_OutputEleSignalObject = inFlowSignalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.OutputAppNumber).FirstOrDefault();
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // Resolution is inferred in the same way as for the flow meter, but from
                        // the standard lists instead of the process lists.
                        if (calTaskList != null && calTaskList.Count != 0)
                        {
                            // The readings from the first past task are collected here.
                            var resolutionStrList = new List<string>();
                            // The as-found standard readings come first.
                            if ((calTaskList[0] as IXVOTRACalTask).AsFoundUpStandardList!= null && (calTaskList[0] as IXVOTRACalTask).AsFoundUpStandardList.Count > 0)
                            {
                                // These are added only when the list is present and not empty.
                                resolutionStrList.AddRange((calTaskList[0] as IXVOTRACalTask).AsFoundUpStandardList);
                            }
                            // The as-left standard readings follow.
                            if ((calTaskList[0] as IXVOTRACalTask).AsLeftUpStandardList != null && (calTaskList[0] as IXVOTRACalTask).AsLeftUpStandardList.Count > 0)
                            {
                                // They are used only when there are no as-found entries.
                                resolutionStrList.AddRange((calTaskList[0] as IXVOTRACalTask).AsLeftUpStandardList);
                            }
                            // With no readings, UUTResolution keeps any value it already has.
                            if (resolutionStrList.Count > 0)
                            {
                                // Only the first reading is inspected.
                                if (resolutionStrList[0].Contains("."))
                                {
                                    // The decimals after the first dot set the resolution. For
                                    // example, "1500.0" has one decimal and gives 0.1.
                                    string[] resolutionValues = resolutionStrList[0].Split('.');
                                    if (resolutionValues[1] != null)
                                    {
                                        // Trailing zeros count as decimals here as well.
                                        switch (resolutionValues[1].Length)
                                        {
                                            // One decimal maps to 0.1.
                                            case 1:
                                                // For example, "1500.0" gives 0.1.
                                                uut.UUTResolution = 0.1;
                                                // break leaves the switch after the assignment.
                                                break;
                                            // Two decimals map to 0.01.
                                            case 2:
                                                // For example, "1500.00" gives 0.01.
                                                uut.UUTResolution = 0.01;
                                                // break leaves the switch.
                                                break;
                                            // Three decimals map to 0.001.
                                            case 3:
                                                // For example, "1500.000" gives 0.001.
                                                uut.UUTResolution = 0.001;
                                                // break leaves the switch.
                                                break;
                                            // Four decimals map to 0.0001.
                                            case 4:
                                                // For example, "1500.0000" gives 0.0001.
                                                uut.UUTResolution = 0.0001;
                                                // break leaves the switch.
                                                break;
                                            // Five or more decimals leave the value unchanged.
                                            default:
                                                // break leaves the switch without assigning
                                                // anything.
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A reading with no dot gives a resolution of 1.
                                    uut.UUTResolution = 1;
                                }
                            }

                        }
                        else
                        {
                            // As in the flow meter branch, having no history sets Resolution, not
                            // UUTResolution.
                            uut.Resolution = 0.01;
                        }
                    }
                    //测量模块
                    else if (uut.UUTTypeID == (int)UUTType.MeasurementModule)
                    {
                        //使用类型
                        var signalTypes = RTDSignalType.GetRTDIndicatorSignals();
                        // The RTD input is matched on the plain app number and may be null.
                        uut.InputRTDSignalObject = signalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The temperature units are copied into a list so that the name match can
                        // run on them.
                        var unitTypes = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
                        // The input range is parsed again with the both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        //输入信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // The full-span tolerance is turned into a percent of the input span. It
                        // only changes when a tolerance was stored and both bounds exist.
                        if (uut != null && uut.ToleranceFullSpan != null && uut.InputSignalURV != null && uut.InputSignalLRV != null)
                        {
                            // A zero span skips the division and keeps the stored value.
                            if ((uut.InputSignalURV-uut.InputSignalLRV)!=0)
                            {
                                // The result is rounded to three decimals. For example, 0.2 over a
                                // range of 0 to 50 gives 0.4.
                                uut.ToleranceFullSpan = Math.Round(uut.ToleranceFullSpan.Value / (uut.InputSignalURV - uut.InputSignalLRV).Value * 100.0, 3);
                            }
                        }
                        // Resolution comes from the input range and falls back to 0.01.
                        if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null)
                        {
                            // The input bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.InputSignalLRV, uut.InputSignalURV);
                        }
                        else
                        {
                            // This default applies when an input bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                        // The temperature unit is matched by name and may be null.
                        uut.TemperatureUnitObject = unitTypes.Where(t => t.Names.Contains(instrumnetRow.InputUnitName)).FirstOrDefault();
                    }
                    else if (uut.UUTTypeID == (int)UUTType.TCMeaseurementModule)
                    {
                        // The thermocouple measurement module repeats the RTD module steps with TC
                        // signals.
                        var signalTypes = TCSignalType.GetTCSignals();
                        // The TC input is matched on the plain app number and may be null.
                        uut.InputTCSignalObject = signalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The temperature units are copied into a list for the name match.
                        var unitTypes = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
                        // The input range is parsed again with the both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        //输入信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        // The tolerance is stored first so that it can be scaled right after.
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // The scaling needs a stored tolerance and both bounds.
                        if (uut != null && uut.ToleranceFullSpan != null && uut.InputSignalURV != null && uut.InputSignalLRV != null)
                        {
                            // A zero span keeps the raw tolerance.
                            if ((uut.InputSignalURV - uut.InputSignalLRV) != 0)
                            {
                                // For example, 0.5 over a range of -50 to 50 gives 0.5 percent.
                                uut.ToleranceFullSpan = Math.Round(uut.ToleranceFullSpan.Value / (uut.InputSignalURV - uut.InputSignalLRV).Value * 100.0, 3);
                            }
                        }
                        // Resolution comes from the input range and falls back to 0.01.
                        if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null)
                        {
                            // The input bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.InputSignalLRV, uut.InputSignalURV);
                        }
                        else
                        {
                            // This default applies when an input bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                        // The temperature unit is matched by name.
                        uut.TemperatureUnitObject = unitTypes.Where(t => t.Names.Contains(instrumnetRow.InputUnitName)).FirstOrDefault();
                    }
                    else if (uut.UUTTypeID == (int)UUTType.LoopCorrection)
                    {
                        // Loop correction uses the plain loop list and matches on the _Loop app
                        // number.
                        var signalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
                        // A null match is stored, and the row is still imported.
                        uut.Pro_InputEleSignalObject = signalTypes.Where(t => t.ADT31XItemAppNumber_Loop == instrumnetRow.InputAppNumber).FirstOrDefault();
                        // The input range is parsed again with the both-or-nothing rule.
                        double inputLowValue;
                        // The upper bound gets a value only when the lower bound parsed.
                        double inputHighValue;
                        //输入信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.InputLRV, out inputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.InputURV, out inputHighValue))
                        {
                            // The lower bound is stored as a nullable double.
                            uut.InputSignalLRV = inputLowValue;
                            // The upper bound is stored with it.
                            uut.InputSignalURV = inputHighValue;
                            // The input unit is stored with the range.
                            uut.InputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // The tolerance is scaled to a percent of the input span, as in the
                        // measurement modules.
                        if (uut != null && uut.ToleranceFullSpan != null && uut.InputSignalURV != null && uut.InputSignalLRV != null)
                        {
                            // A zero span keeps the raw value.
                            if ((uut.InputSignalURV - uut.InputSignalLRV) != 0)
                            {
                                // For example, 0.016 over a range of 4 to 20 gives 0.1.
                                uut.ToleranceFullSpan = Math.Round(uut.ToleranceFullSpan.Value / (uut.InputSignalURV - uut.InputSignalLRV).Value * 100.0, 3);
                            }
                        }
                        //回路校正等分辨率处理
                        if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null)
                        {
                            // The input bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.InputSignalLRV, uut.InputSignalURV);
                        }
                        else
                        {
                            // This default applies when an input bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                    }
                    else if (uut.UUTTypeID == (int)UUTType.LoopMeasureModule)
                    {
                        // This branch reads the same loop list as the generator, but matches the
                        // output on the plain app number.
                        var signalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
                        // A null match causes the skip below.
                        var selectOutputSignalType = signalTypes.Where(t => t.ADT31XItemAppNumber == instrumnetRow.OutputAppNumber).FirstOrDefault();
                        // The row is dropped before any tolerance or resolution is set.
                        if (selectOutputSignalType == null)
                        {
                            // As with the loop generator, a missing output signal skips this
                            // instrument only.
                            continue;
                        }
                        // The matched signal becomes the electric output.
                        uut.Pro_OutputEleSignalObject = selectOutputSignalType;
                        // The output range is parsed with the both-or-nothing rule.
                        double outputLowValue;
                        // The upper output bound gets a value only when the lower one parsed.
                        double outputHighValue;
                        //输出信号
                        if (DataConverter.ICStringToDouble(instrumnetRow.OutputLRV, out outputLowValue) && DataConverter.ICStringToDouble(instrumnetRow.OutputURV, out outputHighValue))
                        {
                            // The lower output bound is stored as a nullable double.
                            uut.OutputSignalLRV = outputLowValue;
                            // The upper output bound is stored with it.
                            uut.OutputSignalURV = outputHighValue;
                            // The output unit is taken from the row's input unit name, not its
                            // output unit name.
                            uut.OutputSignalUnit = instrumnetRow.InputUnitName;
                        }
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // Resolution follows the output range.
                        if (uut != null && uut.OutputSignalLRV != null && uut.OutputSignalURV != null)
                        {
                            // The output bounds are passed lower first.
                            uut.UUTResolution = SetUUTResolution(uut.OutputSignalLRV, uut.OutputSignalURV);
                        }
                        else
                        {
                            // This default applies when an output bound is missing.
                            uut.UUTResolution = 0.01;
                        }
                    }
                    else if (uut.UUTTypeID == (int)UUTType.LiquidLevelMeasureModule)
                    {
                        //精度设置
                        SetFullSpanTolerance(uut, instrumnetRow.Tolerance);
                        // Liquid level modules scale tolerance by the Total of the first past
                        // task, not by a signal range. The scaling needs history and a non-zero
                        // Total.
                        if (uut != null && uut.ToleranceFullSpan != null && calTaskList != null && calTaskList.Count>0 && (calTaskList[0] as IXVOTRACalTask).Total!=0)
                        {
                            // The tolerance is rounded to two decimals. For example, a tolerance
                            // of 1 with a Total of 200 gives 0.5.
                            uut.ToleranceFullSpan = Math.Round(uut.ToleranceFullSpan.Value / (calTaskList[0] as IXVOTRACalTask).Total * 100, 2);
                            // Resolution is derived from Total, with 0 passed as the second
                            // argument.
                            uut.UUTResolution = SetUUTResolution((calTaskList[0] as IXVOTRACalTask).Total,0);
                        }
                        else
                        {
                            // Without usable history, the tolerance stays unscaled and the
                            // resolution is 0.01.
                            uut.UUTResolution = 0.01;
                        }
                    }
                }
                #endregion
                // The instrument type kept with the UUT comes from the source type ID, not from
                // the mapped IDs.
                InstrumentTypeEnum nInstrumentTypeId = (InstrumentTypeEnum)(int)instrumnetRow.UUTTypeId;
                // Saving happens only in UUT import mode. Data import can still use the built
                // object either way.
                if (IsImportUUT)
                {
                     // The UUT is saved only if no enabled duplicate key finds an existing match.
                     // With no key enabled, it is saved without any check.
                     bool iResult = true;
                     // Each enabled key counts existing UUTs with the same value in the property
                     // named in settings.
                     if (SettingViewModel.IsIdentityAsDuplicateKey)
                     {
                         // A count of one or more marks the UUT as a duplicate.
                         iResult = iResult && UUTDAO.CalTool_GetMatchItemCountByOneProperty(uut, SettingViewModel.IdentityACalProperty.ACalPropertyName) < 1;
                     }
                     // && skips this query once an earlier key has already found a duplicate.
                     if (SettingViewModel.IsSerialNumberAsDuplicateKey)
                     {
                         // The serial number check uses the property name from settings.
                         iResult = iResult && UUTDAO.CalTool_GetMatchItemCountByOneProperty(uut, SettingViewModel.SerialNumberACalProperty.ACalPropertyName) < 1;
                     }
                     // The description check follows the same rule.
                     if (SettingViewModel.IsDescriptionAsDuplicateKey)
                     {
                         // If this count is one or more, the UUT is not saved.
                         iResult = iResult && UUTDAO.CalTool_GetMatchItemCountByOneProperty(uut, SettingViewModel.DescriptionACalProperty.ACalPropertyName) < 1;
                     }
                    // Duplicates are skipped without logging and without being counted.
                    if (iResult)
                    {
                        // A failed save does not stop the loop.
                        try
                        {
                            // uutCount rises only when Save returns true.
                            if (UUTDAO.Save(uut))
                            {
                                // This is the only place where uutCount changes.
                                uutCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged and processing moves on to the next step for
                            // this row.
                            Cal2Logger.Instance.Exception(ex);
                            //判重保存失败
                        }
                    }
                }

                // The UUT is collected whether it was saved, skipped as a duplicate or failed.
                // Only rows that hit a continue earlier are left out.
                uutList.Add(new Tuple<int, InstrumentTypeEnum, UUT>((int)instrumnetRow.ID, nInstrumentTypeId, uut)); 
            }

            //7、数据导入
            if (IsImportData)
            {
                // The data counters are passed by ref, so ImportTaskData updates the caller's
                // values directly.
                ImportTaskData( uutList, ref dataSuccessCount, ref datafaildCount);
            }
        }

    }
}
