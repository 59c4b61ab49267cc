/*
 * Supplies the override type that ElementInfo reports for a property, ahead of
 * XmlElementAttribute.Type.
 */
using System;

namespace QuaraNo.Common.Xml {
	[AttributeUsage(AttributeTargets.Property)]
	public class SerializerTypeAttribute : Attribute {
		public System.Type Type { get; set; }
	}
}
