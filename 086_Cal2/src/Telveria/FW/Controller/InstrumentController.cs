/*
 * Maps instrument records between InstrumentData objects and the DataTables and SQLite parameters
 * that InstrumentDAO works with. Reads go from a DAO query result through ReadInstrumentDataList
 * or ReadInstrumentData, which copy each column onto a property, run stored numeric strings
 * through ReadNativeString, and fetch manufacturer, location and customer objects through
 * CommonDAO. Writes go the other way: properties become named SQLiteParameter objects via
 * AddParameter, numeric strings are converted with the record's decimal separator, and dates are
 * formatted with the "s" pattern before the array is handed to the DAO. The controller keeps no
 * fields, and each public call builds its own InstrumentDAO, so calls need no set order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.DAO;

namespace Telveria.FW.Controller
{
    /// <summary>
    /// The public methods are of two kinds: pass-throughs that return the DAO's bool or int result
    /// unchanged, and queries whose DataTable is turned into InstrumentData through the private
    /// readers at the end of the class.
    /// </summary>
    public class InstrumentController
    {
        /// <summary>
        /// queryText goes to the DAO as given. The result is always a list, never null, so callers
        /// can iterate it without a null check even when nothing matches.
        /// </summary>
        public System.Collections.Generic.List<Telveria.FW.ApplicationData.InstrumentData> GetInstrumentDataList(string queryText) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return ReadInstrumentDataList(instrumentDao.GetInstrumentDataList(queryText));
        }

        /// <summary>
        /// Both bounds go to the DAO as DateTime values. Whether the range includes its ends is
        /// decided by the DAO's query, not here.
        /// </summary>
        public System.Collections.Generic.List<Telveria.FW.ApplicationData.InstrumentData> GetInstrumentDataListByTimeSpan(DateTime startCalDate, DateTime endCalDate) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return ReadInstrumentDataList(instrumentDao.GetInstrumentDataListByTimeSpan(startCalDate, endCalDate));
        }

        /// <summary>
        /// Despite the plural name, this returns a single record. Only the first row is read and
        /// any further rows are ignored. It returns null, not an empty object, when the DAO gives
        /// back a null or empty table.
        /// </summary>
        public Telveria.FW.ApplicationData.InstrumentData GetInstrumentDataListByUUT(int uutID) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            DataTable table = instrumentDao.GetInstrumentDataListByUUT(uutID);
            if (table == null || table.Rows.Count == 0) {
                return null;
            }
            return ReadInstrumentData(table.Rows[0]);
        }

        /// <summary>
        /// Matches on identity alone. The overload below narrows the match by instrument type.
        /// </summary>
        public System.Collections.Generic.List<Telveria.FW.ApplicationData.InstrumentData> GetInstrumentDataListByIdentity(string identity) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return ReadInstrumentDataList(instrumentDao.GetInstrumentDataListByIdentity(identity));
        }

        /// <summary>
        /// Same mapping as the single-argument overload, with uutType passed to the DAO as an extra
        /// filter.
        /// </summary>
        public System.Collections.Generic.List<Telveria.FW.ApplicationData.InstrumentData> GetInstrumentDataListByIdentity(string identity, Telveria.FW.Common.InstrumentTypeEnum uutType) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return ReadInstrumentDataList(instrumentDao.GetInstrumentDataListByIdentity(identity, uutType));
        }

        /// <summary>
        /// The type id is passed as a plain int, and every matching row becomes one InstrumentData
        /// in table order.
        /// </summary>
        public System.Collections.Generic.List<Telveria.FW.ApplicationData.InstrumentData> GetInstrumentDataListByUUTTypeID(int uutTypeID) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return ReadInstrumentDataList(instrumentDao.GetInstrumentDataListByUUTTypeID(uutTypeID));
        }

        /// <summary>
        /// Returns the DAO's answer unchanged. No trimming is applied here, unlike the Trim done on
        /// Identity before an insert or update.
        /// </summary>
        public bool CheckExistInstrumentData(string identity) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.CheckExistInstrumentData(identity);
        }

        /// <summary>
        /// Type-filtered counterpart of CheckExistInstrumentData(string). The check itself is done
        /// entirely by the DAO.
        /// </summary>
        public bool CheckExistInstrumentDataByIdentity(string identity, Telveria.FW.Common.InstrumentTypeEnum uutType) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.CheckExistInstrumentDataByIdentity(identity, uutType);
        }

        /// <summary>
        /// Hands the whole object to the DAO, which decides which of its fields take part in the
        /// existence check.
        /// </summary>
        public bool CheckExistInstrumentData(Telveria.FW.ApplicationData.InstrumentData uutGeneralData) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.CheckExistInstrumentData(uutGeneralData);
        }

        /// <summary>
        /// Returns the DAO's value directly, with no adjustment or default applied here.
        /// </summary>
        public int GetMaxUUTID() {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.GetMaxUUTID();
        }

        /// <summary>
        /// Preconditions: uutInstrumentData and its Identity must not be null, since
        /// Identity.Trim() is called before anything reaches the DAO. Manufacturer, Location and
        /// Customer may be null and are then bound as null. The parameter names must match the
        /// placeholders in the DAO's insert statement.
        /// </summary>
        public bool InsertInstrumentData(Telveria.FW.ApplicationData.InstrumentData uutInstrumentData)
        {
            // Every numeric string below is converted with this separator before storage.
            // ReadNativeString applies the reverse conversion on read, without taking a separator.
            string separator = uutInstrumentData.NumberDecimalSeparator;
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            AddParameter(parameters, "@ID", DbType.Int32, uutInstrumentData.UUTID);
            // Surrounding whitespace is removed, so " P-01 " is stored as "P-01". A null Identity
            // throws NullReferenceException here.
            AddParameter(parameters, "@Identity", DbType.String, uutInstrumentData.Identity.Trim());
            AddParameter(parameters, "@Description", DbType.String, uutInstrumentData.Description);
            AddParameter(parameters, "@InputAppNumber", DbType.Int32, uutInstrumentData.InputAppNumber);
            AddParameter(parameters, "@InputItemID", DbType.Int32, uutInstrumentData.InputItemID);
            AddParameter(parameters, "@InputItemName", DbType.String, uutInstrumentData.InputItemName);
            AddParameter(parameters, "@InputItemNickName", DbType.String, uutInstrumentData.InputItemNickName);
            AddParameter(parameters, "@InputUnitID", DbType.Int32, uutInstrumentData.InputUnitIndex);
            AddParameter(parameters, "@InputUnitName", DbType.String, uutInstrumentData.InputUnitName);
            // Range ends are stored as strings after ConvertToZHCNStringFromNative, not as
            // numbers. The same holds for the set point, tolerance, resolution, FSPercent and
            // RDTolerance values below.
            AddParameter(parameters, "@InputLRV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.InputMinNativeString, separator));
            AddParameter(parameters, "@InputURV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.InputMaxNativeString, separator));
            AddParameter(parameters, "@OutputAppNumber", DbType.Int32, uutInstrumentData.OutputAppNumber);
            AddParameter(parameters, "@OutputItemID", DbType.Int32, uutInstrumentData.OutputItemID);
            AddParameter(parameters, "@OutputItemName", DbType.String, uutInstrumentData.OutputItemName);
            AddParameter(parameters, "@OutputItemNickName", DbType.String, uutInstrumentData.OutputItemNickName);
            AddParameter(parameters, "@OutputUnitID", DbType.Int32, uutInstrumentData.OutputUnitIndex);
            AddParameter(parameters, "@OutputUnitName", DbType.String, uutInstrumentData.OutputUnitName);
            AddParameter(parameters, "@OutputLRV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.OutputMinNativeString, separator));
            AddParameter(parameters, "@OutputURV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.OutputMaxNativeString, separator));
            AddParameter(parameters, "@SetPoint", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.SetPointNativeString, separator));
            AddParameter(parameters, "@Tolerance", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.ToleranceNativeValue, separator));
            AddParameter(parameters, "@Resolution", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.ResolutionNativeString, separator));
            // Enum ToString gives the member name, for example "G" for PressureType.G. That is the
            // text ReadInstrumentData compares against when it reads the record back.
            AddParameter(parameters, "@PressureType", DbType.String, uutInstrumentData.PType.ToString());
            AddParameter(parameters, "@Model", DbType.String, uutInstrumentData.Model);
            AddParameter(parameters, "@SerialNumber", DbType.String, uutInstrumentData.SerialNumber);
            AddParameter(parameters, "@Remarks", DbType.String, uutInstrumentData.Remarks);
            // A missing related object binds a null value instead of throwing. The same pattern is
            // used for LocationID and CustomerID below.
            AddParameter(parameters, "@ManufacturerID", DbType.Int32, uutInstrumentData.Manufacturer == null ? null : uutInstrumentData.Manufacturer.Id);
            AddParameter(parameters, "@LocationID", DbType.Int32, uutInstrumentData.Location == null ? null : uutInstrumentData.Location.Id);
            AddParameter(parameters, "@CustomerID", DbType.String, uutInstrumentData.Customer == null ? null : uutInstrumentData.Customer.Id);
            // Enums are stored as their underlying int values. ReadInstrumentData casts these ints
            // back to the same enum types.
            AddParameter(parameters, "@CalibrationFrequencyID", DbType.Int32, (int)uutInstrumentData.CalibrationFrequency);
            // The "s" pattern gives yyyy-MM-ddTHH:mm:ss regardless of the current culture, so
            // stored dates sort as text in time order. Fractional seconds and any time zone
            // information are not kept.
            AddParameter(parameters, "@FirstCalDate", DbType.String, uutInstrumentData.FirstCalDate.ToString("s"));
            AddParameter(parameters, "@LastCalDate", DbType.String, uutInstrumentData.LastCalDate.ToString("s"));
            AddParameter(parameters, "@NextCalDate", DbType.String, uutInstrumentData.NextCalDate.ToString("s"));
            AddParameter(parameters, "@UUTTypeId", DbType.Int32, (int)uutInstrumentData.UutTypeID);
            AddParameter(parameters, "@Classification", DbType.Int32, (int)uutInstrumentData.Classification);
            AddParameter(parameters, "@Status", DbType.Int32, (int)uutInstrumentData.Status);
            // The flag is bound with DbType.Int32 and read back through
            // GetDataRowFieldValueToBoolean.
            AddParameter(parameters, "@IsKeepOnSchedule", DbType.Int32, uutInstrumentData.IsKeepOnSchedule);
            // Operator is always bound as null by this method, whatever the record holds.
            AddParameter(parameters, "@Operator", DbType.String, null);
            AddParameter(parameters, "@UpdateDateTime", DbType.String, uutInstrumentData.UpdateDateTime.ToString("s"));
            AddParameter(parameters, "@FSPercent", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.FSPercent, separator));
            AddParameter(parameters, "@RDTolerance", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.ReadErrorValue, separator));
            // The list keeps the order of the AddParameter calls above and is passed to the DAO as
            // an array.
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.InsertInstrumentData(parameters.ToArray());
        }

        public bool UpdateInstrumentData(Telveria.FW.ApplicationData.InstrumentData uutInstrumentData) {
            // Uses the record's separator, as in the insert, so a value written by either method
            // reads back through ReadNativeString the same way.
            string separator = uutInstrumentData.NumberDecimalSeparator;
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            AddParameter(parameters, "@ID", DbType.Int32, uutInstrumentData.UUTID);
            AddParameter(parameters, "@Identity", DbType.String, uutInstrumentData.Identity.Trim());
            AddParameter(parameters, "@Description", DbType.String, uutInstrumentData.Description);
            AddParameter(parameters, "@InputAppNumber", DbType.Int32, uutInstrumentData.InputAppNumber);
            AddParameter(parameters, "@InputItemID", DbType.Int32, uutInstrumentData.InputItemID);
            AddParameter(parameters, "@InputItemName", DbType.String, uutInstrumentData.InputItemName);
            AddParameter(parameters, "@InputItemNickName", DbType.String, uutInstrumentData.InputItemNickName);
            AddParameter(parameters, "@InputUnitID", DbType.Int32, uutInstrumentData.InputUnitIndex);
            AddParameter(parameters, "@InputUnitName", DbType.String, uutInstrumentData.InputUnitName);
            AddParameter(parameters, "@InputLRV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.InputMinNativeString, separator));
            AddParameter(parameters, "@InputURV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.InputMaxNativeString, separator));
            AddParameter(parameters, "@OutputAppNumber", DbType.Int32, uutInstrumentData.OutputAppNumber);
            AddParameter(parameters, "@OutputItemID", DbType.Int32, uutInstrumentData.OutputItemID);
            AddParameter(parameters, "@OutputItemName", DbType.String, uutInstrumentData.OutputItemName);
            AddParameter(parameters, "@OutputItemNickName", DbType.String, uutInstrumentData.OutputItemNickName);
            AddParameter(parameters, "@OutputUnitID", DbType.Int32, uutInstrumentData.OutputUnitIndex);
            AddParameter(parameters, "@OutputUnitName", DbType.String, uutInstrumentData.OutputUnitName);
            AddParameter(parameters, "@OutputLRV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.OutputMinNativeString, separator));
            AddParameter(parameters, "@OutputURV", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.OutputMaxNativeString, separator));
            AddParameter(parameters, "@SetPoint", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.SetPointNativeString, separator));
            AddParameter(parameters, "@Tolerance", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.ToleranceNativeValue, separator));
            AddParameter(parameters, "@FSPercent", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.FSPercent, separator));
            AddParameter(parameters, "@RDTolerance", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.ReadErrorValue, separator));
            AddParameter(parameters, "@Resolution", DbType.String, CommonMethod.ConvertToZHCNStringFromNative(uutInstrumentData.ResolutionNativeString, separator));
            AddParameter(parameters, "@PressureType", DbType.String, uutInstrumentData.PType.ToString());
            AddParameter(parameters, "@Model", DbType.String, uutInstrumentData.Model);
            AddParameter(parameters, "@SerialNumber", DbType.String, uutInstrumentData.SerialNumber);
            AddParameter(parameters, "@Remarks", DbType.String, uutInstrumentData.Remarks);
            AddParameter(parameters, "@ManufacturerID", DbType.Int32, uutInstrumentData.Manufacturer == null ? null : uutInstrumentData.Manufacturer.Id);
            AddParameter(parameters, "@LocationID", DbType.Int32, uutInstrumentData.Location == null ? null : uutInstrumentData.Location.Id);
            AddParameter(parameters, "@CustomerID", DbType.String, uutInstrumentData.Customer == null ? null : uutInstrumentData.Customer.Id);
            AddParameter(parameters, "@CalibrationFrequencyID", DbType.Int32, (int)uutInstrumentData.CalibrationFrequency);
            AddParameter(parameters, "@FirstCalDate", DbType.String, uutInstrumentData.FirstCalDate.ToString("s"));
            AddParameter(parameters, "@LastCalDate", DbType.String, uutInstrumentData.LastCalDate.ToString("s"));
            AddParameter(parameters, "@NextCalDate", DbType.String, uutInstrumentData.NextCalDate.ToString("s"));
            AddParameter(parameters, "@Classification", DbType.Int32, (int)uutInstrumentData.Classification);
            AddParameter(parameters, "@Status", DbType.Int32, (int)uutInstrumentData.Status);
            AddParameter(parameters, "@IsKeepOnSchedule", DbType.Int32, uutInstrumentData.IsKeepOnSchedule);
            // As in the insert, Operator is bound as null.
            AddParameter(parameters, "@Operator", DbType.String, null);
            AddParameter(parameters, "@UpdateDateTime", DbType.String, uutInstrumentData.UpdateDateTime.ToString("s"));
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.UpdateInstrumentData(parameters.ToArray());
        }

        /// <summary>
        /// Only UUTID is read from the object; every other field is ignored. The object must not be
        /// null.
        /// </summary>
        public bool DeleteInstrumentData(Telveria.FW.ApplicationData.InstrumentData uutInstrumentData) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.DeleteInstrumentData(uutInstrumentData.UUTID);
        }

        /// <summary>
        /// Binds only the id, the last and next calibration dates and the update time, all
        /// formatted with "s". FirstCalDate and every other field are not passed to the DAO.
        /// </summary>
        public bool UpdateUUTCalibrationDate(Telveria.FW.ApplicationData.InstrumentData uutInstrumentData) {
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            AddParameter(parameters, "@ID", DbType.Int32, uutInstrumentData.UUTID);
            AddParameter(parameters, "@LastCalDate", DbType.String, uutInstrumentData.LastCalDate.ToString("s"));
            AddParameter(parameters, "@NextCalDate", DbType.String, uutInstrumentData.NextCalDate.ToString("s"));
            AddParameter(parameters, "@UpdateDateTime", DbType.String, uutInstrumentData.UpdateDateTime.ToString("s"));
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.UpdateUUTCalibrationDate(parameters.ToArray());
        }

        /// <summary>
        /// Passes the id and the DateTime straight to the DAO. No "s" formatting is done here,
        /// unlike UpdateUUTCalibrationDate.
        /// </summary>
        public bool UpdateUUTUpdateDateTime(int uutID, DateTime updateDateTime) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.UpdateUUTUpdateDateTime(uutID, updateDateTime);
        }

        /// <summary>
        /// Follows the same convention as GetInstrumentDataListByUUT: it returns the first row when
        /// there is one, and null for a null or empty table.
        /// </summary>
        public Telveria.FW.ApplicationData.InstrumentData GetInstrumentDataByTaskName(string taskName, Telveria.FW.Common.InstrumentTypeEnum uutType) {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            DataTable table = instrumentDao.GetInstrumentDataByTaskName(taskName, uutType);
            if (table == null || table.Rows.Count == 0) {
                return null;
            }
            return ReadInstrumentData(table.Rows[0]);
        }

        /// <summary>
        /// Returns the DAO's count unchanged.
        /// </summary>
        public int GetInstrumentsCount() {
            InstrumentDAO instrumentDao = new InstrumentDAO();
            return instrumentDao.GetInstrumentsCount();
        }

        /// <summary>
        /// Sets an explicit DbType on each parameter, so the declared type comes from the caller
        /// rather than from the value. A null value is stored on the parameter as given, and the
        /// parameter is appended in call order.
        /// </summary>
        private static void AddParameter(List<SQLiteParameter> parameters, string name, DbType dbType, object value) {
            SQLiteParameter parameter = new SQLiteParameter(name, dbType);
            parameter.Value = value;
            parameters.Add(parameter);
        }

        /// <summary>
        /// Never returns null. A null or empty table gives an empty list, and otherwise each row
        /// becomes one item in table order, so a table of 3 rows gives 3 InstrumentData objects.
        /// </summary>
        private static List<InstrumentData> ReadInstrumentDataList(DataTable table) {
            List<InstrumentData> result = new List<InstrumentData>();
            if (table == null || table.Rows.Count == 0) {
                return result;
            }
            for (int i = 0; i < table.Rows.Count; i++) {
                result.Add(ReadInstrumentData(table.Rows[i]));
            }
            return result;
        }

        /// <summary>
        /// Expects the query to return columns with exactly these names. Each call builds a fresh
        /// InstrumentData and makes three CommonDAO lookups, so reading a table of 20 rows through
        /// ReadInstrumentDataList creates 20 CommonDAO instances and performs 60 lookups.
        /// </summary>
        private static InstrumentData ReadInstrumentData(DataRow row) {
            InstrumentData data = new InstrumentData();
            data.UUTID = CommonMethod.GetDataRowFieldValueToInt32(row, "ID");
            data.Identity = CommonMethod.GetDataRowFieldValueToString(row, "Identity");
            data.Description = CommonMethod.GetDataRowFieldValueToString(row, "Description");
            data.InputAppNumber = CommonMethod.GetDataRowFieldValueToInt32(row, "InputAppNumber");
            data.InputItemID = CommonMethod.GetDataRowFieldValueToInt32(row, "InputItemID");
            data.InputItemName = CommonMethod.GetDataRowFieldValueToString(row, "InputItemName");
            data.InputItemNickName = CommonMethod.GetDataRowFieldValueToString(row, "InputItemNickName");
            data.InputUnitIndex = CommonMethod.GetDataRowFieldValueToInt32(row, "InputUnitID");
            data.InputUnitName = CommonMethod.GetDataRowFieldValueToString(row, "InputUnitName");
            // Numeric fields go through ReadNativeString, which undoes the conversion applied when
            // the record was written.
            data.InputMinNativeString = ReadNativeString(row, "InputLRV");
            data.InputMaxNativeString = ReadNativeString(row, "InputURV");
            data.OutputAppNumber = CommonMethod.GetDataRowFieldValueToInt32(row, "OutputAppNumber");
            data.OutputItemID = CommonMethod.GetDataRowFieldValueToInt32(row, "OutputItemID");
            data.OutputItemName = CommonMethod.GetDataRowFieldValueToString(row, "OutputItemName");
            data.OutputItemNickName = CommonMethod.GetDataRowFieldValueToString(row, "OutputItemNickName");
            data.OutputUnitIndex = CommonMethod.GetDataRowFieldValueToInt32(row, "OutputUnitID");
            data.OutputUnitName = CommonMethod.GetDataRowFieldValueToString(row, "OutputUnitName");
            data.OutputMinNativeString = ReadNativeString(row, "OutputLRV");
            data.OutputMaxNativeString = ReadNativeString(row, "OutputURV");
            data.SetPointNativeString = ReadNativeString(row, "SetPoint");
            data.ToleranceNativeValue = ReadNativeString(row, "Tolerance");
            data.FSPercent = ReadNativeString(row, "FSPercent");
            data.ReadErrorValue = ReadNativeString(row, "RDTolerance");
            data.ResolutionNativeString = ReadNativeString(row, "Resolution");
            // The stored text is trimmed and compared case-insensitively, so " g " becomes
            // PressureType.G. Text that matches none of G, A or D leaves PType at whatever value a
            // new InstrumentData holds.
            string pressureType = CommonMethod.GetDataRowFieldValueToString(row, "PressureType");
            if ("G".Equals(pressureType.Trim(), StringComparison.CurrentCultureIgnoreCase)) {
                data.PType = PressureType.G;
            } else if ("A".Equals(pressureType.Trim(), StringComparison.CurrentCultureIgnoreCase)) {
                data.PType = PressureType.A;
            } else if ("D".Equals(pressureType.Trim(), StringComparison.CurrentCultureIgnoreCase)) {
                data.PType = PressureType.D;
            }
            data.Model = CommonMethod.GetDataRowFieldValueToString(row, "Model");
            data.SerialNumber = CommonMethod.GetDataRowFieldValueToString(row, "SerialNumber");
            data.Remarks = CommonMethod.GetDataRowFieldValueToString(row, "Remarks");
            // An int cast to an enum is accepted even when no member has that value, so an unknown
            // stored number gives an undefined enum value instead of an error. The same applies to
            // the type, classification and status casts below.
            data.CalibrationFrequency = (CalibrationFrequencyEnum)CommonMethod.GetDataRowFieldValueToInt32(row, "CalibrationFrequencyID");
            data.FirstCalDate = CommonMethod.GetDataRowFieldValueToDateTime(row, "FirstCalDate");
            data.LastCalDate = CommonMethod.GetDataRowFieldValueToDateTime(row, "LastCalDate");
            data.NextCalDate = CommonMethod.GetDataRowFieldValueToDateTime(row, "NextCalDate");
            // Insert writes this column from UutTypeID. Because UpdateInstrumentData does not pass
            // it, the value read here reflects the stored column.
            data.UutTypeID = (InstrumentTypeEnum)CommonMethod.GetDataRowFieldValueToInt32(row, "UUTTypeId");
            data.Classification = (ClassificationEnum)CommonMethod.GetDataRowFieldValueToInt32(row, "Classification");
            data.Status = (InstrumentStatusEnum)CommonMethod.GetDataRowFieldValueToInt32(row, "Status");
            data.IsKeepOnSchedule = CommonMethod.GetDataRowFieldValueToBoolean(row, "IsKeepOnSchedule");
            data.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(row, "UpdateDateTime");
            // These three ids are read as ints and used only for the CommonDAO lookups below; they
            // are not kept on the object themselves.
            int manufacturerId = CommonMethod.GetDataRowFieldValueToInt32(row, "ManufacturerID");
            int locationId = CommonMethod.GetDataRowFieldValueToInt32(row, "LocationID");
            int customerId = CommonMethod.GetDataRowFieldValueToInt32(row, "CustomerID");
            // A new CommonDAO is built for every row. Whatever each lookup returns, including for
            // an id with no matching entry, is assigned as is.
            CommonDAO commonDao = new CommonDAO();
            data.Manufacturer = commonDao.GetManufacturerDataByID(manufacturerId);
            data.Location = commonDao.GetLocationDataByID(locationId);
            data.Customer = commonDao.GetCustomerDataByID(customerId);
            return data;
        }

        /// <summary>
        /// Reads the column as a string and converts it with ConvertToNativeStringFromZHCN. It
        /// takes no separator argument, unlike the write side, which passes the record's
        /// NumberDecimalSeparator.
        /// </summary>
        private static string ReadNativeString(DataRow row, string fieldName) {
            string storedValue = CommonMethod.GetDataRowFieldValueToString(row, fieldName);
            return CommonMethod.ConvertToNativeStringFromZHCN(storedValue);
        }
    }
}
