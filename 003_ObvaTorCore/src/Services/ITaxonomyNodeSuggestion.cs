namespace ObvaTor.Core.Services
{
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.ServiceModel.Web;

	/// <summary>
	/// Service interface for the taxonomy node suggestion
	/// </summary>
	[ServiceContract(Namespace = "http://taxonomy.example/")]
	public interface ITaxonomyNodeSuggestion
	{
		/// <summary>
		/// Gets the taxonomic node suggestions for the given match type.
		/// </summary>
		/// <param name="matchBy">The match type.</param>
		/// <param name="taxonomyName">Name of the taxonomy.</param>
		/// <param name="limit">The limit of returned matching nodes</param>
		[OperationContract]
		[WebGet(ResponseFormat = WebMessageFormat.Json)]
		List<TaxonomyNodeSuggestionItem> GetSuggestion(
			string matchBy,
			string taxonomyName,
			int limit);
	}
}
