/*
 * Reads and writes DocumentData rows and their tag links through a Cal2Context, opening a new
 * context in each method and disposing it on return. The save methods insert a record when FileID
 * is empty and update it otherwise. They then replace its DocumentDataTagRelation rows in the same
 * context, so one SaveChanges call commits document and tags together. Lookups go one FileID at a
 * time and skip IDs with no row. The view-based lookup also passes each hit through
 * FillInNullValues, which round-trips it through DocumentDataView and DocumentDataViewDAO.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 測試文件檔 (DocumentData) 資料存取物件
    /// </summary>
    public class DocumentDataDAO
    {

        /// <summary>
        /// 儲存 DocumentData。
        /// </summary>
        /// <param name="data">儲存的 DocumentData。</param>
        /// <returns>true - 成功。false - 失敗。</returns>
        public static bool Save(DocumentData data)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateInstance(false))
            {
                // 新增
                if (String.IsNullOrEmpty(data.FileID))
                {
                    // A missing FileID marks a new record; it gets a fresh ID before Add, so the
                    // ID exists when the tag relations below are built and old ones are deleted by
                    // it.
                    data.FileID = Cal2Guid.NewGuid();
                    dbCtx.DocumentDatas.Add(data);
                }
                else // 更新
                    dbCtx.Update(data.FileID,data);



                // Tags are replaced only when the document has at least one; a null or empty
                // DocumentTags list leaves the stored relations as they are.
                if (data.DocumentTags != null && data.DocumentTags.Count > 0)
                {
                    var relations = DocumentDataTagRelation.CreateFromTwoEntity(data,data.DocumentTags);
                    // Old relations for this document are marked for deletion before the new set
                    // is added, all in the same context, so nothing reaches the database until
                    // SaveChanges.
                    DocumentDataTagRelationDAO.DeleteWhere(dbCtx, r => r.DocumentID == data.FileID);
                    DocumentDataTagRelationDAO.Add(dbCtx, relations);
                }


                // Returns true when SaveChanges reports at least one affected row, false when it
                // reports zero.
                return dbCtx.SaveChanges() > 0;
            }//end using
        }


        /// <summary>
        /// 儲存 數個 DocumentData。
        /// </summary>
        /// <param name="dataCollection">儲存的 DocumentData 集合。</param>
        /// <returns>true - 成功。false - 失敗。</returns>
        public static bool Save(IEnumerable<DocumentData> dataCollection)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateInstance(false))
            {

                // Every item is queued in one context and committed by the single SaveChanges at
                // the end, with the same insert, update and tag rules as the single-item Save.
                foreach (DocumentData data in dataCollection)
                {
                    // 新增
                    if (String.IsNullOrEmpty(data.FileID))
                    {
                        data.FileID = Cal2Guid.NewGuid();
                        dbCtx.DocumentDatas.Add(data);
                    }
                    else // 更新
                        dbCtx.Update(data.FileID,data);



                    if (data.DocumentTags != null && data.DocumentTags.Count > 0)
                    {
                        var relations = DocumentDataTagRelation.CreateFromTwoEntity(data,data.DocumentTags);
                        DocumentDataTagRelationDAO.DeleteWhere(dbCtx, r => r.DocumentID == data.FileID);
                        DocumentDataTagRelationDAO.Add(dbCtx, relations);
                    }
                }


                // An empty collection queues nothing, so SaveChanges returns 0 and the method
                // returns false.
                return dbCtx.SaveChanges() > 0;
            }//end using
        }




        /// <summary>
        /// 由 DocumentDataView 集合取得對應的 DocumentData 集合
        /// </summary>
        /// <param name="ddvList">查詢條件集合</param>
        /// <returns>查詢結果</returns>
        public static ObservableCollection<DocumentData> GetDocumentData(IEnumerable<DocumentDataView> ddvList)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<DocumentData> resultList = new ObservableCollection<DocumentData>();

                foreach (DocumentDataView ddv in ddvList)
                {
                    // One query per view; results keep the input order, views whose FileID has no
                    // row are skipped, and a repeated FileID yields a repeated entry.
                    DocumentData ddCondition = dbCtx.DocumentDatas.FirstOrDefault(t => t.FileID.Equals(ddv.FileID));

                    if (ddCondition != null)
                    {
                        // The returned object is the filled copy built by FillInNullValues, not
                        // the entity tracked by this context.
                        DocumentData returnDocumentData = FillInNullValues(ddCondition);
                        resultList.Add(returnDocumentData);
                    }
                }//end foreach

                return resultList;
            }//end using
        }


        /// <summary>
        /// 由 FileID 字串集合取得對應的 DocumentData 集合
        /// </summary>
        /// <param name="fileIDList">檔案代碼集合</param>
        /// <returns>查詢結果</returns>
        public static ObservableCollection<DocumentData> GetDocumentData(IEnumerable<String> fileIDList)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<DocumentData> resultList = new ObservableCollection<DocumentData>();

                foreach (string fileID in fileIDList)
                {
                    // Same lookup as the view overload, but the entity is added as loaded, without
                    // FillInNullValues.
                    DocumentData ddCondition = dbCtx.DocumentDatas.FirstOrDefault(t => t.FileID.Equals(fileID));

                    if (ddCondition != null)
                    {
                        resultList.Add(ddCondition);
                    }
                }//end foreach

                return resultList;
            }//end using
        }


        /// <summary>
        /// 刪除 DocumentData。
        /// </summary>
        /// <returns>true - 成功。false - 失敗。</returns>
        public static bool DeleteDocumentData(ObservableCollection<DocumentDataView> views)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateInstance(false))
            {
                foreach (DocumentDataView view in views)
                {
                    DocumentData data = dbCtx.DocumentDatas.FirstOrDefault(t => t.FileID == view.FileID);
                    if (data != null)
                    {
                        dbCtx.DocumentDatas.Remove(data);

                        // Tag relations are deleted only when the loaded entity's DocumentTags
                        // holds items; both removals are committed together by the SaveChanges
                        // below.
                        if (data.DocumentTags != null && data.DocumentTags.Count > 0)
                        {
                            DocumentDataTagRelationDAO.DeleteWhere(dbCtx, r => r.DocumentID == data.FileID);
                        }
                    }
                }


                // Returns false when nothing matched, including for an empty views collection.
                return dbCtx.SaveChanges() > 0;
            }//end using
        }


        /// <summary>
        /// 變更啟用狀態
        /// </summary>
        /// <param name="ddvList">變更條件集合</param>
        /// <param name="isEnable">變更的啟用狀態值</param>
        /// <returns>true 成功 false 失敗</returns>
        public static bool UpdateEnableStatus(IEnumerable<DocumentDataView> ddvList, bool isEnable)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateInstance(false))
            {
                foreach (DocumentDataView ddv in ddvList)
                {
                    DocumentData ddCondition = dbCtx.DocumentDatas.FirstOrDefault(t => t.FileID.Equals(ddv.FileID));

                    if (ddCondition != null)
                    {
                        ddCondition.IsEnable = isEnable;
                        // Disabling a document also clears IsDefault; enabling leaves IsDefault as
                        // it was.
                        if (!isEnable)
                            ddCondition.IsDefault = false;
                    }
                }//end foreach

                dbCtx.SaveChanges();
                // The result is true whatever SaveChanges reports, including when no view matched
                // a row.
                return true;
            }//end using
        }




        /// <summary>
        /// 補齊欄位空值
        /// </summary>
        /// <param name="documentData">執行補齊動作的物件</param>
        /// <returns>補齊值後的物件</returns>
        public static DocumentData FillInNullValues(DocumentData documentData)
        {
            DocumentData resultDocumentData = null;

            // A null input returns null.
            if (documentData != null)
            {
                // The document is converted to a DocumentDataView, filled by
                // DocumentDataViewDAO.FillInNullValues and converted back, so the result is a new
                // DocumentData object.
                DocumentDataView ddvCondition = DocumentDataView.CreateFromDocumentData(documentData);
                DocumentDataView resultDocumentDataView = DocumentDataViewDAO.FillInNullValues(ddvCondition);
                resultDocumentData = DocumentData.CreateFromDocumentDataView(resultDocumentDataView);
                // DataStream is copied from the input afterwards, so the returned object carries
                // the input's stream whatever the view round trip keeps.
                resultDocumentData.DataStream = documentData.DataStream;
            }

            return resultDocumentData;
        }


        /// <summary>
        /// 匹配左側Tree view的節點與右邊的DataGrid左邊下拉資料
        /// </summary>
        /// <param name="documentData">匹配資料來源</param>
        /// <returns>匹配出來的資料</returns>
        public static string MatchTreeNodeIDWithDocumentDataView(DocumentData documentData)
        {
            DocumentDataView ddvCondition = DocumentDataView.CreateFromDocumentData(documentData);
            // Converting to DocumentDataView lets the matching in DocumentDataViewDAO serve
            // DocumentData callers; its string is returned unchanged.
            string matchResult = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(ddvCondition);

            return matchResult;
        }


    }//end public class DocumentDataDAO
}
