using System;

namespace ObvaTor.Shared
{
    public class TaxonomyInfo
    {
        /// <summary>
        /// Unique identifier of taxonomy
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// A User-friendly taxonomy name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// User friendly group name that can be used for grouping
        /// of taxonomies in the UI
        /// </summary>
        public string GroupName { get; set; }
    }
}
