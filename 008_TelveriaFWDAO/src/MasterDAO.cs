/*
 * Reads and writes master lookup data in a SQLite database through the static SQLiteDataHelper.
 * One query returns the temperature unit table as a raw DataTable. Another maps the item rows of
 * one UUT type into ItemData objects. An update writes an edited ItemData back. Range bounds are
 * stored as strings: reading passes them through ConvertToNativeStringFromZHCN, and updating
 * passes them back through ConvertToZHCNStringFromNative, so a value that is read, edited and
 * saved goes through both conversions in that order. Every method rethrows any exception to its
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telveria.FW.ApplicationData;
using System.Data;
using System.Data.SQLite;
using Telveria.FW.BaseDAO;
using Telveria.FW.Common;

namespace Telveria.FW.DAO
{
    /// <summary>
    /// Holds no fields, so each call builds its own SQL text and runs it independently through
    /// SQLiteDataHelper.
    /// </summary>
    public class MasterDAO
    {
        /// <summary>
        /// Returns every temperature unit row with its five listed columns, in ascending ID order,
        /// as the DataTable that Query fills under the name tb_M_TemperatureUnit.
        /// </summary>
        public DataTable GetTemperatureUnitList()
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("  SELECT  tb_M_TemperatureUnit.ID,  ");
                sql.AppendLine("          tb_M_TemperatureUnit.Name,  ");
                sql.AppendLine("          tb_M_TemperatureUnit.Description,  ");
                sql.AppendLine("          tb_M_TemperatureUnit.UpdateDateTime,  ");
                sql.AppendLine("          tb_M_TemperatureUnit.Operator  ");
                sql.AppendLine("  FROM  tb_M_TemperatureUnit  ");
                sql.AppendLine("  ORDER BY  tb_M_TemperatureUnit.ID  ASC  ");

                // The same name is passed to Query and then used to look up the table in the
                // returned DataSet. If the two differ, Tables[name] yields null instead of the
                // result.
                string tableName = "tb_M_TemperatureUnit";
                DataSet dataSet = SQLiteDataHelper.Query(sql.ToString(), tableName);

                return dataSet.Tables[tableName];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds one ItemData per tb_M_Items row whose UUTType equals the argument. The list order
        /// follows SortNumber.
        /// </summary>
        public List<ItemData> GetPressureTransmitterOutputSignalArray(int uutType)
        {
            try
            {
                List<ItemData> itemDataList = new List<ItemData>();

                StringBuilder sql = new StringBuilder();
                sql.AppendLine(" SELECT tb_M_Items.ID,  ");
                sql.AppendLine("        tb_M_Items.AppNumber,  ");
                sql.AppendLine("        tb_M_Items.ItemType,  ");
                sql.AppendLine("        tb_M_Items.UUTType,  ");
                sql.AppendLine("        tb_M_Items.SortNumber,  ");
                sql.AppendLine("        tb_M_Items.ItemName,  ");
                sql.AppendLine("        tb_M_Items.DataBits,  ");
                sql.AppendLine("        tb_M_Items.Decimals,  ");
                sql.AppendLine("        tb_M_Items.RangeMinimum,  ");
                sql.AppendLine("        tb_M_Items.RangeMaximum,  ");
                sql.AppendLine("        tb_M_Items.RangeUnit,  ");
                sql.AppendLine("        tb_M_Items.UnitIndex,  ");
                sql.AppendLine("        tb_M_Items.Classification  ");
                sql.AppendLine(" FROM tb_M_Items  ");
                // uutType is an int, so it is formatted straight into the clause. For example, 3
                // produces "WHERE tb_M_Items.UUTType = 3".
                sql.AppendLine(string.Format(" WHERE tb_M_Items.UUTType =  {0}", uutType));
                sql.AppendLine(" ORDER BY tb_M_Items.SortNumber ASC  ");

                string tableName = "tb_M_Items";
                DataSet dataSet = SQLiteDataHelper.Query(sql.ToString(), tableName);
                DataTable itemTabel = dataSet.Tables[tableName];

                // A missing or empty table returns an empty list rather than null, so callers can
                // iterate the result without a null check.
                if (itemTabel == null || itemTabel.Rows.Count == 0)
                {
                    return itemDataList;
                }

                for (int i = 0; i < itemTabel.Rows.Count; i++)
                {
                    DataRow dr = itemTabel.Rows[i];

                    ItemData itemData = new ItemData();
                    // Each field is read by column name through CommonMethod helpers, so these
                    // names must match the aliases in the SELECT list above.
                    itemData.Id = CommonMethod.GetDataRowFieldValueToInt32(dr, "ID");
                    itemData.AppNumber = CommonMethod.GetDataRowFieldValueToInt32(dr, "AppNumber");
                    // The integer columns are cast directly to their enums. A stored number that
                    // has no named member still casts without error.
                    itemData.IType = (ItemType)CommonMethod.GetDataRowFieldValueToInt32(dr, "ItemType");
                    itemData.UUTType = (InstrumentTypeEnum)CommonMethod.GetDataRowFieldValueToInt32(dr, "UUTType");
                    itemData.SortNumber = CommonMethod.GetDataRowFieldValueToInt32(dr, "SortNumber");
                    itemData.ItemName = CommonMethod.GetDataRowFieldValueToString(dr, "ItemName");
                    itemData.DataBits = CommonMethod.GetDataRowFieldValueToInt32(dr, "DataBits");
                    itemData.Decimals = CommonMethod.GetDataRowFieldValueToInt32(dr, "Decimals");

                    // RangeMinimum and RangeMaximum are read as strings and converted to the
                    // native string form. Only that converted form is kept on ItemData.
                    string rangeMinimum = CommonMethod.GetDataRowFieldValueToString(dr, "RangeMinimum");
                    itemData.RangeMinimumNativeString = CommonMethod.ConvertToNativeStringFromZHCN(rangeMinimum);

                    string rangeMaximum = CommonMethod.GetDataRowFieldValueToString(dr, "RangeMaximum");
                    itemData.RangeMaximumNativeString = CommonMethod.ConvertToNativeStringFromZHCN(rangeMaximum);

                    itemData.RangeUnit = CommonMethod.GetDataRowFieldValueToString(dr, "RangeUnit");
                    itemData.UnitIndex = CommonMethod.GetDataRowFieldValueToInt32(dr, "UnitIndex");
                    itemData.ItemClassification = (ItemClassificationEnum)CommonMethod.GetDataRowFieldValueToInt32(dr, "Classification");

                    itemDataList.Add(itemData);
                }

                return itemDataList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes AppNumber, ItemName, DataBits, Decimals, both range bounds, RangeUnit and
        /// UnitIndex for one item, and returns true only when exactly one row changes. ItemType,
        /// SortNumber and Classification are not written. The row must match on both ID and
        /// UUTType, so an Id that exists under a different UUTType updates nothing and returns
        /// false.
        /// </summary>
        public bool UpdateItemData(ItemData itemData)
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("UPDATE  tb_M_Items  SET  ");
                sql.AppendLine("AppNumber =  @AppNumber,  ");
                sql.AppendLine("ItemName =  @ItemName,  ");
                sql.AppendLine("DataBits =  @DataBits,  ");
                sql.AppendLine("Decimals =  @Decimals,  ");
                sql.AppendLine("RangeMinimum =  @RangeMinimum,  ");
                sql.AppendLine("RangeMaximum =  @RangeMaximum,  ");
                sql.AppendLine("RangeUnit =  @RangeUnit,  ");
                sql.AppendLine("UnitIndex =  @UnitIndex  ");
                sql.AppendLine("WHERE  ID =  @ID  ");
                sql.AppendLine("AND  UUTType =  @UUTType  ");
                // Each parameter name must equal a placeholder in the statement above, because the
                // values bind by name.
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@AppNumber", DbType.Int32);
                param.Value = itemData.AppNumber;
                parameterList.Add(param);
                param = new SQLiteParameter("@ItemName", DbType.String);
                param.Value = itemData.ItemName;
                parameterList.Add(param);

                param = new SQLiteParameter("@DataBits", DbType.Int32);
                param.Value = itemData.DataBits;
                parameterList.Add(param);
                param = new SQLiteParameter("@Decimals", DbType.Int32);
                param.Value = itemData.Decimals;
                parameterList.Add(param);

                param = new SQLiteParameter("@RangeMinimum", DbType.String);
                // This reverses the read-path conversion, using the item's own
                // NumberDecimalSeparator to interpret the native string before storing it.
                param.Value = CommonMethod.ConvertToZHCNStringFromNative(itemData.RangeMinimumNativeString, itemData.NumberDecimalSeparator);
                parameterList.Add(param);
                param = new SQLiteParameter("@RangeMaximum", DbType.String);
                param.Value = CommonMethod.ConvertToZHCNStringFromNative(itemData.RangeMaximumNativeString, itemData.NumberDecimalSeparator);
                parameterList.Add(param);

                param = new SQLiteParameter("@RangeUnit", DbType.String);
                param.Value = itemData.RangeUnit;
                parameterList.Add(param);
                param = new SQLiteParameter("@UnitIndex", DbType.Int32);
                param.Value = itemData.UnitIndex;
                parameterList.Add(param);
                param = new SQLiteParameter("@ID", DbType.Int32);
                param.Value = itemData.Id;
                parameterList.Add(param);

                param = new SQLiteParameter("@UUTType", DbType.Int32);
                // The enum is cast back to int to match the integer UUTType column used in the
                // WHERE clause.
                param.Value = (int)itemData.UUTType;
                parameterList.Add(param);

                int row = SQLiteDataHelper.ExecuteSql(sql.ToString(), parameterList.ToArray());

                // Any other count, including zero when no row matches ID and UUTType together,
                // gives false.
                if (row == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
