/*
 * Extends the UUT domain model with bindable fields for a device under test: sort order,
 * selection, completion, order numbers, input and output ranges, owner, and the Jishi submission
 * identifiers. A static constructor scans DUT's public properties once and keeps every
 * ExtendedFieldsPropertyAttribute found, each bound to its PropertyInfo. GetExtendedFieldsValue
 * turns those tagged properties into a compact JSON array of name, label and text objects.
 * SetExtendedFieldsValue parses such an array back onto the same properties, so both methods
 * depend on that one attribute list. Clone copies the object and then replaces the range and owner
 * references with their own copies.
 */
using Cal2.DomainModel;
using Cal2.Core.Interfaces;
using MimeZo.Utils;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;

using System;
using System.Collections.Generic;
using System.Linq;

namespace MimeZo.Dto
{
    /// <summary>
    /// DUT
    /// </summary>
    public class DUT : UUT, ICloneable, ISequencedObject
    {
        /// <summary>
        /// Written only by the static constructor; every DUT instance reads this same list, in the
        /// order the properties were found.
        /// </summary>
        private static List<ExtendedFieldsPropertyAttribute> _ExtendedFieldsAttributes;

        /// <summary>
        /// Keys of each object in the extended-fields JSON array; GetExtendedFieldsValue writes
        /// name, label and text, and SetExtendedFieldsValue reads name and text.
        /// </summary>
        public const string EXTENDED_FIELD_NAME = "name";

        public const string EXTENDED_FIELD_LABEL = "label";
        public const string EXTENDED_FIELD_TEXT = "text";
        public const string EXTENDED_FIELD_CELL_ADDRESS = "cellAddress";

        /// <summary>
        /// Runs once, before DUT is first used. Only public properties are scanned, so a non-public
        /// property carrying the attribute never takes part in the extended fields.
        /// </summary>
        static DUT()
        {
            _ExtendedFieldsAttributes = new List<ExtendedFieldsPropertyAttribute>();
            var properties = typeof(DUT).GetProperties();
            foreach (var pi in properties)
            {
                if (pi.IsDefined(typeof(ExtendedFieldsPropertyAttribute), true))
                {
                    var attributes = pi.GetCustomAttributes(typeof(ExtendedFieldsPropertyAttribute), true);
                    foreach (ExtendedFieldsPropertyAttribute a in attributes)
                    {
                        // Keeping the PropertyInfo on the attribute instance stored in the list
                        // lets both extended-field methods read and write the property later
                        // without another reflection lookup.
                        a.PropertyInfo = pi;

                        _ExtendedFieldsAttributes.Add(a);
                    }
                }
            }
        }

        /// <summary>
        /// Goes through the IsSelected setter, so a change for IsSelected is raised during
        /// construction as well.
        /// </summary>
        public DUT()
        {
            this.IsSelected = false;
        }

        /// <summary>
        /// Returns object to satisfy ICloneable; callers cast the result back to DUT.
        /// </summary>
        public object Clone()
        {
            // CloneObject gives a shallow copy, so the reference members below are cloned again to
            // avoid sharing them with the source. A null InputRange, OutPutRange or Owner stays
            // null in the copy.
            var newDUT = this.CloneObject() as DUT;
            //深度克隆
            newDUT.InputRange = InputRange?.CloneObject() as Range;
            newDUT.OutPutRange = OutPutRange?.CloneObject() as Range;
            newDUT.Owner = Owner?.CloneObject() as InstrumentOwner;

            return newDUT;
        }

