/*
 * Maps a Copilot login response onto a LIMS login result by copying the user's name and ID.
 */
using System;

namespace MimeZo.Copilot
{
    public class Response_Copilot_login : Response_Copilot_Data<Messages.LoginInfoData>
    {
        public override Services.Result_Lims_BaseStatusMessage UpdateToLims(Services.Result_Lims_BaseStatusMessage resultBase = null)
        {
            var result = base.UpdateToLims(resultBase);
            Services.Result_Lims_Login resultLimsLogin = result as Services.Result_Lims_Login;
            if (resultLimsLogin == null)
                return result;

            #region 转换为结果集
            try
            {
                // UserInfo is always created; if Data or User is null, the null-conditional chain
                // leaves RealName and UserId null.
                resultLimsLogin.UserInfo = new Services.UserInfo
                {
                    RealName = Data?.User?.UserName,
                    UserId = Data?.User?.UserId.ToString()
                };

            }
            catch (Exception ex)
            {
                throw;
            }
            #endregion

            return resultLimsLogin;
        }
    }
}
