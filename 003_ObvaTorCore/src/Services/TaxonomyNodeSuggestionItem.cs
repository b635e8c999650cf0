using System;

namespace ObvaTor.Core.Services
{
    /// <summary>
    /// A taxonomy node offered by the node suggestion.
    /// </summary>
    public class TaxonomyNodeSuggestionItem
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }
    }
}
