/*
 * Gives records that share one main task ID a common temperature task ID, numbered record suffixes
 * and matching set-point InnerIDs, so several units tested together line up point by point. One
 * instance must live across the whole batch, because its dictionaries carry the state between
 * calls. Per main task ID they hold the first record's task ID and a running unit count. Per task
 * ID they hold the point InnerIDs taken from that first record. The first SetTaskID call for a
 * main ID stores these, and each later call reads them back and rewrites the record and its test
 * items to match.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Core;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class MultipleDUT
    {
        /// <summary>
        /// Ordered InnerID lists for indicator points and switch points, where position i matches
        /// SetPointDatas[i] of the test item it was built from.
        /// </summary>
        public class InnerID
        {
            public List<string> IndicatorInnerIDs = new List<string>();
            public List<string> SwitchInnerIDs = new List<string>();

            public InnerID()
            {
            }

            public InnerID(TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase> TestItem, TestDataItemBase<TemperatureSwitchSetPointDataBase> TestItem2)
            {
                if (TestItem != null && TestItem.SetPointDatas != null && TestItem.SetPointDatas.Count > 0)
                {
                    foreach (TemperatureDUTSetPointDataFinalResultBase item in TestItem.SetPointDatas)
                    {
                        // A point without a CalibrationPoint still gets a fresh ID, so the points
                        // after it keep their index.
                        if (item.CalibrationPoint != null)
                            IndicatorInnerIDs.Add(item.CalibrationPoint.InnerID);
                        else
                            IndicatorInnerIDs.Add(Cal2Guid.NewGuid());
                    }
                }
                if (TestItem2 != null && TestItem2.SetPointDatas != null && TestItem2.SetPointDatas.Count > 0)
                {
                    foreach (TemperatureSwitchSetPointDataBase item in TestItem2.SetPointDatas)
                    {
                        if (item.CalibrationPoint != null)
                            SwitchInnerIDs.Add(item.CalibrationPoint.InnerID);
                        else
                            SwitchInnerIDs.Add(Cal2Guid.NewGuid());
                    }
                }
            }
        }

        /// <summary>
        /// 多台检定需使用固定的ID
        /// </summary>
        InnerID InnerIDs = new InnerID();
        /// <summary>
        /// Keyed by temperature task ID, not by main task ID; SetTaskID reaches it through the task
        /// ID it has just copied onto the record.
        /// </summary>
        Dictionary<string, InnerID> pointInnerIDs = new Dictionary<string, InnerID>();
        Dictionary<string, string> temperatureTaskIDs = new Dictionary<string, string>();
        /// <summary>
        /// Units seen so far per main task ID, used as the RecordNo suffix.
        /// </summary>
        Dictionary<string, int> taskUUTs = new Dictionary<string, int>();
        /// <summary>
        /// Task ID of the most recent main task ID seen for the first time.
        /// </summary>
        public string TemperatureTaskID;
        public string tastMainID;
        /// <summary>
        /// Example: three records with RecordNo "R" and the same tastMainID become "R-1", "R-2" and
        /// "R-3", and the second and third take the first one's TemperatureTaskID. Both branches
        /// append to RecordNo, so calibrationRecord.CalibrationInfo must already be set.
        /// </summary>
        public void SetTaskID(MigrationDataResultBase migrationDataResult, TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase> TestItem, TestDataItemBase<TemperatureSwitchSetPointDataBase> TestItem2 = null)
        {
            if (temperatureTaskIDs.Keys.Contains(migrationDataResult.tastMainID))
            {
                taskUUTs[migrationDataResult.tastMainID]++;
                migrationDataResult.calibrationRecord.CalibrationInfo.RecordNo += string.Format("-{0}", taskUUTs[migrationDataResult.tastMainID]);
                migrationDataResult.calibrationRecord.TemperatureTaskID = temperatureTaskIDs[migrationDataResult.tastMainID];
                if (TestItem != null && TestItem.SetPointDatas != null && TestItem.SetPointDatas.Count > 0)
                {
                    for (int i = 0; i < TestItem.SetPointDatas.Count; i++)
                    {
                        if (TestItem.SetPointDatas[i].CalibrationPoint != null)
                        {
                            // Points with a null CalibrationPoint are skipped, but i still
                            // advances, so stored ID i stays paired with point i. If this unit has
                            // more points than the first one, the extra IDs are appended, and
                            // later units reuse them.
                            if (pointInnerIDs[migrationDataResult.calibrationRecord.TemperatureTaskID].IndicatorInnerIDs.Count > i)
                            {
                                TestItem.SetPointDatas[i].CalibrationPoint.InnerID = pointInnerIDs[migrationDataResult.calibrationRecord.TemperatureTaskID].IndicatorInnerIDs[i];
                            }
                            else
                            {
                                pointInnerIDs[migrationDataResult.calibrationRecord.TemperatureTaskID].IndicatorInnerIDs.Add(TestItem.SetPointDatas[i].CalibrationPoint.InnerID);
                            }
                        }
                    }
                }
                if (TestItem2 != null && TestItem2.SetPointDatas != null && TestItem2.SetPointDatas.Count > 0)
                {
                    for (int i = 0; i < TestItem2.SetPointDatas.Count; i++)
                    {
                        if (TestItem2.SetPointDatas[i].CalibrationPoint != null)
                        {
                            if (pointInnerIDs[migrationDataResult.calibrationRecord.TemperatureTaskID].SwitchInnerIDs.Count > i)
                            {
                                TestItem2.SetPointDatas[i].CalibrationPoint.InnerID = pointInnerIDs[migrationDataResult.calibrationRecord.TemperatureTaskID].SwitchInnerIDs[i];
                            }
                            else
                            {
                                pointInnerIDs[migrationDataResult.calibrationRecord.TemperatureTaskID].SwitchInnerIDs.Add(TestItem2.SetPointDatas[i].CalibrationPoint.InnerID);
                            }
                        }
                    }
                }
            }
            else
            {
                TemperatureTaskID = migrationDataResult.calibrationRecord.TemperatureTaskID;
                temperatureTaskIDs.Add(migrationDataResult.tastMainID, TemperatureTaskID);
                taskUUTs.Add(migrationDataResult.tastMainID, 1);
                // Dictionary.Add throws if this task ID is already a key, so each new main task ID
                // needs a task ID that no earlier main ID used.
                pointInnerIDs.Add(TemperatureTaskID, new InnerID(TestItem, TestItem2));
                migrationDataResult.calibrationRecord.CalibrationInfo.RecordNo += "-1";
            }
        }
    }
}
