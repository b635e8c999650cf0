using System;
using System.Collections.Generic;
using ObvaTor.Core.Utils;
using Lucene.Net.Analysis;
using Lucene.Net.Search;

namespace ObvaTor.Core.Profiling {
    /// <summary>
    /// Base class for token stream searchers.
    /// </summary>
    public abstract class ProspectiveSearcher<TId> {
        /// <summary>
        /// Searches filter ids in the token stream.
        /// </summary>
        /// <param name="tokenStream">The token stream to be searched.</param>
        /// <returns>A list of matched filter ids.</returns>
        public abstract ICollection<TId> Search(TokenStream tokenStream);

        #region Factory methods

        /// <summary>
        /// Creates a lucene based searcher for the queries.
        /// </summary>
        /// <returns>A lucene based token steam searcher.</returns>
        public static ProspectiveSearcher<TId> CreateLuceneSearcher(IEnumerable<KeyValuePair<Query, TId>> queries) {
            return new LuceneProspectiveSearcher<TId>(queries);
        }

        /// <summary>
        /// Creates a token hash directed searcher for the queries.
        /// </summary>
        /// <returns>A token hash directed token stream searcher.</returns>
        public static ProspectiveSearcher<TId> CreateTermHashSearcher(ICollection<KeyValuePair<SimpleQuery, TId>> queries) {
            return new TermHashProspectiveSearcher<TId>(queries);
        }

        /// <summary>
        /// Creates an optimized seaqrcher strategy based on the rules
        /// </summary>
        /// <returns>An optimized token stream searcher.</returns>
        public static ProspectiveSearcher<TId> CreateSearcher(IEnumerable<KeyValuePair<Query, TId>> queries) {
            List<KeyValuePair<SimpleQuery, TId>> simpleRules = new List<KeyValuePair<SimpleQuery, TId>>();
            List<KeyValuePair<Query, TId>> complexRules = new List<KeyValuePair<Query, TId>>();
            SimpleQuery? refactoredSimpleQuery;
            foreach (KeyValuePair<Query, TId> rule in queries) {
                refactoredSimpleQuery = SimpleQuery.TryCreateFromLuceneQuery(rule.Key);
                if (refactoredSimpleQuery == null) {
                    complexRules.Add(rule);
                    continue;
                }
                simpleRules.Add(new KeyValuePair<SimpleQuery, TId>(refactoredSimpleQuery.Value, rule.Value));
            }
            if (complexRules.Count == 0) {
                return CreateTermHashSearcher(simpleRules);
            }
            else if (simpleRules.Count == 0) {
                return CreateLuceneSearcher(complexRules);
            }
            Trace.Warning("Rule set for composite searcher contains complex rules ({0} of {1})", complexRules.Count, simpleRules.Count);
            return new CompositeProspectiveSearcher<TId>(simpleRules, complexRules);
        }

        #endregion
    }

    /// <summary>
    /// Base class for token stream searchers that are capable of updating their rules.
    /// </summary>
    public abstract class UpdateableProspectiveSearcher<TId> : ProspectiveSearcher<TId> {
        /// <summary>
        /// Adds a new rule to an existing searcher.
        /// </summary>
        /// <param name="query"></param>
        /// <param name="id"></param>
        public abstract void AddRule(Query query, TId id);

        /// <summary>
        /// Removes matching rules from an existing searcher.
        /// </summary>
        /// <param name="query"></param>
        /// <param name="id"></param>
        public abstract void RemoveRule(Query query, TId id);

        /// <summary>
        /// Updates a rule in an existing searcher.
        /// </summary>
        /// <param name="query"></param>
        /// <param name="id"></param>
        public abstract void UpdateRule(Query query, TId id);
    }
}
