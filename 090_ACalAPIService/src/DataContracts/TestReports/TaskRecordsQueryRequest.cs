/*
 * Requests one page of subtask records for a record number, which Valid requires.
 */
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.TestReports
{
    /// <summary>
    /// 子任务记录查询请求对象
    /// </summary>
    public class TaskRecordsQueryRequest : IPaging, IRequest
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public string RecordNo { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }

        public bool Valid(ref string message)
        {
            // Only RecordNo is checked; a null or empty value fails with a message, while
            // PageNumber and PageSize are accepted as given.
            if (string.IsNullOrEmpty(this.RecordNo))
            {
                message = "The 'RecordNo' is null or empty.";
                return false;
            }

            return true;
        }
    }
}
