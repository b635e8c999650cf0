/*
 * Extends a tax hit with its text, key-value properties, partial taxonomies with their term count,
 * and the ids of matched terms; Properties starts as an empty list, while the other collections
 * start null.
 */
using System;
using System.Collections.Generic;

namespace ObvaTor.Core.Model
{
    public class TaxHitDetails : TaxHit
    {
        public TaxHitDetails()
        {
            Properties = new List<KeyValuePair<string, string>>();
        }

        public string Text { get; set; }
        public IEnumerable<KeyValuePair<string, string>> Properties { get; set; }
        public IEnumerable<Taxonomy> PartialTaxonomies { get; set; }
        public int PartialTaxonomiesTermCount { get; set; }

        public IEnumerable<Guid> MatchedTerms { get; set; }
    }
}
