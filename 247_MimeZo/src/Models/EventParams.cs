/*
 * Event argument types for LIMS events: the base carries a Copilot status response, and the
 * session-expired variant adds the logged-in user's info, a token value and an expiry time.
 */
using MimeZo.Copilot;
using MimeZo.Services;
using System;

namespace MimeZo.Models
{
    public class EventParam_Lims_Base : EventArgs
    {
        public Response_Copilot_BaseStatusMessage Response { get; set; }
    }

    public class EventParam_Lims_LoginSessionExpired : EventParam_Lims_Base
    {
        public Result_Lims_Login LoggedinUserInfo { get; set; }

        /// <summary>
        /// eSecTokenService的Hash值(TokenValue)
        /// </summary>
        public string TokenValue { get; set; }
        /// <summary>
        /// refer to Result_Eff_IssueToken.Expiretime
        /// </summary>
        public DateTime ExpireTime { get; set; }
    }
}