        /// <summary>
        /// 获取扩展字段的Json字符串
        /// </summary>
        public string GetExtendedFieldsValue()
        {
            // Builds one object per registered attribute, in list order. Text is the property
            // value's ToString, or null when the property is null, which is written as JSON null.
            // Example: ExtendedEnvironmentTemperature holding "23.5" gives an entry whose text is
            // "23.5". A null entry is later skipped by SetExtendedFieldsValue, so null values
            // never overwrite anything on the way back.
            var extendedFields = new Newtonsoft.Json.Linq.JArray();
            foreach (var propertyAttribute in _ExtendedFieldsAttributes)
            {
                var attributeJson = new Newtonsoft.Json.Linq.JObject();
                attributeJson[EXTENDED_FIELD_NAME] = propertyAttribute.Name;
                attributeJson[EXTENDED_FIELD_LABEL] = propertyAttribute.Label;
                attributeJson[EXTENDED_FIELD_TEXT] = propertyAttribute.PropertyInfo?.GetValue(this, null)?.ToString();

                extendedFields.Add(attributeJson);
            }

            // Formatting.None with no converters yields a single-line string; DUTDtoConverter
            // stores this string as ExtendFieldsString.
            return extendedFields.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[] { });
        }

        /// <summary>
        /// 将扩展字段的的值解析到对应的扩展字段属性
        /// </summary>
        /// <param name="extendedFieldsValue"></param>
        public void SetExtendedFieldsValue(string extendedFieldsValue)
        {
            // The input must be a JSON array of objects. Only JsonReaderException is caught, which
            // covers malformed text and text that is not an array; those inputs leave the
            // remaining properties untouched. An array element that is not an object fails the
            // cast in the foreach. Errors from ChangeType or SetValue are not caught here either.
            // In every failing case, properties already set by earlier entries keep their new
            // values.
            try
            {
                // Null or empty input leaves all properties unchanged.
                if (string.IsNullOrEmpty(extendedFieldsValue))
                {
                    return;
                }
                var extendedFields = Newtonsoft.Json.Linq.JArray.Parse(extendedFieldsValue);
                foreach (Newtonsoft.Json.Linq.JObject attributeJsonToken in extendedFields)
                {
                    var valueToken = attributeJsonToken.SelectToken(EXTENDED_FIELD_TEXT);
                    // Entries without a text key, or with JSON null text, are skipped, so the
                    // property keeps its current value instead of being cleared.
                    if (valueToken == null || valueToken.Type == Newtonsoft.Json.Linq.JTokenType.Null)
                    {
                        continue;
                    }

                    var attributeName = attributeJsonToken.SelectToken(EXTENDED_FIELD_NAME)?.ToString();
                    // Names are matched against attribute Name with an exact, case-sensitive
                    // comparison. Names with no registered attribute are ignored. If the array
                    // repeats a name, the later entry is applied last and wins.
                    var propertyAttribute = _ExtendedFieldsAttributes.FirstOrDefault(a => a.Name == attributeName);
                    if (propertyAttribute != null)
                    {
                        // A JValue's ToString gives its raw value without quotes, so text "23.5"
                        // becomes the string 23.5. The string is then converted to the property's
                        // declared type before it is assigned.
                        var propertyValue = valueToken.ToString();
                        var propertyType = propertyAttribute.PropertyInfo.PropertyType;
                        var typedValue = propertyValue.ChangeType(propertyType);
                        propertyAttribute.PropertyInfo.SetValue(this, typedValue, null);
                    }
                }
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {

            }
        }

        /// <summary>
        /// 排序编号
        /// </summary>
        public int? SortNumber
        {
            get { return _SortNumber; }
            set
            {
                this.SetPropertyValue(ref _SortNumber, value, () => this.SortNumber);
            }
        }
        private int? _SortNumber;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Assigns the value and raises the change every time, even when the value is
                // unchanged.
                _IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        private bool _IsSelected;


        /// <summary>
        /// 是否完成任务
        /// </summary>
        public bool? IsCompleted
        {
            get {return _IsCompleted;}
            set
            {
                // Like IsSelected, this raises the change on every assignment.
                _IsCompleted = value;
                this.RaisePropertyChanged(()=> this.IsCompleted);
            }
        }
        private bool? _IsCompleted;



        /// <summary>
        /// 复制次数,如果为空为重新录此设备（非复制）
        /// </summary>
        public int? CopyCount
        {
            get { return _CopyCount; }
            set
            {
                this.SetPropertyValue(ref _CopyCount, value, () => this.CopyCount);
            }
        }
        private int? _CopyCount;

        /// <summary>
        /// 导出的委托书编号（十六进制使用'-'进行分组）
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set
            {
                this.SetPropertyValue(ref _ID, value, () => this.ID);
            }
        }
        private string _ID;

