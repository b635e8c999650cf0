namespace ObvaTor.Core.Services
{
	using System;
	using System.ServiceModel;
	using ObvaTor.Core.Model;
	using ObvaTor.Core.Services.TaxonomyManager;

	/// <summary>
	/// The Taxonomy Manager facilitates high-performance management, caching, 
	/// and accessibility of taxonomy data.
	/// </summary>
	[ServiceContract(Namespace = "http://garmevio.com/")]
	public interface ITaxonomyManager
	{
		/// <summary>
		/// Imports a new taxonomy from a file.
		/// </summary>
		/// <param name="importMessage">The message containing information about the import.</param>
		/// <returns>The result of the operation as a response message.</returns>
		[OperationContract]
		ImportTaxonomyResponseMessage ImportFile(ImportTaxonomyFileMessage importMessage);

		/// <summary>
		/// Starts the import of a taxonomy file.
		/// </summary>
		/// <param name="jobId">The jobId identifying the job to start.</param>
		[OperationContract(IsOneWay = true)]
		void StartFileImport(Guid jobId);

		/// <summary>
		/// Queries the job progress.
		/// </summary>
		/// <param name="jobId">The job id.</param>
		[OperationContract]
		QueryJobProgressResult QueryJobProgress(Guid jobId);

		/// <summary>
		/// Creates a new taxonomy.
		/// </summary>
		/// <param name="taxonomyName">Name of the taxonomy.</param>
		/// <param name="creatorName">Name of the creator.</param>
		[OperationContract]
		EditNodeResult CreateNew(string taxonomyName, string creatorName);

		/// <summary>
		/// Renames a taxonomy.
		/// </summary>
		/// <param name="oldName">The old name.</param>
		/// <param name="newName">The new name.</param>
		[OperationContract]
		EditNodeResult Rename(string oldName, string newName);

		/// <summary>
		/// Begins deleting a taxonomy.
		/// </summary>
		/// <param name="name">The name.</param>
		[OperationContract]
		BeginDeleteResult BeginDelete(string name);

		/// <summary>
		/// Deactivates taxonomy.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Basic service method result.</returns>
		[OperationContract]
		BasicServiceMethodResult Deactivate(string name);

		/// <summary>
		/// Activates taxonomy.
		/// </summary>
		/// <param name="name">The name.</param>
		[OperationContract]
		BasicServiceMethodResult Activate(string name);

		/// <summary>
		/// Gets the all taxonomy names.
		/// </summary>
		[OperationContract]
		GetTaxonomyNamesResult GetAllTaxonomyNames();

		/// <summary>
		/// Gets the active taxonomy names.
		/// </summary>
		/// <returns>The get taxonomy names result.</returns>
		[OperationContract]
		GetTaxonomyNamesResult GetActiveTaxonomyNames();

		/// <summary>
		/// Gets the taxonomy by name.
		/// </summary>
		/// <param name="taxonomyName">Name of the taxonomy.</param>
		/// <returns>Taxonomy.</returns>
		[OperationContract]
		Taxonomy GetTaxonomyByName(string taxonomyName);

		/// <summary>
		/// Downloads the taxonomy.
		/// </summary>
		/// <param name="taxonomyName">Name of the taxonomy.</param>
		/// <returns>The file bytes.</returns>
		[OperationContract]
		ReturnTaxonomyDataMessage DownloadTaxonomy(GetTaxonomyDataMessage taxonomyName);

		/// <summary>
		/// Gets the partial taxonomies by term ids.
		/// </summary>
		/// <param name="termsIds">The terms ids.</param>
		/// <returns>The message response</returns>
		[OperationContract]
		ReturnPartialTaxonomiesMessage GetPartialTaxonomiesByTermIds(GetPartialTaxonomiesMessage termsIds);

		/// <summary>
		/// Gets the taxonomy infos.
		/// </summary>
		[OperationContract]
		GetTaxonomyInfosResult GetTaxonomyInfos();

		/// <summary>
		/// Gets the taxonomy info.
		/// </summary>
		/// <param name="name">The name.</param>
		[OperationContract]
		GetTaxonomyInfoResult GetTaxonomyInfo(string name);

		/// <summary>
		/// Reloads the licence.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void ReloadLicence();

		/// <summary>
		/// Gets the debug info.
		/// </summary>
		[OperationContract]
		TaxonomyManagerDebugInfo GetDebugInfo();

		/// <summary>
		/// Creates an editor (local only)
		/// </summary>
		/// <param name="taxonomyName">Name of the taxonomy.</param>
		ITaxonomyEditor CreateEditor(string taxonomyName);
	}

	/// <summary>
	/// The Taxonomy Manager facilitates high-performance management, caching, 
	/// and accessibility of taxonomy data.
	/// </summary>
	public interface ITaxonomyManagerEx : ITaxonomyManager
	{
		/// <summary>
		/// Occurs when the taxonomies or ther properties are modified.
		/// </summary>
		event TaxonomySetChangeHandler TermSetChangeHandler;
	}

	/// <summary>
	/// Delegate for the taxonomy change event.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="eventArgs">Taxonomy change event args.</param>
	public delegate void TaxonomyChangeHandler(object sender, TaxonomyChangeEventArgs eventArgs);

	/// <summary>
	/// What kind of change is it?
	/// </summary>
	public enum TermChangeType
	{
		/// <summary>
		/// Edit
		/// </summary>
		Edited,
		/// <summary>
		/// Added
		/// </summary>
		Added,
		/// <summary>
		/// Deleted
		/// </summary>
		Deleted
	}
}
