using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ObvaTor.Core.Profiling
{
    internal class TermHashProspectiveSearcher<TId> : UpdateableProspectiveSearcher<TId>
    {
        private const byte HasValueFlag = 0x01;
        private const byte HasNextEntryFlag = 0x02;

        private const int BitsInULong = 64;
        private const int ULongValuesPerRule = 2;
        private const int MaxPhrasesInQuery = 128;

        private const ulong LeftMostBitInULong = unchecked((ulong)(1) << (BitsInULong - 1));

        private struct DictionaryEntry
        {
            public uint[] RuleIndexes;
            public byte[] PhraseIndexesInRules;
            public byte Flags;
        }

        private byte[] mandatoryPhraseCounts;
        private byte[] optionalPhraseCounts;
        private uint[] disallowedPhrasesMap;

        private KeyValuePair<SimpleQuery, TId>[] queryList;
        private ulong[] deletedQueriesMap;

        private uint queryCount = 0;
        private Dictionary<string, DictionaryEntry> termTable = new Dictionary<string, DictionaryEntry>();
        private int deletedQueryCount = 0;

        /// <summary>
        /// Initializes a new instance of <see cref="TermHashProspectiveSearcher{TId}"/>.
        /// </summary>
        /// <param name="queries">Queries that should be searched upon.</param>
        internal TermHashProspectiveSearcher(ICollection<KeyValuePair<SimpleQuery, TId>> queries)
        {
            AddRules(queries);
        }

        /// <summary>
        /// Searches for queries (i.e. sematnic profiles) that match the terms from
        /// <paramref name="tokenStream"/>.
        /// </summary>
        /// <param name="tokenStream">Token stream from which terms will be taken.</param>
        /// <returns>List of matched IDs of the queries (i.e. semantic profiles).</returns>
        public override ICollection<TId> Search(global::Lucene.Net.Analysis.TokenStream tokenStream)
        {
            // load all the terms into array so that it can used in detected phrases
            var tokenTerms = new List<string>();
            var termAttribute = tokenStream.AddAttribute<global::Lucene.Net.Analysis.TokenAttributes.ICharTermAttribute>();
            tokenStream.Reset();
            while (tokenStream.IncrementToken())
            {
                tokenTerms.Add(termAttribute.ToString());
            }
            tokenStream.End();
            tokenStream.Dispose();

            // iterate through all the terms and collect a list of partially matched rules
            var partiallyMatchedRules = new Dictionary<uint, ulong[]>(50);
            var disallowedMatchedRules = new ulong[GetULongBitMapLength(queryCount)];
            int matchCount = 0;

            for (int i = 0; i < tokenTerms.Count; i++)
            {
                bool chain = false;

                for (int matchLength = 1; ; )
                {
                    DictionaryEntry phraseEntry;
                    TryMatch(tokenTerms, i, matchLength, out phraseEntry);

                    bool phraseMatchFound = (phraseEntry.Flags & HasValueFlag) != 0;
                    if (phraseMatchFound)
                    {
                        ++matchCount;
                        for (int j = 0; j < phraseEntry.RuleIndexes.Length; j++)
                        {
                            var ruleIndex = phraseEntry.RuleIndexes[j];
                            var phraseIndexInRule = phraseEntry.PhraseIndexesInRules[j];

                            if (phraseIndexInRule > mandatoryPhraseCounts[ruleIndex] + optionalPhraseCounts[ruleIndex] - 1)
                            {
                                // disallowed rule
                                SetInBitMap(disallowedMatchedRules, ruleIndex);
                            }
                            else
                            {
                                // rule might still match we need to consider it for final pass
                                Debug.Assert(phraseIndexInRule < MaxPhrasesInQuery);

                                ulong[] ruleMatchMap;
                                if (!partiallyMatchedRules.TryGetValue(ruleIndex, out ruleMatchMap))
                                {
                                    ruleMatchMap = new ulong[ULongValuesPerRule];

                                    partiallyMatchedRules.Add(ruleIndex, ruleMatchMap);
                                }

                                SetInBitMap(ruleMatchMap, phraseIndexInRule);
                            }
                        }
                    }

                    matchLength++;

                    chain = (phraseEntry.Flags & HasNextEntryFlag) != 0;
                    if (!chain)
                        break;
                }
            }

            // iterate trough all the rules that have a partial match and remove all the remaining rules
            var matchedRules = new List<TId>();

            foreach (var rulePhrasePair in partiallyMatchedRules)
            {
                var ruleIndex = rulePhrasePair.Key;
                var matchedPhrases = rulePhrasePair.Value;

                if (TestBitmapBit(disallowedMatchedRules, ruleIndex))
                    continue; // one or more disallowed phrases were matched for this rule, skip it

                var mandCount = mandatoryPhraseCounts[ruleIndex];
                var optCount = optionalPhraseCounts[ruleIndex];

                bool matched = false;

                if (mandCount > 0)
                {
                    // must have all the mandatory phrases
                    if (!FirstBitsSet(matchedPhrases, 0, mandCount))
                        continue; // this rule will match none of the queries, go to the next rule
                }

                if (!matched)
                {
                    matched = AnyOfLastBitsSet(matchedPhrases, 0, ULongValuesPerRule, mandCount);
                }

                if (matched && !QueryDeleted(ruleIndex))
                {
                    matchedRules.Add(queryList[ruleIndex].Value);
                }
            }

            return matchedRules;
        }

        #region Private search methods

        private static bool FirstBitsSet(ulong[] values, int startIndex, int firstBitsCount)
        {
            var fullValuesCount = firstBitsCount / BitsInULong;
            for (int i = 0; i < fullValuesCount; i++)
            {
                if (0xFFFFFFFFFFFFFFFF != values[startIndex + i])
                    return false;
            }

            var extraBitsCount = firstBitsCount % BitsInULong;
            if (extraBitsCount == 0)
                return true; // rest of the bits will be totally ignored
            else
            {
                var valueLimit = ((ulong)0xFFFFFFFFFFFFFFFF) << (BitsInULong - extraBitsCount);

                var value = values[startIndex + fullValuesCount];
                var extraBits = value & valueLimit;

                return extraBits == valueLimit;
            }
        }

        private static bool AnyOfLastBitsSet(ulong[] values, int startIndex, int blockLen, int firstBitsCount)
        {
            // goes through the payload bits of the values,
            // leaving out only first bits at @startIndex

            var fullValuesCount = blockLen - (firstBitsCount == 0 ? 0 : 1);

            var extraBitsCount = firstBitsCount > 0 ? BitsInULong - firstBitsCount : 0;

            for (int i = extraBitsCount > 0 ? 1 : 0; i < fullValuesCount; i++)
            {
                if (0 != values[startIndex + i])
                    return true; // found bit
            }

            if (extraBitsCount < 0)
                return false; // nothing else to consider

            // we end up with a block with extra bits
            var valueLimit = ~((ulong)0xFFFFFFFFFFFFFFFF << extraBitsCount);

            var value = values[startIndex];
            var extraBits = (value & valueLimit) | valueLimit; // count invalid bits as highest bits

            return !(extraBits == 0);
        }

        private void TryMatch(List<string> terms, int pos, int matchLen, out DictionaryEntry phraseEntry)
        {
            phraseEntry = new DictionaryEntry();

            if (pos + matchLen > terms.Count)
                return; // false match; insufficient size

            // create a match string from existing strings in the list
            // optimized concatenation

            // claculate exact concatenated string length
            int totalLength = 0;
            for (int i = 0; i < matchLen; i++)
                totalLength += terms[pos + i].Length;

            totalLength += matchLen - 1; // account inserted spaces

            char[] concatResult = new char[totalLength];
            int appenderPos = 0;
            for (int i = 0; i < matchLen; i++, appenderPos++)
            {
                // copy string contents into concatenated string buffer
                int termLength = terms[pos + i].Length;
                terms[pos + i].CopyTo(0, concatResult, appenderPos, termLength);
                appenderPos += termLength;

                if (i < matchLen - 1) // insert spaces between
                    concatResult[appenderPos] = ' ';
            }

            var searchStr = new string(concatResult);

            // look for a match in dictionary
            termTable.TryGetValue(searchStr, out phraseEntry);
        }

        private static T[] Add<T>(T[] array, T value) // grows array (immutability)
        {
            var grown = GrowArray(array, 1);
            grown[(array != null ? array.Length : 0)] = value;
            return grown;
        }

        private static T[] GrowArray<T>(T[] array, uint sizeIncrement)
        {
            var grownArray = array != null ? new T[array.Length + sizeIncrement] : new T[sizeIncrement];
            if (array != null)
            {
                Array.Copy(array, grownArray, array.Length);
            }
            return grownArray;
        }
        #endregion

        #region UpdateableProspectiveSearcher members
        /// <summary>
        /// Adds a new query (aka semantic profile) to the searcher.
        /// </summary>
        /// <param name="query">A complex query made of Lucene queries</param>
        /// <param name="id">Query ID.</param>
        public override void AddRule(global::Lucene.Net.Search.Query query, TId id)
        {
            var simpleQueryOpt = SimpleQuery.TryCreateFromLuceneQuery(query);
            if (!simpleQueryOpt.HasValue)
            {
                return;
            }

            // add new part to dictionary
            AddRules(new List<KeyValuePair<SimpleQuery, TId>>()
            {
                new KeyValuePair<SimpleQuery, TId>(simpleQueryOpt.Value, id)
            });
        }

        /// <summary>
        /// Removes a queries (aka semantic profiles) from the searcher.
        /// </summary>
        /// <param name="query">Complex query made of Lucene queries</param>
        /// <param name="id">Query ID.</param>
        public override void RemoveRule(global::Lucene.Net.Search.Query query, TId id)
        {
            var simpleQueryOpt = SimpleQuery.TryCreateFromLuceneQuery(query);
            if (!simpleQueryOpt.HasValue)
            {
                return;
            }

            RemoveRules(new List<KeyValuePair<SimpleQuery, TId>>()
            {
                new KeyValuePair<SimpleQuery, TId>(simpleQueryOpt.Value, id)
            });
        }

        public override void UpdateRule(global::Lucene.Net.Search.Query query, TId id)
        {
            var simpleQueryOpt = SimpleQuery.TryCreateFromLuceneQuery(query);
            if (!simpleQueryOpt.HasValue)
            {
                return;
            }

            UpdateRules(new List<KeyValuePair<SimpleQuery, TId>>()
            {
                new KeyValuePair<SimpleQuery, TId>(simpleQueryOpt.Value, id)
            });
        }

        private void AddRules(ICollection<KeyValuePair<SimpleQuery, TId>> queries)
        {
            // number of queries (aka semantic profiles) to add to the searcher
            uint queryCountToAdd = (uint)queries.Count;

            queryList = GrowArray(queryList, queryCountToAdd);
            mandatoryPhraseCounts = GrowArray(mandatoryPhraseCounts, queryCountToAdd);
            optionalPhraseCounts = GrowArray(optionalPhraseCounts, queryCountToAdd);
            disallowedPhrasesMap = GrowArray(disallowedPhrasesMap, ULongValuesPerRule * queryCountToAdd);

            // here extension limit depends on count of newly added queries
            deletedQueriesMap = GrowArray(deletedQueriesMap, GetULongBitMapLength(queryCountToAdd));

            uint nextIndexToAdd = queryCount;
            foreach (var query in queries)
            {
                AddQuery(nextIndexToAdd, query);
                ++nextIndexToAdd;
            }

            queryCount += queryCountToAdd;
        }

        private void AddQuery(uint queryIndex, KeyValuePair<SimpleQuery, TId> simpleQuery)
        {
            queryList[queryIndex] = simpleQuery; // remember

            var mandatoryPhraseCount = simpleQuery.Key.MandatoryPhrases.Count;
            var optionalPhraseCount = simpleQuery.Key.OptionalPhrases.Count;
            var disallowedPhraseCount = simpleQuery.Key.DisallowedPhrases.Count;
            var totalPhraseCount = mandatoryPhraseCount + optionalPhraseCount + disallowedPhraseCount;
            if (totalPhraseCount > MaxPhrasesInQuery)
            {
                throw new ArgumentException(
                    string.Format("Too many phrases in query ({0} while max. is {1})",
                        totalPhraseCount, MaxPhrasesInQuery));
            }

            mandatoryPhraseCounts[queryIndex] = (byte)mandatoryPhraseCount;
            optionalPhraseCounts[queryIndex] = (byte)optionalPhraseCount;

            // concatinate them in the right order: mandatory then optional then disallowed
            string[][] allPhrases = new string[totalPhraseCount][];
            int appenderPos = 0;
            foreach (var ph in simpleQuery.Key.MandatoryPhrases) { allPhrases[appenderPos++] = ph; }
            foreach (var ph in simpleQuery.Key.OptionalPhrases) { allPhrases[appenderPos++] = ph; }
            foreach (var ph in simpleQuery.Key.DisallowedPhrases) { allPhrases[appenderPos++] = ph; }

            int ruleOffset = 0;
            foreach (var phraseAlteration in allPhrases)
            {
                int phraseLen = phraseAlteration.Length;
                for (int i = 0; i < phraseLen; i++)
                {
                    var searchStr = string.Join(" ", phraseAlteration, 0, i + 1);
                    bool endOfPhrase = i == phraseLen - 1;

                    DictionaryEntry phraseEntry;
                    if (!termTable.TryGetValue(searchStr, out phraseEntry))
                    {
                        phraseEntry.Flags = (byte)((!endOfPhrase ? HasNextEntryFlag : 0x00) | (endOfPhrase ? HasValueFlag : 0x00));
                        if (endOfPhrase)
                        {
                            phraseEntry.RuleIndexes = new uint[] { queryIndex };
                            phraseEntry.PhraseIndexesInRules = new byte[] { (byte)ruleOffset };
                        }

                        termTable.Add(searchStr, phraseEntry);
                    }
                    else
                    {
                        phraseEntry.Flags = (byte)(phraseEntry.Flags |
                            (byte)((!endOfPhrase ? HasNextEntryFlag : 0x00) | (endOfPhrase ? HasValueFlag : 0x00)));
                        if (endOfPhrase)
                        {
                            phraseEntry.RuleIndexes = Add(phraseEntry.RuleIndexes, queryIndex);
                            phraseEntry.PhraseIndexesInRules = Add(phraseEntry.PhraseIndexesInRules, (byte)ruleOffset);
                        }

                        termTable[searchStr] = phraseEntry;
                    }
                }

                ruleOffset++;
            }
        }

        private void RemoveRules(ICollection<KeyValuePair<SimpleQuery, TId>> queries)
        {
            // mark queries as deleted, not actually removing a rule from the queryList
            uint queryCountToRemove = (uint)queries.Count;
            uint remainingQueryCount = queryCount - (uint)deletedQueryCount - queryCountToRemove;
            if (deletedQueryCount + queryCountToRemove > remainingQueryCount)
            {
                // if the number of deleted queries should exceed the number of remaining ones,
                // we should fully purge all the queries, leaving out the queries to be removed

                var removedIds = new HashSet<TId>();
                foreach (var query in queries)
                    removedIds.Add(query.Value);
                var newQueries = new KeyValuePair<SimpleQuery, TId>[remainingQueryCount];
                int iNewQueryList = 0;
                for (uint i = 0; i < queryCount; i++)
                {
                    if (!QueryDeleted(i) && !removedIds.Contains(queryList[i].Value))
                        newQueries[iNewQueryList++] = queryList[i];
                }

                System.Diagnostics.Debug.Assert(iNewQueryList == remainingQueryCount);
                Clear();
                AddRules(newQueries); // hard reload query list (as Add);
            }
            else
            {
                // we'll use a faster approach, setting bits in the bit array
                var reverseQueryIndex = new Dictionary<TId, uint>((int)queryCount);
                for (uint i = 0; i < queryCount; i++)
                {
                    reverseQueryIndex[queryList[i].Value] = i;
                }

                foreach (var query in queries)
                {
                    var queryIndex = reverseQueryIndex[query.Value];
                    SetInBitMap(deletedQueriesMap, queryIndex);
                    deletedQueryCount++;
                }
            }
        }

        private void UpdateRules(ICollection<KeyValuePair<SimpleQuery, TId>> queries)
        {
            RemoveRules(queries);
            AddRules(queries);
        }

        private bool QueryDeleted(uint queryIndex)
        {
            return TestBitmapBit(deletedQueriesMap, queryIndex);
        }

        private void Clear()
        {
            queryCount = 0;
            mandatoryPhraseCounts = null;
            optionalPhraseCounts = null;
            disallowedPhrasesMap = null;

            queryList = null;

            termTable = new Dictionary<string, DictionaryEntry>();

            deletedQueriesMap = null;
            deletedQueryCount = 0;
        }

        private static void SetInBitMap(ulong[] bitmap, uint index)
        {
            bitmap[index / BitsInULong] |= LeftMostBitInULong >> (int)(index % BitsInULong);
        }

        private static bool TestBitmapBit(ulong[] bitmap, uint index)
        {
            var valueIndex = index / BitsInULong;
            var value = bitmap[valueIndex];
            var extractMask = (LeftMostBitInULong >> (int)(index % BitsInULong));
            return (value & extractMask) != 0;
        }

        private static uint GetULongBitMapLength(uint elementCount)
        {
            uint valueCountInBitMap = elementCount / BitsInULong;
            int extraValueCountInBitMap = (elementCount % BitsInULong == 0) ? 0 : 1;
            return valueCountInBitMap + (uint)extraValueCountInBitMap;
        }
        #endregion
    }
}
