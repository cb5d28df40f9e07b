/*
 * Checks the script bundling handler in the hosted site domain. A package list names script files,
 * and the handler returns them joined as written in debug mode, minified otherwise, or as an error
 * text when a script fails to parse.
 */
using System.IO;
using Lorviren.Cloud.Web.Site.Scripts;
using Xunit;

namespace Lorviren.Tests.Handlers
{
    public class ScriptsHandlerTests
    {
        private static void Package(string target, params string[] scripts)
        {
            Directory.CreateDirectory(Path.Combine(HandlerRequest.AppPath, "scripts", "packages"));
            // A package list is a "#" header line, a blank line, then one app-relative path per
            // script, stored as scripts/packages/{target}.txt.
            var lines = "# " + target + "\n\n";
            for (int i = 0; i < scripts.Length; i++)
            {
                File.WriteAllText(Path.Combine(HandlerRequest.AppPath, "scripts", target + i + ".js"), scripts[i]);
                lines += "~/scripts/" + target + i + ".js\n";
            }
            File.WriteAllText(Path.Combine(HandlerRequest.AppPath, "scripts", "packages", target + ".txt"), lines);
        }

        [Fact]
        public void BundleOfTwoScriptsIsMinifiedUnlessDebug() => HandlerRequest.InSite(Bundle);

        private static void Bundle()
        {
            Package("bundle", "// adds\nfunction add(first, second) {\n    return first + second;\n}\n", "var twice = function (value) { return add(value, value); };\n");

            var debug = HandlerRequest.Run(new Scripts(), "GET", "Scripts.ashx", "target=bundle&debug=true");
            var minified = HandlerRequest.Run(new Scripts(), "GET", "Scripts.ashx", "target=bundle");

            // Debug output is each script as written followed by one extra newline. Line endings
            // are normalised so the check holds on any platform.
            Assert.Equal("// adds\nfunction add(first, second) {\n    return first + second;\n}\n\n"
                + "var twice = function (value) { return add(value, value); };\n\n", debug.Item2.Replace("\r\n", "\n"));
            // Minified output drops the comment and whitespace and shortens parameter names.
            Assert.Equal("function add(n,t){return n+t}var twice=function(n){return add(n,n)}", minified.Item2);
        }

        [Fact]
        public void ScriptThatDoesNotParseIsReported() => HandlerRequest.InSite(Broken);

        private static void Broken()
        {
            Package("broken", "var fine = 1;\n", "var broken = ;\n");

            var response = HandlerRequest.Run(new Scripts(), "GET", "Scripts.ashx", "target=broken");

            Assert.StartsWith("Failed to load JS: ", response.Item2);
            // The report ends with the text of the statement that did not parse.
            Assert.EndsWith(";3;var broken = ;", response.Item2);
        }
    }
}
