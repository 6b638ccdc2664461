/*
 * Holds the shared log4net logger named by the DefaultLoggerName app setting; when that setting is
 * missing or blank, Log stays null, so callers must check it.
 */
using System;
using System.Configuration;

using log4net;
using log4net.Core;

namespace Helpers
{
    public class LogHelper
    {
        public static ILog Log { get; protected set; }
        static LogHelper()
        {
            String loggerName;
            if(!StringHelper.IsnullOrBlank((loggerName = ConfigurationSettings.AppSettings["DefaultLoggerName"])))
            {
                Log = LogManager.GetLogger(loggerName);
            }
        }
    }
}
