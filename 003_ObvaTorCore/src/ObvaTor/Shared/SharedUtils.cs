using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ObvaTor.Shared
{
    internal class TaxonomyInfoComparer : IEqualityComparer<TaxonomyInfo>
    {
        public bool Equals(TaxonomyInfo x, TaxonomyInfo y)
        {
            if (x == null && null == y)
                return true;
            else if (x != null && null != y)
                return x.Id == y.Id;

            return false;
        }

        public int GetHashCode(TaxonomyInfo info)
        {
            return null != info ? info.Id.GetHashCode() : 0;
        }
    }

    internal class KvpComparer<TKey> : IEqualityComparer<KeyValuePair<TKey, string>>
        where TKey : IEquatable<TKey>
    {
        public bool Equals(KeyValuePair<TKey, string> x, KeyValuePair<TKey, string> y)
        {
            return x.Key.Equals(y.Key);
        }

        public int GetHashCode(KeyValuePair<TKey, string> kvp)
        {
            return kvp.Key.GetHashCode();
        }
    }

    internal class SharedUtils
    {
        private const string Separator = ";#";

        private static StringParser<TaxonomyInfo> _taxInfoParser;

        internal delegate bool StringParser<T>(string str, out T val);


        /// <summary>
        /// Reads a list of taxonomies from a given stream. Expects the stream to 
        /// contains taxonomy ids and names separated with <see cref="Separator"/> string,
        /// with one taxonomy id/name pair per line.
        /// </summary>
        /// <param name="stream">A stream containing taxonomies with their ids and names</param>
        /// <returns>Returns a list of all taxonomies found in the stream</returns>
        /// <seealso cref="Separator"/>
        internal static List<TaxonomyInfo> GetLicencedTaxonomyList(Stream stream)
        {
            using (var reader = new StreamReader(stream))
                return GetLicencedTaxonomyList(reader);
        }

        internal static List<TaxonomyInfo> GetLicencedTaxonomyList(TextReader reader)
        {
            if (null == _taxInfoParser)
                _taxInfoParser = TryParseTaxonomyInfoPair;

            List<TaxonomyInfo> taxonomyList;
            if (!TryParseStream<TaxonomyInfo>(reader, _taxInfoParser,
                new TaxonomyInfoComparer(), out taxonomyList))
            {
                throw new FormatException("Taxonomies source file has incorrect format");
            }

            return taxonomyList;
        }

        internal static List<TaxonomyInfo> GetLicencedTaxonomyList(string str)
        {
            using (var reader = new StringReader(str))
                return GetLicencedTaxonomyList(reader);
        }

        internal static List<KeyValuePair<int, string>> GetFeatureIdMap(string resourceName)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                return GetFeatureIdMap(stream);
        }

        internal static List<KeyValuePair<int, string>> GetFeatureIdMap(Stream stream)
        {
            return GetKvpMapIntStr(stream, "Feature id map file has incorrect format");
        }

        internal static List<KeyValuePair<string, string>> GetLanguageIdMap(string resourceName)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                return GetLanguageIdMap(stream);
        }

        /// <summary>
        /// Composes a list of language id to description mappings.
        /// The returned list might not reflect actual supported languages;
        /// rather, it is based on cultures installed on the system.
        /// </summary>
        /// <param name="stream">A stream with whitespace separated language ids</param>
        /// <returns>A list of language id to description mappings</returns>
        internal static List<KeyValuePair<string, string>> GetLanguageIdMap(Stream stream)
        {
            ICollection<string> ids = GetSupportedLanguages(stream);
            var langList = new List<KeyValuePair<string, string>>();

            foreach (string id in ids)
            {
                var ci = System.Globalization.CultureInfo.GetCultureInfo(id);
                langList.Add(new KeyValuePair<string, string>(id, ci.DisplayName));
            }

            return langList;
        }

        internal static ICollection<string> GetSupportedLanguages(string resourceName)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                return GetSupportedLanguages(stream);
        }

        internal static ICollection<string> GetSupportedLanguages(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                string langs = reader.ReadToEnd();
                var idArray = langs.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                return idArray;
            }
        }

        private static List<KeyValuePair<TKey, string>> GetKvpMap<TKey>(Stream stream,
            StringParser<TKey> keyParser, string errorMessage) where TKey : IEquatable<TKey>
        {
            StringParser<KeyValuePair<TKey, string>> taxParser = (string line, out KeyValuePair<TKey, string> info) =>
            {
                info = default(KeyValuePair<TKey, string>);

                KeyValuePair<string, string> pair;
                if (!ParsePair(line, out pair))
                    return false;

                TKey key;
                if (!keyParser(pair.Key, out key) || string.IsNullOrEmpty(pair.Value))
                    return false;

                info = new KeyValuePair<TKey, string>(key, pair.Value);
                return true;
            };

            List<KeyValuePair<TKey, string>> infoList;
            if (!TryParseStream<KeyValuePair<TKey, string>>(stream, taxParser, new KvpComparer<TKey>(), out infoList))
                throw new FormatException(errorMessage);

            return infoList;
        }

        internal static List<KeyValuePair<int, string>> GetKvpMapIntStr(Stream stream, string errorMessage)
        {
            return GetKvpMap<int>(stream, int.TryParse, errorMessage);
        }

        internal static List<KeyValuePair<Guid, string>> GetKvpMapGuidStr(Stream stream, string errorMessage)
        {
            return GetKvpMap<Guid>(stream, TryParseGuid, errorMessage);
        }

        private static bool TryParseTaxonomyInfoPair(string line, out TaxonomyInfo info)
        {
            info = new TaxonomyInfo();

            if (string.IsNullOrEmpty(line) || !line.Contains(Separator))
                return false;

            string[] idName = line.Split(Separator.ToCharArray(), 3, StringSplitOptions.RemoveEmptyEntries);
            if (idName.Length < 2)
                return false;

            // Be nice and trim if possible 
            for (int i = 0; i < idName.Length; ++i)
                idName[i] = idName[i].Trim();

            Guid id;
            if (!TryParseGuid(idName[0], out id))
                return false;

            info.Id = id;
            if (string.IsNullOrEmpty(idName[1]))
                return false;
            
            info.Name = idName[1];
            
            // parse group name
            // We do not want to throw if mapping file happens to be 
            // of old format where field is optional; 
            // the group name is then left unset
            if (idName.Length > 2)
                info.GroupName = idName[2];

            return true;
        }

        private static bool ParsePair(string str, out KeyValuePair<string, string> pair)
        {
            pair = default(KeyValuePair<string, string>);

            if (string.IsNullOrEmpty(str) || !str.Contains(Separator))
                return false;

            string[] keyVal = str.Split(Separator.ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);
            if (keyVal.Length < 2)
                return false;

            // Be nice and trim if possible 
            for (int i = 0; i < keyVal.Length; ++i)
                keyVal[i] = keyVal[i].Trim();

            pair = new KeyValuePair<string, string>(keyVal[0], keyVal[1]);
            return true;
        }

        /// <summary>
        /// Parses the input line by line. Every line is parsed into an item
        /// by the supplied parser.
        /// </summary>
        /// <typeparam name="T">The type of a parsed item</typeparam>
        /// <param name="reader">The input target for parsing.</param>
        /// <param name="parser">Line parser.</param>
        /// <param name="comparer">An optional comparer used to detect unique items. Can be null if not used.</param>
        /// <param name="map">Parsed list of items.</param>
        /// <returns>True if parsing has been completed successfully, false otherwise</returns>
        private static bool TryParseStream<T>(TextReader reader, StringParser<T> parser,
            IEqualityComparer<T> comparer, out List<T> map)
        {
            map = new List<T>();

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                T info;

                if (!parser(line, out info))
                    return false;

                // not the most efficient unless small collections
                if (null == comparer || !map.Contains(info, comparer))
                    map.Add(info);
            }

            return true;
        }

        private static bool TryParseStream<T>(Stream stream, StringParser<T> parser,
            IEqualityComparer<T> comparer, out List<T> map)
        {
            using (var reader = new StreamReader(stream))
                return TryParseStream(reader, parser, comparer, out map);
        }

        private static bool TryParseGuid(string str, out Guid guid)
        {
            try
            {
                guid = new Guid(str);
                return true;
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            guid = Guid.Empty;
            return false;
        }

    }
}
