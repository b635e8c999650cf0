using System;
using ObvaTor.Core.Licencing;

namespace ObvaTor.Core
{
  /// <summary>
  /// Constant value holder class.
  /// </summary>
  public static class Constants
  {        
    /// <summary>
    /// Lucene version.
    /// </summary>
    /// <remarks>
    /// <value>Returns the version of Lucene.</value>
    /// </remarks>    
    public static readonly global::Lucene.Net.Util.LuceneVersion LUCENE_VERSION = global::Lucene.Net.Util.LuceneVersion.LUCENE_48;

    /// <summary>
    /// Id of taxonomy service application.
    /// </summary>
    public static readonly Guid TaxonomyServiceAppId = new Guid(TaxonomyServiceAppIdStr);

      
    public static readonly Guid TaxonomyManagerStoredCredsId = new Guid(TaxonomyManagerStoredCredsIdStr);

    /// <summary>
    /// Field to hold page content.
    /// </summary>
    public static readonly Guid PageContentFieldId = new Guid("f55c4d88-1f2e-4ad9-aaa8-819af4ee7ee8");                                            

    /// <summary>
    /// Base directory for storing Lucene indexes.
    /// </summary>
    public const string IndexesBaseDir = "WebServices\\TaxonomyService\\Index";

    /// <summary>
    /// Id of SharePoint item property representing item id.
    /// </summary>
    public const string ItemSharePointIdField = "sharepoint_item_id";

    /// <summary>
    /// Id of SharePoint item property representing the unique id of the item's list.
    /// </summary>
    public const string ItemSharePointListUid = "sharepoint_list_uid";

    /// <summary>
    /// Id of item property representing item's unique id.
    /// </summary>
    public const string ItemUidField = "uid";

    /// <summary>
    /// Id of item property representing item's title.
    /// </summary>
    public const string ItemTitleField = "title";

    /// <summary>
    /// Id of item property representing item's URL.
    /// </summary>
    public const string ItemUrlField = "url";

    /// <summary>
    /// Id of item property representing item's content.
    /// </summary>
    public const string ItemBodyField = "body";

    /// <summary>
    /// Field which holds taxonomy node id
    /// </summary>
    public const string ItemTaxNodeId = "taxonomy_node_id";

    public const string ApplicationOctetStreamMime = "application/octet-stream";

    public const string DefaultIndex = "Default";


    /// <summary>
    /// Key length, in bits
    /// </summary>
    public const int SymmetricKeyLen = 128;

    /// <summary>
    /// Multival field separator
    /// </summary>
    public const string MultivalStringSeparator = ";#";

    /// <summary>
    /// Name of Group in taxonomy Term Store in which all
    /// Data Facet taxonomies reside
    /// </summary>
    public const string TermGroupName = "Data Facet";

    /// <summary>
    /// Id for taxonomy web service application
    /// </summary>
    public const string TaxonomyServiceAppIdStr = "CCE1F746-AE09-460B-A1C4-D96EBEF44FF6";

    /// <summary>
    /// Default managed property for refiners
    /// </summary>
    public const string DefaultManagedProperty = "KeywordsID";

    public const int NonlicencedTaxonomyUploadsFeatureId = 1;

    /// <summary>
    /// Defines Licenced feature id for Active Taxonomy Editor
    /// </summary>
    internal const int TaxonomyEditorFeatureId = 2;

    internal const int SkosImportFeatureId = 3;

    public const int TaxonomyDownloadsFeatureId = 4;

    /// <summary>
    /// Trace source name
    /// </summary>
    internal const string TraceSourceName = "GarmeVio-DataFacet";

    public const string DefaultTaxonomyLanguage = "en-US";
    public readonly static Guid PreinstalledTaxonomyId
        = Guid.Parse("06A2D43C-0BC6-4809-8517-D4FD9AAB95AB");

    private const string TaxonomyManagerStoredCredsIdStr = "0F9D702D-61C6-414B-A06D-3B53A6CFAAB6";
  }
}
