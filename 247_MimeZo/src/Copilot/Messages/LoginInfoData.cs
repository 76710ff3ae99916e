/*
 * Describes the data returned by a Copilot login: the user, the access token, page URLs and a
 * catalogue of endpoints grouped into upload and get operations. Response_Copilot_login maps User
 * into the LIMS login result. Each endpoint is an APIInfo carrying its method, version, URL and
 * remark.
 */
using System;

namespace MimeZo.Copilot.Messages
{
    public class LoginInfoData
    {
        /// <summary>
        /// 页面相关 URL
        /// </summary>
        public PageUrlList PageUrls { get; set; }

        /// <summary>
        /// 接口相关 URL
        /// </summary>
        public APIList API { get; set; }
        /// <summary>
        /// Read by Response_Copilot_login, which copies UserName and UserId into the LIMS user
        /// info.
        /// </summary>
        public UserInfo User { get; set; }
        public TokenInfo Token { get; set; }
    }

    public class APIList
    {
        /// <summary>
        /// 上传相关接口
        /// </summary>
        public UploadAPIList Upload { get; set; }

        /// <summary>
        /// 获取数据相关接口
        /// </summary>
        public GetAPIList Get { get; set; }
    }

    public class UploadAPIList
    {
        /// <summary>
        /// 上传检测数据
        /// </summary>
        public APIInfo Records { get; set; }

        /// <summary>
        /// 上传检测数据并生成证书文件
        /// </summary>
        public APIInfo RecordAndFile { get; set; }
    }

    public class GetAPIList
    {
        /// <summary>
        /// 获取检测任务列表
        /// </summary>
        public APIInfo TaskList { get; set; }
        public APIInfo GetTaskByInstrumentOrOrder { get; set; }
        /// <summary>
        /// 获取计量标准器具
        /// </summary>
        public APIInfo MeteringStandardInstruments { get; set; }

        /// <summary>
        /// 获取计量标准
        /// </summary>
        public APIInfo MeteringStandards { get; set; }

    }

    /// <summary>
    /// Carries what is needed to call one endpoint as plain strings; Method and URL are not checked
    /// here.
    /// </summary>
    public class APIInfo
    {
        public string Method { get; set; }
        public string Remark { get; set; }

        public string Version { get; set; }
        public string URL { get; set; }
    }



    public class UserInfo
    {
        public string UserName { get; set; }
        public string UserId { get; set; }
    }

    public class TokenInfo
    {
        public string Type { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// The token lifetime as an integer; this type attaches no unit to it.
        /// </summary>
        public int Expires_in { get; set; }
    }



    public class PageUrlList
    {
        /// <summary>
        /// Copilot 首页
        /// </summary>
        public PageUrlInfo Dashboard { get; set; }
    }


    public class PageUrlInfo
    {
        public string Name { get; set; }
        public string Remark { get; set; }
        public string Url { get; set; }
    }
}
