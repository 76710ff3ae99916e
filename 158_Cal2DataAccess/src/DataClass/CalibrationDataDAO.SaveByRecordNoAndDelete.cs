/*
 * Saves calibration records as calibration data rows and, in the same context, brings the matching
 * UUT's calibration date, due date, interval, status, schedule and test queue up to date, with one
 * SaveChanges at the end. The three save methods share one path: a record-limit check for demo and
 * trial builds, building the entity with CreateSourceCalibrationData, finding an existing row
 * through the data view, then update or insert, optional text data, and the UUT update. The stored
 * id is written back to the record's RecordID. The file also checks record data before
 * calculation, fills auditor and approver under automatic approval, and deletes calibration data
 * by several keys. Every save and delete returns true only when SaveChanges reports at least one
 * written row.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;
using System.Xml.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;

namespace Cal2.DataAccess.DataClass
{
    public partial class CalibrationDataDAO
    {        
        /// <summary>
        /// record 转换为 数据表结构 calDataView 和 calData 两个表
        /// </summary>
        /// <param name="record"></param>
        /// <param name="buildTextDataMethod"></param>
        /// <returns></returns>
        public static bool SaveForDataCenterByRecordNo(CalibrationRecord record, Action<CalibrationRecord> buildTextDataMethod)
        {
            // All lookups, inserts and UUT edits below are tracked by this one context, so nothing
            // reaches the database until SaveChanges at the end; an early return leaves nothing
            // written.
            using (var context = Cal2Context.CreateInstance(false))
            {
                //试用版或演示版的记录上限为 DATA_LIMIT_NUMBERS
                if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    // The check compares the stored count plus this value minus one with the
                    // limit: with a limit of 100 and 100 stored rows, a record without
                    // SourceCalData gives 100 + 1 - 1 = 100 and is refused, while one with
                    // SourceCalData gives 99 and is let through.
                    int recordCountToSave = 0;

                    //没有Reset有效则需要增加一条修约数据
                    if (record.SourceCalData == null)
                    {
                        recordCountToSave++; 
                    }

                    // Counts only rows not flagged as deleted and not flagged as certificate data,
                    // so those rows never use up the limit.
                    int recordCount = context.CalibrationDatas.Count(t => t.IsDelete != true && t.IsCertificateData == false);
                    if ((recordCount + recordCountToSave-1) >= ACalProductInfo.DATA_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoCalRecordLimitNmubers();
                        return false;
                    }
                }

                //把原始数据CalibrationData，同步到CalibrationDataView
                //获得CalibrationData包含的外键数据，保存进CalibrationDataView。如：UUTInfo，UUTType，CustomerInfo
                CalibrationData data = CreateSourceCalibrationData(record); //if reset = false  saved for source                
                #region 更新CalibrationData之外，还需要把这些数据保存给 CalibrationDataView
                // An existing row is found by data number through the view, not by DataID, so a
                // record saved again under the same number overwrites the earlier row instead of
                // adding a second one.
                CalibrationDataView olddataview = context.CalibrationDataViews.FirstOrDefault(t => t.DataNumber == data.DataNumber);
                if (olddataview == null)
                {
                    // No view row with this number, so the record gets a new GUID and the caller
                    // sees it through RecordID.
                    record.RecordID = data.DataID = Cal2Guid.NewGuid();
                    context.CalibrationDatas.Add(data);
                }
                else
                {
                    // A view row can point to a DataID that has no data row; that case falls
                    // through to an insert with a fresh GUID instead of an update.
                    var olddata = context.CalibrationDatas.FirstOrDefault(t => t.DataID == olddataview.DataID);
                    if (olddata != null)
                    {
                        record.RecordID = data.DataID = olddata.DataID;
                        // Reuses the stored DataID so the update targets the existing row and the
                        // record keeps the same id as before.
                        context.Update(data.DataID, data);
                    }
                    else
                    {
                        record.RecordID = data.DataID = Cal2Guid.NewGuid();
                        context.CalibrationDatas.Add(data);
                    }
                }
                #endregion

                // The callback has to set record.TextData; its result is copied onto the tracked
                // entity before SaveChanges, so it is written in the same save.
                if (GlobalParam.Instance.AutoSaveTextCalData)
                {
                    buildTextDataMethod.Invoke(record);

                    //生成htmlData后，保存到 calData
                    data.CertDataXml = record.TextData;
                }

                #region 更新UUT设备信息
                // With no UUT row for this id, the whole UUT block is skipped and only the
                // calibration data is saved.
                var uutView = context.UUTs.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                if (uutView != null)
                {
                    // Both the date, due-date, interval and queue changes and the status update
                    // below depend on this check.
                    var IsCanUpdate = CanCalibrationRecordUpdateUut(record, uutView);
                    if (IsCanUpdate && (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                       record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                    {
                        // The calibration date only moves forward: an older record saved later
                        // never replaces a newer date already on the UUT.
                        if (uutView.CalDate == null || uutView.CalDate < record.CalibrationInfo.CalibrationDate)
                            uutView.CalDate = record.CalibrationInfo.CalibrationDate;

                        if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass)
                        {
                            // A passing result can only push the due date later, and a null due
                            // date on the record leaves the UUT's value as it is.
                            if (record.CalibrationInfo.DueDate != null && (uutView.DueDate==null || uutView.DueDate< record.CalibrationInfo.DueDate))
                                uutView.DueDate = record.CalibrationInfo.DueDate;
                        }
                        else
                        {
                            // A failing result clears the due date.
                            uutView.DueDate = null;
                        }

                        // Interval type and value are each copied only when the record carries
                        // them, and both are narrowed to byte for storage.
                        if (record.CalibrationInfo.CalIntervalDateTypeObject != null)
                        {
                            uutView.CalIntervalDateType = (byte)record.CalibrationInfo.CalIntervalDateTypeObject.ID;
                        }
                        if (record.CalibrationInfo.CalIntervalValue.HasValue)
                        {
                            uutView.CalInterval = (byte)record.CalibrationInfo.CalIntervalValue.Value;
                        }

                        // Runs on the same context, so its changes are committed by the same
                        // SaveChanges as the rest.
                        UpdateScheduleCalFinishDate(context,record);

                        // The queue entry for this UUT is removed only when the calibration is not
                        // older than the time it was queued, so an older record does not drop a
                        // newer queue request.
                        var queue = context.MyUUTTestQueues.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                        if (queue != null)
                        {
                            if (record.CalibrationInfo.CalibrationDate >= queue.AddQueuTime)
                                context.MyUUTTestQueues.Remove(queue);
                        }

                        uutView.UpdateDate = DateTime.Now;
                        uutView.Operator = record.Operator;
                    }

                    // Runs even for results other than Pass or UnPass, as long as the record may
                    // update the UUT.
                    if (IsCanUpdate)
                        UpdateUutCalStatus(record, uutView);

                    // These two lines run whether or not the update check passed, so the record
                    // always ends up linked to the tracked UUT row.
                    record.UUTInfo.UpdateDate = DateTime.Now;
                    record.UUTInfo.UUT = uutView;
                }
                #endregion
                // One save writes the data row, UUT changes, schedule changes and queue removal
                // together.
                var fd = context.SaveChanges();

                // True only when at least one row was written.
                return fd > 0;
            }

        }

		/// <summary>
		/// record 转换为 数据表结构 calDataView 和 calData 两个表
		/// </summary>
		/// <param name="records"></param>
		/// <param name="buildTextDataMethod"></param>
		/// <returns></returns>
		public static bool SaveForDataCenterByRecordNo(ObservableCollection<CalibrationRecord> records, Action<CalibrationRecord> buildTextDataMethod)
		{
			// One context is shared by all records, so everything is written by the single
			// SaveChanges after the loop.
			using (var context = Cal2Context.CreateInstance(false))
			{
				// Each record runs the same path as the single-record save, with its own error
				// handling.
				foreach (var record in records)
				{
					// An exception in one record is logged and the loop goes on, so the remaining
					// records are still saved; changes the failed record already queued in the
					// context stay queued.
					try
					{
						//试用版或演示版的记录上限为 DATA_LIMIT_NUMBERS
						if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
						{
							int recordCountToSave = 0;

							//没有Reset有效则需要增加一条修约数据
							if (record.SourceCalData == null)
							{
								recordCountToSave++; 
							}

							// This count is a database query, so rows added earlier in this loop
							// but not yet saved are not in it.
							int recordCount = context.CalibrationDatas.Count(t => t.IsDelete != true && t.IsCertificateData == false);
							if ((recordCount + recordCountToSave-1) >= ACalProductInfo.DATA_LIMIT_NUMBERS)
							{
								ACalProductInfo.ShowSalesDemoCalRecordLimitNmubers();
								// Returning here skips SaveChanges, so no record of the batch is
								// written, including those handled before this one.
								return false;
							}
						}

						//把原始数据CalibrationData，同步到CalibrationDataView
						//获得CalibrationData包含的外键数据，保存进CalibrationDataView。如：UUTInfo，UUTType，CustomerInfo
						CalibrationData data = CreateSourceCalibrationData(record); //if reset = false  saved for source                
						#region 更新CalibrationData之外，还需要把这些数据保存给 CalibrationDataView
						// As in the single save, the existing row is found through the view by
						// data number.
						CalibrationDataView olddataview = context.CalibrationDataViews.FirstOrDefault(t => t.DataNumber == data.DataNumber);
						if (olddataview == null)
						{
							record.RecordID = data.DataID = Cal2Guid.NewGuid();
							context.CalibrationDatas.Add(data);
						}
						else
						{
							var olddata = context.CalibrationDatas.FirstOrDefault(t => t.DataID == olddataview.DataID);
							if (olddata != null)
							{
								record.RecordID = data.DataID = olddata.DataID;
								context.Update(data.DataID, data);
							}
							else
							{
								record.RecordID = data.DataID = Cal2Guid.NewGuid();
								context.CalibrationDatas.Add(data);
							}
						}
						#endregion

						if (GlobalParam.Instance.AutoSaveTextCalData)
						{
							buildTextDataMethod.Invoke(record);

							//生成htmlData后，保存到 calData
							data.CertDataXml = record.TextData;
						}

						#region 更新UUT设备信息
						var uutView = context.UUTs.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
						if (uutView != null)
						{
							var IsCanUpdate = CanCalibrationRecordUpdateUut(record, uutView);
							if (IsCanUpdate && (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
							   record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
							{
								if (uutView.CalDate == null || uutView.CalDate < record.CalibrationInfo.CalibrationDate)
									uutView.CalDate = record.CalibrationInfo.CalibrationDate;

								if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass)
								{
									if (record.CalibrationInfo.DueDate != null && (uutView.DueDate==null || uutView.DueDate< record.CalibrationInfo.DueDate))
										uutView.DueDate = record.CalibrationInfo.DueDate;
								}
								else
								{
									uutView.DueDate = null;
								}

								if (record.CalibrationInfo.CalIntervalDateTypeObject != null)
								{
									uutView.CalIntervalDateType = (byte)record.CalibrationInfo.CalIntervalDateTypeObject.ID;
								}
								if (record.CalibrationInfo.CalIntervalValue.HasValue)
								{
									uutView.CalInterval = (byte)record.CalibrationInfo.CalIntervalValue.Value;
								}

								UpdateScheduleCalFinishDate(context,record);

								var queue = context.MyUUTTestQueues.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
								if (queue != null)
								{
									if (record.CalibrationInfo.CalibrationDate >= queue.AddQueuTime)
										context.MyUUTTestQueues.Remove(queue);
								}

								uutView.UpdateDate = DateTime.Now;
								uutView.Operator = record.Operator;
							}

							if (IsCanUpdate)
								UpdateUutCalStatus(record, uutView);

							record.UUTInfo.UpdateDate = DateTime.Now;
							record.UUTInfo.UUT = uutView;
						}
						#endregion
					}
					catch (Exception ex)
					{
						// Only logged; the method still reports success if other records wrote
						// rows.
						Cal2Logger.Instance.Exception(ex);
					}
				}

				// Nothing is written until this point; the result is true when any record produced
				// a write.
				var fd = context.SaveChanges();

				return fd > 0;
			}

		}

        /// <summary>
        /// Same path as the single-record save, except an existing row must match both data number
        /// and UUT type, so equal data numbers under different UUT types are stored as separate
        /// rows.
        /// </summary>
        public static bool SaveForPorcessMigrationTool(CalibrationRecord record, Action<CalibrationRecord> buildTextDataMethod)
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                //试用版或演示版的记录上限为 DATA_LIMIT_NUMBERS
                if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    int recordCountToSave = 0;

                    //没有Reset有效则需要增加一条修约数据
                    if (record.SourceCalData == null)
                    {
                        recordCountToSave++; 
                    }

                    int recordCount = context.CalibrationDatas.Count(t => t.IsDelete != true && t.IsCertificateData == false);
                    if ((recordCount + recordCountToSave-1) >= ACalProductInfo.DATA_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoCalRecordLimitNmubers();
                        return false;
                    }
                }

                //把原始数据CalibrationData，同步到CalibrationDataView
                //获得CalibrationData包含的外键数据，保存进CalibrationDataView。如：UUTInfo，UUTType，CustomerInfo
                CalibrationData data = CreateSourceCalibrationData(record); //if reset = false  saved for source                
                #region 更新CalibrationData之外，还需要把这些数据保存给 CalibrationDataView
                // Adding UUTTypeID to the match is the only difference from
                // SaveForDataCenterByRecordNo.
                CalibrationDataView olddataview = context.CalibrationDataViews.FirstOrDefault(t => t.DataNumber == data.DataNumber && t.UUTTypeID==data.UUTTypeID);
                if (olddataview == null)
                {
                    record.RecordID = data.DataID = Cal2Guid.NewGuid();
                    context.CalibrationDatas.Add(data);
                }
                else
                {
                    var olddata = context.CalibrationDatas.FirstOrDefault(t => t.DataID == olddataview.DataID);
                    if (olddata != null)
                    {
                        record.RecordID = data.DataID = olddata.DataID;
                        context.Update(data.DataID, data);
                    }
                    else
                    {
                        record.RecordID = data.DataID = Cal2Guid.NewGuid();
                        context.CalibrationDatas.Add(data);
                    }
                }
                #endregion

                if (GlobalParam.Instance.AutoSaveTextCalData)
                {
                    buildTextDataMethod.Invoke(record);

                    //生成htmlData后，保存到 calData
                    data.CertDataXml = record.TextData;
                }

                #region 更新UUT设备信息
                var uutView = context.UUTs.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                if (uutView != null)
                {
                    var IsCanUpdate = CanCalibrationRecordUpdateUut(record, uutView);
                    if (IsCanUpdate && (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                       record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                    {
                        if (uutView.CalDate == null || uutView.CalDate < record.CalibrationInfo.CalibrationDate)
                            uutView.CalDate = record.CalibrationInfo.CalibrationDate;

                        if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass)
                        {
                            if (record.CalibrationInfo.DueDate != null && (uutView.DueDate==null || uutView.DueDate< record.CalibrationInfo.DueDate))
                                uutView.DueDate = record.CalibrationInfo.DueDate;
                        }
                        else
                        {
                            uutView.DueDate = null;
                        }

                        if (record.CalibrationInfo.CalIntervalDateTypeObject != null)
                        {
                            uutView.CalIntervalDateType = (byte)record.CalibrationInfo.CalIntervalDateTypeObject.ID;
                        }
                        if (record.CalibrationInfo.CalIntervalValue.HasValue)
                        {
                            uutView.CalInterval = (byte)record.CalibrationInfo.CalIntervalValue.Value;
                        }

                        UpdateScheduleCalFinishDate(context,record);

                        var queue = context.MyUUTTestQueues.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                        if (queue != null)
                        {
                            if (record.CalibrationInfo.CalibrationDate >= queue.AddQueuTime)
                                context.MyUUTTestQueues.Remove(queue);
                        }

                        uutView.UpdateDate = DateTime.Now;
                        uutView.Operator = record.Operator;
                    }

                    if (IsCanUpdate)
                        UpdateUutCalStatus(record, uutView);

                    record.UUTInfo.UpdateDate = DateTime.Now;
                    record.UUTInfo.UUT = uutView;
                }
                #endregion
                var fd = context.SaveChanges();

                return fd > 0;
            }
        }

        /// <summary>
        /// Returns whether the record's as-found and as-left data are valid enough to calculate.
        /// </summary>
        public static bool ValidBeforeCalculation(CalibrationRecord CalRecord)
        {
            // Starts valid, so in JJG or ISO 17025 mode a record with neither data set present
            // passes.
            bool valid = true;
            //作业模式(JJG JJF ...) 或 国标
            if (CalRecord.JJGCalibrationMode || CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
            {
                // In this mode each data set is checked only when present, and either invalid set
                // makes the result false.
                if (CalRecord.AsFoundData != null && !CalRecord.AsFoundData.IsValidData())
                    valid = false;
                if (CalRecord.AsLeftData != null && !CalRecord.AsLeftData.IsValidData())
                    valid = false;
            }
            else
            {
                // Outside those modes only the as-found data decides; as-left data is not checked.
                valid = CalRecord.AsFoundData.IsValidData();
            }            
            return valid;
        }

        /// <summary>
        /// Fills missing auditor and approver names and sets the audit and approval flags under
        /// automatic approval.
        /// </summary>
        public static void SmartAuditRecord(CalibrationRecord record)
        {
            // In any other approval model the record is left untouched.
            if (GlobalParam.Instance.ApprovalModel != ApprovalModel.Auto)  //仅在自动审批模式下处理
            {
                return;
            }
            
            if (string.IsNullOrEmpty(record.CalibrationInfo.Auditor))
            {
				// Picks the first auditor whose name is not the verifier's; with no such name the
				// auditor stays null.
				record.CalibrationInfo.Auditor = UserHelper.Auditors.FirstOrDefault(name => !name.Equals(record.CalibrationInfo.Verifier));
            }
            if (string.IsNullOrEmpty(record.CalibrationInfo.Approver))
            {
				// The approver must differ from both verifier and the auditor chosen just above,
				// so auditor assignment has to come first.
				record.CalibrationInfo.Approver = UserHelper.Apporovers.FirstOrDefault(name =>
				   !name.Equals(record.CalibrationInfo.Verifier) && !name.Equals(record.CalibrationInfo.Auditor));

                if (string.IsNullOrEmpty(record.CalibrationInfo.Approver))
                {
                    // Fallback when every approver clashes: the approver may then be the same
                    // person as the auditor, but still not the verifier.
                    record.CalibrationInfo.Approver = UserHelper.Apporovers.FirstOrDefault(name =>
                        !name.Equals(record.CalibrationInfo.Verifier));
                }
            }          

            //满足验审批的校准记录
            //1.校验过
            //2.审核人已填
            //3.已校准
            if (record.CalibrationInfo.VerificationDate != null 
                && !string.IsNullOrEmpty(record.CalibrationInfo.Auditor )
                && record.CalibrationInfo.IsCalculation
                )
            {
                // Flags are only ever set to true here, never cleared, so a record already marked
                // stays marked.
                record.CalibrationInfo.AuditStatus = true;
            }
            
            // Approval needs an approve date, an approver name and a finished calculation,
            // independent of the audit flag.
            if (record.CalibrationInfo.ApproveDate != null
               && !string.IsNullOrEmpty(record.CalibrationInfo.Approver)
               && record.CalibrationInfo.IsCalculation
               )
            {
                record.CalibrationInfo.ApprovalStatus = true;
            }
        }

        /// <summary>
        /// Deletes one calibration data row by DataID.
        /// </summary>
        public static bool Delete(string dataID)
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                //为了统一表的操作原则
                CalibrationData calData = context.CalibrationDatas.FirstOrDefault(t => t.DataID == dataID);
                // An unknown id queues nothing, so SaveChanges writes nothing and the method
                // returns false.
                if (calData != null)
                    context.CalibrationDatas.Remove(calData);
                // True only when the row was found and removed.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Deletes rows matched by DataID when idType is 0, DataNumber when 1, or CertNo when 2,
        /// and returns the removed entities through deletedItems.
        /// </summary>
        public static bool Delete(List<string> source, int idType, out List<CalibrationData> deletedItems)
        {
            // Set first so the out list is empty, not null, when nothing matches or idType is not
            // 0, 1 or 2.
            deletedItems = new List<CalibrationData>();

            using (var context = Cal2Context.CreateInstance(false))
            {
                //取得对应的校准数据
                if (idType == 0)    //使用DataID
                {
                    // Only the first row with each DataID is taken; ids with no row are skipped.
                    foreach (var id in source)
                    {
                        CalibrationData calData = context.CalibrationDatas.FirstOrDefault(t => t.DataID == id);
                        if (calData == null)
                            continue;
                        deletedItems.Add(calData);
                        //为了统一表的操作原则
                        context.Entry(calData).State = EntityState.Deleted;
                    }
                }
                else if (idType == 1) //使用DataNumber
                {
                    // Only the first row with each data number is deleted, even if several share
                    // it.
                    foreach (var dataNumber in source)
                    {
                        CalibrationData calData = context.CalibrationDatas.FirstOrDefault(t => t.DataNumber == dataNumber);
                        if (calData == null)
                            continue;
                        deletedItems.Add(calData);
                        //为了统一表的操作原则
                        context.Entry(calData).State = EntityState.Deleted;
                    }
                }
                else if (idType == 2)    //使用CertNo
                {

                    // Likewise, only the first row per certificate number is deleted.
                    foreach (var certNo in source)
                    {
                        CalibrationData calData = context.CalibrationDatas.FirstOrDefault(t => t.CertNo == certNo);
                        if (calData == null)
                            continue;
                        deletedItems.Add(calData);
                        //为了统一表的操作原则
                        context.Entry(calData).State = EntityState.Deleted;      
                    }
                }

                // Any other idType queues nothing and returns false.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Deletes the data rows behind a set of view rows, matched by DataID.
        /// </summary>
        public static bool DeleteCollection(ObservableCollection<CalibrationDataView> views)
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                foreach (var view in views)
                {
                    //数据表结构_DbFirst : layer/document/database_new.csv
                    CalibrationData calData = context.CalibrationDatas.FirstOrDefault(t => t.DataID == view.DataID);
                    // View rows whose DataID has no data row are skipped.
                    if (calData != null)
                        context.CalibrationDatas.Remove(calData);
                }

                // True when at least one row was removed; an empty collection returns false.
                return context.SaveChanges() > 0;
            }
        }
    }
}
