/*
 * Exception for SKOS import failures, with an empty and a message-only constructor.
 */
using System;

namespace ObvaTor.Core.SkosImport
{
    public class SkosImportException : Exception
    {
        public SkosImportException()
            : base()
        {
        }
        public SkosImportException(string message)
            : base(message)
        {
        }
    }
}
