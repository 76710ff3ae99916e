/*
 * Groups an ApiProxyProfile, a list of task types, paging, ordering, a start and end date, and a
 * set of text filters into one parameter object with no logic.
 */
using MimeZo.Models;
using System;
using System.Collections.Generic;

namespace MimeZo.Services
{
    public class Param_Lims_GetTaskList
    {
        public ApiProxyProfile ApiProxyProfile { get; set; }
        /// <summary>
        /// TaskTypes may be null or empty; nothing here tells the two apart or fills in a default
        /// list.
        /// </summary>
        public List<TaskType> TaskTypes { get; set; }
        public long? PageNum { get; set; }
        public long? PageSize { get; set; }
        public string OrderBy { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string TaskId { get; set; }
        public string SampleId { get; set; }
        public string OrderSingleNo { get; set; }
        public string ManagementNum { get; set; }
        public string OrderNo { get; set; }
        public string SerialNum { get; set; }
        public string EquipmentActualName { get; set; }
        public string CheckType { get; set; }
        public string CertificateType { get; set; }
        public string Customer { get; set; }
        public string Equipment { get; set; }
    }
}
