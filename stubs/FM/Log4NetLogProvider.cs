// Stand-in for FM.Log4Net: a log provider for FM.Log that hands every message on to log4net,
// through the logger named "FM".
using System;
using log4net;

namespace FM.Log4Net
{
    public class LogProvider : FM.LogProvider
    {
        private readonly ILog logger = LogManager.GetLogger("FM");

        public override void Info(string message)
        {
            logger.Info(message);
        }

        public override void Error(string message, Exception ex)
        {
            if (ex == null)
                logger.Error(message);
            else
                logger.Error(message, ex);
        }
    }
}
