/*
 * Converts a SKOS XML document into a Taxonomy tree whose nodes carry keyword rules in Lucene
 * query syntax. Convert checks the document and passes it to Build, which collects the concepts by
 * their about reference and then reconciles broader and narrower links so that each parent lists
 * its children. LoadRootConcepts picks the language, treats each concept with no resolvable
 * broader concept as a root, and LoadChildConcepts walks the narrower links depth first. A set of
 * ids shared along the current path stops cycles. BuildRule and EscapePhrase turn each preferred
 * label and its same-language alternative labels into an OR of quoted, escaped phrases.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;
using ObvaTor.Core.Model;
using ObvaTor.Core.Utils;


namespace ObvaTor.Core.SkosImport {
    public static class SkosToTaxonomy {

        #region Tag names
        public const string TagNameConcept = "skos:Concept";
        public const string TagNameDescription = "rdf:Description";
        #endregion


        #region Static helpers
        /// <summary>
        /// EscapePhrase puts a backslash before each of these characters inside a rule phrase; the
        /// set includes the double quote and the backslash, so a label cannot end its quoted phrase
        /// early.
        /// </summary>
        private readonly static HashSet<char> LuceneSpecialCharacters = new HashSet<char>(@"+-!(){}[]^""~*?:\");

        public const string PathDelimiter = "/";

        /// <summary>
        /// Convert an XmlDocument containing taxonomy as SKOS-XML
        /// to a ObvaTor Taxonomy.
        /// NB. Current implementation does not process dct:subject properties
        /// </summary>
        public static Taxonomy Convert(XmlDocument xmlDocument, string defaultLanguage) {
            // A null document is rejected here; an empty or null defaultLanguage is allowed and is
            // later replaced by a language inferred from the labels.
            if (xmlDocument == null) {
                throw new ArgumentNullException("xmlDocument");
            }

            return Build(xmlDocument, defaultLanguage);
        }
        #endregion


        #region Private implementation
        /// <summary>
        /// Works in two passes: every concept element is first parsed and keyed by its about
        /// reference, then the links are reconciled so that the narrower lists are complete before
        /// the tree is built from the roots down.
        /// </summary>
        private static Taxonomy Build(XmlDocument xmlDocument, string defaultLanguage) {
            Taxonomy taxonomy = new Taxonomy() { Name = xmlDocument.Name };
            if (null != xmlDocument) {
                Dictionary<string, XmlSkosConcept> concepts = new Dictionary<string, XmlSkosConcept>();
                // Elements are matched by qualified name exactly as written; only when no
                // skos:Concept element exists does it fall back to rdf:Description elements,
                // treating each one as a candidate concept.
                XmlNodeList conceptNodes = xmlDocument.GetElementsByTagName(TagNameConcept);
                if (0 == conceptNodes.Count) {
                    conceptNodes = xmlDocument.GetElementsByTagName(TagNameDescription);
                }
                foreach (XmlElement conceptNode in conceptNodes) {
                    XmlSkosConcept concept = XmlSkosConcept.TryCreateFromXmlElement(conceptNode, defaultLanguage);

                    // Elements that TryCreateFromXmlElement rejects come back as null and are left
                    // out; a repeated about reference overwrites the earlier concept, so the last
                    // one in document order wins.
                    if (null != concept) {
                        concepts[concept.AboutRef] = concept;
                    }
                }
                foreach (XmlSkosConcept child in concepts.Values) {
                    foreach (string parentConceptId in child.BroaderConceptIds) {
                        // A broader id that names no parsed concept is ignored here, and a child
                        // left with no resolvable broader id is later treated as a root.
                        if (concepts.ContainsKey(parentConceptId)) {
                            XmlSkosConcept parent = concepts[parentConceptId];

                            // Two concepts that each name the other as both broader and narrower
                            // would loop, so the child drops the parent from its narrower list and
                            // no link is added for this pair.
                            if (child.NarrowerConceptIds.Contains(parent.AboutRef)) {
                                Trace.Message("Removing parent from childs {0} -> child has parent as child", parent.AboutRef);
                                child.NarrowerConceptIds.Remove(parent.AboutRef);
                                continue;
                            }

                            // A concept that names itself as broader loses that entry, and the
                            // loop stops for this child, so any later broader ids of the same
                            // concept are not examined.
                            if (object.ReferenceEquals(child, parent)) {
                                child.BroaderConceptIds.Remove(parent.AboutRef);
                                Trace.Message("Skipping as since child self-ref child {0} parent {1}", child.AboutRef, parent.AboutRef);
                                break;
                            }

                            // If the parent also names the child as broader, that back link is
                            // dropped so the child stays below the parent. Example: with A broader
                            // B and B broader A, visiting A first removes A from B's broader list
                            // and adds A to B's narrower list.
                            if (parent.BroaderConceptIds.Contains(child.AboutRef)) {
                                Trace.Message("Removing child from parent {0} -> parent has child as parent", child.AboutRef);
                                parent.BroaderConceptIds.Remove(child.AboutRef);
                            }

                            // The check keeps the narrower list free of duplicates when the
                            // document already states the link from both sides.
                            if (!parent.NarrowerConceptIds.Contains(child.AboutRef)) {
                                parent.NarrowerConceptIds.Add(child.AboutRef);
                            }
                        }
                    }
                }

                // Roots and the language are filled in only after all links are reconciled,
                // because root detection and the child walk both read the updated lists.
                LoadRootConcepts(concepts, defaultLanguage, ref taxonomy);
            }

            return taxonomy;
        }

        /// <summary>
        /// Creates one top-level node for each preferred label in the chosen language of every root
        /// concept, descends into that concept's narrower concepts, and finally records the chosen
        /// language on the taxonomy.
        /// </summary>
        private static void LoadRootConcepts(IDictionary<string, XmlSkosConcept> concepts, string taxonomyLanguage, ref Taxonomy taxonomy) {
            string defaultLanguage = taxonomyLanguage;
            // With no language given, it uses the locale of the first preferred label that has a
            // non-empty locale, in the dictionary's enumeration order; if no label has a locale,
            // "en" is used.
            if (string.IsNullOrEmpty(defaultLanguage)) {
                foreach (var concept in concepts.Values) {
                    var prefLabel = concept.PreferredLabels.FirstOrDefault(lbl => !string.IsNullOrEmpty(lbl.Locale));
                    if (prefLabel != null) {
                        defaultLanguage = prefLabel.Locale;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(defaultLanguage)) {
                    defaultLanguage = "en";
                }
            }
            HashSet<string> processedConcepts = new HashSet<string>();
            foreach (XmlSkosConcept child in concepts.Values) {
                // A concept is a root when none of its broader ids resolves to a parsed concept;
                // an empty broader list also makes it a root.
                bool isRoot = true;

                foreach (string parentConceptId in child.BroaderConceptIds) {
                    if (concepts.ContainsKey(parentConceptId)) {
                        isRoot = false;
                        break;
                    }
                }

                if (isRoot) {
                    // The root's id goes on the path before the descent, so a narrower link back
                    // to it is reported as a cycle; the id is removed again afterwards.
                    processedConcepts.Add(child.AboutRef);
                    foreach (LocalizedString label in child.PreferredLabels) {
                        // Labels in other languages produce no node: a root with no preferred
                        // label in the chosen language adds nothing from this root, and a root
                        // with two such labels yields two root nodes.
                        if (!string.Equals(defaultLanguage, label.Locale)) {
                            continue;
                        }
                        string name = label.ToString();
                        string rule = BuildRule(label, child.AltLabels);
                        TaxonomyNode rootNode = new TaxonomyNode() { Name = name, Rule = rule };
                        taxonomy.Nodes.Add(rootNode);

                        LoadChildConcepts(rootNode, concepts, processedConcepts, child, defaultLanguage);

                    }
                    processedConcepts.Remove(child.AboutRef);
                }
            }
            taxonomy.Language = defaultLanguage;
        }

        /// <summary>
        /// Recursive depth-first descent. processedConcepts holds only the ids on the current path
        /// from the root, so a concept reached through two parents appears under both, while a link
        /// back to an ancestor is skipped with a warning.
        /// </summary>
        private static void LoadChildConcepts(TaxonomyNode parent, IDictionary<string, XmlSkosConcept> concepts, HashSet<string> processedConcepts, XmlSkosConcept concept, string taxonomyLocale) {
            foreach (string childConceptId in concept.NarrowerConceptIds) {
                if (concepts.ContainsKey(childConceptId)) {
                    if (processedConcepts.Contains(childConceptId)) {
                        Trace.Warning("Skipping cyclic narrower reference to concept {0}", childConceptId);
                        continue;
                    }
                    XmlSkosConcept childConcept = concepts[childConceptId];
                    // Adding the id before the recursion and removing it afterwards keeps the set
                    // equal to the current path.
                    processedConcepts.Add(childConceptId);
                    // As for roots, each preferred label in the taxonomy locale creates its own
                    // child node with its own copy of the subtree.
                    foreach (LocalizedString label in childConcept.PreferredLabels) {
                        if (!string.Equals(taxonomyLocale, label.Locale)) {
                            continue;
                        }
                        string rule = BuildRule(label, childConcept.AltLabels);
                        TaxonomyNode childNode = new TaxonomyNode() { Name = label.ToString(), Rule = rule };
                        parent.Nodes.Add(childNode);
                        LoadChildConcepts(childNode, concepts, processedConcepts, childConcept, taxonomyLocale);
                    }
                    processedConcepts.Remove(childConceptId);
                }
                else {
                    // A narrower id that names no parsed concept is only logged.
                    Trace.Warning("No concept node found for id {0}", childConceptId);
                }
            }
        }

        /// <summary>
        /// Builds an OR of quoted phrases from the preferred label and each alternative label with
        /// the same locale. Example: preferred "C++" (en) with alternatives "cpp" (en) and "Cpp"
        /// (de) gives "C\+\+" OR "cpp".
        /// </summary>
        private static string BuildRule(LocalizedString prefLabel, IEnumerable<LocalizedString> altLabels) {
            StringBuilder keywordRule = new StringBuilder("\"");

            EscapePhrase(keywordRule, prefLabel.ToString());
            keywordRule.Append('"');
            foreach (LocalizedString candidate in altLabels) {
                // Alternative labels in other locales are dropped, so the rule matches only terms
                // in the node's language.
                if (candidate.Locale == prefLabel.Locale) {
                    keywordRule.Append(" OR \"");
                    EscapePhrase(keywordRule, candidate.ToString());
                    keywordRule.Append('"');
                }
            }
            return keywordRule.ToString();
        }

        /// <summary>
        /// Copies the phrase one character at a time, putting a backslash before any character in
        /// LuceneSpecialCharacters; other characters, spaces included, pass through unchanged.
        /// Example: a:b becomes a\:b.
        /// </summary>
        private static void EscapePhrase(StringBuilder sb, string phrase) {
            foreach (char ch in phrase) {
                if (LuceneSpecialCharacters.Contains(ch)) {
                    sb.Append('\\');
                }
                sb.Append(ch);
            }

        }

        #endregion
    }
}
