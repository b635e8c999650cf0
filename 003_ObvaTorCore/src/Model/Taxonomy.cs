using System;
using System.Xml.Serialization;

namespace ObvaTor.Core.Model
{
    /// <summary>
    /// A whole taxonomy: the root of its node tree. Its XmlSerializer form is the ARTX file.
    /// </summary>
    [XmlRoot("taxonomy")]
    public class Taxonomy : TaxonomyNode
    {
        public string Language { get; set; }

        public string CreatedBy { get; set; }

        public DateTime Created { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime Modified { get; set; }
    }
}
