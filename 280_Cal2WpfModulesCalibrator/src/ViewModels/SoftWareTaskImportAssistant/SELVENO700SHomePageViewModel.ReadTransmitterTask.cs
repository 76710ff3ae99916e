/*
 * Turns each row of the "selvenoYLB" table into a CalibrationRecord and passes it, with the
 * wrapped row, to ImportTransmitterTask. Along the way it finds the calibration lab by name and up
 * to two standard devices by device number. Any of these that does not exist yet is created from
 * the row's own fields and saved through LaboratoryDAO or LabDeviceDAO. These saves happen before
 * ImportTransmitterTask is called for that row. Failures while building the lab or a device are
 * swallowed. In that case the record is imported without that lab or device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestProgram;
using Cal2.Util;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;



namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        #region 导入变送器任务

        /// <summary>
        /// Reads every row of the "selvenoYLB" table and builds one calibration record per row. A null
        /// or empty result imports nothing. A row with a blank or malformed calibration date is
        /// skipped, so the rows after it are still imported.
        /// </summary>
        public void ReadTransmitterTask()
        {
            // The empty list is replaced by whatever ReadDataBaseFile returns, which may be null,
            // so the check below guards both cases.
            List<Hashtable> cal = new List<Hashtable>();
            cal = ReadDataBaseFile("selvenoYLB");
            if (cal != null && cal.Count > 0)
            {
                foreach (Hashtable tb01 in cal)
                {
                    // Wraps the raw row so fields can be read by the SELVENO2000Sensor_YLB keys, and
                    // is passed on unchanged to ImportTransmitterTask at the end.
                    SELVENO2000HashTable hb = new SELVENO2000HashTable(tb01);
                    // Every imported record is tagged as coming from the calibrator.
                    // CalibrationInfo is created up front so the assignments below never meet a
                    // null object.
                    CalibrationRecord record = new CalibrationRecord();
                    record.DataSource = CalRecordDataSource.Calibrator;
                    record.CalibrationInfo = new CalibrationInfo();
                    DateTime calibrationDate;
                    // The row is skipped here, before any lab or device lookup, so a row without a
                    // usable calibration date writes nothing to the database. TryParse follows the
                    // current culture's date formats.
                    if (!DateTime.TryParse(hb[SELVENO2000Sensor_YLB.校验日期].ToString(), out calibrationDate))
                        continue;
                    record.CalibrationInfo.CalibrationDate = calibrationDate;
                    // Temperature and humidity are copied as raw text. The temperature unit always
                    // comes from the default ambient temperature, not from the row.
                    record.CalibrationInfo.Temperature = hb[SELVENO2000Sensor_YLB.环境温度];
                    record.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                    record.CalibrationInfo.Humidity = hb[SELVENO2000Sensor_YLB.相对湿度];
                    // If the pressure unit text contains that phrase, the value is parsed with
                    // ICStringToDouble, multiplied by 101 and stored as text, e.g. "2" gives
                    // "202". Any other unit keeps the row's text unchanged.
                    if (hb[SELVENO2000Sensor_YLB.当地大气压单位].ToString().Contains("标准大气压"))
                        record.CalibrationInfo.Atmosphere = (DataConverter.ICStringToDouble(hb[SELVENO2000Sensor_YLB.当地大气压]) * 101).ToString();
                    else
                        record.CalibrationInfo.Atmosphere = hb[SELVENO2000Sensor_YLB.当地大气压];
                    // The atmosphere unit is always the global setting, whichever unit the row
                    // used.
                    record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                    record.CalibrationInfo.Verifier = hb[SELVENO2000Sensor_YLB.检验员];
                    record.CalibrationInfo.Auditor = hb[SELVENO2000Sensor_YLB.核验员];
                    // Unlike the calibration date, an unparsable verification or install date does
                    // not skip the row. The property is just left unset.
                    DateTime verificationDate;
                    if (DateTime.TryParse(hb[SELVENO2000Sensor_YLB.核验日期], out verificationDate))
                        record.CalibrationInfo.VerificationDate = verificationDate;
                    record.CalibrationInfo.WordsOfCertificate = hb[SELVENO2000Sensor_YLB.证书编号];
                    DateTime installDate;
                    if (DateTime.TryParse(hb[SELVENO2000Sensor_YLB.安装日期], out installDate))
                        record.CalibrationInfo.InstallDate = installDate;
                    record.CalibrationInfo.InstallPerson = hb[SELVENO2000Sensor_YLB.安装人员];
                    try
                    {
                        // A lab is matched only by its name field. If no lab has that name, a new
                        // one is built from the row's contact fields and saved as a non-default
                        // lab.
                        CalibrationLabInfo cabInfo = LaboratoryDAO.GetLabInfoByName(hb[SELVENO2000Sensor_YLB.校验单位]);
                        if (cabInfo == null)
                        {
                            cabInfo = new CalibrationLabInfo();
                            cabInfo.Name = hb[SELVENO2000Sensor_YLB.校验单位];
                            cabInfo.Address = hb[SELVENO2000Sensor_YLB.地址];
                            cabInfo.CalPlace = hb[SELVENO2000Sensor_YLB.校验地点];
                            cabInfo.Telephone = hb[SELVENO2000Sensor_YLB.电话];
                            cabInfo.Contacts = hb[SELVENO2000Sensor_YLB.联系人];
                            cabInfo.Fax = hb[SELVENO2000Sensor_YLB.传真];
                            cabInfo.Email = hb[SELVENO2000Sensor_YLB.E_mail];
                            cabInfo.Website = hb[SELVENO2000Sensor_YLB.Web];
                            cabInfo.ISOCertNo = hb[SELVENO2000Sensor_YLB.ISO认证号];
                            cabInfo.IsDefault = false;
                            LaboratoryDAO.Update(cabInfo);
                        }
                        // This runs only if the lookup and any save succeed. If either throws, the
                        // empty catch leaves LabInfo unset and processing of the row goes on.
                        record.CalibrationInfo.LabInfo = cabInfo;
                    }
                    catch
                    {
                    }
                    // This lookup sits outside the try below, so an exception thrown here leaves
                    // the method and ends the import of the remaining rows.
                    LabDevice YLQ = LabDeviceDAO.GetLabDeviceByDeviceNo(hb[SELVENO2000Sensor_YLB.标准器_1编号]);
                    //若校验装置不存在，则将校验装置信息插入到校验装置设备基本信息表中Begin
                    try
                    {
                        if (YLQ == null)
                        {
                            // Unparsable text falls back to 12. The Chinese unit characters are
                            // stripped first, e.g. "2年" gives 2, and "6月" gives 6.
                            int yz = 12;
                            // Each unit character becomes a space before trimming, so mixed text
                            // such as "1年6月" becomes "1 6". That fails to parse and falls back to
                            // 12.
                            if (!int.TryParse(hb[SELVENO2000Sensor_YLB.标准器_1检定周期].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out yz))
                                yz = 12;
                            // Months is the default. Days is tested before years, so text holding
                            // both characters gives Days. For example, "30日" gives 30 Days, and
                            // unparsable text with no unit character gives 12 Months.
                            CalibrationIntervalDateType ss = CalibrationIntervalDateType.Months;
                            if (hb[SELVENO2000Sensor_YLB.标准器_1检定周期].ToString().Contains("日"))
                                ss = CalibrationIntervalDateType.Days;
                            else if (hb[SELVENO2000Sensor_YLB.标准器_1检定周期].ToString().Contains("年"))
                                ss = CalibrationIntervalDateType.Year;
                            // The logged-in user of the running application is recorded as the
                            // device's operator.
                            var app = System.Windows.Application.Current as IApp;
                            // YLQ is assigned here, before the date parsing below. If a later step
                            // throws, YLQ is reset to null in the catch and no device is attached
                            // to the record.
                            YLQ = new LabDevice()
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",   //表示LANG_PARAMETER_PRESSUREGAUGE压力表
                                CalIntervalDateTypeObject = ss,
                                CalIntervalValue = yz,
                                Manufacturer = hb[SELVENO2000Sensor_YLB.标准器_1厂家],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = hb[SELVENO2000Sensor_YLB.标准器_1名称],
                                IsCycleCal = true,
                                DeviceNo = hb[SELVENO2000Sensor_YLB.标准器_1编号],
                                Model = hb[SELVENO2000Sensor_YLB.标准器_1型号],
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = app.LoginUser,
                            };
                            YLQ.CertNo = hb[SELVENO2000Sensor_YLB.标准器_1证书号];
                            // DateTime.Parse throws on blank or malformed text. The catch then
                            // discards the device, so a standard without a valid factory,
                            // last-calibration or due date is neither saved nor attached.
                            YLQ.ManufactureDate = DateTime.Parse(hb[SELVENO2000Sensor_YLB.标准器_1出厂日期]);
                            YLQ.CalDate = DateTime.Parse(hb[SELVENO2000Sensor_YLB.标准器_1最近校准日期]);
                            YLQ.TraceabilityInstitution = hb[SELVENO2000Sensor_YLB.标准器_1溯源机构];
                            YLQ.STDTraceabilityInstitution = hb[SELVENO2000Sensor_YLB.标准器_1标准溯源机构];
                            YLQ.STDTraceabilityStandard = hb[SELVENO2000Sensor_YLB.标准器_1溯源标准];
                            YLQ.SocialPubSTDCertNo = hb[SELVENO2000Sensor_YLB.标准器_1证书编号];
                            // The range text takes the form "(lower~upper)unit". For example,
                            // lower 0, upper 60 and unit MPa give "(0~60)MPa".
                            YLQ.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE",
                                string.Format("({0}~{1}){2}", hb[SELVENO2000Sensor_YLB.标准器_1量程下限], hb[SELVENO2000Sensor_YLB.标准器_1量程上限], hb[SELVENO2000Sensor_YLB.标准器_1计量单位]));
                            YLQ.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", hb[SELVENO2000Sensor_YLB.标准器_1准确度等级]);
                            // The indicators set just above are serialised into
                            // TechnicalSpecification, replacing the empty string from the
                            // initializer. This has to run after both
                            // SetTextTechnicalSpecification calls.
                            YLQ.TechnicalSpecification = YLQ.TechnicalIndicatorManager.BuildXml();
                            YLQ.DueDate = DateTime.Parse(hb[SELVENO2000Sensor_YLB.标准器_1截止日期]);
                            // The save is the last step, so a failure on any earlier field means
                            // nothing is written for this device.
                            LabDeviceDAO.Save(YLQ);
                        }
                    }
                    //将校验装置信息插入到校验装置设备基本信息表中End
                    catch
                    {
                        YLQ = null;
                    }
                    // The device list is created here, together with the first standard. The
                    // second standard is appended to this same list, which it creates if needed.
                    if (YLQ != null)
                    {
                        // A fresh list replaces any earlier one, so the first standard is always
                        // at index 0 when present.
                        record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        record.CalibrationInfo.CalibrationDeviceList.Add(YLQ);
                    }
                    // The second standard is handled only when its name field is non-empty. It is
                    // looked up by its own device number, again outside the try.
                    if (!string.IsNullOrEmpty(hb[SELVENO2000Sensor_YLB.标准器_2名称]))
                    {
                        LabDevice YLQInfo = LabDeviceDAO.GetLabDeviceByDeviceNo(hb[SELVENO2000Sensor_YLB.标准器_2编号]);
                        //若校验装置不存在，则将校验装置信息插入到校验装置设备基本信息表中Begin
                        try
                        {
                            if (YLQInfo == null)
                            {
                                // Same period rules as the first standard: unit characters are
                                // stripped, unparsable text falls back to 12, and Days is tested
                                // before Year.
                                int yz = 12;
                                if (!int.TryParse(hb[SELVENO2000Sensor_YLB.标准器_2检定周期].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out yz))
                                    yz = 12;
                                CalibrationIntervalDateType ss = CalibrationIntervalDateType.Months;
                                if (hb[SELVENO2000Sensor_YLB.标准器_2检定周期].ToString().Contains("日"))
                                    ss = CalibrationIntervalDateType.Days;
                                else if (hb[SELVENO2000Sensor_YLB.标准器_2检定周期].ToString().Contains("年"))
                                    ss = CalibrationIntervalDateType.Year;
                                var app = System.Windows.Application.Current as IApp;
                                // Built with the same fixed category and system-device values as
                                // the first standard, but from the second standard's fields.
                                YLQInfo = new LabDevice()
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",   //表示LANG_PARAMETER_PRESSUREGAUGE压力表
                                    CalIntervalDateTypeObject = ss,
                                    CalIntervalValue = yz,
                                    Manufacturer = hb[SELVENO2000Sensor_YLB.标准器_2厂家],
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = hb[SELVENO2000Sensor_YLB.标准器_2名称],
                                    IsCycleCal = true,
                                    DeviceNo = hb[SELVENO2000Sensor_YLB.标准器_2编号],
                                    Model = hb[SELVENO2000Sensor_YLB.标准器_2型号],
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1",
                                    Remark = "",
                                    Operator = app.LoginUser,
                                };
                                YLQInfo.CertNo = hb[SELVENO2000Sensor_YLB.标准器_2证书号];
                                // As with the first standard, a malformed date here throws, the
                                // catch nulls the device, and the save below is skipped.
                                YLQInfo.ManufactureDate = DateTime.Parse(hb[SELVENO2000Sensor_YLB.标准器_2出厂日期]);
                                YLQInfo.CalDate = DateTime.Parse(hb[SELVENO2000Sensor_YLB.标准器_2最近校准日期]);
                                YLQInfo.TraceabilityInstitution = hb[SELVENO2000Sensor_YLB.标准器_2溯源机构];
                                YLQInfo.STDTraceabilityInstitution = hb[SELVENO2000Sensor_YLB.标准器_2标准溯源机构];
                                YLQInfo.STDTraceabilityStandard = hb[SELVENO2000Sensor_YLB.标准器_2溯源标准];
                                YLQInfo.SocialPubSTDCertNo = hb[SELVENO2000Sensor_YLB.标准器_2证书编号];
                                YLQInfo.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE",
                                string.Format("({0}~{1}){2}", hb[SELVENO2000Sensor_YLB.标准器_2量程下限], hb[SELVENO2000Sensor_YLB.标准器_2量程上限], hb[SELVENO2000Sensor_YLB.标准器_2计量单位]));
                                YLQInfo.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", hb[SELVENO2000Sensor_YLB.标准器_2准确度等级]);
                                YLQInfo.TechnicalSpecification = YLQInfo.TechnicalIndicatorManager.BuildXml();
                                YLQInfo.DueDate = DateTime.Parse(hb[SELVENO2000Sensor_YLB.标准器_2截止日期]);
                                LabDeviceDAO.Save(YLQInfo);
                            }
                        }
                        //将校验装置信息插入到校验装置设备基本信息表中End
                        catch
                        {
                            YLQInfo = null;
                        }
                        // A device found or saved is appended after the first standard, so list
                        // order is standard 1 then standard 2.
                        if (YLQInfo != null)
                        {
                            // The list can still be null here when the first standard was not
                            // found and could not be created.
                            if (record.CalibrationInfo.CalibrationDeviceList == null)
                                record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            record.CalibrationInfo.CalibrationDeviceList.Add(YLQInfo);
                        }
                    }
                    // Reached for every row with a parseable calibration date, even when the lab
                    // or both standards failed, so such records are imported with those parts
                    // missing.
                    ImportTransmitterTask(hb, record);
                }
            }
        }
        #endregion
    }
}
