/*
 * Helpers that log and rethrow exceptions and find the install directory and the program data
 * directory, choosing the latter by a settings flag.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.IO;

namespace DRAVIREL.DocumentAnnotator
{
    static class Utils
    {
        internal static void LogExceptions(Action code)
        {
            try
            {
                code();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
                // A bare throw rethrows the same exception with its stack trace once it is logged.
                throw;
            }
        }

        internal static string GetInstallDir()
        {
            Uri exPath = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string binDir = Path.GetDirectoryName(exPath.LocalPath);

            // Returns the parent of the assembly's folder, so ...\App\bin\x.dll gives ...\App.
            return Path.GetDirectoryName(binDir);
        }



        internal static string GetProgramDataDir()
        {
            // When this flag is false, program data is kept in the install directory itself.
            if (Properties.Settings.Default.ProgramDataInProgramFiles)
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GarmeVio\DocumentAnnotatorService");
            }
            else
            {
                return Utils.GetInstallDir();
            }
        }
 

        }
}
