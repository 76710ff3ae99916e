using System.Collections.Generic;

namespace Cal2.DomainModel.Common
{
    /// <summary>
    /// 服务地址配置
    /// </summary>
    public class MapServiceInfoConfig
    {
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Host address of the service; port details live in LocalService and in each
        /// MultiServiceNumber.
        /// </summary>
        public string Ip { get; set; }
        public string Remark { get; set; }

        public string OSName { get; set; }
        public string OSVersion { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// 服务编号
        /// </summary>
        public List<MultiServiceNumber> MultiServiceNumbers { get; set; }

        /// <summary>
        /// 所属许可信息
        /// </summary>
        public LicenseTerminalInfo Licenses { get; set; }

        /// <summary>
        /// 端外依赖接口配置
        /// </summary>
        public MapLocalService LocalService { get; set; }

        /// <summary>
        /// 端内依赖接口配置
        /// </summary>
        public CloudService CloudService { get; set; }
    }

    /// <summary>
    /// 端外设备接口配置
    /// </summary>
    public class MapLocalService
    {
        /// <summary>
        /// 启用
        /// </summary>
        public bool Enable { set; get; }

        /// <summary>
        /// 是否需要验证
        /// </summary>
        public bool IsEnablePwd { get; set; }

        /// <summary>
        /// 地址或IP
        /// </summary>
        public string UrlOrIp { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Pwd { get; set; }


        /// <summary>
        /// 依赖类型
        /// </summary>
        public List<int> FunctionType { get; set; }
    }

    /// <summary>
    /// 端内接口配置
    /// </summary>
    public class CloudService
    {
        /// <summary>
        /// 启用
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// 依赖类型
        /// </summary>
        public List<int> FunctionType { get; set; }


    }


    /// <summary>
    /// 许可信息
    /// </summary>
    public class LicenseTerminalInfo
    {
        /// <summary>
        /// Identifier for the license record, separate from LicenseNumber.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 许可证号
        /// </summary>
        public string LicenseNumber { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 终端可激活数量
        /// </summary>
        public int TerminalActivatedCount { get; set; }

        /// <summary>
        /// 有效日期
        /// </summary>
        public System.DateTime Expiration { get; set; }

        /// <summary>
        /// 是否已经过期
        /// </summary>
        public bool IsExpired { get; set; }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public System.DateTime ServerTime { get; set; }


        /// <summary>
        /// 加密值
        /// </summary>
        public string Lic { get; set; }

        /// <summary>
        /// 许可证配置项的值
        /// </summary>
        public List<LicenseValueModel> LicenseItemValue { get; set; }
    }


    /// <summary>
    /// 许可证配置项
    /// </summary>
    public class LicenseValueModel
    {
        /// <summary>
        /// 许可配置项编号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 许可配置项的值
        /// </summary>
        public object Value { get; set; }
    }



    /// <summary>
    /// 服务编号集合
    /// </summary>
    public class MultiServiceNumber
    {
        /// <summary>
        /// 服务编号名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 平台服务名称
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// 服务编号值
        /// </summary>
        public string ServerNumber { get; set; }
        /// <summary>
        /// Database connection settings belong to each service number, so one service can point its
        /// numbers at different databases.
        /// </summary>
        public string DbServer { get; set; }
        public string DbDatabase { get; set; }
        public string DbUserID { get; set; }
        /// <summary>
        /// Stored as plain text in this model.
        /// </summary>
        public string DbPassword { get; set; }
        public string DbPort { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Flags whether this service number is currently shown.
        /// </summary>
        public bool IsNowShow { get; set; }

        /// <summary>
        /// Kept as a string like Port in MapLocalService; callers must parse it before use.
        /// </summary>
        public string ApiPort { get; set; }
    }
}
