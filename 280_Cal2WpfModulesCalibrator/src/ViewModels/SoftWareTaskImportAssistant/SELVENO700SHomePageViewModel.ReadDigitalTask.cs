/*
 * Turns the selvenoYLJ table into calibration records, one row at a time, as part of the partial
 * home page view model. Each row is wrapped in SELVENO2000HashTable and read by fixed column
 * numbers. Per row, the steps run in order: dates and ambient values, people, then the lab, then
 * up to two standard devices, and last the hand-off to ImportDigitalTask. The lab and the devices
 * are looked up first and only created from the row's own columns when absent. Exceptions inside
 * the try blocks are swallowed, so the row is still imported with whatever parts succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        #region 数字表任务
        /// <summary>
        /// Reads every row of the selvenoYLJ table. For each row it builds a calibration record with
        /// ambient conditions, approvals, lab and standard devices. Labs and devices that are not
        /// yet registered are created along the way, and then the record is passed to
        /// ImportDigitalTask.
        /// </summary>
        public void ReadDigitalTask()
        {
            List<Hashtable> data = new List<Hashtable>();
            // The empty list is replaced by the read result. A null or empty result imports
            // nothing and returns quietly.
            data = ReadDataBaseFile("selvenoYLJ");
            if (data != null && data.Count > 0)
            {

                foreach (Hashtable datai in data)
                {
                    // The wrapper is indexed by integer column numbers. Everything below reads by
                    // those numbers, so a change in the table's column layout shifts every field.
                    SELVENO2000HashTable datax = new SELVENO2000HashTable(datai);
                    CalibrationRecord record = new CalibrationRecord();
                    #region 第一步：系统 START
                    // Marks each imported record as coming from the calibrator, whatever the row
                    // contains.
                    record.DataSource = CalRecordDataSource.Calibrator;
                    record.CalibrationInfo = new CalibrationInfo();
                    #region 校准日期
                    // A row with a blank or malformed calibration date is skipped, so the rows
                    // after it are still imported.
                    DateTime calDate, verDate, instDate;
                    // DateTime.TryParse uses the current culture, so the same date text can parse
                    // or fail depending on machine settings.
                    if (!DateTime.TryParse(datax[46].ToString(), out calDate))
                        continue;
                    record.CalibrationInfo.CalibrationDate = calDate;
                    #endregion
                    #region 温度
                    // Temperature is copied as-is from the row, but its unit is always the default
                    // ambient temperature unit, never a unit read from the row.
                    record.CalibrationInfo.Temperature
                        = datax[204];
                    record.CalibrationInfo.TemperatureUnit
                        = DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                    #endregion
                    #region 湿度
                    record.CalibrationInfo.Humidity
                        = datax[203];
                    #endregion
                    #region 压力
                    // When column 66 mentions 标准大气压, column 205 is converted to a number and
                    // multiplied by 101. For example, "1" becomes "101" and "0.98" becomes
                    // "98.98". Otherwise the text is copied unchanged.
                    if (datax[66].ToString().Contains("标准大气压"))
                        record.CalibrationInfo.Atmosphere
                            = (DataConverter.ICStringToDouble(datax[205]) * 101).ToString();
                    else
                        record.CalibrationInfo.Atmosphere
                            = datax[205];
                    #endregion
                    // The unit comes from a global setting in both branches above. The converted
                    // and the copied values are therefore labelled with the same unit.
                    record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                    record.CalibrationInfo.Verifier = datax[43];
                    record.CalibrationInfo.Auditor = datax[44];
                    // A blank or malformed verification or install date keeps its default.
                    if (DateTime.TryParse(datax[208].ToString(), out verDate))
                        record.CalibrationInfo.VerificationDate = verDate;
                    record.CalibrationInfo.WordsOfCertificate = datax[201];
                    if (DateTime.TryParse(datax[149].ToString(), out instDate))
                        record.CalibrationInfo.InstallDate = instDate;
                    record.CalibrationInfo.InstallPerson = datax[147];
                    LabDevice LabDiXing;
                    try
                    {
                        // The lab is matched by the name in column 5. A new lab gets its name and
                        // contact data from the same row and is marked non-default. It is stored
                        // with Update before being attached. Any exception here leaves LabInfo
                        // unset and the row continues.
                        CalibrationLabInfo labinfo = LaboratoryDAO.GetLabInfoByName(datax[5]);
                        if (labinfo == null)
                        {
                            labinfo = new CalibrationLabInfo();
                            labinfo.Name = datax[5];
                            labinfo.Address = datax[258];
                            labinfo.CalPlace = datax[259];
                            labinfo.Telephone = datax[49];
                            labinfo.Contacts = datax[50];
                            labinfo.Fax = datax[250];
                            labinfo.Email = datax[252];
                            labinfo.Website = datax[253];
                            labinfo.ISOCertNo = datax[255];
                            labinfo.IsDefault = false;
                            LaboratoryDAO.Update(labinfo);
                        }
                        record.CalibrationInfo.LabInfo = labinfo;
                    }
                    catch { }
                    // This lookup sits outside the try below, so an exception thrown by it leaves
                    // ReadDigitalTask entirely instead of only dropping this device.
                    LabDiXing
                        = LabDeviceDAO.GetLabDeviceByDeviceNo(datax[59]);
                    try
                    {


                        // A device already registered under this number is reused as found. None
                        // of the row's device columns are written to it.
                        if (LabDiXing == null)
                        {
                            // An unreadable interval falls back to 12.
                            int gcao = 12;

                            // int.TryParse writes 0 to gcao when it fails, so the explicit reset
                            // to 12 is what keeps the fallback. For example, "12月" becomes "12"
                            // and gives 12. "1年" gives 1. "半年" fails and gives 12.
                            if (!int.TryParse(datax[307].ToString()
                                .Replace('年', ' ')
                                .Replace('月', ' ')
                                .Replace('日', ' ').Trim(), out gcao))
                                gcao = 12;
                            CalibrationIntervalDateType ghuj = CalibrationIntervalDateType.Months;
                            // 日 is checked before 年, so text with both counts as days. Text with
                            // only 月, or no unit at all, stays as months. For example, "半年" yields
                            // 12 Year.
                            if (datax[307].ToString().Contains("日"))
                                ghuj = CalibrationIntervalDateType.Days;
                            else if (datax[307].ToString().Contains("年"))
                                ghuj = CalibrationIntervalDateType.Year;
                            // If the current application is not an IApp, app is null. Reading
                            // LoginUser then throws, which the catch turns into a null device.
                            IApp app = Application.Current as IApp;
                            // The device object is assigned before the dates below are parsed. If
                            // a later DateTime.Parse throws, the catch clears this unsaved object,
                            // so it is not added to the record.
                            LabDiXing = new LabDevice()
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                CalIntervalDateTypeObject = ghuj,
                                CalIntervalValue = gcao,
                                Manufacturer = datax[300],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = datax[54],
                                IsCycleCal = true,
                                DeviceNo = datax[59],
                                Model = datax[55],
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = app.LoginUser,

                            };
                            LabDiXing.CertNo = datax[58];
                            // DateTime.Parse throws on blank or malformed text, unlike the
                            // TryParse calls above. The manufacture, calibration and due dates
                            // must all parse before Save is reached.
                            LabDiXing.ManufactureDate
                                = DateTime.Parse(datax[301]);
                            LabDiXing.CalDate
                                = DateTime.Parse(datax[308]);
                            LabDiXing.TraceabilityInstitution
                                = (datax[312]);
                            LabDiXing.STDTraceabilityInstitution
                                = (datax[313]);
                            LabDiXing.STDTraceabilityStandard
                                = (datax[314]);
                            LabDiXing.SocialPubSTDCertNo
                                = (datax[310]);
                            // The range text is built as "(min~max)unit" from columns 303, 304 and
                            // 305. For example, 0, 60 and MPa give "(0~60)MPa".
                            LabDiXing.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"
                               , string.Format("({0}~{1}){2}", datax[303], datax[304], datax[305]));
                            LabDiXing.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", datax[315]);
                            // BuildXml runs after both indicators are set. Its result replaces the
                            // empty TechnicalSpecification from the initializer.
                            LabDiXing.TechnicalSpecification = LabDiXing.TechnicalIndicatorManager.BuildXml();
                            LabDiXing.DueDate
                                = DateTime.Parse(datax[309]);
                            LabDeviceDAO.Save(LabDiXing);
                        }
                    }
                    catch
                    {
                        LabDiXing = null;
                    }

                    if (LabDiXing != null)
                    {
                        // The list is created only when the first device exists. It replaces any
                        // list the record held before.
                        record.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                        record.CalibrationInfo.CalibrationDeviceList.Add(LabDiXing);
                    }
                    // The second device is only considered when its name column, 330, is
                    // non-empty. Its fields follow the same steps as the first device, but from
                    // columns 330 to 352.
                    if (!string.IsNullOrEmpty(datax[330]))
                    {
                        LabDevice LabWenYaZhu;
                        LabWenYaZhu
                            = LabDeviceDAO.GetLabDeviceByDeviceNo(datax[335]);

                        try
                        {

                            if (LabWenYaZhu == null)
                            {
                                // As with the first device, a failed parse falls back to 12.
                                int gcao = 12;

                                if (!int.TryParse(datax[344].ToString()
                                    .Replace('年', ' ')
                                    .Replace('月', ' ')
                                    .Replace('日', ' ').Trim(), out gcao))
                                    gcao = 12;
                                CalibrationIntervalDateType ghuj = CalibrationIntervalDateType.Months;
                                if (datax[344].ToString().Contains("日"))
                                    ghuj = CalibrationIntervalDateType.Days;
                                else if (datax[344].ToString().Contains("年"))
                                    ghuj = CalibrationIntervalDateType.Year;
                                IApp app = Application.Current as IApp;
                                // It uses the same SystemDeviceID, NewCategoryID and defaults as
                                // the first device.
                                LabWenYaZhu =
                                    new LabDevice()
                                    {
                                        IsDelete = false,
                                        SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                        CalIntervalDateTypeObject = ghuj,
                                        CalIntervalValue = gcao,
                                        Manufacturer = datax[337],
                                        CreateDate = DateTime.Now,
                                        UpdateDate = DateTime.Now,
                                        DeviceName = datax[330],
                                        IsCycleCal = true,
                                        DeviceNo = datax[335],
                                        Model = datax[331],
                                        TechnicalSpecification = "",
                                        NewCategoryID = "1",
                                        Remark = "",
                                        Operator = app.LoginUser
                                    };
                                LabWenYaZhu.CertNo = datax[334];
                                LabWenYaZhu.ManufactureDate
                                    = DateTime.Parse(datax[338]);
                                LabWenYaZhu.CalDate
                                    = DateTime.Parse(datax[345]);
                                LabWenYaZhu.TraceabilityInstitution
                                    = (datax[349]);
                                LabWenYaZhu.STDTraceabilityInstitution
                                    = (datax[350]);
                                LabWenYaZhu.STDTraceabilityStandard
                                    = (datax[351]);
                                LabWenYaZhu.SocialPubSTDCertNo
                                    = (datax[347]);
                                LabWenYaZhu.TechnicalIndicatorManager.SetTextTechnicalSpecification(
                                    "IPressureGauge"
                                    , "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"
                                        , string.Format("({0}~{1}){2}", datax[340], datax[341], datax[342]));
                                LabWenYaZhu.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge",
                                    "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", datax[352]);
                                LabWenYaZhu.TechnicalSpecification = LabWenYaZhu.TechnicalIndicatorManager.BuildXml();
                                // Here too, DueDate is parsed after the XML is built. A bad due
                                // date skips Save and, through the catch, drops the device.
                                LabWenYaZhu.DueDate
                                    = DateTime.Parse(datax[346]);
                                LabDeviceDAO.Save(LabWenYaZhu);
                            }
                        }
                        catch
                        {
                            LabWenYaZhu = null;
                        }
                        if (LabWenYaZhu != null)
                        {
                            // The list is still null when the first device was absent or failed.
                            // It must be created here before the add.
                            if (record.CalibrationInfo.CalibrationDeviceList == null)
                                record.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                            record.CalibrationInfo.CalibrationDeviceList.Add(LabWenYaZhu);
                        }
                    }


                    #endregion 第一步：系统 END
                    // This call runs for every row whose calibration date parsed, even when the
                    // lab or both devices are missing. It receives the wrapped row as well, so it
                    // can read further columns.
                    ImportDigitalTask(datax, record);
                }
            }
        }
        #endregion

    }

}
