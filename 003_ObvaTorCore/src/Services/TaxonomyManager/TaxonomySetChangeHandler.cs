namespace ObvaTor.Core.Services.TaxonomyManager
{
	/// <summary>
	/// Delegate for the taxonomy set change event.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="eventArgs">Taxonomy set change event args.</param>
	public delegate void TaxonomySetChangeHandler(
		object sender,
		TaxonomySetChangedEventArgs eventArgs);
}
