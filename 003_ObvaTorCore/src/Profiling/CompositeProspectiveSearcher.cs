/*
 * Answers prospective searches by running two searchers over the same token stream and merging the
 * rule ids they return. Simple rules go to a term-hash searcher and general Lucene queries go to a
 * Lucene-based one. The ids given with the general queries at construction decide where later rule
 * edits are sent. Search wraps the stream in a caching filter, so tokens read by the first
 * searcher can be replayed to the second.
 */
using System.Collections.Generic;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.Profiling
{
    public class CompositeProspectiveSearcher<TId> : UpdateableProspectiveSearcher<TId>
    {
        private TermHashProspectiveSearcher<TId> fastSearcher;
        private LuceneProspectiveSearcher<TId> luceneSearcher;
        /// <summary>
        /// Filled only at construction; AddRule never adds to it, so a rule whose id was not among
        /// the general queries always goes to the term-hash searcher.
        /// </summary>
        private HashSet<TId> queryIdsForLuceneSearcher;

        public CompositeProspectiveSearcher
            (List<KeyValuePair<SimpleQuery, TId>> specializedQueries, List<KeyValuePair<Query, TId>> generalQueries)
        {
            fastSearcher = new TermHashProspectiveSearcher<TId>(specializedQueries);
            luceneSearcher = new LuceneProspectiveSearcher<TId>(generalQueries);

            queryIdsForLuceneSearcher = new HashSet<TId>();
            foreach (KeyValuePair<Query, TId> kvp in generalQueries)
            {
                queryIdsForLuceneSearcher.Add(kvp.Value);
            }

            Trace.Message("Composite searcher: loaded {0} specialized rules {1} general lucene rules", specializedQueries.Count, generalQueries.Count);
        }

        public override ICollection<TId> Search(TokenStream tokenStream)
        {
            // Switch to a reanable stream, circumvents a design flaw in Lucene
            tokenStream.Reset();
            // The caching filter records tokens as the first searcher consumes them; the Reset
            // that follows replays that cache for the Lucene searcher instead of reading the
            // source stream again.
            var sinkTokenizer = new CachingTokenFilter(tokenStream);

            // A set, so an id matched by both searchers appears only once.
            var res = new HashSet<TId>();
            res.UnionWith(fastSearcher.Search(sinkTokenizer));
            sinkTokenizer.Reset();
            res.UnionWith(luceneSearcher.Search(sinkTokenizer));

            return res;
        }

        public override void AddRule(Query query, TId id)
        {
            if (queryIdsForLuceneSearcher.Contains(id))
            {
                luceneSearcher.AddRule(query, id);
            }
            else
            {
                fastSearcher.AddRule(query, id);
            }
        }

        public override void RemoveRule(Query query, TId id)
        {
            if (queryIdsForLuceneSearcher.Contains(id))
            {
                luceneSearcher.RemoveRule(query, id);
            }
            else
            {
                fastSearcher.RemoveRule(query, id);
            }
        }

        public override void UpdateRule(Query query, TId id)
        {
            if (queryIdsForLuceneSearcher.Contains(id))
            {
                luceneSearcher.UpdateRule(query, id);
            }
            else
            {
                fastSearcher.UpdateRule(query, id);
            }
        }
    }
}
