/*
 * Persists calibration records through CalibrationDataDAO and hands the DAO BuildTextCalData as a
 * per-record callback. That callback turns a record into a certificate and copies the
 * certificate's XML text into the record's TextData. Save also stores image-recognition error data
 * once the DAO reports success, while Update and the data-center and migration variants return the
 * DAO result alone. RefreshRelationshipCalDataAndRecords reconciles a temperature task with its
 * records: records whose UUT has left the task are detached and re-saved through Save, and the
 * task status is recomputed from the records that remain.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.Base.UserPlugin;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Business.Base.DataClass
{
    public class CalibrationDataBAO
    {
        /// <summary>
        /// Returns the DAO result, and ImageOfReading.Save runs only when that result is true, so a
        /// failed save writes no image-recognition data.
        /// </summary>
        public static bool Save(ObservableCollection<CalibrationRecord> records)
        {
            Action<CalibrationRecord> action = (record) =>
            {
                BuildTextCalData(record);
            };
            var isSucceed = CalibrationDataDAO.Save(records, action);
            if (isSucceed)
            {
                //保存图片识别错误数据
                ImageOfReading.Save(records, false);
            }
            return isSucceed;
        }

        public static bool SaveForDataCenter(CalibrationRecord record)
        {
            Action<CalibrationRecord> action = (record2) =>
            {
                BuildTextCalData(record2);
            };
            return CalibrationDataDAO.SaveForDataCenter(record, action);
        }

        public static bool SaveForProcessMigrationTool(CalibrationRecord record)
        {
            Action<CalibrationRecord> action = (record2) =>
            {
                BuildTextCalData(record2);
            };
            return CalibrationDataDAO.SaveForPorcessMigrationTool(record, action);
        }

        public static bool SaveForDataCenterByRecordNo(CalibrationRecord record)
        {
            Action<CalibrationRecord> action = (record2) =>
            {
                BuildTextCalData(record2);
            };
            return CalibrationDataDAO.SaveForDataCenterByRecordNo(record, action);
        }

        public static bool SaveForDataCenterByRecordNo(ObservableCollection<CalibrationRecord> records)
        {
            Action<CalibrationRecord> action = (record) =>
            {
                BuildTextCalData(record);
            };
            return CalibrationDataDAO.SaveForDataCenterByRecordNo(records, action);
        }

        /// <summary>
        /// Does nothing if the task is not found or has no record summaries. Example: the task
        /// holds UUTs A and B, and the summaries are A (Pass), B (UnPass) and C. C's record gets an
        /// empty TemperatureTaskID and is saved. A and B both have final results, so the task
        /// becomes Finished, and it is saved only if its stored status differs.
        /// </summary>
        public static void RefreshRelationshipCalDataAndRecords(string taskID)
        {
            var task = CalibrationTaskDataDAO.GetTaskByID(taskID, true, false);
            if (task == null)
                return;
            //获取检定记录摘要列表
            var summaries = CalibrationDataViewDAO.GetViewDataByTaskID(taskID);
            if (summaries != null && summaries.Count() > 0)
            {
                var uutIDList = task.UUTList.Select(t => t.UUTID);
                //和任务项关联关系变了的检定记录摘要
                var summariesFroDelete = summaries.Where(t => uutIDList.Contains(t.UUTID) == false).ToList();
                if (summariesFroDelete != null && summariesFroDelete.Count() > 0)
                {
                    var recordA = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(new ObservableCollection<CalibrationDataView>(summariesFroDelete));
                    if (recordA != null && recordA.Count > 0)
                    {
                        foreach (var record in recordA)
                        {
                            record.TemperatureTaskID = "";
                        }
                        // Saving goes through Save, so successfully saved detached records also
                        // have their image-recognition data written.
                        Save(recordA);
                    }
                }

                //和任务项关联关系没变的检定记录摘要
                var summariesForSave = summaries.Where(t => uutIDList.Contains(t.UUTID)).ToList();
                if (summariesForSave != null && summariesForSave.Count() > 0)
                {
                    //恒温任务全部完成后
                    var changedTaskStatus = summariesForSave.All(t => t.TestResultStatus == CalibrationRecordTestItemStatus.Pass || t.TestResultStatus == CalibrationRecordTestItemStatus.UnPass)
                        ? TemperatureCalTaskStatus.Finished : TemperatureCalTaskStatus.Calibrating;
                    // Comparing first skips writing the task when its status is unchanged.
                    if (task.Status != changedTaskStatus)
                    {
                        task.Status = changedTaskStatus;
                        CalibrationTaskDataDAO.Save(task);
                    }
                }

            }
        }

        /// <summary>
        /// Uses the same DAO call and callback as Save, but never writes the image-recognition
        /// data.
        /// </summary>
        public static bool Update(ObservableCollection<CalibrationRecord> calibrationRecords)
        {
            Action<CalibrationRecord> action = (record) =>
            {
                BuildTextCalData(record);
            };
            return CalibrationDataDAO.Save(calibrationRecords, action);
        }

        /// <summary>
        /// Any exception while building the certificate is swallowed, so the record keeps its
        /// previous TextData and the calling save carries on.
        /// </summary>
        private static void BuildTextCalData(CalibrationRecord record)
        {
            try
            {
                CertificateFileHelper helper = new CertificateFileHelper();
                var certificate = CalibrationRecordHelper.ConvertRecord2Certificate(new ObservableCollection<CalibrationRecord> { record });

                // Builds JSON for the JSON format and XML for every other format, before the
                // Hybrid split below runs.
                if (GlobalParam.Instance.SelectedCertificateMsgFormat == CertficateMessageFormat.Json)
                {
                    helper.BuildCertificateJson(certificate, false);
                }
                else
                {
                    helper.BuildCertificateXml(certificate);
                }
                if (GlobalParam.Instance.SelectedCertificateMsgFormat == CertficateMessageFormat.Hybrid)
                {
                    List<Certificate> certificateForXML = new List<Certificate>();
                    List<Certificate> certificateForJson = new List<Certificate>();
                    foreach (var cert in certificate)
                    {
                        // In Hybrid mode each certificate is sorted by whether the user plugin
                        // supports XML messages for its UUT class and type.
                        if (UserPluginHelper.IsSupportBuildXmlMessage(cert.CalRecord.UUTConfiguration.UUTClassID, cert.CalRecord.UUTConfiguration.UUTTypeID))
                        {
                            certificateForXML.Add(cert);
                        }
                        else
                        {
                            certificateForJson.Add(cert);
                        }
                    }
                    if (certificateForXML.Count > 0)
                    {
                        helper.BuildCertificateXml(certificate);
                    }
                    if (certificateForJson.Count > 0)
                    {
                        helper.BuildCertificateJson(certificateForJson, false);
                    }
                }
                else
                {
                    helper.BuildCertificateJson(certificate, false);
                }
                // Only the first certificate's CertDataXml is copied; if there is no certificate,
                // TextData stays as it was.
                var certificateM = certificate.FirstOrDefault();
                if (certificateM != null)
                    record.TextData = certificateM.CertDataXml;
            }
            catch
            {
                // ignored
            }
        }
    }
}
