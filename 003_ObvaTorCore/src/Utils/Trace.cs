/*
 * Routes information, warning and error messages to one shared TraceSource named by a constant, so
 * listeners configured for that source receive them. Warnings and errors are sent as trace events
 * with id 0. The overloads with args pass a format string and its arguments through unchanged.
 */
using System.Diagnostics;

namespace ObvaTor.Core.Utils
{
    public static class Trace
    {
        private static TraceSource traceSource = new TraceSource(Constants.TraceSourceName);

        public static void Message(string message)
        {
            traceSource.TraceInformation(message);
        }

        public static void Message(string message, params object[] args)
        {
            traceSource.TraceInformation(message, args);
        }

        public static void Warning(string message)
        {
            traceSource.TraceEvent(TraceEventType.Warning, 0, message);
        }

        public static void Warning(string message, params object[] args)
        {
            traceSource.TraceEvent(TraceEventType.Warning, 0, message, args);
        }

        public static void Error(string message)
        {
            traceSource.TraceEvent(TraceEventType.Error, 0, message);
        }

        public static void Error(string message, params object[] args)
        {
            traceSource.TraceEvent(TraceEventType.Error, 0, message, args);
        }
    }
}
