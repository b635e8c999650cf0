using System.IO;
using Lucene.Net.Analysis;

namespace ObvaTor.Core.Lucene
{
    internal class DataFacetAnalyzer : Analyzer
    {
        public override TokenStream TokenStream(string fieldName, TextReader reader)
        {
            return LuceneFactory.CreateTokenizer(reader);
        }
    }
}
