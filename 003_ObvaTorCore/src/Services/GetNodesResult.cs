using System.Collections.Generic;
using ObvaTor.Core.Model;

namespace ObvaTor.Core.Services {
    /// <summary>
    /// Returned from service method call
    /// </summary>
    public class GetNodesResult : IServiceMethodResult {
        /// <inheritdoc/>
        public bool Success { get; set; }

        /// <inheritdoc/>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Value returned from method.
        /// </summary>
        public IEnumerable<TaxonomyNode> Nodes { get; set; }
    }
}
