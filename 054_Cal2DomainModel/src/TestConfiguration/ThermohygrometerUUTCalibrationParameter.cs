/*
 * Stores one named parameter set for a UUT type and configuration. The settings themselves are
 * kept in ParameterData as a Base64 string of a binary-serialized
 * ThermohygrometerCalibrationParameter. Parameter decodes that string lazily and caches the
 * object, and assigning Parameter writes it back through SetParameterData and GetParameterData.
 * CurrentUUTType and CurrentUUTConfiguration are unmapped helpers that copy their identifiers into
 * UUTClassID, UUTTypeID and UUTConfigurationID. Every stored field goes through SetPropertyValue.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;
using Cal2.Core.Interfaces;
using Newtonsoft.Json;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public class ThermohygrometerUUTCalibrationParameter : SimpleViewModel, ISequencedObject
    {
        #region 属性
        private string _ParameterID;
        public string ParameterID
        {
            get { return _ParameterID; }
            set { SetPropertyValue(ref _ParameterID, value, "ParameterID"); }
        }
        private int _UUTClassID;
        /// <summary>
        /// 表传感器类型
        /// </summary>
        public int UUTClassID
        {
            get { return _UUTClassID; }
            set { SetPropertyValue(ref _UUTClassID, value, "UUTClassID"); }
        }
        private int _UUTTypeID;
        /// <summary>
        /// 表传感器类型
        /// </summary>
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue(ref _UUTTypeID, value, "UUTTypeID"); }
        }
        private string _UUTConfigurationID;
        /// <summary>
        /// 该参数对应的被检设备
        /// </summary>
        public string UUTConfigurationID
        {
            get { return _UUTConfigurationID; }
            set { SetPropertyValue(ref _UUTConfigurationID, value, "UUTConfigurationID"); }
        }
        private string _Name;
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }
        private string _Description;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, "Description"); }
        }
        private string _ParameterData;
        /// <summary>
        /// 参数值
        /// </summary>
        public string ParameterData
        {
            get { return _ParameterData; }
            set { SetPropertyValue(ref _ParameterData, value, "ParameterData"); }
        }
        private string _ResxName;
        /// <summary>
        /// 本地化名称
        /// </summary>
        public string ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue(ref _ResxName, value, "ResxName"); }
        }
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, "CreateDate"); }
        }
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, "UpdateDate"); }
        }
        private string _Operator;
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, "Operator"); }
        }
        private bool _IsCustom = true;
        /// <summary>
        /// 是否是自定义配置
        /// </summary>
        public bool IsCustom
        {
            get { return _IsCustom; }
            set { SetPropertyValue(ref _IsCustom, value, "IsCustom"); }
        }
        private bool _IsDefault = false;
        /// <summary>
        /// 当选項勾选时，該校准设备参数默认为打开校准项
        /// </summary>
        public bool IsDefault
        {
            get { return _IsDefault; }
            set { SetPropertyValue(ref _IsDefault, value, "IsDefault"); }
        }
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        #endregion
        #region 自定义属性
        /// <summary>
        /// 是否是新增的记录
        /// </summary>
        [NotMapped]
        public bool IsNew
        {
            // True while ParameterID is null or empty, so a record counts as new until an ID is
            // assigned.
            get { return string.IsNullOrEmpty(ParameterID); }
        }
        /// <summary>
        /// 表传感器类型
        /// </summary>
        [NotMapped]
        public Cal2.Wpf.ModuleBase.UUTType CurrentUUTType
        { 
            get 
            {
                // Looked up from UUTTypeID on every read with nothing cached, so setting UUTTypeID
                // directly changes what this returns. No CurrentUUTType change is raised in that
                // case.
                return Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(this.UUTTypeID); 
            }
            set
            {
                // A null value or an unchanged UUTTypeID is ignored. Otherwise the class and type
                // IDs are both copied from the chosen UUTType before the notification, so
                // listeners see matching IDs.
                if (value != null)
                {
                    if (this.UUTTypeID != value.UUTTypeID)
                    {
                        this.UUTClassID = value.ClassID;
                        this.UUTTypeID = value.UUTTypeID;
                        RaisePropertyChanged("CurrentUUTType");
                    }
                }
            }
        }
        /// <summary>
        /// 当前被检设备配置
        /// </summary>
        [NonSerialized]
        private UUTConfiguration _CurrentUUTConfiguration;
        /// <summary>
        /// The backing field is marked NonSerialized, so binary serialization drops the
        /// configuration object and only UUTConfigurationID survives a round trip.
        /// </summary>
        [NotMapped]
        public UUTConfiguration CurrentUUTConfiguration
        {
            get
            { return _CurrentUUTConfiguration; }
            set
            {
                // UUTConfigurationID is updated only when SetPropertyValue returns true and the
                // new value is not null. Assigning null clears the object but leaves the old ID in
                // place.
                if (SetPropertyValue(ref _CurrentUUTConfiguration, value, "CurrentUUTConfiguration") && value != null)
                {
                    this.UUTConfigurationID = value.ID;
                }
            }
        }

        private Cal2.DomainModel.Calibration.TCalSettings.ThermohygrometerCalibrationParameter _Parameter;
        /// <summary>
        /// 校准参数
        /// </summary>
        [NotMapped]
        public Cal2.DomainModel.Calibration.TCalSettings.ThermohygrometerCalibrationParameter Parameter
        {
            get 
            {
                // The decode runs only while the cache is empty. If ParameterData is null or
                // empty, or the deserialized object is not a ThermohygrometerCalibrationParameter,
                // a new default instance is used, so this getter never returns null. ParameterData
                // that is not valid Base64 throws FormatException from Convert.FromBase64String.
                if (_Parameter == null)
                {
                    if (!string.IsNullOrEmpty(ParameterData))
                        _Parameter = Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(Cal2.DomainModel.Calibration.TCalSettings.ThermohygrometerCalibrationParameter), Convert.FromBase64String(ParameterData)) as Cal2.DomainModel.Calibration.TCalSettings.ThermohygrometerCalibrationParameter;
                    if (_Parameter == null)
                        _Parameter = new Cal2.DomainModel.Calibration.TCalSettings.ThermohygrometerCalibrationParameter();
                }
                // Once cached, this object is not refreshed by later writes to ParameterData; only
                // assigning Parameter replaces it.
                return _Parameter;
            }
            set
            {
                SetPropertyValue(ref _Parameter, value, "Parameter");
                // Re-encodes right after the assignment so ParameterData matches the new object.
                // Edits made later to the object's own members reach ParameterData only through
                // another SetParameterData call.
                SetParameterData();
            }
            
        }
        #endregion
        /// <summary>
        /// Reads Parameter through its getter, so if nothing is cached yet it first decodes the
        /// current ParameterData and then writes it back re-encoded.
        /// </summary>
        public void SetParameterData()
        {
            if (Parameter == null)
            {
                this.ParameterData = null;
            }
            this.ParameterData = GetParameterData(this.Parameter); 
        }
        /// <summary>
        /// Reverses the decoding in the Parameter getter: it serializes with
        /// SerializerFactory.BinarySerialize and Base64-encodes the stream's buffer. A null
        /// parameter gives an empty string, which the getter treats as no data.
        /// </summary>
        public string GetParameterData(Cal2.DomainModel.Calibration.TCalSettings.ThermohygrometerCalibrationParameter parameter)
        {
            if (parameter != null)
                using (MemoryStream ms = Cal2.Util.SerializerFactory.BinarySerialize(parameter))
                {
                    return Convert.ToBase64String(ms.GetBuffer());
                }
            else
                return string.Empty;
        }
        /// <summary>
        /// Returns Name as the display text, which is null while Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
