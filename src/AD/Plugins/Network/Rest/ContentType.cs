/*
 * Content-Type header values; the multipart one ends at "boundary=" so callers append the boundary
 * token.
 */
namespace AD.Plugins.Network.Rest
{
       public static class ContentType
        {
            public const string Json = "application/json";
            public const string WwwForm = "application/x-www-form-urlencoded";
            public const string MultipartFormWithBoundary = "multipart/form-data; boundary=";
        }

}
