/*
 * Defines an empty error-message type and a bounded collection of those messages that keeps the
 * newest first, built on CollectionBase.
 */
using System.Collections;
using System.Collections.Generic;

namespace Cal2.Device.Base.ErrorMessage//告警信息
{
    
    
    /// <summary>告警信息
    /// </summary>
    public class DeviceErrorMessage
    {
        /// <summary>构造函数
        /// </summary>
        public DeviceErrorMessage()
        {
        
        }
    }//End DeviceErrorMessage

    
    // ########################
    // 告警信息集合
    // ######################## 
    
    
    /// <summary>告警信息集合
    /// </summary>
    public class DeviceErrorMessageCollection : CollectionBase
    {
        /// <summary>
        /// A capacity of zero or less keeps 100. Example with capacity 3: [c, b, a] plus d drops a
        /// from the end and gives [d, c, b].
        /// </summary>
        private int _Capacity = 100;

        /// <summary>构造函数
        /// </summary>
        public DeviceErrorMessageCollection(int capacity)
        {
            // 队列大小
            if (capacity > 0)
            { _Capacity = capacity; }
        }

        /// <summary>添加一个告警消息。
        /// </summary>
        /// <param name="msg"></param>
        public void AddError(DeviceErrorMessage msg)
        {
            // 添加消息
            if (List.Count >= _Capacity)
            {
                // 队列满了，删除最老的一条
                List.RemoveAt(List.Count - 1);
            }

            // 插入消息
            List.Insert(0, msg);
        }

        /// <summary>清除所有的告警
        /// </summary>
        public void Clear()
        {
            // Clears through CollectionBase's IList, so its OnClear and OnClearComplete hooks run.
            List.Clear();
        }

        /// <summary>属性：最后的告警
        /// </summary>
        public DeviceErrorMessage LastErrorMsg
        {
            get
            {
                // Returns null when there are no entries.
                if (List.Count == 0)
                    return null;
                // Index 0 is the newest because AddError inserts at the front. The "as" cast gives
                // null for an item of another type.
                return List[0] as DeviceErrorMessage;
            }
        }
    }//End DeviceErrorMessageCollection
}
