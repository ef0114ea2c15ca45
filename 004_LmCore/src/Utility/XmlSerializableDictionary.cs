/*
 * A Dictionary that handles its own XML form. Each entry is written as a KeyValuePair element
 * holding Key and Value elements, and the key and value inside them are serialized by
 * XmlSerializer instances for TKey and TValue. ReadXml expects exactly that layout and adds the
 * entries to the dictionary it is called on.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LmCore.Utility
{
    /// <summary>
    /// Xmlシリアライズ可能なディクショナリクラス
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// XMLスキーマを返します。
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            // Returning null is the IXmlSerializable convention when no schema is supplied.
            return null;
        }

        /// <summary>
        /// XMLデータを実装します。
        /// </summary>
        /// <param name="reader">オブジェクトを逆シリアル化するストリームです。</param>
        public void ReadXml(XmlReader reader)
        {
            // IsEmptyElement must be read before Read() moves the reader on. For an empty wrapper
            // element, Read() consumes it and the method returns with no entries added.
            var isWasEmpty = reader.IsEmptyElement;

            // read KeyValuePair element
            reader.Read();
            if (isWasEmpty)
                return;

            var xmlSerializerForKey   = new XmlSerializer(typeof(TKey));
            var xmlSerializerForValue = new XmlSerializer(typeof(TValue));

            // Each pass reads one complete KeyValuePair. An element with another name makes
            // ReadStartElement throw.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("KeyValuePair");

                reader.ReadStartElement("Key");
                var k = (TKey)xmlSerializerForKey.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("Value");
                var v = (TValue)xmlSerializerForValue.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();

                // base.Add throws on a duplicate key, so XML with the same key twice fails
                // part-way, leaving the earlier entries already added.
                base.Add(k, v);
                // MoveToContent skips whitespace between entries, so the loop test sees either the
                // next KeyValuePair or the wrapper's end tag.
                reader.MoveToContent();
            }
            // The wrapper's end tag is consumed so that the caller's reader continues after this
            // dictionary.
            reader.ReadEndElement();
        }

        /// <summary>
        /// オブジェクトをそのXML表現に変換します。
        /// </summary>
        /// <param name="writer">オブジェクトをシリアル化するストリームです。</param>
        public void WriteXml(XmlWriter writer)
        {
            // Only the entries are written here; the surrounding element is written by whoever
            // serializes the dictionary. Entries appear in the order the Keys collection
            // enumerates them.
            var xmlSerializerForKey   = new XmlSerializer(typeof(TKey));
            var xmlSerializerForValue = new XmlSerializer(typeof(TValue));

            foreach (var key in this.Keys)
            {
                writer.WriteStartElement("KeyValuePair");

                writer.WriteStartElement("Key");
                xmlSerializerForKey.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                xmlSerializerForValue.Serialize(writer, this[key]);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
