/*
 * Lets XmlSerializer write and read a dictionary as a list of entry elements. Each entry holds a
 * key element and a value element, and their contents are serialized by an XmlSerializer for the
 * key or value type. WriteXml writes only the entries, while ReadXml consumes the enclosing
 * element itself, so both rely on the serializer writing that wrapper.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;
namespace ObvaTor.Core.Utils
{
    public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> dict)
            : base(dict)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // An empty container element has no end tag, so one Read consumes it and the
            // dictionary stays unchanged.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Move past container
            reader.MoveToContent();
            // The serializers are built on every call, once per type, and reused for all entries.
            var keySerializer = new
            XmlSerializer(typeof(TKey));
            var valueSerializer = new
            XmlSerializer(typeof(TValue));

            reader.ReadStartElement();

            while (true)
            {
                // x:ISpGroup have whitespaces inside which messes serialization
                // moving up while content
                XmlNodeType nType = reader.MoveToContent();
                // MoveToContent skips the whitespace between entries, so the loop stops only at
                // the container's end element.
                if (nType == XmlNodeType.EndElement) break;

                reader.MoveToContent();
                reader.ReadStartElement("entry");

                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();
                // When a key repeats, the first value is kept and later ones are logged and
                // dropped rather than thrown.
                if (!this.ContainsKey(key))
                {
                    this.Add(key, value);
                }
                else
                {
                    Trace.Warning("Skipping duplicated key " + key);
                }
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new
                XmlSerializer(typeof(TKey));
            var valueSerializer = new
                XmlSerializer(typeof(TValue));

            foreach (var keyValue in this)
            {
                writer.WriteStartElement("entry");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, keyValue.Key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, keyValue.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
