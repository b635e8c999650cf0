/*
 * Reads and writes taxonomies as XML with one shared XmlSerializer and recognises three input
 * formats. Load inspects the first element of the data. An unprefixed taxonomy root is
 * deserialized directly, an RDF root is converted from SKOS, and data that cannot be read as XML
 * goes to the licensed-taxonomy loader. Every load overload ends in the byte-array version, so the
 * whole input is held in memory. The string and byte forms of serialization share one helper that
 * writes into a rewound memory stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ObvaTor.Core.Licencing;
using ObvaTor.Core.Model;
using ObvaTor.Core.SkosImport;

namespace ObvaTor.Core.Utils
{
    public static class TaxonomySerializer
    {
        private static readonly XmlSerializer Serializer;
        private static readonly XmlSerializerNamespaces Namespaces;

        static TaxonomySerializer()
        {
            // Mapping an empty prefix to the empty namespace stops the serializer from adding its
            // default xsi and xsd namespace declarations to the root element.
            Namespaces = new XmlSerializerNamespaces();
            Namespaces.Add(string.Empty, string.Empty);

            Serializer = new XmlSerializer(typeof(Taxonomy), string.Empty);
        }

        /// <summary>
        /// Opens the file read-only. The file name is also passed on, because SKOS loading reads a
        /// language code from it.
        /// </summary>
        public static TaxonomyFileContent Load(string fileName)
        {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return Load(fileStream, fileName);
            }
        }

        public static TaxonomyFileContent Load(Stream stream, string fileName)
        {
            return Load(CommonUtils.ReadToEnd(stream), fileName);
        }

        /// <summary>
        /// ARTX input keeps the default language en, and only licensed input sets MultilingualId.
        /// </summary>
        public static TaxonomyFileContent Load(byte[] data, string fileName)
        {
            Taxonomy t = null;
            Boolean licenced = false;
            string language = "en";
            Guid? multilingualId = null;

            try
            {
                using (MemoryStream s = new MemoryStream(data))
                using (XmlReader reader = XmlReader.Create(s))
                {
                    // Skips the XML declaration, comments and whitespace, so the format is decided
                    // by the root element.
                    while (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Read();
                    }

                    if (String.IsNullOrEmpty(reader.Prefix) && reader.LocalName == "taxonomy")
                    {
                        // ARTX
                        t = LoadArtx(new MemoryStream(data));
                    }
                    else if (reader.NamespaceURI == "http://www.w3.org/1999/02/22-rdf-syntax-ns#"
                             && reader.LocalName == "RDF")
                    {
                        // SKOS
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, DTDs and external entities referenced by the SKOS
                        // document are not fetched.
                        doc.XmlResolver = null;
                        doc.Load(new MemoryStream(data));

                        string suffix = null;
                        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

                        //if file name end with "_SKOS" remove suffix
                        if (fileNameWithoutExtension.EndsWith("_SKOS", StringComparison.OrdinalIgnoreCase))
                        {
                            fileNameWithoutExtension = fileNameWithoutExtension.Substring(0,
                                                                                          fileNameWithoutExtension.Length -
                                                                                          "_SKOS".Length);
                        }

                        // Example: Animals_de_SKOS.rdf becomes Animals_de, whose third-last
                        // character is an underscore, so suffix is de. Animals_SKOS.rdf becomes
                        // Animals and gives no suffix.
                        if (fileNameWithoutExtension.Length >= 3 && fileNameWithoutExtension[fileNameWithoutExtension.Length - 3] == '_')
                        {
                            suffix = fileNameWithoutExtension.Substring(fileNameWithoutExtension.Length - 2).ToLower();

                            try
                            {
                                // Called only to validate the two letters. A tag unknown to the
                                // runtime raises ArgumentException, and then null is passed to the
                                // converter.
                                System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(suffix);
                            }
                            catch (ArgumentException)
                            {
                                // Is not valid language tag ...
                                suffix = null;
                            }
                        }

                        t = SkosToTaxonomy.Convert(doc, suffix);

                        language = t.Language;
                    }
                    else
                    {
                        // This ArgumentException is not an XmlException, so it propagates to the
                        // caller instead of falling through to the licensed loader.
                        throw new ArgumentException("Invalid root element: " + reader.Name);
                    }
                }
            }
            catch (XmlException)
            {
            }

            // Reached when an XmlException was swallowed before t was set, as happens for data
            // that is not well-formed XML. Licenced is true only when the loader returns a
            // taxonomy, but the language and multilingual id are taken from its header in either
            // case.
            if (t == null)
            {
                // is licenced file
                KeyValuePair<LicencedTaxonomyHeader, Taxonomy> licenceResult = LicenceUtils.LoadLicencedTaxonomy(new MemoryStream(data));

                t = licenceResult.Value;
                licenced = licenceResult.Value != null;
                language = licenceResult.Key.PrimaryLanguage;
                multilingualId = licenceResult.Key.MultilingualId;
            }

            return new TaxonomyFileContent
                       {
                           Taxonomy = t,
                           Licenced = licenced,
                           Language = language,
                           MultilingualId = multilingualId
                       };
        }


        internal static Taxonomy LoadArtx(Stream stream)
        {
            return (Taxonomy)Serializer.Deserialize(stream);
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file.
        /// </summary>
        public static void Save(Taxonomy taxonomy, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                Serializer.Serialize(stream, taxonomy, Namespaces);
            }
        }

        /// <summary>
        /// The stream is rewound to the start before the callback runs and is disposed after it, so
        /// callbacks must copy what they need instead of keeping the stream.
        /// </summary>
        private static void UseSerializedTaxonomyStream(Taxonomy taxonomy, Action<MemoryStream> code)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize(ms, taxonomy, Namespaces);
                ms.Flush();
                ms.Position = 0;
                code(ms);
            }
        }

        /// <summary>
        /// StreamReader detects the encoding from a byte order mark if the serializer wrote one,
        /// and otherwise reads the bytes as UTF-8.
        /// </summary>
        public static string Serialize(Taxonomy taxonomy)
        {
            string result = null;
            UseSerializedTaxonomyStream(taxonomy, stream =>
                                                      {
                                                          using (StreamReader reader = new StreamReader(stream))
                                                          {
                                                              result = reader.ReadToEnd();
                                                          }
                                                      });
            return result;
        }

        // performance optimized implementation
        public static byte[] SerializeAsUTF8Bytes(Taxonomy t)
        {
            byte[] result = null;
            UseSerializedTaxonomyStream(t, stream =>
            {
                // GetBuffer exposes the stream's whole internal array, which is usually longer
                // than the data written, so only Length bytes are copied.
                var streamBuffer = stream.GetBuffer();
                result = new byte[stream.Length];
                Buffer.BlockCopy(streamBuffer, 0, result, 0, result.Length);
            });
            return result;
        }
    }
}
