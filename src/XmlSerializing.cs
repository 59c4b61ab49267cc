namespace QuaraNo.Common.Xml {
	/// <summary>
	/// How a property is written; Default follows Serializer.SerializerPreferAsElement.
	/// </summary>
	public enum XmlSerializing {
		Default,
		Attribute,
		Element
	}
}
