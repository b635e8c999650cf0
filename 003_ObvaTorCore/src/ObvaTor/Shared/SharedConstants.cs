namespace ObvaTor.Shared
{
	/// <summary>
	/// Package holding a few reusable constants
	/// </summary>
	internal static class SharedConstants
	{
		#region Constants

		/// <summary>The surety licence config key.</summary>
		internal const string SuretyConfigKey = "ObvaTor.Licencing";

		/// <summary>
		/// licence features prop key.
		/// </summary>
		internal const string FeaturesLicencePropKey = "Features";

		/// <summary>
		/// The Licence Taxonomy prop key.
		/// </summary>
		internal const string TaxonomiesLicencePropKey = "Taxonomies";

		/// <summary>
		/// The Licence Languages key.
		/// </summary>
		internal const string LanguagesLicencePropKey = "Languages";

		#endregion
	}
}
