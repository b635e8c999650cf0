/*
 * Answers search requests against the active Lucene index. GetTaxHits runs a parsed query,
 * optionally sorts the hits and pages them. GetTaxHitDetails returns one document's highlighted
 * body, its extra stored fields and the partial taxonomies that contain its category terms. The
 * index manager is fetched once in the constructor and names the active index directory. Every
 * search opens that directory and a fresh reader and disposes both before returning, so no reader
 * state is shared between calls. A missing or empty index directory is treated as an empty index
 * rather than as an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Activation;
using System.Net;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using ObvaTor.Core.Lucene;
using ObvaTor.Core.Model;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Services.TaxonomyManager;
using ObvaTor.Core.Utils;
using Directory = Lucene.Net.Store.Directory;

namespace ObvaTor.Core.Services.Implementation
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class IndexQueryService : IQueryIndex
    {
        /// <summary>
        /// Resolved from the service locator. When it is null, CanOperate is false and both public
        /// methods return an empty collection or null instead of searching.
        /// </summary>
        private readonly IIndexManager indexManager;

        // Public functions

        public IndexQueryService()
        {
            indexManager = ServiceLocator.GetIndexManager();
        }

        /// <summary>
        /// page is 1-based. sortorder must be exactly "asc" or "desc" (case-sensitive); any other
        /// value, including null, leaves the hits in relevance rank order. sortname picks the sort
        /// key (see SortTaxHits).
        /// </summary>
        public TaxHitCollection GetTaxHits(int page, int pageSize, string sortname, string sortorder, string query)
        {
            return CoreUtils.CatchServiceExceptions(() =>
                                  {
                                      // A null direction means GetTaxHits applies no sort.
                                      SortDirection? sortDirection = null;
                                      if ("asc" == sortorder)
                                      {
                                          sortDirection = SortDirection.Asc;
                                      }
                                      else if ("desc" == sortorder)
                                      {
                                          sortDirection = SortDirection.Desc;
                                      }

                                      if (!CanOperate())
                                      {
                                          return new TaxHitCollection();
                                      }

                                      return GetTaxHits(query, page, pageSize, sortDirection, sortname);                                     
                                  });
        }

        /// <summary>
        /// Returns null when no index manager is available. Otherwise it returns res, which stays
        /// null unless GetTaxHitDetailsImpl completes inside the logging wrapper.
        /// </summary>
        public TaxHitDetails GetTaxHitDetails(string docId, string query)
        {
            if (!CanOperate())
            {
                return null;
            }

            TaxHitDetails res = null;

            CodeGuard.LogExceptions(() =>
                                        {
                                            res = GetTaxHitDetailsImpl(docId, query);
                                        });
            
            return res;
        }

        // Non-public function

        private TaxHitDetails GetTaxHitDetailsImpl(string docId, string query)
        {
            // Every early exit returns this empty details object rather than null. Callers can
            // therefore tell an unavailable index manager (null) apart from an empty query or an
            // unknown document.
            TaxHitDetails ret = new TaxHitDetails();
            if (string.IsNullOrEmpty(query))
            {
                Trace.Warning("GetTaxHitDetailsImpl: Query is empty");
                return ret;
            }

            // The first pass finds the document through its stored unique id with a one-hit term
            // query. The index is then opened again to load the stored fields for that hit's
            // document number.
            ScoreDoc scoreDoc = SearchByFieldValue(Constants.ItemUidField, docId);
            if (scoreDoc == null)
            {
                return ret;
            }

            Directory indexDir = OpenIndexDirectory();
            if (indexDir == null)
            {
                return ret;
            }

            Document document;
            using (indexDir)
            using (var reader = DirectoryReader.Open(indexDir))
            {
                // The document number from SearchByFieldValue is used against a second reader
                // opened on the same directory.
                document = reader.Document(scoreDoc.Doc);
            }
            if (document == null)
            {
                return ret;
            }
            

            // Details carry no rank and are marked -1, unlike TaxHit entries, which are ranked
            // from 1.
            ret.Rank = -1;
            // The body is HTML-encoded before highlighting, so the only markup in Text is what the
            // highlighter's formatter inserts around matched terms. When no query term occurs in
            // the body, the highlighter gives null.
            string body = GetValue(document, Constants.ItemBodyField);
            // WebUtility: under Mono, System.Web's HttpUtility switches the process to the web configuration
            ret.Text = Highlight(WebUtility.HtmlEncode(body), query);
            ret.Title = GetValue(document, Constants.ItemTitleField);
            ret.Url = GetValue(document, Constants.ItemUrlField);

            // add custom properties

            var properties = new List<KeyValuePair<string, string>>(); 
            // Every stored field other than the five well-known ones becomes a name/value
            // property. A field repeated in the document gives one entry per occurrence.
            foreach (IIndexableField f in document.Fields)
            {
                if (f.Name == Constants.ItemBodyField ||
                    f.Name == Constants.ItemTaxNodeId ||
                    f.Name == Constants.ItemUidField ||
                    f.Name == Constants.ItemUrlField ||
                    f.Name == Constants.ItemTitleField)
                {
                    continue;
                }
                properties.Add(new KeyValuePair<string, string>(f.Name, f.GetStringValue()));
            }
            // OrderBy is stable, so properties with the same name keep their document order.
            ret.Properties = new List<KeyValuePair<string, string>>(properties.OrderBy(x => x.Key));


            // Find all taxonomies where the page's categories exist:

            var categories = GetDocumentCategories(document);

            // Category ids come from the document's taxonomy-node fields. Each one is parsed as a
            // Guid, so a malformed value throws out of this method.
            if (categories != null)
            {
                ret.MatchedTerms = categories;

                // All category ids go to the taxonomy manager in one call, which returns the
                // partial taxonomies that contain them together with a term count.
                ITaxonomyManager taxonomyManager = ServiceLocator.GetTaxonomyManager();

                TaxonomyManager.ReturnPartialTaxonomiesMessage taxonomyResult = 
                    taxonomyManager.GetPartialTaxonomiesByTermIds(
                        new GetPartialTaxonomiesMessage{TermIds = categories});

                ret.PartialTaxonomies = taxonomyResult.PartialTaxonomies;
                ret.PartialTaxonomiesTermCount = taxonomyResult.TermCount;
            }

            return ret;
        }

        /// <summary>
        /// Pages over the full hit list in memory. TotalCount is taken before slicing, so it counts
        /// all hits (at most 1000, from PerformSearch) and not only the page.
        /// </summary>
        private TaxHitCollection GetTaxHits(string query, int page, int itemsPerPage,
                                            SortDirection? order, string sortName)
        {
            TaxHitCollection ret = GetTaxHitsCollectionByQuery(query);
            if (!ret.Success)
            {
                return ret;
            }

            // Page numbers below 1 are reported as page 1. In that case the slice below is skipped
            // and every hit is returned.
            ret.Page = page > 0 ? page : 1;
            List<TaxHit> taxHits = ret.TaxHits;
            ret.TotalCount = taxHits.Count;

            if (order.HasValue && !string.IsNullOrEmpty(sortName))
            {
                taxHits = SortTaxHits(taxHits, order.Value, sortName);
            }
            // Slice into pages
            if (page > 0 && itemsPerPage > 0)
            {
                // Example: page 3 with 20 items per page gives offset 40, so hits 41 to 60 are
                // kept. A page past the end gives an empty list.
                int offset = (page - 1) * itemsPerPage;
                taxHits = taxHits.Skip(offset).Take(itemsPerPage).ToList();
            }

            ret.TaxHits = taxHits;
            return ret;
        }

        /// <summary>
        /// Any exception from parsing or searching becomes Success = false with the exception
        /// message, so a malformed query string is reported rather than thrown.
        /// </summary>
        private TaxHitCollection GetTaxHitsCollectionByQuery(string query)
        {
            TaxHitCollection ret = new TaxHitCollection();
            try
            {
                ret.TaxHits = PerformSearch(query);
                ret.Success = true;
            }
            catch (Exception e)
            {
                ret.Success = false;
                ret.ErrorMessage = e.Message;
            }
            return ret;
        }

        /// <summary>
        /// A missing or empty index gives an empty list, which GetTaxHitsCollectionByQuery still
        /// reports as a success.
        /// </summary>
        private List<TaxHit> PerformSearch(string query)
        {
            Directory indexDir = OpenIndexDirectory();
            if (indexDir == null)
            {
                return new List<TaxHit>(0);
            }
            
            using (indexDir)
            using (var reader = DirectoryReader.Open(indexDir))
            {
                var searcher = new IndexSearcher(reader);

                var parser = LuceneFactory.GetQueryParser();
                var q = parser.Parse(query);
                // Only the top 1000 hits by score are fetched; anything beyond that never reaches
                // paging or TotalCount.
                var hits = searcher.Search(q, 1000);

                List<TaxHit> result = new List<TaxHit>(hits.ScoreDocs.Length);
                // Rank is the 1-based position in score order and is assigned before any later
                // sort, so sorting by another key keeps each hit's original rank.
                int rank = 1;
                foreach (ScoreDoc hit in hits.ScoreDocs)
                {
                    Document doc = reader.Document(hit.Doc);
                    result.Add(new TaxHit { DocId = GetValue(doc, Constants.ItemUidField),
                                            Url = GetValue(doc, Constants.ItemUrlField), 
                                            Title = GetValue(doc, Constants.ItemTitleField),
                                            Rank = rank++ });
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the first hit of an exact term match, or null when the index is missing or
        /// nothing matches. The term is not analyzed, so value must equal the indexed token
        /// exactly.
        /// </summary>
        private ScoreDoc SearchByFieldValue(string field, string value)
        {
            // perform search
            Directory dir = OpenIndexDirectory();
            if (dir == null)
            {
                return null;
            }
            using (dir)
            using (var reader = DirectoryReader.Open(dir))
            {
                IndexSearcher searcher = new IndexSearcher(reader);
                TermQuery q = new TermQuery(new Term(field, value));
                TopDocs hits = searcher.Search(q, 1);

                if (hits.ScoreDocs.Length < 1)
                {
                    return null;
                }

                return hits.ScoreDocs[0];
            }
        }

        /// <summary>
        /// Returns the stored string of the first field with that name, or null when the document
        /// has no such field.
        /// </summary>
        private static string GetValue(Document document, string fieldName)
        {
            IIndexableField field = document.GetField(fieldName);
            if (field == null)
            {
                return null;
            }
            return field.GetStringValue();
        }

        /// <summary>
        /// An unknown or differently cased sort name returns the list unchanged, in rank order.
        /// Keys are boxed to object, so Rank compares as an int and the other keys compare as
        /// strings.
        /// </summary>
        private static List<TaxHit> SortTaxHits(List<TaxHit> taxHits, 
            SortDirection order, string sortName)
        {
            Func<TaxHit, object> keySelector = null;
            switch (sortName)
            { 
                case "DocId":
                    keySelector = x => x.DocId;
                    break;
                case "Rank":
                    keySelector = x => x.Rank;
                    break;
                case "Url":
                    keySelector = x => x.Url;
                    break;
                case "Title":
                    keySelector = x => x.Title;
                    break;
            }

            return keySelector == null ? taxHits : (order == SortDirection.Asc
                                                        ? taxHits.OrderBy(keySelector).ToList()
                                                        : taxHits.OrderByDescending(keySelector).ToList());
        }

        private static IEnumerable<Guid> GetDocumentCategories(Document doc)
        {
            // Each taxonomy-node field holds one node id as Guid text, so a document in several
            // categories has one such field per id.
            IIndexableField[] categories = doc.GetFields(Constants.ItemTaxNodeId);
            return categories == null ? null : new List<Guid>(categories.Select(f => new Guid(f.GetStringValue())));
        }

        /// <summary>
        /// Returns null, not an empty directory, when the active index folder does not exist or has
        /// no files directly inside it. Callers own the returned Directory and dispose it.
        /// </summary>
        private Directory OpenIndexDirectory()
        {
            // If this if the first search
            // then the index directory does not exist, so we have to 
            // return empty result set

            string indexPath = indexManager.GetIndexDirectory(indexManager.GetActiveIndex());

            DirectoryInfo indexDir = new DirectoryInfo(indexPath);

            if (!indexDir.Exists || indexDir.GetFiles().Length == 0)
            {
                 return null;
            }

            return FSDirectory.Open(indexDir);
        }

        /// <summary>
        /// NullFragmenter keeps the text as one fragment, so the whole encoded body comes back with
        /// its matches marked, not an excerpt. The query is parsed with the same factory parser the
        /// search uses, so the marked terms match the searched ones.
        /// </summary>
        private static string Highlight(string text, string query)
        {
            var analyzer = LuceneFactory.GetAnalyzer();

            var queryParser = LuceneFactory.GetQueryParser();
            var q = queryParser.Parse(query);

            var luceneQueryScorer = new global::Lucene.Net.Search.Highlight.QueryScorer(q);
            var highlighter = new global::Lucene.Net.Search.Highlight.Highlighter(luceneQueryScorer);
            highlighter.TextFragmenter = new global::Lucene.Net.Search.Highlight.NullFragmenter();

            return highlighter.GetBestFragment(analyzer, Constants.ItemBodyField, text);
        }

        // support methods:

        private bool CanOperate()
        {
            return indexManager != null;
        }

        private enum SortDirection
        {
            Asc,
            Desc
        }
    }
}
