namespace ObvaTor.Core.Services.IndexManager
{
	/// <summary>
	/// Delegate for index change event.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="eventArgs">The <see cref="ObvaTor.Core.Services.IndexManager.IndexesChangedEventArgs"/> instance containing the event data.</param>
	public delegate void IndexChangeHandler(object sender, IndexesChangedEventArgs eventArgs);

	/// <summary>
	/// What kind of index change.
	/// </summary>
	public enum IndexChangeType
	{
		/// <summary>
		/// Index was activated
		/// </summary>
		Activated
	}
}
