/*
 * A serializable dictionary from string keys to StringList values, declared as a data-contract
 * collection under a fixed XML namespace.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace DRAVIREL.DocumentAnnotator.Collections
{
    [CollectionDataContract(Namespace = "http://annotator.example/")]
    [Serializable]
    // ReSharper disable InconsistentNaming
    public class MetaDictionary : Dictionary<string, StringList>
    // ReSharper restore InconsistentNaming
    {
    }
}
