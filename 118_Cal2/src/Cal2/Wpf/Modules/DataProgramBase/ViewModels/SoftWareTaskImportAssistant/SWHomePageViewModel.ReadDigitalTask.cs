/*
 * Reads rows from a stored task table and turns each one into a calibration record marked as
 * coming from the digital station, then hands the row and record to ImportDigitalTask. For each
 * row it copies dates, ambient conditions and people. It finds or creates the calibration lab by
 * name, and finds or creates up to two standard devices by device number, saving any new lab or
 * device before attaching it. Rows are handled one after another, and nothing from one row carries
 * into the next.
 */
using Cal2.DataAccess;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase.EmbedTools;
using System.Collections;
using System.Collections.ObjectModel;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant;
using System.Linq;
using Cal2.Wpf.ModuleBase.Views;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// CG系统导入软件任务窗口的主界面
    /// </summary>
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {

        #region "读数字站任务库"

        /// <summary>
        /// 读数字站任务库
        /// </summary>
        public void ReadDigitalTask()
        {
            // The empty list is replaced by the read below. A null or empty result means no record
            // is built and nothing is saved.
            List<Hashtable> result = new List<Hashtable>();

            #region 从cst700数据库转移数据
            result = ReadDataBaseFile("selvenoYLJ");
            if (result != null && result.Count > 0)
            {
                // Declared outside the loop but reassigned by the device lookup for every row, so
                // a device found for one row is not reused for the next.
                Cal2.DomainModel.TestConfiguration.LabDevice ld = null;  
                foreach (Hashtable ht in result)
                {
                    // Wraps the raw row so fields are read by numeric index. The indexed values
                    // are used as strings throughout, both in parsing and in property assignments.
                    SELVENO2000HashTable selveno2 = new SELVENO2000HashTable(ht);

                    CalibrationRecord RECORD = new CalibrationRecord();
                    RECORD.DataSource = CalRecordDataSource.DigitalStation;
                    RECORD.CalibrationInfo = new CalibrationInfo();
                    // A record without a parsable calibration date is skipped; an empty or
                    // unparsable verification or install date leaves that field unset. The import
                    // goes on with the later records.
                    DateTime parsedDate;
                    // The row is abandoned here, before any lab or device is looked up or saved,
                    // so a skipped row leaves nothing behind in the database.
                    if (!DateTime.TryParse(selveno2[46].ToString(), out parsedDate))
                        continue;
                    RECORD.CalibrationInfo.CalibrationDate = parsedDate;
                    RECORD.CalibrationInfo.Temperature = selveno2[204];
                    RECORD.CalibrationInfo.Humidity = selveno2[203];

                    // When field 66 mentions standard atmosphere, field 205 is scaled by 101 and
                    // stored as text. For example, "1" becomes "101". Otherwise the text is copied
                    // unchanged. double.Parse is outside any try here, so non-numeric text in the
                    // scaled case is not caught in this method.
                    if (selveno2[66].ToString().Contains("标准大气压"))
                        RECORD.CalibrationInfo.Atmosphere =(double.Parse(selveno2[205]) * 101).ToString();
                    else
                        RECORD.CalibrationInfo.Atmosphere = selveno2[205];

                    // The unit comes from global settings, not from the row, whichever branch
                    // above set the value.
                    RECORD.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();

                    RECORD.CalibrationInfo.Verifier = selveno2[43];
                    RECORD.CalibrationInfo.Auditor = selveno2[44];
                    if (DateTime.TryParse(selveno2[208], out parsedDate))
                        RECORD.CalibrationInfo.VerificationDate = parsedDate;
                    RECORD.CalibrationInfo.WordsOfCertificate =selveno2[201];
                    if (DateTime.TryParse(selveno2[149], out parsedDate))
                        RECORD.CalibrationInfo.InstallDate = parsedDate;
                    RECORD.CalibrationInfo.InstallPerson=selveno2[147];

                    //标准器设备begin
                    try
                    {
                        // Labs are matched by the name in field 5. Any failure in the lookup or
                        // save is swallowed by the empty catch, which leaves LabInfo unset without
                        // stopping the row.
                        Cal2.DomainModel.CalibrationLabInfo r_ri = Cal2.DataAccess.DataClass.LaboratoryDAO.GetLabInfoByName(selveno2[5]);
                        if (r_ri == null)
                        {
                            r_ri = new Cal2.DomainModel.CalibrationLabInfo();
                            r_ri.Name = selveno2[5];
                            r_ri.Address = selveno2[258];
                            r_ri.CalPlace = selveno2[259];
                            r_ri.Telephone = selveno2[49];
                            r_ri.Contacts = selveno2[50];
                            r_ri.Fax = selveno2[250];
                            r_ri.Email = selveno2[252];
                            r_ri.Website = selveno2[253];
                            r_ri.ISOCertNo = selveno2[255];
                            r_ri.IsDefault = false;
                            // A lab that is not found is stored through Update with IsDefault
                            // false, so later rows with the same name find it instead of creating
                            // another.
                            Cal2.DataAccess.DataClass.LaboratoryDAO.Update(r_ri);
                        }
                        RECORD.CalibrationInfo.LabInfo = r_ri;
                    }
                    catch
                    { }

                        // The lookup by device number in field 59 sits outside the try below, so
                        // an exception from it is not caught by that block.
                        ld = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(selveno2[59]);
                        try
                        {
                        if (ld == null)
                        {
                            int calintervalval = 12;
                            // Strips the year, month and day characters and parses what remains.
                            // For example, "2年" gives 2 and "30日" gives 30. Text with any other
                            // character, such as "6个月", fails to parse and falls back to 12.
                            if (!int.TryParse(selveno2[307].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(),out calintervalval))
                                calintervalval = 12;
                            

                            Cal2.DomainModel.Common.CalibrationIntervalDateType cal_real = Cal2.DomainModel.Common.CalibrationIntervalDateType.Months;
                            // The unit is picked from the same text: day takes precedence over
                            // year, and anything else counts as months. "2年" therefore gives Year
                            // with a value of 2.
                            if(selveno2[307].ToString().Contains("日"))
                                cal_real = Cal2.DomainModel.Common.CalibrationIntervalDateType.Days;
                            else if (selveno2[307].ToString().Contains("年"))
                                cal_real = Cal2.DomainModel.Common.CalibrationIntervalDateType.Year;
                            
                            // If the application object does not implement IApp, reading LoginUser
                            // throws. The catch below then turns that into ld = null.
                            IApp _currApp = Application.Current as IApp;
                            ld = new LabDevice
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                CalIntervalDateTypeObject = cal_real,
                                CalIntervalValue = calintervalval,
                                Manufacturer = selveno2[300],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = selveno2[54],
                                IsCycleCal = true,
                                DeviceNo = selveno2[59],
                                Model = selveno2[55],
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                             
                                Operator = _currApp.LoginUser

                            };

                            ld.CertNo = selveno2[58];
                            // DateTime.Parse throws on empty or malformed text in fields 301, 308
                            // or 309. Because Save comes last, a failure at any of these steps
                            // leaves the device unsaved and ld null.
                            ld.ManufactureDate = DateTime.Parse(selveno2[301]);
                            ld.CalDate = DateTime.Parse(selveno2[308]);
                            ld.TraceabilityInstitution = selveno2[312];
                            ld.STDTraceabilityInstitution = selveno2[313];
                            ld.STDTraceabilityStandard = selveno2[314];

                            ld.SocialPubSTDCertNo = selveno2[310];
                            // The range is formatted as "(low~high)unit" from fields 303, 304 and
                            // 305. For example, low 0, high 1.6 and unit MPa give "(0~1.6)MPa".
                            ld.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", selveno2[303], selveno2[304], selveno2[305]));
                            ld.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", selveno2[315]);


                            ld.DueDate = DateTime.Parse(selveno2[309]);

                            Cal2.DataAccess.Config.LabDeviceDAO.Save(ld);
                        }
                        }
                        catch { ld = null; }


                    // Only when ld is set is a new device list made, and the second device below
                    // is added to that list, which is made there if still missing.
                    if (ld != null)
                    {
                        // A fresh list is made for every record, so devices from earlier rows are
                        // never carried over.
                        RECORD.CalibrationInfo.CalibrationDeviceList=new ObservableCollection<LabDevice>();
                        RECORD.CalibrationInfo.CalibrationDeviceList.Add(ld);
                    }
                    //标准器设备end


                    //标准器设备begin
                    if (!string.IsNullOrEmpty(selveno2[330]))
                    {

                        // As with the first device, this lookup is outside the try, so a failure
                        // here is not caught by that block.
                        Cal2.DomainModel.TestConfiguration.LabDevice ld_1 = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(selveno2[335]);
                        try
                        {
                            if (ld_1 == null)
                            {
                                int calintervalval = 12;
                                // Same interval parsing as the first device, applied to field 344.
                                // Unparsable text again defaults to 12.
                                if (!int.TryParse(selveno2[344].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out calintervalval))
                                    calintervalval = 12;


                                Cal2.DomainModel.Common.CalibrationIntervalDateType cal_real = Cal2.DomainModel.Common.CalibrationIntervalDateType.Months;
                                if (selveno2[344].ToString().Contains("日"))
                                    cal_real = Cal2.DomainModel.Common.CalibrationIntervalDateType.Days;
                                else if (selveno2[344].ToString().Contains("年"))
                                    cal_real = Cal2.DomainModel.Common.CalibrationIntervalDateType.Year;

                                IApp _currApp = Application.Current as IApp;
                                ld_1 = new LabDevice
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                    CalIntervalDateTypeObject = cal_real,
                                    CalIntervalValue = calintervalval,
                                    Manufacturer = selveno2[337],
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = selveno2[330],
                                    IsCycleCal = true,
                                    DeviceNo = selveno2[335],
                                    Model = selveno2[331],
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1",
                                    Remark = "",

                                    Operator = _currApp.LoginUser

                                };

                                ld_1.CertNo = selveno2[334];
                                // A bad date in field 338, 345 or 346 throws before Save, so ld_1
                                // becomes null and no device is stored.
                                ld_1.ManufactureDate = DateTime.Parse(selveno2[338]);
                                ld_1.CalDate = DateTime.Parse(selveno2[345]);
                                ld_1.TraceabilityInstitution = selveno2[349];
                                ld_1.STDTraceabilityInstitution = selveno2[350];
                                ld_1.STDTraceabilityStandard = selveno2[351];

                                ld_1.SocialPubSTDCertNo = selveno2[347];
                                ld_1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", selveno2[340], selveno2[341], selveno2[342]));
                                ld_1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", selveno2[352]);


                                ld_1.DueDate = DateTime.Parse(selveno2[346]);

                                Cal2.DataAccess.Config.LabDeviceDAO.Save(ld_1);
                            }
                        }
                        catch { ld_1 = null; }


                        if (ld_1 != null)
                        {
                            // The list is still null here when the first device was not found or
                            // could not be created.
                            if (RECORD.CalibrationInfo.CalibrationDeviceList == null)
                                RECORD.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            RECORD.CalibrationInfo.CalibrationDeviceList.Add(ld_1);
                        }
                    }
                    //标准器设备end


                    ImportDigitalTask(selveno2, RECORD);

                }
            }
            #endregion

        }
        #endregion
    }
}
