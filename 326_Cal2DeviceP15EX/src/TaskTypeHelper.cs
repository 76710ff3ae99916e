/*
 * Holds this device's fixed list of task-type IDs in TASK_TYPE_IDS, beside a lazily created
 * singleton of the class. The list is static, so callers can read it without going through
 * Instance.
 */
using System.Collections.Generic;
using Selbera.Comm.Data;
using Selbera.Domain;

namespace Cal2.Device.P15EX
{
    public class TaskTypeHelper
    {
        #region 單例

        private static TaskTypeHelper _Instance = null;
        private static object _Lock = new object();
        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists.
        /// The second test inside the lock stops two threads that both saw null from each
        /// constructing an instance.
        /// </summary>
        public static TaskTypeHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (_Lock)
                    {
                        if (_Instance == null)
                        {
                            _Instance = new TaskTypeHelper();
                        }
                    }
                }
                return _Instance;
            }
        }

        private TaskTypeHelper()
        {

        }

        #endregion

        /// <summary>
        /// Initialised once with the class and kept in the order written. It is internal, so only
        /// this assembly reads it, but the List itself is mutable, so any change made through it is
        /// seen by every reader.
        /// </summary>
        internal static readonly List<int> TASK_TYPE_IDS = new List<int>()
        {
            100100 //showmeasurevalue 测量
            ,100110 //allmeasuremode 显示所有测量
            ,100200 //quarytotalizerdata 累计器查询 不需要做
            ,100300 //quarytotalizerstatus 
            ,100400 //performautozero 自动归零
            ,1001100 //quarybatterystate 电池状态查询
            ,100600 //continuousrecords 连续记录 压力值不需要
            
            #region 压力设置

            ,320010 //ENGUnits 压力工程单位设置
            ,320020 //TempUnits 压力温度单位设置

            #endregion

            #region 设置测量

            ,320040 //升压方向设置
            ,320030 //降压方向设置

            #endregion

            #region 传感器设置

            ,330010 //传感器滤波系数设置
            ,330040 //传感器阻尼
            ,330020 //传感器量程类型
            ,330030 //传感器温度压力补偿

            #endregion

            ,220020 //线制设置
            ,220010 //电阻基值设置
            ,400020 //开关检测设置
            ,400010 //工程单位设置 某个液晶界面使用到转换档位
            ,400030 //当前有效连线设置 
        };
    }
}
