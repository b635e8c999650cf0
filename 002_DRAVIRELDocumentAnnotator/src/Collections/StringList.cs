/*
 * A list of strings with a collection data contract. It can be built empty or filled from any
 * sequence of strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRAVIREL.DocumentAnnotator.Collections
{
    [CollectionDataContract(Namespace = "http://annotator.example/")]
    [Serializable]
    public class StringList : List<string>
    {
        public StringList()
        {
        }

        public StringList(IEnumerable<string> items)
            : base(items)
        {
        }
    }
}
