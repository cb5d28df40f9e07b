using System;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Web.Serialization
{
    /// <summary>
    /// The JSON settings every JsonConvert call of the server uses by default, for the entities it writes:
    /// back references (a company's host lists its companies) are left out instead of failing the whole write,
    /// and so is a navigation that was not loaded before its database context closed (reading it would need the
    /// closed context).
    /// </summary>
    public static class SerializationSettings
    {
        public static void Initialize()
        {
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Error = (sender, e) => e.ErrorContext.Handled = e.ErrorContext.Error.GetBaseException() is ObjectDisposedException
            };
        }
    }
}
