using System;
using ObvaTor.Core.Model;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.Services {
    /// <summary>
    /// Taxonomy changed event data structure
    /// </summary>
    public class TaxonomyChangeEventArgs : EventArgs {
        /// <summary>
        /// Name of the taxonomy that was changed
        /// </summary>
        public string TaxonomyName {
            get;
            private set;
        }

        /// <summary>
        /// Identifier of the taxonomy term
        /// </summary>
        public Guid TermId {
            get;
            private set;
        }

        /// <summary>
        /// The taxonomy term
        /// </summary>
        public TaxonomyNode TermNode {
            get;
            private set;
        }

        /// <summary>
        /// The type of the change
        /// </summary>
        public TermChangeType ChangeType {
            get;
            private set;
        }

        /// <summary>
        /// Constructs a new event argument
        /// </summary>
        /// <param name="taxonomyName">Name of the taxonomy as known by SearchSystem</param>
        /// <param name="termId">Identifier of the taxonomy term</param>
        /// <param name="changeType">The type of the change</param>
        public TaxonomyChangeEventArgs(string taxonomyName, Guid termId, TermChangeType changeType) {
            this.TaxonomyName = taxonomyName;
            this.TermId = termId;
            this.ChangeType = changeType;
        }

        /// <summary>
        /// Constructs a new event argument
        /// </summary>
        /// <param name="taxonomyName">Name of the taxonomy as known by SearchSystem</param>
        /// <param name="changeType">The type of the change</param>
        public TaxonomyChangeEventArgs(string taxonomyName, TaxonomyNode termNode, TermChangeType changeType) {
            this.TaxonomyName = taxonomyName;
            this.TermNode = termNode;
            this.TermId = termNode.Id;
            this.ChangeType = changeType;
        }
    }

}
