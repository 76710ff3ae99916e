/*
 * Imports data from another calibration program's SQLite database into this application's
 * customers, reference devices, units under test and calibration data. Import shows a settings
 * dialog modally. If that dialog's view model reports IsContinue, a background thread runs
 * ImportThreadFun. That method checks for the source database under the roaming application data
 * folder, then imports references if chosen and hands the unit and task-data choices to
 * ImportDUTAndData. It ends by showing the four result counts on the UI thread. Exit aborts that
 * thread before closing, and the static helpers turn source codes, strings and dates into domain
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel;
using Cal2.Util;
using System.Windows;
using System.IO;

using LorlaVex.ViewModels;
using Cal2.DataAccess.DataClass;

using System.Data.SQLite;
using System.Threading;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Cal2.DomainModel;
using Telveria.FW.DAO;
using Telveria.FW.Common;
using System.Data;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Telveria.FW.BaseDAO;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Telveria.FW.Machine.Base;

using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Helper;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2_EmbedToolViewModel_LorlaVex")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Pack URI of the loading image, built in the constructor from the company name and
        /// exposed through SoftwarePicture.
        /// </summary>
        string _SoftwarePicture;
        /// <summary>
        /// Worker started by Import and stopped by Exit; it stays null until the first import runs,
        /// and each new import replaces it.
        /// </summary>
        Thread importThread;
        public TelveriaCalHomePageViewModel()
        {
            // The {0} placeholder receives the company enum's ToString() value, so each company
            // selects its own image file.
            string format = @"pack://application:,,,/ ACal;component/skin/Loading/{0}.jpg";
            CompanyName company = ACalProductInfo.Company;
            this._SoftwarePicture = string.Format(format, company.ToString());
            this._uiVisualizer = null;
            this._IsRunning = false;

            SettingViewModel = new CalMapACalSettingViewModel();
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            // The can-execute lambda reads SettingViewModel.CanImport each time the command is
            // queried, so SettingViewModel has to be assigned before this line.
            ImportCommand = new DelegateCommand(Import, () =>
            {
                return SettingViewModel.CanImport;
            });
        }

        /// <summary>
        /// 导入客户
        /// </summary>
        public void ImportCustomers()
        {
            LorlaVex.DAO.Cal.tb_CustomerDataTable acal_tb_Customer = null;
            #region 连接Acal Customer数据库
            // The typed adapter gets its connection from SQLiteDataHelper and reads the whole
            // customer table; a null or empty result ends the method before anything is saved.
            using (LorlaVex.DAO.CalTableAdapters.tb_CustomerTableAdapter ta = new LorlaVex.DAO.CalTableAdapters.tb_CustomerTableAdapter())
            {
                ta.Connection = new SQLiteConnection(SQLiteDataHelper.GetConnectionString());
                acal_tb_Customer = ta.GetData();
                if (acal_tb_Customer == null || acal_tb_Customer.Count == 0) return;
            }
            #endregion

            // Existing customers are loaded once and the list is not updated inside the loop, so
            // the duplicate check compares only against customers that existed before this import.
            ObservableCollection<DomainModel.Customer> customerList = DataAccess.DataClass.CustomerDAO.GetData();
            foreach (var item in acal_tb_Customer)
            {
                string tagName = item.Tag;
                #region 如果已经存在
                if (customerList != null && customerList.Count > 0)
                {
                    // A source row is skipped when an existing customer's Name equals its Tag
                    // exactly, using ordinal, case-sensitive string equality.
                    if (customerList.Count(t => t.Name == tagName) > 0)
                    {
                        continue;
                    }
                }
                #endregion
                DomainModel.Customer entity = new DomainModel.Customer();
                entity.Name = item.Tag;
                entity.Address = item.Address;
                entity.Contacts = item.ContactPerson;
                entity.Fax = item.FaxNumber;
                entity.Remark = item.Description;
                entity.Operator = GlobalParam.Instance.LoginUserName;
                entity.IsDelete = false;
                try
                {
                    // DateTime.Parse throws on a null or unparseable string; the empty catch then
                    // leaves both dates at the new entity's defaults, and the row is still saved.
                    entity.CreateDate = entity.UpdateDate = DateTime.Parse(item.UpdateDateTime);
                }
                catch { }
                // A failed save is logged and the loop moves on, so one bad row does not stop the
                // remaining customers.
                try { 
                    DataAccess.DataClass.CustomerDAO.Save(entity);
                }catch(Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

            }
        }
        /// <summary>
        /// Turns a string or DateTime into a date, treating anything before 2001-01-01 as invalid.
        /// For example, "2010-03-04" returns that date, "1999-05-01" returns DateTime.Now, and
        /// null, empty, unparseable text or any other type also returns Now.
        /// </summary>
        public static DateTime SetDatetimeValueValid(object value)
        {
            if (value is string)
            {
                if (!string.IsNullOrEmpty((string)value))
                {
                    DateTime time = DateTime.Now;
                    if (DateTime.TryParse((string)value, out time))
                    {
                        if(DateTime.Compare(time ,new DateTime(2001,1,1))<0)
                        {
                            return DateTime.Now;
                        }
                        return time;
                    }
                }
            }
            if (value is DateTime)
            {
                if (DateTime.Compare((DateTime)value, new DateTime(2001, 1, 1)) < 0)
                {
                    return DateTime.Now;
                }
                return (DateTime)value;
            }
            
            return DateTime.Now;
        }

        /// <summary>
        /// Picks the first of two dates that is strictly after 2001-01-01 00:00, otherwise Now. For
        /// example, asfound 2000-06-01 and asLeft 2015-02-02 give 2015-02-02. Exactly 2001-01-01
        /// 00:00 is rejected here, while the single-value overload accepts it.
        /// </summary>
        public static DateTime SetDatetimeValueValid(DateTime asfound, DateTime asLeft)
        {
            if (DateTime.Compare(asfound, new DateTime(2001, 1, 1)) > 0)
            {
                return asfound;
            }
            if (DateTime.Compare(asLeft, new DateTime(2001, 1, 1)) > 0)
            {
                return asLeft;
            }
            return DateTime.Now;
        }

        /// <summary>
        /// The path is returned through dbfile even when the method returns false, and it is joined
        /// with backslashes under the roaming application data folder.
        /// </summary>
        bool IsInstallTelveriaCal(out string dbfile)
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string sensortPath = string.Format(@"{0}\Telveria\Telveria Cal\TelveriaCal.db3", documentsPath);
            dbfile = sensortPath;
            if (!File.Exists(sensortPath))
            {
                return false;
            }
            return true;
        }

        public static string GetStringDictionaryValue(Dictionary<string, List<string>> dict, string key, int index)
        {
            // Any guard that fails returns "". The checks run left to right, so dict[key] is only
            // indexed after ContainsKey has succeeded.
            if (dict == null || dict.Count == 0 || !dict.ContainsKey(key) || index < 0 || index >= dict[key].Count)
            {
                return "";
            }
            string str = dict[key][index];
            return str;
        }

        /// <summary>
        /// For example, ("Unit", "kPa") gives "Cal_Unit_kPa", while a null or empty value gives ""
        /// rather than a bare prefix.
        /// </summary>
        public static string GetCalprefixValue(string tableName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            return "Cal_" + tableName + "_" + value;
        }

        #region UUTClassID
        /// <summary>
        /// Codes 64 to 68 inclusive give 100, which matches the 100xxxx type IDs that GetUUTTypeID
        /// returns for the same codes. Code -1 gives null, and every other value, including codes
        /// GetUUTTypeID does not know, gives 300.
        /// </summary>
        private int? GetUUTClassID(long num)
        {
            if (num >= 64 && num <= 68)
            {
                return 100;
            }
            else if (num == -1)
            {
                return null;
            }
            return 300;
        }
        #endregion

        #region UUTTypeID
        public static int? GetUUTTypeID(long num)
        {
            // Only the listed codes map to a type ID, and they fall in groups starting at 0, 16,
            // 32, 48 and 64; any other code, such as 3 or 19, returns null.
            switch (num)
            {
                case 0: return 300010;
                case 1: return 300020;
                case 2: return 300030;

                case 16: return 310010;
                case 17: return 310020;
                case 18: return 310030;

                case 32: return 320010;
                case 33: return 320020;
                case 34: return 320030;
                case 35: return 320040;

                case 48: return 330010;
                case 49: return 330020;
                case 50: return 330030;
                case 51: return 330040;

                case 64: return 100200;
                case 65: return 100300;
                case 66: return 1001100;
                case 67: return 100400;
                case 68: return 100100;
            }
            return null;
        }
        #endregion

        public static void SetCalIntervalType(UUT u, long value)
        {
            // Cyclic calibration and an interval of 1 are set first, so each case only changes the
            // unit or the count. For example, 4 becomes 6 Months, and any unlisted value,
            // including negatives, becomes 12 Months.
            u.IsCycleCal = true;
            u.CalInterval = 1;
            switch (value)
            {
                case 0:
                    u.CalIntervalDateTypeObject = CalibrationIntervalDateType.Days;
                    break;
                case 1:
                    u.CalIntervalDateTypeObject = CalibrationIntervalDateType.Weeks;
                    break;
                case 2:
                    u.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    break;
                case 3:
                    u.CalIntervalDateTypeObject = CalibrationIntervalDateType.Quarter;
                    break;
                case 4:
                    u.CalInterval = 6;
                    u.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    break;
                case 5:
                    u.CalIntervalDateTypeObject = CalibrationIntervalDateType.Year;
                    break;
                default:
                    u.CalInterval = 12;
                    u.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    break;
            }
        }

        public static byte? GetSensorType(string PressureType)
        {
            PressureSensorType p;
            // Only the exact uppercase strings "G", "A" and "D" match; lowercase, other text and
            // null all return null.
            switch (PressureType)
            {
                case "G":
                    p = PressureSensorType.G;
                    return (byte)p.TypeID;
                case "A":
                    p = PressureSensorType.A;
                    return (byte)p.TypeID;
                case "D":
                    p = PressureSensorType.D;
                    return (byte)p.TypeID;
            }
            return null;
        }

        /// <summary>
        /// 设置少数，数字
        /// </summary>
        private void SetFullSpanTolerance(UUT u, string toleranceStr)
        {
            // The tolerance type becomes FullSpan even when parsing fails; in that case
            // ToleranceSpan is cleared to null instead of keeping an old value.
            u.SelectedToleranceType = AccuracyType.FullSpan;
            double val;
            if (!DataConverter.ICStringToDouble(toleranceStr, out val))
            {
                u.ToleranceSpan = null;
            }
            else
            {
                u.ToleranceSpan = val;
            }
        }

        #region SetRecordNo
        private static void SetRecordNo(CalibrationRecord calibrationRecord, BaseCalTask task)
        {
            // With the plugin flag set, the record number comes from the stored serial-number
            // template for the unit's class, type and name, evaluated against the record, and it
            // falls back to the task name when no template exists. Otherwise the plugin helper
            // supplies the number.
            if (UserPluginProfile.EnabledGetRecordNo)
            {
                DomainModel.Calibration.UUTInfo.UUTBaseInfo uinfo = calibrationRecord.UUTInfo;
                // If the unit info, its type or its ClassID is missing, RecordNo is left
                // unchanged.
                if (uinfo == null || uinfo.UUTType == null || uinfo.UUTType.ClassID == null)
                {
                    return;
                }
                SerialNumber number = SerialNumberDAO.GetUUTRecordNo(uinfo.UUTType.ClassID, uinfo.UUTType.UUTTypeID, uinfo.UUTName);
                if (number == null)
                {
                    calibrationRecord.CalibrationInfo.RecordNo = task.TaskName;
                }
                else
                {
                    calibrationRecord.CalibrationInfo.RecordNo = TextFunctionAssist.EvaluateTextFunction(calibrationRecord, number.CurrentSerialNumberString);
                }
            }
            else
            {
                calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }
        }
        #endregion

        #region Exit
        private void Exit(CancelEventArgs e)
        {
            try
            {
                if (importThread != null)
                {
                    // Abort is called repeatedly until the thread reports Aborted or is no longer
                    // alive. The surrounding empty catch swallows any exception, so
                    // RaiseCloseRequest still runs.
                    while (true)
                    {
                        if (importThread.ThreadState == ThreadState.Aborted || !importThread.IsAlive) break;
                        importThread.Abort();
                    }
                }
            }
            catch
            {
            }

            base.RaiseCloseRequest(true);
        }
        #endregion

        #region Import
        /// <summary>
        /// 导入
        /// </summary>
        private void Import()
        {

            LorlaVex.Views.CalMapACalSetting w = new LorlaVex.Views.CalMapACalSetting();
            // The handler lets the settings view model close this dialog. It is removed after
            // ShowDialog returns, and an equal delegate on the same target and method is enough
            // for -= to detach it.
            SettingViewModel.CloseRequest += new EventHandler<CloseRequestEventArgs>(w.HandleCloseRequest);
            w.DataContext = SettingViewModel;
            bool? value = w.ShowDialog();
            SettingViewModel.CloseRequest -= new EventHandler<CloseRequestEventArgs>(w.HandleCloseRequest);
            // The dialog's result value is ignored; only IsContinue decides whether a worker
            // starts, and it is reset afterwards so the next Import starts from false.
            if (SettingViewModel.IsContinue)
            {
                importThread = new Thread(new ThreadStart(ImportThreadFun));
                // As a background thread, the worker does not keep the process running after the
                // application's foreground threads end.
                importThread.IsBackground = true;
                importThread.Start();
            }
            SettingViewModel.IsContinue = false;

        }

        private void ImportThreadFun()
        {
            int uutCount;
            int referenceCount;
            int datasuccessCount;
            int datafailedCount;
            string dbfile;
            // The message goes through the dispatcher because this runs on the worker thread.
            // Returning here leaves IsRunning false and imports nothing.
            if (!IsInstallTelveriaCal(out dbfile))
            {
                base.DispatcherInvoke(new System.Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTFOUNDCAL"));
                }));
                return;
            }

            // Counters start at zero so that skipped phases report 0 in the summary.
            IsRunning = true;
            referenceCount = 0;
            uutCount = 0;
            datasuccessCount = 0;
            datafailedCount = 0;

            #region Import Reference
            if (SettingViewModel.IsReference)
            {
                referenceCount = ImportReferences();
            }
            #endregion

            #region Import DUT and Data
            // This call always runs: the two flags tell it what to import, and the counters are
            // passed by ref so it can fill them.
            ImportDUTAndData(SettingViewModel.IsDUT, SettingViewModel.IsTaskData, ref uutCount, ref datasuccessCount, ref datafailedCount);
            #endregion


            IsRunning = false;

            // BeginInvoke queues the summary without waiting, so the worker thread ends right
            // after posting it.
            base.DispatcherBeginInvoke(new System.Action(() =>
            {
                ACalMessageBox.ShowInfo
                    (LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTUUT") + ":" + uutCount + "\r\n" +
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTREFERENCE") + ":" + referenceCount + "\r\n" +
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTDATASUCCESS") + ":" + datasuccessCount + "\r\n" +
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTDATAFAILD") + ":" + datafailedCount);

            }));
        }
        #endregion

        #region Import References


        /// <summary>
        /// Returns how many reference devices were actually saved. A row is skipped when its serial
        /// number matches neither pattern, when the matching device definition is missing, or when
        /// an enabled, undeleted lab device with the same serial and definition already exists.
        /// </summary>
        private int ImportReferences()
        {
            int referenceCount = 0;

            ReferenceDAO daoReference = new ReferenceDAO();
            DataTable dtEquipment = daoReference.GetEquipmentDataList();
            if (dtEquipment == null || dtEquipment.Rows.Count == 0) return referenceCount;
            foreach (DataRow dr in dtEquipment.Rows)
            {
                string sn = CommonMethod.GetDataRowFieldValueToString(dr, "SerialNumber");
                // Eleven characters is the shortest length either pattern can match, so shorter
                // serials are dropped before any regex runs.
                if (string.IsNullOrEmpty(sn) || sn.Length < 11) { continue; }

                ConfigurableDevice systemDevice;
                systemDevice = null;
                // For example, "81123AB1234" matches as 811, two digits, two word characters and
                // four digits; \w also accepts underscores and Unicode letters.
                if (Regex.IsMatch(sn, @"^811[0-9]{2}\w{2}[0-9]{4}$"))
                {
                    // The definition is looked up by fixed ID in the global list; if it is absent,
                    // FirstOrDefault gives null and the row is skipped below.
                    systemDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID == @"CDFEA4C0B867400D9E106D8011AB2123");
                }
                else if (Regex.IsMatch(sn, @"^31[678]{1}\w?[0-9]{2}\w{2}[0-9]{4}$"))
                {
                    systemDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID == @"4ECD76FC550A42358DF7D7CBD94D39EB");
                }
                if (systemDevice == null)
                {
                    continue;
                }
                #region 已经存在该仪器
                LabDevice dev = Cal2.DataAccess.Config.LabDeviceDAO.GetAllEnabledLabDevice().FirstOrDefault(
                    t => t.DeviceNo == sn && t.SystemDeviceID == systemDevice.ID && t.IsDelete == false
                    );
                if (dev != null)
                {
                    continue;
                }
                #endregion
                // The new device starts from the definition's instance, so any field not assigned
                // below keeps that instance's value.
                dev = systemDevice.CreateLabDeviceInstance();
                dev.DeviceNo = sn;
                // The expiry is applied only when its year is after 2000; otherwise DueDate keeps
                // the instance default.
                if (CommonMethod.GetDataRowFieldValueToDateTime(dr, "Expires").Year > 2000)
                    dev.DueDate = CommonMethod.GetDataRowFieldValueToDateTime(dr, "Expires");
                dev.Remark = CommonMethod.GetDataRowFieldValueToString(dr, "Remarks");
                // UpdateDateTime is used without a validity check for both the creation and update
                // dates.
                dev.CreateDate = dev.UpdateDate = CommonMethod.GetDataRowFieldValueToDateTime(dr, "UpdateDateTime");
                dev.Operator = GlobalParam.Instance.LoginUserName;
                string strValue;
                strValue = CommonMethod.GetDataRowFieldValueToString(dr, "Model");
                // Model, Manufacturer and CertNo are overwritten only when the source value is
                // non-empty.
                if (!string.IsNullOrEmpty(strValue))
                    dev.Model = strValue;

                strValue = CommonMethod.GetDataRowFieldValueToString(dr, "Manufacturer");
                if (!string.IsNullOrEmpty(strValue))
                    dev.Manufacturer = strValue;
                strValue = CommonMethod.GetDataRowFieldValueToString(dr, "CertificateSN");
                if (!string.IsNullOrEmpty(strValue))
                    dev.CertNo = strValue;
                bool result=false;
                try
                {
                    // A thrown exception is logged and counted the same as a false result, so it
                    // does not raise referenceCount.
                    result=Cal2.DataAccess.Config.LabDeviceDAO.Save(dev);
                }catch(Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    result=false;
                }
                if (result)
                {
                    referenceCount++;
                }
            }




            return referenceCount;

        }


        #endregion

        #region Commands
        public IDelegateCommand ExitCommand { get; private set; }

        public IDelegateCommand ImportCommand { get; private set; }
        #endregion

        #region Properties

        public string SoftwarePicture
        {
            get
            {
                return this._SoftwarePicture;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._SoftwarePicture, value, "SoftwarePicture");
            }
        }

        /// <summary>
        /// MEF fills this import after the constructor runs, so the constructor's null assignment
        /// does not stop injection.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer;


        public string CalprefixName { get; set; }


        public override string View
        {
            get
            {
                // The view is identified by its full type name as a string, so renaming or moving
                // that view requires changing this value.
                return "Cal2.Wpf.Modules.DataProgramBase.Views.TelveriaCalTaskImportAssistant.TelveriaCalHomePageView";
            }
        }

        #region IsRunning

        private bool _IsRunning;

        /// <summary>
        /// Change notification goes through SetPropertyValue; the worker thread sets this to true
        /// before importing and to false afterwards.
        /// </summary>
        public bool IsRunning
        {
            get { return _IsRunning; }
            set
            {
                SetPropertyValue<bool>(ref _IsRunning, value, "IsRunning");
            }
        }
        #endregion


        /// <summary>
        /// Holds the dialog choices, IsContinue, IsReference, IsDUT, IsTaskData and CanImport,
        /// which Import, the worker and the command's can-execute check read.
        /// </summary>
        public CalMapACalSettingViewModel SettingViewModel { get; set; }
        #endregion
    }
}