        /// <summary>
        /// 委托书编号
        /// </summary>
        public string OrderNo
        {
            get { return _OrderNo; }
            set
            {
                this.SetPropertyValue(ref _OrderNo, value, () => this.OrderNo);
            }
        }
        private string _OrderNo;

        /// <summary>
        /// 生产厂家
        /// </summary>
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                this.SetPropertyValue(ref _Manufacturer, value, () => this.Manufacturer);
            }
        }
        private string _Manufacturer;

        /// <summary>
        /// 接收时间
        /// </summary>
        public DateTime? ReceivedDate
        {
            get { return _ReceivedDate; }
            set
            {
                this.SetPropertyValue(ref _ReceivedDate, value, () => this.ReceivedDate);
            }
        }
        private DateTime? _ReceivedDate;

        /// <summary>
        /// 输入量程
        /// </summary>
        public Range InputRange
        {
            get
            {
                return _InputRange;
            }
            set
            {
                // Null is ignored, so the range can be replaced through this property but not
                // cleared. In Clone, a null source range therefore leaves the copy's field as it
                // was copied.
                if (value != null)
                {
                    this.SetPropertyValue(ref _InputRange, value, () => this.InputRange);
                }
            }
        }
        private Range _InputRange;

        /// <summary>
        /// 输出量程
        /// </summary>
        public Range OutPutRange
        {
            get
            {
                return _OutPutRange;
            }
            set
            {
                // Same null rule as InputRange.
                if (value != null)
                {
                    this.SetPropertyValue(ref _OutPutRange, value, () => this.OutPutRange);
                }
            }
        }
        private Range _OutPutRange;

        /// <summary>
        /// 校准值
        /// </summary>
        public double AccurateValue
        {
            get { return _AccurateValue; }
            set
            {
                this.SetPropertyValue(ref _AccurateValue, value, () => this.AccurateValue);
            }
        }
        private double _AccurateValue;

        public InstrumentOwner Owner
        {
            get { return _Owner; }
            set
            {
                this.SetPropertyValue(ref _Owner, value, () => this.Owner);
            }
        }
        private InstrumentOwner _Owner;

        /// <summary>
        /// The new modifier hides a base member named Instrument. Code that holds the object as UUT
        /// reaches the base member, not this property.
        /// </summary>
        public new Instrument Instrument { get; set; }

        #region 计时任务

        /// <summary>
        /// 计时委托单编号，提交给计时
        /// </summary>
        public string JishiOrderNo
        {
            get { return _JishiOrderNo; }
            set
            {
                SetPropertyValue(ref _JishiOrderNo, value, () => JishiOrderNo);
            }
        }
        private string _JishiOrderNo;

        /// <summary>
        /// 计时登记编号，委托书里可以看到
        /// </summary>
        public string JishiRegistrationNoSampleNo
        {
            get { return _JishiRegistrationNoSampleNo; }
            set
            {
                SetPropertyValue(ref _JishiRegistrationNoSampleNo, value, () => JishiRegistrationNoSampleNo);
            }
        }
        private string _JishiRegistrationNoSampleNo;

        /// <summary>
        /// 计时OrderSingleNo，提交给计时时才有值
        /// </summary>
        public string JishiOrderSingleNo
        {
            get { return _JishiOrderSingleNo; }
            set
            {
                SetPropertyValue(ref _JishiOrderSingleNo, value, () => JishiOrderSingleNo);
            }
        }
        private string _JishiOrderSingleNo;

        /// <summary>
        /// 计时SN，提交给计时时才有值
        /// </summary>
        public string JishiSN
        {
            get { return _JishiSN; }
            set
            {
                SetPropertyValue(ref _JishiSN, value, () => JishiSN);
            }
        }
        private string _JishiSN;

        /// <summary>
        /// 计时检定类型，提交给计时时才有值（新增，核销，合格证明等）
        /// </summary>
        public string JishiCheckType
        {
            get { return _JishiCheckType; }
            set
            {
                SetPropertyValue(ref _JishiCheckType, value, () => JishiCheckType);
            }
        }
        private string _JishiCheckType;

        #endregion

        #region ExtendedAttributes 扩展属性

        /// <summary>
        /// Every property tagged like this is collected by the static constructor and takes part in
        /// both extended-field methods. Changing the attribute arguments can change the name that
        /// stored JSON is matched against. All tagged properties here are strings, so ChangeType in
        /// SetExtendedFieldsValue always targets string.
        /// </summary>
        [ExtendedFieldsProperty("BusinessType", "服务类型")]
        public string ExtendedBusinessType
        {
            get { return _ExtendedBusinessType; }
            set
            {
                SetPropertyValue(ref _ExtendedBusinessType, value, () => ExtendedBusinessType);
            }
        }
        private string _ExtendedBusinessType;

        [ExtendedFieldsProperty("EnvironmentTemperature", "环境温度")]
        public string ExtendedEnvironmentTemperature
        {
            get { return _ExtendedEnvironmentTemperature; }
            set
            {
                SetPropertyValue(ref _ExtendedEnvironmentTemperature, value, () => ExtendedEnvironmentTemperature);
            }
        }
        private string _ExtendedEnvironmentTemperature;

        [ExtendedFieldsProperty("EnvironmentHumidity", "环境湿度")]
        public string ExtendedEnvironmentHumidity
        {
            get { return _ExtendedEnvironmentHumidity; }
            set
            {
                SetPropertyValue(ref _ExtendedEnvironmentHumidity, value, () => ExtendedEnvironmentHumidity);
            }
        }
        private string _ExtendedEnvironmentHumidity;


        [ExtendedFieldsProperty("Verifier", "检定员")]
        public string ExtendedVerifier
        {
            get { return _ExtendedVerifier; }
            set
            {
                SetPropertyValue(ref _ExtendedVerifier, value, () => ExtendedVerifier);
            }
        }
        private string _ExtendedVerifier;


        [ExtendedFieldsProperty("Auditor", "核验员")]
        public string ExtendedAuditor
        {
            get { return _ExtendedAuditor; }
            set
            {
                SetPropertyValue(ref _ExtendedAuditor, value, () => ExtendedAuditor);
            }
        }
        private string _ExtendedAuditor;

        /// <summary>
        /// 已出记录
        /// </summary>
        [ExtendedFieldsProperty("recordState", "已出记录")]
        public string ExtendedRecordState
        {
            get { return _ExtendedRecordState; }
            set
            {
                SetPropertyValue(ref _ExtendedRecordState, value, () => ExtendedRecordState);
            }
        }
        private string _ExtendedRecordState;

        /// <summary>
        /// 已出证书
        /// </summary>
        [ExtendedFieldsProperty("certificateFlag", "已出证书")]
        public string ExtendedCertificateFlag
        {
            get { return _ExtendedCertificateFlag; }
            set
            {
                SetPropertyValue(ref _ExtendedCertificateFlag, value, () => ExtendedCertificateFlag);
            }
        }
        private string _ExtendedCertificateFlag;

        /// <summary>
        /// 已完成
        /// </summary>
        [ExtendedFieldsProperty("finishFlag", "已完成")]
        public string ExtendedFinishFlag
        {
            get { return _ExtendedFinishFlag; }
            set
            {
                SetPropertyValue(ref _ExtendedFinishFlag, value, () => ExtendedFinishFlag);
            }
        }
        private string _ExtendedFinishFlag;

        #endregion
    }
}
