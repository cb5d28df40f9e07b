// Stand-in for Yahoo.Yui.Compressor (JavaScriptCompressor, CustomErrorReporter, LoggingType): hands the
// minifying on to NUglify. NUglify's warnings go to the error reporter's Warning (traced); its first
// error goes to the reporter's Error, which throws EcmaScriptException with the message, line number
// and line source.
using System;
using System.Diagnostics;
using EcmaScript.NET;
using NUglify;
using NUglify.JavaScript;

namespace Yahoo.Yui.Compressor
{
    public enum LoggingType
    {
        Debug
    }

    public class CustomErrorReporter
    {
        public CustomErrorReporter(LoggingType loggingType)
        {
            this.loggingType = loggingType;
        }

        private readonly LoggingType loggingType;

        internal void Warning(string message, int line, int column, string lineSource)
        {
            Trace.WriteLine(string.Format("[WARNING] {0} (line {1}, column {2}) {3}", message, line, column, lineSource), loggingType.ToString());
        }

        internal void Error(string message, int line, string lineSource)
        {
            throw new EcmaScriptException(message, line, lineSource);
        }
    }

    public class JavaScriptCompressor
    {
        public CustomErrorReporter ErrorReporter { get; set; }

        public string Compress(string source)
        {
            var reporter = ErrorReporter ?? new CustomErrorReporter(LoggingType.Debug);
            var result = Uglify.Js(source, new CodeSettings());
            var lines = source.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            foreach (var message in result.Errors)
            {
                var lineSource = message.StartLine >= 1 && message.StartLine <= lines.Length ? lines[message.StartLine - 1] : null;
                if (message.IsError)
                    reporter.Error(message.Message, message.StartLine, lineSource);
                else
                    reporter.Warning(message.Message, message.StartLine, message.StartColumn, lineSource);
            }
            return result.Code;
        }
    }
}
