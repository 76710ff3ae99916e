/*
 * Checks user logins sent over MQTT. As with the other handlers here, Initialize returns a
 * configured new handler and HandleAsync serves each message. The request's Publisher must be an
 * Enable device in GlobalMemoryState.AppInfo before the credentials are looked at. Then the user
 * name is looked up, the account must be enabled and not deleted, and the supplied password,
 * hashed with MD5Hash.MD5_16Encrypt, must equal the stored one. Each outcome is published as a
 * single MqttResult on the requester's _reply topic, and the user's details are included only on
 * success.
 */
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.Json;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Util;
using Cal2.SpreadSheet.Utils;
using System;
using System.Linq;
using ACalAPIService.MAPServices;

namespace ACalAPIService.MAP.Handler
{
    public class UserLoginHandler : IHandlerBase
    {
        /// <summary>
        /// MAP 服务节点配置信息
        /// </summary>
        public MapServiceInfoConfig mapConfig { get; set; }
        /// <summary>
        /// 是否本地连接
        /// </summary>
        public bool IsLocal { get; set; }
        /// <summary>
        /// 本地MAP连接
        /// </summary>
        public ACalMAPService ACalMAPService { get; set; }
        /// <summary>
        /// 发布主题
        /// </summary>
        public string Topic { get; set; }

        public string Key
        {
            get
            {
                return "common/user_login";
            }
        }
        /// <summary>
        /// 获取请求数据信息解析类信息
        /// </summary>
        public byte MyMqttMsgBase
        {
            get
            {
                return 1;
            }
        }

        #region 工程化方法

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="_mapConfig">MAP服务节点配置信息</param>
        /// <param name="isLocal">是否本地连接</param>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // For example, with version v1, productKey pk and ServerGroupid g1, Topic becomes
            // map/v1/pk/g1/0/common/user_login.
            var _Instance = new UserLoginHandler();
            _Instance.mapConfig = _mapConfig;

            _Instance.IsLocal = isLocal;
            _Instance.ACalMAPService = aCalMAPService;
            _Instance.Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key;
            return _Instance;

        }

        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                // Content carries UserName and Password. If Content is null, clientInfo is null
                // too; reading UserName after the device check then throws, and that failure is
                // only logged.
                var request = ObjectToBase64Converter.Base64BytesToObject<MqttRequest<UserLoginInfo>>(parm.Message);
                var clientInfo = request.Content;

                UserDAO userDAO = new UserDAO();
                //当前发送请求的实例
                var mAPRequest = new MqttResult<MapACalUser>();

                // The device check comes first: a device that is unknown or not Enable gets _10003
                // even when its credentials are valid.
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == request.Publisher);
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Content = null;
                    mAPRequest.Code = MqttResultCode._10003;
                    var ex = new UnauthorizedAccessException();
                    mAPRequest.Msg = ex.Message + Environment.NewLine + ex.StackTrace;

                    var mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest));
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
                else
                {
                    var user = userDAO.GetUser(clientInfo.UserName);

                    // IsEnable and IsDelete are nullable, and a null in either counts as a
                    // failure, so only an account with IsEnable true and IsDelete false gets past
                    // this check. An unknown user and a disabled or deleted one share code _10001.
                    if (user == null || (user.IsEnable == null || user.IsEnable == false) || (user.IsDelete == null || user.IsDelete == true))
                    {
                        mAPRequest.Publisher = mapConfig.Id;
                        mAPRequest.RequestId = request.RequestId;
                        mAPRequest.Content = null;
                        mAPRequest.Code = MqttResultCode._10001;
                        var ex = new SecurityException("Invalid username or password.");
                        mAPRequest.Msg = ex.Message + Environment.NewLine + ex.StackTrace;

                        var mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest));
                        await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    }
                    else if (user.Password != MD5Hash.MD5_16Encrypt(clientInfo.Password))
                    {
                        mAPRequest.Publisher = mapConfig.Id;
                        mAPRequest.RequestId = request.RequestId;
                        mAPRequest.Content = null;
                        mAPRequest.Code = MqttResultCode._10002;
                        var ex = new SecurityException("Invalid username or password.");
                        mAPRequest.Msg = ex.Message + Environment.NewLine + ex.StackTrace;

                        var mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest));
                        await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    }
                    else
                    {

                        // On success the reply holds the same field-by-field copy that
                        // UserListHandler builds, made for the one matched user.
                        mAPRequest.Publisher = mapConfig.Id;
                        mAPRequest.RequestId = request.RequestId;
                        var mapACalUser = new MapACalUser();
                        mapACalUser.UserName = user.UserName;
                        mapACalUser.FullName = user.FullName;
                        mapACalUser.Gender = user.Gender;
                        mapACalUser.Password = user.Password;
                        mapACalUser.Department = user.Department;
                        mapACalUser.Position = user.Position;
                        mapACalUser.JobNumber = user.JobNumber;
                        mapACalUser.Telephone = user.Telephone;
                        mapACalUser.CreateDate = user.CreateDate;
                        mapACalUser.UpdateDate = user.UpdateDate;
                        mapACalUser.Remark = user.Remark;
                        mapACalUser.LatestLoginTime = user.LatestLoginTime;
                        mapACalUser.IsSystemUser = user.IsSystemUser;
                        mapACalUser.LogoOriginalData = user.LogoOriginalData;
                        mapACalUser.ESignature = user.ESignature;
                        mapACalUser.ESignFileFormat = user.ESignFileFormat;
                        mapACalUser.ResxFullName = user.ResxFullName;
                        mapACalUser.NewUserID = user.NewUserID;
                        mapACalUser.UserPolicyData = user.UserPolicyData;
                        mapACalUser.IsLoginUserApprover = user.IsLoginUserApprover;
                        mapACalUser.IsLoginUserAuditor = user.IsLoginUserAuditor;
                        mapACalUser.IsLoginUserAuditRcrd = user.IsLoginUserAuditRcrd;
                        mapACalUser.IsLoginUserAuditCert = user.IsLoginUserAuditCert;
                        mAPRequest.Content = mapACalUser;
                        mAPRequest.Publisher = mapConfig.Id;
                        mAPRequest.RequestId = request.RequestId;
                        mAPRequest.Code = MqttResultCode.SUCCESS;
                        var mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest));
                        await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures here are only logged, including a bad payload, a lookup error or a
                // failed publish, so the requester gets no reply in those cases.
                Cal2Logger.Instance.Exception(ex);
            }

        }
        #endregion
    }
}
