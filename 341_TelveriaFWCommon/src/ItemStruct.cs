/*
 * Value type describing one item: its numbers, names, data width, decimals, value range with unit,
 * owning classification and instrument type, displayed through its nickname.
 */
namespace Telveria.FW.Common
{
    /// <summary>
    /// 激活的项目， 统一定义
    /// </summary>
    public struct ItemStruct
    {
        public int AppNumber;
        public ItemType IType;         //用于物理模块进行区分处理
        public int SortNumber;
        public string ItemName;
        public string NickName;
        public int DataBits;
        public int Decimals;
        public double RangeMinimum;
        public double RangeMaximum;
        public string RangeUnit;

        /// <summary>
        /// 标记是哪个模块的
        /// </summary>
        public ItemClassificationEnum ItemClassification;

        /// <summary>
        /// 被哪些校准调用
        /// </summary>
        public InstrumentTypeEnum UUTType;

        /// <summary>
        /// uutType is optional and defaults to InstrumentTypeEnum.None. No argument is checked, so
        /// a RangeMinimum above RangeMaximum, or a negative Decimals, is stored as given.
        /// </summary>
        public ItemStruct(int appNumber, ItemType iType, int sortNumber,
                                                string itemName, string nickName, int dataBits, int decimals,
                                                double rangeMinimum, double rangeMaximum, string rangeUnit,
                                                ItemClassificationEnum itemClassification, InstrumentTypeEnum uutType = InstrumentTypeEnum.None)
        {
            AppNumber = appNumber;
            IType = iType;
            SortNumber = sortNumber;
            ItemName = itemName;
            NickName = nickName;
            DataBits = dataBits;
            Decimals = decimals;
            RangeMinimum = rangeMinimum;
            RangeMaximum = rangeMaximum;
            RangeUnit = rangeUnit;
            ItemClassification = itemClassification;
            UUTType = uutType;
        }

        /// <summary>
        /// Returns NickName rather than ItemName, so list controls and string formatting show the
        /// nickname.
        /// </summary>
        public override string ToString()
        {
            return NickName;
        }
    };

}
