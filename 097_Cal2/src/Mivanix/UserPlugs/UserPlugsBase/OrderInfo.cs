/*
 * Plain data holder for one order: order number, customer name, address and contacts, sample count
 * and calibration fee. Each value sits behind a get/set property over a private field, with no
 * validation or change notification.
 */
using System;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class OrderInfo
    {
        /// <summary>
        /// 订单号码
        /// </summary>
        private String _OrderNumber;
        /// <summary>
        /// 客户公司
        /// </summary>
        private String _CustomerName;
        /// <summary>
        /// 客户地址
        /// </summary>
        private string _CustomerAddress;
        /// <summary>
        /// 客户联系人
        /// </summary>
        private string _CustomerContacts;
        /// <summary>
        /// 送检数量
        /// </summary>
        private Int32 _SampleCount;
        /// <summary>
        /// 校准费用
        /// </summary>
        private string _CalFee;

        public String OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value; }
        }

        public String CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        public String CustomerAddress
        {
            get { return _CustomerAddress; }
            set { _CustomerAddress = value; }
        }

        public String CustomerContacts
        {
            get { return _CustomerContacts; }
            set { _CustomerContacts = value; }
        }
        /// <summary>
        /// Defaults to 0 and accepts any Int32, including negative values.
        /// </summary>
        public Int32 SampleCount
        {
            get { return _SampleCount; }
            set { _SampleCount = value; }
        }
        /// <summary>
        /// The fee is kept as free text, so no numeric format or currency is enforced here.
        /// </summary>
        public string CalFee
        {
            get { return _CalFee; }
            set { _CalFee = value; }
        }
    }
}
