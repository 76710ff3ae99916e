
/*
 * Pairs an instrument type with the entry point given for it in a component config. Both are fixed
 * at construction and read-only afterwards. TDAPComponentHelper uses the pair to filter components
 * and to pick the type to create.
 */
namespace Cal2.DomainModel.TestConfiguration
{
    public class EmbeddedComponent
    {
        #region 字段

        /// <summary>
        /// 支持的仪器类型
        /// </summary>
        private TdapInstrumentType _InstrumentType;

        /// <summary>
        /// 内嵌点
        /// </summary>
        private string _EntryPoint;
        #endregion

        #region 属性

        public TdapInstrumentType InstrumentType
        {
            get { return _InstrumentType; }
        }

        public string EntryPoint
        {
            get { return _EntryPoint; }
        }
        #endregion

        #region 构造函数

        public EmbeddedComponent(string type, string entryPoint)
        {
            _EntryPoint = entryPoint;
            _InstrumentType = TdapInstrumentType.InstrumentTypeUnknown;
            if (!string.IsNullOrEmpty(type))
            {
                TdapInstrumentType instrumentType;
                // Enum.TryParse is case-sensitive and also accepts numeric strings; text that
                // fails to parse leaves InstrumentTypeUnknown in place.
                if (System.Enum.TryParse(type, out instrumentType))
                {
                    _InstrumentType = instrumentType;
                }
            }
        }
        #endregion
    }
}
