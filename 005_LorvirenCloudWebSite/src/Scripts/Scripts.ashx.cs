/*
 * An HTTP handler that serves a script package. The target query value names a list file under
 * ~/scripts/packages, and each non-comment line of that file is a script path. Outside debug mode,
 * the concatenated scripts are compressed with the YUI JavaScript compressor and cached per target
 * in static dictionaries shared by all requests. The cache is rebuilt when the list file changes
 * or refresh=true, and the reply carries thirty-day private cache headers. In debug mode the raw
 * concatenation is sent without cache headers. Only compressor errors are caught.
 */
namespace Lorviren.Cloud.Web.Site.Scripts
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Web;
    using EcmaScript.NET;
    using log4net;
    using Yahoo.Yui.Compressor;

    /// <summary>
    /// Serves script packages, concatenated and compressed.
    /// </summary>
    public class Scripts : IHttpHandler
    {
        #region Fields
        /// <summary>
        /// A per-instance logger; IsReusable is false, so each request gets a new handler and a new
        /// logger.
        /// </summary>
        private log4net.ILog Log = LogManager.GetLogger(typeof(Scripts));
        #endregion

        /// <summary>
        /// _cache holds compressed text per target, and _dtCached holds the UTC time it was built.
        /// Both are static, so they outlive handler instances and are shared across requests.
        /// </summary>
        private static ConcurrentDictionary<string, string> _cache = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, DateTime> _dtCached = new ConcurrentDictionary<string, DateTime>();

		#region Methods
        public void ProcessRequest(HttpContext context)
        {
            var debug = false;
            var refresh = false;
            JavaScriptCompressor compressor = new JavaScriptCompressor();
            compressor.ErrorReporter = new CustomErrorReporter(LoggingType.Debug);
            try
            {
                string code = string.Empty;
                string target = context.Request.QueryString["target"];
                // For example, target=main maps to ~/scripts/packages/main.txt.
                string path = context.Server.MapPath("~/scripts/packages/" + target + ".txt");
                // Values that are missing or are not true/false leave both flags false.
                bool.TryParse(context.Request.QueryString["debug"], out debug);
                bool.TryParse(context.Request.QueryString["refresh"], out refresh);
                if (!File.Exists(path))
                {
                    throw new Exception("The specified target (" + path + ") is invalid.");
                }

                if (debug)
                {
                    code = ReadScripts(context, path);
                }
                else
                {
                    // Freshness depends only on the list file's write time, so edits to a listed
                    // script are picked up only after the list file changes or refresh=true is
                    // sent.
                    if ((!_dtCached.ContainsKey(target) || File.GetLastWriteTimeUtc(path) > _dtCached[target]) || refresh)
                    {
                        code = ReadScripts(context, path);
                        // The compressed text is stored in the cache and used for this response in
                        // one assignment.
                        code = _cache[target] = compressor.Compress(code);
                        _dtCached[target] = DateTime.UtcNow;
                    }
                    else
                    {
                        code = _cache[target];
                    }
                    // Thirty days. Private means only the browser, not shared proxies, may keep
                    // the response.
                    this.AddCacheHeaders(context, new TimeSpan(30, 0, 0,0));
                }
                context.Response.ContentType = "text/javascript";
                context.Response.Write(code);
            }
            catch (EcmaScriptException ex)
            {
                Log.Error(ex);
            	// The error text is written as the response body in place of the package. Logging
            	// happens first.
            	context.Response.Write("Failed to load JS: " + ex.Message + ";" + ex.LineNumber + ";" + ex.LineSource);
            }
        }

        /// <summary>
        /// Sets expiry three ways from maxAge: Expires in minutes, an absolute expiry, and max-age.
        /// For example, thirty days gives Expires = 43200.
        /// </summary>
        private void AddCacheHeaders(HttpContext context, TimeSpan maxAge)
        {            
            context.Response.Expires = (int)maxAge.TotalMinutes;
            context.Response.Cache.SetExpires(DateTime.Now.Add(maxAge));
            context.Response.Cache.SetMaxAge(maxAge);
            context.Response.Cache.SetCacheability(HttpCacheability.Private);
            // Makes the ASP.NET cache ignore client Cache-Control headers that would invalidate it
            // before expiry.
            context.Response.Cache.SetValidUntilExpires(true);
        }
        
        /// <summary>
        /// For each listed path, emits a script that creates a script element pointing at the
        /// app-absolute URL and inserts it at the top of head, instead of inlining the file's
        /// contents.
        /// </summary>
        private string ReadScriptsAsWriteLines(HttpContext context, string path)
        {
            var lines = File.ReadAllLines(path);

            var scriptLiterals = new StringBuilder();
            foreach (var line in lines)
            {
                // Lines starting with # after trimming are comments, and blank lines are skipped.
                if (!line.Trim().StartsWith("#") && !string.IsNullOrEmpty(line.Trim()))
                {
                    // VirtualPathUtility.ToAbsolute accepts only app-relative (~/) or rooted paths
                    // and throws on others.
                    scriptLiterals.AppendLine("var script = document.createElement('script'); script.src='" + VirtualPathUtility.ToAbsolute(line.Trim()) + "'; document.getElementsByTagName('head')[0].insertBefore(script, document.getElementsByTagName('script', document.getElementsByTagName('head')[0])[0]);");
                }
            }
            return scriptLiterals.ToString();
        }

        /// <summary>
        /// Reads each listed file in order and appends each with a line break, so the script order
        /// in a package is the order of its list.
        /// </summary>
        private string ReadScripts(HttpContext context, string path)
        {
            var lines = File.ReadAllLines(path);

            var scripts = new StringBuilder();
            foreach (var line in lines)
            {
                if (!line.Trim().StartsWith("#") && !string.IsNullOrEmpty(line.Trim()))
                {
                    var sPath = context.Server.MapPath(line);
                    if (File.Exists(sPath))
                    {
                        var code = File.ReadAllText(sPath);
                        scripts.AppendLine(code);
                    }
                    else
                    {
                        // A missing script fails the whole package, with its physical path as the
                        // message. This is not an EcmaScriptException, so it is not caught in
                        // ProcessRequest.
                        throw new Exception(sPath);
                    }
                }
            }
            return scripts.ToString();
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
		#endregion
    }
}
