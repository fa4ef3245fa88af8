/*
 * Wraps a log4net logger and maps the four event types to log4net levels. The static constructor
 * configures log4net from log4net.config in the base directory before the first Log call. Event
 * type values outside the four named cases are dropped without logging.
 */
using log4net;
using log4net.Config;
using System;
using System.IO;

namespace MediaConfigComponents;

public static class Logger
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Logger));

    static Logger()
    {
        XmlConfigurator.Configure(new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "log4net.config"));
    }
 
    public static void Log(EventTypes eventType, string message)
    {
        switch (eventType)
        {
            case EventTypes.Info:
                logger.Info(message);
                break;

            case EventTypes.Warning:
                logger.Warn(message);
                break;

            case EventTypes.Error:
                logger.Error(message);
                break;

            case EventTypes.Debug:
                logger.Debug(message);
                break;

            default:
                break;
        }
    }

    public enum EventTypes
    {
        Info = 1,
        Warning = 2,
        Error = 3,
        Debug = 4
    }
}
