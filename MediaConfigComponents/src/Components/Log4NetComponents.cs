/*
 * Reads and changes the file path of the log4net appender named "RollingFileAppender", both in the
 * running log4net repository and in log4net.config in the application's base directory. The config
 * stores the path with doubled backslashes, so reading halves them and NormalizePath doubles them
 * before saving. ChangePath compares the new path with the one on file and does nothing when they
 * match.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using log4net.Appender;
using log4net;


namespace MediaConfigComponents.Components;

public class Log4NetComponents
{
    private static readonly string LOG4NET_CONFIGFILE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config");

    public static string GetPath()
    {
        var doc = new XmlDocument();
        doc.Load(LOG4NET_CONFIGFILE);

        // If no appender has that name, or its file element lacks a value attribute, the lookup
        // yields null and this line throws.
        return GetRollingFileAppenderPathAttribute(doc).Value.Replace(@"\\", @"\");
    }

    public static void ChangePath(string path)
    {
        // The live appender is switched first and the config file rewritten afterwards.
        // ActivateOptions makes log4net apply the new File value.
        if (GetPath() != path)
        {
            var rollingFileAppender = GetRollingFileAppender();
            rollingFileAppender.File = path;
            rollingFileAppender.ActivateOptions();

            UpdateConfiguration(path);
        }
    }

    static RollingFileAppender GetRollingFileAppender()
    {
        // This matches the first RollingFileAppender by type, while the config lookup matches by
        // name. First throws when the repository has none.
        return (RollingFileAppender)LogManager.GetRepository().GetAppenders()
            .First(appender => appender is RollingFileAppender);
    }

    static void UpdateConfiguration(string path)
    {
        var doc = new XmlDocument();
        doc.Load(LOG4NET_CONFIGFILE);
        GetRollingFileAppenderPathAttribute(doc).Value = NormalizePath(path);
        doc.Save(LOG4NET_CONFIGFILE);
    }

    static XmlNode GetRollingFileAppenderPathAttribute(XmlDocument doc)
    {
        // Appenders are checked in document order, and every appender element must carry a name
        // attribute. The matching appender must have a file child, or the method throws.
        var appenderList = doc.DocumentElement.GetElementsByTagName("appender");

        foreach (XmlNode node in appenderList)
        {
            if (node.Attributes is null)
            {
                throw new ApplicationException("Invalid log4net.config structure: code 1");
            }

            var name = node.Attributes["name"];
            if (name is null)
            {
                throw new ApplicationException("Invalid log4net.config structure: code 2");
            }

            if (name.InnerText == "RollingFileAppender")
            {
                var nodeList = node.ChildNodes;
                foreach (XmlNode n in nodeList)
                {
                    if (n.Name == "file")
                    {
                        return n.Attributes["value"];
                    }
                }

                throw new ApplicationException("Invalid log4net.config structure: code 4");
            }
        }

        return null;
    }

    static string NormalizePath(string path)
    {
        return path.Replace(@"\", @"\\");
    }
}
