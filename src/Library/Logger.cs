/*
 * Logs an exception at Info level through one shared log4net logger, with its message as the text
 * and the exception attached.
 */
using System;
using log4net;

namespace CALVARA.Library
{
    public static class Logger
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Logger));

        public static void LogInfo(Exception ex)
        {
            log.Info(ex.Message, ex);
        }
    }
}
