/*
 * Converts one imported calibrator task for an RTD transmitter into a CalibrationRecord for the
 * given UUT. It fills the calibration info from the task, the logged-in user and several DAOs, and
 * loads the UUT's default profile and calibration items. It then builds a set-point profile shared
 * by the as-found and as-left data sets, and makes sure the reference instrument exists as a lab
 * device. Readings are copied only for the stages the task marks as executed, and each remaining
 * data set is calculated to set the record's result. Any failure outside the inner handlers is
 * reported on the UI dispatcher and logged, and the method returns null.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.Base;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {   
        /// <summary>
        /// Returns the filled record, or null when an exception escapes the main try block. Both
        /// task and u are dereferenced without checks, so passing null for either ends in that null
        /// result.
        /// </summary>
        private CalibrationRecord ConvertConST31XRTDTransmittersTaskData(IXVOTRACalTask task, UUT u)
        {
            // The JSON dump of the whole task runs before the try block and overwrites
            // DefaultJsonDataFilePath. A serialization or file error here therefore reaches the
            // caller instead of producing the import-failure message.
            if(IsNeedCreatJsonDataFile)
            {
                string jsonText = Newtonsoft.Json.JsonConvert.SerializeObject(task);
                System.IO.File.WriteAllText(DefaultJsonDataFilePath, jsonText, Encoding.UTF8);
            }
            
            try
            {
                CalibrationRecord cr = new CalibrationRecord();
                // The UUT info is built from u, and its UUTType is used further down to choose the
                // default UUT profile.
                cr.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.RTDTransmittersGaugeInfo(u);

                cr.DataSource = CalRecordDataSource.Calibrator;

                cr.CalibrationInfo = new CalibrationInfo();
                // The calibration date is taken from both the as-found and the as-left date
                // through SetDatetimeValueValid, so neither task date is copied directly.
                cr.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                // Temperature and humidity are stored as text made by ToString, which uses the
                // current culture.
                cr.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                cr.CalibrationInfo.Humidity = task.Humidity.ToString();
                cr.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                cr.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // A logged-in user is required. If LoginUser is null, this line throws and the
                // outer catch returns null.
                cr.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                CalibrationLabInfo labinfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                cr.CalibrationInfo.LabInfo = labinfo;   //实验室信息
                SetRecordNo(cr, task);
                cr.CalibrationInfo.CalIntervalValue = u.CalInterval;
                // The interval type enum is stored as a nullable int. The due date below reads it
                // back through CalIntervalDateTypeObject.
                cr.CalibrationInfo.CalIntervalDateType = (int?)u.CalIntervalDateType;
                cr.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (cr.CalibrationInfo.CalIntervalValue.HasValue)
                    cr.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(cr.CalibrationInfo.CalibrationDate, cr.CalibrationInfo.CalIntervalValue.Value, cr.CalibrationInfo.CalIntervalDateTypeObject);   //下次校准日期

                //UUT和校准项主键ID
                cr.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(cr.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { cr.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { cr.UUTConfiguration }, null);
                cr.CalibrationInfo.CalibrationItemConfig = cr.UUTConfiguration.CalibrationItemList;

                //处理行业规范
                if (cr.UUTConfiguration.IndustryNorms != null && cr.UUTConfiguration.IndustryNorms.Count > 0)    //包含行业规范对象
                {
                    // The first industry norm supplies the record's code and name, while
                    // IndustryNormList below keeps serializable copies of every norm in the
                    // profile.
                    cr.CalibrationInfo.IndustryNormCode = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    cr.CalibrationInfo.IndustryNormName = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    cr.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

                    foreach (Cal2.DomainModel.TestConfiguration.IndustryNorm item in cr.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm norm = new SerializableIndustryNorm(item);
                        cr.CalibrationInfo.IndustryNormList.Add(norm);
                    }
                }    
               
                cr.CalibrationInfo.BusinessType = BusinessType.Calibration;
                cr.JJGCalibrationMode = true;   //校准项依据标准

                //校准点信息
                RTDTransmittersCalibrationProfiles Profile = new RTDTransmittersCalibrationProfiles();
                // The profile's range and unit are copied only when both input bounds and the
                // temperature unit are present. Otherwise the profile keeps its own defaults.
                if (u != null && u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && u.TemperatureUnitObject != null)
                {
                    Profile.DownValue = u.InputSignalLRV.Value;
                    Profile.UpValue = u.InputSignalURV.Value;
                    Profile.ValueUnit = u.TemperatureUnitObject.Display;
                }
                if (task != null)
                {
                    // SetPointNumber follows the task's CalPoints, while the Points collection
                    // below is built from the actual length of CalPointsList.
                    Profile.SetPointNumber = task.CalPoints;
                }
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                Profile.Cycles = 1;
                Profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Each profile point takes its set point through RoundDouble45(7) and a 1-based
                // sequence number in list order.
                for (int index = 0; index < task.CalPointsList.Count; index++)
                {
                    var p = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(task.CalPointsList[index].RoundDouble45(7));
                    p.SequenceNumber = index + 1;
                    Profile.Points.Add(p);
                }
                Profile.Cycles = 1;
                // The as-found and as-left data sets are built from the same Profile instance.
                // Each gets an empty SourceProcessData, which the stage loops below fill.
                cr.AsFoundData = new Process_RTD_Transmitters_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ((Process_RTD_Transmitters_TestData)cr.AsFoundData).SourceProcessData = new ObservableCollection<RTDTransmitters_SetPointData>();
                cr.AsLeftData = new Process_RTD_Transmitters_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ((Process_RTD_Transmitters_TestData)cr.AsLeftData).SourceProcessData = new ObservableCollection<RTDTransmitters_SetPointData>();
                // When the UUT has a resolution, both data sets get the same UUT digit count, and
                // the reference digit count is one more. For example, if GetDataDigits returns 2,
                // the reference values get 3 digits.
                if (u.Resolution != null)
                {
                    cr.AsFoundData.UUTDecimalDigits =
                   cr.AsLeftData.UUTDecimalDigits = u.Resolution.Value.GetDataDigits();
                    cr.AsFoundData.ReferenceDecimalDigits =
                        cr.AsLeftData.ReferenceDecimalDigits = cr.AsFoundData.UUTDecimalDigits+1;
                }
                // The reference instrument is looked up by the serial number the calibrator
                // reported for it.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    // When no lab device has that number, a new one is made from the configured
                    // system device (name, model and manufacturer, each used only if non-empty)
                    // with a 12-month cycle, and then saved.
                    if (labDevice == null)
                    {
                        string manufacturerOrBrand = "";
                        string deviceName = "";
                        string deviceModel = "";
                        Cal2.DomainModel.TestConfiguration.ConfigurableDevice confDevice =
                            DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");      //温湿度标准器
                        if (confDevice != null)
                        {
                            if (!string.IsNullOrEmpty(confDevice.DeviceName)) deviceName = confDevice.DeviceName;
                            if (!string.IsNullOrEmpty(confDevice.DeviceModel)) deviceModel = confDevice.DeviceModel;
                            if (!string.IsNullOrEmpty(confDevice.Manufacturer)) manufacturerOrBrand = confDevice.Manufacturer;
                        }
                        
                        // The new device's Operator is the LoginUser of the running IApp.
                        Cal2.Wpf.ModuleBase.IApp app = Application.Current as IApp;
                        labDevice = new LabDevice
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = DomainModel.Common.CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturerOrBrand,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = deviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = deviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // Any exception in this block is caught and ignored. If Save throws after
                        // the object was built, labDevice is still non-null and is attached below.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch
                {

                }
                // The found or created device becomes the only entry in the record's calibration
                // device list.
                if (labDevice != null)
                {
                    cr.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    cr.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                }

                // Only TaskExecuteState.Executed counts as calibrated. Any other state leaves
                // that stage's readings unimported and its data set null.
                bool IsCalibratedAsFound = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool IsCalibratedAsLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed;


                // Both flags read only element 0 of the up or down process list. They use the
                // as-found list when as-found was executed, otherwise the as-left list. An empty
                // list throws here and ends in the outer catch.
                bool AsFoundUpProcessList_HaveNotNull = false;
                if (IsCalibratedAsFound)
                {
                    AsFoundUpProcessList_HaveNotNull = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (IsCalibratedAsLeft)
                {
                    AsFoundUpProcessList_HaveNotNull = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }

                bool AsFoundDownProcessList_HaveNotNull = false;
                if (IsCalibratedAsFound)
                {
                    AsFoundDownProcessList_HaveNotNull = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (IsCalibratedAsLeft)
                {
                    AsFoundDownProcessList_HaveNotNull = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }


                if (IsCalibratedAsFound)
                {
                    // The loop runs task.CalPoints times and indexes CalPointsList and all four
                    // as-found reading lists by i. Each list therefore needs at least CalPoints
                    // entries, or the index error sends the import to the outer catch.
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        // The set-point entry and its calibration point both carry the rounded set
                        // point. The point's unit is the task's UUT input unit name.
                        RTDTransmitters_SetPointData cdata = new RTDTransmitters_SetPointData(cr.AsFoundData);
                        cdata.SequenceNumber = i + 1;
                        cdata.SetPoint = task.CalPointsList[i];
                        cdata.SetPoint = cdata.SetPoint.RoundDouble45(7);
                        var cpoint = new CalibrationPointInfo();
                        cpoint.SequenceNumber = i + 1;
                        cpoint.Unit = task.UUTData.InputUnitName;
                        cpoint.SetPoint = task.CalPointsList[i];
                        cpoint.SetPoint = cpoint.SetPoint.RoundDouble45(7);

                        // UUTInfo is reassigned on every point, and again before Calculate, so the
                        // data set always refers to the record's UUT info.
                        cr.AsFoundData.UUTInfo = cr.UUTInfo;


                        // Only one cycle is imported per point, and CycleIndex receives the cycle
                        // count, which is 1.
                        int cycleConut = 1;
                        for (int cycleIndex = 0; cycleIndex < cycleConut; cycleIndex++)
                        {
                            RTDTransmitters_SingleCyclePointData scdata = new RTDTransmitters_SingleCyclePointData(cr.AsFoundData,cpoint);
                            scdata.SequenceNumber = cpoint.SequenceNumber;
                            scdata.CycleIndex = cycleConut;
                            scdata.CalibrationPoint = cpoint;

                            // Each of the four readings is parsed separately. A reading that fails
                            // to parse becomes NaN and its display string is left unset, while a
                            // parsed value also gets a string rounded to the UUT digit count.
                            double temp = double.NaN;
                            //升程升程
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out temp))
                            {
                                scdata.AscRefValue = temp;
                                scdata.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.AscRefValue, cr.AsFoundData.UUTDecimalDigits);
                                
                            }
                            else
                                scdata.AscRefValue = double.NaN;
                            // The up-process value is the UUT's ascending reading, paired with the
                            // up-standard reference read above.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out temp))
                            {
                                
                                scdata.AscUUTValue = temp;
                                scdata.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.AscUUTValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                scdata.AscUUTValue = double.NaN;

                            //降程降程
                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out temp))
                            {
                                
                                scdata.DescRefValue = temp;
                                scdata.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.DescRefValue, cr.AsFoundData.UUTDecimalDigits);
                                
                            }
                            else
                                scdata.DescRefValue = double.NaN;

                            // The down-process value is the UUT's descending reading, paired with
                            // the down-standard reference.
                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out temp))
                            {
                                
                                scdata.DescUUTValue = temp;
                                scdata.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.DescUUTValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                scdata.DescUUTValue = double.NaN;


                            // Each set point ends up with exactly one single-cycle entry before it
                            // is added to SourceProcessData.
                            cdata.SetPointDataList.Add(scdata);
                        }
                        ((Process_RTD_Transmitters_TestData)cr.AsFoundData).SourceProcessData.Add(cdata);
                    }
                }
                // The as-left import repeats the as-found steps, reading the AsLeft lists and
                // writing into AsLeftData. Its cycle loop counts from 1 to 1, so it also runs
                // once.
                if (IsCalibratedAsLeft)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        var cdata = new RTDTransmitters_SetPointData(cr.AsLeftData);
                        cdata.SequenceNumber = i + 1;
                        cdata.SetPoint = task.CalPointsList[i];
                        cdata.SetPoint = cdata.SetPoint.RoundDouble45(7);
                        var cpoint = new CalibrationPointInfo();
                        cpoint.SequenceNumber = i + 1;
                        cpoint.Unit = task.UUTData.InputUnitName;
                        cpoint.SetPoint = task.CalPointsList[i];
                        cpoint.SetPoint = cpoint.SetPoint.RoundDouble45(7);

                        cr.AsLeftData.UUTInfo = cr.UUTInfo;
                       
                        int cycleConut = 1;
                        for (int cycleIndex = 1; cycleIndex <= cycleConut; cycleIndex++)
                        {
                            RTDTransmitters_SingleCyclePointData scdata = new RTDTransmitters_SingleCyclePointData( cr.AsLeftData, cpoint);
                            scdata.SequenceNumber = cpoint.SequenceNumber;
                            scdata.CycleIndex = cycleConut;
                            scdata.CalibrationPoint = cpoint;

                            double temp = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out temp))
                            {
                                
                                scdata.AscRefValue = temp;
                                scdata.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.AscRefValue, cr.AsLeftData.UUTDecimalDigits);
                                
                            }
                            else
                                scdata.AscRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out temp))
                            {
                                
                                scdata.AscUUTValue = temp;
                                scdata.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.AscUUTValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                scdata.AscUUTValue = double.NaN;


                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out temp))
                            {
                                
                                scdata.DescRefValue = temp;
                                scdata.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.DescRefValue, cr.AsLeftData.UUTDecimalDigits);
                                
                            }
                            else
                                scdata.DescRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out temp))
                            {
                                
                                scdata.DescUUTValue = temp;
                                scdata.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(scdata.DescUUTValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                scdata.DescUUTValue = double.NaN;



                            cdata.SetPointDataList.Add(scdata);
                        }
                        ((Process_RTD_Transmitters_TestData)cr.AsLeftData).SourceProcessData.Add(cdata);
                    }
                }

                // A stage that was not executed loses its data set entirely, so the calculation
                // below sees only stages that actually ran.
                if (!IsCalibratedAsLeft)
                    cr.AsLeftData = null;

                if (!IsCalibratedAsFound)
                    cr.AsFoundData = null;

                try
                {

                    // Calculate runs on each remaining data set, and each run writes
                    // CalibrationResult. When both stages are present, the as-left result is
                    // written last and is the one kept.
                    if (cr.AsFoundData != null)
                    {
                        cr.AsFoundData.UUTInfo = cr.UUTInfo;
                        cr.AsFoundData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsFoundData.TestResult;
                    }

                    if (cr.AsLeftData != null)
                    {
                        cr.AsLeftData.UUTInfo = cr.UUTInfo;
                        cr.AsLeftData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsLeftData.TestResult;
                    }
                }
                catch (Exception ee)
                {
                    Cal2Logger.Instance.Exception(ee);
                }
                return cr;
            }

            catch (Exception e)
            {
                // The failure message is shown through the dispatcher because this method may run
                // off the UI thread. It names the task and uses the localized import-failure text.
                base.DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                });
                Cal2Logger.Instance.Exception(e);
                // Null tells the caller that this task produced no record.
                return null;
            }
        }
    }
}
