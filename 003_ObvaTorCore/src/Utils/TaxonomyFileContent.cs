/*
 * Holds what TaxonomySerializer.Load read: taxonomy, licence flag, language, multilingual id.
 */
using System;
using ObvaTor.Core.Model;

namespace ObvaTor.Core.Utils
{
    public sealed class TaxonomyFileContent
    {
        public Taxonomy Taxonomy;
        public Boolean Licenced;
        public string Language;
        public Guid? MultilingualId;
    }
}
