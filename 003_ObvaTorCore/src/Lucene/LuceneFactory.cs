using global::Lucene.Net.Analysis;
using global::Lucene.Net.Analysis.Core;
using global::Lucene.Net.Analysis.En;
using global::Lucene.Net.QueryParsers.Classic;

namespace ObvaTor.Core.Lucene
{
  /// <summary>
  /// Contains Lucene.NET factory methods
  /// </summary>
  public static class LuceneFactory
  {
    /// <summary>
    /// Analyser.
    /// </summary>
    static Analyzer analyzer;

    /// <summary>
    /// Query parser.
    /// </summary>
    static QueryParser queryParser;

    /// <summary>
    /// Returns an object of type <see cref="Analyzer"/>
    /// </summary>
    /// <returns>An object of type <see cref="Analyzer"/></returns>
    public static Analyzer GetAnalyzer()
    {
      if (analyzer == null)
        analyzer = new DataFacetAnalyzer();
      return analyzer;
    }

    /// <summary>
    /// Returns an object of type <see cref="QueryParser"/>
    /// </summary>
    /// <returns>An object of type <see cref="QueryParser"/></returns>
    public static QueryParser GetQueryParser()
    {
      if (queryParser == null)
        queryParser = new QueryParser(Constants.LUCENE_VERSION, "body", GetAnalyzer());
      return queryParser;
    }

    /// <summary>
    /// Creates a token stream of lower-cased, stemmed standard tokens
    /// </summary>
    /// <param name="reader">The text to tokenize</param>
    /// <returns>The resulting token stream</returns>
    public static global::Lucene.Net.Analysis.TokenStream CreateTokenizer(System.IO.TextReader reader)
    {
      global::Lucene.Net.Analysis.Standard.StandardTokenizer tokenizer =
              new global::Lucene.Net.Analysis.Standard.StandardTokenizer(Constants.LUCENE_VERSION, reader);
      return CreateFilters(tokenizer);
    }

    /// <summary>
    /// Lower-cases and stems the tokens of a tokenizer
    /// </summary>
    internal static TokenStream CreateFilters(TokenStream tokenizer)
    {
      global::Lucene.Net.Analysis.TokenStream stream = new LowerCaseFilter(Constants.LUCENE_VERSION, tokenizer);
      stream = new PorterStemFilter(stream);
      return stream;
    }
  }
}
