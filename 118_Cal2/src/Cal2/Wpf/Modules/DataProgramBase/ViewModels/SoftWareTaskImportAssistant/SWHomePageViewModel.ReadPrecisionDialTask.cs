/*
 * Imports precision dial gauge calibration tasks read from the "selvenoJMB" table, one
 * CalibrationRecord per row. Each row is wrapped, its environment, staff and dates are copied onto
 * the record, and the customer lab is found by name or created and stored. Up to two gauges are
 * then found by device number or built from the row and saved, and the ones obtained are attached
 * as calibration devices. The finished record and its row go to ImportPrecisionDialTask, so every
 * lab and device it needs is already stored when that call runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess.DataClass;
using System.Resources;
using System.Collections;
using System.Data.OleDb;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Util;
using System.Data.SqlClient;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Runs the whole import in one pass and returns nothing. Results leave only through the
        /// DAO saves and the per-row ImportPrecisionDialTask call.
        /// </summary>
        public void ReadPrecisionDialTask()
        {
            List<Hashtable> list = new List<Hashtable>();
            // Each Hashtable is one source row. A null or empty result skips the loop, so nothing
            // is saved or imported.
            list = ReadDataBaseFile("selvenoJMB");
            if (list != null && list.Count > 0)
            {
                foreach (Hashtable item in list)
                {
                    // The wrapper's indexer hands back field text, which the code below parses or
                    // assigns directly to string properties.
                    SELVENO2000HashTable ht = new SELVENO2000HashTable(item);
                    CalibrationRecord precisionDialTask = new CalibrationRecord();
                    precisionDialTask.DataSource = CalRecordDataSource.PrecisionDialTask;
                    precisionDialTask.CalibrationInfo = new CalibrationInfo();
                    // DateTime.Parse throws on unreadable text. This call and those below it for
                    // verification and install dates are outside any try, so such an exception
                    // leaves the method and the remaining rows are not processed.
                    precisionDialTask.CalibrationInfo.CalibrationDate = DateTime.Parse(ht[CSTJMB.vfdate].ToString());
                    precisionDialTask.CalibrationInfo.Temperature = ht[CSTJMB.vfenvironment_tempty];
                    precisionDialTask.CalibrationInfo.Humidity = ht[CSTJMB.vfenvironment_humidty];
                    // When the unit text contains 标准大气压, the pressure is multiplied by 101 before
                    // storing. For example "1.5" becomes 151.5 and is stored as "151.5". Any other
                    // unit keeps the row's pressure text unchanged.
                    if (ht[CSTJMB.vfenvironment_pressunit].ToString().Contains("标准大气压"))
                    {
                        double pressVal=double.Parse(ht[CSTJMB.vfenvironment_pressty]);
                        precisionDialTask.CalibrationInfo.Atmosphere = (pressVal * 101d).ToString();
                    }
                    else
                        precisionDialTask.CalibrationInfo.Atmosphere = ht[CSTJMB.vfenvironment_pressty];
                    // The atmosphere unit comes from the global setting rather than from the row,
                    // whichever branch produced the value above.
                    precisionDialTask.CalibrationInfo.AtmosphereUnit = Cal2.DataAccess.GlobalDAO.GetAtmosphereUnit();
                    precisionDialTask.CalibrationInfo.Verifier = ht[CSTJMB.print_person1];
                    precisionDialTask.CalibrationInfo.Auditor = ht[CSTJMB.print_person2];
                    precisionDialTask.CalibrationInfo.VerificationDate = DateTime.Parse(ht[CSTJMB.cstremark2]);
                    precisionDialTask.CalibrationInfo.WordsOfCertificate = ht[CSTJMB.cstcertremark];
                    precisionDialTask.CalibrationInfo.InstallDate = DateTime.Parse(ht[CSTJMB.setupstartdate]);
                    precisionDialTask.CalibrationInfo.InstallPerson = ht[CSTJMB.setupoperator];

                    #region 处理实验室信息

                    // Any failure in the lookup, the build or the save is swallowed, and the
                    // record then carries no LabInfo. The gauge handling below still runs.
                    try
                    {
                        // The lab is matched by customer name only. A lab that already exists is
                        // used as stored, without applying this row's address or contact fields.
                        CalibrationLabInfo labinfo = LaboratoryDAO.GetLabInfoByName(ht[CSTJMB.custname]);
                        if (labinfo == null)
                        {
                            labinfo = new CalibrationLabInfo();
                            labinfo.Name = ht[CSTJMB.custname];
                            labinfo.Address = ht[CSTJMB.cstaddress];
                            labinfo.CalPlace = ht[CSTJMB.cstregion];
                            labinfo.Telephone = ht[CSTJMB.custcontact];
                            labinfo.Contacts = ht[CSTJMB.custlinkman];
                            labinfo.Fax = ht[CSTJMB.cstemailadd];
                            labinfo.Email = ht[CSTJMB.cstemailhome];
                            labinfo.Website = ht[CSTJMB.cstname];
                            labinfo.ISOCertNo = ht[CSTJMB.iso_code];
                            labinfo.IsDefault = false;
                            // A lab created here is stored through Update and marked as not the
                            // default, then attached to the record just like a lab that was found.
                            LaboratoryDAO.Update(labinfo);
                        }

                        precisionDialTask.CalibrationInfo.LabInfo = labinfo;
                    }
                    catch { }
                    #endregion

                    #region 处理精密压力表信息
                    // The gauge is matched by its serial number. A device that is already
                    // registered is attached as stored, and none of the row's gauge fields are
                    // applied to it.
                    LabDevice dialGauge = LabDeviceDAO.GetLabDeviceByDeviceNo(ht[CSTJMB.cstserial]);//设备编号
                    // Any failure while building or saving a new gauge, such as a bad date or an
                    // unparsable interval unit, is swallowed. dialGauge is then reset to null so
                    // that an unsaved device is not attached.
                    try
                    {
                        if (dialGauge == null)
                        {
                            int iInter = 12;
                            // Strips the year, month and day characters to leave a bare number.
                            // For example "3年" becomes "3" and parses to 3, and "6月" becomes 6.
                            int.TryParse(ht[CSTJMB.cstcycltime].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out iInter);
                            CalibrationIntervalDateType dateType = CalibrationIntervalDateType.Months;
                            // The unit is chosen from the same text: 日 gives Days, else 年 gives
                            // Year, else Months. So "3年" ends as 3 Years, and "6月" as 6 Months.
                            if (ht[CSTJMB.cstcycltime].ToString().Contains("日"))
                                dateType = CalibrationIntervalDateType.Days;
                            else if (ht[CSTJMB.cstcycltime].ToString().Contains("年"))
                                dateType = CalibrationIntervalDateType.Year;
                            // The operator of the new device is the logged-in user of the running
                            // application, read through the IApp interface.
                            IApp app = Application.Current as IApp;
                            dialGauge = new LabDevice()
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                CalIntervalDateTypeObject = dateType,
                                CalIntervalValue = iInter,
                                Manufacturer = ht[CSTJMB.selveno_maker],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = ht[CSTJMB.cstname1],
                                IsCycleCal = true,
                                DeviceNo = ht[CSTJMB.cstserial],
                                Model = ht[CSTJMB.selveno_model],
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = app.LoginUser
                            };
                            // These assignments sit after the initializer but before Save. A parse
                            // failure in any of them skips the save and takes the catch below.
                            dialGauge.CertNo = ht[CSTJMB.cstcertno];
                            dialGauge.ManufactureDate = DateTime.Parse(ht[CSTJMB.cstp_date]);
                            dialGauge.CalDate = DateTime.Parse(ht[CSTJMB.cstcaldate]);
                            dialGauge.TraceabilityInstitution = ht[CSTJMB.torgan];
                            dialGauge.STDTraceabilityInstitution = ht[CSTJMB.tberloc1];
                            dialGauge.STDTraceabilityStandard = ht[CSTJMB.torgan1];
                            dialGauge.SocialPubSTDCertNo = ht[CSTJMB.vproof1];
                            // The range spec is built as "(start~end)unit". For example a start of
                            // 0, an end of 60 and MPa give "(0~60)MPa". The accuracy text is
                            // stored as read.
                            dialGauge.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", ht[CSTJMB.cstsstart], ht[CSTJMB.cstsend], ht[CSTJMB.cstsman]));
                            dialGauge.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", ht[CSTJMB.cstnxp]);
                            dialGauge.DueDate = DateTime.Parse(ht[CSTJMB.cstco_date]); //有效截止日期
                            // The save happens only for a newly built gauge. A gauge returned by
                            // the lookup is not saved again.
                            LabDeviceDAO.Save(dialGauge);
                        }
                      }
                    catch { dialGauge = null; }
                    // A new device list is created when a first gauge is present. The second
                    // gauge is added to this same list, which is created for it if still missing.
                    if (dialGauge != null)
                    {
                        precisionDialTask.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        precisionDialTask.CalibrationInfo.CalibrationDeviceList.Add(dialGauge);
                    }
                    #endregion

                    #region 处理精密压力表信息2

                    // The second gauge is handled only when its name field has text. An empty or
                    // missing name skips the lookup entirely.
                    if (!string.IsNullOrEmpty(ht[CSTJMB.cstname2]))
                    {
                        // The second gauge is matched by the ctrlser field and built from the
                        // ctrl- and "1/2"-suffixed fields. The steps mirror the first gauge's,
                        // including the interval parsing and the reset to null on failure.
                        LabDevice dialGauge2 = LabDeviceDAO.GetLabDeviceByDeviceNo(ht[CSTJMB.ctrlser]);
                        try
                        {
                            if (dialGauge2 == null)
                            {
                                int iInter = 12;
                                // Same stripping as for the first gauge, applied to the second
                                // gauge's own cycle text in cstcycltime1.
                                int.TryParse(ht[CSTJMB.cstcycltime1].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out iInter);
                                CalibrationIntervalDateType dateType = CalibrationIntervalDateType.Months;
                                if (ht[CSTJMB.cstcycltime1].ToString().Contains("日"))
                                    dateType = CalibrationIntervalDateType.Days;
                                else if (ht[CSTJMB.cstcycltime1].ToString().Contains("年"))
                                    dateType = CalibrationIntervalDateType.Year;
                                IApp app = Application.Current as IApp;
                                dialGauge2 = new LabDevice()
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                    CalIntervalDateTypeObject = dateType,
                                    CalIntervalValue = iInter,
                                    Manufacturer = ht[CSTJMB.ctrlmake],
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = ht[CSTJMB.cstname2],
                                    IsCycleCal = true,
                                    DeviceNo = ht[CSTJMB.ctrlser],
                                    Model = ht[CSTJMB.ctrlmodel],
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1",
                                    Remark = "",
                                    Operator = app.LoginUser
                                };
                                dialGauge2.CertNo = ht[CSTJMB.cstcertno1];
                                dialGauge2.ManufactureDate = DateTime.Parse(ht[CSTJMB.ctrldate]);
                                dialGauge2.CalDate = DateTime.Parse(ht[CSTJMB.cstcaldate1]);
                                dialGauge2.TraceabilityInstitution = ht[CSTJMB.torgan11];
                                dialGauge2.STDTraceabilityInstitution = ht[CSTJMB.tberloc2];
                                dialGauge2.STDTraceabilityStandard = ht[CSTJMB.torgan2];
                                dialGauge2.SocialPubSTDCertNo = ht[CSTJMB.vproof2];
                                // Same "(start~end)unit" format as for the first gauge, fed from
                                // the ctrl_sstart, ctrl_send and ctrl_sman fields.
                                dialGauge2.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", ht[CSTJMB.ctrl_sstart], ht[CSTJMB.ctrl_send], ht[CSTJMB.ctrl_sman]));
                                dialGauge2.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", ht[CSTJMB.ctrl_nxp]);
                                dialGauge2.DueDate = DateTime.Parse(ht[CSTJMB.ctrl_co_date]); //有效截止日期
                                // Saved only when newly built. An existing device with this number
                                // is reused as it is stored.
                                LabDeviceDAO.Save(dialGauge2);
                            }
                        }
                        catch { dialGauge2 = null; }
                        // A second gauge that failed to build or save is left out. The list then
                        // holds only the first gauge, or stays null if neither gauge was obtained.
                        if (dialGauge2 != null)
                        {
                            // The list can still be null here when the first gauge was not
                            // obtained. In that case the second gauge becomes the only entry.
                            if (precisionDialTask.CalibrationInfo.CalibrationDeviceList == null)
                                precisionDialTask.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            precisionDialTask.CalibrationInfo.CalibrationDeviceList.Add(dialGauge2);
                        }
                    }
                    #endregion

                    // Called once per row, after the lab and the gauges are stored, with both the
                    // wrapped row and the assembled record.
                    ImportPrecisionDialTask(ht, precisionDialTask);
                }

            }

        }
    }
}
