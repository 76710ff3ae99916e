/*
 * Defines backup server kinds as a value type with four fixed values: Unknown, ACal Server, SMB
 * and FTP, with type IDs 0, 10, 20 and 30. The static constructor creates them; only the SMB
 * description comes from LanguageHelper. GetData gives the choices offered for selection, and
 * Parse searches those lists by ID. Equality compares TypeID only, so Description plays no part.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// 资料备份服务器类型
    /// </summary>
    [Serializable]
    public struct DocumentBackupServerType
    {
        /// <summary>
        /// A default-constructed value has TypeID 0, the same as Unknown, so it compares equal to
        /// Unknown.
        /// </summary>
        private Byte _TypeID;
        /// <summary>
        /// 类型ID
        /// </summary>
        public Byte TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        private String _Description;
        /// <summary>
        /// 类型描述
        /// </summary>
        public String Description
        {
            get 
            {
                // A default value has a null description; the getter copies Unknown's text
                // ("Unknown") into the instance it is called on and returns that.
                if (_Description == null)
                    _Description = Unknown.Description;
                return _Description;
            }
            set { _Description = value; }
        }

        private static readonly DocumentBackupServerType _Unknown;
        private static readonly DocumentBackupServerType _ACalServer;
        private static readonly DocumentBackupServerType _SMB;
        private static readonly DocumentBackupServerType _FTP;
        static DocumentBackupServerType()
        {
            _Unknown = new DocumentBackupServerType(0, "Unknown");
            _ACalServer = new DocumentBackupServerType(10, "ACal Server");
            // The SMB text is fixed at static initialization with whatever LanguageHelper returns
            // then.
            _SMB = new DocumentBackupServerType(20,LanguageHelper.Instance.GetString("LANG_COMMON_SERVERTYPE_SMB"));
            _FTP = new DocumentBackupServerType(30, "FTP");
        }

        /// <summary>
        /// A network version offers ACalServer and SMB, and any other version offers only SMB;
        /// Unknown and FTP are never offered.
        /// </summary>
        public static List<DocumentBackupServerType> GetData(Boolean isACalNetworkVersion)
        {
            if (isACalNetworkVersion)
            {
                return new List<DocumentBackupServerType>
                {
                    ACalServer,
                    SMB
                };
            }
            else
            {
                return new List<DocumentBackupServerType>
                {
                    SMB
                };
            }
        }

        /// <summary>
        /// Same list as GetData(true); Parse relies on it.
        /// </summary>
        public static List<DocumentBackupServerType> GetData()
        {
            return new List<DocumentBackupServerType>
                {
                    ACalServer,
                    SMB
                };
        }

        private DocumentBackupServerType(Byte typeID, String desc)
        {
            _TypeID = typeID;
            _Description = desc;
        }

        /// <summary>
        /// 未知
        /// </summary>
        public static DocumentBackupServerType Unknown
        {
            get { return _Unknown; }
        }

        /// <summary>
        /// ACal资料备份服务器, 用于保存模块文件和机型定义文件
        /// </summary>
        public static DocumentBackupServerType ACalServer
        {
            get { return _ACalServer; }
        }

        /// <summary>
        /// SMB (Server Message Block) Protocol
        /// </summary>
        public static DocumentBackupServerType SMB
        {
            get { return _SMB; }
        }

        /// <summary>
        /// FTP (File Transfer Protocol) Protocol
        /// </summary>
        public static DocumentBackupServerType FTP
        {
            get { return _FTP; }
        }

        public override string ToString()
        {
            return Description;
        }

        public static Boolean operator ==(DocumentBackupServerType s1, DocumentBackupServerType s2)
        {
            // Values with the same TypeID are equal even when their descriptions differ.
            return s1.TypeID == s2.TypeID;
        }

        public static Boolean operator !=(DocumentBackupServerType s1, DocumentBackupServerType s2)
        {
            return s1.TypeID != s2.TypeID;
        }

        /// <summary>
        /// 根据ID判定类型是否一致
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Boolean IsEquals(Int32 value)
        {
            // The byte TypeID is widened to int, so SMB.IsEquals(20) is true, while values outside
            // 0 to 255 never match.
            return value == TypeID;
        }

        /// <summary>
        /// Only ACalServer and SMB can be found. Parse(20) returns SMB, but Parse(30) finds
        /// nothing, and FirstOrDefault gives the default struct, which has TypeID 0, reads as
        /// "Unknown" and compares equal to Unknown.
        /// </summary>
        public static DocumentBackupServerType Parse(Int32 value)
        {
            var types = from t in GetData()
                        where (t.TypeID == value)
                        select t;

            return types.FirstOrDefault();
        }

        public override bool Equals(object obj)
        {
            try
            {
                // The unboxing cast throws for null or for any other type, and the catch turns
                // that into false.
                DocumentBackupServerType s = (DocumentBackupServerType)obj;
                return (this == s);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
