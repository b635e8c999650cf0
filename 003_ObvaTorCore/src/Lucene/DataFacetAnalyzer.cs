/*
 * Lucene analyzer that tokenizes every field with the StandardTokenizer and wraps the tokens in
 * the filter chain built by LuceneFactory.CreateFilters.
 */
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;

namespace ObvaTor.Core.Lucene
{
    internal class DataFacetAnalyzer : Analyzer
    {
        protected override TokenStreamComponents CreateComponents(string fieldName, TextReader reader)
        {
            Tokenizer tokenizer = new StandardTokenizer(Constants.LUCENE_VERSION, reader);
            return new TokenStreamComponents(tokenizer, LuceneFactory.CreateFilters(tokenizer));
        }
    }
}
