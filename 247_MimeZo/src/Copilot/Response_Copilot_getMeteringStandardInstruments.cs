/*
 * Turns a Copilot list of metering standard instruments into a LIMS result of ACalLabDeviceInfo
 * entries with paging information. The base call maps status and message first. The list is
 * converted only when the caller supplied a Result_Lims_GetMeteringStandardInstruments and Data is
 * present.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MimeZo.Copilot
{
    public class Response_Copilot_getMeteringStandardInstruments : Response_Copilot_Data<List<Messages.CopilotMeteringStandardInstrumentItem>>
    {
        public override Services.Result_Lims_BaseStatusMessage UpdateToLims(Services.Result_Lims_BaseStatusMessage resultBase = null)
        {
            var result = base.UpdateToLims(resultBase);
            // A null resultBase, or a result of another type, fails the cast, and the base-mapped
            // result is returned with no list or paging.
            Services.Result_Lims_GetMeteringStandardInstruments resultLimsGetMeasurementStandardInstruments = result as Services.Result_Lims_GetMeteringStandardInstruments;
            if (resultLimsGetMeasurementStandardInstruments == null)
                return result;

            try
            {
                #region 转换为结果集
                // When Data is null, neither ACalLabDeviceInfos nor PagingInfo is assigned.
                if (Data != null)
                {
                    var adapter = new Copilot.Adapters.CopilotMeteringStandardInstrumentItemToACalLabDeviceInfoAdapter();

                    resultLimsGetMeasurementStandardInstruments.ACalLabDeviceInfos = new List<Services.ACalLabDeviceInfo>();
                    foreach (var item in Data)
                    {
                        Services.ACalLabDeviceInfo acalLabDeviceInfo = new Services.ACalLabDeviceInfo();
                        // Each item gets its own new ACalLabDeviceInfo filled by the adapter, so
                        // the output matches Data one to one and in order.
                        adapter.Convert(item, ref acalLabDeviceInfo);
                        resultLimsGetMeasurementStandardInstruments.ACalLabDeviceInfos.Add(acalLabDeviceInfo);
                    }

                    resultLimsGetMeasurementStandardInstruments.PagingInfo = new Services.QueryPagingInfo();
                    // Count fallback: TotalCount if present, else Total, else the number of items
                    // received. For example, a null TotalCount with Total 120 gives 120, and both
                    // null with 15 items gives 15.
                    resultLimsGetMeasurementStandardInstruments.PagingInfo.ItemsCount = this.TotalCount;
                    if (!resultLimsGetMeasurementStandardInstruments.PagingInfo.ItemsCount.HasValue)
                    {
                        resultLimsGetMeasurementStandardInstruments.PagingInfo.ItemsCount = this.Total;
                        if (!resultLimsGetMeasurementStandardInstruments.PagingInfo.ItemsCount.HasValue)
                        {
                            resultLimsGetMeasurementStandardInstruments.PagingInfo.ItemsCount = this.Data?.Count ?? 0;
                        }
                    }


                }
                #endregion
            }
            catch (Exception ex)
            {
                // Rethrows with the original stack trace, so conversion errors reach the caller
                // unchanged.
                throw;
            }

            return resultLimsGetMeasurementStandardInstruments;
        }
    }
}
