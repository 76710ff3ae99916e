/*
 * Requests test reports by a list of identifiers whose kind is given by IDType.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ACalAPIService.DataContracts.DUT;

namespace ACalAPIService.DataContracts.TestReports
{
    /// <summary>
    /// 测量报告标识请求
    /// </summary>
    public class TestReportIDRequest : IRequest
    {
        /// <summary>
        /// 根据DUTNumber（出厂编号、样品编号、订单编号、保留1、保留2）
        /// </summary>
        [DataMember]
        public ReportIdentityType IDType { get; set; }

        /// <summary>
        /// 查询条件集合
        /// </summary>
        [DataMember]
        public List<string> IDList { get; set; }

        public bool Valid(ref string message)
        {
            // Only the list's presence is checked: at least one entry is needed, while blank or
            // repeated entries still pass.
            if (this.IDList == null || this.IDList.Count == 0)
            {
                message = "The 'IDList' is null or empty.";
                return false;
            }

            return true;
        }
    }
}
