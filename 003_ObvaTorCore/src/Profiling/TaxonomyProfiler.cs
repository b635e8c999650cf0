/*
 * Matches documents against taxonomy node rules and can record each profiled document in a Lucene
 * index. The constructor gets its services through ServiceLocator, builds the rule cache and opens
 * a writer for the active index. The rule cache is queryList plus a ProspectiveSearcher whose
 * query ids are positions in queryList. Each public profiling entry point extracts text into a
 * TextReader and hands it to ProfileTextStream. ProfileTextStream searches under the read lock,
 * maps the ids back to node Guids and writes the index document. Taxonomy change events either
 * patch the searcher in place or rebuild the whole cache under the write lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Lucene;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using ObvaTor.Core.Utils;
using ObvaTor.Filter;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using ObvaTor.Core.Properties;
using ObvaTor.Core.Licencing;
using ProfilingMessages = ObvaTor.Core.Services.TaxonomyProfiler;
using TaxonomyManager = ObvaTor.Core.Services.TaxonomyManager;

namespace ObvaTor.Core.Profiling
{
    /// <summary>
    /// WCF keeps one shared instance and lets calls run at the same time, so queryMapLock guards
    /// the rule cache and statisticsLock guards the counters.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TaxonomyProfiler : ITaxonomyProfiler, IDisposable
    {
        /// <summary>
        /// Upper bound, in characters, on the body text stored in the index; longer text is cut and
        /// ends with an ellipsis.
        /// </summary>
        private const int MaxStoredFieldLength = 1000000;
        /// <summary>
        /// Index field used as the document key when updating documents or deleting them by Guid.
        /// </summary>
        private const string PrimaryKey = "uid";
        private const string BodyField = "body";
        private readonly ITaxonomyManagerEx taxonomyManager;
        private readonly IConfigManager configManager;
        private readonly ILicenceStore licenceStore;
        /// <summary>
        /// Guards searcher and queryList together. NoRecursion means code already holding the write
        /// lock must not take it again, which is why RebuildCache has an insideLock flag.
        /// </summary>
        private readonly ReaderWriterLockSlim queryMapLock =
            new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Position i holds the node and parsed query whose searcher id is i. Deleted entries are
        /// set to null instead of removed, so later ids stay valid.
        /// </summary>
        private readonly List<LuceneQuery> queryList;
        /// <summary>
        /// Stays null until a rebuild completes; CanOperate uses this to refuse profiling.
        /// </summary>
        private ProspectiveSearcher<int> searcher;
        private readonly QueryParser queryParser;
        private readonly Analyzer analyzer;
        /// <summary>
        /// Null when there is no index manager or no active index, which turns off index writes and
        /// deletes.
        /// </summary>
        private IndexWriter indexWriter;
        private readonly object statisticsLock = new object();
        private uint documentsProfiled;
        private TimeSpan profilingTime = TimeSpan.Zero;
        private readonly Dictionary<string, string> fieldMap = new Dictionary<string, string>();
        private readonly bool dontAddToIndex;
        /// <summary>
        /// Count of documents written since start, used to schedule ForceMerge.
        /// </summary>
        private int docCount;

        /// <summary>
        /// After every this many written documents, the index is merged down to at most
        /// maxOptimizeSegments segments.
        /// </summary>
        private int maxCacheDocs = 10;
        private int maxOptimizeSegments = 5;
        /// <summary>
        /// Used both as the writer's buffered document limit and as its merge factor.
        /// </summary>
        private int luceneMaxBufferedDocs = 100000;

        private FSDirectory fsDirectory;

        public TaxonomyProfiler()
        {
            Trace.Message("TaxonomyProfiler.ctor");
            try
            {
                DateTime initializationStarted = DateTime.Now;
                // On an expired trial the constructor returns early and leaves taxonomyManager and
                // searcher null. CanOperate then returns false and Dispose skips unsubscribing.
                if (LicenceUtils.TrialExpired())
                {
                    return;
                }
                queryList = new List<LuceneQuery>();
                taxonomyManager = ServiceLocator.GetTaxonomyManagerEx();
                configManager = ServiceLocator.GetConfigManager();
                queryParser = LuceneFactory.GetQueryParser();
                analyzer = LuceneFactory.GetAnalyzer();
                // The cache is built before the change handlers below are attached. Passing false
                // makes RebuildCache take the write lock itself.
                CommonUtils.TracePerformance(() => RebuildCache(false), "RebuildCache");

                IIndexManagerEx indexManager = ServiceLocator.GetIndexManagerEx();

                if (indexManager != null)
                {
                    string indexName = indexManager.GetActiveIndex();
                    if (string.IsNullOrEmpty(indexName))
                    {
                        Trace.Error("No active index");
                    }
                    else
                    {
                        InitLuceneIndex(indexManager.GetIndexDirectory(indexName));
                    }
                }
                // Term set changes trigger a full rebuild, while per-node changes from the
                // authoring service go to OnTaxonomyChanged for in-place updates.
                taxonomyManager.TermSetChangeHandler += OnTermStoreChanged;

                ITaxonomyAuthoringServiceEx taxonomyAuthor = ServiceLocator.GetTaxonomyAuthoringServiceEx();
                if (taxonomyAuthor != null)
                {
                    taxonomyAuthor.TaxonomyChangeHandler += OnTaxonomyChanged;
                }

                TimeSpan initializationTime = DateTime.Now - initializationStarted;
                // Adds this start's duration to the stored statistics, creating them when none are
                // stored yet.
                UpdateProfilingStatistics(
                    statistics =>
                    {
                        if (statistics == null)
                        {
                            statistics = new ProfilingStatistics();
                        }
                        statistics.totalInitializationTime += initializationTime.Ticks;
                        ++statistics.timesInitialized;
                        return statistics;
                    });
                // When true, ProfileTextStream still returns matches but does not write the index
                // document.
                dontAddToIndex = Settings.Default.DontAddDocumentsToIndex;
            }
            catch (Exception e)
            {
                Trace.Error("Error initializing taxonomy profiler:\r\n" + e);
                throw;
            }
        }

        /// <summary>
        /// Callers already holding the write lock pass true, because taking it again would throw
        /// under the NoRecursion policy.
        /// </summary>
        private void RebuildCache(bool insideLock)
        {
            Trace.Message("Entered RebuildCache()");
            if (insideLock)
            {
                RebuildCacheInsideLock();
            }
            else
            {
                queryMapLock.WithWriteLock(RebuildCacheInsideLock);
            }
            Trace.Message("Exiting RebuildCache()");
        }

        /// <summary>
        /// Rebuilds queryList and the searcher from every node rule of the active taxonomies; the
        /// caller must hold the write lock.
        /// </summary>
        private void RebuildCacheInsideLock()
        {
            ILicenceInfo licence = LicenceUtils.GetLicense();
            HashSet<Guid> allowedTaxonomies = null;
            if (licence != null)
            {
                // Without a licence, allowedTaxonomies stays null, which the skip test below takes
                // into account.
                allowedTaxonomies = LicenceUtils.GetAllowedTaxonomies(licence);
            }
            else
            {
                Trace.Message("Licence not found");
            }
            int nextQueryId = 0;

            List<KeyValuePair<Query, int>> queryIdPairs = new List<KeyValuePair<Query, int>>();

            TaxonomyManager.GetTaxonomyNamesResult taxonomyNames = taxonomyManager.GetActiveTaxonomyNames();
            if (!taxonomyNames.Success)
            {
                Trace.Error("Unable to obtain list of active taxonomy names: " + taxonomyNames.ErrorMessage);
                // On failure the old queryList and searcher stay in place, because nothing has
                // been cleared yet.
                return;
            }
            queryList.Clear();
            foreach (string taxonomyName in taxonomyNames.Names)
            {
                TaxonomyProperties tp = CoreUtils.GetTaxonomyProperties(taxonomyName, configManager);
                // A taxonomy is skipped only when all of these hold: its properties exist, they
                // are marked Licenced, it is not covered by the allowed set (no set, no
                // multilingual id, or the id is absent), and it is not the preinstalled taxonomy.
                // A taxonomy without properties always contributes its rules.
                if (tp != null && tp.Licenced &&
                    (allowedTaxonomies == null || !tp.MultilingualId.HasValue || !allowedTaxonomies.Contains(tp.MultilingualId.Value))
                    && tp.Id != Constants.PreinstalledTaxonomyId
                    )
                {
                    continue;
                }

                foreach (TaxonomyNode taxonomyNode in taxonomyManager.CreateEditor(taxonomyName).GetAllNodes())
                {
                    if (String.IsNullOrEmpty(taxonomyNode.Rule))
                    {
                        // It's OK not to have a rule in a container node
                        continue;
                    }

                    // Rules that fail to parse are logged by TryParseQuery and left out, so they
                    // never match.
                    Query query = TryParseQuery(taxonomyNode.Rule);
                    if (query == null)
                    {
                        continue;
                    }
                    queryList.Add(new LuceneQuery {Node = taxonomyNode, Query = query});
                    // The id given to the searcher equals the index of the entry just added to
                    // queryList. For example, the third accepted rule gets id 2 and sits at
                    // queryList[2].
                    queryIdPairs.Add(new KeyValuePair<Query, int>(query, nextQueryId++));
                }
            }
            // The setting chooses between CreateLuceneSearcher and CreateSearcher. Only a searcher
            // that is an UpdateableProspectiveSearcher can be patched by OnTaxonomyChanged; any
            // other kind forces a rebuild there.
            searcher = Settings.Default.DisableFastProspectiveSearcher ?
                    ProspectiveSearcher<int>.CreateLuceneSearcher(queryIdPairs) :
                    ProspectiveSearcher<int>.CreateSearcher(queryIdPairs);
        }

        public List<Guid> ProfileDocument(byte[] body, string mimeType, Dictionary<string, List<string>> properties)
        {
            DateTime profilingStarted = DateTime.Now;
            // Returns an empty list, without touching the statistics, when the profiler is not
            // ready or the MIME type is not supported.
            if (!CanOperate())
            {
                return new List<Guid>(0);
            }
            if (!Extractor.IsContentTypeSupported(mimeType))
            {
                return new List<Guid>(0);
            }
            TextReader reader;
            try
            {
                // Extraction errors are logged and give an empty result instead of an exception.
                reader = Extractor.ExtractAsReader(body, mimeType);
            }
            catch (Exception e)
            {
                Trace.Error("Error extracting text:\r\n" + e);
                return new List<Guid>(0);
            }
            List<Guid> result;
            // The reader is disposed after profiling, even when ProfileTextStream throws.
            using (reader)
            {
                result = ProfileTextStream(reader, properties, ProfilingMessages.StreamProfilingFlags.Index);
            }
            // Only documents that were actually profiled reach this line, so rejected ones add
            // nothing to the statistics.
            AddToStatistics(DateTime.Now - profilingStarted);
            return result;
        }

        public List<Guid> ProfileFile(byte[] body, string fileName, Dictionary<string, List<string>> properties)
        {
            DateTime profilingStarted = DateTime.Now;
            if (!CanOperate())
            {
                return new List<Guid>(0);
            }
            // Same flow as ProfileDocument, except that the extractor is chosen by the file name's
            // extension.
            string ext = Path.GetExtension(fileName);
            if (!Extractor.IsExtensionSupported(ext))
            {
                return new List<Guid>(0);
            }
            TextReader reader;
            try
            {
                reader = Extractor.ExtractFromFileAsReader(body, ext);
            }
            catch (Exception e)
            {
                Trace.Error("Error extracting text:\r\n" + e);
                return new List<Guid>(0);
            }
            List<Guid> result;
            using (reader)
            {
                result = ProfileTextStream(reader, properties, ProfilingMessages.StreamProfilingFlags.Index);
            }
            AddToStatistics(DateTime.Now - profilingStarted);
            return result;
        }

        /// <summary>
        /// Extracts text from a byte stream and returns a list of taxonomy node identifiers
        /// that are matching the content of the stream.
        /// </summary>
        /// <param name="request">Message containing byte stream with binary content</param>
        /// <returns>Response with list of identifiers of the matching taxonomy nodes</returns>
        public ProfilingMessages.StreamProfilingResponseMessage ProfileDocumentStream(ProfilingMessages.StreamProfilingRequestMessage request)
        {
            DateTime profilingStarted = DateTime.Now;
            if (!CanOperate())
            {
                return new ProfilingMessages.StreamProfilingResponseMessage { NodeIds = new List<Guid>(0) };
            }
            TextReader reader = null;
            try
            {
                // A non-empty MIME type takes precedence. Otherwise the file name's extension is
                // used, and an unsupported extension leaves reader null.
                if (!string.IsNullOrEmpty(request.MimeType))
                {
                    reader = Extractor.ExtractFromStreamAsReader(request.Data, request.MimeType);
                }
                else
                {
                    string ext = Path.GetExtension(request.FileName);
                    if (Extractor.IsExtensionSupported(ext))
                    {
                        reader = Extractor.ExtractFromFileStream(request.Data, ext);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.Error("Error extracting text:\r\n" + e);
                return new ProfilingMessages.StreamProfilingResponseMessage { NodeIds = new List<Guid>(0) };
            }

            List<Guid> result = null;
            // With a null reader, the response carries an empty list and no statistics are
            // recorded.
            if (null != reader)
            {
                using (reader)
                {
                    result = ProfileTextStream(reader, request.Metadata, request.Flags);
                }
                AddToStatistics(DateTime.Now - profilingStarted);
            }
            return new ProfilingMessages.StreamProfilingResponseMessage { NodeIds = result ?? new List<Guid>(0) };
        }

        /// <summary>
        /// Reads the text once, both to match rules and to capture its first MaxStoredFieldLength
        /// characters for the stored body field.
        /// </summary>
        private List<Guid> ProfileTextStream(TextReader reader, Dictionary<string, List<string>> additionalMetaInfo, ProfilingMessages.StreamProfilingFlags flags)
        {
            ICollection<int> ret; // list of Query Ids
            StringBuilder startFragmentSb = new StringBuilder(MaxStoredFieldLength);
            string startFragment;
            int totalCharsRead = 0;
            // Runs for each chunk the wiretap reader passes on. It counts every character but
            // copies only until the builder is full; with 999,990 characters stored and a
            // 50-character chunk, only 10 are copied.
            WiretapReader.Handler chunkReadHandler =
                delegate(char[] buf, int index, int count)
                {
                    totalCharsRead += count;
                    int emptySpace = MaxStoredFieldLength - startFragmentSb.Length;
                    if (emptySpace > 0)
                    {
                        int charReadCount = Math.Min(count, emptySpace);
                        startFragmentSb.Append(buf, index, charReadCount);
                    }
                };
            List<Guid> result = null;
            // the searcher and the query list change together under the write lock
            queryMapLock.WithReadLock(() =>
            {
                using (WiretapReader wtReader = new WiretapReader(reader))
                {
                    wtReader.ChunkRead += chunkReadHandler;
                    TokenStream tokenizer = LuceneFactory.CreateTokenizer(wtReader);
                    ret = searcher.Search(tokenizer);
                    // Only when the text was longer than the limit is the last stored character
                    // replaced, which marks the fragment as cut.
                    if (totalCharsRead > MaxStoredFieldLength)
                    {
                        startFragmentSb[MaxStoredFieldLength - 1] = '…';
                    }
                    wtReader.Close();
                }
                // Query ids are mapped to nodes inside the same read lock, so they index the
                // queryList that matches the searcher that produced them.
                result = new List<Guid>(ret.Count);
                foreach (int i in ret)
                {
                    LuceneQuery query = queryList[i];
                    result.Add(query.Node.Id);
                }
            });
            startFragment = startFragmentSb.ToString();

            // Index writing happens outside the read lock and is skipped when there is no writer
            // or the setting turns it off. Each matched node id becomes one stored, unanalyzed
            // field value.
            if (null != indexWriter && !dontAddToIndex)
            {
                Document doc = CreateLuceneDocument(startFragment);
                doc = MapMetaData(doc, additionalMetaInfo);
                foreach (Guid id in result)
                {
                    doc.Add(new Field(Constants.ItemTaxNodeId, id.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
                }
                AddDocumentToIndex(doc);
            }
            return result;
        }

        /// <summary>
        /// Copies each metadata value into a stored field, renaming keys found in fieldMap; a key
        /// with several values gives several fields of the same name. Keys equal to body in any
        /// letter case are skipped, so the extracted text stays the only body field.
        /// </summary>
        private Document MapMetaData(Document doc, Dictionary<string, List<string>> additionalMetaInfo)
        {
            if (additionalMetaInfo != null)
            {
                string fieldName;
                Field.Index index;
                foreach (string key in additionalMetaInfo.Keys)
                {
                    fieldName = key;
                    if (fieldMap.ContainsKey(key))
                    {
                        fieldName = fieldMap[key];
                    }
                    foreach (string value in additionalMetaInfo[key])
                    {
                        if (key.ToLower() != BodyField.ToLower())
                        {
                            index = (key == BodyField) ? Field.Index.ANALYZED : Field.Index.NOT_ANALYZED;
                            doc.Add(new Field(fieldName, value, Field.Store.YES, index));
                        }
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// UpdateDocument replaces any document with the same uid, or failing that the same URL
        /// field, so profiling an item again does not duplicate it. Items with neither field are
        /// neither written nor counted.
        /// </summary>
        private void AddDocumentToIndex(Document doc)
        {
            IIndexableField docUid = doc.GetField(PrimaryKey);
            if (null != docUid)
            {
                Term info = new Term(PrimaryKey, docUid.GetStringValue());
                indexWriter.UpdateDocument(info, doc);
            }
            else if (null != (docUid = doc.GetField(Constants.ItemUrlField)))
            {
                Term info = new Term(Constants.ItemUrlField, docUid.GetStringValue());
                indexWriter.UpdateDocument(info, doc);
            }
            else
            {
                Trace.Warning("Item has no uid or url fields");
                return;
            }
            docCount++;
            // With maxCacheDocs at 10, the merge runs after the 10th, 20th, 30th document and so
            // on, and waits until it finishes.
            if ((docCount % maxCacheDocs) == 0)
            {
                indexWriter.ForceMerge(maxOptimizeSegments, true);
            }
            // Every written document is committed on its own.
            indexWriter.Commit();
        }

        /// <summary>
        /// Opens the index folder, creates the writer and merges the existing index down to one
        /// segment, so start-up time grows with the index size.
        /// </summary>
        private void InitLuceneIndex(string indexpath)
        {
            DirectoryInfo fsDirectoryInfo = new DirectoryInfo(indexpath);
            if (!fsDirectoryInfo.Exists)
            {
                fsDirectory = FSDirectory.Open(fsDirectoryInfo);
            }
            else
            {
                // Deletes any write.lock file in an existing folder before the writer is created,
                // since the writer has to obtain that lock.
                string lockPath = Path.Combine(indexpath, "write.lock");
                if (File.Exists(lockPath))
                {
                    File.Delete(lockPath);
                }
                fsDirectory = FSDirectory.Open(fsDirectoryInfo);
            }

            indexWriter = new IndexWriter(fsDirectory, new IndexWriterConfig(Constants.LUCENE_VERSION, analyzer)
            {
                UseCompoundFile = true,
                MaxBufferedDocs = luceneMaxBufferedDocs,
                MergePolicy = new LogByteSizeMergePolicy { MergeFactor = luceneMaxBufferedDocs }
            });

            Trace.Message("Optimizing index");
            indexWriter.ForceMerge(1);
            Trace.Message("Done optimizing index");
        }

        /// <summary>
        /// The body is stored, analyzed for search and keeps term positions in its term vector; a
        /// null body gives an empty document.
        /// </summary>
        private static Document CreateLuceneDocument(string body)
        {
            Document doc = new Document();
            if (null != body)
            {
                doc.Add(new Field(BodyField, body, Field.Store.YES, Field.Index.ANALYZED, Field.TermVector.WITH_POSITIONS));
            }
            return doc;
        }

        private void OnTermStoreChanged(Object sender, TaxonomyManager.TaxonomySetChangedEventArgs eventArgs)
        {
            Trace.Message("TaxonomyProfiler.OnTermStoreChanged");
            // Passes false because this handler runs outside queryMapLock, so the rebuild has to
            // take the write lock itself.
            RebuildCache(false);
        }

        /// <summary>
        /// One cache entry, pairing a node with its parsed rule.
        /// </summary>
        private class LuceneQuery
        {
            public TaxonomyNode Node { get; set; }
            public Query Query { get; set; }
        }

        /// <summary>
        /// Patches the searcher for one node's change under the write lock. It falls back to a full
        /// rebuild when the searcher cannot be patched or the new rule cannot be held by it.
        /// </summary>
        private void OnTaxonomyChanged(Object sender, TaxonomyChangeEventArgs eventArgs)
        {
            Trace.Message("TaxonomyProfiler.OnTaxonomyChanged: " + eventArgs.ChangeType);
            queryMapLock.WithWriteLock(() => {
                // The as-cast gives null for a searcher that cannot be updated, which leads to the
                // rebuild below.
                UpdateableProspectiveSearcher<int> updateableSearcher = searcher as UpdateableProspectiveSearcher<int>;
                if (eventArgs.ChangeType != TermChangeType.Deleted && !string.IsNullOrEmpty(eventArgs.TermNode.Rule))
                {
                    // the term-hash searcher drops a rule it cannot hold (wildcard, prefix, fuzzy, range and the like)
                    Query query = TryParseQuery(eventArgs.TermNode.Rule);
                    if (query != null && !SimpleQuery.TryCreateFromLuceneQuery(query).HasValue)
                    {
                        updateableSearcher = null;
                    }
                }
                if (updateableSearcher != null)
                {
                    // Edited nodes that have no entry yet are handled as additions. The new entry
                    // goes at the end of queryList, and its index becomes its searcher id.
                    if (eventArgs.ChangeType == TermChangeType.Added ||
                        (eventArgs.ChangeType == TermChangeType.Edited && !queryList.Exists(q => q != null && q.Node.Id == eventArgs.TermId)))
                    {
                        // a node edited without a rule before has no entry yet: its new rule is added
                        String ruleString = eventArgs.TermNode.Rule;
                        if (!string.IsNullOrEmpty(ruleString))
                        {
                            var newQuery = TryParseQuery(ruleString);
                            if (newQuery != null)
                            {
                                queryList.Add(new LuceneQuery { Node = eventArgs.TermNode, Query = newQuery });
                                updateableSearcher.AddRule(newQuery, queryList.Count - 1);
                            }
                        }
                    }
                    else if (eventArgs.ChangeType == TermChangeType.Deleted)
                    {
                        // Only the first entry for the node is cleared. Its slot stays, so later
                        // ids do not shift.
                        for (int i = 0; i < queryList.Count; i++)
                        {
                            if (queryList[i] != null && queryList[i].Node.Id == eventArgs.TermId)
                            {
                                // Instead, we'll just clear the corresponding query item rather than removing it
                                updateableSearcher.RemoveRule(queryList[i].Query, i);
                                queryList[i] = null;
                                break;
                            }
                        }
                    }
                    else if (eventArgs.ChangeType == TermChangeType.Edited)
                    {
                        string ruleString = eventArgs.TermNode.Rule;
                        if (!string.IsNullOrEmpty(ruleString))
                        {
                            for (int i = 0; i < queryList.Count; i++)
                            {
                                if (queryList[i] != null && queryList[i].Node.Id == eventArgs.TermId)
                                {
                                    Query newQuery = TryParseQuery(ruleString);
                                    if (newQuery == null)
                                    {
                                        // a rule that does not parse matches nothing, as after a rebuild
                                        updateableSearcher.RemoveRule(queryList[i].Query, i);
                                        queryList[i] = null;
                                        break;
                                    }
                                    // because queryList is used in ProfileTextStream for lucene insertion,
                                    // the invalid item is replaced here with a valid one
                                    queryList[i] = new LuceneQuery { Node = eventArgs.TermNode, Query = newQuery };
                                    // UpdateRule reuses id i, so the replaced entry and its
                                    // searcher rule keep the same position.
                                    updateableSearcher.UpdateRule(newQuery, i);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Passes true because the write lock is already held here.
                    RebuildCache(true);
                }
            });
        }

        /// <summary>
        /// Parse errors are logged and give null, which callers treat as a rule that matches
        /// nothing.
        /// </summary>
        private Query TryParseQuery(string queryString)
        {
            try
            {
                return queryParser.Parse(queryString);
            }
            catch (Exception e)
            {
                Trace.Error(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// False when the constructor stopped early on an expired trial, or when no rebuild has
        /// produced a searcher yet.
        /// </summary>
        private bool CanOperate()
        {
            return null != taxonomyManager && null != searcher;
        }

        /// <summary>
        /// Mark document with given GUID as deleted from search index.
        /// Note that deletion-marked documents still occupy some amount 
        /// of space until optimization is called. <see cref="IQueryIndex.OptimizeAsync()"/>
        /// </summary>
        /// <param name="documentUid">GUID of the document to delete</param>
        public void DeleteDocumentIndex(Guid documentUid)
        {
            if (null == indexWriter)
            {
                return;
            }
            // Removes every document whose uid field equals the Guid's string form and commits at
            // once; without a writer nothing happens.
            indexWriter.DeleteDocuments(new Term(PrimaryKey, documentUid.ToString()));
            indexWriter.Commit();
        }

        /// <summary>
        /// Method to delete document index for sharepoint
        /// </summary>

        public void DeleteDocumentIndexForListItem(Guid listId, int documentId)
        {
            if (null == indexWriter)
            {
                return;
            }
            // Deletes documents whose list uid and item id fields both match; Occur.MUST on both
            // clauses makes the query an AND.
            BooleanQuery bq = new BooleanQuery(true);
            Term t = new Term(Constants.ItemSharePointListUid, listId.ToString());
            bq.Add(new TermQuery(t), Occur.MUST);
            Term t1 = new Term(Constants.ItemSharePointIdField, documentId.ToString());
            bq.Add(new TermQuery(t1), Occur.MUST);
            indexWriter.DeleteDocuments(bq);
            indexWriter.Commit();
        }

        /// <summary>
        /// Counts one profiled document and its time. Pending totals are flushed to the config
        /// manager while fewer than 10 are pending or at each multiple of 10, and are then reset.
        /// </summary>
        private void AddToStatistics(TimeSpan profilingTime)
        {
            lock (statisticsLock)
            {
                ++documentsProfiled;
                this.profilingTime += profilingTime;

                if (documentsProfiled % 10 == 0 || documentsProfiled < 10)
                {
                    SaveAndResetStatistics();
                }
            }
        }

        /// <summary>
        /// Reads the stored statistics, changes them and writes them back; the updater receives
        /// null when none are stored.
        /// </summary>
        private void UpdateProfilingStatistics(Func<ProfilingStatistics, ProfilingStatistics> updater)
        {
            ProfilingStatistics stats = configManager.GetProfilingStatistics();
            stats = updater(stats);
            configManager.SetProfilingStatistics(stats);
        }

        /// <summary>
        /// Must run under statisticsLock, since it reads the pending counters and then sets them to
        /// zero.
        /// </summary>
        private void SaveAndResetStatistics()
        {
            UpdateProfilingStatistics(
                (statistics) =>
                    {
                        if (statistics == null)
                        {
                            statistics = new ProfilingStatistics();
                        }
                        statistics.documentsProfiled += documentsProfiled;
                        statistics.totalProfilingTime += profilingTime.Ticks;
                        return statistics;
                    });
            documentsProfiled = 0;
            profilingTime = TimeSpan.Zero;
        }

        public void Dispose()
        {
            Trace.Message("TaxonomyProfiler.Dispose()");
            // A null taxonomyManager means the constructor returned early and no handlers were
            // attached.
            if (null != taxonomyManager)
            {
                taxonomyManager.TermSetChangeHandler -= OnTermStoreChanged;
                ITaxonomyAuthoringServiceEx taxonomyAuthor = ServiceLocator.GetTaxonomyAuthoringServiceEx();
                if (taxonomyAuthor != null)
                {
                    taxonomyAuthor.TaxonomyChangeHandler -= OnTaxonomyChanged;
                }
            }
            if (null != indexWriter)
            {
                // The writer is disposed before the directory it writes to.
                indexWriter.Dispose();
                fsDirectory.Dispose();
            }
        }

    }
}
