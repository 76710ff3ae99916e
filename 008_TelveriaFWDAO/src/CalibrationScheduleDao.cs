/*
 * Loads instrument records from tb_Instruments into InstrumentData objects, either by integer ID
 * or by the Identity string, and checks whether an Identity is already stored. Both loaders run a
 * SELECT * through SQLiteDataHelper. They map every row field by field with CommonMethod's typed
 * readers and pass range and tolerance texts through ConvertToNativeStringFromZHCN. They also turn
 * the pressure-type letter into the PressureType enum. Manufacturer, location and customer are
 * then fetched by their IDs through CommonDAO. The two loaders repeat the same mapping, so a
 * column change must be made in both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Telveria.FW.ApplicationData;
using Telveria.FW.BaseDAO;

using Telveria.FW.Common;

namespace Telveria.FW.DAO
{
    /// <summary>
    /// 校准计划数据操作类
    /// </summary>
    public class CalibrationScheduleDAO
    {

        #region 获取被校仪表和校准计划数据






        /// <summary>
        /// 加载被校仪表和校准计划数据
        /// </summary>
        /// <param name="uutID">被校仪表Id</param>
        /// <returns>返回加载到的校准仪表数据</returns>
        /// <exception cref="System.Exception">操作数据时发生异常</exception>
        public List<InstrumentData> GetInstrumentDataList(int uutID)
        {
            // Returns a list that is empty, never null, when nothing matches, so callers can check
            // Count instead of null.
            try
            {

                List<InstrumentData> instrumentLst = new List<InstrumentData>();

                StringBuilder stringBuildSql = new StringBuilder();
                stringBuildSql.AppendLine("SELECT  *  FROM  tb_Instruments  ");
                // The ID is written into the SQL as a quoted literal rather than bound as a
                // parameter, unlike the Identity lookup below.
                stringBuildSql.AppendLine(string.Format("WHERE  ID ='{0}'", uutID));
                string tableName = "tb_Instruments";
                // This Query overload is called without a parameter array because the filter value
                // is already inside the SQL text.
                DataSet instrumentSet = SQLiteDataHelper.Query(stringBuildSql.ToString(), tableName);
                DataTable instrumentTable = instrumentSet.Tables[tableName];
                // A missing table and a table with no rows are treated alike and give the empty
                // list.
                if (instrumentTable == null || instrumentTable.Rows.Count == 0)
                {
                    return instrumentLst;
                }

                // Every returned row is mapped, so if more than one row matched, the list holds
                // one InstrumentData for each.
                for (int i = 0; i < instrumentTable.Rows.Count; i++)
                {
                    DataRow instrumentRow = instrumentTable.Rows[i];

                    InstrumentData tmpUutGeneralData = new InstrumentData();

                    // The table's ID column becomes UUTID, the value other code uses to find this
                    // instrument's calibration records.
                    tmpUutGeneralData.UUTID= CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "ID");
                    tmpUutGeneralData.Identity = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Identity");
                    tmpUutGeneralData.Description = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Description");
                    tmpUutGeneralData.InputAppNumber = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "InputAppNumber");
                    tmpUutGeneralData.InputItemID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "InputItemID");
                    tmpUutGeneralData.InputItemName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputItemName");
                    // The InputUnitID column is stored in InputUnitIndex, and OutputUnitID is
                    // handled the same way below.
                    tmpUutGeneralData.InputUnitIndex = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "InputUnitID");
                    tmpUutGeneralData.InputUnitName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputUnitName");
                    // Range limits are read as text and kept as text after
                    // ConvertToNativeStringFromZHCN; nothing here parses them into numbers.
                    string inputMin = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputLRV");
                    tmpUutGeneralData.InputMinNativeString = CommonMethod.ConvertToNativeStringFromZHCN(inputMin);
                    string inputMax = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputURV");
                    tmpUutGeneralData.InputMaxNativeString = CommonMethod.ConvertToNativeStringFromZHCN(inputMax);
                    tmpUutGeneralData.OutputAppNumber = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "OutputAppNumber");
                    tmpUutGeneralData.OutputItemID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "OutputItemID");
                    tmpUutGeneralData.OutputItemName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputItemName");
                    tmpUutGeneralData.OutputUnitIndex = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "OutputUnitID");
                    tmpUutGeneralData.OutputUnitName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputUnitName");
                    string outputMin = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputLRV");
                    tmpUutGeneralData.OutputMinNativeString = CommonMethod.ConvertToNativeStringFromZHCN(outputMin);
                    string outputMax = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputURV");
                    tmpUutGeneralData.OutputMaxNativeString = CommonMethod.ConvertToNativeStringFromZHCN(outputMax);
                    string setPoint = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "SetPoint");
                    tmpUutGeneralData.SetPointNativeString = CommonMethod.ConvertToNativeStringFromZHCN(setPoint);
                    string tolerance = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Tolerance");
                    tmpUutGeneralData.ToleranceNativeValue = CommonMethod.ConvertToNativeStringFromZHCN(tolerance);
                    string fsPercent = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "FSPercent");
                    tmpUutGeneralData.FSPercent = CommonMethod.ConvertToNativeStringFromZHCN(fsPercent);
                    // The RDTolerance column feeds ReadErrorValue; the column and property names
                    // differ, so search by column name when tracing it.
                    string errDecimalRDPercentD = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "RDTolerance");
                    tmpUutGeneralData.ReadErrorValue = CommonMethod.ConvertToNativeStringFromZHCN(errDecimalRDPercentD);
                    string resolution = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Resolution");
                    tmpUutGeneralData.ResolutionNativeString = CommonMethod.ConvertToNativeStringFromZHCN(resolution);
                    // The letter is trimmed and compared case-insensitively, so " g " maps to G.
                    // Any other text, including empty, leaves PType at the value a new
                    // InstrumentData already holds.
                    string pTypeString = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "PressureType");
                    if ("G".Equals(pTypeString.Trim(),StringComparison.CurrentCultureIgnoreCase))
                    {
                        tmpUutGeneralData.PType = PressureType.G;
                    }
                    else if ("A".Equals(pTypeString.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        tmpUutGeneralData.PType = PressureType.A;
                    }
                    else if ("D".Equals(pTypeString.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        tmpUutGeneralData.PType = PressureType.D;
                    }
                    tmpUutGeneralData.Model = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Model");
                    tmpUutGeneralData.SerialNumber = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "SerialNumber");
                    tmpUutGeneralData.Remarks = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Remarks");
                    // Integer columns are cast straight to their enums. A number with no matching
                    // enum member still casts without error and is carried through unchanged.
                    tmpUutGeneralData.CalibrationFrequency = (CalibrationFrequencyEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "CalibrationFrequencyID");
                    tmpUutGeneralData.FirstCalDate = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "FirstCalDate");
                    tmpUutGeneralData.LastCalDate = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "LastCalDate");
                    tmpUutGeneralData.NextCalDate = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "NextCalDate");
                    tmpUutGeneralData.UutTypeID = (InstrumentTypeEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "UUTTypeId");
                    tmpUutGeneralData.Classification = (ClassificationEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "Classification");
                    tmpUutGeneralData.Status = (InstrumentStatusEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "Status");
                    tmpUutGeneralData.IsKeepOnSchedule = CommonMethod.GetDataRowFieldValueToBoolean(instrumentRow, "IsKeepOnSchedule");
                    tmpUutGeneralData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "UpdateDateTime");

                    // The three foreign-key IDs are read first and resolved only after all plain
                    // fields are set.
                    int manufacturerID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "ManufacturerID");
                    int locationID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "LocationID");
                    int customerID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "CustomerID");

                    // A new CommonDAO is created for every row, and each of the three lookups is a
                    // separate call, so n rows cost 3n extra lookups.
                    CommonDAO common = new CommonDAO();
                    tmpUutGeneralData.Manufacturer = common.GetManufacturerDataByID(manufacturerID);
                    tmpUutGeneralData.Location = common.GetLocationDataByID(locationID);
                    tmpUutGeneralData.Customer = common.GetCustomerDataByID(customerID);
                    
                    // The object is added only after all fields and lookups succeed; an exception
                    // in any of them abandons the whole list.
                    instrumentLst.Add(tmpUutGeneralData);
                }


                return instrumentLst;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据唯一标识加载校准仪表数据
        /// </summary>
        /// <param name="identity">唯一标识</param>
        public List<InstrumentData> GetInstrumentDataByIdentity(string  identity)
        {
            try
            {

                // Same result shape as GetInstrumentDataList: an empty list when nothing matches,
                // never null.
                List<InstrumentData> instrumentLst = new List<InstrumentData>();

                StringBuilder stringBuildSql = new StringBuilder();
                stringBuildSql.AppendLine("SELECT  *  FROM  tb_Instruments  ");
                // Identity is bound as a parameter, so its text is never spliced into the SQL.
                stringBuildSql.AppendLine("WHERE  Identity = @Identity");

                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();

                SQLiteParameter param1 = new SQLiteParameter("@Identity", DbType.String);
                // A null identity is bound as empty text, so it matches rows whose Identity is ''
                // rather than rows where it is SQL NULL.
                param1.Value = identity ?? string.Empty;
                sqlParams.Add(param1);

                string tableName = "tb_Instruments";
                DataSet instrumentSet = SQLiteDataHelper.Query(stringBuildSql.ToString(), tableName, sqlParams.ToArray());
                // As in the ID lookup, the table is read back under the name that was passed to
                // Query.
                DataTable instrumentTable = instrumentSet.Tables[tableName];
                if (instrumentTable == null || instrumentTable.Rows.Count == 0)
                {
                    return instrumentLst;
                }

                // Each matching row is mapped exactly as in GetInstrumentDataList, so any field
                // added or renamed there must be changed here too.
                for (int i = 0; i < instrumentTable.Rows.Count; i++)
                {
                    DataRow instrumentRow = instrumentTable.Rows[i];

                    InstrumentData tmpUutGeneralData = new InstrumentData();

                    // The ID column is stored as UUTID here as well.
                    tmpUutGeneralData.UUTID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "ID");
                    tmpUutGeneralData.Identity = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Identity");
                    tmpUutGeneralData.Description = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Description");
                    tmpUutGeneralData.InputAppNumber = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "InputAppNumber");
                    tmpUutGeneralData.InputItemID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "InputItemID");
                    tmpUutGeneralData.InputItemName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputItemName");
                    tmpUutGeneralData.InputUnitIndex = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "InputUnitID");
                    tmpUutGeneralData.InputUnitName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputUnitName");
                    // Range values again stay as converted text, not parsed numbers.
                    string inputMin = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputLRV");
                    tmpUutGeneralData.InputMinNativeString = CommonMethod.ConvertToNativeStringFromZHCN(inputMin);
                    string inputMax = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "InputURV");
                    tmpUutGeneralData.InputMaxNativeString = CommonMethod.ConvertToNativeStringFromZHCN(inputMax);
                    tmpUutGeneralData.OutputAppNumber = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "OutputAppNumber");
                    tmpUutGeneralData.OutputItemID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "OutputItemID");
                    tmpUutGeneralData.OutputItemName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputItemName");
                    tmpUutGeneralData.OutputUnitIndex = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "OutputUnitID");
                    tmpUutGeneralData.OutputUnitName = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputUnitName");
                    string outputMin = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputLRV");
                    tmpUutGeneralData.OutputMinNativeString = CommonMethod.ConvertToNativeStringFromZHCN(outputMin);
                    string outputMax = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "OutputURV");
                    tmpUutGeneralData.OutputMaxNativeString = CommonMethod.ConvertToNativeStringFromZHCN(outputMax);
                    string setPoint = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "SetPoint");
                    tmpUutGeneralData.SetPointNativeString = CommonMethod.ConvertToNativeStringFromZHCN(setPoint);
                    string tolerance = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Tolerance");
                    tmpUutGeneralData.ToleranceNativeValue = CommonMethod.ConvertToNativeStringFromZHCN(tolerance);
                    string fsPercent = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "FSPercent");
                    tmpUutGeneralData.FSPercent = CommonMethod.ConvertToNativeStringFromZHCN(fsPercent);
                    string errDecimalRDPercentD = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "RDTolerance");
                    tmpUutGeneralData.ReadErrorValue = CommonMethod.ConvertToNativeStringFromZHCN(errDecimalRDPercentD);
                    string resolution = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Resolution");
                    tmpUutGeneralData.ResolutionNativeString = CommonMethod.ConvertToNativeStringFromZHCN(resolution);
                    string pTypeString = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "PressureType");
                    // The same trimmed, case-insensitive G/A/D matching applies, and unmatched
                    // text leaves PType unchanged.
                    if ("G".Equals(pTypeString.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        tmpUutGeneralData.PType = PressureType.G;
                    }
                    else if ("A".Equals(pTypeString.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        tmpUutGeneralData.PType = PressureType.A;
                    }
                    else if ("D".Equals(pTypeString.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        tmpUutGeneralData.PType = PressureType.D;
                    }
                    tmpUutGeneralData.Model = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Model");
                    tmpUutGeneralData.SerialNumber = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "SerialNumber");
                    tmpUutGeneralData.Remarks = CommonMethod.GetDataRowFieldValueToString(instrumentRow, "Remarks");
                    // Out-of-range integers cast to the enums without error, as in the other
                    // loader.
                    tmpUutGeneralData.CalibrationFrequency = (CalibrationFrequencyEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "CalibrationFrequencyID");
                    tmpUutGeneralData.FirstCalDate = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "FirstCalDate");
                    tmpUutGeneralData.LastCalDate = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "LastCalDate");
                    tmpUutGeneralData.NextCalDate = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "NextCalDate");
                    tmpUutGeneralData.UutTypeID = (InstrumentTypeEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "UUTTypeId");
                    tmpUutGeneralData.Classification = (ClassificationEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "Classification");
                    tmpUutGeneralData.Status = (InstrumentStatusEnum)CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "Status");
                    tmpUutGeneralData.IsKeepOnSchedule = CommonMethod.GetDataRowFieldValueToBoolean(instrumentRow, "IsKeepOnSchedule");
                    tmpUutGeneralData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(instrumentRow, "UpdateDateTime");

                    int manufacturerID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "ManufacturerID");
                    int locationID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "LocationID");
                    int customerID = CommonMethod.GetDataRowFieldValueToInt32(instrumentRow, "CustomerID");

                    // Again one CommonDAO and three lookups per row.
                    CommonDAO common = new CommonDAO();
                    tmpUutGeneralData.Manufacturer = common.GetManufacturerDataByID(manufacturerID);
                    tmpUutGeneralData.Location = common.GetLocationDataByID(locationID);
                    tmpUutGeneralData.Customer = common.GetCustomerDataByID(customerID);

                    instrumentLst.Add(tmpUutGeneralData);
                }


                // The list keeps rows in the order the query returned them; no sorting is applied.
                return instrumentLst;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        ///检查是否存在校准仪表数据
        /// </summary>
        /// <param name="identity">唯一标识</param>
        /// <returns>存在返回true，否则返回false</returns>
        /// <exception cref="System.Exception">操作数据时发生异常</exception>
        public bool CheckExistInstrumentData(string identity)
        {
            try
            {
                // Identity is placed inside a quoted literal, with each single quote doubled so
                // the string stays one literal; for example AB'1 becomes 'AB''1'. A null identity
                // is treated as empty text.
                StringBuilder instrumentBuilder = new StringBuilder();
                instrumentBuilder.AppendLine("SELECT COUNT(Identity)  FROM  tb_Instruments  ");
                instrumentBuilder.AppendLine(string.Format("WHERE  Identity ='{0}'", (identity ?? string.Empty).Replace("'", "''")));
                // Exists decides the result from the COUNT query, and its value is returned
                // unchanged.
                return SQLiteDataHelper.Exists(instrumentBuilder.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        ///检查是否存在校准仪表数据
        /// </summary>
        /// <param name="uutGeneralData">校准仪表数据</param>
        /// <returns>存在返回true，否则返回false</returns>
        /// <exception cref="System.Exception">操作数据时发生异常</exception>
        public bool CheckExistInstrumentData(InstrumentData uutGeneralData)
        {
            try
            {
                // This overload reads the Identity from the object, with the same null-to-empty
                // and quote-doubling handling. A null uutGeneralData throws when its Identity is
                // read, and that exception goes to the caller.
                StringBuilder instrumentBuilder = new StringBuilder();
                instrumentBuilder.AppendLine("SELECT COUNT(Identity)  FROM  tb_Instruments  ");
                instrumentBuilder.AppendLine(string.Format("WHERE  Identity ='{0}'", (uutGeneralData.Identity ?? string.Empty).Replace("'", "''")));
                // Identity is the only property compared, so two instruments that differ only in
                // other fields count as the same.
                return SQLiteDataHelper.Exists(instrumentBuilder.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
