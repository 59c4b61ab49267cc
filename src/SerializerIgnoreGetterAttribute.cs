/*
 * Marker attribute that makes the Serializer leave the marked property out of its output.
 */
using System;

namespace QuaraNo.Common.Xml {
	[AttributeUsage(AttributeTargets.Property)]
	public class SerializerIgnoreGetterAttribute : Attribute {
	}
}
