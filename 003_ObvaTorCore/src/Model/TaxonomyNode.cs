using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ObvaTor.Core.Model
{
    /// <summary>
    /// A node of a taxonomy tree; its rule is a Lucene query. A taxonomy is the root node of its tree.
    /// </summary>
    [KnownType(typeof(Taxonomy))]
    public class TaxonomyNode
    {
        private List<TaxonomyNode> nodes = new List<TaxonomyNode>();

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Rule { get; set; }

        /// <summary>
        /// Names from the top level joined by "/", set where the node is handed out.
        /// </summary>
        [XmlIgnore]
        public string Path { get; set; }

        /// <summary>
        /// Child nodes, never null.
        /// </summary>
        public List<TaxonomyNode> Nodes
        {
            get { return nodes; }
            set { nodes = value ?? new List<TaxonomyNode>(); }
        }
    }
}
