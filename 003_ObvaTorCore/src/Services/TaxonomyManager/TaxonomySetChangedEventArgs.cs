/*
 * Event data for a change to the set of taxonomies. It carries the kind of change and the affected
 * taxonomy name, plus a previous name when the second constructor is used.
 */
using System;

namespace ObvaTor.Core.Services.TaxonomyManager
{
    public class TaxonomySetChangedEventArgs : EventArgs
    {
        public TaxonomySetChangeType ChangeType { get; private set; }
        public string TaxonomyName { get; private set; }
        public string OldTaxonomyName { get; private set; }

        /// <summary>
        /// OldTaxonomyName stays null with this constructor. All three values can be set only in
        /// the constructors.
        /// </summary>
        public TaxonomySetChangedEventArgs(string taxonomyName, TaxonomySetChangeType changeType)
        {
            TaxonomyName = taxonomyName;
            ChangeType = changeType;
        }

        public TaxonomySetChangedEventArgs(string newTaxonomyName, string oldTaxonomyName, TaxonomySetChangeType changeType)
        {
            ChangeType = changeType;
            TaxonomyName = newTaxonomyName;
            OldTaxonomyName = oldTaxonomyName;
        }
    }
}
