/*
 * A WebClient that keeps a session's cookies across calls. GetWebRequest gives each HttpWebRequest
 * the same CookieContainer, and both GetWebResponse overloads add the response's cookies back into
 * it. A later request on the same instance therefore sends cookies that earlier responses set. The
 * synchronous overload also stores the final response URI.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace Lorviren.Cloud.Web.Server
{
    /// <summary>
    /// The attribute stops Visual Studio from opening this component class in the designer view.
    /// </summary>
    [DesignerCategory("Code")]
    public class CookieAwareWebClient : WebClient
    {
        public CookieAwareWebClient()
        {
            CookieContainer = new CookieContainer();
        }

        /// <summary>
        /// A null or empty value leaves the request's content type unchanged.
        /// </summary>
        public String ContentType { get; set; }
        public CookieContainer CookieContainer { get; private set; }
        public Uri ResponseUri { get; private set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // Non-HTTP requests, such as file URIs, get neither cookies nor a content type.
            HttpWebRequest webRequest = request as HttpWebRequest;
            if (webRequest != null)
            {
                webRequest.CookieContainer = CookieContainer;
                if(!String.IsNullOrEmpty(ContentType))
                {
                    webRequest.ContentType = ContentType;
                }
            }
            return request;
        }

        protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result)
        {
            var response = base.GetWebResponse(request, result);
            ReadCookies(response);
            return response;
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            var response = base.GetWebResponse(request);
            ResponseUri = response.ResponseUri;
            ReadCookies(response);
            return response;
        }

        private void ReadCookies(WebResponse r)
        {
            var response = r as HttpWebResponse;
            if (response != null)
            {
                CookieCollection cookies = response.Cookies;
                // A cookie with the same name, domain and path as one already held replaces the
                // old one.
                CookieContainer.Add(cookies);
            }
        }
    }
}
