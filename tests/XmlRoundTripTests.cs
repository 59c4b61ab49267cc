/*
 * Checks that SerializeToXDoc and DeserializeFromXDoc round trip a simple object, and that a null
 * object or a null or rootless document gives null. Also checks that XmlSerializer reads
 * Serializer's element-style output.
 */
using System.Xml.Linq;
using System.Xml.Serialization;

using QuaraNo.Common.Xml;
using Xunit;

public class XmlRoundTripTests {
	public class Item {
		public string	Name { get; set; }
		public int		Count { get; set; }
	}

	[Fact]
	public void XDoc_RoundTripsAndGivesDefaultWithoutDocumentOrRoot() {
		Item back = new Item { Name = "a", Count = 3 }.SerializeToXDoc().DeserializeFromXDoc<Item>();

		Assert.Equal(("a", 3), (back.Name, back.Count));
		Assert.Null(((Item)null).SerializeToXDoc());
		Assert.Null(new XDocument().DeserializeFromXDoc<Item>());
		Assert.Null(((XDocument)null).DeserializeFromXDoc<Item>());
	}

	[Fact]
	public void XmlSerializerDeserialize_ReadsSerializerOutputFromString() {
		// Element style is needed here because XmlSerializer maps public properties to child
		// elements by default.
		string xml	= new Serializer { SerializerPreferAsElement = true }.Serialize(new Item { Name = "a", Count = 3 });
		Item back	= (Item)new XmlSerializer(typeof(Item)).Deserialize(xml);

		Assert.Equal(("a", 3), (back.Name, back.Count));
	}
}
