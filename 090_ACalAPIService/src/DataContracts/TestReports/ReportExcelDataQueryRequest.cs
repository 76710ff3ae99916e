/*
 * Holds the identifiers, date range and compression option for an Excel data query; no field is
 * required by its validation.
 */
using System;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.TestReports
{
    [DataContract]
    public class ReportExcelDataQueryRequest : IRequest
    {
        [DataMember]
        public string RecordNo { get; set; }

        [DataMember]
        public string CertNo { get; set; }

        [DataMember]
        public string FactoryNo { get; set; }

        [DataMember]
        public string SampleNo { get; set; }

        [DataMember]
        public string OrderNo { get; set; }
        [DataMember]
        public string ReserveNoOne { get; set; }
        [DataMember]
        public string ReserveNoTwo { get; set; }

        [DataMember]
        public DateType DateType { get; set; }

        //开始时间
        [DataMember]
        public DateTime StartDate { get; set; }

        //结束时间
        [DataMember]
        public DateTime EndDate { get; set; }

        //对生成的ExcelData数据文件字节流进行zip压缩（初衷是为减少传输流量，优化网络带宽）； 
        //false: 不进行压缩；true: 对字节流先进行zip压缩再对压缩后的字节流做Base64编码 （即：先压缩再编码）
        [DataMember]
        public bool ExcelDataCompressionToZIP { get; set; } = false;

        /// <summary>
        /// Returns true for any input and leaves message untouched, so, unlike the report list and
        /// query requests, a date type here is never checked against its dates.
        /// </summary>
        public bool Valid(ref string message)
        {
            return true;
        }
    }
}
