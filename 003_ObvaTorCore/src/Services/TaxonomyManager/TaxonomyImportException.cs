/*
 * Taxonomy management exception for import failures, with the usual empty, message, and
 * message-with-inner-exception constructors passed through to the base.
 */
using System;

namespace ObvaTor.Core.Services.TaxonomyManager
{
    public class TaxonomyImportException : TaxonomyManagementException
    {
        public TaxonomyImportException()
        {
        }
        public TaxonomyImportException(string message)
            : base(message)
        {
        }

        public TaxonomyImportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
