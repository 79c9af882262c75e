/*
 * Static logging helpers. Each of the four level methods hands its format and arguments to one
 * shared Write, which sends them to the trace source and flushes.
 */
using System;
using System.IO;
using System.Diagnostics;
using Configuation;

namespace Logger
{
    /// <summary>
    /// Writes entries through one TraceSource, created on first use, into a file in
    /// AppEnvironment.LogFolder at AppEnvironment.LoggerLevel; each entry is flushed at once.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Null until the first log call builds it. After that the same instance serves every call.
        /// </summary>
        private static TraceSource g_TraceSource;
        private static TraceSource TraceSource
        {
            get
            {
                if (g_TraceSource == null)
                {
                    TraceSource traceSource = new TraceSource("Configuation");
                    // LoggerLevel and LogFolder are read only here, so changing them after the
                    // first entry has no effect on logging.
                    traceSource.Switch.Level = AppEnvironment.LoggerLevel;
                    // Clearing first removes the default listener, so entries go only to the log
                    // file.
                    traceSource.Listeners.Clear();
                    traceSource.Listeners.Add(new TextWriterTraceListener(Path.Combine(AppEnvironment.LogFolder, "Configuation.log")));
                    g_TraceSource = traceSource;
                }
                return g_TraceSource;
            }
        }
        private static void Write(TraceEventType eventType, String format, Object[] args)
        {
            // Entries below the switch level are dropped. The event id is always 0.
            TraceSource.TraceEvent(eventType, 0, format, args);
            // Flushing after every entry lets readers see it at once, which LogTests relies on.
            TraceSource.Flush();
        }
        public static void Critical(String format, params Object[] args)
        {
            Write(TraceEventType.Critical, format, args);
        }
        public static void Error(String format, params Object[] args)
        {
            Write(TraceEventType.Error, format, args);
        }
        public static void Warning(String format, params Object[] args)
        {
            Write(TraceEventType.Warning, format, args);
        }
        public static void Information(String format, params Object[] args)
        {
            Write(TraceEventType.Information, format, args);
        }
    }
}
