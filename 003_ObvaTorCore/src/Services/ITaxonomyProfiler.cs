namespace ObvaTor.Core.Services
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using ObvaTor.Core.Services.TaxonomyProfiler;

	/// <summary>
	/// Service interface for doing the profiling.
	/// </summary>
	[ServiceContract(Namespace = "http://taxonomy.example/")]
	public interface ITaxonomyProfiler
	{
		#region Service Operations

		/// <summary>
		/// Profiles the document.
		/// </summary>
		/// <param name="body">The body.</param>
		/// <param name="contentType">Type of the content.</param>
		/// <param name="properties">The properties.</param>
		/// <returns>The list of topics ids </returns>
		[OperationContract]
		List<Guid> ProfileDocument(
			byte[] body,
			string contentType,
			Dictionary<string, List<string>> properties);

		/// <summary>
		/// Profiles the file.
		/// </summary>
		/// <param name="body">The body.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="properties">The properties.</param>
		/// <returns>The list of topics ids </returns>
		[OperationContract]
		List<Guid> ProfileFile(
			byte[] body,
			string fileName,
			Dictionary<string, List<string>> properties);

		/// <summary>
		/// Profiles a stream (file) and returns results.
		/// </summary>
		/// <param name="request">The request.</param>
		[OperationContract]
		StreamProfilingResponseMessage ProfileDocumentStream(StreamProfilingRequestMessage request);

		/// <summary>
		/// Deletes the document's index.
		/// </summary>
		/// <param name="documentUid">The document uid.</param>
		[OperationContract(IsOneWay = true)]
		void DeleteDocumentIndex(Guid documentUid);

		/// <summary>
		/// Deletes the document index for list item.
		/// </summary>
		/// <param name="listId">The list id.</param>
		/// <param name="documentId">The item id.</param>
		[OperationContract(IsOneWay = true)]
		void DeleteDocumentIndexForListItem(Guid listId, int documentId);

		#endregion
	}
}

namespace ObvaTor.Core.Services.TaxonomyProfiler
{
	using System;

	/// <summary>
	/// Flags for stream (file) profiling.
	/// </summary>
	[Flags]
	public enum StreamProfilingFlags
	{
		/// <summary>
		/// Index the document
		/// </summary>
		Index = 1,

		/// <summary>
		/// Add the body text to the index.
		/// </summary>
		AddBodyToIndex = 2
	}
}
