using System.Diagnostics;

namespace ObvaTor.Core.Utils
{
    public static class Trace
    {
        private static TraceSource ts = new TraceSource("GarmeVio-DataFacet");

        public static void Message(string message)
        {
            ts.TraceInformation(message);
        }

        public static void Message(string message, params object[] args)
        {
            ts.TraceInformation(message, args);
        }

        public static void Warning(string message)
        {
            ts.TraceEvent(TraceEventType.Warning, 0, message);
        }

        public static void Warning(string message, params object[] args)
        {
            ts.TraceEvent(TraceEventType.Warning, 0, message, args);
        }

        public static void Error(string message)
        {
            ts.TraceEvent(TraceEventType.Error, 0, message);
        }

        public static void Error(string message, params object[] args)
        {
            ts.TraceEvent(TraceEventType.Error, 0, message, args);
        }
    }
}
