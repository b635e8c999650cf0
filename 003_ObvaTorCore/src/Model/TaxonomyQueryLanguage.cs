/*
 * Query languages for taxonomy rules; Lucene is the only value.
 */
using System.Xml.Serialization;

namespace ObvaTor.Core.Model
{
    public enum TaxonomyQueryLanguage
    {
		Lucene
    }
}
