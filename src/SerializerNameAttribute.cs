/*
 * Gives an element name that the Serializer's name lookups use after a non-empty
 * XmlElementAttribute name.
 */
using System;

namespace QuaraNo.Common.Xml {
	public class SerializerNameAttribute : Attribute {
		public SerializerNameAttribute() {
		}

		public SerializerNameAttribute(string elementname) {
			ElementName = elementname;
		}

		public string ElementName { get; set; }
	}
}
