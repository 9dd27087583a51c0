/*
 * Logs at five levels plus exceptions; each call takes a tag and a message with {0}-style
 * placeholders filled from args, as POIDataService calls it.
 */
using System;

namespace AD
{
    public interface ILogger
    {
        void Debug(string tag, string message, params object[] args);
        void Error(string tag, string message, params object[] args);
        void Info(string tag, string message, params object[] args);
        void Verbose(string tag, string message, params object[] args);
        void Warn(string tag, string message, params object[] args);

        void Exception(string tag, object exception, string message, params object[] args);
    }
}
