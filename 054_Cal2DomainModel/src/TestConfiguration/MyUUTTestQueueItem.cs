/*
 * Plain record tying a user, a unit under test and a schedule to its queue time.
 */
using System;
namespace Cal2.DomainModel.TestConfiguration
{
    public class MyUUTTestQueueItem
    {
        public string NewUserID { get; set; }
        public string UUTID { get; set; }
        public string ScheduleID { get; set; }
        public DateTime AddQueuTime { get; set; }

    }
}
