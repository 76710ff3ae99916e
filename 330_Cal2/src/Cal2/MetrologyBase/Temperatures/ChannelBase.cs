/*
 * Holds where a channel sits: the board it belongs to, its channel number and its sort position.
 * It is a serializable abstract base for concrete channel types. The property setters pass each
 * new value to the inherited SetPropertyValue helper along with the property's name. The
 * constructors write the backing fields directly instead.
 */
using System;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 通道基类
    /// </summary>
    [Serializable]
    public abstract class ChannelBase : SimpleViewModel
    {
        #region Fields

        private int _BoardID;
        private int _channelNum;
        private int _orderID;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// 所属模块ID
        /// </summary>
        public int BoardID
        {
            get { return _BoardID; }
            // The name string passed here must match the property name, since it is given as a
            // literal rather than taken from the property.
            set { this.SetPropertyValue<int>(ref _BoardID, value, "BoardID"); }
        }

        /// <summary>
        /// 通道号
        /// </summary>
        public int ChannelNum
        {
            get { return _channelNum; }
            set { this.SetPropertyValue<int>(ref _channelNum, value, "ChannelNum"); }
        }

        /// <summary>
        /// 通道排序号
        /// </summary>
        public int OrderID
        {
            get { return _orderID; }
            set { this.SetPropertyValue<int>(ref _orderID, value, "OrderID"); }
        }

        #endregion //Properties

        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="channelNum">通道地址</param>
        protected ChannelBase(int channelNum)
        {
            // With this constructor, BoardID and OrderID keep the int default of 0 until they are
            // set later.
            _channelNum = channelNum;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="boardID">模块ID</param>
        /// <param name="channelNum">通道地址</param>
        protected ChannelBase(int boardID, int channelNum)
        {
            // Assigning fields directly means SetPropertyValue is not called while the object is
            // being built.
            this._BoardID = boardID;
            _channelNum = channelNum;
        }

        #endregion //Constructors
    }
}
