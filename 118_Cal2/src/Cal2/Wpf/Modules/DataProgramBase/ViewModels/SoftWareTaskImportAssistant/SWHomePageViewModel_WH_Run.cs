/*
 * Imports switch-box calibration tasks from the "selvenoYLK" data source and turns each row into a
 * CalibrationRecord that is handed to ImportSwitchTask. Each row fills in calibration conditions,
 * people and dates, then resolves the laboratory by name and up to two reference instruments by
 * device number. Any lab or instrument that is not found is created from the same row and saved
 * through LaboratoryDAO or LabDeviceDAO before it is attached. A failure while building the lab or
 * an instrument is swallowed, so the record is still imported without that part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Documents;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Devices;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Microsoft.Win32;
using Cal2.Windows.Mvvm;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        #region 读取切换箱任务
        /// <summary>
        /// Reads every task row and imports it; rows are handled one after another, with no state
        /// shared between them beyond the saved labs and devices that later rows can find.
        /// </summary>
        public void ReadSwitchTask()
        {
            List<Hashtable> DatalList = new List<Hashtable>();
            // Each Hashtable is one task row from the "selvenoYLK" source; a null or empty result
            // imports nothing.
            DatalList = ReadDataBaseFile("selvenoYLK");
            if (DatalList != null && DatalList.Count > 0)
            {
                foreach (Hashtable ht in DatalList)
                {
                    // Wraps the raw row so its fields are read by integer index; the indexes used
                    // below fix which field feeds which property.
                    SELVENO2000HashTable selveno = new SELVENO2000HashTable(ht);
                    CalibrationRecord cr = new CalibrationRecord();
                    // Marks every record created here with the same data source, whatever the row
                    // holds.
                    cr.DataSource = CalRecordDataSource.可联网转移压力表的数据;
                    cr.CalibrationInfo = new CalibrationInfo();
                    // A row without a parsable calibration date is skipped; an unparsable
                    // verification or install date leaves that field unset.
                    DateTime parsedDate;
                    if (!DateTime.TryParse(selveno[46].ToString(), out parsedDate))
                        continue;
                    // The calibration date is the only required field, since rows that fail this
                    // parse never reach this point.
                    cr.CalibrationInfo.CalibrationDate = parsedDate;
                    cr.CalibrationInfo.Temperature = selveno[204];
                    cr.CalibrationInfo.Humidity = selveno[203];
                    // When field 66 mentions "标准大气压", the pressure in field 205 is scaled by 101,
                    // e.g. "1.02" becomes "103.02"; otherwise the text is copied unchanged.
                    if (selveno[66].ToString().Contains("标准大气压")) cr.CalibrationInfo.Atmosphere = (double.Parse(selveno[205]) * 101d).ToString();
                    else cr.CalibrationInfo.Atmosphere = selveno[205];
                    // The unit comes from the global setting, not from the row, so it is the same
                    // for scaled and copied values.
                    cr.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                    cr.CalibrationInfo.Verifier = selveno[43];
                    cr.CalibrationInfo.Auditor = selveno[44];
                    // parsedDate is reused; a failed parse here leaves VerificationDate untouched
                    // instead of writing the value TryParse produced.
                    if (DateTime.TryParse(selveno[208], out parsedDate))
                        cr.CalibrationInfo.VerificationDate = parsedDate;
                    cr.CalibrationInfo.WordsOfCertificate = selveno[201];
                    if (DateTime.TryParse(selveno[149], out parsedDate))
                        cr.CalibrationInfo.InstallDate = parsedDate;
                    cr.CalibrationInfo.InstallPerson = selveno[147];
                    LabDevice ldevice;
                    try
                    {
                        // Labs are matched by the name in field 5; an existing lab is used as
                        // stored and is not refreshed from this row.
                        CalibrationLabInfo labinfo = LaboratoryDAO.GetLabInfoByName(selveno[5]);
                        if (labinfo == null)
                        {
                            // A new lab is filled from the row's contact fields and saved as
                            // non-default, so later rows with the same name find it instead of
                            // creating another.
                            labinfo = new CalibrationLabInfo();
                            labinfo.Name = selveno[5];
                            labinfo.Address = selveno[258];
                            labinfo.CalPlace = selveno[259];
                            labinfo.Telephone = selveno[49];
                            labinfo.Contacts = selveno[50];
                            labinfo.Fax = selveno[250];
                            labinfo.Email = selveno[252];
                            labinfo.Website = selveno[253];
                            labinfo.ISOCertNo = selveno[255];
                            labinfo.IsDefault = false;
                            LaboratoryDAO.Update(labinfo);
                        }
                        // Reached only when the lookup and any save succeed; an exception in
                        // either leaves LabInfo unset and the row is still imported.
                        cr.CalibrationInfo.LabInfo = labinfo;
                    }
                    catch
                    {
                    }

                    // The first reference instrument is matched on the device number in field 59;
                    // a device that already exists is reused unchanged and the try body below does
                    // nothing.
                    ldevice = LabDeviceDAO.GetLabDeviceByDeviceNo(selveno[59]);
                    try
                    {
                        // The try wraps creation only: a failing DateTime.Parse on any of the date
                        // fields discards the newly built but unsaved object, so it is not
                        // attached to the record below.
                        if (ldevice == null)
                        {
                            // Field 307 holds the calibration interval, e.g. "6月" becomes 6
                            // Months, "1年" becomes 1 Year and "30日" becomes 30 Days.
                            int n = 12;//缺省为12月
                            // A failed TryParse sets n to 0, so the default of 12 has to be
                            // restored; the unit is still chosen from the characters below.
                            if (!int.TryParse(selveno[307].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out n))
                                n = 12;
                            CalibrationIntervalDateType caldt = CalibrationIntervalDateType.Months;
                            if (selveno[307].ToString().Contains("日"))
                                caldt = CalibrationIntervalDateType.Days;
                            else if (selveno[307].ToString().Contains("年"))
                                caldt = CalibrationIntervalDateType.Year;
                            var app = System.Windows.Application.Current as IApp;
                            // Every device created here gets the same fixed SystemDeviceID and
                            // category "1", is set for cyclic calibration, and has its create and
                            // update times set to the same moment.
                            ldevice = new LabDevice
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",//特殊处理
                                CalIntervalDateTypeObject = caldt,
                                CalIntervalValue = n,
                                Manufacturer = selveno[300],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = selveno[54],
                                IsCycleCal = true,
                                DeviceNo = selveno[59],
                                Model = selveno[55],
                                TechnicalSpecification = string.Empty,
                                NewCategoryID = "1",
                                Remark = string.Empty,
                                Operator = app.LoginUser,
                            };
                            ldevice.CertNo = selveno[58];
                            ldevice.ManufactureDate = DateTime.Parse(selveno[301]);
                            ldevice.CalDate = DateTime.Parse(selveno[308]);
                            ldevice.TraceabilityInstitution = selveno[312];
                            ldevice.STDTraceabilityInstitution = selveno[313];
                            ldevice.STDTraceabilityStandard = selveno[314];
                            ldevice.SocialPubSTDCertNo = selveno[310];
                            // The range text is built from the low, high and unit fields, e.g.
                            // "0", "60" and "MPa" give "(0~60)MPa".
                            ldevice.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", selveno[303], selveno[304], selveno[305]));
                            ldevice.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", selveno[315]);
                            ldevice.DueDate = DateTime.Parse(selveno[309]);
                            // Save runs only after the manufacture, calibration and due dates have
                            // all parsed, so a device is stored only once all three dates are set.
                            LabDeviceDAO.Save(ldevice);
                        }
                    }
                    catch
                    { ldevice = null; }
                    // Without a device the list is not assigned here, so it keeps whatever
                    // CalibrationInfo starts with.
                    if (ldevice != null)
                    {
                        cr.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                        cr.CalibrationInfo.CalibrationDeviceList.Add(ldevice);
                    }
                    // A second reference instrument is handled only when its name field (330) is
                    // non-empty; it follows the same lookup-or-create steps using fields 330 to
                    // 352.
                    if (!string.IsNullOrEmpty(selveno[330]))
                    {
                        // Looked up by the device number in field 335; as with the first
                        // instrument, an existing match is reused without changes.
                        LabDevice ldevice1 = LabDeviceDAO.GetLabDeviceByDeviceNo(selveno[335]);
                        try
                        {
                            if (ldevice1 == null)
                            {
                                int n = 12;//缺省为12月
                                // Same interval parsing as the first instrument, applied to field
                                // 344, with 12 as the fallback count.
                                if (!int.TryParse(selveno[344].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out n))
                                    n = 12;
                                CalibrationIntervalDateType caldt = CalibrationIntervalDateType.Months;
                                if (selveno[344].ToString().Contains("日"))
                                    caldt = CalibrationIntervalDateType.Days;
                                else if (selveno[344].ToString().Contains("年"))
                                    caldt = CalibrationIntervalDateType.Year;
                                var app = System.Windows.Application.Current as IApp;
                                // Built with the same fixed ID, category and cyclic flag as the
                                // first instrument, but with name, model and manufacturer taken
                                // from this instrument's fields.
                                ldevice1 = new LabDevice
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",//特殊处理
                                    CalIntervalDateTypeObject = caldt,
                                    CalIntervalValue = n,
                                    Manufacturer = selveno[337],
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = selveno[330],
                                    IsCycleCal = true,
                                    DeviceNo = selveno[335],
                                    Model = selveno[331],
                                    TechnicalSpecification = string.Empty,
                                    NewCategoryID = "1",
                                    Remark = string.Empty,
                                    Operator = app.LoginUser,
                                };
                                ldevice1.CertNo = selveno[334];
                                ldevice1.ManufactureDate = DateTime.Parse(selveno[338]);
                                ldevice1.CalDate = DateTime.Parse(selveno[345]);
                                ldevice1.TraceabilityInstitution = selveno[349];
                                ldevice1.STDTraceabilityInstitution = selveno[350];
                                ldevice1.STDTraceabilityStandard = selveno[351];
                                ldevice1.SocialPubSTDCertNo = selveno[347];
                                // The range text is built from fields 340, 341 and 342 in the same
                                // "(low~high)unit" form.
                                ldevice1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", selveno[340], selveno[341], selveno[342]));
                                ldevice1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", selveno[352]);
                                ldevice1.DueDate = DateTime.Parse(selveno[346]);
                                // As above, the device is stored only when all three date parses
                                // succeed; otherwise the catch clears ldevice1 and it is not
                                // attached.
                                LabDeviceDAO.Save(ldevice1);
                            }
                        }
                        catch
                        { ldevice1 = null; }
                        if (ldevice1 != null)
                        {
                            // CalibrationDeviceList is only created above when the first reference
                            // instrument is non-null; otherwise it is created here before the Add.
                            if (cr.CalibrationInfo.CalibrationDeviceList == null)
                                cr.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                            // The second instrument is appended after the first, so when both
                            // exist the list holds two entries in that order.
                            cr.CalibrationInfo.CalibrationDeviceList.Add(ldevice1);
                        }
                    }
                    // Called for every row that passed the calibration-date check, even when the
                    // lab or one or both instruments could not be resolved.
                    ImportSwitchTask(selveno, cr);
                }
            }
        }
        #endregion
    }
}
