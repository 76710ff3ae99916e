/*
 * Holds one instrument model record as a bindable, binary-serializable object, and every settable
 * property raises change notification through SetPropertyValue. The stored values sit beside
 * NotMapped view properties that are derived from them. FieldModelType is parsed lazily from
 * ModelTypeID. FieldModelConfig is decoded lazily from the Base64 text in FieldModelConfigData.
 * Assigning a changed FieldModelConfig re-encodes it into FieldModelConfigData through
 * SetCalibrationSetting and GetSerializeString, so the text and the object match. Edits made
 * inside an existing FieldModelConfig object do not reach FieldModelConfigData until
 * SetCalibrationSetting is called again.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Media.Imaging;
using Cal2.Core.Interfaces;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    /// <summary>
    /// Marked Serializable so the runtime binary formatter accepts the whole object; every field
    /// except _DiagramPicture takes part.
    /// </summary>
    [Serializable]
   public class FieldModel:SimpleViewModel,ISequencedObject
    {
        #region base properties

        /// <summary>
        /// IsNew treats a null or empty ID as a new model, so clearing this value makes the model
        /// count as new again.
        /// </summary>
        private string _ID;
        /// <summary>
        /// 型号ID - 一旦分配不可修改（除非重新分配）
        /// </summary>
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }

        private string _Name;
        /// <summary>
        /// 型号名称
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;

            }
            set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

        private string _Description;
        public string Description
        {
            set
            {
                SetPropertyValue(ref _Description, value, () => Description);
            }
            get
            {
                return _Description;
            }
        }

        /// <summary>
        /// Kept in step with FieldModelType: that setter writes this ID, and that getter parses
        /// from it while no type is cached.
        /// </summary>
        private int? _ModelTypeID;
        /// <summary>
        /// 型号类别标识
        /// </summary>
        public int? ModelTypeID
        {
            set
            {
                SetPropertyValue(ref _ModelTypeID, value, () => ModelTypeID);
            }
            get
            {
                return _ModelTypeID;
            }
        }

        /// <summary>
        /// Base64 text of the binary-serialized FieldModelConfig. Assigning it directly does not
        /// refresh an already decoded _FieldModelConfig, which keeps its cached object.
        /// </summary>
        private string _FieldModelConfigData;
        /// <summary>
        /// 型号配置序列化串
        /// </summary>
        public string FieldModelConfigData
        {
            get
            {
                return _FieldModelConfigData;
            }
            set
            {
                SetPropertyValue(ref _FieldModelConfigData, value, () => FieldModelConfigData);
            }
        }

        private string _ResxName;
        /// <summary>
        /// ResX资源前缀
        /// </summary>
        public string ResxName
        {
            get
            {
                return _ResxName;
            }
            set
            {
                SetPropertyValue(ref _ResxName, value, () => ResxName);
            }
        }

        /// <summary>
        /// New instances start as custom models; only an explicit assignment marks one otherwise.
        /// </summary>
        private bool _IsCustom = true;
        /// <summary>
        /// 是否自定义型号
        /// </summary>
        public bool IsCustom
        {
            get
            {
                return _IsCustom;
            }
            set
            {
                SetPropertyValue(ref _IsCustom, value, () => IsCustom);
            }
        }

        private DateTime _CreateDate;
        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                SetPropertyValue(ref _CreateDate, value, () => CreateDate);
            }
        }

        private DateTime _UpdateDate;
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime UpdateDate 
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                SetPropertyValue(ref _UpdateDate, value, () => UpdateDate);
            }
        }

        private string _Operator;
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                SetPropertyValue(ref _Operator, value, () => Operator);
            }
        }

        #endregion

        #region view property

        /// <summary>
        /// 是否新建型号
        /// </summary>
        [NotMapped]
        public bool IsNew
        {
            get
            {
                // string.IsNullOrEmpty covers both a null and an empty ID.
                return string.IsNullOrEmpty(ID);
            }
        }

        public FieldModelType _FieldModelType;
        /// <summary>
        /// 带型号类别属性
        /// </summary>
        [NotMapped]
        public FieldModelType FieldModelType
        {
            get
            {
                // Parses only while the cached type is unknown and an ID exists. Once parsed, the
                // cache wins, so a later change to ModelTypeID alone does not update this value.
                if (_FieldModelType.IsUnknown()
                    && ModelTypeID.HasValue)
                    _FieldModelType = FieldModelType.Parse(ModelTypeID.Value);
                return _FieldModelType;
            }
            set
            {
                // ModelTypeID is updated and announced before the type itself, so by the time the
                // FieldModelType change is announced the two already agree.
                ModelTypeID = value.ID;
                SetPropertyValue(ref _FieldModelType, value, () => FieldModelType);
            }
        }


        private FieldModelConfig _FieldModelConfig;
        /// <summary>
        /// 型号配置参数
        /// </summary>
        [NotMapped]
        public FieldModelConfig FieldModelConfig
        {
            get
            {
                // Decodes on first read. Empty text, or a result that is not a FieldModelConfig,
                // falls back to a fresh default object, so no path of this getter returns null.
                if (_FieldModelConfig == null)
                {
                    // Text that is not valid Base64 makes Convert.FromBase64String throw, and that
                    // exception leaves this getter.
                    if (!string.IsNullOrEmpty(FieldModelConfigData))
                        _FieldModelConfig = SerializerFactory.BinaryDeserialize(typeof(FieldModelConfig),
                            Convert.FromBase64String(FieldModelConfigData)) as FieldModelConfig;
                    if (_FieldModelConfig == null)
                        _FieldModelConfig = new FieldModelConfig();
                }
                return _FieldModelConfig;
            }
            set
            {
               
                // Re-encoding runs only when SetPropertyValue returns true for the new value, so
                // the stored text follows each accepted assignment.
                if (SetPropertyValue(ref _FieldModelConfig, value, () => FieldModelConfig))
                {
                    SetCalibrationSetting();
                }
            }
        }

        /// <summary>
        /// Excluded from binary serialization because BitmapImage cannot be serialized, so a
        /// deserialized copy has no picture until one is assigned.
        /// </summary>
        [NonSerialized]
        private BitmapImage _DiagramPicture;
        /// <summary>
        /// 仪器图片（选中项）
        /// </summary>
        [NotMapped]
        public BitmapImage DiagramPicture
        {
            get
            {
                return _DiagramPicture;
            }
            set
            {
                SetPropertyValue(ref _DiagramPicture, value, () => DiagramPicture);
            }
        }

        private int _SequenceNumber;
        /// <summary>
        /// 序号
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        #endregion

        /// <summary>
        /// 存储校准配置
        /// </summary>
        public void SetCalibrationSetting()
        {
            if (FieldModelConfig == null)
            {
                FieldModelConfigData = null;
                return;
            }
            // Reads through the FieldModelConfig getter, which decodes or creates the object if
            // none is cached, then stores its Base64 text.
            FieldModelConfigData = GetSerializeString(FieldModelConfig);
        }

        /// <summary>
        /// 获取序列化字符串
        /// </summary>
        public string GetSerializeString(FieldModelConfig setting)
        {
            // A null setting gives an empty string rather than null.
            if (setting == null)
                return string.Empty;
            using (var serializerStream = SerializerFactory.BinarySerialize(setting))
            {
                // The serialized bytes become Base64 so they can be held in the string property
                // FieldModelConfigData, which the FieldModelConfig getter decodes again with
                // Convert.FromBase64String.
                return Convert.ToBase64String(serializerStream.GetBuffer());
            }
        }

        /// <summary>
        /// 重写的对象文本
        /// </summary>
        public override string ToString()
        {
            // Anything that formats the model as text shows its Name, which is null until a name
            // is set.
            return Name;
        }
    }
}
