/*
 * Enumerates the HTTP verbs, GET, POST and DELETE, that requests here can carry.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }
}
