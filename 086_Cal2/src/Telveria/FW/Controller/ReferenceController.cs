/*
 * Maps reference equipment records between callers and ReferenceDAO. Reads return DataTables that
 * are copied field by field into ReferenceData objects, one object per row. Insert and update
 * calls go the other way and turn a ReferenceData into named SQLiteParameter arrays for the DAO's
 * statements. Each method creates its own ReferenceDAO and keeps no state, so calls are
 * independent. The read methods differ on an empty result: the full list gives an empty list,
 * while single-record lookups and the model list give null.
 */
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.DAO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace Telveria.FW.Controller
{
    /// <summary>
    /// This is class of the reference controller.
    /// Save the EquipmentData of the Reference.
    /// </summary>
    public class ReferenceController
    {
        /// <summary>
        /// get all the reference list.
        /// </summary>
        /// <returns></returns>
        public List<ReferenceData> GetEquipmentDataList() 
        {
            try
            {
                // The list is created first so an empty or missing table returns an empty list
                // rather than null.
                List<ReferenceData> referenceDataList = new List<ReferenceData>();

                ReferenceDAO referenceDAO = new ReferenceDAO();
                DataTable dt = referenceDAO.GetEquipmentDataList();

                // Both a null table and a zero-row table take this early exit.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return referenceDataList;
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow drReference = dt.Rows[i];
                    ReferenceData referenceData = new ReferenceData();
                    // ReferenceID is read from the ID column, the same key that the insert, update
                    // and delete methods send back as @ID.
                    referenceData.ReferenceID = CommonMethod.GetDataRowFieldValueToInt32(drReference, "ID");
                    referenceData.Model = CommonMethod.GetDataRowFieldValueToString(drReference, "Model");
                    referenceData.SerialNumber = CommonMethod.GetDataRowFieldValueToString(drReference, "SerialNumber");
                    referenceData.Manufacturer = CommonMethod.GetDataRowFieldValueToString(drReference, "Manufacturer");
                    referenceData.CertificateSN = CommonMethod.GetDataRowFieldValueToString(drReference, "CertificateSN");
                    referenceData.Accuracy = CommonMethod.GetDataRowFieldValueToString(drReference, "Accuracy");
                    // Expires and UpdateDateTime go through the DateTime converter, which pairs
                    // with the insert and update methods writing them as strings in the "s"
                    // format.
                    referenceData.Expires = CommonMethod.GetDataRowFieldValueToDateTime(drReference, "Expires");
                    referenceData.Remarks = CommonMethod.GetDataRowFieldValueToString(drReference, "Remarks");
                    referenceData.Operator = CommonMethod.GetDataRowFieldValueToString(drReference, "Operator");
                    // The property and column are both spelled FirewareVersion, and the insert and
                    // update parameters use that same spelling.
                    referenceData.FirewareVersion = CommonMethod.GetDataRowFieldValueToString(drReference, "FirewareVersion");
                    referenceData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(drReference, "UpdateDateTime");

                    referenceDataList.Add(referenceData);
                }

                return referenceDataList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get the Equipment data By Using Equipment ID.
        /// </summary>
        /// <param name="equipmentID">the Equipment ID</param>
        /// <returns>the Equipment data</returns>
        public ReferenceData GetEquipmentDataListByEquipmentID(int equipmentID)
        {
            try
            {
                ReferenceDAO referenceDAO = new ReferenceDAO();
                // The lookup key goes to the DAO unchanged; this method adds no range check on
                // equipmentID.
                DataTable dt = referenceDAO.GetEquipmentDataListByEquipmentID(equipmentID);

                // A missing record gives null, so callers must check for null before using the
                // result.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }

                // Only the first row is mapped, and any further rows in the table are ignored.
                DataRow drReference = dt.Rows[0];
                ReferenceData referenceData = new ReferenceData();
                referenceData.ReferenceID = CommonMethod.GetDataRowFieldValueToInt32(drReference, "ID");
                referenceData.Model = CommonMethod.GetDataRowFieldValueToString(drReference, "Model");
                referenceData.SerialNumber = CommonMethod.GetDataRowFieldValueToString(drReference, "SerialNumber");
                referenceData.Manufacturer = CommonMethod.GetDataRowFieldValueToString(drReference, "Manufacturer");
                referenceData.CertificateSN = CommonMethod.GetDataRowFieldValueToString(drReference, "CertificateSN");
                referenceData.Accuracy = CommonMethod.GetDataRowFieldValueToString(drReference, "Accuracy");
                referenceData.Expires = CommonMethod.GetDataRowFieldValueToDateTime(drReference, "Expires");
                referenceData.Remarks = CommonMethod.GetDataRowFieldValueToString(drReference, "Remarks");
                referenceData.Operator = CommonMethod.GetDataRowFieldValueToString(drReference, "Operator");
                referenceData.FirewareVersion = CommonMethod.GetDataRowFieldValueToString(drReference, "FirewareVersion");
                referenceData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(drReference, "UpdateDateTime");

                return referenceData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get the Equipment data By Using Serial Number.
        /// </summary>
        /// <param name="serialNumber">the serial number</param>
        /// <returns>the Equipment data</returns>
        public ReferenceData GetEquipmentDataListBySerialNumber(string serialNumber)
        {
            try
            {
                ReferenceDAO referenceDAO = new ReferenceDAO();
                // The serial number is passed to the DAO as given, with no trimming or null check
                // here.
                DataTable dt = referenceDAO.GetEquipmentDataListBySerialNumber(serialNumber);

                // If no record matches the serial number, the method returns null, the same as the
                // ID lookup does.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }

                // When several records share a serial number, the first row the DAO returns is the
                // one used.
                DataRow drReference = dt.Rows[0];
                ReferenceData referenceData = new ReferenceData();
                referenceData.ReferenceID = CommonMethod.GetDataRowFieldValueToInt32(drReference, "ID");
                referenceData.Model = CommonMethod.GetDataRowFieldValueToString(drReference, "Model");
                referenceData.SerialNumber = CommonMethod.GetDataRowFieldValueToString(drReference, "SerialNumber");
                referenceData.Manufacturer = CommonMethod.GetDataRowFieldValueToString(drReference, "Manufacturer");
                referenceData.CertificateSN = CommonMethod.GetDataRowFieldValueToString(drReference, "CertificateSN");
                referenceData.Accuracy = CommonMethod.GetDataRowFieldValueToString(drReference, "Accuracy");
                referenceData.Expires = CommonMethod.GetDataRowFieldValueToDateTime(drReference, "Expires");
                referenceData.Remarks = CommonMethod.GetDataRowFieldValueToString(drReference, "Remarks");
                referenceData.Operator = CommonMethod.GetDataRowFieldValueToString(drReference, "Operator");
                referenceData.FirewareVersion = CommonMethod.GetDataRowFieldValueToString(drReference, "FirewareVersion");
                referenceData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(drReference, "UpdateDateTime");

                return referenceData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// get the Max Equipment ID.
        /// </summary>
        /// <returns></returns>
        public int GetMaxEquipmentID()
        {
            try
            {
                ReferenceDAO referenceDAO = new ReferenceDAO();
                // The DAO's value is returned unchanged, and the method adds no handling of its
                // own for an empty table.
                return referenceDAO.GetMaxEquipmentID();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Insert the Equipment Data.
        /// </summary>
        /// <param name="equipmentData">the equipment data.</param>
        /// <returns>true - insert success; false - insert failed.</returns>
        public bool InsertEquipmentData(ReferenceData equipmentData)
        {
            try
            {
                // Each parameter name must match a placeholder in the DAO's insert statement, so
                // renaming one here means changing it there too.
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                // The caller supplies the ID, which GetMaxEquipmentID can help choose; this method
                // does not generate it.
                SQLiteParameter parameterItem = new SQLiteParameter("@ID", DbType.Int32);
                parameterItem.Value = equipmentData.ReferenceID;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@SerialNumber", DbType.String);
                parameterItem.Value = equipmentData.SerialNumber;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Model", DbType.String);
                parameterItem.Value = equipmentData.Model;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Manufacturer", DbType.String);
                parameterItem.Value = equipmentData.Manufacturer;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@CertificateSN", DbType.String);
                parameterItem.Value = equipmentData.CertificateSN;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Accuracy", DbType.String);
                parameterItem.Value = equipmentData.Accuracy;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Expires", DbType.String);
                // Expires is stored as a string in the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss,
                // which keeps text order the same as time order.
                parameterItem.Value = equipmentData.Expires.ToString("s");
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Remarks", DbType.String);
                parameterItem.Value = equipmentData.Remarks;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Operator", DbType.String);
                parameterItem.Value = equipmentData.Operator;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@FirewareVersion", DbType.String);
                parameterItem.Value = equipmentData.FirewareVersion;
                parameterList.Add(parameterItem);

                // New records always get Classification 0, whatever the ReferenceData holds.
                parameterItem = new SQLiteParameter("@Classification", DbType.Int32);
                parameterItem.Value = 0;
                parameterList.Add(parameterItem);

                // Status is likewise fixed at 0 for every insert.
                parameterItem = new SQLiteParameter("@Status", DbType.Int32);
                parameterItem.Value = 0;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // UpdateDateTime uses the same "s" string format as Expires.
                parameterItem.Value = equipmentData.UpdateDateTime.ToString("s");
                parameterList.Add(parameterItem);

                ReferenceDAO referenceDAO = new ReferenceDAO();
                // The parameter list is turned into an array for the DAO, and the DAO's flag is
                // returned as the insert result.
                return referenceDAO.InsertEquipmentData(parameterList.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update the Equipment Data.
        /// </summary>
        /// <param name="equipmentData">the equipment data.</param>
        /// <returns>true - Update success; false - Update failed.</returns>
        public bool UpdateEquipmentData(ReferenceData equipmentData)
        {
            try
            {
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                // The update sends the same fields as the insert except Classification and Status,
                // so those two are not included in an update.
                SQLiteParameter parameterItem = new SQLiteParameter("@ID", DbType.Int32);
                parameterItem.Value = equipmentData.ReferenceID;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@SerialNumber", DbType.String);
                parameterItem.Value = equipmentData.SerialNumber;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Model", DbType.String);
                parameterItem.Value = equipmentData.Model;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Manufacturer", DbType.String);
                parameterItem.Value = equipmentData.Manufacturer;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@CertificateSN", DbType.String);
                parameterItem.Value = equipmentData.CertificateSN;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Accuracy", DbType.String);
                parameterItem.Value = equipmentData.Accuracy;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Expires", DbType.String);
                parameterItem.Value = equipmentData.Expires.ToString("s");
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Remarks", DbType.String);
                parameterItem.Value = equipmentData.Remarks;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@Operator", DbType.String);
                parameterItem.Value = equipmentData.Operator;
                parameterList.Add(parameterItem);

                parameterItem = new SQLiteParameter("@FirewareVersion", DbType.String);
                parameterItem.Value = equipmentData.FirewareVersion;
                parameterList.Add(parameterItem);


                // UpdateDateTime is taken from the object as given, so the caller must set it
                // before the call if it should change.
                parameterItem = new SQLiteParameter("@UpdateDateTime", DbType.String);
                parameterItem.Value = equipmentData.UpdateDateTime.ToString("s");
                parameterList.Add(parameterItem);

                ReferenceDAO referenceDAO = new ReferenceDAO();
                // @ID is the record key, and the returned flag reports the DAO's update result.
                return referenceDAO.UpdateEquipmentData(parameterList.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete the Equipment Data.
        /// </summary>
        /// <param name="equipmentData">the equipment data.</param>
        /// <returns>true - Delete success; false - Delete failed.</returns>
        public bool DeleteEquipmentData(ReferenceData equipmentData)
        {
            try
            {
                ReferenceDAO referenceDAO = new ReferenceDAO();
                // Only ReferenceID is read from the object, and the other fields have no effect on
                // which record is deleted.
                return referenceDAO.DeleteEquipmentData(equipmentData.ReferenceID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get the Reference Model List.
        /// </summary>
        /// <returns>the Reference Model List</returns>
        public List<string> GetReferenceModelList()
        {
            try
            {
                // Unlike GetEquipmentDataList, this list is not returned when the query finds
                // nothing.
                List<string> referenceModelList = new List<string>();
                
                ReferenceDAO referenceDAO = new ReferenceDAO();
                DataTable dt = referenceDAO.GetReferenceModelList();

                // A null or empty table gives null here, not an empty list, so callers must check
                // for null.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }

                
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow drReferenceModel = dt.Rows[i];
                    // Each Model value is added as read, with no filtering or sorting here; any
                    // such handling comes from the DAO's query.
                    string model = CommonMethod.GetDataRowFieldValueToString(drReferenceModel, "Model");
                    referenceModelList.Add(model);
                }
                
                return referenceModelList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get the Equipment count
        /// </summary>
        /// <returns>the Equipment count</returns>
        public int GetEquipmentCount()
        {
            try
            {
                ReferenceDAO referenceDAO = new ReferenceDAO();
                // The DAO's count is returned unchanged.
                return referenceDAO.GetEquipmentCount();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
