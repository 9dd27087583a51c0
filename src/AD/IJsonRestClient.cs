/*
 * Sends a request decoded into T through callbacks, using a converter from a settable provider.
 */
using System;
using AD.Plugins.Network.Rest;

namespace AD
{
    public interface IJsonRestClient
    {
        IAbortable MakeRequestFor<T>(RestRequest restRequest, Action<DecodedRestResponse<T>> successAction, Action<Exception> errorAction);

        Func<IJsonConverter> JsonConverterProvider { get; set; }

    }
}
