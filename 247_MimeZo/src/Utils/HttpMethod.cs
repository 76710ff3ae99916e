/*
 * Lists HTTP verbs. Without explicit values, Get is zero and the default.
 */
namespace MimeZo.Utils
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
