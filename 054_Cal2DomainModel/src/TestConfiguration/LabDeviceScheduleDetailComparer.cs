/*
 * Treats two schedule details as the same when their ScheduleID and DeviceID both match, so it can
 * serve as the equality comparer for LINQ joins and set operations.
 */
using System.Collections.Generic;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 用自定义的EqualityComparer进行连接。
    /// 使用说明MSDN：http://msdn.microsoft.com/zh-cn/library/system.linq.enumerable.join.aspx
    /// </summary>
    public class LabDeviceScheduleDetailComparer : IEqualityComparer<LabDeviceScheduleDetail>
    {
        public bool Equals(LabDeviceScheduleDetail x, LabDeviceScheduleDetail y)
        {
            if (x == null && y == null)
                return true;
            else if (x == null || y == null)
                return false;
            else
            {
                return x.ScheduleID == y.ScheduleID && x.DeviceID == y.DeviceID;
            }
        }

        public int GetHashCode(LabDeviceScheduleDetail obj)
        {
            // Sums the two hash codes, so details that are equal under Equals always hash alike. A
            // null detail or a null ID throws NullReferenceException here.
            return obj.ScheduleID.GetHashCode() + obj.DeviceID.GetHashCode();
        }
    }
}
