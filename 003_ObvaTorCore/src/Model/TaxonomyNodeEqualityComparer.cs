/*
 * Treats taxonomy nodes as equal when their names match, so hashing keys on the name alone; null
 * or empty names all hash to 0.
 */
using System.Collections.Generic;

namespace ObvaTor.Core.Model
{
    public class TaxonomyNodeEqualityComparer : IEqualityComparer<TaxonomyNode>
    {
        #region IEqualityComparer<TaxonomyNode> Members

        public bool Equals(TaxonomyNode x, TaxonomyNode y)
        {
            return x.Name == y.Name;
        }

        public int GetHashCode(TaxonomyNode obj)
        {
            return (!string.IsNullOrEmpty(obj.Name)) ? obj.Name.GetHashCode() : 0;
        }

        #endregion
    }
}
