/*
 * Saves calibration records in one context: each record's calibration data row, the matching UUT
 * row, its test-queue entry and any new dictionary values. Save handles a batch and
 * SaveForDataCenter a single record; both open their own Cal2Context and may refuse the write when
 * the product is a sales-demo or trial version. Both build the data row with
 * CreateSourceCalibrationData and then decide whether to add or update it. Both move UUT dates,
 * intervals and status forward, and call SaveDictionary last. A single SaveChanges then commits
 * everything, and the method returns true only if at least one row was written.
 */
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Cal2.DataAccess.DataClass
{
    public partial class CalibrationDataDAO
    {
        /// <summary>
        /// Adds one SystemDictionary row for each new trimmed UUT value among seven categories:
        /// name, model, manufacturer, install location, install mode, connection type and other
        /// information. Rows are only queued on ctx, and the caller's SaveChanges commits them. The
        /// method returns true in every case, and a null or empty collection queues nothing.
        /// </summary>
        static bool SaveDictionary(ref Cal2Context ctx, ObservableCollection<CalibrationRecord> records)
        {
            if (records != null && records.Count > 0)
            {
                // Supplies LoginUser as the Operator of new entries, so aide must be non-null
                // whenever at least one new value is found.
                var aide = Application.Current as IApp;
                // Loads every dictionary row with a non-null value into memory once, so the
                // duplicate checks below run on local lists and not as one query per value.
                var list = ctx.SystemDictionaries.Where(t => t.Value != null).OrderBy(t => t.Value).ToList();

                // Names, models, connection types and other information are scoped to a UUT type,
                // and the existing values are read only for the first record's type.
                // Manufacturers, install locations and install modes below are matched across all
                // types.
                var uutnames = list.Where(t => t.Category == DictionaryCategory.UUTName.TypeName && t.UUTTypeID == records.First().UUTInfo.UUTType.UUTTypeID).Select(t => t.Value).ToList();
                var specials = list.Where(t => t.Category == DictionaryCategory.Specification.TypeName && t.UUTTypeID == records.First().UUTInfo.UUTType.UUTTypeID).Select(t => t.Value).ToList();
                var manufacturers = list.Where(t => t.Category == DictionaryCategory.Manufacturer.TypeName).Select(t => t.Value).ToList();
                var installLocations = list.Where(t => t.Category == DictionaryCategory.InstallLocation.TypeName).Select(t => t.Value).ToList();
                var installModes = list.Where(t => t.Category == DictionaryCategory.InstallMode.TypeName).Select(t => t.Value).ToList();
                var connectionTypes = list.Where(t => t.Category == DictionaryCategory.ConnectionType.TypeName && t.UUTTypeID == records.First().UUTInfo.UUTType.UUTTypeID).Select(t => t.Value).ToList();
                var custome_fields = list.Where(t => t.Category == DictionaryCategory.OtherInformation.TypeName && t.UUTTypeID == records.First().UUTInfo.UUTType.UUTTypeID).Select(t => t.Value).ToList();
                // Collects the new rows so that they can be queued with one AddRange after the
                // loop.
                var newList = new List<SystemDictionary>();
                foreach (var item in records)
                {
                    // Values are trimmed before the check and before storage, so null, empty or
                    // whitespace-only fields create no entry.
                    if (!string.IsNullOrEmpty(item.UUTInfo.UUTName?.Trim()))
                    {
                        // The comparison is exact and case-sensitive on the trimmed text, so
                        // "Gauge" and "gauge" become two entries.
                        if (!uutnames.Contains(item.UUTInfo.UUTName?.Trim()))
                        {
                            var dictionary = new SystemDictionary();
                            dictionary.Value = item.UUTInfo.UUTName?.Trim();
                            dictionary.UUTTypeID = item.UUTInfo.UUTType.UUTTypeID;
                            dictionary.Category = DictionaryCategory.UUTName.TypeName;
                            dictionary.Operator = aide.LoginUser;
                            var nt = DateTime.Now;
                            dictionary.ID = Cal2Guid.NewGuid();
                            dictionary.CreateDate = nt;
                            dictionary.UpdateDate = nt;
                            // Adding the value to the local list stops a later record in the same
                            // batch from adding it again. For example, records with " Gauge " and
                            // "Gauge" yield a single "Gauge" row.
                            uutnames.Add(item.UUTInfo.UUTName?.Trim());
                            newList.Add(dictionary);
                        }
                    }

                    if (!string.IsNullOrEmpty(item.UUTInfo.Model?.Trim()))
                    {
                        if (!specials.Contains(item.UUTInfo.Model?.Trim()))
                        {
                            var dictionary = new SystemDictionary();
                            dictionary.Value = item.UUTInfo.Model?.Trim();
                            // The new row takes this record's own UUT type, even though the
                            // duplicate check used the first record's type.
                            dictionary.UUTTypeID = item.UUTInfo.UUTType.UUTTypeID;
                            dictionary.Category = DictionaryCategory.Specification.TypeName;
                            dictionary.Operator = aide.LoginUser;
                            var nt = DateTime.Now;
                            dictionary.ID = Cal2Guid.NewGuid();
                            dictionary.CreateDate = nt;
                            dictionary.UpdateDate = nt;
                            specials.Add(item.UUTInfo.Model?.Trim());
                            newList.Add(dictionary);
                        }
                    }
                    if (!string.IsNullOrEmpty(item.UUTInfo.Manufacturer?.Trim()))
                    {
                        if (!manufacturers.Contains(item.UUTInfo.Manufacturer?.Trim()))
                        {
                            var dictionary = new SystemDictionary();
                            dictionary.Value = item.UUTInfo.Manufacturer?.Trim();
                            // Manufacturer, install location and install mode rows get no
                            // UUTTypeID, matching the unscoped lookups above.
                            dictionary.Category = DictionaryCategory.Manufacturer.TypeName;
                            dictionary.Operator = aide.LoginUser;
                            var nt = DateTime.Now;
                            dictionary.ID = Cal2Guid.NewGuid();
                            dictionary.CreateDate = nt;
                            dictionary.UpdateDate = nt;
                            manufacturers.Add(item.UUTInfo.Manufacturer?.Trim());
                            newList.Add(dictionary);
                        }
                    }
                    if (!string.IsNullOrEmpty(item.UUTInfo.InstallLocation?.Trim()))
                    {
                        if (!installLocations.Contains(item.UUTInfo.InstallLocation?.Trim()))
                        {
                            var dictionary = new SystemDictionary();
                            dictionary.Value = item.UUTInfo.InstallLocation?.Trim();
                            dictionary.Category = DictionaryCategory.InstallLocation.TypeName;
                            dictionary.Operator = aide.LoginUser;
                            var nt = DateTime.Now;
                            dictionary.ID = Cal2Guid.NewGuid();
                            dictionary.CreateDate = nt;
                            dictionary.UpdateDate = nt;
                            installLocations.Add(item.UUTInfo.InstallLocation?.Trim());
                            newList.Add(dictionary);
                        }
                    }
                    if (!string.IsNullOrEmpty(item.UUTInfo.InstallMode?.Trim()))
                    {
                        if (!installModes.Contains(item.UUTInfo.InstallMode?.Trim()))
                        {
                            var dictionary = new SystemDictionary();
                            dictionary.Value = item.UUTInfo.InstallMode?.Trim();
                            dictionary.Category = DictionaryCategory.InstallMode.TypeName;
                            dictionary.Operator = aide.LoginUser;
                            var nt = DateTime.Now;
                            dictionary.ID = Cal2Guid.NewGuid();
                            dictionary.CreateDate = nt;
                            dictionary.UpdateDate = nt;
                            installModes.Add(item.UUTInfo.InstallMode?.Trim());
                            newList.Add(dictionary);
                        }
                    }
                    if (!string.IsNullOrEmpty(item.UUTInfo.ConnectionType?.Trim()))
                    {
                        if (!connectionTypes.Contains(item.UUTInfo.ConnectionType?.Trim()))
                        {
                            var dictionary = new SystemDictionary();
                            dictionary.Value = item.UUTInfo.ConnectionType?.Trim();
                            dictionary.UUTTypeID = item.UUTInfo.UUTType.UUTTypeID;
                            dictionary.Category = DictionaryCategory.ConnectionType.TypeName;
                            dictionary.Operator = aide.LoginUser;
                            var nt = DateTime.Now;
                            dictionary.ID = Cal2Guid.NewGuid();
                            dictionary.CreateDate = nt;
                            dictionary.UpdateDate = nt;
                            connectionTypes.Add(item.UUTInfo.ConnectionType?.Trim());
                            newList.Add(dictionary);
                        }
                    }
                    if (!string.IsNullOrEmpty(item.UUTInfo.OtherInformation?.Trim()))
                    {
                        if (!custome_fields.Contains(item.UUTInfo.OtherInformation?.Trim()))
                        {
                            var dictionary = new SystemDictionary();
                            dictionary.Value = item.UUTInfo.OtherInformation?.Trim();
                            dictionary.UUTTypeID = item.UUTInfo.UUTType.UUTTypeID;
                            dictionary.Category = DictionaryCategory.OtherInformation.TypeName;
                            dictionary.Operator = aide.LoginUser;
                            var nt = DateTime.Now;
                            dictionary.ID = Cal2Guid.NewGuid();
                            dictionary.CreateDate = nt;
                            dictionary.UpdateDate = nt;
                            custome_fields.Add(item.UUTInfo.OtherInformation?.Trim());
                            newList.Add(dictionary);
                        }
                    }
                }
                // Returns true in every case, so callers get no signal about whether any
                // dictionary rows were added.
                if (newList.Count > 0)
                {
                    ctx.SystemDictionaries.AddRange(newList);
                }
            }
            return true;
        }
        /// <summary>
        /// Persists a batch of records and their UUT side effects through one context, then commits
        /// with a single SaveChanges. buildTextDataMethod is called for each record only when
        /// AutoSaveTextCalData is on, and it must fill record.TextData. Returns false when the demo
        /// or trial limit blocks the save, or when nothing was written.
        /// </summary>
        public static bool Save(ObservableCollection<CalibrationRecord> records, Action<CalibrationRecord> buildTextDataMethod)
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                ////不透支授权范围数据入库
                if(ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    // Records without SourceCalData count as new data rows toward the limit;
                    // records that have one are not counted.
                    var newDataCount = 0;
                    foreach (var item in records)
                    {
                        if (item.SourceCalData==null)
                        {
                            newDataCount++;
                        }
                    }
                    // Rows count toward the limit when IsDelete is not true (null included) and
                    // IsCertificateData is false.
                    var data_count = ctx.CalibrationDatas.Count(t => t.IsDelete != true && t.IsCertificateData==false);

                    // Worked example: with a limit of 100, 98 stored rows and 2 new records give
                    // 98 + 2 - 1 = 99, so the save proceeds. With 3 new records the sum is 100, so
                    // the message is shown and nothing is saved.
                    if ((data_count + newDataCount - 1) >= ACalProductInfo.DATA_LIMIT_NUMBERS)
                    {
                        //应用暂时限制入库，请咨询！
                        ACalProductInfo.ShowSalesDemoCalRecordLimitNmubers();
                        return false;
                    }
                } 

                foreach (var record in records)
                {
                    #region source calibrationdata
                    DateTime ct, ut;
                    // Records read from data files or imported through CalBank keep their own
                    // create and update times. Every other source is stamped with the current
                    // time.
                    if (record.DataSource == CalRecordDataSource.DataFiles || record.DataSource == CalRecordDataSource.ImportByCalBank)
                    {
                        ct = record.CreateDate;
                        ut = record.UpdateDate;
                    }
                    else
                    {
                        ct = ut = DateTime.Now;
                    }

                    var data = CreateSourceCalibrationData(record);
                    // A record whose RecordID already names a calibration data row reuses that ID,
                    // so the lookup below finds the row and updates it.
                    if (IsExistCalibrationDataWithDataID(record.RecordID))
                    {
                        data.DataID = record.RecordID;
                    }
                    // The text data is built before the add-or-update, so CertDataXml is already
                    // set on the row handed to the context.
                    if (GlobalParam.Instance.AutoSaveTextCalData)
                    {
                        buildTextDataMethod(record);
                        data.CertDataXml = record.TextData;
                    }

                    var isNew = true;
                    // With no DataID the row is always treated as new. Otherwise it is new only
                    // when this context finds no row with that ID.
                    if (!string.IsNullOrEmpty(data.DataID))
                    {
                        isNew = ctx.CalibrationDatas.FirstOrDefault(t => t.DataID == data.DataID) == null;
                    }
                    if (isNew)
                    {
                        Guid gd;
                        // A RecordID that parses as a Guid is kept as the new row's key. Any other
                        // value is replaced by a fresh ID, which is written back to the record so
                        // the caller sees the stored key.
                        if (Guid.TryParse(record.RecordID, out gd))
                            data.DataID = record.RecordID;
                        else
                            record.RecordID = data.DataID = Cal2Guid.NewGuid();
                        data.CreateDate = ct;
                        data.UpdateDate = ut;
                        ctx.CalibrationDatas.Add(data);
                    }
                    else
                    {
                        // Updated rows get the current time as UpdateDate, even for file or
                        // CalBank imports.
                        data.UpdateDate = DateTime.Now;
                        ctx.Update(data.DataID, data);
                    }
                    #endregion
                    if (!string.IsNullOrEmpty(record.UUTInfo.UUTID))
                    {
                        var uut = ctx.UUTs.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                        ////同uutid,且车间未改变的,更新uut信息和校准状态
                        if (uut != null)
                        {
                            var isEffective = CanCalibrationRecordUpdateUut(record, uut);
                            // Only a Pass or UnPass result moves the UUT's dates and interval.
                            // Other results can still refresh the status below when the record is
                            // effective.
                            if (isEffective && (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                            {
                                // CalDate only moves forward, so saving an older record never
                                // rolls back a later calibration date.
                                if (uut.CalDate == null || (uut.CalDate < record.CalibrationInfo.CalibrationDate))
                                    uut.CalDate = record.CalibrationInfo.CalibrationDate;

                                if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass)
                                {
                                    // DueDate only moves later, and only on a Pass. In this method
                                    // an UnPass result leaves the existing DueDate as it is.
                                    if (record.CalibrationInfo.DueDate != null && (uut.DueDate == null || (uut.DueDate != null && uut.DueDate < record.CalibrationInfo.DueDate)))
                                        uut.DueDate = record.CalibrationInfo.DueDate;
                                }

                                if (record.CalibrationInfo.CalIntervalDateTypeObject != null && record.CalibrationInfo.CalIntervalValue != null)
                                {
                                    // The interval is copied only when both its type and its value
                                    // are set. The byte casts require both numbers to fit in 0 to
                                    // 255.
                                    uut.CalIntervalDateType = (byte)record.CalibrationInfo.CalIntervalDateTypeObject.ID;
                                    uut.CalInterval = (byte)record.CalibrationInfo.CalIntervalValue.Value;
                                }
                                UpdateScheduleCalFinishDate(ctx, record);
                            }

                            if (isEffective)
                            {
                                uut.UpdateDate = DateTime.Now;
                                uut.Operator = record.Operator;
                                UpdateUutCalStatus(record, uut);
                            }


                            // The record's UUTInfo is pointed at the tracked UUT row whenever that
                            // row exists, even when the record was not allowed to change it.
                            record.UUTInfo.UpdateDate = DateTime.Now;
                            record.UUTInfo.UUT = uut;
                        }
                        ////根据车间UUT待校表删除
                        var queueitem = ctx.MyUUTTestQueues.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                        // The queue entry is removed when no UUT row exists, or when
                        // CanCalibrationRecordUpdateUut accepts this record for that row.
                        if (queueitem != null && (uut == null || CanCalibrationRecordUpdateUut(record, uut)))
                        {
                            ctx.MyUUTTestQueues.Remove(queueitem);
                        }
                    }
                }
                // After the data rows have been built, each non-null As-found and As-left profile
                // is replaced with its Clone, cast to CalibrationProfileBase.
                foreach (var item in records)
                {
                    if (item.AsFoundData != null)
                    {
                        item.AsFoundData.Profile = item.AsFoundData.Profile.Clone() as CalibrationProfileBase;
                    }
                    if (item.AsLeftData != null)
                    {
                        item.AsLeftData.Profile = item.AsLeftData.Profile.Clone() as CalibrationProfileBase;
                    }
                }
                var context = ctx;
                // Dictionary rows are queued before SaveChanges so that they commit together with
                // the calibration data and UUT changes.
                SaveDictionary(ref context, records);
                int ret = ctx.SaveChanges();
                return ret > 0;
            }
        }

        /// <summary>
        /// Saves one record, using the same demo limit as Save but different add-or-update rules.
        /// Here the text data is built after the row has been added or updated, and an UnPass
        /// result clears the UUT's DueDate. The queue entry is removed only after a Pass or UnPass
        /// from an effective record.
        /// </summary>
        public static bool SaveForDataCenter(CalibrationRecord record, Action<CalibrationRecord> buildTextDataMethod)
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                ////不透支授权范围数据入库
                if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    var newDataCount = 0;
                    if (record.SourceCalData == null)
                    {
                        newDataCount++;
                    }
                    
                    var data_count = ctx.CalibrationDatas.Count(t => t.IsDelete != true && t.IsCertificateData == false);

                    if ((data_count + newDataCount - 1) >= ACalProductInfo.DATA_LIMIT_NUMBERS)
                    {
                        //应用暂时限制入库，请咨询！
                        ACalProductInfo.ShowSalesDemoCalRecordLimitNmubers();
                        return false;
                    }
                }

                #region source calibrationdata
                var data = CreateSourceCalibrationData(record);
                // Calibrator imports always key the row by RecordID. An empty RecordID gets a new
                // ID, and a filled one updates a non-deleted row with that ID. If no such row
                // exists, including when the only match is deleted, the row is added.
                if (record.IsCalibratorImportingData)
                {
                    if (string.IsNullOrEmpty(record.RecordID))
                    {
                        data.DataID = record.RecordID = Cal2Guid.NewGuid();
                        ctx.CalibrationDatas.Add(data);
                    }
                    else
                    {
                        data.DataID = record.RecordID;
                        if (ctx.CalibrationDatas.Any(t => t.IsDelete != true && t.DataID == data.DataID))
                            ctx.Update(data.DataID, data);
                        else
                            ctx.CalibrationDatas.Add(data);
                    }
                }
                else
                {
                    // Other records rely on the DataID from CreateSourceCalibrationData. An empty
                    // one means a new row, and any other value is updated without first checking
                    // that the row exists.
                    if (string.IsNullOrEmpty(data.DataID))
                    {
                        data.DataID = record.RecordID = Cal2Guid.NewGuid();
                        ctx.CalibrationDatas.Add(data);
                    }
                    else
                    {
                        ctx.Update(data.DataID, data);
                    }
                }
                if (GlobalParam.Instance.AutoSaveTextCalData)
                {
                    buildTextDataMethod(record);
                    data.CertDataXml = record.TextData;
                }
                #endregion
                var uut = ctx.UUTs.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                if (uut != null)
                {
                    bool isEffective = CanCalibrationRecordUpdateUut(record, uut);
                    if (isEffective && (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                    {
                        if (uut.CalDate == null || (uut.CalDate < record.CalibrationInfo.CalibrationDate))
                            uut.CalDate = record.CalibrationInfo.CalibrationDate;

                        if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass)
                        {
                            if (record.CalibrationInfo.DueDate != null && (uut.DueDate == null || (uut.DueDate != null && uut.DueDate < record.CalibrationInfo.DueDate)))
                                uut.DueDate = record.CalibrationInfo.DueDate;
                        }
                        else
                        {
                            // A failed calibration clears the due date, unlike Save, which leaves
                            // it unchanged.
                            uut.DueDate = null;
                        }
                        if (record.CalibrationInfo.CalIntervalDateTypeObject != null && record.CalibrationInfo.CalIntervalValue != null)
                        {
                            // Here the interval type and the interval value are copied separately,
                            // so a value with no type still updates CalInterval.
                            uut.CalIntervalDateType = (byte)record.CalibrationInfo.CalIntervalDateTypeObject.ID;
                        }

                        if (record.CalibrationInfo.CalIntervalValue != null)
                        {
                            uut.CalInterval = (byte)record.CalibrationInfo.CalIntervalValue.Value;
                        }

                        UpdateScheduleCalFinishDate(ctx, record);

                        //根据车间UUT待校表删除
                        var queueitem = ctx.MyUUTTestQueues.FirstOrDefault(t => t.UUTID == record.UUTInfo.UUTID);
                        if (queueitem != null)
                        {
                            // The queue entry stays when the calibration date is earlier than the
                            // time it was queued, so an older record does not clear a newer
                            // request.
                            if (record.CalibrationInfo.CalibrationDate >= queueitem.AddQueuTime)
                                ctx.MyUUTTestQueues.Remove(queueitem);
                        }

                        uut.UpdateDate = DateTime.Now;
                        uut.Operator = record.Operator;
                    }
                    // The status is refreshed for any effective record, whatever its result, while
                    // the dates above change only on Pass or UnPass.
                    if (isEffective)
                        UpdateUutCalStatus(record, uut);

                    record.UUTInfo.UpdateDate = DateTime.Now;
                    record.UUTInfo.UUT = uut;
                }
                var context = ctx;
                // The single record is wrapped in a collection so that the same dictionary logic
                // applies. Its UUT type then scopes the duplicate checks.
                SaveDictionary(ref context, new ObservableCollection<CalibrationRecord>() { record });
                int ret = ctx.SaveChanges();
                return ret > 0;
            }
        }
   }
}
