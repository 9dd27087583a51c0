/*
 * Sends a request, reporting a buffered or stream response, chosen by the callback's type, or an
 * exception; the result aborts it. Settings are keyed values.
 */
using System;
using AD.Plugins.Network.Rest;

namespace AD
{
    public interface IRestClient
    {
        IAbortable MakeRequest(RestRequest restRequest, Action<RestResponse> successAction, Action<Exception> errorAction);
        IAbortable MakeRequest(RestRequest restRequest, Action<StreamRestResponse> successAction, Action<Exception> errorAction);

        void ClearSetting(string key);
        void SetSetting(string key, object value);
    }
}
