/*
 * Exception types for taxonomy management: the base type has the three standard constructors, and
 * TaxonomyExportException derives from it, so a handler that catches the base type also receives
 * export failures; the export type has only constructors that take a message.
 */
using System;

namespace ObvaTor.Core.Services.TaxonomyManager {
    public class TaxonomyManagementException : Exception {
        public TaxonomyManagementException() : base() { }

        public TaxonomyManagementException(string message) : base(message) { }

        public TaxonomyManagementException(string message, Exception innerException)
            : base(message, innerException) {
            ;
        }
    }

    public class TaxonomyExportException : TaxonomyManagementException {
        public TaxonomyExportException(string msg) : base(msg) { }

        public TaxonomyExportException(string msg, Exception innerException) : base(msg, innerException) { }
    }
}
