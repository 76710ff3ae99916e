/*
 * Enumerates the three ways a request can be authorized.
 */
namespace ACalAPIService
{
    public enum AuthorizationMode
    {
        DynamicApiKey,    //动态秘钥认证模式（旧）
        StaticApiKey,     //静态秘钥认证模式（新）
        None              //无认证模式（配合API密钥一起使用）
    }

}
