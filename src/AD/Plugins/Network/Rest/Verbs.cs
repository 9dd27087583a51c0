/*
 * Upper-case HTTP method names for GET, PUT, POST and DELETE requests.
 */
namespace AD.Plugins.Network.Rest
{
        public static class Verbs
        {
            public const string Get = "GET";
            public const string Put = "PUT";
            public const string Post = "POST";
            public const string Delete = "DELETE";
        }
}
