/*
 * Rewrites the registered string properties of Source so that each value begins with the sign
 * chosen by a NumericalSymbolType. Any leading '+', '-' or '±' is stripped first, and then the
 * requested sign is prepended. Only the symbol type's ID is serialized. The SymbolType object is
 * rebuilt from that ID on read, or taken from GlobalParam when the ID does not parse. CanProcess
 * reports Enabled, ProcessIfIsAvailable runs the rewrite when IsAvailable is true, and Process
 * applies the current SymbolType to every registered property.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.TestConfiguration;
using System.Reflection;


namespace Cal2.DomainModel.Utils.TestData
{
    [Serializable]
    public class NumericWithSymbolHandler : PropertyProcessHandler
    {
        /// <summary>
        /// This ID is the only symbol state that survives serialization. The SymbolType getter
        /// rebuilds the object from it.
        /// </summary>
        private string _SymbolTypeID;

        [NonSerialized]
        private NumericalSymbolType _SymbolType;

        [NonSerialized]
        private bool _IsAvailable;

        [NonSerialized]
        private bool _Enabled;

        private static readonly char[] SYMBOL_CHARS = new char[] { PLUS_CHAR, MINUS_CHAR, PLUS_MINUS_CHAR };
        private const char PLUS_MINUS_CHAR = '±';
        private const char PLUS_CHAR = '+';
        private const char MINUS_CHAR = '-';

        public NumericalSymbolType SymbolType
        {
            get 
            {
                NumericalSymbolType currentType = _SymbolType;
                // A field still at its default means no type has been resolved yet. A successful
                // parse of the ID is cached in the field. On failure, the GlobalParam setting is
                // returned without caching, so it is read again on every access until a set or a
                // parse succeeds.
                if (currentType.Equals(default(NumericalSymbolType)))
                {
                    NumericalSymbolType symbolType = default(NumericalSymbolType);
                    if (NumericalSymbolType.TryParseByID(_SymbolTypeID, out symbolType))
                    {
                        _SymbolType = symbolType;
                    }
                    else
                    {
                        symbolType = GlobalParam.Instance.SetIndicationErrorNumericalSymbolType;
                    }
                    currentType = symbolType;
                }

                return currentType;
            }
            set 
            {
                // Recording the ID keeps the choice across serialization, since _SymbolType itself
                // is not serialized.
                if (SetPropertyValue<NumericalSymbolType>(ref _SymbolType, value, () => SymbolType))
                {
                    _SymbolTypeID = value.ID;
                }
            }
        }

        public bool IsAvailable
        {
            get { return _IsAvailable; }
            set { SetPropertyValue<bool>(ref _IsAvailable, value, () => IsAvailable); }
        }
        
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (SetPropertyValue<bool>(ref _Enabled, value, () => Enabled))
                {
                    // 如果没有启用NumericalSymbol,则把SymbolType属性置为默认值
                    if (!value)
                    {
                        // Clearing both the field and the ID makes the next SymbolType read run
                        // TryParseByID again, this time with a null ID.
                        _SymbolType = default(NumericalSymbolType);
                        _SymbolTypeID = null;
                    }
                }
            }
        }

        /// <summary>
        /// 如果IsAvailable属性为true,则自动把符号转换后的Numeric值赋值给绑定属性
        /// </summary>
        public void ProcessIfIsAvailable()
        {
            // This checks only IsAvailable, not Enabled or CanProcess. A disabled handler is still
            // applied here.
            if (IsAvailable)
            {
                Process(null);
            }
        }

        public override bool CanProcess(object parameter)
        {
            return Enabled;
        }

        public override void Process(object parameter)
        {
            // Going through the SymbolType getter means an unresolved type falls back to the
            // GlobalParam setting.
            NumericalSymbolType symbolType = this.SymbolType;
            UpdatePropertyValuesWithSymbolType(symbolType);
        }

        private void UpdatePropertyValuesWithSymbolType(NumericalSymbolType numericalSymbolType)
        {
            foreach (KeyValuePair<string, PropertyInfo> pf in this.PropertyInfos)
            {
                PropertyInfo propertyInfo = pf.Value;
                object origValue = GetPropertyValue(propertyInfo);
                // 如果不是string类型以外的immutable,则此处扩展
                // string类型正好为immutable
                string inputNumericString = (string)origValue;
                string resultString = ApplySymbolType(numericalSymbolType, inputNumericString);

                SetPropertyValue(propertyInfo, resultString);
            }
        }

        /// <summary>
        /// Only leading sign characters are removed, and all of them at once. For example, "-1.5"
        /// with WithPlusMinusSign becomes "±1.5", and "+-2" with WithNoSign becomes "2". Null or
        /// empty input is returned unchanged, and a type matching none of the four IDs leaves the
        /// input untouched, sign included.
        /// </summary>
        public static string ApplySymbolType(NumericalSymbolType numericalSymbolType, string inputNumericString)
        {
            string resultString = inputNumericString;
            if (!string.IsNullOrEmpty(inputNumericString))
            {
                string withOutSymbolValue = inputNumericString.TrimStart(SYMBOL_CHARS);
                if (numericalSymbolType.ID == NumericalSymbolType.WithPlusMinusSign.ID)
                {
                    resultString = PLUS_MINUS_CHAR + withOutSymbolValue;
                }
                else if (numericalSymbolType.ID == NumericalSymbolType.WithPlusSign.ID)
                {
                    resultString = PLUS_CHAR + withOutSymbolValue;
                }
                else if (numericalSymbolType.ID == NumericalSymbolType.WithMinusSign.ID)
                {
                    resultString = MINUS_CHAR + withOutSymbolValue;
                }
                else if (numericalSymbolType.ID == NumericalSymbolType.WithNoSign.ID)
                {
                    resultString = withOutSymbolValue;
                }
                else
                {
                    // Or not specify numerical symbol, do nothing
                }
            }

            return resultString;
        }
    }
}
