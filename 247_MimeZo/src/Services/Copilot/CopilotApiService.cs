using System;
using System.Collections.Generic;
using System.Net;
using Cal2.UserPlugs.UserPlugsBase;
using MimeZo.Copilot;
using MimeZo.Copilot.Messages;
using MimeZo.Models;

namespace MimeZo.Services.Copilot
{
    /// <summary>
    /// The client of the XCal (Copilot) platform. Login posts the account to the platform URL; its
    /// reply names the token and the URL and verb of every other call (task list, task by scan
    /// code, measurement standards and their instruments, record upload) and of the platform's
    /// pages. Each reply is read as its Response_Copilot_* message and turned into the Lims result.
    /// </summary>
    public class CopilotApiService : ILimsApiService, ILimsWebPageService
    {
        private readonly HttpHelper _Http = new HttpHelper();

        private LoginInfoData _LoginInfo;
        private Result_Lims_Login _LoggedinUserInfo;
        private DateTime _TokenExpireTime;

        public event EventHandler<EventParam_Lims_LoginSessionExpired> LoginSessionExpired;

        public event EventHandler<EventParam_Lims_Base> UnknownErrorOccurred;

        /// <summary>
        /// Posts the login to the platform: OK when the platform answers with a message of its
        /// own, whatever the account.
        /// </summary>
        public Result_Lims_BaseStatusMessage TestConnection(Param_Lims_Login apiParam)
        {
            var result = new Result_Lims_BaseStatusMessage();
            var response = _Http.PostJson<Response_Copilot_login>(apiParam.Host, apiParam);
            if (response.ResponseData != null)
            {
                result.Status = LimsResultStatus.OK;
                result.Message = response.ResponseData.Msg;
            }
            else
            {
                result.Status = LimsResultStatus.Unknown;
                result.Message = response.ErrorMessage;
            }
            return result;
        }

        public Result_Lims_Login Login(Param_Lims_Login apiParam)
        {
            _LoginInfo = null;
            var result = new Result_Lims_Login();
            var response = Send<Response_Copilot_login>(apiParam.Host, "POST", apiParam, result);
            if (response != null && result.Status == LimsResultStatus.OK)
            {
                _LoginInfo = response.Data;
                _LoggedinUserInfo = result;
                _TokenExpireTime = DateTime.Now.AddSeconds(_LoginInfo?.Token?.Expires_in ?? 0);
            }
            return result;
        }

        /// <summary>
        /// Forgets the session (token and call list) of the last login.
        /// </summary>
        public Result_Lims_BaseStatusMessage Logout(Param_Lims_Login apiParam)
        {
            _LoginInfo = null;
            _LoggedinUserInfo = null;
            return new Result_Lims_BaseStatusMessage() { Status = LimsResultStatus.OK };
        }

        public Result_Lims_GetTaskList GetTaskList(Param_Lims_GetTaskList apiParam)
        {
            var result = new Result_Lims_GetTaskList();
            Send<Response_Copilot_getTaskList>(_LoginInfo?.API?.Get?.TaskList, apiParam, result);
            return result;
        }

        public Result_Lims_GetTaskList GetTaskByScanCode(Param_Lims_GetTaskByScanCode apiParam)
        {
            var result = new Result_Lims_GetTaskList();
            Send<Response_Copilot_getTaskList>(_LoginInfo?.API?.Get?.GetTaskByInstrumentOrOrder, apiParam, result);
            return result;
        }

        public Result_Lims_BaseStatusMessage UploadRecords(Param_Lims_UploadRecords apiParam)
        {
            var result = new Result_Lims_BaseStatusMessage();
            Send<Response_Copilot_BaseStatusMessage>(_LoginInfo?.API?.Upload?.Records, apiParam.ACalRecordMessages, result);
            return result;
        }

        public Result_Lims_GetMeteringStandardInstruments GetMeteringStandardInstruments(Param_Lims_GetMeteringStandardInstruments apiParam)
        {
            var result = new Result_Lims_GetMeteringStandardInstruments();
            Send<Response_Copilot_getMeteringStandardInstruments>(_LoginInfo?.API?.Get?.MeteringStandardInstruments, apiParam, result);
            return result;
        }

        public Result_Lims_GetMeteringStandards GetMeteringStandards(Param_Lims_GetMeteringStandards apiParam)
        {
            var result = new Result_Lims_GetMeteringStandards();
            Send<Response_Copilot_getMeteringStandards>(_LoginInfo?.API?.Get?.MeteringStandards, apiParam, result);
            return result;
        }

        /// <summary>
        /// The platform's home page that the login named; null before a login.
        /// </summary>
        public UriBuilder GetAddressDashboard()
        {
            string url = _LoginInfo?.PageUrls?.Dashboard?.Url;
            return string.IsNullOrEmpty(url) ? null : new UriBuilder(url);
        }

        /// <summary>
        /// Calls one of the platform calls the login named; Unauthorized when there was no login.
        /// </summary>
        private TResponse Send<TResponse>(APIInfo api, object body, Result_Lims_BaseStatusMessage result)
            where TResponse : Response_Copilot_BaseStatusMessage
        {
            if (api == null || string.IsNullOrEmpty(api.URL))
            {
                result.Status = LimsResultStatus.Unauthorized;
                return null;
            }
            return Send<TResponse>(api.URL, api.Method, body, result);
        }

        /// <summary>
        /// Sends the body as JSON with the session's token and reads the reply into the result.
        /// A 401 reply raises LoginSessionExpired, a reply that is no platform message
        /// UnknownErrorOccurred.
        /// </summary>
        private TResponse Send<TResponse>(string url, string method, object body, Result_Lims_BaseStatusMessage result)
            where TResponse : Response_Copilot_BaseStatusMessage
        {
            var headers = new Dictionary<string, string>();
            if (_LoginInfo?.Token != null)
            {
                headers["Authorization"] = (_LoginInfo.Token.Type + " " + _LoginInfo.Token.Value).Trim();
            }
            HttpResult<TResponse> response = string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase)
                ? _Http.Get<TResponse>(url, null, headers)
                : _Http.PostJson<TResponse>(url, body, null, headers);

            TResponse message = response.ResponseData;
            if (message == null)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    message = Activator.CreateInstance<TResponse>();
                    message.Code = Response_Copilot_BaseStatusMessage.CODE_UNAUTHORIZED;
                    message.Msg = response.ErrorMessage;
                }
                else
                {
                    result.Status = LimsResultStatus.Unknown;
                    result.Message = response.ErrorMessage;
                    UnknownErrorOccurred?.Invoke(this, new EventParam_Lims_Base());
                    return null;
                }
            }
            message.UpdateToLims(result);
            if (message.Code == Response_Copilot_BaseStatusMessage.CODE_UNAUTHORIZED && _LoginInfo != null)
            {
                LoginSessionExpired?.Invoke(this, new EventParam_Lims_LoginSessionExpired()
                {
                    Response = message,
                    LoggedinUserInfo = _LoggedinUserInfo,
                    TokenValue = _LoginInfo.Token?.Value,
                    ExpireTime = _TokenExpireTime,
                });
            }
            return message;
        }
    }
}
