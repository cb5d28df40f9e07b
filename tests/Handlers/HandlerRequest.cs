using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;

namespace Lorviren.Tests.Handlers
{
    /// <summary>
    /// One request to a handler through ASP.NET's own request and response, in the AppDomain of InSite (made
    /// to look hosted, rooted at the test output folder), where the in-process WebSync and push stand-ins can be
    /// read afterwards.
    /// </summary>
    class HandlerRequest : SimpleWorkerRequest
    {
        private readonly string verb, contentType;
        private readonly byte[] body;

        public static readonly string AppPath = AppDomain.CurrentDomain.BaseDirectory;

        private static readonly Lazy<Runner> Site = new Lazy<Runner>(() =>
        {
            var domain = AppDomain.CreateDomain("site", null, new AppDomainSetup
            {
                ApplicationBase = AppPath,
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
            });
            return (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
        });

        /// <summary>
        /// Runs the static test body in an AppDomain of its own that looks hosted. Mono's ConfigurationManager then
        /// reads the Web.config of the application path (here a copy of the tests' configuration), so the other
        /// tests' AppDomain is left as it is.
        /// </summary>
        public static void InSite(Action body)
        {
            var error = Site.Value.Run(body.Method.DeclaringType.AssemblyQualifiedName, body.Method.Name);
            if (error != null)
                throw new Exception(error);
        }

        private class Runner : MarshalByRefObject
        {
            public Runner()
            {
                File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, Path.Combine(AppPath, "Web.config"), true);
                AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
                AppDomain.CurrentDomain.SetData(".appPath", AppPath);
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
            }

            public string Run(string type, string method)
            {
                try
                {
                    Type.GetType(type).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, null);
                    return null;
                }
                catch (TargetInvocationException e)
                {
                    return e.InnerException.ToString();
                }
            }
        }

        private HandlerRequest(string page, string query, string verb, string contentType, byte[] body, TextWriter output)
            : base(page, query, output)
        {
            this.verb = verb;
            this.contentType = contentType;
            this.body = body ?? new byte[0];
        }

        public int Status { get; private set; } = 200;

        public override string GetHttpVerbName() => verb;
        public override string GetKnownRequestHeader(int index) =>
            index == HeaderContentType ? contentType : index == HeaderContentLength ? body.Length.ToString() : base.GetKnownRequestHeader(index);
        public override byte[] GetPreloadedEntityBody() => body;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override void SendStatus(int statusCode, string statusDescription) => Status = statusCode;

        /// <summary>Runs the handler; returns the status and the response text.</summary>
        public static Tuple<int, string> Run(IHttpHandler handler, string verb, string page, string query,
            string contentType = null, byte[] body = null, IIdentity user = null)
        {
            var output = new StringWriter();
            var request = new HandlerRequest(page, query, verb, contentType, body, output);
            var context = new HttpContext(request);
            HttpContext.Current = context;
            try
            {
                if (user != null)
                    context.User = new GenericPrincipal(user, new string[0]);
                handler.ProcessRequest(context);
                context.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }
            return Tuple.Create(request.Status, output.ToString());
        }
    }
}
