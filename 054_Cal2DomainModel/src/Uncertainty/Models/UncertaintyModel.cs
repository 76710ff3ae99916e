/*
 * Holds one uncertainty model as a change-notifying, binary-serializable record. Plain stored
 * properties (IDs, names, dates, unit string, inclusion factor, computing method) sit beside
 * [NotMapped] views that are derived from them. The component collection and the unit info are
 * kept both as live objects and as byte arrays from SerializerFactory. Replacing Components or
 * UncertaintyUnitInfo through their setters re-serializes into ComponentsBytes or UnitBytes. The
 * unit object is deserialized lazily from UnitBytes, UUTType is resolved lazily from UUTTypeID,
 * and CalItemType is rebuilt from ComputingMethod on every read. LoadInfo restores a whole model
 * from bytes.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using Cal2.Util;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Uncertainty.Models
{
    /// <summary>
    /// 不确定度模型
    /// </summary>
    [Serializable]
    public class UncertaintyModel : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Starts as true, so a newly constructed model counts as custom until IsCustom is set to
        /// false.
        /// </summary>
        private bool _IsCustom=true;

        private string _ID;
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue<string>(ref _ID, value, () => this.ID); }
        }

        private string _Name;
       
        public string Name
        {
            get {return _Name;}
             set {SetPropertyValue<string>(ref _Name, value, () => this.Name); }
        }

        private string _ResxName;
        public string ResxName
        {
            get {return _ResxName;}
             set {SetPropertyValue<string>(ref _ResxName, value, () => this.ResxName); }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue<string>(ref _Description, value, () => this.Description); }
        }



        private int _UUTTypeID;
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue<int>(ref _UUTTypeID, value, () => this.UUTTypeID); }
        }

        public bool IsCustom
        {
            get { return _IsCustom; }
            set
            {
                SetPropertyValue<bool>(ref _IsCustom, value, () => IsCustom);
            }
        }
     
        private bool _IsDefault;
        public bool IsDefault
        {
            get { return _IsDefault; }
            set
            {
                SetPropertyValue<bool>(ref _IsDefault, value, () => this.IsDefault);
            }
        }

        private string _UnitUnitString;  //单位
        public string UnitString
        {
            get { return _UnitUnitString; }
            set { SetPropertyValue<string>(ref _UnitUnitString, value, () => this.UnitString); }
        }

        /// <summary>
        /// Defaults to 2 for every new model.
        /// </summary>
        private double _InclusionFactor = 2;
        public double InclusionFactor
        {
            get { return _InclusionFactor; }
            set { SetPropertyValue<double>(ref _InclusionFactor, value, () => this.InclusionFactor); }
        }
      
        private string _ComputingMethod; // 计算方法，用CalibrationItemName存储
        /// <summary>
        /// CalItemType reads and writes through this string. An empty value is read back as
        /// IndicationError.
        /// </summary>
        public string ComputingMethod
        {
            get { return _ComputingMethod; }
            set { SetPropertyValue<string>(ref _ComputingMethod, value, () => this.ComputingMethod); }
        }

        // 因为Silverlight不支持XmlSerialize，所以用Bytes反倒成为唯一解
        private byte[] _ComponentsBytes;
        /// <summary>
        /// This is the stored form of Components. It is refreshed only when the Components setter
        /// reports a change or SetComponentDatasString is called. Adding to or removing from the
        /// existing collection does not go through the setter, so call SetComponentDatasString
        /// after such edits.
        /// </summary>
        public byte[] ComponentsBytes
        {
            get { return _ComponentsBytes; }
            set { SetPropertyValue<byte[]>(ref _ComponentsBytes, value, () => this.ComponentsBytes); }
        }


        private byte[] _UnitBytes;  //单位的Bytes数组
        /// <summary>
        /// UncertaintyUnitInfo reads these bytes only while its cached object is still null. Bytes
        /// assigned after the first read are ignored until the cache is replaced through the
        /// setter.
        /// </summary>
        public byte[] UnitBytes
        {
            get { return _UnitBytes; }
            set { SetPropertyValue<byte[]>(ref _UnitBytes, value, () => this.UnitBytes); }
        }
   

        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue<DateTime>(ref _CreateDate, value, () =>this.CreateDate); }
        }

        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue<DateTime>(ref _UpdateDate, value, () => this.UpdateDate); }
        }

        private string _Operator;
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue<string>(ref _Operator, value, () => this.Operator); }
        }

        private string _UUTConfigurationID;
        public string UUTConfigurationID
        {
          get { return _UUTConfigurationID; }
          set { SetPropertyValue<string>(ref _UUTConfigurationID, value, () => this.UUTConfigurationID); }
        }
        public string ComponentIDList
        {
            get { return _ComponentIDList; }
            // This setter passes the property name as a string instead of an expression, so
            // renaming the property needs this literal changed too.
            set { SetPropertyValue(ref _ComponentIDList, value , "ComponentIDList"); }
        }

        /// <summary>
        /// This is the ordering slot expected by ISequencedObject. It is kept out of the data
        /// mapping.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, () => this.SequenceNumber); }
        }

        private string _ComponentIDList;
        private ObservableCollection<UncertaintyComponent> _Components;
        private UnitInfo _UncertaintyUnitType;
        private int _SequenceNumber;


        [NotMapped]
        public ObservableCollection<UncertaintyComponent> Components 
        {
            get 
            {
                // Creating an empty collection on first read means callers never get null from
                // this getter. That empty collection is not written to ComponentsBytes until
                // SetComponentDatasString runs.
                if (_Components == null)
                {
                    _Components = new ObservableCollection<UncertaintyComponent>();      
                }
                return _Components; 
            }
            set
            {
                // The bytes are rebuilt only when SetPropertyValue reports a change. Assigning the
                // same collection instance again leaves ComponentsBytes as it was.
                if (SetPropertyValue<ObservableCollection<UncertaintyComponent>>(ref _Components, value, () => this.Components))
                {
                    SetComponentDatasString(); // 同时把ComponentsBytes也进行序列化
                }
            }
        }


        [NotMapped]
        public UnitInfo UncertaintyUnitInfo
        {
            get 
            {
                // Deserialization is tried once. When there are no bytes, or the result is not a
                // UnitInfo, a new UnitInfo is used instead, so the getter never returns null.
                if (_UncertaintyUnitType==null)
                {
                   if (this.UnitBytes != null)
                    {
                        _UncertaintyUnitType = SerializerFactory.BinaryDeserialize(typeof(UnitInfo), this.UnitBytes) as UnitInfo;
                    }
                   if (_UncertaintyUnitType == null) _UncertaintyUnitType = new UnitInfo();
                }
               


                return _UncertaintyUnitType; 
            }
            set
            {
                // On a change, two stored copies are refreshed: UnitString gets value.ToString(),
                // and UnitBytes gets the serialized unit.
                if (SetPropertyValue<UnitInfo>(ref _UncertaintyUnitType, value, () => this.UncertaintyUnitInfo))
                {
                    this.UnitString = value.ToString();
                    SetUncertaintyUnitString(); // 同时把UnitBytes也进行序列化
                }
            }
        }

        private Cal2.Wpf.ModuleBase.UUTType _UUTType;
        [NotMapped]
        public Cal2.Wpf.ModuleBase.UUTType UUTType
        {
            get 
            {
                // The UUTType is looked up from UUTTypeID only on the first read. Setting
                // UUTTypeID directly afterwards does not clear this cached object.
                if (_UUTType == null)
                {
                    _UUTType = UUTTypeHelper.GetUUTType(this.UUTTypeID);
                }
               
                return _UUTType; 
            }
            set 
            {
                if (SetPropertyValue<Cal2.Wpf.ModuleBase.UUTType>(ref _UUTType, value, () => this.UUTType))
                {
                    // Assigning null clears the cached UUTType but keeps the previous UUTTypeID.
                    // The next read therefore resolves that old ID again.
                    if (value != null)
                    {
                        this.UUTTypeID = value.UUTTypeID;
                    }
                }
               
            }
        }

        private UncertaintyCalibrationItemType _CalItemType;
        [NotMapped]
        public UncertaintyCalibrationItemType CalItemType
        {
            get
            {
                // The field is recomputed on every get, so ComputingMethod is the real source. For
                // example, a null or empty ComputingMethod always gives IndicationError, whatever
                // was last assigned.
                if (string.IsNullOrEmpty(ComputingMethod))
                    _CalItemType = UncertaintyCalibrationItemType.IndicationError;
                else
                    _CalItemType = UncertaintyCalibrationItemType.Parse(ComputingMethod);

                return _CalItemType; 
            }
            set
            {
                // ComputingMethod is written first because the getter ignores _CalItemType and
                // rebuilds it from that string.
                this.ComputingMethod = value.TypeName;
                SetPropertyValue<UncertaintyCalibrationItemType>(ref _CalItemType, value, () => this.CalItemType);
            }
        }
       
 
        [NotMapped]
        public string CalItemName
        {
            // This follows CalItemType, so it changes whenever ComputingMethod changes.
            get { return CalItemType.Description; }
        }

        private string _SettingName;
        [NotMapped]
        public string SettingName
        {
            get { return _SettingName; }
            set { SetPropertyValue<string>(ref _SettingName, value, () => this.SettingName); }
        }

        private bool _IsSettingEnabled;
        [NotMapped]
        public bool IsSettingEnabled
        {
            get { return _IsSettingEnabled; }
            set { SetPropertyValue<bool>(ref _IsSettingEnabled, value, () => this.IsSettingEnabled); }
        }

        private string _Tag1;
        [NotMapped]
        public string Tag1
        {
            get { return _Tag1; }
            set { SetPropertyValue<string>(ref _Tag1, value, () => this.Tag1); }
        }

        private string _Tag2;
        [NotMapped]
        public string Tag2
        {
            get { return _Tag2; }
            set { SetPropertyValue<string>(ref _Tag2, value, () => this.Tag2); }
        }


        #region Methods

        /// <summary>
        /// All defaults come from the field initializers: IsCustom is true and InclusionFactor is
        /// 2.
        /// </summary>
        public UncertaintyModel()
        {

        }

        public void SetComponentDatasString()
        {
            if (this.Components == null && this.Components.Count > 0)
            {
                this.ComponentsBytes = null;
            }

            // Serializes whatever the Components getter returns. With no collection set, the
            // getter creates an empty one, so the bytes of an empty collection are stored rather
            // than null.
            this.ComponentsBytes = GetSerializeString(this.Components);
        }

        public void SetUncertaintyUnitString()
        {
            if (this.UncertaintyUnitInfo == null)
            {
                this.UnitBytes = null;
            }

            // Serializes through the UncertaintyUnitInfo getter. With no unit set, this stores the
            // bytes of a freshly created UnitInfo.
            using (MemoryStream stream = SerializerFactory.BinarySerialize(this.UncertaintyUnitInfo))
            {
                this.UnitBytes = stream.GetBuffer();
            }
        }

        /// <summary>
        /// Returns null for a null collection. Otherwise it returns the bytes of the stream
        /// produced by SerializerFactory.BinarySerialize.
        /// </summary>
        public byte[] GetSerializeString(ObservableCollection<UncertaintyComponent> setting)
        {
            if (setting != null)
            {
                using (MemoryStream stream = SerializerFactory.BinarySerialize(setting))
                {
                    return stream.GetBuffer();
                }
            }

            return null;
        }

 

        /// <summary>
        /// The 'as' cast makes this return null when the bytes deserialize to something other than
        /// an UncertaintyModel.
        /// </summary>
        public static UncertaintyModel LoadInfo(byte[] bytes)
        {
            return SerializerFactory.BinaryDeserialize(typeof(UncertaintyModel), bytes) as UncertaintyModel;
        }
        #endregion
    }

}
