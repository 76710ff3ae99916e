/*
 * Pairs an ApiProxyProfile with ordering and the identifiers TaskId, ManagementNum, OrderNo and
 * SerialNum, each a settable property.
 */
using MimeZo.Models;

namespace MimeZo.Services
{
    public class Param_Lims_GetTaskByScanCode
    {
        public ApiProxyProfile ApiProxyProfile { get; set; }
        public string OrderBy { get; set; }
        public string TaskId { get; set; }
        public string ManagementNum { get; set; }
        public string OrderNo { get; set; }
        public string SerialNum { get; set; }
    }
}
