/*
 * Entity and view model for one client device record. The auto-properties in the first region are
 * plain mapped data. The second region adds display and runtime state, marked NotMapped so an
 * Entity Framework model skips it. Those NotMapped properties route writes through the base class
 * helpers instead of assigning directly, and SequenceNumber meets the ISequencedObject contract.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Inherits SimpleViewModel for the SetPropertyValue and backing-value helpers used below; the
    /// stored properties do not use those helpers and assign their values directly.
    /// </summary>
    public class MapAppClientInfo : SimpleViewModel, ISequencedObject
    {
        #region [ 通用领域属性 ]
        /// <summary>
        /// 主键ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 产品密钥
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// 产品唯一标识名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 列车平台
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// 列车制造商
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// 列车型号
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 应用版本
        /// </summary>
        public string AppVersion { get; set; }

        /// <summary>
        /// 系统版本
        /// </summary>
        public string SystemVersion { get; set; }

        /// <summary>
        /// 列车状态, 1：开通，0：暂停
        /// </summary>
        public MapAppClientInfoState State { get; set; }

        /// <summary>
        /// 设备ID/Mac ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 设备出厂序列号
        /// </summary>
        public string DeviceSN { get; set; }

        /// <summary>
        /// 最后上线日期
        /// </summary>
        public DateTime? LastOnlineDate { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion

        #region [ 扩展领域属性 ]
        /// <summary>
        /// Backing field for IsOnlineMsg; in this class it is written only through the setter
        /// below, so the base helper sees every change.
        /// </summary>
        private string _IsOnlineMsg;
        /// <summary>
        /// NotMapped keeps this display text out of the mapped table, so it has to be set at
        /// runtime rather than loaded.
        /// </summary>
        [NotMapped]
        public string IsOnlineMsg
        {
            get { return this._IsOnlineMsg; }
            set { this.SetPropertyValue(ref _IsOnlineMsg, value, "IsOnlineMsg"); }
        }


        /// <summary>
        /// Has no declared field: the base class holds the value, reached through the lambda that
        /// names this property.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return this.GetBackingValue(() => this.SequenceNumber); }
            // The getter and the setter must name the same property in their lambdas so that both
            // address the same stored value.
            set { this.SetBackingValue(() => this.SequenceNumber, value, false); }
        }

        private bool _IsOnline;
        /// <summary>
        /// 是否在线
        /// </summary>
        [NotMapped]
        public bool IsOnline
        {
            get { return this._IsOnline; }
            // Passes the field by reference together with the property name so the base helper can
            // assign it; the name string has to follow the property if it is renamed.
            set { this.SetPropertyValue(ref _IsOnline, value, "IsOnline"); }
        }

        private string _IsEnabledMsg;
        /// <summary>
        /// 是否可用状态描述
        /// </summary>
        [NotMapped]
        public string IsEnabledMsg
        {
            get { return this._IsEnabledMsg; }
            set { this.SetPropertyValue(ref _IsEnabledMsg, value, "IsEnabledMsg"); }
        }

        /// <summary>
        /// PlatformStr and ModelStr sit beside the stored Platform and Model strings, but nothing
        /// in this class copies between them; each one is set on its own.
        /// </summary>
        private string _PlatformStr;
        /// <summary>
        /// 列车平台
        /// </summary>
        [NotMapped]
        public string PlatformStr
        {
            get { return this._PlatformStr; }
            set { this.SetPropertyValue(ref _PlatformStr, value, "PlatformStr"); }
        }

        private string _ModelStr;
        /// <summary>
        ///列车型号
        /// </summary>
        [NotMapped]
        public string ModelStr
        {
            get { return this._ModelStr; }
            set { this.SetPropertyValue(ref _ModelStr, value, "ModelStr"); }
        }

        /// <summary>
        /// ProductKeyStr is independent of ProductKey; this class never derives one from the other.
        /// </summary>
        private string _ProductKeyStr;
        /// <summary>
        /// 产品密钥字符串
        /// </summary>
        [NotMapped]
        public string ProductKeyStr
        {
            get { return this._ProductKeyStr; }
            set { this.SetPropertyValue(ref _ProductKeyStr, value, "ProductKeyStr"); }
        }

        /// <summary>
        /// IsLocal, like IsOnline, is runtime state only and is not persisted by any mapping that
        /// honours NotMapped.
        /// </summary>
        private bool _IsLocal;
        /// <summary>
        /// 是否为本机
        /// </summary>
        [NotMapped]
        public bool IsLocal
        {
            get { return this._IsLocal; }
            set { this.SetPropertyValue(ref _IsLocal, value, "IsLocal"); }
        }
        #endregion
    }
}
