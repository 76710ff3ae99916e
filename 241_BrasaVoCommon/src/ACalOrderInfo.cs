/*
 * Carries one order's details as plain get/set properties with no validation; it only holds data
 * and has no behaviour of its own.
 */
namespace BrasaVo.Common
{
    public class ACalOrderInfo
    {
        /// <summary>
        /// The string fields start as null, not as empty text, until a setter runs.
        /// </summary>
        private string _OrderNumber;
        private string _CustomerName;
        private string _CustomerAddress;
        private string _CustomerContacts;
        /// <summary>
        /// Zero until set, since int fields default to 0.
        /// </summary>
        private int _SampleCount;
        /// <summary>
        /// The fee is kept as text, so no numeric format or currency is enforced here.
        /// </summary>
        private string _CalFee;

        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNumber
        {
            set { _OrderNumber = value; }
            get { return _OrderNumber; }
        }
        /// <summary>
        /// 委托单位名称
        /// </summary>
        public string CustomerName
        {
            set { _CustomerName = value; }
            get { return _CustomerName; }
        }
        /// <summary>
        /// 客户地址
        /// </summary>
        public string CustomerAddress
        {
            set { _CustomerAddress = value; }
            get { return _CustomerAddress; }
        }
        /// <summary>
        /// 联系人
        /// </summary>
        public string CustomerContacts
        {
            set { _CustomerContacts = value; }
            get { return _CustomerContacts; }
        }
        /// <summary>
        /// 样品数量
        /// </summary>
        public int SampleCount
        {
            set { _SampleCount = value; }
            get { return _SampleCount; }
        }
        /// <summary>
        /// 检定费
        /// </summary>
        public string CalFee
        {
            set { _CalFee = value; }
            get { return _CalFee; }
        }
    }
}
