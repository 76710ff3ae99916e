/*
 * Describes one measurable item: its numbering and sort position, data bits and decimals, a range
 * given as native-format minimum and maximum strings with a unit, and its classification and
 * instrument type. The only computed member is NickName, which builds a display label from the
 * classification and range. ToString returns that label, so the item appears by it wherever it is
 * shown as text.
 */
using Telveria.FW.Common;

namespace Telveria.FW.ApplicationData
{
    public class ItemData
    {
        #region Member variables

        private int _id;
        private int _appNumber;
        private ItemType _iType;
        private int _sortNumber;
        private string _itemName;
        private int _dataBits;
        private int _decimals;
        /// <summary>
        /// The range limits are kept as strings in native form. NickName inserts them as they are,
        /// with no number formatting or ordering check.
        /// </summary>
        private string _rangeMinimumNativeString;
        private string _rangeMaximumNativeString;
        private string _RangeUnit;
        private int _UnitIndex;
        private ItemClassificationEnum _itemClassification;
        private InstrumentTypeEnum _uutType;
        /// <summary>
        /// Stored only; neither NickName nor any other member here uses it.
        /// </summary>
        private string _numberDecimalSeparator;

        #endregion Member variables

        #region Properties

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }


        public int AppNumber
        {
            get
            {
                return _appNumber;
            }
            set
            {
                _appNumber = value;
            }
        }


        public ItemType IType
        {
            get
            {
                return _iType;
            }
            set
            {
                _iType = value;
            }
        }


        public int SortNumber
        {
            get
            {
                return _sortNumber;
            }
            set
            {
                _sortNumber = value;
            }
        }


        public string ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                _itemName = value;
            }
        }


        /// <summary>
        /// Rebuilt on every read from ItemClassification and the three range properties, so it
        /// follows later changes with no cached copy, and it has no setter. Example: minimum "0",
        /// maximum "100" and unit "kPa" give "(0~100)kPa" by default and "*(0~100)kPa" for Unknown.
        /// External ignores the range and returns the enum name "External". Null range strings
        /// format as empty, giving "(~)".
        /// </summary>
        public string NickName
        {
            get
            {
                string result = string.Empty;
                switch (ItemClassification)
                {
                    case ItemClassificationEnum.Unknown:
                        result = string.Format("*({0}~{1}){2}", RangeMinimumNativeString, RangeMaximumNativeString, RangeUnit);
                        break;
                    case ItemClassificationEnum.External:
                        result = ItemClassificationEnum.External.ToString();
                        break;
                    default:
                        result = string.Format("({0}~{1}){2}", RangeMinimumNativeString, RangeMaximumNativeString, RangeUnit);
                        break;
                }
                return result;
            }
        }


        public int DataBits
        {
            get
            {
                return _dataBits;
            }
            set
            {
                _dataBits = value;
            }
        }


        public int Decimals
        {
            get
            {
                return _decimals;
            }
            set
            {
                _decimals = value;
            }
        }


        public string RangeMinimumNativeString
        {
            get
            {
                return _rangeMinimumNativeString;
            }
            set
            {
                _rangeMinimumNativeString = value;
            }
        }


        public string RangeMaximumNativeString
        {
            get
            {
                return _rangeMaximumNativeString;
            }
            set
            {
                _rangeMaximumNativeString = value;
            }
        }


        public string RangeUnit
        {
            get
            {
                return _RangeUnit;
            }
            set
            {
                _RangeUnit = value;
            }
        }


        public int UnitIndex
        {
            get
            {
                return _UnitIndex;
            }
            set
            {
                _UnitIndex = value;
            }
        }


        public ItemClassificationEnum ItemClassification
        {
            get
            {
                return _itemClassification;
            }
            set
            {
                _itemClassification = value;
            }
        }


        public InstrumentTypeEnum UUTType
        {
            get
            {
                return _uutType;
            }
            set
            {
                _uutType = value;
            }
        }

        public string NumberDecimalSeparator
        {
            get
            {
                return _numberDecimalSeparator;
            }
            set
            {
                _numberDecimalSeparator = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the computed NickName. It is never null, because every branch yields either the
        /// enum name or the bracketed range text.
        /// </summary>
        public override string ToString()
        {
            return NickName;
        }

        #endregion Methods
    }
}
