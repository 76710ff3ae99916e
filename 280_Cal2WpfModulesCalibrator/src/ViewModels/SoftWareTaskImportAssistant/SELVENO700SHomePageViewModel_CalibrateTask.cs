/*
 * Reads the task rows that ReadDataBaseFile returns for "selvenoJMB" and builds one
 * CalibrationRecord per row, filling the date, environment and staff fields from the row. Rows
 * whose calibration date does not parse are skipped before anything is written. For each remaining
 * row, the calibration lab and up to two standard devices are looked up by name or device number,
 * and any that are missing are created and saved first. Each record is then passed, with its row
 * wrapper, to ImportPrecisionDialTask. Lab and device rows are written one task at a time, inside
 * the loop, before that task's record is handed on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.Util;
using System.Windows.Controls;
using Cal2.DataAccess;
using System.Linq;
using Cal2.Device.Base;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase.EmbedTools;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    #region SELVENO700S精密压力表迁移主页面
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        #region 导入数据到数据库

        /// <summary>
        /// 读取校准任务 并 导入
        /// </summary>
        public void ReadPrecisionDialTask()
        {
            //从patch文件中读取数据
            List<Hashtable> taskHashtables = new List<Hashtable>();

            // Each Hashtable in the returned list is one task row; the list is only iterated,
            // never changed.
            taskHashtables = ReadDataBaseFile("selvenoJMB");

            // A null or empty result imports nothing and saves no labs or devices.
            if (taskHashtables != null && taskHashtables.Count > 0)
            {
                foreach (Hashtable item in taskHashtables)
                {
                    // The row is wrapped so every field below is read by a HashName key; a fresh
                    // CalibrationRecord is built for each row, so no values carry over between
                    // tasks.
                    SELVENO2000HashTable taskHashTable = new SELVENO2000HashTable(item);
                    CalibrationRecord calRecord = new CalibrationRecord();
                    //数据来源记录：
                    calRecord.DataSource = CalRecordDataSource.Calibrator;

                    calRecord.CalibrationInfo = new CalibrationInfo();
                    // A task with a blank or malformed calibration date is skipped, so the
                    // remaining tasks are still imported.
                    DateTime calibrationDate;
                    // This check runs before any lab or device is written, so a skipped row leaves
                    // no database changes behind.
                    if (!DateTime.TryParse(taskHashTable[HashName.日期].ToString(), out calibrationDate))
                        continue;
                    calRecord.CalibrationInfo.CalibrationDate = calibrationDate;//校准日期
                    calRecord.CalibrationInfo.Temperature = taskHashTable[HashName.校准环境温度];//校准环境温度
                    // The temperature unit comes from the default ambient temperature setting, not
                    // from the file.
                    calRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;//校准环境温度 单位
                    calRecord.CalibrationInfo.Humidity = taskHashTable[HashName.校准环境相对湿度];//校准环境相对湿度

                    //有些单位需要注意
                    if (taskHashTable[HashName.大气压单位].ToString().Contains("标准大气压"))
                        calRecord.CalibrationInfo.Atmosphere = (DataConverter.ICStringToDouble(taskHashTable[HashName.校准环境大气压]) * 101).ToString();
                    else
                        calRecord.CalibrationInfo.Atmosphere = taskHashTable[HashName.校准环境大气压];//校准环境大气压
                    // The atmosphere value above is multiplied by 101 when the file's unit text
                    // contains 标准大气压, so a converted 1 is stored as "101"; otherwise the file's
                    // text is copied unchanged. The unit stored is whatever
                    // GlobalDAO.GetAtmosphereUnit returns.
                    calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();//校准环境大气压 单位

                    calRecord.CalibrationInfo.Verifier = taskHashTable[HashName.校准员];//校准员
                    calRecord.CalibrationInfo.Auditor = taskHashTable[HashName.审核员];//审核员

                    // The verification and install dates are left unset when they cannot be read.
                    DateTime verificationDate;
                    // DateTime.TryParse leaves the nullable VerificationDate untouched on failure,
                    // so the record keeps its default.
                    if (DateTime.TryParse(taskHashTable[HashName.检定日期], out verificationDate))
                        calRecord.CalibrationInfo.VerificationDate = new DateTime?(verificationDate);//检定日期
                    calRecord.CalibrationInfo.WordsOfCertificate = taskHashTable[HashName.证书上限文字说明];//证书上限文字说明

                    DateTime installDate;
                    if (DateTime.TryParse(taskHashTable[HashName.安装日期], out installDate))
                        calRecord.CalibrationInfo.InstallDate = installDate;//安装日期
                    calRecord.CalibrationInfo.InstallPerson = taskHashTable[HashName.安装人员];//安装人员


                    // The lab is matched by the name in the 校准单位 field; a lab is created only when
                    // no lab with that name is found.
                    CalibrationLabInfo labInfo;
                    try
                    {
                        // Any exception from this lookup or from the save below is swallowed,
                        // which leaves LabInfo unset while the task is still imported.
                        labInfo = LaboratoryDAO.GetLabInfoByName(taskHashTable[HashName.校准单位]);

                        if (labInfo == null)
                        {
                            // The new lab takes its name and contact fields from the same row, so
                            // the next row with the same lab name finds this lab instead of
                            // creating another one.
                            labInfo = new CalibrationLabInfo();
                            labInfo.Name = taskHashTable[HashName.校准单位];//校准单位
                            labInfo.Address = taskHashTable[HashName.地址];//地址
                            labInfo.CalPlace = taskHashTable[HashName.校准地点];//校准地点
                            labInfo.Telephone = taskHashTable[HashName.电话];//电话
                            labInfo.Contacts = taskHashTable[HashName.联系人];//联系人
                            labInfo.Fax = taskHashTable[HashName.传真];//传真
                            labInfo.Email = taskHashTable[HashName.电子邮局];//电子邮件
                            labInfo.Website = taskHashTable[HashName.网站];//网站
                            labInfo.ISOCertNo = taskHashTable[HashName.CNAS认可证书编号];//ISO证书编号
                            // The imported lab is stored as not default, so it does not take the
                            // default-lab flag from any existing lab.
                            labInfo.IsDefault = false;// 手动改的

                            // The new lab is saved with Update before it is attached to the
                            // record.
                            LaboratoryDAO.Update(labInfo);
                        }

                        // Reached only when the lookup and any save did not throw; the existing or
                        // newly saved lab is attached.
                        calRecord.CalibrationInfo.LabInfo = labInfo;
                    }
                    catch
                    {
                    }


                    #region 检定设备1

                    // The device is matched by its device number. This lookup sits outside the try
                    // block, so an exception here leaves ReadPrecisionDialTask and stops the
                    // remaining rows.
                    LabDevice lab;
                    lab = LabDeviceDAO.GetLabDeviceByDeviceNo(taskHashTable[HashName.标准器编号]);
                    //检查设备标识 
                    try
                    {
                        // An existing device is reused as found; the steps below run only when no
                        // device has this number.
                        if (lab == null)
                        {
                            // 添加到需添加的列表中
                            int calInter = 12;
                            // Year, month and day characters are replaced by spaces and trimmed
                            // before parsing, so "12月" gives 12 and "180日" gives 180. Text that
                            // still does not parse, such as an empty string, falls back to 12.
                            if (!int.TryParse(taskHashTable[HashName.检定周期].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out calInter))
                                calInter = 12;

                            CalibrationIntervalDateType dateType = CalibrationIntervalDateType.Months;

                            // The unit is Days if the text contains 日, checked before 年, so text
                            // containing both counts as days. Otherwise it is Year if the text
                            // contains 年, and Months in every other case, including "12月" and
                            // unparsable text.
                            if (taskHashTable[HashName.检定周期].ToString().Contains("日"))
                                dateType = CalibrationIntervalDateType.Days;
                            else if (taskHashTable[HashName.检定周期].ToString().Contains("年"))
                                dateType = CalibrationIntervalDateType.Year;

                            // The logged-in user from the application object is recorded as the
                            // device's operator.
                            var app = Application.Current as IApp;
                            // New devices get a fixed SystemDeviceID and category "1" and are
                            // marked for cycle calibration; both timestamps use the import time.
                            lab = new LabDevice()
                                {
                                    // 删除标记
                                    IsDelete = false,
                                    // 系统设备标识 ？
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                    CalIntervalDateTypeObject = dateType,
                                    CalIntervalValue = calInter,
                                    //制造商
                                    Manufacturer = taskHashTable[HashName.生产厂商],
                                    // 创建 时间
                                    CreateDate = DateTime.Now,
                                    // 更新时间
                                    UpdateDate = DateTime.Now,
                                    // 设备 名称?
                                    DeviceName = taskHashTable[HashName.标准器名称],
                                    // 是否 周期 校准
                                    IsCycleCal = true,
                                    // 设备 编号
                                    DeviceNo = taskHashTable[HashName.标准器编号],
                                    // 型号
                                    Model = taskHashTable[HashName.标准器型号],
                                    // 技术 指标
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1",//默认选中第一个类别
                                    Remark = "",
                                    Operator = app.LoginUser
                                };

                            // 证书 编号
                            lab.CertNo = taskHashTable[HashName.CPA证书号];
                            // 生产时间
                            lab.ManufactureDate = DateTime.Parse(taskHashTable[HashName.生产日期]);
                            // 校准 日期
                            lab.CalDate = DateTime.Parse(taskHashTable[HashName.最后校准日期]);
                            // 量值 溯源 机构
                            lab.TraceabilityInstitution = taskHashTable[HashName.计量标准证书批准单位];
                            // 标准 溯源  机构
                            lab.STDTraceabilityInstitution = taskHashTable[HashName.计量标准证书溯源机构];
                            // 标准 溯源  

                            lab.STDTraceabilityStandard = taskHashTable[HashName.计量标准证书溯源标准];
                            // 标准  认证证书的 编号
                            lab.SocialPubSTDCertNo = taskHashTable[HashName.CNAS认可证书编号];

                            //量程范围
                            lab.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge",
                               "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}",
                               taskHashTable[HashName.示值范围下限], taskHashTable[HashName.示值范围上限],
                               taskHashTable[HashName.示值单位]));
                            //准确度等级
                            lab.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge",
                                "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", taskHashTable[HashName.准确度等级]);

                            // The two indicators set above, a range text built as
                            // "(lower~upper)unit" such as "(0~60)MPa" and the accuracy class, are
                            // serialized here. The result replaces the empty
                            // TechnicalSpecification from the initializer.
                            lab.TechnicalSpecification = lab.TechnicalIndicatorManager.BuildXml();

                            // This DateTime.Parse call, and those for the manufacture and last
                            // calibration dates, throw on unreadable text. The catch then clears
                            // lab, Save is skipped, and the record is imported without this
                            // device.
                            lab.DueDate = DateTime.Parse(taskHashTable[HashName.下次校准到期日期]);
                            //仅保存设备而已  保存后暂时不存在映射关系

                            LabDeviceDAO.Save(lab);
                        }
                    }
                    catch
                    {
                        // A cleared lab keeps this device out of the list; any other failure in
                        // the block, including a failed Save, has the same result.
                        lab = null;
                    }
                    // 添加到校准设备的列表中
                    if (lab != null)
                    {
                        // The first standard always starts a fresh list, so the record holds only
                        // the devices found for this row.
                        calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        calRecord.CalibrationInfo.CalibrationDeviceList.Add(lab);
                    }
                    //校准设备 2
                    if (!string.IsNullOrEmpty(taskHashTable[HashName.标准器二名称]))
                    {
                        // The second standard is handled only when its name field is non-empty. It
                        // follows the same lookup, create and save steps as the first standard,
                        // but reads the 标准器二 and 标准二 fields.
                        LabDevice lab2;
                        // As with the first device, this lookup runs outside the try block, so an
                        // exception here ends the whole import loop.
                        lab2 = LabDeviceDAO.GetLabDeviceByDeviceNo(taskHashTable[HashName.标准器二编号]);
                        //检查设备标识 
                        try
                        {
                            // An existing device with the second number is reused unchanged.
                            if (lab2 == null)
                            {
                                // 添加到需添加的列表中
                                int calInter = 12;
                                // The same interval rule as for the first standard: for example
                                // "1年" gives 1 with unit Year, and unparsable text falls back to
                                // 12.
                                if (!int.TryParse(taskHashTable[HashName.标准二校准周期].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out calInter))
                                    calInter = 12;

                                // Days takes precedence over years, exactly as for the first
                                // standard.
                                CalibrationIntervalDateType dateType = CalibrationIntervalDateType.Months;

                                if (taskHashTable[HashName.标准二校准周期].ToString().Contains("日"))
                                    dateType = CalibrationIntervalDateType.Days;
                                else if (taskHashTable[HashName.标准二校准周期].ToString().Contains("年"))
                                    dateType = CalibrationIntervalDateType.Year;
                                // The operator again comes from the application's logged-in user.
                                var app = Application.Current as IApp;
                                // The same fixed SystemDeviceID and category are used as for the
                                // first standard, so both standards are stored alike apart from
                                // the row values.
                                lab2 = new LabDevice()
                                    {
                                        // 删除标记
                                        IsDelete = false,
                                        // 系统设备标识 ？
                                        SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                        CalIntervalDateTypeObject = dateType,
                                        CalIntervalValue = calInter,
                                        //制造商
                                        Manufacturer = taskHashTable[HashName.标准器二生产厂商],
                                        // 创建 时间
                                        CreateDate = DateTime.Now,
                                        // 更新时间
                                        UpdateDate = DateTime.Now,
                                        // 设备 名称?
                                        DeviceName = taskHashTable[HashName.标准器二名称],
                                        // 是否 周期 校准
                                        IsCycleCal = true,
                                        // 设备 编号
                                        DeviceNo = taskHashTable[HashName.标准器二编号],
                                        // 型号
                                        Model = taskHashTable[HashName.标准器二型号],
                                        // 技术 指标
                                        TechnicalSpecification = "",
                                        NewCategoryID = "1",//默认选中第一个类别
                                        Remark = "",
                                        Operator = app.LoginUser
                                    };

                                // 证书 编号
                                lab2.CertNo = taskHashTable[HashName.标准器二CPA证书号];
                                // 生产时间
                                lab2.ManufactureDate = DateTime.Parse(taskHashTable[HashName.标准二生产日期]);
                                // 校准 日期
                                lab2.CalDate = DateTime.Parse(taskHashTable[HashName.标准二最后校准日期]);
                                // 量值 溯源 机构
                                lab2.TraceabilityInstitution = taskHashTable[HashName.标准二计量标准证书批准单位];
                                // 标准 溯源  机构
                                lab2.STDTraceabilityInstitution = taskHashTable[HashName.标准二计量标准证书溯源机构];
                                // 标准 溯源  
                                lab2.STDTraceabilityStandard = taskHashTable[HashName.标准二计量标准证书溯源标准];
                                // 标准  认证证书的 编号
                                lab2.SocialPubSTDCertNo = taskHashTable[HashName.标准二CNAS认可证书编号];

                                // The range and accuracy indicators are built from the second
                                // standard's own fields, not the first's.
                                lab2.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge",
                                    "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}",
                               taskHashTable[HashName.标准二示值范围下限], taskHashTable[HashName.标准二示值范围上限],
                               taskHashTable[HashName.标准二示值单位]));
                                //准确度等级
                                lab2.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge",
                                    "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", taskHashTable[HashName.标准二准确度等级]);

                                // Serialization replaces the empty TechnicalSpecification, as it
                                // does for the first device.
                                lab2.TechnicalSpecification = lab2.TechnicalIndicatorManager.BuildXml();

                                // A date that fails to parse here or above throws into the catch,
                                // which drops this device without affecting the first.
                                lab2.DueDate = DateTime.Parse(taskHashTable[HashName.标准二下次校准到期日期]);
                                //仅保存设备而已  保存后暂时不存在映射关系

                                LabDeviceDAO.Save(lab2);
                            }
                        }
                        catch
                        {
                            // Only the second standard is dropped; the first one, if attached,
                            // stays in the list.
                            lab2 = null;
                        }
                        // 添加到校准设备的列表中
                        if (lab2 != null)
                        {
                            // Adds to the list created for the first standard, so this entry comes
                            // second; the list is created here when the first standard is missing.
                            if (calRecord.CalibrationInfo.CalibrationDeviceList == null)
                                calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            calRecord.CalibrationInfo.CalibrationDeviceList.Add(lab2);
                        }
                    }

                    #endregion

                    // The record is handed on with the row wrapper only after the lab and device
                    // rows for this task have been saved, so those rows are already stored when
                    // the record is imported.
                    ImportPrecisionDialTask(taskHashTable, calRecord);

                }
            }
        }

        #endregion
    }
    #endregion
}
