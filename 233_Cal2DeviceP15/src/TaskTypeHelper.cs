/*
 * Provides one lazily created shared instance of the helper class and a fixed list of integer task
 * type IDs; the list is static, so code in this assembly can read it without the instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using System.Threading.Tasks;

namespace Cal2.Device.P15
{
    // Task Type Detector
    // 对于装置返回结果的task ID的判断

    public class TaskTypeHelper
    {
        #region 单例
        private static TaskTypeHelper _Instance;
        private static Object _Lock = new Object();
        public static TaskTypeHelper Instance
        {
            get
            {
                // Holding the lock across the null check and creation means concurrent first calls
                // create only one instance.
                lock (_Lock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new TaskTypeHelper();
                    }
                }
                return _Instance;
            }
        }
        /// <summary>
        /// Being private, it leaves Instance as the only way to obtain an object.
        /// </summary>
        private TaskTypeHelper()
        {

        }
        #endregion

        /// <summary>
        /// Readonly fixes only the reference; the list contents stay modifiable by assembly code.
        /// </summary>
        internal static readonly List<int> TASK_TYPE_IDS = new List<int>
        {
            100100,100110,
            100200, 100300,100400,
            1001100,
            100600, 220010, 220020, 220000,
            320010, 320020, 320040, 320030,
            330010, 330040, 330020, 330030,
            400020, 400010, 400030, 400050, 400060, 400070, 400080, 400040
        };
    }
}
