/*
 * Turns documents into taxonomy node paths grouped by taxonomy name. It keeps two lookups from
 * node id to its owning taxonomy and to its slash-separated path across all active taxonomies.
 * Both are rebuilt at construction and again whenever the taxonomy manager or the authoring
 * service reports a change. Profiling calls the taxonomy profiler service for matching node ids,
 * then translates them through these lookups into a MetaDictionary. All access to the two lookups
 * is serialized by locking nodePathMap.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ObvaTor.Core;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Model;
using ObvaTor.Core.Profiling;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.TaxonomyProfiler;
using ObvaTor.Core.Utils;
using DRAVIREL.DocumentAnnotator.Collections;
using ObvaTor.Filter;
using Trace = ObvaTor.Core.Utils.Trace;

#endregion

namespace DRAVIREL.DocumentAnnotator
{
    internal class Profiler : IProfiler
    {
        #region private fields

        private ITaxonomyProfiler dataFacetProfiler;
        private ITaxonomyManager taxonomyManager;
        private IConfigManager configManager;

        private readonly Dictionary<Guid, Taxonomy> nodeToTaxMap =
            new Dictionary<Guid, Taxonomy>();

        /// <summary>
        /// Holds paths such as "/Sports/Tennis", built from node names. Locking this object guards
        /// nodeToTaxMap as well.
        /// </summary>
        private readonly Dictionary<Guid, string> nodePathMap =
            new Dictionary<Guid, string>();

        private ITaxonomyProfiler TheProfiler
        {
            // Service references are fetched lazily on first use and then cached.
            get { return dataFacetProfiler ?? (dataFacetProfiler = ServiceLocator.GetTaxonomyProfiler()); }
        }

        private ITaxonomyManager TaxonomyManager
        {
            get
            {
                if (taxonomyManager == null)
                {
                    taxonomyManager = ServiceLocator.GetTaxonomyManager();
                }
                return taxonomyManager;
            }
        }

        private IConfigManager ConfigManager
        {
            get
            {
                if (configManager == null)
                {
                    configManager = ServiceLocator.GetConfigManager();
                }
                return configManager;
            }
        }

        #endregion
        #region constructor

        public Profiler()
        {
            // The maps are filled before subscribing, and each later change triggers a full
            // rebuild rather than an incremental update.
            BuildMaps();
            // follow the changes of the taxonomies the way the taxonomy profiler does
            ServiceLocator.GetTaxonomyManagerEx().TermSetChangeHandler += (sender, e) => BuildMaps();
            ServiceLocator.GetTaxonomyAuthoringServiceEx().TaxonomyChangeHandler += (sender, e) => BuildMaps();
        }

        private void BuildMaps()
        {
            // Clearing and refilling under one lock means MetadataDictionaryFromNodeIds never sees
            // a half-built map.
            lock (nodePathMap)
            {
                nodeToTaxMap.Clear();
                nodePathMap.Clear();
                var taxonomyNames = TaxonomyManager.GetActiveTaxonomyNames().Names;
                foreach (var taxonomyName in taxonomyNames)
                {
                    var taxonomy = TaxonomyManager.GetTaxonomyByName(taxonomyName);
                    foreach (var node in taxonomy.Nodes)
                    {
                        // Top-level nodes start from an empty parent path, so their paths begin
                        // with a single slash.
                        AddNode("", node, taxonomy);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively records each node and its descendants. A root "Sports" gets "/Sports", and
        /// its child "Tennis" gets "/Sports/Tennis". A node id seen twice makes Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        private void AddNode(string parentPath, TaxonomyNode node, Taxonomy taxonomy)
        {
            nodeToTaxMap.Add(node.Id, taxonomy);
            var path = parentPath + "/" + node.Name;
            nodePathMap.Add(node.Id, path);
            foreach (var childNode in node.Nodes)
            {
                AddNode(path, childNode, taxonomy);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Profiles the text as UTF-8 "text/plain" and can add the original text under the body
        /// field name. With passThrough set, it copies the results into the caller's addMetaInfo,
        /// overwriting equal keys, and returns that dictionary instead of a new one.
        /// </summary>
        public MetaDictionary ProfileText(string document, MetaDictionary addMetaInfo, bool passThrough, bool addBody)
        {
            Trace.Message("Entered Profiler.ProfileText()");

            var utf8Bytes = CommonUtils.StringToUtf8Bytes(document);
            var taxonomyNodePaths = ProfileBinary(utf8Bytes, "text/plain", addMetaInfo);

            Trace.Message("{0} items in result", taxonomyNodePaths.Count);

            if (addBody)
            {

                // If a taxonomy has the same name as the body field, its paths are replaced by the
                // document text.
                taxonomyNodePaths[BodyFieldName()] = new StringList {document};
            }
            if (passThrough)
            {
                foreach (var kvp in taxonomyNodePaths)
                {
                    addMetaInfo[kvp.Key] = kvp.Value;
                }

                Trace.Message("Exiting Profiler.ProfileText()");
                return addMetaInfo;
            }
            Trace.Message("Exiting Profiler.ProfileText()");
            return taxonomyNodePaths;
        }

        public MetaDictionary ProfileBinary(byte[] body, string contentType, MetaDictionary addMetaInfo)
        {
            // Caller metadata is copied into the plain dictionary form the profiler service takes;
            // keys cannot collide because they come from a dictionary.
            var fields = new Dictionary<string, List<string>>();
            foreach (var kvp in addMetaInfo)
            {
                fields.Add(kvp.Key, kvp.Value);
            }
            var nodeIds = TheProfiler.ProfileDocument(
                body, contentType, fields);
            return MetadataDictionaryFromNodeIds(nodeIds);
        }
        public MetaDictionary ProfileResourceAtUrl(string url)
        {
            // The Uri constructor throws for relative or malformed strings before any stream is
            // opened.
            var uri = new Uri(url);
            WebClient webClient = null;
            Stream stream;
            // "file" URLs are read from the local path read-only, and "http" and "https" go
            // through WebClient. Any other scheme throws ArgumentException before anything is
            // opened.
            if (uri.Scheme == "file")
            {
                stream = new FileStream(uri.LocalPath, FileMode.Open, FileAccess.Read);
            }
            else if (uri.Scheme == "http" || uri.Scheme == "https")
            {
                webClient = new WebClient();
                stream = webClient.OpenRead(uri);
            }
            else
            {
                throw new
                    ArgumentException("Unsupported url scheme: " + uri.Scheme);
            }
            // A null webClient in a using block is allowed, so the file case works; both objects
            // are disposed even if profiling throws.
            using (webClient)
            using (stream)
            {
                // The file name passed on is the URL up to its path, without query or fragment.
                var request = new StreamProfilingRequestMessage
                {
                    FileName = uri.GetLeftPart(UriPartial.Path),
                    Data = stream
                };
                var response = TheProfiler.ProfileDocumentStream(request);
                return MetadataDictionaryFromNodeIds(response.NodeIds);
            }
        }
        /// <summary>
        /// Groups node paths by taxonomy name. Ids from taxonomy "Topics" with paths "/A" and
        /// "/A/B" yield {"Topics": ["/A", "/A/B"]}. An id missing from the maps throws
        /// KeyNotFoundException, and a repeated id adds its path twice.
        /// </summary>
        private MetaDictionary MetadataDictionaryFromNodeIds(IEnumerable<Guid> nodeIds)
        {
            var taxonomyNodePaths = new MetaDictionary();
            // The lock covers the whole loop so a rebuild cannot clear the maps partway through
            // the lookups.
            lock (nodePathMap)
            foreach (var nodeId in nodeIds)
            {
                var taxonomy = nodeToTaxMap[nodeId];
                StringList nodePaths;
                if (!taxonomyNodePaths.TryGetValue(taxonomy.Name, out nodePaths))
                {
                    nodePaths = new StringList();
                    taxonomyNodePaths.Add(taxonomy.Name, nodePaths);
                }
                nodePaths.Add(nodePathMap[nodeId]);
            }
            return taxonomyNodePaths;
        }
        /// <summary>
        /// Returns the extracted text as a single entry keyed by the body field name.
        /// </summary>
        public StringDictionary ExtractText(byte[] body, string contentType)
        {
            var text = Extractor.Extract(body, contentType);
            var stringDictionary = new StringDictionary();
            stringDictionary.Add(BodyFieldName(), text);

            return stringDictionary;
        }

        public string BodyFieldName()
        {
            return Constants.ItemBodyField;
        }

        #endregion
    }
}
