/*
 * Rewrites stored calibration records in pages so their saved fields match what the domain model
 * produces from them, and exposes progress as bindable properties. The public overload without
 * isCertData runs the other overload first for ordinary data records and then, only if that pass
 * succeeded, for certificate records. Each pass counts the matching rows in one context, then
 * walks them 500 at a time in a fresh context per page, converting each row to a
 * CalibrationRecord, optionally recalculating it, converting it back and updating it. Each
 * processed row updates CurrentChildItemName and re-raises CurrentItem, so an observer of
 * CurrentItem alone sees every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.DataAccess;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace ACalSynchronousData
{
    /// <summary>
    /// Holds bindable progress state (section heading, per-row label, counters) alongside the
    /// synchronisation routine that fills it.
    /// </summary>
    public class DataSyncTool:SimpleViewModel
    {

        #region fields
        private string _CurrentItem;       
        private string _currentChildItemName;
        /// <summary>
        /// Total matching rows for the current pass, taken from the count query before any row is
        /// written.
        /// </summary>
        private int _currentChildItemCount;
        /// <summary>
        /// Rows processed so far in the current pass, reset to 0 when each pass starts.
        /// </summary>
        private int _currentChildItemNum;
        #endregion

        #region properties
        
        public string CurrentItem
        {
            get
            {
                return _CurrentItem; 
            }
            set
            {
                // SetPropertyValue returns true only when the value actually changed, so the
                // per-row label is cleared only when the section heading switches, not when
                // SetProgressInfo re-raises CurrentItem.
                if(SetPropertyValue(ref _CurrentItem, value, () => this.CurrentItem))
                    CurrentChildItemName = "";
            }
        }

        public string CurrentChildItemName
        {
            get
            {
                return _currentChildItemName;
            }
            set 
            {
                SetPropertyValue(ref _currentChildItemName, value, () => this.CurrentChildItemName);
            }
        }

        public int CurrentChildItemCount
        {
            get
            {
                return _currentChildItemCount;
            }
            set 
            {
                SetPropertyValue(ref _currentChildItemCount, value, () => this.CurrentChildItemCount);
            }
        }

        public int CurrentChildItemNum
        {
            get
            {
                return _currentChildItemNum;    
            }
            set 
            {
                SetPropertyValue(ref _currentChildItemNum, value, () => this.CurrentChildItemNum);
            }
        }
        #endregion

        #region  Constructor
        public DataSyncTool()
        {
           
        }
        #endregion

        #region public methods
       
        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="uutTypeIDList">UUT型号ID列表</param>
        /// <param name="isSynchronizeFiledContent">按同步类型同步字段内容</param>
        /// <param name="isSynchronizeCalResult">按计算结果同步字段内容同步</param>
        /// <param name="isEnableDateRange">记录日期范围</param>
        /// <param name="startDate">记录开始日期</param>
        /// <param name="endDate">记录结束日期</param>
        /// <returns></returns>
        public bool SynchronizeData(List<long> uutTypeIDList, bool isSynchronizeFiledContent, bool isSynchronizeCalResult, bool isEnableDateRange, DateTime startDate, DateTime endDate)
        {
            try
            {
                // The && short-circuits, so the certificate pass runs only if the data-record pass
                // returned true.
                return SynchronizeData(uutTypeIDList, isSynchronizeFiledContent, isSynchronizeCalResult, isEnableDateRange, startDate, endDate, false)
                    && SynchronizeData(uutTypeIDList, isSynchronizeFiledContent, isSynchronizeCalResult, isEnableDateRange, startDate, endDate, true);
            }
            catch (Exception ex)
            {
                // A failure is reported through ExceptionHelper and turned into a false result
                // instead of being propagated.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

       /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="uutTypeIDList">型号ID列表</param>
        /// <param name="isSynchronizeFiledContent">按同步类型同步字段内容</param>
        /// <param name="isSynchronizeCalResult">按计算结果同步字段内容同步</param> 
        /// <param name="isEnableDateRange">记录日期范围</param>
        /// <param name="startDate">记录开始日期</param>
        /// <param name="endDate">记录结束日期</param>
        /// <param name="isCertData">是否是检维修证书数据</param>
        /// <returns></returns>       
        public bool SynchronizeData(List<long> uutTypeIDList, bool isSynchronizeFiledContent, bool isSynchronizeCalResult, bool isEnableDateRange, DateTime startDate, DateTime endDate, bool isCertData)
        {
            try
            {
                // Pages are 1-based, so page 1 skips (1-1)*500 = 0 rows.
                int currentPage = 1;
                int totalPage = 0;
                int pageSize = 500;
                // Reset per pass, so the certificate pass counts from 1 again after the
                // data-record pass.
                CurrentChildItemNum = 0;
                string resxSubItemName = "";
                
                // With isSynchronizeFiledContent false nothing is read or written, and the method
                // still returns true.
                if (isSynchronizeFiledContent)
                {
                    if (!isCertData)
                    {
                        // The heading and the per-row label depend on whether this pass handles
                        // data records or certificate records.
                        CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                        resxSubItemName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TOOLTIP_OPENTESTDATA");
                    }
                    else
                    {
                        CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_CALCERTIFICATES");
                        resxSubItemName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTWINZARD_CERT");
                    }

                    // Short-lived context used only for counting.
                    using (var context = Cal2Context.CreateInstance(false))
                    {
                        // Only non-deleted rows of the requested kind are included; a null or
                        // empty ID list leaves the type filter off, so every UUT type is included.
                        var query = context.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == isCertData);
                        if (uutTypeIDList != null && uutTypeIDList.Count > 0)
                        {
                            query = query.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                        }
                        if (isEnableDateRange)
                        {
                            // Half-open range: start inclusive, end exclusive, which is why the
                            // view model passes midnight after the chosen end day.
                            query = query.Where(t => t.CreateDate >= startDate && t.CreateDate < endDate);
                        }

                        //总记录数  
                        CurrentChildItemCount = query.Count();
                        // Ceiling division, e.g. 1201 rows gives 1201 / 500 = 2 with remainder
                        // 201, so totalPage becomes 3.
                        totalPage = CurrentChildItemCount / pageSize;
                        if (CurrentChildItemCount % pageSize > 0) totalPage++;
                    }

                    // A do-while body runs at least once, so with 0 rows a single empty page is
                    // still queried and saved.
                    do
                    {
                        // A new context per page keeps tracked entities from piling up across
                        // pages; each page's changes are saved together.
                        using (var context = Cal2Context.CreateInstance(false))
                        {
                            // The filters are rebuilt exactly as in the count query so the pages
                            // cover the same set that was counted.
                            var query = context.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == isCertData);
                            if (uutTypeIDList != null && uutTypeIDList.Count > 0)
                            {
                                query = query.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                            }
                            if (isEnableDateRange)
                            {
                                query = query.Where(t => t.CreateDate >= startDate && t.CreateDate < endDate);
                            }

                            // Skip/Take needs a fixed order; DataID breaks ties between equal
                            // UpdateDate values. For page 3, (3-1)*500 = 1000 rows are skipped.
                            var query2 = query.OrderByDescending(t => t.UpdateDate).ThenBy(t => t.DataID).Skip((currentPage - 1) * pageSize).Take(pageSize);
                            foreach (var item in query2)
                            {
                                // Round trip through the domain model: the entity becomes a
                                // CalibrationRecord and is converted back, so its stored fields
                                // are rewritten in the model's current form.
                                CalibrationRecord tmp = CalibrationDataDAO.CreateCalibrationRecord(item);
                                // Recalculation runs only when requested, and may change the
                                // stored results.
                                if (isSynchronizeCalResult)
                                    tmp.Calculate();
                                CalibrationData targetItem = CalibrationDataDAO.CreateSourceCalibrationData(tmp);
                                // Keeping the original UpdateDate also leaves the UpdateDate
                                // ordering unchanged, so later pages still line up with the set
                                // counted before writing.
                                targetItem.UpdateDate = tmp.UpdateDate; //避免和原来的更新时间不一致

                                // The message text is regenerated only when the global setting
                                // asks for saved text; otherwise CertDataXml stays as
                                // CreateSourceCalibrationData set it.
                                if (GlobalParam.Instance.AutoSaveTextCalData)
                                {
                                    //重新生成XML/JSON格式的报文数据文本
                                    BuildTextCalData(tmp);
                                    targetItem.CertDataXml = tmp.TextData;
                                }

                                // Applied by DataID in this page's context; nothing reaches the
                                // database until SaveChanges after the loop.
                                context.Update(targetItem.DataID, targetItem);
                                // Pre-increment, so the first row reports 1 of N.
                                SetProgressInfo(resxSubItemName, ++CurrentChildItemNum, CurrentChildItemCount);
                            }
                            context.SaveChanges();
                        }
                    } while (++currentPage <= totalPage);

                }
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Produces text such as " Label(3/1201)" and raises CurrentItem's change even though its
        /// value is the same, which is what makes the view model's observer refresh on every row.
        /// </summary>
        private void SetProgressInfo(string resxSubItemName,int index,int count)
        {
            CurrentChildItemName = string.Format(" {0}({1}/{2})", resxSubItemName, index, count);
            RaisePropertyChanged("CurrentItem");
        }

        /// <summary>
        /// 生成报文文本数据
        /// </summary>
        /// <param name="record"></param>
        private void BuildTextCalData(CalibrationRecord record)
        {
            // Wraps the single record in a one-item collection, converts it to certificates and
            // builds message text in the configured format. The first certificate's CertDataXml
            // then becomes record.TextData. Any exception is swallowed, leaving TextData as it
            // was.
            try
            {
                CertificateFileHelper helper = new CertificateFileHelper();
                var certList = CalibrationRecordHelper.ConvertRecord2Certificate(
                    new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord>() { record });

                // Json builds JSON; every other format, Hybrid included, builds XML at this step.
                if (GlobalParam.Instance.SelectedCertificateMsgFormat == CertficateMessageFormat.Json)
                {
                    helper.BuildCertificateJson(certList, false);
                }
                else
                {
                    helper.BuildCertificateXml(certList);
                }

                // In Hybrid mode certificates are split by whether the user plugin supports XML
                // messages for the record's UUT class and type; in other modes JSON is built here.
                if (GlobalParam.Instance.SelectedCertificateMsgFormat == CertficateMessageFormat.Hybrid)
                {
                    List<Certificate> xmlCertList = new List<Certificate>();
                    List<Certificate> jsonCertList = new List<Certificate>();
                    foreach (var cert in certList)
                    {
                        if (UserPluginHelper.IsSupportBuildXmlMessage(cert.CalRecord.UUTConfiguration.UUTClassID, cert.CalRecord.UUTConfiguration.UUTTypeID))
                            xmlCertList.Add(cert);
                        else jsonCertList.Add(cert);
                    }
                    if (xmlCertList.Count > 0)
                        helper.BuildCertificateXml(certList);
                    if (jsonCertList.Count > 0)
                        helper.BuildCertificateJson(jsonCertList, false);
                }
                else
                {
                    helper.BuildCertificateJson(certList, false);
                }

                // Only the first certificate is read, which for a single input record is the one
                // built from it; with an empty list TextData is left unchanged.
                Certificate firstCert = certList.FirstOrDefault();
                if (firstCert != null)
                    record.TextData = firstCert.CertDataXml;
            }
            catch { }
        }
        #endregion

    }
}
