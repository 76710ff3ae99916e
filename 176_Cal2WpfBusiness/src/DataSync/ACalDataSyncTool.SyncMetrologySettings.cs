/*
 * Copies configuration records from a source database into a target database. The record types are
 * industry norms, serial-number categories, custom temperature calibration parameters and levels,
 * compensating cables, metrology standards, uncertainty data, field models, probe solutions and
 * module authorities. Every public method opens a Cal2Context on SourceDbConnectString to read
 * rows, then a second context on TargetDbConnectString. For each row it counts target rows with
 * the same key, adding the row on zero and calling Update with the key otherwise, and ends each
 * batch with one SaveChanges. Three methods read in pages through GetPagingData and GetPageCount,
 * and two of them report progress through CurrntChildItemCount, CurrntChildItemNum and
 * SetProgressInfo. SyncModuleAuthority instead walks an authority tree recursively inside a
 * context its caller supplies and does not save.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using System;

#endregion

namespace Cal2.Wpf.Business.DataSync
{
    public partial class ACalDataSyncTool : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// 从源数据库同步工业标准到目标数据库。
        /// </summary>
        public void SyncIndustryNorms()
        {
            // pageTotalCount starts at 0 and is only set once the first page has been read, which
            // is why a do-while is used: page 1 is always fetched before the real page count is
            // known.
            int pageIndex = 1;
            int pageTotalCount = 0;
            // Each page of up to 1000 rows gets its own pair of contexts and its own SaveChanges,
            // so no context tracks more than one page at a time.
            var pageSize = 1000;
            List<IndustryNorm> sourceNorms;
            int totalCount = 0;
            do
            {
                // Reset before each read so that a page that yields no list is skipped rather than
                // reprocessing the previous page's rows.
                sourceNorms = null;
                using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    // Reads only norms with a non-null NormID, ordered by CreateDate, and also
                    // fills totalCount, which GetPageCount combines with pageSize into the loop
                    // bound.
                    sourceNorms = ctx.GetPagingData<IndustryNorm, DateTime>(t => t.NormID != null, t => t.CreateDate, pageIndex, pageSize, out totalCount);
                    // Recomputed on every page, so the loop bound follows any change in the source
                    // row count between reads.
                    pageTotalCount = GetPageCount(totalCount, pageSize);
                }

                if (sourceNorms != null)
                {
                    using (var ctx = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceIndustryNorm in sourceNorms)
                        {
                            // A target query runs for every row, and the resulting count alone
                            // picks the branch: 0 means insert, and any other value means update
                            // by NormID.
                            int exist = ctx.IndustryNorms.Count(t => t.NormID == sourceIndustryNorm.NormID);
                            if (exist == 0)
                            {
                                //新建
                                ctx.IndustryNorms.Add(sourceIndustryNorm);
                            }
                            else
                            {
                                //更新
                                ctx.Update(sourceIndustryNorm.NormID, sourceIndustryNorm);
                            }
                        }
                        // The page is written in one save; if it throws, this page is lost, while
                        // pages saved in earlier iterations stay in the target.
                        ctx.SaveChanges();
                    }
                }

                // With pageTotalCount 3 the loop processes pages 1, 2 and 3 and stops when
                // pageIndex becomes 4; with pageTotalCount 0 it still ran page 1 once.
                pageIndex++;
            } while (pageIndex <= pageTotalCount);
        }

        /// <summary>
        /// 从源数据库同步序列号到目标数据库。
        /// </summary>
        public void SyncSerialNumberCategories()
        {
            // Not paged: the whole table is read at once, and the source context stays open while
            // the nested target context writes.
            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // Newest CreateDate first; the order only affects the sequence of inserts and
                // updates within the single save.
                var sourceSNs = ctx.SerialNumberCategories.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceSNs != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSN in sourceSNs)
                        {
                            // NewSerialNumberID is the key that decides between insert and update.
                            var exist = ctxTarget.SerialNumberCategories.Count(t => t.NewSerialNumberID == sourceSN.NewSerialNumberID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.SerialNumberCategories.Add(sourceSN);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(sourceSN.NewSerialNumberID, sourceSN);
                            }
                        }
                        // All serial-number categories go to the target in this single save, so a
                        // failure writes none of them.
                        ctxTarget.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 从源数据库同步温度校准参数到目标数据库。
        /// </summary>
        public void SyncTemperatureCalParameters()
        {
            int pageIndex = 1;
            int pageTotalCount = 0;
            var pageSize = 200;
            List<TemperatureUUTCalibrationParameter> sourceParameters;
            // Both progress counters start at zero per call; CurrntChildItemNum then keeps rising
            // across pages, so it counts records handled over the whole run rather than within a
            // page.
            this.CurrntChildItemCount = this.CurrntChildItemNum = 0;
            int totalCount = 0;

            do
            {
                sourceParameters = null;
                using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    // Only custom parameters with a non-null ParameterID are copied, 200 per page.
                    sourceParameters = ctx.GetPagingData<TemperatureUUTCalibrationParameter, DateTime>(t => t.ParameterID != null && t.IsCustom, t => t.CreateDate, pageIndex, pageSize, out totalCount);
                    pageTotalCount = GetPageCount(totalCount, pageSize);
                    // Set to the filtered total each page, so progress is shown as handled records
                    // out of all matching records.
                    this.CurrntChildItemCount = totalCount;
                    // Reports the count handled so far before the page's records are processed; on
                    // the first page this shows 0 of the total.
                    SetProgressInfo("MODULE_SETTINGS_CALIBRATION", this.CurrntChildItemNum, this.CurrntChildItemCount);
                }

                if (sourceParameters != null)
                {
                    using (var ctx = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceParameter in sourceParameters)
                        {
                            // Pre-increment makes the first record display as 1; with a total of
                            // 450, page 1 ends at 200 of 450 and page 3 ends at 450 of 450.
                            SetProgressInfo("MODULE_SETTINGS_CALIBRATION", ++this.CurrntChildItemNum, this.CurrntChildItemCount);
                            // ParameterID is the key that decides between insert and update.
                            var exist = ctx.TemperatureUUTCalibrationParameters.Count(t => t.ParameterID == sourceParameter.ParameterID);
                            if (exist == 0)
                            {
                                //新建
                                ctx.TemperatureUUTCalibrationParameters.Add(sourceParameter);
                            }
                            else
                            {
                                //更新
                                ctx.Update(sourceParameter.ParameterID, sourceParameter);
                            }
                        }
                        // One save per page of up to 200 parameters; earlier pages are already
                        // committed if this one fails.
                        ctx.SaveChanges();
                    }
                }

                pageIndex++;
            } while (pageIndex <= pageTotalCount);
        }

        /// <summary>
        /// 从源数据库同步温度校准等级到目标数据库。
        /// </summary>
        public void SyncTemperatureCalLevels()
        {
            int pageIndex = 1;
            int pageTotalCount = 0;
            var pageSize = 200;
            List<TemperatureUUTCalibrationLevel> sourceLevels;
            // Same paging and progress scheme as the parameter sync, with its own counters reset
            // for levels.
            this.CurrntChildItemCount = this.CurrntChildItemNum = 0;
            int totalCount = 0;

            do
            {
                sourceLevels = null;
                using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    // Copies only custom levels with a non-null LevelID, ordered by CreateDate,
                    // 200 per page.
                    sourceLevels = ctx.GetPagingData<TemperatureUUTCalibrationLevel, DateTime>(t => t.LevelID != null && t.IsCustom, t => t.CreateDate, pageIndex, pageSize, out totalCount);
                    pageTotalCount = GetPageCount(totalCount, pageSize);
                    this.CurrntChildItemCount = totalCount;
                    // The first argument is the key passed to SetProgressInfo alongside the
                    // counters; here it identifies the level stage.
                    SetProgressInfo("LANG_UUT_CALLEVEL", this.CurrntChildItemNum, this.CurrntChildItemCount);
                }

                if (sourceLevels != null)
                {
                    using (var ctx = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceLevel in sourceLevels)
                        {
                            // Advances the shared counter before each level, so the displayed
                            // position counts levels from every page processed so far.
                            SetProgressInfo("LANG_UUT_CALLEVEL", ++this.CurrntChildItemNum, this.CurrntChildItemCount);
                            // LevelID is the match key; a zero count adds the level and any other
                            // count updates it.
                            int exist = ctx.TemperatureUUTCalibrationLevels.Count(t => t.LevelID == sourceLevel.LevelID);
                            if (exist == 0)
                            {
                                //新建
                                ctx.TemperatureUUTCalibrationLevels.Add(sourceLevel);
                            }
                            else
                            {
                                //更新
                                ctx.Update(sourceLevel.LevelID, sourceLevel);
                            }
                        }
                        ctx.SaveChanges();
                    }
                }

                pageIndex++;
            } while (pageIndex <= pageTotalCount);
        }

        /// <summary>
        /// 从源数据库同步线缆到目标数据库。
        /// </summary>
        public void SyncTemperatureCompensatingCables()
        {
            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // Cables are read in one query, newest first, with no paging or progress
                // reporting.
                var sourceSNs = ctx.TemperatureCompensatingCables.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceSNs != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSN in sourceSNs)
                        {
                            // Cables are matched on ID in the target.
                            var exist = ctxTarget.TemperatureCompensatingCables.Count(t => t.ID == sourceSN.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.TemperatureCompensatingCables.Add(sourceSN);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(sourceSN.ID, sourceSN);
                            }
                        }
                        ctxTarget.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 从源数据库同步标准器到目标数据库。
        /// </summary>
        public void SyncMetrologyStandards()
        {
            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // Metrology standards are read from MeasurementStandarInfoes in one query, newest
                // first.
                var sourceSNs = ctx.MeasurementStandarInfoes.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceSNs != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSN in sourceSNs)
                        {
                            // ID decides between adding the standard and updating the existing
                            // target row.
                            var exist = ctxTarget.MeasurementStandarInfoes.Count(t => t.ID == sourceSN.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.MeasurementStandarInfoes.Add(sourceSN);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(sourceSN.ID, sourceSN);
                            }
                        }
                        ctxTarget.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 从源数据库同步测量不确定度到目标数据库。
        /// </summary>
        public void SyncMeasuringUncertainties()
        {
            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // Measuring uncertainties are copied in one batch, newest first.
                var sourceSNs = ctx.MeasuringUncertainties.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceSNs != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSN in sourceSNs)
                        {
                            // ID is the match key for insert versus update.
                            var exist = ctxTarget.MeasuringUncertainties.Count(t => t.ID == sourceSN.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.MeasuringUncertainties.Add(sourceSN);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(sourceSN.ID, sourceSN);
                            }
                        }
                        ctxTarget.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 从源数据库同步不确定度到目标数据库。
        /// </summary>
        public void SyncUncertaintyData()
        {
            #region --组成量--

            // The three blocks below run in order: components, then models, then configurations.
            // Each block has its own contexts and save, so a failure in a later block leaves the
            // earlier blocks already written.
            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                var sourceSNs = ctx.UncertaintyComponents.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceSNs != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSN in sourceSNs)
                        {
                            // Components are matched on ID.
                            var exist = ctxTarget.UncertaintyComponents.Count(t => t.ID == sourceSN.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.UncertaintyComponents.Add(sourceSN);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(sourceSN.ID, sourceSN);
                            }
                        }
                        // Commits every component before the models block opens its own contexts.
                        ctxTarget.SaveChanges();
                    }
                }
            }

            #endregion

            #region --模型--

            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // Models are read in one query, newest first, after all components have been
                // saved.
                var sourceSNs = ctx.UncertaintyModels.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceSNs != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSN in sourceSNs)
                        {
                            // Models are matched on ID.
                            var exist = ctxTarget.UncertaintyModels.Count(t => t.ID == sourceSN.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.UncertaintyModels.Add(sourceSN);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(sourceSN.ID, sourceSN);
                            }
                        }
                        // Commits the models before the configurations block starts.
                        ctxTarget.SaveChanges();
                    }
                }
            }

            #endregion

            #region --不确定度--

            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // Configurations are the last of the three blocks and are read newest first.
                var sourceSNs = ctx.UncertaintyConfigurations.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceSNs != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSN in sourceSNs)
                        {
                            // Configurations are matched on ID.
                            var exist = ctxTarget.UncertaintyConfigurations.Count(t => t.ID == sourceSN.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.UncertaintyConfigurations.Add(sourceSN);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(sourceSN.ID, sourceSN);
                            }
                        }
                        ctxTarget.SaveChanges();
                    }
                }
            }

            #endregion
        }
        /// <summary>
        /// 从源数据库同步新的温度表型到目标数据库。
        /// </summary>
        public void SyncTempFieldModels()
        {
            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // All field models are read at once, newest CreateDate first.
                var models = ctx.FieldModels.OrderByDescending(t => t.CreateDate).ToList();
                if (models != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var model in models)
                        {
                            // ID decides whether the model is added or updated.
                            var exist = ctxTarget.FieldModels.Count(t => t.ID == model.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.FieldModels.Add(model);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(model.ID, model);
                            }
                        }
                        // Every field model is written in this one save.
                        ctxTarget.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 从源数据库同步温度场探头方案到目标数据库。
        /// </summary>
        public void SyncTempFieldProbeSolutions()
        {
            using (var ctx = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                // All probe solutions are read at once, newest first.
                var sols = ctx.TempFieldProbeSolutions.OrderByDescending(t => t.CreateDate).ToList();
                if (sols != null)
                {
                    using (var ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var solution in sols)
                        {
                            // ID decides whether the solution is added or updated.
                            var exist = ctxTarget.TempFieldProbeSolutions.Count(t => t.ID == solution.ID);
                            if (exist == 0)
                            {
                                //新建
                                ctxTarget.TempFieldProbeSolutions.Add(solution);
                            }
                            else
                            {
                                //更新
                                ctxTarget.Update(solution.ID, solution);
                            }
                        }
                        // Every probe solution is written in this one save.
                        ctxTarget.SaveChanges();
                    }
                }
            }
        }
        /// <summary>
        /// Upserts every authority in maList, then recurses into its children, all within the
        /// caller's context; the caller must call SaveChanges afterward. A null maList or null
        /// ChildModuleAuthorities makes the foreach throw, and recursion stops when a child
        /// collection is empty.
        /// </summary>
        private void SyncModuleAuthority(Cal2Context ctxTarget, ICollection<ModuleAuthority> maList)
        {
            foreach (var sourceMa in maList)
            {
                // AuthorityID decides whether the node is added or updated.
                var exist = ctxTarget.ModuleAuthorities.Count(t => t.AuthorityID == sourceMa.AuthorityID);
                if (exist == 0)
                {
                    //新建
                    ctxTarget.ModuleAuthorities.Add(sourceMa);
                }
                else
                {
                    //更新
                    ctxTarget.Update(sourceMa.AuthorityID, sourceMa);
                }

                // The parent is upserted as well, so a node reached in the walk brings its parent
                // into the target even if that parent is not in maList. Siblings cause the same
                // parent to be updated once per sibling.
                if (sourceMa.ParentModuleAuthority != null)
                {
                    var parentAuthorityId = sourceMa.ParentModuleAuthority.AuthorityID;
                    // The parent's AuthorityID is looked up separately from the node's own key.
                    var pModuleAuthorityExist = ctxTarget.ModuleAuthorities.Count(t => t.AuthorityID == parentAuthorityId);
                    if (pModuleAuthorityExist == 0)
                    {
                        ctxTarget.ModuleAuthorities.Add(sourceMa.ParentModuleAuthority);
                    }
                    else
                    {
                        //更新
                        ctxTarget.Update(sourceMa.ParentModuleAuthority.AuthorityID, sourceMa.ParentModuleAuthority);
                    }
                }

                // Depth-first descent into the children with the same context, so the whole
                // subtree is pending until the caller saves; recursion depth equals the tree
                // depth.
                SyncModuleAuthority(ctxTarget, sourceMa.ChildModuleAuthorities);
            }

        }
    }
}
