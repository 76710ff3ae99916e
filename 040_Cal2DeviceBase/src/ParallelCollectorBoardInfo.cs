/*
 * Holds what a scan of the parallel collector reports for one module: its position, its serial
 * number and the list of its channel entries. The class is marked Serializable, so its backing
 * fields are the serialized state.
 */
using System;
using System.Collections.Generic;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 并行数采器扫描后得到的模块信息
    /// </summary>
    [Serializable]
    public class ParallelCollectorBoardInfo
    {
        private int _Position;

        /// <summary>
        /// 模块位置
        /// </summary>
        public int Position
        {
            get { return _Position; }

            set { _Position = value; }
        }

        private string _SerialNumber;

        /// <summary>
        /// 模块序号
        /// </summary>
        public string SerialNumber
        {
            get { return _SerialNumber; }

            set { _SerialNumber = value; }
        }

        /// <summary>
        /// Starts as an empty list so channels can be added at once; the setter can swap in another
        /// list, including null.
        /// </summary>
        private List<ParallelCollectorChannelInfo> _ChannelInfoList = new List<ParallelCollectorChannelInfo>();

        /// <summary>
        /// 通道配置信息
        /// </summary>
        public List<ParallelCollectorChannelInfo> ChannelInfoList
        {
            get { return _ChannelInfoList; }
            set { _ChannelInfoList = value; }
        }

    }
}
