using System;

namespace ObvaTor.Core.Licencing
{
    /// <summary>
    /// Taxonomy header that data is passed to search engine on publishing
    /// </summary>
    public class LicencedTaxonomyHeader
    {
        public Guid Id;
        public string Name;
        public Guid? MultilingualId;
        public string PrimaryLanguage;

        public byte[] SymmetricKey;
    }
}
