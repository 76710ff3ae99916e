/*
 * Looks up calibration records in the Cal2Context store and writes upload and print flags back to
 * them. Each public static method opens its own context with Cal2Context.CreateInstance(false) and
 * disposes it when its using block ends, so no tracked entities carry over from one call to the
 * next. Lookups pick CalibrationData rows by an identifier column that an integer code or scanner
 * type selects. Most of them turn each row into a CalibrationRecord through
 * CreateCalibrationRecord, while the GetCalibrationDat… methods hand back the rows themselves. The
 * update methods find each row by DataID, copy fields across, mark the row with ctx.Update and
 * call SaveChanges once after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using System.Collections.ObjectModel;
using System.Data.Entity;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;


namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// 校准数据访问类
    /// </summary>
    public partial class CalibrationDataDAO
    {
        /// <summary>
        /// 获取被校准台体最近一次的校准记录
        /// </summary>
        /// <param name="uut">被校准台体基本信息对象</param>
        /// <returns>返回台体最近一次校准记录</returns>
        public static CalibrationRecord GetLastTimeCalibrationRecordByUUT(UUTBaseInfo uut)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Only rows whose TestResult equals the Pass or UnPass status ID count as a
                // calibration here; a row with any other TestResult value is never returned, even
                // if it is the newest.
                int TestResultPassID = CalibrationRecordTestItemStatus.Pass.StatusID;
                int TestResultUnPassID = CalibrationRecordTestItemStatus.UnPass.StatusID;
                // The explicit UUTID != null test keeps rows that have no UUTID out of the result,
                // whatever the equality comparison does with nulls.
                var query = ctx.CalibrationDatas.Where(t => t.UUTID == uut.UUTID && t.UUTID != null)
                                                  .Where(t => t.TestResult == TestResultPassID || t.TestResult == TestResultUnPassID)
                                                  .OrderByDescending(t => t.CalDate);
                // Sorting by CalDate descending makes FirstOrDefault take the newest qualifying
                // row. If two rows share the newest CalDate, the database decides which one comes
                // first. With no match, cd is null and the method returns null.
                CalibrationData cd = query.FirstOrDefault();
                if (cd != null)
                {
                    CalibrationRecord record = CreateCalibrationRecord(cd);
                    return record;
                }
                return null;
            }
        }


        /// <summary>
        /// 获取电力仪表校准记录
        /// </summary>
        /// <param name="idType">电力仪表对像的编号类型</param>
        /// <param name="id">电力仪表对像的编号</param>
        /// <returns>电力仪表校准记录</returns>
        public static CalibrationRecord GetCalibrationRecordByID(int idType, string id)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                CalibrationData cd = null;
                // The idType codes are 0 for DataID, 1 for DataNumber and 2 for CertNo. Any other
                // value leaves cd null, so the method returns null. If several rows match,
                // FirstOrDefault runs without an ordering and takes whichever one the database
                // returns first.
                if (idType == 0)//记录编号
                {
                    cd = ctx.CalibrationDatas.Where(t => t.DataID == id).FirstOrDefault();
                }
                else if (idType == 1)//工单号
                {
                    cd = ctx.CalibrationDatas.Where(t => t.DataNumber == id).FirstOrDefault();
                }
                else if (idType == 2)//证书号
                {
                    cd = ctx.CalibrationDatas.Where(t => t.CertNo == id).FirstOrDefault();
                }
                if (cd != null)
                {
                    CalibrationRecord record = CreateCalibrationRecord(cd);
                    return record;
                }
                return null;
            }
        }


        /// <summary>
        /// 获取当前被校准三相表的校准历史记录
        /// </summary>
        /// <param name="uut">校准台体基本信息对象</param>
        /// <param name="ScannerType">扫描仪对应的类型</param>
        /// <param name="NumberValue">条形码值</param>
        /// <returns>当前被校准三相表的校准历史记录</returns>
        public static ObservableCollection<CalibrationRecord> GetHistoryCalibrationRecordByUUT(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uut, ScannerDataSubType ScannerType, string NumberValue)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Contains becomes a substring match, so a row matches whenever its UUTRange
                // contains uut.UUTRangeStr and its UUTAccuracy contains uut.AccuracyStr. For
                // example, a stored range "0-100" also contains the text "0-10". Rows are kept
                // unless IsDelete is true.
                IOrderedQueryable<CalibrationData> QueryLimit = ctx.CalibrationDatas.Where(t => t.UUTRange.Contains(uut.UUTRangeStr) && t.UUTAccuracy.Contains(uut.AccuracyStr) && t.IsDelete != true).OrderByDescending(t => t.CalDate);

                // The scanner type adds one more identifier filter taken from the uut object. Any
                // other scanner type leaves only the range and accuracy filter. OrderByDescending
                // is applied again after each Where because Where returns a plain IQueryable,
                // which cannot be assigned back to the IOrderedQueryable variable.
                if (ScannerType == ScannerDataSubType.FactoryNo)
                    QueryLimit = QueryLimit.Where(t => t.UUTFactoryNo == uut.FactoryNo).OrderByDescending(t => t.CalDate);
                else if (ScannerType == ScannerDataSubType.SampleNo)
                    QueryLimit = QueryLimit.Where(t => t.UUTSampleNo == uut.SampleNo).OrderByDescending(t => t.CalDate);
                else if (ScannerType == ScannerDataSubType.ConsignationNo)
                    QueryLimit = QueryLimit.Where(t => t.UUTCustomNo == uut.ConsignationNo).OrderByDescending(t => t.CalDate);
                else if (ScannerType == ScannerDataSubType.ReserveNoOne)
                    QueryLimit = QueryLimit.Where(t => t.ReserveNoOne == uut.ReserveNoOne).OrderByDescending(t => t.CalDate);
                else if (ScannerType == ScannerDataSubType.ReserveNoTwo)
                    QueryLimit = QueryLimit.Where(t => t.ReserveNoTwo == uut.ReserveNoTwo).OrderByDescending(t => t.CalDate);
                // Load runs the query and attaches the rows to the context's Local cache. The rest
                // of the method reads that cache instead of querying again. The context is new to
                // this call, so Local holds only what this query loaded.
                QueryLimit.Load();
                // If the query loaded no rows, the method returns null, not an empty collection.
                if (ctx.CalibrationDatas.Local != null && ctx.CalibrationDatas.Local.Count > 0)
                {
                    // The pass/unpass filter is applied after loading, not in SQL. Rows with any
                    // other TestResult are fetched and then dropped. As a result, if rows were
                    // loaded but none passed or failed, the method returns an empty collection,
                    // not null.
                    int TestResultPassID = CalibrationRecordTestItemStatus.Pass.StatusID;
                    int TestResultUnPassID = CalibrationRecordTestItemStatus.UnPass.StatusID;

                    ObservableCollection<CalibrationRecord> list = new ObservableCollection<CalibrationRecord>();
                    // This Where and OrderByDescending run as LINQ to Objects over the cached
                    // rows, so the list ends up newest first by CalDate.
                    foreach (CalibrationData data in (ctx.CalibrationDatas.Local.Where(t => t.TestResult == TestResultPassID || t.TestResult == TestResultUnPassID).OrderByDescending(t => t.CalDate)))
                        list.Add(CreateCalibrationRecord(data));
                    return list;
                }
                return null;
            }
        }

        /// <summary>
        /// 通过记录编号列表获取相应的校准记录集合
        /// </summary>
        /// <param name="dataIDList">记录编号列表</param>
        /// <returns>相应的校准记录集合</returns>
        public static ObservableCollection<CalibrationRecord> GetCalibrationRecordByIDList(List<string> dataIDList)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<CalibrationRecord> EMCRecordList = new ObservableCollection<CalibrationRecord>();
                // One query runs per ID. When a row is missing, null is added in its place, so the
                // result has the same length and order as dataIDList. Entry i always answers
                // dataIDList[i]; for example ["A","X","B"] with X unknown gives [recordA, null,
                // recordB].
                foreach (string dataID in dataIDList)
                {
                    CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataID == dataID).FirstOrDefault();
                    if (cd != null)
                    {
                        CalibrationRecord record = CreateCalibrationRecord(cd);
                        EMCRecordList.Add(record);
                    }
                    else
                    {
                        EMCRecordList.Add(null);
                    }
                }
                return EMCRecordList;
            }
        }

        /// <summary>
        /// 通过记录编号列表获取相应的校准记录集合
        /// </summary>
        /// <param name="source">记录编号列表</param>
        /// <param name="idType">0:记录编号;1:工单号;2:证书号</param>
        /// <returns>相应的校准记录集合</returns>
        public static ObservableCollection<CalibrationRecord> GetCalibrationRecordByIDType(List<string> source, int idType)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<CalibrationRecord> calRecordList = new ObservableCollection<CalibrationRecord>();
                // The same positional rule applies here: each source entry yields exactly one
                // slot, null when nothing matches. If idType is not 0, 1 or 2, no branch runs and
                // the method returns an empty collection rather than null.
                if (idType == 0)
                {
                    foreach (string dataID in source)
                    {
                        CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataID == dataID).FirstOrDefault();
                        if (cd != null)
                        {
                            CalibrationRecord record = CreateCalibrationRecord(cd);
                            calRecordList.Add(record);
                        }
                        else calRecordList.Add(null);
                    }
                }
                else if (idType == 1)
                {
                    foreach (string dataNumber in source)
                    {
                        CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataNumber == dataNumber).FirstOrDefault();
                        if (cd != null)
                        {
                            CalibrationRecord record = CreateCalibrationRecord(cd);
                            calRecordList.Add(record);
                        }
                        else calRecordList.Add(null);
                    }
                }
                else if (idType == 2)
                {
                    foreach (string certNo in source)
                    {
                        CalibrationData cd = ctx.CalibrationDatas.Where(t => t.CertNo == certNo).FirstOrDefault();
                        if (cd != null)
                        {
                            CalibrationRecord record = CreateCalibrationRecord(cd);
                            calRecordList.Add(record);
                        }
                        else calRecordList.Add(null);
                    }
                }
                return calRecordList;
            }
        }
        /// <summary>
        /// 通过记录编号列表获取相应的校准数据集合
        /// </summary>
        /// <param name="source">记录编号列表</param>
        /// <param name="idType">0:记录编号;1:工单号;2:证书号</param>
        /// <returns>相应的校准数据集合</returns>
        public static ObservableCollection<CalibrationData> GetCalibrationDatByIDType(List<string> source, int idType)
        {
            // The rows are returned as the entity objects themselves. The context that loaded them
            // is disposed when the method returns. Null placeholders keep the result aligned with
            // source, as in GetCalibrationRecordByIDType, and an unknown idType returns an empty
            // collection.
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<CalibrationData> calDataList = new ObservableCollection<CalibrationData>();
                if (idType == 0)
                {
                    foreach (string dataID in source)
                    {
                        CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataID == dataID).FirstOrDefault();
                        if (cd != null)
                        {
                            calDataList.Add(cd);
                        }
                        else calDataList.Add(null);
                    }
                }
                else if (idType == 1)
                {
                    foreach (string dataNumber in source)
                    {
                        CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataNumber == dataNumber).FirstOrDefault();
                        if (cd != null)
                        {
                            calDataList.Add(cd);
                        }
                        else calDataList.Add(null);
                    }
                }
                else if (idType == 2)
                {
                    foreach (string certNo in source)
                    {
                        CalibrationData cd = ctx.CalibrationDatas.Where(t => t.CertNo == certNo).FirstOrDefault();
                        if (cd != null)
                        {
                            calDataList.Add(cd);
                        }
                        else calDataList.Add(null);
                    }
                }
                return calDataList;
            }
        }

        /// <summary>
        /// Unlike the lookups above, each identifier may add zero, one or many rows and adds no
        /// null placeholders, so the result does not line up with source. A value listed twice in
        /// source adds its rows twice. The codes differ from the other methods: 0 is UUTFactoryNo,
        /// 1 UUTSampleNo, 2 ReserveNoOne and 3 ReserveNoTwo. An unknown code returns an empty
        /// collection.
        /// </summary>
        public static ObservableCollection<CalibrationData> GetCalibrationDataByDUTNumberType(List<string> source, int idType)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<CalibrationData> calDataList = new ObservableCollection<CalibrationData>();
                if (idType == 0)
                {
                    foreach (string factoryNo in source)
                    {
                        // Rows are kept only when IsDelete == false and IsCertificateData ==
                        // false. The history query instead keeps rows where IsDelete != true.
                        var tmps = ctx.CalibrationDatas.Where(t => t.UUTFactoryNo == factoryNo && t.IsDelete == false && t.IsCertificateData == false);
                        foreach(var data in tmps)
                            calDataList.Add(data);
                    }
                }
                else if (idType == 1)
                {
                    foreach (string sampleNo in source)
                    {
                        var tmps = ctx.CalibrationDatas.Where(t => t.UUTSampleNo == sampleNo && t.IsDelete == false && t.IsCertificateData == false);
                        foreach (var data in tmps)
                            calDataList.Add(data);
                    }
                }
                else if (idType == 2)
                {
                    foreach (string reserveNoOne in source)
                    {
                        var tmps = ctx.CalibrationDatas.Where(t => t.ReserveNoOne == reserveNoOne && t.IsDelete == false && t.IsCertificateData == false);
                        foreach (var data in tmps)
                            calDataList.Add(data);
                    }
                }
                else if (idType == 3)
                {
                    foreach (string reserveNoTwo in source)
                    {
                        var tmps = ctx.CalibrationDatas.Where(t => t.ReserveNoTwo == reserveNoTwo && t.IsDelete == false && t.IsCertificateData == false);
                        foreach (var data in tmps)
                            calDataList.Add(data);
                    }
                }
               
                return calDataList;
            }
        }

        /// <summary>
        /// 更新上传 记录的 上传状态、上传时间、备份路径
        /// </summary>
        /// <param name="certList">证书集合</param>
        /// <param name="onlyUpdateBackupPath">是否仅更新源记录的备份路径属性，即不更新源记录的上传状态、上传时间属性</param>
        /// <returns>如果操作成功则返回 true 如果失败返回false</returns>
        public static Boolean UpdateUploadRecordFileInfo(ObservableCollection<Certificate> certList,bool onlyUpdateBackupPath)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // All changes for the whole list are saved together by the single SaveChanges
                // after the loop.
                foreach (Certificate cert in certList)
                {
                    CalibrationRecord record = cert.CalRecord;
                    //set calibration_record's property
                    CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataID.Equals(record.RecordID)).FirstOrDefault();
                    // A certificate whose record has no row ends the method with false before
                    // SaveChanges runs, so nothing from this call is committed by SaveChanges.
                    if (cd == null) return false;
                    // The record's own row always gets all three fields. onlyUpdateBackupPath
                    // affects only the source row handled below.
                    cd.RecordBackupPath = record.RecordBackupPath;
                    cd.UploadDate = record.UploadDate;
                    cd.UploadStatus = record.UploadStatus;
                    ctx.Update<CalibrationData>(cd.DataID, cd);

                    // The source row named by cert.SourceDataID gets the same backup path. Unless
                    // onlyUpdateBackupPath is true, it also gets the record's upload date and
                    // status. If that row is missing, it is skipped, and the method still
                    // succeeds.
                    CalibrationData cdMeter = ctx.CalibrationDatas.Where(t => t.DataID.Equals(cert.SourceDataID)).FirstOrDefault();
                    if (cdMeter != null)
                    {
                        cdMeter.RecordBackupPath = record.RecordBackupPath;
                        if(!onlyUpdateBackupPath)
                        {
                            cdMeter.UploadDate = record.UploadDate;
                            cdMeter.UploadStatus = record.UploadStatus;
                        }
                        ctx.Update<CalibrationData>(cdMeter.DataID, cdMeter);
                    }
                }
                // This commit is reached only if every certificate's record row was found.
                ctx.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// 更新上传 记录的 上传状态、上传时间、备份路径
        /// </summary>
        /// <param name="crList">记录集合</param>
        /// <param name="onlyUpdateBackupPath">是否仅更新备份路径属性，即不更新上传状态、上传时间属性</param>
        /// <returns>如果操作成功则返回 true 如果失败返回false</returns>
        public static Boolean UpdateUploadRecordFileInfo(ObservableCollection<CalibrationRecord> crList, bool onlyUpdateBackupPath)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                foreach (CalibrationRecord record in crList)
                {
                    //set calibration_record's property
                    CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataID.Equals(record.RecordID)).FirstOrDefault();
                    // A missing row for any record returns false before SaveChanges, just like the
                    // certificate overload.
                    if (cd == null) return false;
                    cd.RecordBackupPath = record.RecordBackupPath;
                    // Here onlyUpdateBackupPath applies to the record's own row. When it is true,
                    // only RecordBackupPath changes.
                    if (!onlyUpdateBackupPath)
                    {
                        cd.UploadDate = record.UploadDate;
                        cd.UploadStatus = record.UploadStatus;
                    }
                    ctx.Update<CalibrationData>(cd.DataID, cd);
                }
                ctx.SaveChanges();
                return true;
            }
        }


        /// <summary>
        /// Sets the three printed flags on the database row and on the in-memory record, by chained
        /// assignment. labelPrinted and certPrinted default to false, so a call such as
        /// UpdatePrintStatus(list, true) sets DataPrinted to true and clears LabelPrinted and
        /// CertPrinted on every record.
        /// </summary>
        public static Boolean UpdatePrintStatus(ObservableCollection<CalibrationRecord> crList, bool dataPrinted, bool labelPrinted = false, bool certPrinted = false)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                foreach (CalibrationRecord record in crList)
                {
                    //set calibration_record's property
                    CalibrationData cd = ctx.CalibrationDatas.Where(t => t.DataID.Equals(record.RecordID)).FirstOrDefault();
                    // Records earlier in the list already have their in-memory flags changed when
                    // this returns false. Their database rows, however, are not saved by
                    // SaveChanges.
                    if (cd == null) return false;
                    cd.DataPrinted = record.DataPrinted = dataPrinted;
                    cd.LabelPrinted = record.LabelPrinted = labelPrinted;
                    cd.CertPrinted = record.CertPrinted = certPrinted;
                    ctx.Update<CalibrationData>(cd.DataID, cd);
                }
                // The flags for all records are saved together, once every record has a matching
                // row.
                ctx.SaveChanges();
                return true;
            }
        }
    }
}
