/*
 * Looks up certificate and report template records (DocumentDataView rows) in the Cal2Context
 * database and turns them into display-ready objects. Each query method passes the rows it loads
 * through CompleteDocumentDataViews. That method runs FillInNullValues to derive a missing
 * FileType, Encoding, Tag2, Tag3, OwnerID or IsEnable, and can then run FillInNotMappedValues to
 * set DescriptionInfo and FileTypeName. Both fill steps match against the UUTConfiguration cache
 * exposed by UUTConfigurations, so their results depend on what that cache holds at call time. The
 * per-record methods build a completed search key for each record and merge records whose keys
 * agree on Encoding, FileType, Tag, Tag2 and Tag3. Each key is mapped to its enabled templates,
 * default ones first and newer ones next. Most methods open and dispose their own context, but the
 * SelectDocumentDataViewWhere overload that takes a context leaves disposal to its caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using System.Data.Entity;
using Cal2.MetrologyBase;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// Holds no state of its own; its static methods share only the UUTConfiguration cache below
    /// and the current culture read from LanguageHelper.
    /// </summary>
    public class DocumentDataViewDAO
    {
        /// <summary>
        /// UUTProfileDAO内置缓存
        /// </summary>
        public static List<UUTConfiguration> UUTConfigurations
        {
            get
            {
                // Every Encoding and template-file lookup in this class reads this list, so an
                // empty cache makes those lookups find nothing and leaves the related fields
                // unset.
                return UUTProfileDAO.UUTConfigurationsCache;
            }
        }

        /// <summary>
        /// 获取指定业务类型和校准配置的证书正文模板(默认模板优先, 再按更新时间从新到旧排列)
        /// </summary>
        /// <param name="bizType">业务类型</param>
        /// <param name="uc">校准配置</param>
        /// <returns></returns>
        public static ObservableCollection<DocumentDataView> GetDocumentDataViewList(string bizType, UUTConfiguration uc)
        {
            // FileType is lowercased before the substring test, so any FileType containing "cover"
            // in any letter case is left out. IsEnable != false keeps both enabled rows and rows
            // whose IsEnable has no value.
            using (Cal2Context c = Cal2Context.CreateInstance(false))
            {
                // 加载DocumentDataView表数据
                (from t in c.DocumentDataViews where t.Tag == LanguageHelper.Instance.CurrentCulture && t.Tag2 == bizType && t.Encoding == uc.ID && !t.FileType.ToLower().Contains("cover") && t.IsEnable != false select t).Load(); // 只加载证书正文, 及使能的模板
                // The context is new, so Local holds just the rows loaded above. Completion also
                // runs FillInNotMappedValues, so a null IsEnable becomes true and DescriptionInfo
                // may be set here before it is replaced further down.
                ObservableCollection<DocumentDataView> documentDataViewList = CompleteDocumentDataViews(c.DocumentDataViews.Local, true);
                if(documentDataViewList != null)
                {
                    // A null IsDefault is turned into false so that, in the sort below, rows
                    // without the flag fall in with the non-default ones and are ordered among
                    // them by UpdateDate alone.
                    foreach (DocumentDataView dd in documentDataViewList)
                    {
                        if (!dd.IsDefault.HasValue)
                        {
                            dd.IsDefault = false;
                        }
                    }
                    // Sorts true before false, then the newest UpdateDate first. For example, with
                    // t1 < t2 < t3, the rows (false, t2), (true, t1) and (false, t3) come out as
                    // (true, t1), (false, t3), (false, t2).
                    var list = from d in documentDataViewList orderby d.IsDefault descending, d.UpdateDate descending select d;

                    // Materializing the deferred query fixes the order of the returned collection;
                    // list itself still refers to the query over the earlier collection.
                    documentDataViewList = new ObservableCollection<DocumentDataView>(list);

                    // All is used only to visit each item, and the lambda returns true so
                    // enumeration never stops early. The query yields the same objects that were
                    // placed in the new collection, so DescriptionInfo set here shows in the
                    // returned items and overrides what completion gave them.
                    list.All(t =>
                    {
                        // 展示的时候, 默认表头区域显示文件名称
                        if (uc.StandardType == IndustryStandardType.ISO17025)
                        {
                            // For an ISO17025 configuration, only CurrentUUTType.Name is shown.
                            t.DescriptionInfo = uc.CurrentUUTType.Name;
                        }
                        else
                        {
                            // Otherwise the configuration name comes first, with the type name in
                            // parentheses: Name "A" and type name "B" give "A(B)".
                            t.DescriptionInfo = uc.Name + "(" + uc.CurrentUUTType.Name + ")";
                        }
                        return true;
                    });
                }

                // Completion always returns a collection, so a query that matches nothing yields
                // an empty collection here.
                return documentDataViewList;
            }
        }

        /// <summary>
        /// 获取校准记录对应的全部证书模板清单
        /// </summary>
        /// <param name="exportingCalibrationRecordList">校准记录清单</param>
        /// <returns>校准记录对应模板清单</returns>
        public static Dictionary<DocumentDataView, List<DocumentDataView>> GetRecordsDistinctUserTemplateLists(IEnumerable<CalibrationRecord> exportingCalibrationRecordList)
        {
            // One context serves every query in the loop. Records are reduced to distinct search
            // keys, and each key is mapped to the enabled body templates stored for it.
            using (Cal2Context c = Cal2Context.CreateInstance(false))
            {
                // Duplicates are kept out by the manual five-field check below, not by the
                // dictionary's own key comparison. FileName is not part of that check, so a shared
                // key keeps the FileName of the first record that produced it.
                Dictionary<DocumentDataView, List<DocumentDataView>> recordsTemplateLists = new Dictionary<DocumentDataView, List<DocumentDataView>>();

                // Each record must carry UUTInfo.UUTType, CalibrationInfo.BusinessType and
                // UUTConfiguration, because all three are read without null checks.
                foreach (CalibrationRecord exportingCalibrationRecord in exportingCalibrationRecordList)
                {
                    #region 修复压力UUTclassID错误的问题
                    // When the class ID equals 300, it is replaced with the value
                    // UpdateClassIDByUUTTypeID derives from the UUT type. The value is written
                    // back onto the caller's record before the calibration tag is fitted from it.
                    if (exportingCalibrationRecord.UUTInfo.UUTType.ClassID.Equals(300))
                    {
                        exportingCalibrationRecord.UUTInfo.UUTType.ClassID = UUTTypeConstant.UpdateClassIDByUUTTypeID(exportingCalibrationRecord.UUTInfo.UUTType);
                    }
                    #endregion

                    // Either tag fit may return null, and the null-conditional reads below then
                    // leave Tag3 or Tag2 null. Completion later turns a null Tag3 into the
                    // Pressure Tag3, while Tag2 is defaulted only for cover and report file types.
                    TemplateTagCalibration calibration = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(exportingCalibrationRecord.UUTInfo.UUTType.ClassID);

                    TemplateTagBusiness business = TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>(exportingCalibrationRecord.CalibrationInfo.BusinessType.TypeID);

                    // Encoding holds the record's configuration ID, the same value the query below
                    // compares with stored rows.
                    DocumentDataView searchDdv = new DocumentDataView()
                    {
                        FileName = exportingCalibrationRecord.UUTConfiguration.XlsTemplateFileName,
                        Encoding = exportingCalibrationRecord.UUTConfiguration.ID,
                        FileType = TemplateTagCertificateElement.Body.FileType,
                        Tag = LanguageHelper.Instance.CurrentCulture,
                        Tag2 = business?.Tag2,
                        Tag3 = calibration?.Tag3
                    };

                    // Completing the key applies the same defaults that stored rows get; for
                    // example, a record whose class fits no calibration tag gets the Pressure Tag3
                    // here. The one-item list always yields one completed item, so FirstOrDefault
                    // returns a value.
                    searchDdv = CompleteDocumentDataViews(new List<DocumentDataView>() { searchDdv }, true).FirstOrDefault();

                    // Scans every stored key. If an earlier record produced the same five values,
                    // its templates are already listed and nothing is queried for this one.
                    if (recordsTemplateLists.Keys.Count(d => d.Encoding == searchDdv.Encoding &&
                                                        d.FileType == searchDdv.FileType &&
                                                        d.Tag == searchDdv.Tag &&
                                                        d.Tag2 == searchDdv.Tag2 &&
                                                        d.Tag3 == searchDdv.Tag3/*全幅匹配*/) > 0)
                    {
                        // 已存在相同的Key, 不重复添加
                    }
                    else
                    {
                        // The query filters on searchDdv's completed values. A stored row with a
                        // null Tag2 only matches if the key's value is also null. A stored row with
                        // a null Tag3 also matches a Pressure key, as in the tag search.
                        string pressureTag3 = TemplateTagCalibration.Pressure.Tag3;
                        // The IsEnable != false condition keeps C# null semantics, so rows with no
                        // IsEnable value are also returned and become enabled during completion.
                        var resultDdv = from d in c.DocumentDataViews
                                        where d.Encoding == searchDdv.Encoding &&
                                                        d.FileType == searchDdv.FileType &&
                                                        d.Tag == searchDdv.Tag &&
                                                        d.Tag2 == searchDdv.Tag2 &&
                                                        (d.Tag3 == searchDdv.Tag3 || (searchDdv.Tag3 == pressureTag3 && d.Tag3 == null))/*全幅匹配*/
                                        where d.IsEnable != false
                                        select d;

                        // ToList runs the query while the context is still open.
                        List<DocumentDataView> list = resultDdv.ToList();
                        if (list != null)
                        {
                            // Same normalization as in GetDocumentDataViewList, so the in-memory
                            // sort below treats a missing flag as false.
                            foreach(DocumentDataView ddv in list)
                            {
                                if(!ddv.IsDefault.HasValue)
                                {
                                    ddv.IsDefault = false;
                                }
                            }
                            // The sort runs in memory, after the flags are normalized; the
                            // deferred tempList is enumerated by the completion call on the next
                            // line.
                            var tempList = from l in list orderby l.IsDefault descending, l.UpdateDate descending select l;
                            // The value list holds the objects returned by completion, in the
                            // sorted order.
                            list = CompleteDocumentDataViews(tempList, true).ToList();
                            // The completed key is stored, not the raw one, so later records are
                            // compared against the defaulted values.
                            recordsTemplateLists.Add(searchDdv, list);
                        }
                        else
                        {
                            recordsTemplateLists.Add(searchDdv, null);
                        }
                    }
                }

                // An empty record list gives an empty dictionary.
                return recordsTemplateLists;
            }
        }

        /// <summary>
        /// 根据条件查询 文档-数据视图
        /// </summary>
        /// <param name="predicate">谓词</param>
        /// <returns>查询到的实例</returns>
        public static ObservableCollection<DocumentDataView> SelectDocumentDataViewWhere(Expression<Func<DocumentDataView, bool>> predicate)
        {
            // Uses a temporary context and skips FillInNotMappedValues, so completion leaves
            // DescriptionInfo and FileTypeName unset.
            return SelectDocumentDataViewWhere(null, predicate, false);
        }

        /// <summary>
        /// 在ctx实例上根据条件查询 文档-数据视图
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="predicate">谓词</param>
        /// <param name="completeNotMappedFields">是否需要补全非映射字段</param>
        /// <returns>查询到的实例</returns>
        public static ObservableCollection<DocumentDataView> SelectDocumentDataViewWhere(Cal2Context ctx, Expression<Func<DocumentDataView, bool>> predicate,bool completeNotMappedFields)
        {
            // ownedCtx is non-null only when this call created the context, and only that context
            // is disposed at the end.
            Cal2Context ownedCtx = null;
            if (ctx == null)
            {
                ownedCtx = Cal2Context.CreateInstance(false);
                ctx = ownedCtx;
            }
            // using accepts a null resource, so when the caller supplied ctx, nothing is disposed
            // and the caller keeps ownership.
            using (ownedCtx)
            {
                ObservableCollection<DocumentDataView> documentDataViews = null;
                // 查询文件
                if (predicate != null)
                {
                    ctx.DocumentDataViews.Where(predicate).Load();
                    // Local returns every DocumentDataView that ctx tracks, including rows a
                    // caller's context loaded earlier, so on a shared context the result can hold
                    // rows this predicate does not match.
                    ObservableCollection<DocumentDataView> localDocumentDataViews = ctx.DocumentDataViews.Local;
                    // completeNotMappedFields decides whether FillInNotMappedValues runs;
                    // FillInNullValues always runs.
                    documentDataViews = CompleteDocumentDataViews(localDocumentDataViews, completeNotMappedFields);
                }
                // A null predicate skips the query and returns null rather than an empty
                // collection.
                return documentDataViews;
            }
        }

        /// <summary>
        /// 根据模板标签从数据库中查询模板(取并集, 可能有重叠)
        /// </summary>
        /// <param name="tagsList">标签列表的集合</param>
        /// <returns></returns>
        public static ObservableCollection<DocumentDataView> SelectAllDocumentDataViewsWhere(IEnumerable<IEnumerable<TemplateTagBase>> tagsList)
        {
            // Each tag set becomes one query in which different tag kinds are ANDed and several
            // tags of one kind are ORed. All queries load into the same context, so the result is
            // the union across the sets.
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<DocumentDataView> ddvs = null;
                // tagsList itself must not be null, as foreach over it would throw.
                foreach (IEnumerable<TemplateTagBase> tags in tagsList)
                {
                    // A null or empty set is skipped instead of loading the whole table.
                    if (tags == null || tags.Count() == 0)
                    {
                        continue;
                    }
                    // Starts from the whole table; each filter below narrows this query, and
                    // nothing runs until Load at the end of the set.
                    IQueryable<DocumentDataView> fddvs = ctx.DocumentDataViews;
                    // Scratch query for the OR unions. Each kind rebuilds it from the current
                    // fddvs, so it already carries the filters applied by earlier kinds.
                    IQueryable<DocumentDataView> joinFddvs = null;

                    // This and the Count calls below enumerate the tag set again each time they
                    // run.
                    IEnumerable<TemplateTagCulture> culture = tags.Where(t => t is TemplateTagCulture).Select(t => t as TemplateTagCulture);
                    if (culture != null && culture.Count() > 0)
                    {
                        // A single culture filters directly on Tag.
                        if (culture.Count() == 1)
                        {
                            TemplateTagCulture c = culture.First();
                            fddvs = fddvs.Where(r => r.Tag == c.Tag);
                        }
                        else
                        {
                            // For several cultures, an always-false filter gives an empty query to
                            // start the Union chain, and each culture adds its rows. The Join on
                            // FileID then keeps the rows of fddvs whose FileID is in that union,
                            // so cultures X and Y keep rows whose Tag is X or Y.
                            joinFddvs = fddvs.Where(r => false);
                            foreach (TemplateTagCulture c in culture)
                            {
                                // foreach gives each iteration its own c, so each Union term is
                                // bound to its own culture value.
                                joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag == c.Tag));
                            }

                            fddvs = fddvs.Join(joinFddvs,
                                                q => q.FileID,
                                                t => t.FileID,
                                                (q, t) => q);
                        }
                    }

                    // Category tags filter FileType in the same way: directly for one tag, through
                    // the Union and Join for several.
                    IEnumerable<TemplateTagCategory> categories = tags.Where(t => t is TemplateTagCategory).Select(t => t as TemplateTagCategory);
                    if (categories != null && categories.Count() > 0)
                    {
                        if (categories.Count() == 1)
                        {
                            TemplateTagCategory category = categories.First();
                            fddvs = fddvs.Where(r => r.FileType == category.FileType);
                        }
                        else
                        {
                            joinFddvs = fddvs.Where(r => false);
                            foreach (TemplateTagCategory category in categories)
                            {
                                joinFddvs = joinFddvs.Union(fddvs.Where(r => r.FileType == category.FileType));
                            }

                            fddvs = fddvs.Join(joinFddvs,
                                                q => q.FileID,
                                                t => t.FileID,
                                                (q, t) => q);
                        }

                        // Printer model tags are read only inside the category block, so they
                        // narrow Tag3 only when the set also holds at least one category tag.
                        IEnumerable<TemplateTagPrinterModel> printerModels = tags.Where(t => t is TemplateTagPrinterModel).Select(t => t as TemplateTagPrinterModel);
                        if (printerModels != null && printerModels.Count() > 0)
                        {
                            if (printerModels.Count() == 1)
                            {
                                TemplateTagPrinterModel printerModel = printerModels.First();
                                fddvs = fddvs.Where(r => r.Tag3 == printerModel.Tag3);
                            }
                            else
                            {
                                joinFddvs = fddvs.Where(r => false);
                                foreach (TemplateTagPrinterModel printerModel in printerModels)
                                {
                                    joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag3 == printerModel.Tag3));
                                }

                                fddvs = fddvs.Join(joinFddvs,
                                                    q => q.FileID,
                                                    t => t.FileID,
                                                    (q, t) => q);
                            }
                        }
                    }

                    // Business tags always take the union path, even for a single tag, because the
                    // Common tag adds rows whose Tag2 is null to its own matches.
                    IEnumerable<TemplateTagBusiness> businesss = tags.Where(t => t is TemplateTagBusiness).Select(t => t as TemplateTagBusiness);
                    if (businesss != null && businesss.Count() > 0)
                    {
                        if (businesss.Count() == 1)
                        {
                            TemplateTagBusiness business = businesss.First();
                            joinFddvs = fddvs.Where(r => false);
                            joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag2 == business.Tag2));
                            if (business == TemplateTagBusiness.Common)
                            {
                                joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag2 == null));
                            }
                            fddvs = fddvs.Join(joinFddvs,
                                                q => q.FileID,
                                                t => t.FileID,
                                                (q, t) => q);
                        }
                        else
                        {
                            joinFddvs = fddvs.Where(r => false);
                            foreach (TemplateTagBusiness business in businesss)
                            {
                                joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag2 == business.Tag2));
                                if (business == TemplateTagBusiness.Common)
                                {
                                    joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag2 == null));
                                }
                            }

                            fddvs = fddvs.Join(joinFddvs,
                                                q => q.FileID,
                                                t => t.FileID,
                                                (q, t) => q);
                        }
                    }

                    // Calibration tags work like business tags: the Pressure tag also admits rows
                    // with a null Tag3, the value FillInNullValues later turns into the Pressure
                    // Tag3.
                    IEnumerable<TemplateTagCalibration> calibrations = tags.Where(t => t is TemplateTagCalibration).Select(t => t as TemplateTagCalibration);
                    if (calibrations != null && calibrations.Count() > 0)
                    {
                        if (calibrations.Count() == 1)
                        {
                            TemplateTagCalibration calibration = calibrations.First();
                            joinFddvs = fddvs.Where(r => false);
                            joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag3 == calibration.Tag3));
                            if (calibration == TemplateTagCalibration.Pressure)
                            {
                                joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag3 == null));
                            }
                            fddvs = fddvs.Join(joinFddvs,
                                                q => q.FileID,
                                                t => t.FileID,
                                                (q, t) => q);
                        }
                        else
                        {
                            joinFddvs = fddvs.Where(r => false);
                            foreach (TemplateTagCalibration calibration in calibrations)
                            {
                                joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag3 == calibration.Tag3));
                                if (calibration == TemplateTagCalibration.Pressure)
                                {
                                    joinFddvs = joinFddvs.Union(fddvs.Where(r => r.Tag3 == null));
                                }
                            }

                            fddvs = fddvs.Join(joinFddvs,
                                                q => q.FileID,
                                                t => t.FileID,
                                                (q, t) => q);
                        }
                    }

                    // Certificate element tags filter FileType again, so when category tags are
                    // also present, a row must pass both FileType filters.
                    IEnumerable<TemplateTagCertificateElement> certificateElements = tags.Where(t => t is TemplateTagCertificateElement).Select(t => t as TemplateTagCertificateElement);
                    if (certificateElements != null && certificateElements.Count() > 0)
                    {
                        if (certificateElements.Count() == 1)
                        {
                            TemplateTagCertificateElement certificateElement = certificateElements.First();
                            fddvs = fddvs.Where(r => r.FileType == certificateElement.FileType);
                        }
                        else
                        {
                            joinFddvs = fddvs.Where(r => false);
                            foreach (TemplateTagCertificateElement certificateElement in certificateElements)
                            {
                                joinFddvs = joinFddvs.Union(fddvs.Where(r => r.FileType == certificateElement.FileType));
                            }

                            fddvs = fddvs.Join(joinFddvs,
                                                q => q.FileID,
                                                t => t.FileID,
                                                (q, t) => q);
                        }
                    }

                    // Runs the composed query for this set and adds its rows to the context. A row
                    // already tracked from an earlier set is kept once, because the context holds
                    // one object per entity key.
                    fddvs.Load();
                }

                // Local covers every set loaded above; when every set was skipped it is empty, and
                // an empty collection comes back.
                ddvs = ctx.DocumentDataViews.Local;

                // 补全数据
                ddvs = CompleteDocumentDataViews(ddvs, true);

                return ddvs;
            }
        }

        /// <summary>
        /// 把标签框架标签置给文档数据视图对象
        /// </summary>
        /// <typeparam name="TList">必须是IEnumerable接口的自定义List类型, 否则无法返回</typeparam>
        /// <param name="ctx">数据上下文</param>
        /// <param name="ddvList">需要补全标签框架标签的TList</param>
        /// <returns></returns>
        private static TList SetDocumentDataTagRelations<TList>(Cal2Context ctx, TList ddvList) where TList : IEnumerable<DocumentDataView>
        {
            // A null or empty list is returned unchanged. For each view, the relation rows whose
            // DocumentID equals its FileID supply the tag IDs, and DocumentTags is set to the tags
            // with those IDs.
            if(ddvList != null && ddvList.Count() > 0)
            {
                // The relation query runs on ctx, while the tag query goes through DocumentTagDAO
                // without it.
                foreach (DocumentDataView ddv in ddvList)
                {
                    // 给每个DocumentDataView实例注入标签集
                    IEnumerable<DocumentDataTagRelation> ddtrs =
                        DocumentDataTagRelationDAO.Where(ctx, r => r.DocumentID == ddv.FileID);
                    // Materialized so that the tag query compares against a fixed list of IDs.
                    List<string> tagIDs = ddtrs.Select(r => r.DocumentTagID).ToList();
                    ddv.DocumentTags = DocumentTagDAO.Where(t => tagIDs.Contains(t.ID));
                }
            }
            
            // Returns the same list object, with its elements updated in place.
            return ddvList;
        }

        /// <summary>
        /// 获取校准记录对应的全部证书模板清单
        /// </summary>
        /// <param name="exportingCalibrationRecordList">校准记录清单</param>
        /// <returns>校准记录对应模板清单</returns>
        public static Dictionary<DocumentDataView, List<DocumentDataView>> GetRecordsDistinctUserTemplateLists(IEnumerable<UncertaintyEvaluationRecord> exportingCalibrationRecordList)
        {
            // Uncertainty counterpart of the calibration-record overload. Keys use a fixed file
            // name, the Uncertainty file type and the Tag2 value "Uncertainty", and Tag3 must
            // match exactly, with no extra null-Tag3 rows for Pressure.
            using (Cal2Context c = Cal2Context.CreateInstance(false))
            {
                Dictionary<DocumentDataView, List<DocumentDataView>> recordsTemplateLists = new Dictionary<DocumentDataView, List<DocumentDataView>>();

                foreach (UncertaintyEvaluationRecord exportingCalibrationRecord in exportingCalibrationRecordList)
                {
                    // A null fit leaves Tag3 null until completion sets it to the Pressure Tag3,
                    // so the query then looks for the Pressure value, not for null.
                    TemplateTagCalibration calibration = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(exportingCalibrationRecord.CurrentUUTType.ClassID);

                    // DescriptionInfo starts as the localized global template name, but completion
                    // can replace it with the configuration-based name when the cache holds a
                    // configuration whose ID equals Encoding.
                    DocumentDataView searchDdv = new DocumentDataView()
                    {
                        FileName = "GlobalTemplate.xls",
                        Encoding = exportingCalibrationRecord.UUTConfiguration.ID,
                        FileType = TemplateTagCertificateElement.Uncertainty.FileType,
                        Tag = LanguageHelper.Instance.CurrentCulture,
                        Tag2 = "Uncertainty",
                        Tag3 = calibration?.Tag3,
                        DescriptionInfo = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_GLOBALTEMPLATE")
                    };

                    // As in the calibration overload, the one-item list always yields one
                    // completed key.
                    searchDdv = CompleteDocumentDataViews(new List<DocumentDataView>() { searchDdv }, true).FirstOrDefault();

                    // Keys are compared on the same five fields; FileName and DescriptionInfo play
                    // no part.
                    if (recordsTemplateLists.Keys.Count(d => d.Encoding == searchDdv.Encoding &&
                                                        d.FileType == searchDdv.FileType &&
                                                        d.Tag == searchDdv.Tag &&
                                                        d.Tag2 == searchDdv.Tag2 &&
                                                        d.Tag3 == searchDdv.Tag3/*全幅匹配*/) > 0)
                    {
                        // 如果存在Key, 则忽略
                    }
                    else
                    {
                        // Ordering happens inside the query, without the IsDefault normalization
                        // used in the calibration overload, so where null flags sort is left to
                        // the database.
                        var resultDdv = from d in c.DocumentDataViews
                                        where d.Encoding == searchDdv.Encoding &&
                                                        d.FileType == searchDdv.FileType &&
                                                        d.Tag == searchDdv.Tag &&
                                                        d.Tag2 == searchDdv.Tag2 &&
                                                        d.Tag3 == searchDdv.Tag3/*全幅匹配*/
                                        where d.IsEnable != false
                                        orderby d.IsDefault descending, d.UpdateDate descending //业务确认必须, 规定只有优选的或者最新的为默认模板, 而不是按照原来的优先级
                                        select d;

                        // ToList runs the query before the context is disposed.
                        List<DocumentDataView> list = resultDdv.ToList();

                        if (list != null)
                        {
                            // 补全非映射字段
                            list = CompleteDocumentDataViews(list, true).ToList();

                            recordsTemplateLists.Add(searchDdv, list);
                        }
                        else
                        {
                            recordsTemplateLists.Add(searchDdv, null);
                        }
                    }
                }

                return recordsTemplateLists;
            }
        }

        /// <summary>
        /// 获取不确定度记录对应的全部证书模板清单
        /// </summary>
        /// <param name="record">不确定度评定记录</param>
        /// <returns>记录对应模板清单</returns>
        public static ObservableCollection<DocumentDataView> GetUncertaintyTemplatesByRecord(UncertaintyEvaluationRecord record)
        {
            // Returns the enabled uncertainty templates for one record. Unlike
            // GetRecordsDistinctUserTemplateLists, the search values are not completed before the
            // query, so when no calibration tag fits, Tag3 stays null and only rows stored with a
            // null Tag3 match.
            using (Cal2Context c = Cal2Context.CreateInstance(false))
            {
                TemplateTagCalibration calibration = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(record.CurrentUUTType.ClassID);

                // Only holds the search values; its FileName takes no part in the query.
                DocumentDataView searchDdv = new DocumentDataView()
                {
                    FileName = "GlobalTemplate.xls",
                    Encoding = record.UUTConfiguration.ID,
                    FileType = TemplateTagCertificateElement.Uncertainty.FileType,
                    Tag = LanguageHelper.Instance.CurrentCulture,
                    Tag2 = "Uncertainty",
                    Tag3 = calibration?.Tag3
                };

                var resultDdv = from d in c.DocumentDataViews
                                where d.Encoding == searchDdv.Encoding &&
                                                d.FileType == searchDdv.FileType &&
                                                d.Tag == searchDdv.Tag &&
                                                d.Tag2 == searchDdv.Tag2 &&
                                                d.Tag3 == searchDdv.Tag3/*全部匹配*/
                                where d.IsEnable != false
                                orderby d.IsDefault descending, d.UpdateDate descending //业务确认必须, 规定只有优选的或者最新的为默认模板, 而不是原来按照定义的优先级顺序
                                select d;

                // Building the collection enumerates the query while the context is still open;
                // the items are then completed with non-mapped fields.
                return CompleteDocumentDataViews(new ObservableCollection<DocumentDataView>(resultDdv), true);
            }
        }

        /// <summary>
        /// 创建数据视图对象, 并设置数据视图对象中的标签索引
        /// <param name="completeNotMappedFields">是否填补非映射字段</param>
        /// </summary>
        private static ObservableCollection<DocumentDataView> CompleteDocumentDataViews(IEnumerable<DocumentDataView> documentDataViews, bool completeNotMappedFields)
        {
            // Returns a new collection with one completed item per input item, in input order. An
            // empty input gives an empty collection, and the input must not be null.
            ObservableCollection<DocumentDataView> completedDocumentDataViews = new ObservableCollection<DocumentDataView>();

            foreach (DocumentDataView documentDataView in documentDataViews)
            {
                DocumentDataView completedDocumentDataView = new DocumentDataView();

                // 补全数据
                completedDocumentDataView = FillInNullValues(documentDataView);

                // 是否补全非映射字段
                if (completeNotMappedFields)
                {
                    // Runs after FillInNullValues, so DescriptionInfo and FileTypeName are derived
                    // from the defaulted FileType, Encoding, Tag2 and Tag3.
                    completedDocumentDataView = FillInNotMappedValues(completedDocumentDataView);
                }

                completedDocumentDataViews.Add(completedDocumentDataView);
            }

            return completedDocumentDataViews;
        }

        /// <summary>
        /// 给不完整的文档数据视图对象初值
        /// </summary>
        /// <param name="documentDataView"></param>
        /// <returns></returns>
        public static DocumentDataView FillInNullValues(DocumentDataView documentDataView)
        {
            // All changes are made to the object Clone returns, and that object is what the method
            // returns.
            DocumentDataView completedDocumentDataView = documentDataView.Clone();

            #region 填补FileType, Encoding, Tag3
            // A missing FileType is inferred from the file name by three rules tried in order,
            // stopping at the first match. A cached pressure configuration using this template
            // file gives a body template, the common pressure cover file name gives a cover, and a
            // report subtype file name gives a report. If none matches, FileType stays null.
            if (completedDocumentDataView.FileType == null)
            {
                // 根据FileName判断是压力模板
                bool hasModified = true; // 一次性标签选择
                // hasModified starts true and means the row is still unresolved; each rule that
                // matches sets it false, so the later rules are skipped.
                if (hasModified)
                {
                    // Compares against the FileName of the passed object; when several
                    // configurations use the same file, the first one wins.
                    List<UUTConfiguration> list =
                        UUTConfigurations.Where(
                           u =>

                               u.UUTClassID == TemplateTagCalibration.Pressure.UUTClassID &&
                               u.XlsTemplateFileName == documentDataView.FileName).ToList();

                    UUTConfiguration matchedUUTConfig = list.FirstOrDefault();

                    if (matchedUUTConfig != null)
                    {
                        // For example, a row with no FileType whose FileName equals a pressure
                        // configuration's template file gets the body FileType, that
                        // configuration's ID as Encoding and the Pressure Tag3.
                        completedDocumentDataView.FileType = TemplateTagCertificateElement.Body.FileType;
                        completedDocumentDataView.Encoding = matchedUUTConfig.ID;
                        completedDocumentDataView.Tag3 = TemplateTagCalibration.Pressure.Tag3;
                        hasModified = false;
                    }
                }

                // 根据FileName判断是压力共用模板-压力
                if (hasModified)
                {
                    // Uses exact, case-sensitive string equality with the common pressure cover
                    // file name.
                    bool isMatch =
                        TemplateTagSubType.CoverCommonPressure.ValidTemplateFileName ==
                                   documentDataView.FileName;

                    if (isMatch)
                    {
                        completedDocumentDataView.FileType = TemplateTagCertificateElement.Cover.FileType;
                        completedDocumentDataView.Encoding = TemplateTagSubType.CoverCommonPressure.Encoding;
                        completedDocumentDataView.Tag3 = TemplateTagSubType.CoverCommonPressure.Tag3;
                        hasModified = false;
                    }
                }

                // 根据FileName判断是Report证书数据集
                if (hasModified)
                {
                    // The first report subtype with this exact file name supplies the Encoding,
                    // and Tag3 is set to the Pressure value for every report match.
                    TemplateTagSubType tagSubType = TemplateTagSubType.ReportTags.Where(
                           t =>
                               t.ValidTemplateFileName == documentDataView.FileName).FirstOrDefault();

                    if (tagSubType != null)
                    {
                        completedDocumentDataView.FileType = TemplateTagCertificateElement.Report.FileType;
                        completedDocumentDataView.Encoding = tagSubType.Encoding;
                        completedDocumentDataView.Tag3 = TemplateTagCalibration.Pressure.Tag3;
                        hasModified = false;
                    }
                }
            }

            // Tag2 is defaulted only for cover (Common) and report ("UNKNOWN") file types; other
            // types, body included, keep a null Tag2.
            if (completedDocumentDataView.Tag2 == null)
            {
                if (completedDocumentDataView.FileType == TemplateTagCertificateElement.Cover.FileType)
                    completedDocumentDataView.Tag2 = TemplateTagBusiness.Common.Tag2;
                else if (completedDocumentDataView.FileType == TemplateTagCertificateElement.Report.FileType)
                    completedDocumentDataView.Tag2 = "UNKNOWN";//报告默认业务类型
            }

            // From this step on, Tag3 is never null: a null Tag3 always becomes the Pressure Tag3.
            if (completedDocumentDataView.Tag3 == null)
                completedDocumentDataView.Tag3 = TemplateTagCalibration.Pressure.Tag3;

            // OwnerID and Encoding are derived after the Tag2 and Tag3 defaults, so both lookups
            // see the final tag values; moving these steps earlier would change what they return.
            if (completedDocumentDataView.OwnerID == null)
                completedDocumentDataView.OwnerID = MatchTreeNodeIDWithDocumentDataView(completedDocumentDataView);

            // 在主实例对象缺少Encoding的情况下, 修补Encoding
            if (completedDocumentDataView.Encoding == null)
                completedDocumentDataView.Encoding = MatchSubTemplateTypeWithDocumentDataView(completedDocumentDataView);
            #endregion
            #region 补全IsEnable
            // A missing IsEnable counts as enabled, in line with the IsEnable != false filters
            // used by the queries.
            if (completedDocumentDataView.IsEnable == null)
                completedDocumentDataView.IsEnable = true;//默认模板可用
            #endregion
            return completedDocumentDataView;
        }

        /// <summary>
        /// 依据文档数据视图对象推算用户模块的左侧导航栏的ID
        /// </summary>
        /// <param name="documentDataView">文档数据视图对象</param>
        /// <returns>用户模块的左侧导航栏的ID</returns>
        public static string MatchTreeNodeIDWithDocumentDataView(DocumentDataView documentDataView)
        {
            // Delegates to the overload below with the view's FileType, Tag2 and Tag3.
            return MatchTreeNodeIDWithDocumentDataView(documentDataView.FileType,
                documentDataView.Tag2,
                documentDataView.Tag3);
        }

        /// <summary>
        /// 依据文档数据视图对象推算用户模块的左侧导航栏的ID
        /// </summary>
        /// <param name="fileType">文件类型</param>
        /// <param name="tag2">业务类型标签</param>
        /// <param name="tag3">校准对象类型标签</param>
        /// <returns>用户模块的左侧导航栏的ID</returns>
        public static string MatchTreeNodeIDWithDocumentDataView(
            string fileType,
            string tag2,
            string tag3
            )
        {
            // The ID comes from TemplateTypeManager, and this method adds no logic of its own.
            string OwnerID = TemplateTypeManager.MatchTreeNodeIDWithDocumentDataView(fileType, tag2, tag3);
            return OwnerID;
        }

        /// <summary>
        /// 依据文档数据视图对象推断子模板类型
        /// </summary>
        /// <param name="documentDataView">文档数据视图对象</param>
        /// <returns>子模板编码</returns>
        private static string MatchSubTemplateTypeWithDocumentDataView(DocumentDataView documentDataView)
        {
            // Stays null when no rule below applies. That includes a body row whose Tag3 fits no
            // calibration tag, or whose file name no cached configuration of that class uses.
            string encoding = null;
            // 用户模块的模板类型-"用户模块的模板类型"
            if (documentDataView.FileType == TemplateTagCertificateElement.Body.FileType)
            {
                // Tag3 is mapped back to a calibration tag so that its UUTClassID can narrow the
                // cache search.
                TemplateTagCalibration calibration = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(documentDataView.Tag3);
                if (calibration != null)
                {
                    // Both the class ID and the exact template file name must match; the first
                    // matching configuration supplies the ID.
                    List<UUTConfiguration> uucList =
                           UUTConfigurations.Where(u =>
                             u.UUTClassID == calibration.UUTClassID &&
                             u.XlsTemplateFileName == documentDataView.FileName).ToList();

                    UUTConfiguration matchedUUTConfiguration = uucList.FirstOrDefault();

                    if (matchedUUTConfiguration != null)
                        encoding = matchedUUTConfiguration.ID;
                }
            }
            else if (documentDataView.FileType == TemplateTagCertificateElement.Cover.FileType)
            {
                // Every cover gets the common cover encoding, whatever its file name.
                encoding = TemplateTagSubType.CoverCommon.Encoding;
            }
            else if (documentDataView.FileType == TemplateTagCertificateElement.Report.FileType)
            {
                // Substring tests on FileName are tried record first, so a name containing both
                // valid file names is treated as a record report.
                if (documentDataView.FileName.Contains(TemplateTagSubType.ReportRecord.ValidTemplateFileName))
                    encoding = TemplateTagSubType.ReportRecord.Encoding;
                else if (documentDataView.FileName.Contains(TemplateTagSubType.ReportCertificate.ValidTemplateFileName))
                    encoding = TemplateTagSubType.ReportCertificate.Encoding;
            }

            return encoding;
        }

        /// <summary>
        /// 补充非映射字段
        /// </summary>
        /// <param name="documentDataView"></param>
        /// <returns></returns>
        public static DocumentDataView FillInNotMappedValues(DocumentDataView documentDataView)
        {
            // Sets DescriptionInfo from the file type and Encoding, then FileTypeName from Tag2,
            // on the object Clone returns. The category tag is fitted from FileType and Tag2; the
            // certificate element is fitted from FileType alone.
            DocumentDataView completedDocumentDataView = documentDataView.Clone();

            // 补全FileTypeName
            TemplateTagCategory templateTagCategory =
                TemplateTagManager.FitTagForDBFields<TemplateTagCategory>
                (
                    completedDocumentDataView.FileType,
                    completedDocumentDataView.Tag2
                );

            TemplateTagCertificateElement templateTagCertificateElement =
                TemplateTagManager.FitTagForDBFields<TemplateTagCertificateElement>
                (
                    completedDocumentDataView.FileType
                );
            // 检测到不完整的数据占位, 直接生成导出的文件名
            if (templateTagCategory == TemplateTagCategory.Barcode ||
                templateTagCertificateElement == TemplateTagCertificateElement.Report)
            {
                // Barcode categories and report elements are checked first, so such a row never
                // reaches the body, cover or uncertainty branches. Its DescriptionInfo is the name
                // of the subtype fitted from Encoding, and stays as it was if none fits.
                TemplateTagSubType tagReportSubType = TemplateTagManager.FitTagForDBFields<TemplateTagSubType>(
                    completedDocumentDataView.Encoding
                    );
                if (tagReportSubType != null)
                {
                    string templateTypeName = tagReportSubType.NameString;
                    completedDocumentDataView.DescriptionInfo = templateTypeName;
                }
            }
            else if (templateTagCertificateElement == TemplateTagCertificateElement.Body)
            {
                // 检测到不完整的数据占位, 直接生成导出的文件名
                UUTConfiguration matchedUUTConfig =
                    UUTConfigurations.Where(
                        u =>
                        u.ID == completedDocumentDataView.Encoding).FirstOrDefault();

                // The configuration is found by an ID equal to Encoding; with no match, a body row
                // keeps its current DescriptionInfo.
                if (matchedUUTConfig != null)
                {
                    #region 增加判定是否为ISO17025, 如果是将ISO17025-xxx.xxxs正文和封面中UUTConfig.Name置空
                    // The name combines the configuration name with the localized name of its
                    // current UUT type; a missing type gives an empty type name.
                    string uucName = matchedUUTConfig.Name;
                    // uuc简称
                    string uucTypeName = matchedUUTConfig.CurrentUUTType != null ?
                        LanguageHelper.Instance.GetString(matchedUUTConfig.CurrentUUTType.ResxName) :
                        string.Empty;

                    // 如果是ISO17025, 则uuc简称不参与模板-不确定度组成
                    if (matchedUUTConfig.StandardType == IndustryStandardType.ISO17025)
                    {
                        // For ISO17025 configurations the configuration name is dropped, so only
                        // the type name goes into CombineFullNameString.
                        uucName = string.Empty;
                    }

                    string templateTypeName = TemplateTagSubType.CombineFullNameString(uucName, uucTypeName);
                    #endregion
                    completedDocumentDataView.DescriptionInfo = templateTypeName;
                }
            }
            else if (templateTagCertificateElement == TemplateTagCertificateElement.Cover)
            {
                UUTConfiguration matchedUUTConfig =
                    UUTConfigurations.Where(
                        u =>
                        u.ID == completedDocumentDataView.Encoding).FirstOrDefault();

                // Cover rows first try the same configuration lookup as body rows; without a match
                // they fall back to the subtype fitted from Encoding and Tag3.
                if (matchedUUTConfig != null)
                {
                    #region 增加判定是否为ISO17025, 如果是将ISO17025-xxx.xxxs正文和封面中UUTConfig.Name置空
                    string uucName = matchedUUTConfig.Name;
                    // uuc简称
                    string uucTypeName = matchedUUTConfig.CurrentUUTType != null ?
                        LanguageHelper.Instance.GetString(matchedUUTConfig.CurrentUUTType.ResxName) :
                        string.Empty;

                    // 如果是ISO17025, 则uuc简称不参与模板-不确定度组成
                    if (matchedUUTConfig.StandardType == IndustryStandardType.ISO17025)
                    {
                        uucName = string.Empty;
                    }

                    string templateTypeName = TemplateTagSubType.CombineFullNameString(uucName, uucTypeName);
                    #endregion
                    completedDocumentDataView.DescriptionInfo = templateTypeName;
                }
                else
                {
                    // Tag3 is passed along with Encoding, so the fitted cover subtype can depend
                    // on the calibration type.
                    string calibrationType = completedDocumentDataView.Tag3;
                    TemplateTagSubType tagCoverSubType =
                        TemplateTagManager.FitTagForDBFields<TemplateTagSubType>
                        (
                            completedDocumentDataView.Encoding,
                            calibrationType
                        );

                    // If no subtype fits either, the cover keeps its current DescriptionInfo.
                    if (tagCoverSubType != null)
                    {
                        string templateTypeName = tagCoverSubType.NameString;
                        completedDocumentDataView.DescriptionInfo = templateTypeName;
                    }
                }
            }
            else if (templateTagCertificateElement == TemplateTagCertificateElement.Uncertainty)
            {
                // 检测到不完整的数据占位, 直接生成导出的文件名
                UUTConfiguration matchedUUTConfig =
                    UUTConfigurations.Where(
                        u =>
                        u.ID == completedDocumentDataView.Encoding).FirstOrDefault();

                // Uncertainty rows get the same configuration-based name as body rows and have no
                // fallback when no configuration matches.
                if (matchedUUTConfig != null)
                {
                    #region 增加判定是否为ISO17025, 如果是将ISO17025-xxx.xxxs正文和封面中UUTConfig.Name置空
                    string uucName = matchedUUTConfig.Name;
                    // uuc简称
                    string uucTypeName = matchedUUTConfig.CurrentUUTType != null ?
                    LanguageHelper.Instance.GetString(matchedUUTConfig.CurrentUUTType.ResxName) :
                    string.Empty;

                    // 如果是ISO17025, 则uuc简称不参与模板-不确定度组成
                    if (matchedUUTConfig.StandardType == IndustryStandardType.ISO17025)
                    {
                        uucName = string.Empty;
                    }

                    string templateTypeName = TemplateTagSubType.CombineFullNameString(uucName, uucTypeName);
                    #endregion
                    completedDocumentDataView.DescriptionInfo = templateTypeName;
                }
            }

            // 设置Tag2
            string tag2 = completedDocumentDataView.Tag2;
            // FileTypeName comes from the business tag's display name; a null or empty Tag2 leaves
            // it unchanged.
            if (!string.IsNullOrEmpty(tag2))
            {
                TemplateTagBusiness ttcs =
                    TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>
                    (
                        tag2
                    );
                if (ttcs != null)
                {
                    string fileTypeName = ttcs.NameString;
                    completedDocumentDataView.FileTypeName = fileTypeName;
                }
                else
                {
                    // An unfitted Tag2 of "UNKNOWN", the report default set in FillInNullValues,
                    // clears FileTypeName; any other unfitted Tag2 leaves it as it was.
                    if (tag2 == "UNKNOWN")
                        completedDocumentDataView.FileTypeName = null; // 报告类型
                }
            }

            return completedDocumentDataView;
        }
    }
}
