/*
 * Matches one piece of text against a list of stored Lucene queries and returns the ids of every
 * query that hits. Rules are added, replaced or removed by id, and the list stays in memory across
 * calls.
 */
using System;
using System.Collections.Generic;
using Lucene.Net.Index;
using Lucene.Net.Documents;
using Lucene.Net.Store;
using Lucene.Net.Search;
using Lucene.Net.Analysis;
using ObvaTor.Core.Lucene;
using ObvaTor.Core.Utils;
namespace ObvaTor.Core.Profiling
{
    class LuceneProspectiveSearcher<TId> : UpdateableProspectiveSearcher<TId>
    {
        private Analyzer analyzer = LuceneFactory.GetAnalyzer();

        private List<KeyValuePair<Query, TId>> queryList;

        public LuceneProspectiveSearcher(IEnumerable<KeyValuePair<Query, TId>> queries)
        {
            queryList = new List<KeyValuePair<Query, TId>>(queries);
        }

        public override ICollection<TId> Search(TokenStream tokenStream)
        {
            var result = new HashSet<TId>();

            Document doc = new Document();
            // The field takes an already tokenized stream, so the analyzer given to the writer
            // does not analyze this text again.
            doc.Add(new TextField("body", tokenStream));

            RAMDirectory ramDir = new RAMDirectory();
            IndexWriter writer = new IndexWriter(ramDir, new IndexWriterConfig(Constants.LUCENE_VERSION, analyzer));
            writer.AddDocument(doc);
            writer.Dispose();
            
            var searcher = new IndexSearcher(DirectoryReader.Open(ramDir)); 

            DateTime start = DateTime.Now;
            
            // Search the Query
            foreach (var entry in queryList)
            {
                TopDocs topDocs = null;
                // A query that throws is logged and rethrown, which ends the whole search. Asking
                // for one hit is enough, since only the hit count matters.
                CodeGuard.LogExceptions(() => topDocs = searcher.Search(entry.Key, 1));
                int tot = topDocs == null ? 0 : topDocs.TotalHits;
                if (tot < 1) continue;

                result.Add(entry.Value);
            }
            searcher.IndexReader.Dispose();
            ramDir.Dispose();
            return result;
        }

        public override void AddRule(Query query, TId id)
        {
            queryList.Add(new KeyValuePair<Query, TId>(query, id));
        }

        public override void RemoveRule(Query query, TId id)
        {
            // Matches by id only and removes the first such entry. It must break at once, because
            // changing the list during a foreach makes the next step throw.
            foreach (KeyValuePair<Query, TId> kvp in queryList)
            {
                if (kvp.Value.Equals(id))
                {
                    queryList.Remove(kvp);
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the query of the first entry with this id, at the same position. When no entry
        /// has the id, nothing is added.
        /// </summary>
        public override void UpdateRule(Query query, TId id)
        {
            int i = 0;
            foreach (KeyValuePair<Query, TId> kvp in queryList)
            {
                if (kvp.Value.Equals(id))
                {
                    KeyValuePair<Query, TId> newKvp = new KeyValuePair<Query,TId>(query, id);
                    queryList[i] = newKvp;
                    break;
                }
                i++;
            }
        }
    }
}
