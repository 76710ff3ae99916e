/*
 * Maps base data between callers and MasterDAO. Each call creates a new MasterDAO, runs one query
 * or update, and returns the result. Temperature units come back as a DataTable and are copied row
 * by row into TemperatureUnit objects. The output-signal list and item updates pass straight
 * through to the DAO. No state is kept between calls, so the methods can be called in any order.
 */
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.DAO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace Telveria.FW.Controller
{
    /// <summary>
    /// This is class of the master controller of the Base data;
    /// Reads the TemperatureUnit data and the pressure transmitter output signals of the Base data.
    /// </summary>
    public class MasterController
    {

        /// <summary>
        /// Get the TemperatureUnit data List.
        /// </summary>
        /// <returns>The Unit list; empty when no unit is found.</returns>
        public List<TemperatureUnit> GetTemperatureUnitList()
        {
            try
            {
                // The list is created before the query so that the no-data path returns an empty
                // list instead of null.
                List<TemperatureUnit> temperatureUnitList = new List<TemperatureUnit>();

                MasterDAO masterDAO = new MasterDAO();
                DataTable dt = masterDAO.GetTemperatureUnitList();

                // A null table and a table with zero rows are treated the same and both give an
                // empty list.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return temperatureUnitList;
                }

                // Rows are copied in the order the DAO returns them, one TemperatureUnit per row;
                // a three-row table gives a three-item list.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow drTemperatureUnit = dt.Rows[i];
                    TemperatureUnit temperatureUnit = new TemperatureUnit();
                    temperatureUnit.ID = CommonMethod.GetDataRowFieldValueToInt32(drTemperatureUnit, "ID");
                    // Tag is filled from the Name column, so a caller reading Tag gets the stored
                    // name.
                    temperatureUnit.Tag = CommonMethod.GetDataRowFieldValueToString(drTemperatureUnit, "Name");
                    temperatureUnit.Description = CommonMethod.GetDataRowFieldValueToString(drTemperatureUnit, "Description");
                    temperatureUnit.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(drTemperatureUnit, "UpdateDateTime");
                    temperatureUnit.Operator = CommonMethod.GetDataRowFieldValueToString(drTemperatureUnit, "Operator");

                    temperatureUnitList.Add(temperatureUnit);
                }

                return temperatureUnitList;
            }
            catch (Exception ex)
            {
                // Any exception from the DAO or from a field conversion reaches the caller, and no
                // partly built list is returned.
                throw ex;
            }
        }

        /// <summary>
        /// Get the pressure transmitter output signal array.
        /// </summary>
        /// <returns></returns>
        public List<ItemData> GetPressureTransmitterOutputSignalArray(int uutType)
        {
            try
            {
                MasterDAO masterDAO = new MasterDAO();
                // uutType is handed to the DAO unchanged, and its list is returned as-is with no
                // mapping or empty check here.
                return masterDAO.GetPressureTransmitterOutputSignalArray(uutType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool UpdateItemData(ItemData itemData) 
        {
            try
            {
                MasterDAO masterDAO = new MasterDAO();
                // The return value is the DAO's success flag for the update of this ItemData.
                return masterDAO.UpdateItemData(itemData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
