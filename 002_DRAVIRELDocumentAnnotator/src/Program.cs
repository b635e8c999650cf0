/*
 * Entry point that runs the document annotator as a Windows service. It also writes any unhandled
 * exception to the event log.
 */
#region using directives

using System;
using System.Diagnostics;
using System.ServiceProcess;

#endregion

namespace DRAVIREL.DocumentAnnotator
{
	internal static class Program
	{
		private static void Main()
		{
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			Trace.TraceInformation("Entered Program.Main()");
            var servicesToRun = new ServiceBase[]
                                {
                                    new DocumentAnnotatorService()
                                };
            // ServiceBase.Run blocks until the service stops, so the exit trace below is written
            // only after shutdown.
            ServiceBase.Run(servicesToRun);
			Trace.TraceInformation("Exiting Program.Main()");
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// The first argument is the event source, so entries appear under the source
			// "Application".
			EventLog.WriteEntry("Application", "Unhandled exception:\r\n" + e.ExceptionObject, EventLogEntryType.Error);
		}
	}
}
