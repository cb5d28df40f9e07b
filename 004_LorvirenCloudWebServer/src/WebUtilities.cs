using System.IO;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lorviren.Cloud.Web.Server
{
    /// <summary>
    /// Helpers for the site's request handlers.
    /// </summary>
    public static class WebUtilities
    {
        /// <summary>
        /// The site's App_Data folder, created when missing.
        /// </summary>
        public static string GetRootAppDataPath()
        {
            string path = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The current request's data as T: its JSON body when the request is sent as JSON, otherwise its
        /// form fields by name.
        /// </summary>
        public static T DeserializeHttpRequestData<T>()
        {
            HttpRequest request = HttpContext.Current.Request;
            if (request.ContentType.StartsWith("application/json", System.StringComparison.OrdinalIgnoreCase))
            {
                request.InputStream.Position = 0;
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
                {
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                }
            }

            JObject fields = new JObject(request.Form.AllKeys.Where(k => k != null).Select(k => new JProperty(k, request.Form[k])));
            return fields.ToObject<T>();
        }
    }
}
