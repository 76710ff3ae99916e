/*
 * Builds calibration records from tasks read off a connected pressure calibrator and saves them,
 * together with the instruments under test. InliCommonRecord replaces the shared calibrationRecord
 * field with lab, environment and standard-device data. InitCalibrationRecordCommonPart then fills
 * that field's pressure-gauge UUT details, calibration interval, configuration and accuracy, using
 * GetUUTDetailInfo to copy matching UUT data from the database. SaveForDataCenter computes results
 * on the same field and persists it. ImportDUT separately fetches one instrument from the device
 * and stores it as a UUT, and ImportErrorMessage reports preparation failures to the user and the
 * log.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Selbera.Comm.Devices.DPC2;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Fetches the instrument for dut.DeviceID from the device and saves it as a UUT, returning
        /// true only when UUTDAO.Save reports success; any earlier failure yields false.
        /// </summary>
        private bool ImportDUT(APC2DataBase dut)
        {
            Selbera.Comm.Devices.iResponse<Selbera.Comm.Devices.DPC2.DIInstrument> iresponse = null;
            // Counts thrown exceptions; the loop allows at most three attempts.
            int importDUTErrorCount = 0;

            do
            {
                try
                {
                    // A call that returns without throwing ends the loop at the break below,
                    // whether or not the response is correct.
                    iresponse = this.APC2deviceInstance.GetTaskInstrument(dut.DeviceID);
                }
                catch (Exception e)
                {
                    importDUTErrorCount++;
                    // Only the third consecutive failure is logged. For example, throw, throw,
                    // throw gives counts 1, 2, 3: the first two are silent, the third logs, and
                    // the while condition then stops the loop.
                    if (importDUTErrorCount > 2)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                    // In a do-while, continue jumps to the condition check, so a retry happens
                    // only while fewer than three failures have been counted.
                    continue;
                }
                break;
            } while (importDUTErrorCount < 3);

            // Still null here only when all three attempts threw.
            if (iresponse == null)
            {
                return false;
            }
            if (!iresponse.IsCorrect)
            {
                // A response that arrived but is flagged incorrect is logged with its full
                // content, prefixed by ImportShowDetail.
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + iresponse.GetContent(true, true)));
                return false;
            }
            Boolean IsAdd = false;
            // DIInstrumentToUUT reports through IsAdd whether the UUT must be inserted rather than
            // updated, and Save uses that flag.
            Cal2.DomainModel.UUT instr = this.DIInstrumentToUUT(iresponse.Result, out IsAdd);
            if (instr != null)
            {
                return UUTDAO.Save(instr, IsAdd);
            }
            return false;
        }

        /// <summary>
        /// Replaces calibrationRecord with a new record for this task and makes sure the calibrator
        /// and its control module exist as lab devices, creating and saving them when the lookup
        /// finds none.
        /// </summary>
        private void InliCommonRecord(ScanedTask task)
        {
            // The lab info comes from the default laboratory of the logged-in user, looked up by
            // NewUserID.
            CalibrationLabInfo info = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // The calibration date is the task's execution time. Verification and received dates
            // start empty, and IsCalibratorImportingData marks the record as coming from this
            // import path.
            this.calibrationRecord = new Cal2.DomainModel.Calibration.CalibrationRecord()
            {
                DataSource = CalRecordDataSource.Calibrator,
                CalibrationInfo = new Cal2.DomainModel.Calibration.CalibrationInfo()
                {
                    Atmosphere = GlobalDAO.GetAtmosphereValue(),
                    AtmosphereUnit = GlobalDAO.GetAtmosphereUnit(),
                    Verifier = GlobalParam.Instance.LoginUser.UserName,
                    CalibrationDate = task.ExecuteDateTime,
                    VerificationDate = null,
                    ReceivedDate = null,
                    LabInfo = info
                },
                IsCalibratorImportingData = true
            };

            LabDevice calibratorDevice = null;
            LabDevice controllDevice = null;
            try
            {
                IApp app = System.Windows.Application.Current as IApp;
                // These three strings are shared by both device-creation blocks below, so a field
                // the control module's configuration leaves empty keeps the value set for the
                // calibrator.
                String Manufacturer = "";
                String Model = "";
                String DeviceName = "";
                string CtrlSN = "";

                // The calibrator is identified by this.SN, the serial of the connected device.
                calibratorDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(this.SN);
                if (calibratorDevice == null)
                {
                    // When the device is unknown, its name, model and manufacturer are taken from
                    // this configurable-device entry, if present; otherwise the empty defaults
                    // stay.
                    ConfigurableDevice ConfigureObj = DeviceDAO.GetSpecifyDevice("9303E02FB3844044B17C567CDA95B2F5");
                    if (ConfigureObj != null)
                    {
                        if (!string.IsNullOrEmpty(ConfigureObj.DeviceName)) DeviceName =ConfigureObj.DeviceName;
                        if (!string.IsNullOrEmpty(ConfigureObj.DeviceModel))   Model =ConfigureObj.DeviceModel;
                        if (!string.IsNullOrEmpty(ConfigureObj.Manufacturer))   Manufacturer =ConfigureObj.Manufacturer;
                    }
                    // New devices get a 12-month cyclic calibration interval and are saved
                    // immediately, so later imports with the same serial find them instead of
                    // creating duplicates.
                    calibratorDevice = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID="9303E02FB3844044B17C567CDA95B2F5",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = Manufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        DeviceName = DeviceName,
                        IsCycleCal = true,
                        DeviceNo = this.SN,
                        Model =Model,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser
                    };
                    LabDeviceDAO.Save(calibratorDevice);
                }

                // The control module serial is taken from the first input standard of the task's
                // default result. Count() guards the [0] index.
                if (task.DefaultResultInfo.InputStandards.Count() > 0)
                    CtrlSN = task.DefaultResultInfo.InputStandards[0].ModuleSN;

                // With no serial the lookup is skipped, controllDevice stays null, and a new
                // device with an empty DeviceNo is created below.
                if (!string.IsNullOrEmpty(CtrlSN))
                    controllDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(CtrlSN);

                if (controllDevice == null)
                {
                    ConfigurableDevice ConfigureObj = DeviceDAO.GetSpecifyDevice("58F21A57C1F748F9A6AD133A2FBD8472");
                    if (ConfigureObj != null)
                    {
                        if (!string.IsNullOrEmpty(ConfigureObj.DeviceName)) DeviceName = ConfigureObj.DeviceName;
                        if (!string.IsNullOrEmpty(ConfigureObj.DeviceModel)) Model = ConfigureObj.DeviceModel;
                        if (!string.IsNullOrEmpty(ConfigureObj.Manufacturer)) Manufacturer = ConfigureObj.Manufacturer;
                    }
                    controllDevice = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "58F21A57C1F748F9A6AD133A2FBD8472",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = Manufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        DeviceName = DeviceName,
                        IsCycleCal = true,
                        DeviceNo = CtrlSN,
                        Model = Model,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser
                    };
                    LabDeviceDAO.Save(controllDevice);
                }
            }
            catch(Exception ExObj)
            {
                // A failure while looking up or creating devices is shown and logged, but the
                // method carries on, and whatever devices were obtained go into the list below.
                ImportErrorMessage(ExObj, task.Instrument.Name);
            }

            // The list holds the calibrator first and the control module second.
            calibrationRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice> 
            {
                calibratorDevice,
                controllDevice
            };

            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // Business type defaults to calibration and switches to verification only for the one
            // company value tested here.
            if (ACalProductInfo.Company == CompanyName.TELVITEC)
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            }

            // RecordID, record number and certificate number are copied from the task only when it
            // has a default result; otherwise RecordNo stays empty and
            // InitCalibrationRecordCommonPart generates one.
            if (task.DefaultResultInfo != null)
            {
                calibrationRecord.RecordID = task.ID;
                calibrationRecord.CalibrationInfo.RecordNo = task.RecordNo;
                calibrationRecord.CalibrationInfo.CertificateNo = task.CertificateNo;
            }
        }

        /// <summary>
        /// Builds the localized message on the calling thread, shows it through DispatcherInvoke so
        /// the message box runs on the UI thread, then logs the exception.
        /// </summary>
        private void ImportErrorMessage(Exception ex, string instrumentName)
        {
            String info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            // The message reads as the instrument name, a space, then the localized import-failure
            // text.
            String message = string.Format("{0} {1}", instrumentName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
            this.DispatcherInvoke(() =>
            {
                ACalMessageBox.ShowInfo(info, message);
            });
            Cal2Logger.Instance.Exception(ex);
        }
        /// <summary>
        /// Puts taskName into the UUTInfo field that TaskNameChoose selects. It then looks for an
        /// existing, non-deleted UUT of the same type with that field value and copies its other
        /// details into UUTInfo. The same record object is returned, modified in place. tempUUT is
        /// set only when a match is found and otherwise keeps whatever the caller passed. A null
        /// taskName leaves everything unchanged.
        /// </summary>
        private CalibrationRecord GetUUTDetailInfo(CalibrationRecord calibrationRecord, string taskName, ref Cal2.DomainModel.UUT tempUUT)
        {
            // A fresh context is created for each call, so its Local collection contains only what
            // the query below loads.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Value 10 matches on ConsignationNo, 30 on SampleNo, 40 on ReserveNoOne, 50 on
                // ReserveNoTwo, and any other value on FactoryNo.
                if (TaskNameChoose == 10)
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ConsignationNo = taskName;
                        // IsDelete != true also lets through rows whose IsDelete is null. Customer
                        // is included because the context is disposed before the caller uses the
                        // entity. The results are ordered by newest UpdateDate and loaded into
                        // Local.
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ConsignationNo == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            // The first loaded entity is used. Every field except the matched one
                            // is copied, since the matched field already holds taskName.
                            Cal2.DomainModel.UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            // ManufactureDate is only overwritten when the stored UUT has one, so
                            // an existing value survives a null.
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value; ;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            // The entity is handed back so the caller can read its calibration
                            // interval.
                            tempUUT = uut;
                        }
                    }
                }
                else if (TaskNameChoose == 30)
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.SampleNo = taskName;
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.SampleNo == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            Cal2.DomainModel.UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value; ;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
                else if (TaskNameChoose == 40)
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ReserveNoOne = taskName;
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ReserveNoOne == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            Cal2.DomainModel.UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value; ;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
                else if (TaskNameChoose == 50)
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ReserveNoTwo = taskName;
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ReserveNoTwo == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            Cal2.DomainModel.UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value; ;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
                else
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.FactoryNo = taskName;
                        // This branch filters on UUTInfo.FactoryNo, which was just set to
                        // taskName, so it matches the same value as the other branches.
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.FactoryNo == calibrationRecord.UUTInfo.FactoryNo).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            Cal2.DomainModel.UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value; ;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
            }
            return calibrationRecord;
        }

        /// <summary>
        /// Fills the pressure-gauge parts of calibrationRecord from the task's instrument. It
        /// expects InliCommonRecord to have created the record, and expects UUTInfo to already be a
        /// PressureGaugeInfo with its UUTType set, because every access goes through an as-cast and
        /// reads UUTInfo.UUTType.
        /// </summary>
        private void InitCalibrationRecordCommonPart(ScanedTask task)
        {
            Cal2.DomainModel.UUT uut = null;
            // Assumes the task's instrument is a pressure instrument. The accuracy percentage
            // comes from its first error entry only.
            DIPressureInstrument result = task.Instrument as DIPressureInstrument;
            double percent = this.GetTolerance(result.TError.Errors[0]);
            // With IsNotSearchUUT the serial becomes the factory number and no database lookup
            // happens, so uut stays null and the interval falls back to the period definition.
            if (IsNotSearchUUT)
                calibrationRecord.UUTInfo.FactoryNo = result.SN;
            else
                GetUUTDetailInfo(calibrationRecord, result.SN, ref uut);

            // Gauge, absolute and differential map to G, A and D; any other type is treated as
            // gauge.
            switch (result.PType)
            {
                case DIPressureType.Gauge:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.G;
                    break;
                case DIPressureType.Absolute:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.A;
                    break;
                case DIPressureType.Differential:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.D;
                    break;
                default:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.G;
                    break;
            }
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // The stored UUT's interval is used only when both its value and its date type are
            // set. Otherwise the defined calibrating period for this UUT info applies, and when
            // none is found the interval stays as it was.
            if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval == null ? null : (int)uut.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType == null ? null : (int)uut.CalIntervalDateType;
            }
            else
            {
                CalibratingPeriodDefinition period = CalibratingPeriodDAO.GetData(this.calibrationRecord.UUTInfo);
                if (period != null)
                {
                    this.calibrationRecord.CalibrationInfo.CalIntervalValue = period.Value;
                    this.calibrationRecord.CalibrationInfo.CalIntervalDateType = period.DateType.ID;
                }
            }

            // This overwrites any customer name copied by GetUUTDetailInfo with the instrument's
            // owner field.
            calibrationRecord.UUTInfo.Customer = result.Owner;
            calibrationRecord.CalibrationInfo.Remark = result.Note;

            // The default profile for the UUT type must be loaded before the two initialisation
            // calls, which both work on it; its item list is read only after they have run.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>()
            {
                calibrationRecord.UUTConfiguration
            });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>()
            {
                calibrationRecord.UUTConfiguration
            });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy = new Cal2.MetrologyBase.PressureAccuracy();
            // JJG profiles use a verification-level accuracy; all other standards use full span.
            if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
            {
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel;
            }
            else
            {
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.Type = Cal2.MetrologyBase.AccuracyType.FullSpan;
            }
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(percent, 7);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.ToString();

            // A record number copied from the task is kept; SetRecordNo is called only when none
            // was given.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }

            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            // The first industry norm supplies the record's norm code and name, and every norm is
            // also copied into a serializable list. With no norms, these fields are left
            // untouched.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm i in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm s = new SerializableIndustryNorm(i);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(s);
                }
            }
            // JJG calibration mode is on exactly when the task carries an as-left result.
            if (task.AsLeftResultInfo != null)
                calibrationRecord.JJGCalibrationMode = true;
            else
                calibrationRecord.JJGCalibrationMode = false;
        }

        /// <summary>
        /// Appends accuracy to the caller's list, which is therefore changed, and stores the whole
        /// list as one colon-separated value under CustomAccuracyList and subType in the
        /// CalSettings section.
        /// </summary>
        private void SaveCustomAccuracy(ObservableCollection<double> CustomAccuracyList, double accuracy, string subType)
        {
            CustomAccuracyList.Add(accuracy);
            SystemSetDAO dao = new SystemSetDAO("", "CalSettings");
            dao.SetValue("", "CalSettings", "CustomAccuracyList", subType, CustomAccuracyList.ToArray().JoinWithIC(":"));
            dao.Save();
        }

        /// <summary>
        /// Computes test results for the current calibrationRecord, saves it, and records its
        /// number and count for the import summary. It optionally also saves the instrument as a
        /// UUT.
        /// </summary>
        private void SaveForDataCenter(DIInstrument dIInstrument, ref string importRecordNos)
        {
            if (calibrationRecord.AsFoundData != null)
            {
                // Each data set gets the record's UUTInfo before Calculate, since the calculation
                // runs against it.
                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                calibrationRecord.AsFoundData.Calculate();
                calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
            }
            if (calibrationRecord.AsLeftData != null)
            {
                // As-left is processed after as-found, so when both exist the as-left result
                // becomes the record's calibration result.
                calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                calibrationRecord.AsLeftData.Calculate();
                calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
            }

            CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
            // Each saved record adds its number in brackets followed by two spaces. For example,
            // after records R1 and R2 the text is "[R1]  [R2]  ".
            importRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            ImportTaskCount++;

            // Any exception while saving the instrument is swallowed, so the record above still
            // counts as imported.
            if (SaveDUTWhileSaveRecord)
            {
                try
                {
                    Boolean IsAdd = false;
                    Cal2.DomainModel.UUT uut = DIInstrumentToUUT(dIInstrument, out IsAdd);
                    if (uut != null)
                    {
                        UUTDAO.Save(uut, IsAdd);
                    }
                }
                catch
                {
                }
            }
        }
    }
}
