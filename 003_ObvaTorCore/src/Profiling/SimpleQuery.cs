/*
 * Represents a query made only of exact phrases, each a string array of term texts, grouped as
 * mandatory, optional and disallowed. TryCreateFromLuceneQuery converts a Lucene term query, an
 * exact phrase query, or a flat boolean query of those into this form. It returns null for
 * anything else.
 */
using System.Collections.Generic;
using Lucene.Net.Search;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.Profiling
{
    public struct SimpleQuery
    {
        private ICollection<string[]> mandatoryPhrases;
        private ICollection<string[]> optionalPhrases;
        private ICollection<string[]> disallowedPhrases;

        public SimpleQuery(ICollection<string[]> mandatoryPhrases, ICollection<string[]> optionalPhrases, ICollection<string[]> disallowedPhrases)
        {
            this.mandatoryPhrases = mandatoryPhrases;
            this.optionalPhrases = optionalPhrases;
            this.disallowedPhrases = disallowedPhrases;
        }

        /// <summary>
        /// A null list, including in a default-constructed struct, reads as the shared empty list.
        /// </summary>
        public ICollection<string[]> MandatoryPhrases { get { return mandatoryPhrases ?? EmptyPhraseList; } }
        public ICollection<string[]> OptionalPhrases { get { return optionalPhrases ?? EmptyPhraseList; } }
        public ICollection<string[]> DisallowedPhrases { get { return disallowedPhrases ?? EmptyPhraseList; } }

        public static SimpleQuery? TryCreateFromLuceneQuery(Query query)
        {
            string[] phrase;
            // A lone term or phrase becomes one mandatory phrase; for example, the term query for
            // a gives mandatory [[a]].
            if ((phrase = TryCreateAtomicQueryPhrase(query)) != null)
            {
                return new SimpleQuery(new List<string[]> { phrase }, null, null);
            }

            BooleanQuery boolQuery = query as BooleanQuery;
            if (boolQuery != null)
            {
                List<string[]> mustNOT = new List<string[]>();
                List<string[]> mustBe = new List<string[]>();
                List<string[]> shouldBe = new List<string[]>();
                // Each clause must itself be a term or an exact phrase; a single nested boolean or
                // other query rejects the whole query. Example: +a +"b c" -d gives mandatory
                // [[a],[b,c]], no optional phrases, and disallowed [[d]].
                foreach (BooleanClause clause in boolQuery.Clauses)
                {
                    phrase = TryCreateAtomicQueryPhrase(clause.Query);
                    if (phrase == null)
                    {
                        Trace.Warning("!!! Complex query occured: " + clause.Query);
                        return null;
                    }

                    Occur occur = clause.Occur;
                    if (occur == Occur.MUST)
                    {
                        mustBe.Add(phrase);
                    }
                    else if (occur == Occur.SHOULD)
                    {
                        shouldBe.Add(phrase);
                    }
                    else if (occur == Occur.MUST_NOT)
                    {
                        mustNOT.Add(phrase);
                    }
                }

                return new SimpleQuery(mustBe, shouldBe, mustNOT);
            }

            return null;
        }

        private static string[] TryCreateAtomicQueryPhrase(Query query)
        {
            TermQuery termQuery = query as TermQuery;
            if (termQuery != null)
            {
                // Only the term text is kept; the field name is dropped.
                string[] termStrings = { termQuery.Term.Text };
                return termStrings;
            }

            var phraseQuery = query as PhraseQuery;
            if (phraseQuery != null)
            {
                if (!CheckPhraseQuery(phraseQuery))
                    return null;

                var terms = phraseQuery.GetTerms();
                var texts = new string[terms.Length];

                for (int i = 0; i < terms.Length; i++)
                {
                    texts[i] = terms[i].Text;
                }

                return texts;
            }


            return null;
        }

        /// <summary>
        /// Accepts only slop 0 with positions 0, 1, 2 and so on in order; positions 0 and 2, as
        /// left by a removed word, are rejected under the same warning.
        /// </summary>
        private static bool CheckPhraseQuery(PhraseQuery query)
        {
            if (query.Slop > 0)
            {
                return false;
            }

            var terms = query.GetTerms();
            var positions = query.GetPositions();

            for (int i = 0; i < terms.Length; i++)
            {
                if (positions[i] != i)
                {
                    Trace.Warning("!!! Unexpected phrase query format: transposed terms");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shared by every instance whose list is null, so nothing may add to it.
        /// </summary>
        private static ICollection<string[]> EmptyPhraseList = new List<string[]>(0);
    }
}
