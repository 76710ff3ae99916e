/*
 * Generic envelope for every platform reply: a string code, a message and typed content. Callers
 * test IsSuccess before they read Content, and they store GetResponseMessage as the text shown to
 * the user.
 */
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System.Text;

namespace Cal2.Device.NetworkEnvironmentDevicePlatform.Data
{
    public class ResponseMessage<T>
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("content")]
        public T Content { get; set; }

        /// <summary>
        /// Only the exact string "0" counts as success, so a null or missing code is a failure.
        /// </summary>
        public bool IsSuccess { get { return Code == "0"; } }

        public string GetResponseMessage()
        {
            // The server's own Message is never used; a null code and any code not listed here
            // fall through to the unknown-error text.
            switch (Code)
            {
                case "0":
                    return LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_SUCCESS");
                case "40001":
                    return LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_NO_TOKEN");
                case "40008":
                    return LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_NO_DEVICE");
                case "40009":
                    return LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_NO_MEASUREMENT_POINT");
                case "50000":
                    return LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_SERVER_ERROR");
                default:
                    return LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_UNKNOWN_ERROR");
            }
        }
    }
}
