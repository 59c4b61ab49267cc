/*
 * Per-class or per-property settings that the Serializer reads for name, namespace, formatting,
 * literal output, inline lists, text content, ignoring and attribute-versus-element placement.
 */
using System;

namespace QuaraNo.Common.Xml {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class SerializerAttribute : Attribute {
		public string	Namespace { get; set; }
		public string	Name { get; set; }
		public bool		CaseInsensitive { get; set; }
		public bool		Inline { get; set; }
		public bool		Literal { get; set; }
		public string	Formatter { get; set; }
		public bool		ElementText { get; set; }
		public bool		Ignore { get; set; }
		public XmlSerializing	Serializer { get; set; }
	}
}
