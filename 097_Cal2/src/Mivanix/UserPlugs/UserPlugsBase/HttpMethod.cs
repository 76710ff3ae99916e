/*
 * HTTP verbs a request may use, one member per verb.
 */
namespace Cal2.UserPlugs.UserPlugsBase
{
    public enum HttpMethod
    {
        Get,
        Post,
        Put,
        Delete,
        Head,
        Options,
        Patch
    }
}
