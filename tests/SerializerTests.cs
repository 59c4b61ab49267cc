/*
 * Pins the exact XML text that Serializer writes for small classes. It covers which properties
 * become attributes or child elements, how names, lists, formats and namespaces are chosen, and
 * which properties are left out. Most cases turn PrettyOutput off so the expected strings carry no
 * tabs or line feeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using QuaraNo.Common.Xml;
using Xunit;

public class SerializerTests {
	public class Line {
		public string	Sku { get; set; }
		public int		Qty { get; set; }
	}

	public class Order {
		public int			Id { get; set; }
		public string		Customer { get; set; }
		public List<Line>	Lines { get; set; }
	}

	[Fact]
	public void Serialize_WritesSimpleValuesAsAttributesAndListsAsChildren() {
		Order order = new Order { Id = 7, Customer = "A & B", Lines = new List<Line> { new Line { Sku = "x1", Qty = 2 } } };

		// Pretty output indents list items at the same single tab as their list element and ends
		// each closing tag with a line feed; the ampersand in the attribute is escaped.
		Assert.Equal("<Order Id=\"7\" Customer=\"A &amp; B\">\n\t<Lines>\n\t<Line Sku=\"x1\" Qty=\"2\" />\n\t</Lines>\n</Order>\n", new Serializer().Serialize(order));
		Assert.Equal("<Order Id=\"7\" Customer=\"A &amp; B\"><Lines><Line Sku=\"x1\" Qty=\"2\" /></Lines></Order>", new Serializer { PrettyOutput = false }.Serialize(order));
		// Null Customer and Lines are left out, and with no child elements left the root closes
		// itself.
		Assert.Equal("<Order Id=\"1\" />", new Serializer { PrettyOutput = false }.Serialize(new Order { Id = 1 }));
		// A null object is rejected with ArgumentNullException rather than producing empty text.
		Assert.Throws<ArgumentNullException>(() => new Serializer().Serialize(null));
	}

	public class Mixed {
		public int		Qty { get; set; }
		public int?		Discount { get; set; }
		public string	Memo { get; set; }
		[XmlAttribute]
		public string	Code { get; set; }
		[Serializer(Serializer = XmlSerializing.Element)]
		public string	Forced { get; set; }
		[Serializer(Name = "n")]
		public string	Named { get; set; }
	}

	[Fact]
	public void Serialize_ChoosesAttributeOrElement() {
		Mixed mixed = new Mixed { Qty = 2, Discount = 5, Memo = "a\tb", Code = "c", Forced = "f", Named = "x" };

		// Numbers, the nullable Discount and most strings go to attributes, but Memo is written as
		// an element; XmlSerializing.Element forces Forced into one and Name renames Named to n.
		Assert.Equal("<Mixed Qty=\"2\" Discount=\"5\" Code=\"c\" n=\"x\"><Memo>a\tb</Memo><Forced>f</Forced></Mixed>", new Serializer { PrettyOutput = false }.Serialize(mixed));
		// SerializerPreferAsElement turns every Default property into an element, while
		// XmlAttribute still keeps Code an attribute.
		Assert.Equal("<Mixed Code=\"c\"><Qty>2</Qty><Discount>5</Discount><Memo>a\tb</Memo><Forced>f</Forced><n>x</n></Mixed>", new Serializer { PrettyOutput = false, SerializerPreferAsElement = true }.Serialize(mixed));
	}

	public class Names {
		[XmlElement("xe"), SerializerName("sn"), Serializer(Name = "s")]
		public string	A { get; set; }
		[SerializerName("sn"), Serializer(Name = "s")]
		public string	B { get; set; }
		[Serializer(Name = "s")]
		public string	C { get; set; }
		public string	D { get; set; }
		[XmlElement(IsNullable = true)]
		public string	E { get; set; }
		[XmlElement(IsNullable = true)]
		public List<Line>	Lines { get; set; }
	}

	[Fact]
	public void Serialize_NamesElementsByPrecedenceAndDropsGenericArity() {
		Serializer serializer = new Serializer { PrettyOutput = false };

		// A uses XmlElement's xe over SerializerName and Serializer.Name, B uses SerializerName's
		// sn over s, C uses s, and D keeps its own name; IsNullable on E and Lines changes nothing
		// here.
		Assert.Equal("<Names xe=\"1\" sn=\"2\" s=\"3\" D=\"4\" E=\"5\"><Lines><Line Sku=\"x1\" Qty=\"2\" /></Lines></Names>", serializer.Serialize(new Names { A = "1", B = "2", C = "3", D = "4", E = "5", Lines = new List<Line> { new Line { Sku = "x1", Qty = 2 } } }));
		// A root List<Line> is named List with its generic arity dropped, and its items take their
		// class name.
		Assert.Equal("<List><Line Sku=\"x1\" Qty=\"2\" /></List>", serializer.Serialize(new List<Line> { new Line { Sku = "x1", Qty = 2 } }));
	}

	[SerializerName("Item")]
	public class Tagged {
		public string	V { get; set; }
	}

	public class TaggedList : List<Tagged> {
	}

	public class Basket {
		public List<Line>	Lines { get; set; }
		public TaggedList	More { get; set; }
		[Serializer(Inline = true)]
		public List<Line>	Flat { get; set; }
		[SerializerUseType]
		public List<Line>	Typed { get; set; }
		public int[]		Numbers { get; set; }
	}

	[Fact]
	public void Serialize_WritesListsWithItemNamesInlineTypesAndUnknownEnumerables() {
		Basket basket = new Basket {
			Lines	= new List<Line> { new Line { Sku = "a", Qty = 1 } },
			More	= new TaggedList { new Tagged { V = "b" } },
			Flat	= new List<Line> { new Line { Sku = "c", Qty = 3 } },
			Typed	= new List<Line> { new Line { Sku = "d", Qty = 4 } },
			Numbers	= new[] { 1 }
		};

		// SerializerName on Tagged renames its items to Item, Inline drops the Flat wrapper so
		// items sit directly in Basket, and SerializerUseType adds a DotNetType attribute with the
		// item's full type name. An int array is not a generic list, so only a comment is written
		// inside it.
		Assert.Equal("<Basket><Lines><Line Sku=\"a\" Qty=\"1\" /></Lines><More><Item V=\"b\" /></More><Line Sku=\"c\" Qty=\"3\" />"
			+ "<Typed><Line Sku=\"d\" Qty=\"4\" DotNetType=\"" + typeof(Line).FullName + "\" /></Typed>"
			+ "<Numbers><!-- Unknown enumerable type (not a generic list) --></Numbers></Basket>", new Serializer { PrettyOutput = false }.Serialize(basket));
	}

	public class Price {
		[Serializer(Formatter = "{0:0.00}")]
		public double	Net { get; set; }
		[SerializeLowercase]
		public string	Code { get; set; }
		[Serializer(Literal = true)]
		public string	Raw { get; set; }
	}

	public class Note {
		public string	Lang { get; set; }
		[Serializer(ElementText = true)]
		public string	Text { get; set; }
	}

	[Fact]
	public void Serialize_FormatsLowercasesLiteralAndElementTextValues() {
		Price price = new Price { Net = 3.5, Code = "AB", Raw = "<b>x & y</b>" };

		// Formatter applies a composite format, giving 3.50; Literal writes Raw unescaped even
		// inside an attribute; the null Code is left out.
		Assert.Equal("<Price Net=\"3.50\" Raw=\"<b>x & y</b>\" />", new Serializer { PrettyOutput = false }.Serialize(new Price { Net = 3.5, Raw = price.Raw }));
		Assert.Equal("<Price><Net>3.50</Net><Code>ab</Code><Raw><b>x & y</b></Raw></Price>", new Serializer { PrettyOutput = false, SerializerPreferAsElement = true }.Serialize(price));
		// The German culture gives a comma separator, 3,50, and
		// SerializeFixAmpOnLiteralStringValuetype escapes the ampersand in the literal value while
		// its angle brackets stay.
		Assert.Equal("<Price><Net>3,50</Net><Code>ab</Code><Raw><b>x &amp; y</b></Raw></Price>", new Serializer { PrettyOutput = false, SerializerPreferAsElement = true, Culture = new CultureInfo("de-DE"), SerializeFixAmpOnLiteralStringValuetype = true }.Serialize(price));
		// ElementText makes Text the element's content, so Note is not self-closed, and pretty
		// output adds just one trailing line feed.
		Assert.Equal("<Note Lang=\"en\">hello</Note>\n", new Serializer().Serialize(new Note { Lang = "en", Text = "hello" }));
	}

	public class Hidden {
		public string	Shown { get; set; }
		[SerializerIgnoreGetter]
		public string	A { get; set; }
		[IgnoreDataMember]
		public string	B { get; set; }
		[Serializer(Ignore = true)]
		public string	C { get; set; }
	}

	[Fact]
	public void Serialize_LeavesOutIgnoredProperties() {
		// SerializerIgnoreGetter, IgnoreDataMember and Serializer Ignore each keep their property
		// out of the output.
		Assert.Equal("<Hidden Shown=\"s\" />", new Serializer { PrettyOutput = false }.Serialize(new Hidden { Shown = "s", A = "a", B = "b", C = "c" }));
	}

	public class Inner {
		public string	V { get; set; }
	}

	public class Wrap {
		[Serializer(Namespace = "n")]
		public string	Code { get; set; }
		[Serializer(Namespace = "n")]
		public Inner	Child { get; set; }
	}

	[Fact]
	public void Serialize_PrefixesNamespacesOnlyWhenUsed() {
		Wrap wrap = new Wrap { Code = "c", Child = new Inner { V = "v" } };

		// With UseNamespaces the attribute and the child element both carry the n prefix; no xmlns
		// declaration is written.
		Assert.Equal("<Wrap n:Code=\"c\">\n\t<n:Child V=\"v\" />\n</Wrap>\n", new Serializer { UseNamespaces = true }.Serialize(wrap));
		// Without UseNamespaces the attribute keeps its prefix but the child element loses it.
		Assert.Equal("<Wrap n:Code=\"c\"><Child V=\"v\" /></Wrap>", new Serializer { PrettyOutput = false }.Serialize(wrap));
	}
}
