// Does the capture application's part: creates ProcessTaxonomy and prints what GetTaxonomy returns.
using System;
using System.IO;
using IxlaTo;

namespace IxlaToExample
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Exactly seven arguments are needed, one for each GetTaxonomy parameter; any other
            // count ends with exit code 2.
            if (args.Length != 7)
            {
                Console.Error.WriteLine("usage: IxlaToExample.exe <profiler SOAP url> <title> <path> <text file> <taxonomies> <fields> <removePrefix true|false>");
                return 2;
            }
            var processTaxonomy = new ProcessTaxonomy();
            // The text file is read whole into a string. bool.Parse accepts only "true" or
            // "false", ignoring case, and throws FormatException otherwise.
            Console.WriteLine(processTaxonomy.GetTaxonomy(args[0], args[1], args[2], File.ReadAllText(args[3]), args[4], args[5], bool.Parse(args[6])));
            return 0;
        }
    }
}
