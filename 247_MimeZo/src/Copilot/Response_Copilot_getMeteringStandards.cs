/*
 * Turns a Copilot list of metering standards into a LIMS result of MeasurementStandardInfo entries
 * with paging information. The base call maps status and message first. Conversion happens only
 * when the caller passed a Result_Lims_GetMeteringStandards and Data is not null. Each entry
 * starts with preset class and type IDs before the adapter fills it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MimeZo.Copilot
{
    public class Response_Copilot_getMeteringStandards : Response_Copilot_Data<List<Messages.CopilotMeteringStandardItem>>
    {
        public override Services.Result_Lims_BaseStatusMessage UpdateToLims(Services.Result_Lims_BaseStatusMessage resultBase = null)
        {
            var result = base.UpdateToLims(resultBase);
            // Any other result type, or a null resultBase, returns the status-only result from the
            // base call.
            Services.Result_Lims_GetMeteringStandards resultLimsGetMeasurementStandards = result as Services.Result_Lims_GetMeteringStandards;
            if (resultLimsGetMeasurementStandards == null)
                return result;

            try
            {
                #region 转换为结果集
                // A null Data leaves both ACalMeasurementStandardInfos and PagingInfo unassigned.
                if (Data != null)
                {
                    var adapter = new Copilot.Adapters.CopilotMeteringStandardItemToACalMeasurementStandardInfoAdapter();

                    resultLimsGetMeasurementStandards.ACalMeasurementStandardInfos = new List<Cal2.DomainModel.MeasurementStandardInfo>();
                    foreach (var item in Data)
                    {
                        Cal2.DomainModel.MeasurementStandardInfo measurementStandardInfo = new Cal2.DomainModel.MeasurementStandardInfo();
                        // UUTClassID and UUTTypeID are preset to the 压力 class and
                        // DialPressureGauge before conversion, so every entry carries these values
                        // unless the adapter assigns others.
                        measurementStandardInfo.UUTClassID = Cal2.DomainModel.DUTClassID.压力.ToString();
                        measurementStandardInfo.UUTTypeID = Cal2.DomainModel.DUTTypeID.DialPressureGauge.ToString();
                        adapter.Convert(item, ref measurementStandardInfo);
                        resultLimsGetMeasurementStandards.ACalMeasurementStandardInfos.Add(measurementStandardInfo);
                    }

                    resultLimsGetMeasurementStandards.PagingInfo = new Services.QueryPagingInfo();
                    // Same fallback as the other list conversions: TotalCount, then Total, then
                    // the received item count; for example, 8 items with no totals gives 8.
                    resultLimsGetMeasurementStandards.PagingInfo.ItemsCount = this.TotalCount;
                    if (!resultLimsGetMeasurementStandards.PagingInfo.ItemsCount.HasValue)
                    {
                        resultLimsGetMeasurementStandards.PagingInfo.ItemsCount = this.Total;
                        if (!resultLimsGetMeasurementStandards.PagingInfo.ItemsCount.HasValue)
                        {
                            resultLimsGetMeasurementStandards.PagingInfo.ItemsCount = this.Data?.Count ?? 0;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Rethrows with the original stack trace.
                throw;
            }

            return resultLimsGetMeasurementStandards;
        }
    }
}
