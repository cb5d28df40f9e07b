// Stand-in for FM (Frozen Mountain core): the static Log facade the project calls. Messages go to
// the settable Provider (FM.Log4Net.LogProvider hands them on to log4net); with no provider set,
// nothing is written.
using System;

namespace FM
{
    public abstract class LogProvider
    {
        public abstract void Info(string message);
        public abstract void Error(string message, Exception ex);
    }

    public static class Log
    {
        public static LogProvider Provider { get; set; }

        public static void Info(string message)
        {
            var provider = Provider;
            if (provider != null)
                provider.Info(message);
        }

        public static void InfoFormat(string format, params object[] args)
        {
            var provider = Provider;
            if (provider != null)
                provider.Info(string.Format(format, args));
        }

        public static void Error(string message)
        {
            Error(message, null);
        }

        public static void Error(string message, Exception ex)
        {
            var provider = Provider;
            if (provider != null)
                provider.Error(message, ex);
        }

        public static void ErrorFormat(string format, params object[] args)
        {
            var provider = Provider;
            if (provider != null)
                provider.Error(string.Format(format, args), null);
        }
    }
}
