/*
 * Serializable per-taxonomy settings: id, optional multilingual id, active and licenced flags,
 * language, and who created and last modified it.
 */
using System;

namespace ObvaTor.Core.Services
{
    [Serializable]
    public class TaxonomyProperties
    {
        public Guid Id { get; set; }

        public Guid? MultilingualId { get; set; } 

        public bool Active { get; set; }

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        public string Language { get; set; }

        public bool Licenced { get; set; }
    }
}
