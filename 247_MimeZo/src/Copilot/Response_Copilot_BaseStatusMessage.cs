/*
 * Holds the status code and message common to every Copilot response and converts them into a LIMS
 * result. Response_Copilot_Data adds a payload and two total-count fields. Its subclasses override
 * UpdateToLims and call this base version first to set status and message, then fill their own
 * result.
 */
using System;

namespace MimeZo.Copilot
{
    public class Response_Copilot_BaseStatusMessage
    {
        /// <summary>
        /// 請求成功
        /// </summary>
        public const int CODE_SUCCESS = 200;
        /// <summary>
        /// 請求失敗
        /// </summary>
        public const int CODE_FAILED = 500;
        /// <summary>
        /// 未授權
        /// </summary>
        public const int CODE_UNAUTHORIZED = 401;

        /// <summary>
        /// 响应信息内容
        /// </summary>
        public String Msg { get; set; }
        /// <summary>
        /// 响应状态：200：请求成功；401：未授权（Token 无法验证）；500：请求失败
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 转换为 LIMS 的接口返回消息
        /// </summary>
        public virtual Services.Result_Lims_BaseStatusMessage UpdateToLims(Services.Result_Lims_BaseStatusMessage resultBase = null)
        {
            Services.Result_Lims_BaseStatusMessage result;

            // With no target object there is nothing to fill, so null is returned at once and no
            // status is mapped.
            if (resultBase != null)
                result = resultBase;
            else
                return resultBase;

            // Only 200, 401 and 500 are recognised; any other code, such as 404, maps to
            // LimsResultStatus.Unknown.
            switch (Code)
            {
                case CODE_SUCCESS:
                    result.Status = Services.LimsResultStatus.OK;
                    break;

                case CODE_UNAUTHORIZED:
                    result.Status = Services.LimsResultStatus.Unauthorized;
                    break;

                case CODE_FAILED:
                    result.Status = Services.LimsResultStatus.InternalServerError;
                    break;

                default:
                    result.Status = Services.LimsResultStatus.Unknown;
                    break;
            }

            result.Message = Msg;

            // Returns the caller's own object, now updated, so subclasses can cast it to their
            // specific result type.
            return resultBase;
        }

    }

    /// <summary>
    /// Copilot 通用携带资料的泛型基类
    /// </summary>
    public class Response_Copilot_Data<T> : Response_Copilot_BaseStatusMessage
    {
        /// <summary>
        /// 精简获取到的必要数据
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 结果集总数
        /// </summary>
        public long? TotalCount { get; set; }

        /// <summary>
        /// 结果集总数
        /// </summary>
        public long? Total { get; set; }
    }
}
