/*
 * Converts a Copilot task list into a LIMS task-list result by handing the whole response and a
 * task-item adapter to CollectDuts, then setting paging information.
 */
using System;
using System.Collections.Generic;

namespace MimeZo.Copilot
{
    public class Response_Copilot_getTaskList : Response_Copilot_Data<List<Messages.CopilotTaskItem>>
    {
        public override Services.Result_Lims_BaseStatusMessage UpdateToLims(Services.Result_Lims_BaseStatusMessage resultBase = null)
        {
            var result = base.UpdateToLims(resultBase);
            Services.Result_Lims_GetTaskList resultLimsGetTaskList = result as Services.Result_Lims_GetTaskList;
            if (resultLimsGetTaskList == null)
                return result;

            try
            {
                #region 转换为结果集


                // Unlike the standard-list conversions, there is no Data null check here;
                // CollectDuts receives the entire response and works through its items.
                var taskItemAdapter = new Copilot.Adapters.CopilotTaskItemToDutAdapter();
                resultLimsGetTaskList.CollectDuts(this, taskItemAdapter);

                resultLimsGetTaskList.PagingInfo = new Services.QueryPagingInfo();
                resultLimsGetTaskList.PagingInfo.ItemsCount = this.TotalCount;
                if (!resultLimsGetTaskList.PagingInfo.ItemsCount.HasValue)
                {
                    resultLimsGetTaskList.PagingInfo.ItemsCount = this.Total;
                    if (!resultLimsGetTaskList.PagingInfo.ItemsCount.HasValue)
                    {
                        // PagingInfo is always set on this path; when Data is null and neither
                        // total is given, ItemsCount becomes 0.
                        resultLimsGetTaskList.PagingInfo.ItemsCount = this.Data?.Count ?? 0;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                throw;
            }

            return resultLimsGetTaskList;
        }
    }
}
