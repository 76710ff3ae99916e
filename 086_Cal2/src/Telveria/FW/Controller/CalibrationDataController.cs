/*
 * Loads the stored calibration results for one instrument and turns each database row back into a
 * typed calibration task object. GetCalData reads the rows through CalibrationDataDAO. It picks
 * the concrete task class from the row's parsed reference version, and for a None reference also
 * from the instrument type. It then deserializes the binary NewDataStruct column into that class
 * and fills in reference equipment and dates from the row. The other two methods pass straight
 * through to the DAO, and every catch block rethrows, so DAO and parsing errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Telveria.FW.DAO;
using Telveria.FW.ApplicationData;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.ConST811;
using Telveria.FW.Common;

namespace Telveria.FW.Controller
{
    public class CalibrationDataController
    {
        /// <summary>
        /// 根据仪器ID及类型查询校验记录信息
        /// </summary>
        /// <param name="uutID"></param>
        /// <param name="uutType"></param>
        /// <returns></returns>
        public List<BaseCalTask> GetCalData(int uutID, InstrumentTypeEnum uutType)
        {
            try
            {
                // The list is created before any check, so every early exit returns an empty list
                // rather than null.
                List<BaseCalTask> lstCaldata = new List<BaseCalTask>();
                // An ID of 0 is treated as no instrument, and the method returns without querying
                // the database.
                if (uutID == 0)
                {
                    return lstCaldata;
                }

                CalibrationDataDAO caldataDAO = new CalibrationDataDAO();
                DataTable caldataTable = caldataDAO.GetCalData(uutID); //根据仪器ID查询仪器校准数据列表
                // A null table and a table with no rows both give an empty list.
                if (caldataTable == null || caldataTable.Rows.Count == 0)
                {
                    return lstCaldata;
                }

                //遍历，加载校验信息
                for (int i = 0; i < caldataTable.Rows.Count; i++)
                {
                    DataRow dataRow = caldataTable.Rows[i];

                    //反解
                    BaseCalTask calTask = null;
                    bool bParse = false;

                    string sRefSN = CommonMethod.GetDataRowFieldValueToString(dataRow, "ReferenceSN");
                    string refVersion = CommonMethod.GetDataRowFieldValueToString(dataRow, "ReferenceVersion");
                    // The ReferenceVersion text is parsed once per row; its ReferenceType drives
                    // the class choice below, and the parsed struct is stored on the task.
                    ReferenceVersionStruct refrenceVersion = ReferenceVersionStruct.Parse(refVersion);

                    string dataContent = CommonMethod.GetDataRowFieldValueToString(dataRow, "DataContent");
                    // Only rows whose DataContent text is null or empty are decoded; a row with
                    // DataContent set is skipped and never added to the result.
                    if (string.IsNullOrEmpty(dataContent))
                    {
                        // The binary payload comes from the NewDataStruct column, not from
                        // DataContent.
                        byte[] dataNewStruct = CommonMethod.GetDataRowFieldValueToByte(dataRow, "NewDataStruct");

                        // A Normal reference always maps to IXVOTRACalTask regardless of
                        // instrument type; only a NONE reference looks at the instrument type.
                        switch (refrenceVersion.ReferenceType)
                        {
                            case ReferenceTypeEnum.Normal:
                                {
                                    calTask = new IXVOTRACalTask();
                                    // The new instance only serves to call the generic
                                    // BinaryDeserializeCalData, and its return value replaces it,
                                    // so a null result leaves calTask null and the row is dropped
                                    // by the check further down.
                                    calTask = calTask.BinaryDeserializeCalData<IXVOTRACalTask>(dataNewStruct);
                                    bParse = true;

                                    break;
                                }

                            case ReferenceTypeEnum.None:
                                {
                                    // For a None reference, five pressure instrument types each
                                    // map to their own ConST811 task class, e.g.
                                    // P_PressureSwitches gives ConST811PressureSwitchTaskInfo; any
                                    // other type falls to default with bParse still false.
                                    switch (uutType)
                                    {
                                        case InstrumentTypeEnum.P_DialPressureGauges:
                                            {
                                                calTask = new ConST811DialPressureGaugeTaskInfo();
                                                calTask = calTask.BinaryDeserializeCalData<ConST811DialPressureGaugeTaskInfo>(dataNewStruct);
                                                bParse = true;
                                                break;
                                            }

                                        case InstrumentTypeEnum.P_DigitalPressureGauges:
                                            {
                                                calTask = new ConST811DigitalPressureGaugeTaskInfo();
                                                calTask = calTask.BinaryDeserializeCalData<ConST811DigitalPressureGaugeTaskInfo>(dataNewStruct);
                                                bParse = true;
                                                break;
                                            }
                                        case InstrumentTypeEnum.P_PressureTransmitters:
                                            {
                                                calTask = new ConST811PressureTransmitterTaskInfo();
                                                calTask = calTask.BinaryDeserializeCalData<ConST811PressureTransmitterTaskInfo>(dataNewStruct);
                                                bParse = true;
                                                break;
                                            }

                                        case InstrumentTypeEnum.P_IPConverters:
                                            {
                                                calTask = new ConST811IPConverterTaskInfo();
                                                calTask = calTask.BinaryDeserializeCalData<ConST811IPConverterTaskInfo>(dataNewStruct);
                                                bParse = true;
                                                break;
                                            }

                                        case InstrumentTypeEnum.P_PressureSwitches:
                                            {
                                                calTask = new ConST811PressureSwitchTaskInfo();
                                                calTask = calTask.BinaryDeserializeCalData<ConST811PressureSwitchTaskInfo>(dataNewStruct);
                                                bParse = true;
                                                break;
                                            }
                                        default:
                                            break;
                                    }
                                    break;
                                }
                            // Any reference type other than Normal or None also leaves bParse
                            // false, so the row is skipped.
                            default:
                                break;
                        }

                        // Both conditions must hold: bParse shows that a case matched, and the
                        // null check catches a deserializer that returned nothing.
                        if (bParse == true && calTask != null)
                        {
                            calTask.ReferenceVersion = refrenceVersion;

                            ReferenceController refController = new ReferenceController();
                            // Reference equipment is looked up by the row's ReferenceSN, with one
                            // ReferenceController call per accepted row.
                            calTask.ReferData = refController.GetEquipmentDataListBySerialNumber(sRefSN);
                            // The task ID and the three timestamps come from the database row and
                            // are assigned after deserialization, so they replace whatever the
                            // payload held for these properties.
                            calTask.TaskID = CommonMethod.GetDataRowFieldValueToInt32(dataRow, "TaskID");
                            calTask.CalDateAsFound = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "CalDateAsFound");
                            calTask.CalDateAsLeft = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "CalDateAsLeft");
                            calTask.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "UpdateDateTime");


                            lstCaldata.Add(calTask);
                        }
                    }
                }

                return lstCaldata;
            }
            catch (Exception ex)
            {
                // The exception is passed on to the caller; nothing is logged or swallowed here.
                throw ex;
            }
        }

        /// <summary>
        /// 获取最大的数据ID
        /// </summary>
        /// <returns></returns>
        public int GetMaxCalDataID()
        {
            try
            {
                CalibrationDataDAO caldataDAO = new CalibrationDataDAO();
                // Returns whatever the DAO reports as the largest calibration data ID, with no
                // adjustment made here.
                return caldataDAO.GetMaxCalDataID();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 检查Uut是否有校准记录，防止重复导入
        /// </summary>
        /// <param name="uutID"></param>
        /// <param name="calDateAsFound"></param>
        /// <param name="calDateAsLeft"></param>
        /// <param name="referenceVersion"></param>
        /// <returns></returns>
        public bool CheckExistTaskByUutID(int uutID, DateTime calDateAsFound, DateTime calDateAsLeft, ReferenceVersionStruct referenceVersion)
        {
            try
            {
                CalibrationDataDAO caldataDAO = new CalibrationDataDAO();
                // Existence is decided by the DAO from the UUT ID, both calibration dates and the
                // reference version; this method adds only the rethrowing wrapper.
                return caldataDAO.CheckExistTaskByUutID(uutID, calDateAsFound, calDateAsLeft, referenceVersion);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
