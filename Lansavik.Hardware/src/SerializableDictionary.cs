namespace Lansavik.Hardware
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;

	/// <summary>
	/// A dictionary that BinaryFormatter and XmlSerializer both store. In XML each entry is an
	/// "item" element holding a "key" and a "value" element, each written by XmlSerializer.
	/// </summary>
	[Serializable]
	[XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ICloneable, IXmlSerializable
	{
		public SerializableDictionary() : base()
		{
		}

		public SerializableDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
		{
		}

		protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Returns the first key whose value equals the one given, or the default key when none does.
		/// </summary>
		public TKey FindFirstKey(TValue value)
		{
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				if (Object.Equals(pair.Value, value))
				{
					return pair.Key;
				}
			}
			return default(TKey);
		}

		#region ICloneable Members

		/// <summary>
		/// Values that are ICloneable are cloned; others are copied as they are.
		/// </summary>
		public object Clone()
		{
			SerializableDictionary<TKey, TValue> clone = new SerializableDictionary<TKey, TValue>();
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				ICloneable value = pair.Value as ICloneable;
				clone.Add(pair.Key, value != null ? (TValue)value.Clone() : pair.Value);
			}
			return clone;
		}

		#endregion

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("key"));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("value"));
			bool isEmpty = reader.IsEmptyElement;
			reader.ReadStartElement();
			if (isEmpty)
			{
				return;
			}
			reader.MoveToContent();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item");
				TKey key = (TKey)keySerializer.Deserialize(reader);
				TValue value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();
				this.Add(key, value);
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("key"));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("value"));
			XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
			namespaces.Add(String.Empty, String.Empty);
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				writer.WriteStartElement("item");
				keySerializer.Serialize(writer, pair.Key, namespaces);
				valueSerializer.Serialize(writer, pair.Value, namespaces);
				writer.WriteEndElement();
			}
		}

		#endregion
	}
}
