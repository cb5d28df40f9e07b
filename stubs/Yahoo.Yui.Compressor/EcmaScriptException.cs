// Stand-in for EcmaScript.NET (EcmaScriptException): a script that does not parse, with the line it
// was found on (1-based) and that line's text.
using System;

namespace EcmaScript.NET
{
    public class EcmaScriptException : Exception
    {
        public EcmaScriptException(string message, int lineNumber, string lineSource)
            : base(message)
        {
            LineNumber = lineNumber;
            LineSource = lineSource;
        }

        public int LineNumber { get; private set; }
        public string LineSource { get; private set; }
    }
}
