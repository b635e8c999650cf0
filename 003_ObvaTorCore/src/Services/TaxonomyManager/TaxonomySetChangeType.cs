namespace ObvaTor.Core.Services.TaxonomyManager
{
	/// <summary>
	/// What kind of taxonomy changes
	/// </summary>
	public enum TaxonomySetChangeType
	{
		/// <summary>
		/// Taxonomy was added.
		/// </summary>
		TaxonomyAdded,

		/// <summary>
		/// Taxonomy was deleted.
		/// </summary>
		TaxonomyDeleted,

		/// <summary>
		/// Taxonomy was renamed
		/// </summary>
		TaxonomyRenamed,

		/// <summary>
		/// Taxonomy was enabled
		/// </summary>
		TaxonomyEnabled,

		/// <summary>
		/// Taxonomy was disabled
		/// </summary>
		TaxonomyDisabled
	}
}
