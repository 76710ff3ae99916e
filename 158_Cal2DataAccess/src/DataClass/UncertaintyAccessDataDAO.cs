/*
 * Reads, writes and deletes stored uncertainty evaluation rows, and converts them to and from the
 * in-memory evaluation record used elsewhere in the program. Each public method opens its own
 * short-lived Cal2Context and hands back entities or records after that context is disposed, so
 * calls share no state except the rows in the database. Queries load matching rows into the
 * context's Local view and return a new ObservableCollection built from it. CreateEvaluationRecord
 * turns a row into a record by deserializing its byte fields and pulling in the UUT profile and
 * any linked calibration record. SetUncertaintyAccessData does the reverse before
 * SaveEvaluationRecord adds or updates the row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data.Entity;
using Cal2.Core;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Util;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Configuration;
using System.IO;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    public class UncertaintyAccessDataDAO
    {
        /// <summary>
        /// 获取数据集合
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyAccessData> GetData()
        {
            // A fresh context starts with an empty Local view, so after Load it holds exactly the
            // rows this query fetched and nothing else.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The returned collection is built from Local, which holds the rows this Load
                // tracked, not from the query object itself.
                context.UncertaintyAccessDatas.OrderByDescending(t => t.CreateDate).Load();

                return new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local);
            }
        }
        /// <summary>
        /// 按分页条件获取测量数据集合
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyAccessData> GetDataByPageInfo(PagingConfig pagingConfig)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // ToList runs a tracking query, so the entities in paggingData are the same
                // instances that appear in Local, and the sequence numbers set on them show up in
                // the returned collection.
                var paggingData = context.UncertaintyAccessDatas.OrderByDescending(t => t.CreateDate).TurnToPage(pagingConfig).ToList();

                // Numbering starts at the page's first row: with SkipCount 20 the first returned
                // item gets sequence 21. A null config passes null through to SetSequence.
                paggingData.SetSequence(pagingConfig == null ? null : new int?(pagingConfig.SkipCount + 1));

                return new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local);
            }
        }
        /// <summary>
        /// 获取数据集合
        /// </summary>
        /// <param name="pagingConfig">分页条件信息</param>
        /// <param name="uutTypeNode">UUTType节点(可为空)</param>
        /// <param name="isPreview">是否预览</param>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyAccessData> GetDataByCondition(PagingConfig pagingConfig, TreeViewNode uutTypeNode, bool isPreview = false)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Whatever node is selected, only rows whose UUT type is among the IDs returned by
                // the helper can appear in the result.
                var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();

                var includeResults = context.UncertaintyAccessDatas
                         .Where(t => uutTypeIDList.Contains((int)t.UUTTypeID));

                //将预览数据和正式数据分开
                if (isPreview)
                {
                    // IsPreview is nullable: "== true" matches only a stored true, while "!= true"
                    // keeps both false and null, so rows without a flag count as formal data.
                    includeResults = includeResults.Where(t => t.IsPreview == true);
                }
                else
                {
                    includeResults = includeResults.Where(t => t.IsPreview != true);
                }

                //查询对应UUTType数据
                if (uutTypeNode == null == false)
                {
                    // With a null node only the helper and preview filters apply; a node of any
                    // other type also adds no filter.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        // The ID is read once into a local so the query only compares against a
                        // captured value. DataContext must be a UUTType here, otherwise the
                        // as-cast yields null and this line throws.
                        var uutTypeID = new Nullable<int>((uutTypeNode.DataContext as UUTType).UUTTypeID);
                        includeResults = includeResults.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        // Filters by classification ID; DataContext must be a UUTClassification
                        // for the same reason as above.
                        var uutClassID = new Nullable<int>((uutTypeNode.DataContext as UUTClassification).ClassID);

                        includeResults = includeResults.Where(t => t.UUTClassID == uutClassID);
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        var uutTypeIDList2 = new List<long>(); 
                        // Fills uutTypeIDList2 with the UUT type IDs gathered under the group
                        // node, which then becomes a membership filter on UUTTypeID.
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList2);

                        includeResults = includeResults.Where(t => uutTypeIDList2.Contains(t.UUTTypeID));

                    }
                }

                // Ordering has to come before TurnToPage so that the skip and take apply to the
                // newest-first sequence.
                var resultsList = includeResults.OrderByDescending(t => t.CreateDate).TurnToPage(pagingConfig).ToList();
                
                // Same numbering as GetDataByPageInfo: items are numbered from SkipCount + 1.
                resultsList.SetSequence(pagingConfig == null ? null : new int?(pagingConfig.SkipCount + 1));

                // Local holds only this page's rows because this context loaded nothing else.
                return new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local);
            }
        }

        /// <summary>
        /// 按UUTTypeID获取数据集合
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <param name="isPreview">只有mapping好的一级数据才可以有预览</param>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyEvaluationRecord> GetDataByUUTType(int uutTypeID, string uutConfigurationID, string modelId, bool isPreview = false)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();

                // All three keys must match: UUT type, configuration ID and model ID. Each loaded
                // row is then converted with CreateEvaluationRecord, which deserializes its bytes
                // and looks up its UUT profile and, when linked, its calibration record, so the
                // cost grows with every row.
                var results = context.UncertaintyAccessDatas
                         .Where(t => t.UUTTypeID == uutTypeID)
                         .Where(t=>t.UUTConfigurationID == uutConfigurationID)
                         .Where(t=> t.ModelID == modelId);

                //将预览数据和正式数据分开
                if (isPreview)
                {
                    results = results.Where(t => t.IsPreview == true);
                }
                else
                {
                    results = results.Where(t => t.IsPreview != true);
                }

                //获取数据集合将集合排好
                results.OrderByDescending(t => t.CreateDate).Load();

                //使用dao的方法将accessData转换为record
                return new ObservableCollection<UncertaintyEvaluationRecord>(context.UncertaintyAccessDatas.Local.Select(t => CreateEvaluationRecord(t)));
            }
        }

        /// <summary>
        /// 通过ID获取record详细数据集合(返回accessData)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static UncertaintyAccessData GetDataByID(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // If no row matches, Local stays empty and the method returns null; otherwise the
                // first loaded row is returned.
                context.UncertaintyAccessDatas.Where(t => t.ID == id).Load();

                var results = new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local);

                if (results != null && results.Count > 0)
                {
                    return results[0];
                }

                return null;
            }
        }
        /// <summary>
        /// 通过IDList获取数据集合(返回accessData)
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyAccessData> GetDataByIDList(List<string> idList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Rows are loaded when their ID appears in idList. An ID with no row is simply
                // absent from the result, and no ordering is applied.
                context.UncertaintyAccessDatas.Where(t => idList.Any(x => x == t.ID)).Load();

                var results = new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local);

                return results;
            }
        }

        /// <summary>
        /// 获取数据集合(转换为record)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static UncertaintyEvaluationRecord GetUncertaintyRecordByID(string id)
        {
            using (Cal2Context.CreateInstance(false))
            {
                // Delegates the lookup to GetDataByID, which opens its own context; null here
                // means no row has this ID.
                var access = GetDataByID(id);

                if (access == null)
                {
                    return null;
                }

                var record = CreateEvaluationRecord(access);

                return record;
            }
        }

        /// <summary>
        /// 通过获取到的数据库数据，构建evaluationrecord
        /// </summary>
        /// <param name="sourceData"></param>
        /// <returns></returns>
        public static UncertaintyEvaluationRecord CreateEvaluationRecord(UncertaintyAccessData sourceData)
        {
            var item = new UncertaintyEvaluationRecord();

            // The record keeps a reference to the row it came from.
            item.AccessSourceData = sourceData;
            // Profile and evaluation data are stored as bytes and deserialized here. DataBytes
            // must yield an object because DataMapping is called on the result below.
            item.Profile = EvaluationProfile.LoadInfo(sourceData.ProfileBytes);
            item.ID = sourceData.ID;
            item.ModelID = sourceData.ModelID;
            // UUTTypeID is narrowed to int for the helper lookup.
            item.CurrentUUTType = UUTTypeHelper.GetUUTType((int)sourceData.UUTTypeID);
            item.EvaluationData = CompleteEvaluationData.LoadInfo(sourceData.DataBytes);

            //计算日期
            item.EvaluationDate = sourceData.EvaluateDate.HasValue?sourceData.EvaluateDate.Value:DateTime.Now;

            // DataMapping runs only after EvaluationData has been loaded; calling it any earlier
            // would act on null.
            item.EvaluationData.DataMapping();

            //创建日期
            item.CreateDate = new DateTime?(sourceData.CreateDate.HasValue ? sourceData.CreateDate.Value : DateTime.Now);
            // Missing create and update dates fall back to the current time, so the record never
            // has null dates even when the row does. The evaluation date above follows the same
            // rule.
            item.UpdateDate = new DateTime?(sourceData.UpdateDate.HasValue ? sourceData.UpdateDate.Value : DateTime.Now);

            //操作者
            item.Operator = sourceData.Operator;

            //是否由校准记录计算带来的
            item.DataNo = sourceData.DataNo;
            item.IsFromCalRecord = sourceData.IsFromCalRecord;
            // A null IsPreview on the row becomes false on the record.
            item.IsPreview = sourceData.IsPreview.HasValue && sourceData.IsPreview.Value;

            //设置描述信息
            item.Description = sourceData.Description;

            //UUTProfile加载
            item.UUTConfiguration = UUTProfileDAO.GetUUTProfile(sourceData.UUTConfigurationID);
            //校准记录结合
            if (string.IsNullOrEmpty(sourceData.CalDataID) == false)
            {
                // Looks up the linked calibration record by its single ID. If none is found,
                // FirstOrDefault gives null and that null is passed on to SetCalibrationRecord.
                var calRecord = CalibrationDataDAO.GetCalibrationRecordByIDList(new List<string> { sourceData.CalDataID }).FirstOrDefault();

                item.SetCalibrationRecord(calRecord);
            }
            return item;
        }

        /// <summary>
        /// [CalRecordID]获取数据集合(转换为dataAccess>1)
        /// </summary>
        /// <param name="calDataID"></param>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyAccessData> GetDataByCalibrationDataID(string calDataID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // There is no filter on preview or origin and no sort, so every row linked to this
                // calibration data is returned.
                context.UncertaintyAccessDatas.Where(t => t.CalDataID == calDataID).Load();

                var results = new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local);

                return results;
            }
        }

        /// <summary>
        /// [CalRecordID]获取数据集合(转换为dataAccess>1)
        /// </summary>
        /// <param name="calDataID"></param>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyAccessData> GetDataByCalibrationDataID(string calDataID,bool isFromCalRecord)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Preview rows are excluded here (a null IsPreview counts as non-preview), and
                // only rows with the requested origin flag are loaded.
                context.UncertaintyAccessDatas.Where(t => t.CalDataID == calDataID && t.IsFromCalRecord == isFromCalRecord && t.IsPreview != true).Load();

                // Sorting happens in memory on Local. Descending order on a nullable date puts
                // rows without a CreateDate last, so index 0 is the newest dated row.
                var results = new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local.OrderByDescending(t => t.CreateDate));

                return results;
            }
        }

        /// <summary>
        /// [CalRecordID]获取数据集合(转换为dataAccess>1)
        /// </summary>
        /// <param name="calDataID"></param>
        /// <returns></returns>
        public static ObservableCollection<UncertaintyAccessData> GetDataByCalibrationDataID(string calDataID,string testSolutionID,bool isFromCalRecord)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Adds a model-ID match on top of the calibration data ID and origin flag; preview
                // rows are not excluded in this overload.
                context.UncertaintyAccessDatas.Where(t => t.CalDataID == calDataID && t.ModelID ==  testSolutionID/*使用当前上下文的testsolutionID即可*/ && t.IsFromCalRecord == isFromCalRecord).Load();

                var results = new ObservableCollection<UncertaintyAccessData>(context.UncertaintyAccessDatas.Local.OrderByDescending(t => t.CreateDate));

                return results;
            }
        }

        /// <summary>
        /// 获取数据集合(转换为record)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static UncertaintyEvaluationRecord GetUncertaintyRecordByCalibrationDataID(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Asks for rows created from a calibration record, newest first, and converts only
                // the first; older rows for the same calibration data are ignored.
                var dataSet = GetDataByCalibrationDataID(id, true);

                if (dataSet != null && dataSet.Count > 0)
                {
                    var record = CreateEvaluationRecord(dataSet.FirstOrDefault());

                    return record;
                }
                else
                {
                    return null;
                }
            }
        }
        public static UncertaintyEvaluationRecord GetUncertaintyRecordByCalibrationDataID(string id,string testSolutionID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Same as the overload above, but also matches the model ID, and it may pick a
                // preview row because the overload it calls does not filter them out.
                var dataSet = GetDataByCalibrationDataID(id, testSolutionID, true);

                if (dataSet != null && dataSet.Count > 0)
                {
                    var record = CreateEvaluationRecord(dataSet.FirstOrDefault());

                    return record;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 保存记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Save(UncertaintyAccessData model)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                try
                {
                    // The operator is overwritten with the logged-in user name before every save,
                    // whatever the caller set.
                    model.Operator = GlobalParam.Instance.LoginUserName;
                    // An empty ID marks a new row: it gets a new ID and equal create and update
                    // stamps, and is added. Otherwise only UpdateDate changes and the row is
                    // updated by its ID.
                    if (string.IsNullOrEmpty(model.ID))
                    {
                        model.ID = Cal2Guid.NewGuid();
                        model.CreateDate = model.UpdateDate = new Nullable<DateTime>(DateTime.Now);
                        context.UncertaintyAccessDatas.Add(model);
                    }
                    else
                    {
                        model.UpdateDate = new Nullable<DateTime>(DateTime.Now);
                        context.Update(model.ID, model);
                    }

                    var result = context.SaveChanges();

                    // True only when SaveChanges reports at least one affected row.
                    return result > 0 ? true : false;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException)
                {
                    // Validation failures return false, while any other exception propagates to
                    // the caller. Either way the model's ID, dates and operator stay changed.
                    return false;
                }
            }
        }
        /// <summary>
        /// 保存记录
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public static bool SaveEvaluationRecord(UncertaintyEvaluationRecord record)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                try
                {
                    // The entity is rebuilt from the record on each save, so every persisted
                    // column reflects the record's current state.
                    var dataAccess = SetUncertaintyAccessData(record);

                    // The record is pointed at the new entity before saving, so it holds that
                    // entity even if the save fails.
                    record.AccessSourceData = dataAccess;

                    if (string.IsNullOrEmpty(record.ID))
                    {
                        // The new ID is written to both record and entity, so a later save of the
                        // same record takes the update path.
                        record.ID = dataAccess.ID = Cal2Guid.NewGuid();

                        context.UncertaintyAccessDatas.Add(dataAccess);
                    }
                    else
                    {
                        dataAccess.ID = record.ID;
                        context.Update(dataAccess.ID, dataAccess);
                    }
                    var result = context.SaveChanges();

                    return result > 0 ? true : false;
                }
                catch
                {
                    // Any exception, including one thrown while converting the record, is turned
                    // into false.
                    return false;
                }
            }
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool Delete(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The row is looked up before the mode is checked, so a missing ID returns false
                // without showing a message.
                var field = context.UncertaintyAccessDatas.FirstOrDefault(t => t.ID.Equals(id));
                if (field == null)
                {
                    return false;
                }
                // Outside developer debug mode the deletion is refused with an error message and
                // nothing is removed.
                if (ACalProductInfo.IsDeveloperDebugMode == false)
                {
                    ACalMessageBox.ShowResxError("LANG_MODULESETTINGS_FIELDTEST_TESTPOINT_CANTDELETE");
                    return false;
                }
                context.UncertaintyAccessDatas.Remove(field);
                return context.SaveChanges() > 0 ? true : false;
            }
        }
        /// <summary>
        /// 批量删除记录
        /// </summary>
        /// <param name="dataIDs"></param>
        /// <returns></returns>
        public static bool DeleteCollection(List<string> dataIDs)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Each ID is looked up with its own query, and IDs without a row are skipped.
                foreach (var id in dataIDs)
                {
                    var field = context.UncertaintyAccessDatas.FirstOrDefault(t => t.ID.Equals(id));

                    if (field != null)
                        context.UncertaintyAccessDatas.Remove(field);
                }

                // All removals are committed by one SaveChanges, so an empty list, or one with no
                // matching IDs, returns false.
                return context.SaveChanges() > 0 ? true : false;
            }
        }
        /// <summary>
        /// 将record数据转换为可存储的accessData
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public static UncertaintyAccessData SetUncertaintyAccessData(UncertaintyEvaluationRecord record)
        {
            // Builds a new, untracked entity; callers attach it with Add or with context.Update.
            var dataAccess = new UncertaintyAccessData();

            // A record with no ID or no CreateDate is stamped with the current time on both record
            // and entity; an existing dated record keeps its original CreateDate.
            if (string.IsNullOrEmpty(record.ID) || record.CreateDate.HasValue == false)
            {
                record.CreateDate = new DateTime?(DateTime.Now);
                dataAccess.CreateDate = new Nullable<DateTime>(DateTime.Now);
            }
            else
            {
                dataAccess.CreateDate = record.CreateDate;
            }
            // UpdateDate is set to now on every conversion.
            dataAccess.UpdateDate = new Nullable<DateTime>(DateTime.Now);

            dataAccess.DataNo = record.DataNo;

            dataAccess.IsPreview = record.IsPreview;

            dataAccess.Description = record.Description;

            dataAccess.EvaluateDate = record.EvaluationDate;

            dataAccess.Operator = record.Operator;
            //评估文件
            if (record.Profile != null)
            {
                // The profile is serialized only when present; otherwise ProfileBytes is left
                // unset.
                using (MemoryStream ms = SerializerFactory.BinarySerialize(record.Profile))
                {
                    dataAccess.ProfileBytes = ms.GetBuffer();
                }
            }

            // Association depends on whether a calibration record object is attached, not on
            // CalRecordID.
            dataAccess.IsAssociateCalData = record.CalRecord == null ? false : true;

            dataAccess.IsFromCalRecord = record.IsFromCalRecord;

            // UUTConfiguration, EvaluationData and CurrentUUTType are dereferenced without null
            // checks, so they must be set before conversion.
            dataAccess.UUTConfigurationID = record.UUTConfiguration.ID;

            dataAccess.DataBytes = record.EvaluationData.BuildInfo();

            // These class and type IDs are provisional: when a calibration record is attached,
            // they are replaced below by that record's UUT type.
            dataAccess.UUTClassID = record.CurrentUUTType.ClassID;

            dataAccess.UUTTypeID = record.CurrentUUTType.UUTTypeID;

            dataAccess.ModelID = record.ModelID;

            //基础数据
            if (dataAccess.IsAssociateCalData)
            {
                #region
                dataAccess.CalDataID = record.CalRecordID;

                // The calibration record's number, customer and UUT identification fields are
                // copied so the row carries them directly.
                dataAccess.CalDataNumber = record.CalRecord.CalibrationInfo.RecordNo;

                dataAccess.Customer = record.CalRecord.UUTInfo.Customer;

                var uutInfo = record.CalRecord.UUTInfo;

                dataAccess.UUTClassID = uutInfo.UUTType.ClassID;

                dataAccess.UUTConsignationNo = uutInfo.ConsignationNo;

                dataAccess.UUTFactoryNo = uutInfo.FactoryNo;

                dataAccess.UUTName = uutInfo.UUTName;

                dataAccess.UUTSampleNo = uutInfo.SampleNo;

                dataAccess.UUTTypeID = uutInfo.UUTType.UUTTypeID;
                #endregion
            }

            return dataAccess;
        }
    }
}
