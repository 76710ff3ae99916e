/*
 * Imports transmitter calibration records from the data source named "selvenoYLB" and turns each
 * one into a CalibrationRecord, using fixed field indexes of the wrapped table. For each record it
 * fills the calibration conditions, the people involved and the dates. It then finds or creates
 * the laboratory and up to two standard devices, so labs and devices missing from the database are
 * saved before they are attached. The finished record and its wrapped table go together to
 * ImportTransmitterTask, one record at a time, in source order. Failures while resolving the lab
 * or building a device are swallowed, so a record can still be imported without them.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Selbera.IO.USB;
using Cal2.Windows.Mvvm;
using System.Data.SqlClient;
using Cal2.DomainModel;
using System.Windows.Threading;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using System.Collections;
using Cal2.DataAccess.DataClass;
using CalTask = Cal2.DomainModel.Calibration.CalibrationTask;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        #region 读取变送器任务

        /// <summary>
        /// 读取变送器数据
        /// </summary>
        public void ReadTransmitterTask()
        {
            // The empty list is replaced straight away by the result of ReadDataBaseFile, which
            // yields one Hashtable per source record.
            List<Hashtable> Hashtables = new List<Hashtable>();
            Hashtables = ReadDataBaseFile("selvenoYLB");
            // A null or empty result imports nothing and the method simply returns.
            if (Hashtables!= null&& Hashtables.Count > 0)
            {
                foreach (Hashtable result in Hashtables)
                {
                    // The raw Hashtable is wrapped so fields can be read by numeric index. Every
                    // index used below refers to a column position in the source data.
                    SELVENO2000HashTable resultHT = new SELVENO2000HashTable(result);
                    CalibrationRecord calibrationRecord = new CalibrationRecord();
                    // The data source tag marks each record as coming from this import path.
                    calibrationRecord.DataSource = CalRecordDataSource.selvenoYLB;
                    calibrationRecord.CalibrationInfo = new CalibrationInfo();
                    // A record whose calibration date cannot be parsed is skipped; an unparsable
                    // atmosphere, verification or install date leaves that field unset. The
                    // import goes on with the next record.
                    DateTime calibrationDate;
                    if (!DateTime.TryParse(resultHT[46].ToString(), out calibrationDate))
                        continue;
                    calibrationRecord.CalibrationInfo.CalibrationDate = calibrationDate;
                    // Temperature, humidity and atmosphere are copied as text; only the atmosphere
                    // is parsed, and only in the standard-atmosphere case.
                    calibrationRecord.CalibrationInfo.Temperature = resultHT[204];
                    calibrationRecord.CalibrationInfo.Humidity = resultHT[203];
                    //安装维护软件中使用的是标准大气压，如果是标准大气压需要*101，
                    if (resultHT[66].ToString().Contains("标准大气压"))
                    {
                        double atmosphere;
                        // For example, "1" gives "101". If the value does not parse, Atmosphere
                        // stays unset rather than keeping the raw text.
                        if (double.TryParse(resultHT[205], out atmosphere))
                            calibrationRecord.CalibrationInfo.Atmosphere = (atmosphere * 101).ToString();
                    }
                    else
                        calibrationRecord.CalibrationInfo.Atmosphere = resultHT[205];
                    // The unit always comes from the global setting, not from the source record,
                    // whichever atmosphere branch ran.
                    calibrationRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                    calibrationRecord.CalibrationInfo.Verifier = resultHT[43];
                    calibrationRecord.CalibrationInfo.Auditor = resultHT[44];
                    DateTime verificationDate;
                    if (DateTime.TryParse(resultHT[208], out verificationDate))
                        calibrationRecord.CalibrationInfo.VerificationDate = verificationDate;
                    calibrationRecord.CalibrationInfo.WordsOfCertificate = resultHT[201];
                    DateTime installDate;
                    if (DateTime.TryParse(resultHT[149], out installDate))
                        calibrationRecord.CalibrationInfo.InstallDate = installDate;
                    calibrationRecord.CalibrationInfo.InstallPerson = resultHT[147];

                    // The device variable is declared before the lab block but is only assigned by
                    // the device lookup further down.
                    LabDevice device = null;
                    try
                    {
                        // The lab is matched by its name only; an existing lab is used as it is,
                        // and its stored details are not updated from this record.
                        CalibrationLabInfo lab = LaboratoryDAO.GetLabInfoByName(resultHT[5]);
                        if (lab == null)
                        {
                            // A lab unknown by name is created from the record's contact fields
                            // and stored with LaboratoryDAO.Update before use. It is never marked
                            // as the default lab.
                            lab = new CalibrationLabInfo();
                            lab.Name = resultHT[5];
                            lab.Address = resultHT[258];
                            lab.CalPlace = resultHT[259];
                            lab.Telephone = resultHT[49];
                            lab.Contacts = resultHT[50];
                            lab.Fax = resultHT[250];
                            lab.Email = resultHT[252];
                            lab.Website = resultHT[253];
                            lab.ISOCertNo = resultHT[255];
                            lab.IsDefault = false;
                            LaboratoryDAO.Update(lab);
                        }
                        // If the lookup or the save throws, the catch below leaves LabInfo unset
                        // and the record continues without a lab.
                        calibrationRecord.CalibrationInfo.LabInfo = lab;
                    }
                    catch
                    {
                    }
                    //设备
                    device = LabDeviceDAO.GetLabDeviceByDeviceNo(resultHT[59]);
                    // Any failure from here on is swallowed. If a parse throws after the device
                    // object is built but before Save, device is reset to null so the unsaved
                    // device is not attached to the record below.
                    try
                    {
                        // A device already stored under this device number is reused unchanged;
                        // only an unknown number leads to a new device built from the record.
                        if (device == null)
                        {
                            int time = 12;
                            // The interval text has its 年, 月 or 日 characters stripped before
                            // parsing, so "2年" gives 2 and "12月" gives 12. If parsing fails,
                            // time falls back to 12.
                            if (!int.TryParse(resultHT[307].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out time))
                                time = 12;
                            // Months is the default unit. "日" is checked before "年", so text
                            // holding both counts as days; for example "3年" gives Year with value
                            // 3.
                            CalibrationIntervalDateType mCalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                            if (resultHT[307].ToString().Contains("日"))
                                mCalIntervalDateTypeObject = CalibrationIntervalDateType.Days;
                            else if (resultHT[307].ToString().Contains("年"))
                                mCalIntervalDateTypeObject = CalibrationIntervalDateType.Year;
                            // The current application is cast to IApp only to read the logged-in
                            // user, which becomes the device's Operator.
                            IApp mApp = (IApp)Application.Current;
                            // Both CreateDate and UpdateDate are set to the import time, and the
                            // device is flagged for periodic calibration.
                            device = new LabDevice
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                CalIntervalDateTypeObject = mCalIntervalDateTypeObject,
                                CalIntervalValue = time,
                                Manufacturer = resultHT[300],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = resultHT[54],
                                IsCycleCal = true,
                                DeviceNo = resultHT[59],
                                Model = resultHT[55],
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = mApp.LoginUser
                            };
                            device.CertNo = resultHT[58];
                            // DateTime.Parse throws on text it cannot read. This happens here,
                            // unlike the TryParse calls above, and the exception lands in the
                            // catch below.
                            device.ManufactureDate = DateTime.Parse(resultHT[301]);
                            device.CalDate = DateTime.Parse(resultHT[308]);
                            device.TraceabilityInstitution = resultHT[312];
                            device.STDTraceabilityInstitution = resultHT[313];
                            device.STDTraceabilityStandard = resultHT[314];
                            device.SocialPubSTDCertNo = resultHT[310];
                            // The range is formatted from lower limit, upper limit and unit; for
                            // example "0", "10" and "MPa" give "(0~10)MPa".
                            device.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", resultHT[303], resultHT[304], resultHT[305]));
                            device.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", resultHT[315]);
                            device.DueDate = DateTime.Parse(resultHT[309]);
                            // Saving happens only after every field parsed, so a device is stored
                            // only when its whole construction succeeded.
                            LabDeviceDAO.Save(device);
                        }
                    }
                    catch
                    {
                        // After this reset the primary device is left off the record, but the
                        // secondary standard is still tried.
                        device = null;
                    }
                    // The device list is created here when a primary standard exists. The
                    // secondary standard below adds to this same list, creating it if needed.
                    if (device != null)
                    {
                        // A fresh list is created here, so the primary standard is always the
                        // first entry when present.
                        calibrationRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                    }

                    // The secondary standard is only looked at when its name field is filled. It
                    // is then looked up by its own device number, field 335.
                    if (!string.IsNullOrEmpty(resultHT[330]))
                    {
                        // As with the primary device, an existing match is reused and only an
                        // unknown number leads to building and saving a new device.
                        LabDevice device1 = LabDeviceDAO.GetLabDeviceByDeviceNo(resultHT[335]);
                        try
                        {
                            if (device1 == null)
                            {
                                // The same interval parsing applies, so "6月" gives 6 months and an
                                // unparsable value gives 12.
                                int time1 = 12;
                                // This uses field 344, the secondary device's interval, with the
                                // same stripping and fallback as the primary one.
                                if (!int.TryParse(resultHT[344].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out time1))
                                    time1 = 12;
                                // The unit rule matches the primary device: days if "日" appears,
                                // otherwise year if "年" appears, else months.
                                CalibrationIntervalDateType mCalIntervalDateTypeObject1 = CalibrationIntervalDateType.Months;
                                if (resultHT[344].ToString().Contains("日"))
                                    mCalIntervalDateTypeObject1 = CalibrationIntervalDateType.Days;
                                else if (resultHT[344].ToString().Contains("年"))
                                    mCalIntervalDateTypeObject1 = CalibrationIntervalDateType.Year;
                                IApp mApp = (IApp)Application.Current;
                                device1 = new LabDevice
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                    CalIntervalDateTypeObject = mCalIntervalDateTypeObject1,
                                    CalIntervalValue = time1,
                                    Manufacturer = resultHT[337],
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = resultHT[330],
                                    IsCycleCal = true,
                                    DeviceNo = resultHT[335],
                                    Model = resultHT[331],
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1",
                                    Remark = "",
                                    Operator = mApp.LoginUser
                                };
                                device1.CertNo = resultHT[334];
                                // Any failed date parse here drops the secondary device via the
                                // catch below, while the primary device stays on the record.
                                device1.ManufactureDate = DateTime.Parse(resultHT[338]);
                                device1.CalDate = DateTime.Parse(resultHT[345]);
                                device1.TraceabilityInstitution = resultHT[349];
                                device1.STDTraceabilityInstitution = resultHT[350];
                                device1.STDTraceabilityStandard = resultHT[351];
                                device1.SocialPubSTDCertNo = resultHT[347];
                                device1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", resultHT[340], resultHT[341], resultHT[342]));
                                device1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", resultHT[352]);
                                device1.DueDate = DateTime.Parse(resultHT[346]);
                                // The secondary device is saved only after all its fields parsed
                                // successfully.
                                LabDeviceDAO.Save(device1);
                            }
                        }
                        catch
                        {
                            // Resetting to null keeps a half-built secondary device off the
                            // record.
                            device1 = null;
                        }
                        if(device1 != null)
                        {
                            // The list may still be null when the primary device was missing or
                            // failed, so it is created here before adding.
                            if (calibrationRecord.CalibrationInfo.CalibrationDeviceList == null)
                                calibrationRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(device1);
                        }
                    }
                    // The record goes on with whatever lab and devices were resolved, possibly
                    // none. The wrapped table is passed along with it for the rest of the import.
                    ImportTransmitterTask(resultHT, calibrationRecord);
                }
            }

        }
        #endregion

    }
}
