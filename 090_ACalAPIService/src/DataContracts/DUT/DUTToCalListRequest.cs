/*
 * To-cal-list request: it inherits UserName and lists items that each carry only an Id.
 */
using System.Collections.Generic;
using ACalAPIService.DataContracts.Calibrators;

namespace ACalAPIService.DataContracts.DUT
{
    public class DUTToCalListRequest : CalibratorRequest
    {
        public List<DUTToCalListItem> Items { get; set; }
    }

    public class DUTToCalListItem
    {
        public string Id { get; set; }
    }
}
