/*
 * Runs as a Windows service that hosts itself as a WCF service and, optionally, serves a Thrift
 * binary-protocol endpoint on its own thread. The constructor installs a service-locator
 * implementation. OnStart then fetches the backend objects through that locator into fields, and
 * only after that opens the WCF host and the Thrift server. Nearly every public interface method
 * passes its arguments unchanged to one of those fields inside Utils.LogExceptions and returns
 * whatever the delegate stored in a captured local. OnStop undoes OnStart: it stops Thrift first,
 * waits for its thread, then closes the WCF host.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceProcess;
using System.Threading;
using DRAVIREL.DocumentAnnotator.Collections;
using DRAVIREL.DocumentAnnotator.Properties;
using DRAVIREL.DocumentAnnotator.SupportSvcImpl;
using DRAVIREL.DocumentAnnotator.Thrift;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.Implementation;
using ObvaTor.Core.Services.TaxonomyManager;
using Microsoft.Extensions.Logging.Abstractions;
using Thrift;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport.Server;
using ServiceLocator = ObvaTor.Core.Composition.ServiceLocator;

namespace DRAVIREL.DocumentAnnotator
{
    /// <summary>
    /// Single instance mode is what allows ServiceHost to be built from an existing object, as
    /// OnStart does with this. Multiple concurrency means one object serves every WCF call,
    /// possibly at the same time, so all calls share the fields below. The known types let the
    /// serializer handle TaxonomyNode and Taxonomy values passed through the contracts.
    /// </summary>
    [ServiceBehavior(Name = "DocumentAnnotator", 
                     InstanceContextMode = InstanceContextMode.Single, 
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     Namespace = "http://annotator.example/")]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceKnownType(typeof(TaxonomyNode))]
    [ServiceKnownType(typeof(ObvaTor.Core.Model.Taxonomy))]
    public class DocumentAnnotatorService : 
        ServiceBase, 
        IProfiler, ITaxonomyAuthoringService, IQueryIndex, ITaxonomyManager, ITaxonomyManagerWebAccess, ITaxonomyNodeSuggestion, ITweetScorer
    {
        /// <summary>
        /// Created and opened in OnStart, then closed and cleared in OnStop.
        /// </summary>
        ServiceHost serviceHost;
        /// <summary>
        /// These backend fields are null until OnStart assigns them, so the forwarding methods
        /// below only work once the service has started.
        /// </summary>
        IProfiler profiler;
        ITaxonomyAuthoringService authoringService;
        IQueryIndex queryService;
        ITaxonomyManager taxonomyManager;
        ITaxonomyNodeSuggestion suggestionService;
        /// <summary>
        /// thriftServer and thriftThread stay null when ThriftPort is not positive, and OnStop's
        /// Thrift teardown is then skipped.
        /// </summary>
        TServer thriftServer;
        Thread thriftThread;
        TweetScorer tweetScorer;
        /// <summary>
        /// Filled by InitializeComponent and released in Dispose.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// ServiceLocator here is the alias for ObvaTor.Core.Composition.ServiceLocator. The
        /// constructor plugs the SupportSvcImpl locator into it, and the Get* calls in OnStart
        /// resolve through that object, so this must run first.
        /// </summary>
        public DocumentAnnotatorService()
        {
            Utils.LogExceptions(() =>
            {
                Trace.TraceInformation("DocumentAnnotatorService.ctor");
                InitializeComponent();
                ServiceLocator.SetImplementation(new SupportSvcImpl.ServiceLocator());
            });
        }

        protected override void OnStart(string[] args)
        {
            Trace.TraceInformation("Entered DocumentAnnotatorService.OnStart");
            Utils.LogExceptions(() =>
            {
                // The default index is initialised before any backend service is fetched from the
                // locator.
                IndexManager.InitDefaultIndex();
                profiler = new Profiler();
                authoringService = ServiceLocator.GetTaxonomyAuthoringService();
                queryService = ServiceLocator.GetIndexQueryService();
                taxonomyManager = ServiceLocator.GetTaxonomyManager();
                suggestionService = ServiceLocator.GetSuggestionService();
                // Open comes after every backend field except tweetScorer is assigned, so WCF
                // calls arriving right away find those objects in place.
                serviceHost = new ServiceHost(this);
                serviceHost.Open();

                // Debug.Assert only checks in Debug builds. It guards against starting while a
                // previous Thrift server or thread is still recorded.
                Debug.Assert(thriftServer == null, "Thrift server is not null");
                Debug.Assert(thriftThread == null, "Thrift thread is not null");
                
                // Create and start a thread for the Thrift server
                var impl = new ProfilerImplementation(this);
                // The Thrift processor is given an implementation built around this service
                // object.
                var processor = new Thrift.Annotator.AsyncProcessor(impl);
                var settings = Settings.Default;
                var port = settings.ThriftPort;
                // A port of 0 or less turns Thrift off. For example, with ThriftPort = 0 the whole
                // block is skipped and both Thrift fields stay null.
                if (port > 0)
                {
                    // The third argument is the client timeout in milliseconds: 10 * 1000 = 10,000
                    // ms, which is 10 seconds.
                    var serverSocket = new TServerSocketTransport(port, new TConfiguration(), 10 * 1000);
                    var protocolFactory = new TBinaryProtocol.Factory();
                    // The same binary protocol factory serves both input and output.
                    // NullLoggerFactory throws away the server's own log output.
                    thriftServer = new TSimpleAsyncServer(processor, serverSocket, protocolFactory, protocolFactory, NullLoggerFactory.Instance);
                    var threadParams = new ThriftThreadParams { Server = thriftServer};
                    // ServeAsync is waited on synchronously, so it runs on a separate thread to
                    // let OnStart return. The static thread procedure receives the server through
                    // the parameter object.
                    thriftThread = new Thread(ThriftServerThreadProc);
                    thriftThread.Start(threadParams);
                }

                tweetScorer = new TweetScorer();
            });
            Trace.TraceInformation("Exiting DocumentAnnotatorService.OnStart");
        }

        protected override void OnStop()
        {
            Trace.TraceInformation("Entered DocumentAnnotatorService.OnStop");
            Utils.LogExceptions(() =>
            {
                // Thrift is shut down before the WCF host. Stopping the server lets ServeAsync
                // finish, which lets the thread procedure's Wait return so the Join below can
                // succeed.
                tweetScorer = null;
                if (thriftServer != null)
                {
                    thriftServer.Stop();
                    thriftServer = null;
                }
                if (thriftThread != null)
                {
                    // new TimeSpan(0, 1, 0) is one minute. Join returns false if the thread is
                    // still running after that. The assert reports this only in Debug builds, and
                    // shutdown carries on either way.
                    var ok = thriftThread.Join(new TimeSpan(0, 1, 0));
                    Debug.Assert(ok, "Thrift server thread not stopped within 1 minute");
                }

                serviceHost.Close();
                serviceHost = null;
            });
            Trace.TraceInformation("Exiting DocumentAnnotatorService.OnStop");
        }

        /// <summary>
        /// Holds the server as the single object argument that Thread.Start can pass.
        /// </summary>
        class ThriftThreadParams
        {
            public TServer Server;
        }

        /// <summary>
        /// Runs on thriftThread and blocks until the server stops. With CancellationToken.None,
        /// only the Stop call in OnStop ends the wait.
        /// </summary>
        static void ThriftServerThreadProc(object paramObj)
        {
            Trace.TraceInformation("Entered ThriftServerThreadProc");
            var args = (ThriftThreadParams) paramObj;
            args.Server.ServeAsync(CancellationToken.None).Wait();
            Trace.TraceInformation("Exiting ThriftServerThreadProc");
        }

        #region IProfiler Members

        /// <summary>
        /// A null document is rejected here, outside LogExceptions, so callers get the
        /// ArgumentNullException directly. The other profiling methods do no such check.
        /// </summary>
        public MetaDictionary ProfileText(string document, MetaDictionary addMetaInfo, bool passThrough, bool addBody)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            MetaDictionary res = null;
            // The lambda writes into the captured local, so res stays null unless the delegated
            // call completes and assigns it. Every forwarding method below follows this pattern.
            Utils.LogExceptions(() => res = profiler.ProfileText(document, addMetaInfo, passThrough, addBody));
            return res;
        }

        /// <summary>
        /// The body, content type and metadata go to the profiler without any checking here.
        /// </summary>
        public MetaDictionary ProfileBinary(byte[] body, string contentType, MetaDictionary addMetaInfo)
        {
            MetaDictionary res = null;
            Utils.LogExceptions(() => res = profiler.ProfileBinary(body, contentType, addMetaInfo));
            return res;
        }

        public MetaDictionary ProfileResourceAtUrl(string url)
        {
            MetaDictionary res = null;
            Utils.LogExceptions(() => res = profiler.ProfileResourceAtUrl(url));
            return res;
        }

        public StringDictionary ExtractText(byte[] body, string contentType)
        {
            StringDictionary res = null;
            Utils.LogExceptions(() => res = profiler.ExtractText(body, contentType));
            return res;
        }

        public string BodyFieldName()
        {
            string res = null;
            Utils.LogExceptions(() => res = profiler.BodyFieldName());
            return res;
        }
        #endregion

        #region ITaxonomyAuthoringService Members

        /// <summary>
        /// Authoring calls forward to the locator's authoring service, named by taxonomyName.
        /// </summary>
        public GetNodesResult GetNodes(Guid nodeId, string taxonomyName)
        {
            GetNodesResult res = null;
            Utils.LogExceptions(() => res = authoringService.GetNodes(nodeId, taxonomyName));
            return res;
        }

        public EditNodeResult AddNode(Guid targetId, string nodeName, string taxonomyName)
        {
            EditNodeResult res = null;
            Utils.LogExceptions(() => res = authoringService.AddNode(targetId, nodeName, taxonomyName));
            return res;
        }

        public EditNodeResult UpdateNode(Guid nodeId, string name, string description, string rule, string taxonomyName)
        {
            EditNodeResult res = null;
            Utils.LogExceptions(() => res = authoringService.UpdateNode(nodeId, name, description, rule, taxonomyName));
            return res;
        }

        public EditNodeResult CopyNode(Guid nodeId, Guid targetId, string taxonomyName)
        {
            EditNodeResult res = null;
            Utils.LogExceptions(() => res = authoringService.CopyNode(nodeId, targetId, taxonomyName));
            return res;
        }

        public EditNodeResult MoveNode(Guid nodeId, Guid targetId, string moveType, string taxonomyName)
        {
            EditNodeResult res = null;
            Utils.LogExceptions(() => res = authoringService.MoveNode(nodeId, targetId, moveType, taxonomyName));
            return res;
        }

        public EditNodeResult DeleteNode(Guid nodeId, string taxonomyName)
        {
            EditNodeResult res = null;
            Utils.LogExceptions(() => res = authoringService.DeleteNode(nodeId, taxonomyName));
            return res;
        }

        #endregion

        #region IQueryIndex Members

        /// <summary>
        /// Paging and sort arguments are not validated here. Whatever range checks exist belong to
        /// the query service.
        /// </summary>
        public TaxHitCollection GetTaxHits(int page, int pageSize, string sortname, string sortorder, string query)
        {
            TaxHitCollection res = null;
            Utils.LogExceptions(() => res = queryService.GetTaxHits(page, pageSize, sortname, sortorder, query));
            return res;
        }

        public TaxHitDetails GetTaxHitDetails(string docId, string query)
        {
            TaxHitDetails res = null;
            Utils.LogExceptions(() => res = queryService.GetTaxHitDetails(docId, query));
            return res;
        }

        #endregion

        #region ITaxonomyManager Members

        public ImportTaxonomyResponseMessage ImportFile(ImportTaxonomyFileMessage importMessage)
        {
            ImportTaxonomyResponseMessage res = null;
            Utils.LogExceptions(() => res = taxonomyManager.ImportFile(importMessage));
            return res;
        }

        /// <summary>
        /// This method has no result, so a call that fails inside LogExceptions leaves the caller
        /// with no value to inspect.
        /// </summary>
        public void StartFileImport(Guid jobId)
        {
            Utils.LogExceptions(() => taxonomyManager.StartFileImport(jobId));
        }

        public QueryJobProgressResult QueryJobProgress(Guid jobId)
        {
            QueryJobProgressResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.QueryJobProgress(jobId));
            return res;
        }

        public EditNodeResult CreateNew(string taxonomyName, string creatorName)
        {
            EditNodeResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.CreateNew(taxonomyName, creatorName));
            return res;
        }
    
        public EditNodeResult Rename(string oldName, string newName)
        {
            EditNodeResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.Rename(oldName, newName));
            return res;
        }

        public BeginDeleteResult BeginDelete(string name)
        {
            BeginDeleteResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.BeginDelete(name));
            return res;
        }

        public BasicServiceMethodResult Deactivate(string name)
        {
            BasicServiceMethodResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.Deactivate(name));
            return res;
        }

        public BasicServiceMethodResult Activate(string name)
        {
            BasicServiceMethodResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.Activate(name));
            return res;
        }

        public GetTaxonomyNamesResult GetAllTaxonomyNames()
        {
            GetTaxonomyNamesResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.GetAllTaxonomyNames());
            return res;
        }

        public GetTaxonomyNamesResult GetActiveTaxonomyNames()
        {
            GetTaxonomyNamesResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.GetActiveTaxonomyNames());
            return res;
        }

        public ObvaTor.Core.Model.Taxonomy GetTaxonomyByName(string taxonomyName)
        {
            ObvaTor.Core.Model.Taxonomy res = null;
            Utils.LogExceptions(() => res = taxonomyManager.GetTaxonomyByName(taxonomyName));
            return res;
        }

        public ReturnTaxonomyDataMessage DownloadTaxonomy(GetTaxonomyDataMessage taxonomyName)
        {
            ReturnTaxonomyDataMessage res = null;
            Utils.LogExceptions(() => res = taxonomyManager.DownloadTaxonomy(taxonomyName));
            return res;
        }

        public ReturnPartialTaxonomiesMessage GetPartialTaxonomiesByTermIds(GetPartialTaxonomiesMessage termsIds)
        {
            ReturnPartialTaxonomiesMessage res = null;
            Utils.LogExceptions(() => res = taxonomyManager.GetPartialTaxonomiesByTermIds(termsIds));
            return res;
        }

        public GetTaxonomyInfosResult GetTaxonomyInfos()
        {
            GetTaxonomyInfosResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.GetTaxonomyInfos());
            return res;
        }

        public GetTaxonomyInfoResult GetTaxonomyInfo(string name)
        {
            GetTaxonomyInfoResult res = null;
            Utils.LogExceptions(() => res = taxonomyManager.GetTaxonomyInfo(name));
            return res;
        }

        /// <summary>
        /// These methods throw NotSupportedException directly, outside LogExceptions, so every call
        /// reaches the caller as that exception.
        /// </summary>
        public void ReloadLicence()
        {
            throw new NotSupportedException();
        }

        public TaxonomyManagerDebugInfo GetDebugInfo()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region ITaxonomyManagerWebAccess Members

        public ITaxonomyEditor CreateEditor(string taxonomyName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fills in the fixed creator name "Anonimous" and goes through the two-argument CreateNew,
        /// so it is wrapped the same way.
        /// </summary>
        public EditNodeResult CreateNew(string taxonomyName)
        {
            return CreateNew(taxonomyName, "Anonimous");
        }

        #endregion

        #region ITaxonomyNodeSuggestion Members

        /// <summary>
        /// limit is passed on unchanged.
        /// </summary>
        public System.Collections.Generic.List<TaxonomyNodeSuggestionItem> GetSuggestion(string matchBy, string taxonomyName, int limit)
        {
            System.Collections.Generic.List<TaxonomyNodeSuggestionItem> res = null;
            Utils.LogExceptions(() => res = suggestionService.GetSuggestion(matchBy, taxonomyName, limit));
            return res;
        }

        #endregion

        #region ITweetScorer Members

        /// <summary>
        /// res starts as NaN rather than 0, so a call where the delegate never assigned a score can
        /// be told apart from any real finite score.
        /// </summary>
        public float Score(string text)
        {
            float res = float.NaN;
            Utils.LogExceptions(() => res = tweetScorer.Score(text));
            return res;
        }

        #endregion

        /// <summary>
        /// The components container is disposed only on explicit disposal (disposing true).
        /// base.Dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases and sets the name ServiceBase reports for
        /// this service.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ServiceName = "Service1";
        }
    }
}
