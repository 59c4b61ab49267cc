/*
 * Supplies the override type that ListElementInfo reports for a collection property, ahead of
 * XmlElementAttribute.Type.
 */
using System;

namespace QuaraNo.Common.Xml {
	[AttributeUsage(AttributeTargets.Property)]
	public class SerializerEnumeratorTypeAttribute : Attribute {
		public System.Type	Type { get; set; }
	}
}
