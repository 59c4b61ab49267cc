namespace QuaraNo.Common.Extensions {
	/// <summary>
	/// An attribute value that SimpleXmlTagGenerator writes as it is, without escaping.
	/// </summary>
	public class LiteralValue {
		public string Value { get; set; }
	}
}
