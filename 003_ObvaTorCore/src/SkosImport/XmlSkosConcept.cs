/*
 * Turns one SKOS concept XML element into a flat holder of labels, broader and narrower references
 * and an optional id. TryCreateFromXmlElement starts every list empty, hands the element to
 * PopulateFromXmlElement, and returns null when that rejects it. Population runs in a fixed order.
 * Preferred labels come first, then a language derived from them. Alternative and hidden labels
 * follow and fall back to that language, then the concept's own reference, its links and finally
 * an id from a notation. A concept is rejected if it has no usable preferred label or no reference
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObvaTor.Core.Model;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.SkosImport
{
    /// <summary>
    /// Intermediate container for skos concept
    /// </summary>
    internal class XmlSkosConcept
    {
        /// <summary>
        /// These are qualified names matched as written, so lookups succeed only when the source
        /// uses these exact prefixes.
        /// </summary>
        private const string AttrNodePrefLabel = "skos:prefLabel";
        private const string AttrXmllang = "xml:lang";
        private const string AttrNodeDisplayablePrefLabel = "skos:displayablePrefLabel";
        private const string AttrNodeAlt = "skos:alt";
        private const string DefaultUnnamedConcept = "Unnamed Concept";
        private const string TagNameAltLabel = "skos:altLabel";
        private const string TagNameHiddenLabel = "skos:hiddenLabel";
        private const string AttrRdfAbout = "rdf:about";
        private const string AttrRdfNodeId = "rdf:nodeID";
        private const string TagNameIpsvDefaultBroader = "ipsv:defaultBroader";
        private const string TagNameSkosBroader = "skos:broader";
        private const string AttrRdfResource = "rdf:resource";
        private const string TagNameSkosNarrower = "skos:narrower";
        private const string TagNameNotation = "skos:notation";
        private const string AttrRdfDataType = "rdf:datatype";
        private const string DataTypeWandGuid = "http://www.wandinc.com/WANDGUID";
        private const string DefaultLanguageValue = "en";

        #region properties

        /// <summary>
        /// Raw reference strings from the XML, each kept once by exact comparison and never one for
        /// which AboutRef.IsCIEqual holds.
        /// </summary>
        public List<string> NarrowerConceptIds { get; set; }
        public List<string> BroaderConceptIds { get; set; }
        /// <summary>
        /// Set for every returned concept: the label in DefaultLanguage if any, else the first
        /// preferred label.
        /// </summary>
        public string PreferredLabel { get; set; }
        public List<LocalizedString> PreferredLabels { get; set; }
        public List<LocalizedString> AltLabels { get; set; }
        public List<LocalizedString> HiddenLabels { get; set; }
        public string AboutRef { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        public int Code { get; set; }
        public string DefaultLanguage { get; set; }
        public DateTime InputDate { get; set; }
        /// <summary>
        /// Null unless a notation with the expected datatype held a parsable GUID.
        /// </summary>
        public Guid? Id { get; set; }

        #endregion

        public static XmlSkosConcept TryCreateFromXmlElement(XmlElement elt,
            string defaultLanguage)
        {
            // Lists start empty so population can append without null checks; DefaultLanguage is
            // set first because population falls back to it.
            XmlSkosConcept concept = new XmlSkosConcept
            {
                BroaderConceptIds = new List<string>(),
                NarrowerConceptIds = new List<string>(),
                PreferredLabels = new List<LocalizedString>(),
                AltLabels = new List<LocalizedString>(),
                HiddenLabels = new List<LocalizedString>(),
                DefaultLanguage = defaultLanguage
            };
            return concept.PopulateFromXmlElement(elt) ? concept : null;
        }

        private bool PopulateFromXmlElement(XmlElement concept)
        {
            // GetAttribute yields an empty string, not null, when xml:lang is absent.
            string lang = XmlLang(concept);
            XmlAttribute prefLabel = concept.GetAttributeNode(AttrNodePrefLabel);
            // Sources are tried in order and the first that exists wins. The order is the
            // prefLabel attribute, then every prefLabel descendant element with its own language
            // or the concept's, then the displayablePrefLabel attribute, then the alt attribute.
            // With none, the concept is rejected.
            if (prefLabel != null)
            {
                PreferredLabels.Add(new LocalizedString(lang, prefLabel.Value));
            }
            else
            {
                var preflabelElts = concept.GetElementsByTagName(AttrNodePrefLabel);
                if (preflabelElts.Count > 0)
                {
                    foreach (XmlElement preflabel in preflabelElts)
                    {
                        PreferredLabels.Add(new LocalizedString(XmlLangOrDefault(preflabel, lang),
                            preflabel.InnerText));
                    }
                }
                else
                {
                    XmlAttribute pdLabel = concept.GetAttributeNode(AttrNodeDisplayablePrefLabel);
                    if (pdLabel != null)
                    {
                        PreferredLabels.Add(new LocalizedString(lang, pdLabel.Value));
                    }
                    else
                    {
                        XmlAttribute altLabel = concept.GetAttributeNode(AttrNodeAlt);
                        if (altLabel != null)
                        {
                            PreferredLabels.Add(new LocalizedString(lang, altLabel.Value));
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            // Without a concept language one is inferred: DefaultLanguage if no label has a
            // locale, the shared locale if all that have one agree, else DefaultLanguage. Example:
            // fr, fr and blank give fr; fr and de give DefaultLanguage.
            if (string.IsNullOrEmpty(lang))
            {
                var withLocale = PreferredLabels.FirstOrDefault(pf => !string.IsNullOrEmpty(pf.Locale));
                if (withLocale == null)
                {
                    lang = DefaultLanguage;
                }
                else
                {
                    bool found = false;
                    foreach (var pf in PreferredLabels.Where(pf => !string.IsNullOrEmpty(pf.Locale)))
                    {
                        if (pf.Locale != withLocale.Locale)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        lang = DefaultLanguage;
                    }
                    else
                    {
                        lang = withLocale.Locale;
                    }
                }
            }

            // Blank locales take the language chosen above, which also serves as the fallback for
            // alternative and hidden labels below.
            foreach (var localizedString in PreferredLabels)
            {
                if (string.IsNullOrEmpty(localizedString.Locale))
                {
                    localizedString.Locale = lang;
                }
            }

            // Matching ignores case: with labels de and EN and DefaultLanguage en, the EN label is
            // picked; with no match the first label in source order is used.
            if (PreferredLabels.Count > 0)
            {
                List<LocalizedString> labels = new List<LocalizedString>(
                    from pl in PreferredLabels
                    where string.Equals(pl.Locale, DefaultLanguage,StringComparison.OrdinalIgnoreCase)
                    select pl);
                PreferredLabel = (labels.Count > 0 ? labels[0] : PreferredLabels[0]).Value;
            }

            // GetElementsByTagName searches all descendants, not only direct children.
            var altLabelElts = concept.GetElementsByTagName(TagNameAltLabel);
            foreach (XmlElement altLabel in altLabelElts)
            {
                AltLabels.Add(new LocalizedString(XmlLangOrDefault(altLabel, lang),
                    altLabel.InnerText));
            }
            var hiddenLabelElts = concept.GetElementsByTagName(TagNameHiddenLabel);
            foreach (XmlElement hiddenLabel in hiddenLabelElts)
            {
                HiddenLabels.Add(
                    new LocalizedString(XmlLangOrDefault(hiddenLabel, lang),
                        hiddenLabel.InnerText));
            }
            // rdf:about wins over rdf:nodeID; with neither, the concept is rejected even though
            // its labels were already gathered.
            XmlAttribute aboutRef = concept.Attributes[AttrRdfAbout] ??
                                    concept.Attributes[AttrRdfNodeId];
            if (aboutRef == null) return false;
            AboutRef = aboutRef.Value;
            // Only the first ipsv:defaultBroader counts, read from its text rather than an
            // attribute, and it is added before any skos:broader so it comes first.
            var broaders = concept.GetElementsByTagName(TagNameIpsvDefaultBroader);
            if (broaders.Count > 0)
            {
                string broader = broaders[0].InnerText;
                if (!AboutRef.IsCIEqual(broader))
                {
                    if (!BroaderConceptIds.Contains(broader))
                    {
                        BroaderConceptIds.Add(broader);
                    }
                }
                else
                {
                    Trace.Message("Skipping broader {0} -> the ref is same as this {1}", broader, AboutRef);
                }
            }
            var skosBroaders = concept.GetElementsByTagName(TagNameSkosBroader);
            // Entries lacking both reference attributes are skipped; self-references are logged
            // and skipped; duplicates are dropped.
            foreach (XmlNode broaderNode in skosBroaders)
            {
                XmlAttribute resAttr = broaderNode.Attributes[AttrRdfResource] ??
                                       broaderNode.Attributes[AttrRdfNodeId];
                if (resAttr == null) continue;
                var broader = resAttr.Value;
                if (!AboutRef.IsCIEqual(broader))
                {
                    if (!BroaderConceptIds.Contains(broader))
                    {
                        BroaderConceptIds.Add(broader);
                    }
                }
                else
                {
                    Trace.Message("Skipping broader {0} -> the ref is same as this {1}", broader, AboutRef);
                }
            }

            var narrowers = concept.GetElementsByTagName(TagNameSkosNarrower);
            // Same filtering as for broader references.
            foreach (XmlNode narrowerNode in narrowers)
            {
                XmlAttribute resAttr = narrowerNode.Attributes[AttrRdfResource] ??
                                       narrowerNode.Attributes[AttrRdfNodeId];
                if (resAttr == null) continue;
                var narrower = resAttr.Value;
                if (!AboutRef.IsCIEqual(narrower))
                {
                    if (!NarrowerConceptIds.Contains(narrower))
                    {
                        NarrowerConceptIds.Add(narrower);
                    }
                }
                else
                {
                    Trace.Message("Skipping narrower {0} -> the ref is same as this {1}", narrower, AboutRef);
                }
            }
            //look up id 
            var notations = concept.GetElementsByTagName(TagNameNotation);
            // Only the first notation with the expected datatype is used; the loop stops there
            // whether or not its text parses, so later notations never supply the id. The warning
            // can name the concept because PreferredLabel is already set.
            foreach (XmlElement notation in notations)
            {
                XmlAttribute dataTypeAttr = notation.GetAttributeNode(AttrRdfDataType);
                if (dataTypeAttr != null)
                {
                    if (dataTypeAttr.Value == DataTypeWandGuid)
                    {
                        string id = notation.InnerText;
                        Guid uuid;
                        if (CommonUtils.TryParse(id, out uuid))
                        {
                            this.Id = uuid;
                        }
                        else
                        {
                            Trace.Warning("Unparseable id in concept {0}: {1}",
                                this.PreferredLabel, id);
                        }
                        break;
                    }
                }
            }

            return true;
        }

        private static string XmlLang(XmlElement element)
        {
            return element.GetAttribute(AttrXmllang);
        }

        /// <summary>
        /// Falls back to defaultLang for both a missing and an empty xml:lang.
        /// </summary>
        private static string XmlLangOrDefault(XmlElement element, string defaultLang)
        {
            string lang = XmlLang(element);
            return string.IsNullOrEmpty(lang) ? defaultLang : lang;
        }

        private string XmlLangOrDefault(XmlElement element)
        {
            return XmlLangOrDefault(element, DefaultLanguage);
        }
    }
}
