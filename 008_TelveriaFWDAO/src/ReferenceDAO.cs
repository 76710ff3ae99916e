/*
 * Gives access to the tb_Reference table, plus the model tag list in tb_M_Model, through the
 * static SQLiteDataHelper. Queries return raw DataTables, taken from the returned DataSet under
 * the same name that was passed to Query. Insert and update take a SQLiteParameter array built by
 * the caller, so the caller must supply a value for every placeholder in those statements. Insert
 * and update report success only when exactly one row is affected; delete reports success whenever
 * the statement runs. Exceptions are rethrown to the caller.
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
    /// 此类提供标准表对应的数据库的相关操作。
    /// </summary>
    public class ReferenceDAO
    {
        /// <summary>
        /// 获取标准器参数列表
        /// </summary>
        public DataTable GetEquipmentDataList()
        {
            try
            {
                // SQl查询语句
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT tb_Reference.*");
                sql.AppendLine("FROM tb_Reference");
                // Rows come back with the least recently updated first. SELECT * means the columns
                // follow the table's own definition order.
                sql.AppendLine("ORDER BY tb_Reference.UpdateDateTime ASC");

                string tableName = "tb_Reference";
                DataSet ds = SQLiteDataHelper.Query(sql.ToString(), tableName);

                return ds.Tables[tableName];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取标准器参数列表
        /// </summary>
        public DataTable GetEquipmentDataListByEquipmentID(int referenceID)
        {
            try
            {
                // SQl查询语句
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT tb_Reference.*");
                sql.AppendLine("FROM tb_Reference");
                // The integer is written inside quotes. For example, referenceID 7 produces "WHERE
                // tb_Reference.ID ='7'".
                sql.AppendLine(string.Format("WHERE  tb_Reference.ID ='{0}'", referenceID));

                string tableName = "tb_Reference";
                DataSet ds = SQLiteDataHelper.Query(sql.ToString(), tableName);

                return ds.Tables[tableName];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取标准器参数列表
        /// </summary>
        public DataTable GetEquipmentDataListBySerialNumber(string serialNumber)
        {
            try
            {
                // SQl查询语句
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT tb_Reference.*");
                sql.AppendLine("FROM tb_Reference");
                // A null serial number becomes an empty string, and each single quote is doubled
                // so the literal stays closed. For example, AB'1 is sent as 'AB''1'.
                sql.AppendLine(string.Format("WHERE  tb_Reference.SerialNumber ='{0}'", (serialNumber ?? string.Empty).Replace("'", "''")));

                string tableName = "tb_Reference";
                DataSet ds = SQLiteDataHelper.Query(sql.ToString(), tableName);

                return ds.Tables[tableName];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取最大的标准器编号ID
        /// </summary>
        public int GetMaxEquipmentID()
        {
            try
            {
                // Asks the helper for the largest ROWID in tb_Reference, which is the table's
                // internal SQLite row key rather than the ID column, and returns that value
                // unchanged.
                int maxId = SQLiteDataHelper.GetMaxID("ROWID", "tb_Reference");

                return maxId;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 插入新的标准器数据。
        /// </summary>
        public bool InsertEquipmentData(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder sql = new StringBuilder();

                // There is no column list, so the thirteen values bind by position to the table's
                // column order. The table must have exactly that many columns in this sequence, or
                // SQLite rejects the statement.
                sql.AppendLine("INSERT INTO  tb_Reference  VALUES(  ");
                sql.AppendLine("@ID,");
                sql.AppendLine("@SerialNumber,");
                sql.AppendLine("@Model,");
                sql.AppendLine("@Manufacturer,");
                sql.AppendLine("@CertificateSN,");
                sql.AppendLine("@Accuracy,");
                sql.AppendLine("@Expires,");
                sql.AppendLine("@Remarks,");
                sql.AppendLine("@Operator,");
                sql.AppendLine("@FirewareVersion,");
                sql.AppendLine("@Classification,");
                sql.AppendLine("@Status,");
                sql.AppendLine("@UpdateDateTime)");

                // A successful single-row insert returns 1, which maps to true; any other count
                // gives false.
                int row = SQLiteDataHelper.ExecuteSql(sql.ToString(), paramArray);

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

        /// <summary>
        /// 更新标准器数据。
        /// </summary>
        public bool UpdateEquipmentData(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder sql = new StringBuilder();

                // Classification and Status are not updated here. ID appears only in the WHERE
                // clause, so it selects the row and is never changed.
                sql.AppendLine("UPDATE  tb_Reference  SET  ");
                sql.AppendLine("SerialNumber =  @SerialNumber,  ");
                sql.AppendLine("Model =  @Model,  ");
                sql.AppendLine("Manufacturer =  @Manufacturer,  ");
                sql.AppendLine("CertificateSN =  @CertificateSN,  ");
                sql.AppendLine("Accuracy =  @Accuracy,  ");
                sql.AppendLine("Expires =  @Expires,  ");
                sql.AppendLine("Remarks =  @Remarks,  ");
                sql.AppendLine("Operator =  @Operator,  ");
                sql.AppendLine("FirewareVersion =  @FirewareVersion,  ");
                sql.AppendLine("UpdateDateTime =  @UpdateDateTime  ");
                sql.AppendLine("WHERE  ID =  @ID  ");

                int row = SQLiteDataHelper.ExecuteSql(sql.ToString(), paramArray);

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

        /// <summary>
        /// 删除标准器数据。
        /// </summary>
        public bool DeleteEquipmentData(int equipmentID)
        {
            // Returns true whenever the DELETE runs without an exception, including when no row
            // has the given ID, because the affected-row count is not checked.
            bool isSuccess = true;

            try
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("DELETE  FROM  tb_Reference  ");
                sql.AppendLine("WHERE  ID =  @ID  ");
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                SQLiteParameter param = new SQLiteParameter("@ID", DbType.Int32);
                param.Value = equipmentID;
                parameterList.Add(param);

                int row = SQLiteDataHelper.ExecuteSql(sql.ToString(), parameterList.ToArray());
            }
            catch (Exception ex)
            {
                isSuccess = false;
                throw ex;
            }

            return isSuccess;
        }

        /// <summary>
        /// 获取标准器型号列表
        /// </summary>
        public DataTable GetReferenceModelList()
        {
            try
            {
                // SQl查询语句
                StringBuilder sql = new StringBuilder();

                // Tag is aliased as Model, so callers read the column named Model. Rows follow
                // ascending ID.
                sql.AppendLine("SELECT  tb_M_Model.Tag AS Model    ");
                sql.AppendLine("FROM  tb_M_Model");
                sql.AppendLine("ORDER  BY  tb_M_Model.ID  ASC");

                string tableName = "tb_M_Model";
                DataSet ds = SQLiteDataHelper.Query(sql.ToString(), tableName);

                return ds.Tables[tableName];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取标准器总数
        /// </summary>
        public int GetEquipmentCount()
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                // COUNT on a column counts only rows whose SerialNumber is not NULL, so rows
                // without a serial number are left out of the total.
                sql.AppendLine("SELECT COUNT(SerialNumber)  FROM  tb_Reference  ");

                return SQLiteDataHelper.GetRecordCount(sql.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
