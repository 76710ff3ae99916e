/*
 * Imports calibration records for SELVENO-700S switch gauges from the rows that ReadDataBaseFile
 * returns for "selvenoYLK", building one CalibrationRecord per row. For each row it fills the
 * record's calibration info, such as dates, ambient conditions and people. It then finds the
 * laboratory by name, or creates it. It also finds up to two lab devices by device number, or
 * creates them: the main device and, when the row names one, a standard device. New laboratories
 * and devices are persisted through LaboratoryDAO and LabDeviceDAO before they are attached, and
 * each finished record is handed to ImportSwitchTask together with its wrapped row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Cal2.DataAccess.DataClass;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// 首页
    /// </summary>
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        // The field numbers of a SELVENO-700S switch record (its keys are these numbers as text):
        // the ones the data-program base's import (118, SWHomePageViewModel_WH_Run) reads for the same fields.
        private const int fdLabName = 5;
        private const int fdName = 43;
        private const int fdAudit = 44;
        /// <summary>
        /// fdCalibrationDate gives the record's own calibration date, while fdCalibrationDate1
        /// (308) and fdStdCalCalibrationDate1 (345) give the calibration dates stored on newly
        /// created lab devices.
        /// </summary>
        private const int fdCalibrationDate = 46;
        private const int fdLabTelePhone = 49;
        private const int fdLabContacts = 50;
        private const int fdDeviceName = 54;
        private const int fdModel = 55;
        private const int fdCertNo = 58;
        private const int fdDeviceCode = 59;
        private const int fdAtmospherePressureUnit = 66;
        private const int fdInstallPerson = 147;
        private const int fdInstallDate = 149;
        private const int fdConclusion = 201;
        private const int fdHumidity = 203;
        private const int fdTemperature = 204;
        private const int fdAtmospherePressure = 205;
        private const int fdAuditDate = 208;
        private const int fdLabFax = 250;
        private const int fdLabEmail = 252;
        private const int fdLabWebsite = 253;
        private const int fdLabISOCertNo = 255;
        private const int fdLabAddress = 258;
        private const int fdLabCalPlace = 259;
        /// <summary>
        /// Fields 300-315 describe the main device, and fields 337-352 hold the same items for the
        /// standard device at an offset of 37: manufacturer 300 maps to 337 and due date 309 maps
        /// to 346. The standard device's name, model, certificate number and device number sit at
        /// 330, 331, 334 and 335.
        /// </summary>
        private const int fdManufacturer = 300;
        private const int fdDeviceManufactureDate = 301;
        private const int fdTechnicalSpecificationValue1 = 303;
        private const int fdTechnicalSpecificationValue2 = 304;
        private const int fdTechnicalSpecificationUnit = 305;
        /// <summary>
        /// fdCalIntervalSpace holds interval text that ends in a unit character; ReadSwitchTask
        /// splits it into a count and a CalibrationIntervalDateType.
        /// </summary>
        private const int fdCalIntervalSpace = 307;
        private const int fdCalibrationDate1 = 308;
        private const int fdDueDate = 309;
        private const int fdSocialPubSTDCertNo = 310;
        private const int fdTraceabilityInstitution = 312;
        private const int fdSTDTraceabilityInstitution = 313;
        private const int fdSTDTraceabilityStandard = 314;
        private const int fdTechnicalSpecificationAccuracy1 = 315;
        private const int fdStdCalDeviceName = 330;
        private const int fdStdCalModel = 331;
        private const int fdStdCalCertNo = 334;
        private const int fdStdCalDeviceCode = 335;
        private const int fdStdCalStdCalManufacturer = 337;
        private const int fdStdCalDeviceManufactureDate = 338;
        private const int fdStdCalTechnicalSpecificationValue1 = 340;
        private const int fdStdCalTechnicalSpecificationValue2 = 341;
        private const int fdStdCalTechnicalSpecificationUnit = 342;
        private const int fdStdCalIntervalSpace = 344;
        private const int fdStdCalCalibrationDate1 = 345;
        private const int fdStdCalDueDate = 346;
        private const int fdStdCalSocialPubSTDCertNo = 347;
        private const int fdStdCalTraceabilityInstitution = 349;
        private const int fdStdCalSTDTraceabilityInstitution = 350;
        private const int fdStdCalSTDTraceabilityStandard = 351;
        private const int fdStdCalTechnicalSpecificationAccuracy1 = 352;

        /// <summary>
        /// 读取CST700S机械式检定数据
        /// </summary>
        public void ReadSwitchTask()
        {
            List<Hashtable> SELVENOData = new List<Hashtable>();

            //获取所有的检定数据表格
            SELVENOData = ReadDataBaseFile("selvenoYLK");

            // Nothing is imported when the reader returns null or no rows. Otherwise rows are
            // handled in order, and each one ends either at the date check or at ImportSwitchTask.
            if (SELVENOData != null && SELVENOData.Count > 0)
            {
                foreach (var cstt in SELVENOData)
                {
                    // The wrapper gives int-keyed access to the row's fields, and this same
                    // wrapper, not the raw Hashtable, is later passed to ImportSwitchTask.
                    SELVENO2000HashTable selveno = new SELVENO2000HashTable(cstt);
                    CalibrationRecord cr = new CalibrationRecord();
                    // Every record built here is marked as coming from the calibrator and gets a
                    // fresh CalibrationInfo, which the following steps fill in.
                    cr.DataSource = CalRecordDataSource.Calibrator;
                    cr.CalibrationInfo = new CalibrationInfo();
                    // A row with a blank or malformed calibration date is skipped, so the rows
                    // after it are still imported.
                    DateTime calDate;
                    if (!DateTime.TryParse(selveno[fdCalibrationDate].ToString(), out calDate))
                        continue;
                    cr.CalibrationInfo.CalibrationDate = calDate;
                    // Temperature and humidity are copied as they appear in the row. The
                    // temperature unit is not read from the row; it is always the display text of
                    // the default ambient temperature unit.
                    cr.CalibrationInfo.Temperature = selveno[fdTemperature];
                    cr.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                    cr.CalibrationInfo.Humidity = selveno[fdHumidity];
                    // When the pressure unit text contains the standard-atmosphere wording, the
                    // pressure value is multiplied by 101 and stored as text. Any other unit
                    // leaves the value untouched.
                    if (selveno[fdAtmospherePressureUnit].ToString().Contains("标准大气压"))
                    {
                        // For example, if ICStringToDouble reads "2" as 2, the stored atmosphere
                        // becomes "202".
                        cr.CalibrationInfo.Atmosphere = (DataConverter.ICStringToDouble(selveno[fdAtmospherePressure]) * 101).ToString();
                    }
                    else
                    {
                        cr.CalibrationInfo.Atmosphere = selveno[fdAtmospherePressure];
                    }
                    // The pressure unit is always the one GlobalDAO supplies, whatever unit the
                    // row used, so values given in standard atmospheres are converted first.
                    cr.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                    cr.CalibrationInfo.Verifier = selveno[fdName];
                    cr.CalibrationInfo.Auditor = selveno[fdAudit];
                    // Audit and install dates are optional: a value that fails to parse leaves the
                    // matching property unset instead of skipping the row. parsedDate is reused
                    // for both dates.
                    DateTime parsedDate;
                    if (DateTime.TryParse(selveno[fdAuditDate], out parsedDate))
                        cr.CalibrationInfo.VerificationDate = parsedDate;
                    cr.CalibrationInfo.WordsOfCertificate = selveno[fdConclusion];
                    if (DateTime.TryParse(selveno[fdInstallDate], out parsedDate))
                        cr.CalibrationInfo.InstallDate = parsedDate;
                    cr.CalibrationInfo.InstallPerson = selveno[fdInstallPerson];

                    //labInfo
                    LabDevice newLaborDevice;



                    CalibrationLabInfo labInfo;
                    // Any exception in the lookup or the save is swallowed, so the record goes on
                    // to be imported without LabInfo being assigned here.
                    try
                    {

                        // The laboratory is looked up by the row's lab name. A missing one is
                        // built from the row's lab fields, marked as not the default and saved
                        // through LaboratoryDAO.Update before it is attached.
                        labInfo = LaboratoryDAO.GetLabInfoByName(selveno[fdLabName]);
                        if (labInfo == null)
                        {
                            labInfo = new CalibrationLabInfo();
                            labInfo.Name = selveno[fdLabName];
                            labInfo.Address = selveno[fdLabAddress];
                            labInfo.CalPlace = selveno[fdLabCalPlace];
                            labInfo.Telephone = selveno[fdLabTelePhone];
                            labInfo.Contacts = selveno[fdLabContacts];
                            labInfo.Fax = selveno[fdLabFax];
                            labInfo.Email = selveno[fdLabEmail];
                            labInfo.Website = selveno[fdLabWebsite];
                            labInfo.ISOCertNo = selveno[fdLabISOCertNo];
                            labInfo.IsDefault = false;
                            LaboratoryDAO.Update(labInfo);
                        }


                        cr.CalibrationInfo.LabInfo = labInfo;


                    }
                    catch
                    {
                    }



                    //设备信息
                    newLaborDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(selveno[fdDeviceCode]);
                    // The main device is found by the row's device number. An existing device is
                    // used as it is, without being updated from the row; only a missing device is
                    // built and saved in this block.
                    try
                    {
                        if (newLaborDevice == null)
                        {
                            int value = 12;
                            // The year, month and day characters in the interval text are turned
                            // into spaces, and the result is trimmed before parsing, so "2年" gives
                            // 2 and "6月" gives 6. Text that still fails to parse, such as an empty
                            // value, falls back to 12.
                            if (!int.TryParse(selveno[fdCalIntervalSpace].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out value))
                                value = 12;
                            CalibrationIntervalDateType ds = CalibrationIntervalDateType.Months;
                            // The unit defaults to months. The day character is checked before the
                            // year character, so text containing both counts as days. With the
                            // fallback, an empty interval becomes 12 months.
                            if (selveno[fdCalIntervalSpace].ToString().Contains("日"))
                                ds = CalibrationIntervalDateType.Days;
                            else if (selveno[fdCalIntervalSpace].ToString().Contains("年"))
                                ds = CalibrationIntervalDateType.Year;
                            // The operator recorded on a new device is the login user of the
                            // current application, reached through IApp.
                            IApp currentApp = Application.Current as IApp;
                            // Both device branches use the same fixed SystemDeviceID and
                            // NewCategoryID "1". They mark the device as cyclically calibrated and
                            // stamp both the create and update times with the current time.
                            newLaborDevice = new LabDevice()
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                CalIntervalDateTypeObject = ds,
                                CalIntervalValue = value,
                                Manufacturer = selveno[fdManufacturer],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = selveno[fdDeviceName],
                                IsCycleCal = true,
                                DeviceNo = selveno[fdDeviceCode],
                                Model = selveno[fdModel],
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = currentApp.LoginUser
                            };
                            newLaborDevice.CertNo = selveno[fdCertNo];
                            // DateTime.Parse throws on a blank or malformed date, unlike the
                            // TryParse calls used for the record. The catch below then sets the
                            // device to null, so a bad manufacture, calibration or due date leaves
                            // the record without this device.
                            newLaborDevice.ManufactureDate = DateTime.Parse(selveno[fdDeviceManufactureDate]);
                            newLaborDevice.CalDate = DateTime.Parse(selveno[fdCalibrationDate1]);


                            newLaborDevice.TraceabilityInstitution = selveno[fdTraceabilityInstitution];
                            newLaborDevice.STDTraceabilityInstitution = selveno[fdSTDTraceabilityInstitution];

                            newLaborDevice.STDTraceabilityStandard = selveno[fdSTDTraceabilityStandard];
                            newLaborDevice.SocialPubSTDCertNo = selveno[fdSocialPubSTDCertNo];

                            // The pressure range is stored as text in the form (low~high)unit; for
                            // example, 0, 1.6 and MPa give "(0~1.6)MPa".
                            newLaborDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE",
                             string.Format("({0}~{1}){2}", selveno[fdTechnicalSpecificationValue1], selveno[fdTechnicalSpecificationValue2], selveno[fdTechnicalSpecificationUnit]));
                            newLaborDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY",
                                selveno[fdTechnicalSpecificationAccuracy1]);
                            // BuildXml runs after both indicators are set, so the serialized
                            // specification holds both the range and the accuracy. It replaces the
                            // empty TechnicalSpecification given in the initializer.
                            newLaborDevice.TechnicalSpecification = newLaborDevice.TechnicalIndicatorManager.BuildXml();
                            newLaborDevice.DueDate = DateTime.Parse(selveno[fdDueDate]);

                            // Save comes last, after the due date is parsed, so a device whose
                            // parsing fails anywhere above is never written.
                            LabDeviceDAO.Save(newLaborDevice);
                        }
                    }
                    catch
                    {
                        // Any failure while building or saving discards the device for this record
                        // only; the row itself is still imported.
                        newLaborDevice = null;
                    }

                    if (newLaborDevice != null)
                    {
                        // When the main device is present, it always starts a new device list, so
                        // it is the first entry.
                        cr.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        cr.CalibrationInfo.CalibrationDeviceList.Add(newLaborDevice);
                    }



                    // The standard device is handled only when the row names one. It is found by
                    // its own device number and, if missing, built the same way as the main
                    // device, from the 330-352 fields.
                    if (!string.IsNullOrEmpty(selveno[fdStdCalDeviceName]))
                    {
                        //获取有无此设备
                        LabDevice newStdLaborDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(selveno[fdStdCalDeviceCode]);


                        // As with the main device, a parse or save failure here sets the standard
                        // device to null rather than stopping the import.
                        try
                        {
                            if (newStdLaborDevice == null)
                            {
                                int value = 12;
                                if (!int.TryParse(selveno[fdStdCalIntervalSpace].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out value))
                                    value = 12;
                                CalibrationIntervalDateType ds = CalibrationIntervalDateType.Months;
                                if (selveno[fdStdCalIntervalSpace].ToString().Contains("日"))
                                    ds = CalibrationIntervalDateType.Days;
                                else if (selveno[fdStdCalIntervalSpace].ToString().Contains("年"))
                                    ds = CalibrationIntervalDateType.Year;
                                IApp currentApp = Application.Current as IApp;
                                newStdLaborDevice = new LabDevice()
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                    CalIntervalDateTypeObject = ds,
                                    CalIntervalValue = value,
                                    Manufacturer = selveno[fdStdCalStdCalManufacturer],
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = selveno[fdStdCalDeviceName],
                                    IsCycleCal = true,
                                    DeviceNo = selveno[fdStdCalDeviceCode],
                                    Model = selveno[fdStdCalModel],
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1",
                                    Remark = "",
                                    Operator = currentApp.LoginUser
                                };
                                newStdLaborDevice.CertNo = selveno[fdStdCalCertNo];
                                newStdLaborDevice.ManufactureDate = DateTime.Parse(selveno[fdStdCalDeviceManufactureDate]);
                                newStdLaborDevice.CalDate = DateTime.Parse(selveno[fdStdCalCalibrationDate1]);


                                newStdLaborDevice.TraceabilityInstitution = selveno[fdStdCalTraceabilityInstitution];
                                newStdLaborDevice.STDTraceabilityInstitution = selveno[fdStdCalSTDTraceabilityInstitution];

                                newStdLaborDevice.STDTraceabilityStandard = selveno[fdStdCalSTDTraceabilityStandard];
                                newStdLaborDevice.SocialPubSTDCertNo = selveno[fdStdCalSocialPubSTDCertNo];

                                newStdLaborDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE",
                                  string.Format("({0}~{1}){2}", selveno[fdStdCalTechnicalSpecificationValue1], selveno[fdStdCalTechnicalSpecificationValue2], selveno[fdStdCalTechnicalSpecificationUnit]));
                                newStdLaborDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY",
                                    selveno[fdStdCalTechnicalSpecificationAccuracy1]);
                                newStdLaborDevice.TechnicalSpecification = newStdLaborDevice.TechnicalIndicatorManager.BuildXml();


                                // The standard device's due date is parsed just before saving, so
                                // a bad value here also prevents the save.
                                newStdLaborDevice.DueDate = DateTime.Parse(selveno[fdStdCalDueDate]);
                                LabDeviceDAO.Save(newStdLaborDevice);
                            }


                        }
                        catch
                        {
                            newStdLaborDevice = null;
                        }




                        if (newStdLaborDevice != null)
                        {
                            // The list exists only if the main device was attached; otherwise it
                            // is created here, and the standard device becomes the only entry.
                            if (cr.CalibrationInfo.CalibrationDeviceList == null)
                                cr.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            cr.CalibrationInfo.CalibrationDeviceList.Add(newStdLaborDevice);
                        }
                    }


                    // ImportSwitchTask receives the row and the filled record for every row that
                    // passed the date check, whether or not the laboratory or the devices were
                    // attached.
                    ImportSwitchTask(selveno, cr);
                }
            }


        }
    }
}
