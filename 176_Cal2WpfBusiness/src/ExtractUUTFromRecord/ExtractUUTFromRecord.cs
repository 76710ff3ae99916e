/*
 * Scans all calibration data that is neither deleted nor certificate data, page by page. It turns
 * each record's stored instrument info into a UUT and keeps one per sample number, preferring the
 * later due date. Save then writes that list through a second context, skipping instruments the
 * database already holds with a later due date and adding or updating the rest.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.ExtractUUTFromRecord
{
    /// <summary>
    /// 从记录中抽取出设备
    /// </summary>
    public class ExtractUUTFromRecord
    {
        /// <summary>
        /// The do-while fetches page 1 before the page count is known, and it recomputes the count
        /// from each page's reported row total.
        /// </summary>
        public void Extract()
        {
            int pageIndex = 1;
            int pageCount = 0;
            int pageSize = 100;
            List<CalibrationData> calData = null;
            List<UUT> ResultUUTList = new List<UUT>();
            int rowcount;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                do
                {
                    calData = context.GetPagingData<CalibrationData, DateTime?>(t => t.IsDelete == false && t.IsCertificateData == false,t=>t.CalDate,pageIndex,pageSize, out rowcount);
                    // With 250 matching rows and a page size of 100 this yields 3, so pages 1 to 3
                    // are read; with no rows it yields 0 and the loop stops after the first, empty
                    // fetch.
                    pageCount = GetPageCount(rowcount, pageSize);

                    if (calData != null)
                    {
                        foreach (var dataItem in calData)
                        {
                            if (dataItem == null)
                            {
                                continue;
                            }

                            // Records whose info cannot be loaded or converted are skipped rather
                            // than ending the scan.
                            UUTBaseInfo uut = UUTBaseInfo.LoadUUTInfo(dataItem.UUTInfo);
                            if (uut == null)
                            {
                                continue;
                            }

                            UUT newUUT = uut.ConvertToUUT();
                            if (newUUT == null)
                            {
                                continue;
                            }

                            // Only one instrument per sample number is held, so records are judged
                            // against that single entry.
                            UUT lastestCalUUT = ResultUUTList.FirstOrDefault(u => u.SampleNo == newUUT.SampleNo);
                            // Adds the instrument when no entry with this sample number is held
                            // yet, and replaces the held entry when it has an earlier due date.
                            if (lastestCalUUT == null)
                                ResultUUTList.Add(newUUT);
                            else if (lastestCalUUT.DueDate < newUUT.DueDate)
                                ResultUUTList[ResultUUTList.FindIndex(u => u.SampleNo == newUUT.SampleNo)] = newUUT;
                        }
                    }
                    pageIndex++;
                } while (pageIndex <= pageCount);
                // Runs once, after all pages are gathered, while the reading context is still
                // open.
                Save(ResultUUTList);
            }
        }

        /// <summary>
        /// Returns true when SaveChanges reports at least one written entry.
        /// </summary>
        private bool Save(List<UUT> uuts)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                try
                {
                    foreach (var uut in uuts)
                    {
                        UUT existUUT = context.UUTs.FirstOrDefault(u => u.SampleNo == uut.SampleNo);
                        // Skips an instrument already stored under the same sample number when the
                        // incoming due date is null or the stored one is later; a stored entry
                        // without a due date never causes a skip when the incoming one has a due
                        // date.
                        if (existUUT != null && (uut.DueDate == null || existUUT.DueDate != null && existUUT.DueDate > uut.DueDate))
                            continue;

                        // Customer and category are updated under their NewCustomerID and
                        // NewCategoryID before the instrument itself is added or updated.
                        if (uut.Customer != null)
                            context.Update(uut.Customer.NewCustomerID, uut.Customer);

                        if (uut.UUTCategory != null)
                            context.Update(uut.UUTCategory.NewCategoryID, uut.UUTCategory);

                        if (uut.IsNew)
                        {
                            // A new instrument gets a fresh ID and is marked Added before being
                            // attached to the set.
                            uut.UUTID = Cal2.Core.Cal2Guid.NewGuid();
                            if (context.Entry(uut).State != System.Data.Entity.EntityState.Added)
                                context.Entry(uut).State = System.Data.Entity.EntityState.Added;
                            context.UUTs.Add(uut);
                        }
                        else
                        {
                            context.Update(uut.UUTID, uut);
                        }
                    } 
                }
                catch (Exception)
                {
                }

                // An exception thrown in the loop is swallowed and this still runs, so changes
                // staged before it are written.
                int n = context.SaveChanges();
                return n > 0;
            }
        }

        /// <summary>
        /// Ceiling division of rowCount by pageSize, so a partial last page counts as a page;
        /// pageSize must not be zero.
        /// </summary>
        private int GetPageCount(int rowCount, int pageSize)
        {
            int pageCount = rowCount / pageSize;

            if (rowCount % pageSize > 0)
                pageCount++;

            return pageCount;
        }
    }
}
