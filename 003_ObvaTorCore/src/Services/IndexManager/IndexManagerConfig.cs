/*
 * XML-serializable index settings: the known index names and the active one, with list items
 * written as repeated elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObvaTor.Core.Services.IndexManager
{
    [Serializable]
    public class IndexManagerConfig
    {
        [XmlElement]
        public List<string> Indexes { get; set; }

        [XmlElement]
        public string ActiveIndex { get; set; }
    }
}
