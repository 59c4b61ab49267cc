/*
 * Checks the reflection helpers the serializer relies on. ElementInfo and ListElementInfo report a
 * name, property type and override type for a property or for its list items, and GetAllProperties
 * merges a class hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using QuaraNo.Common.Xml;
using Xunit;

public class PropertyInfoExtensionsTests {
	public class Line {
	}

	public class LineList : List<Line> {
	}

	public class Holder {
		[XmlElement("x", typeof(string)), SerializerType(Type = typeof(int))]
		public object			Value { get; set; }
		public List<List<int>>	Nested { get; set; }
		[SerializerEnumeratorType(Type = typeof(object))]
		public LineList			More { get; set; }
		public string			Text { get; set; }
		[XmlElement(IsNullable = true)]
		public List<Line>		Lines { get; set; }
		public IList<Line>		Items { get; set; }
	}

	[Fact]
	public void ElementInfo_DescribesPropertyOrListItem() {
		PropertyElementInfo value	= typeof(Holder).GetProperty("Value").ElementInfo();
		PropertyElementInfo nested	= typeof(Holder).GetProperty("Nested").ListElementInfo();
		PropertyElementInfo more	= typeof(Holder).GetProperty("More").ListElementInfo();
		PropertyElementInfo text	= typeof(Holder).GetProperty("Text").ListElementInfo();

		// The XmlElement name wins over the property name, and SerializerType fills OverrideType
		// while PropertyType stays object.
		Assert.Equal(("x", typeof(object), typeof(int)), (value.Name, value.PropertyType, value.OverrideType));
		// For List<List<int>> the item is List<int>, named without its generic arity and with no
		// override type.
		Assert.Equal(("List", typeof(List<int>), (System.Type)null), (nested.Name, nested.PropertyType, nested.OverrideType));
		// LineList derives from List<Line>, so its item is Line, and SerializerEnumeratorType
		// becomes the override type.
		Assert.Equal(("Line", typeof(Line), typeof(object)), (more.Name, more.PropertyType, more.OverrideType));
		// A string is not treated as a list, so the property's own name and type come back.
		Assert.Equal(("Text", typeof(string)), (text.Name, text.PropertyType));
		Assert.Equal(("Lines", "Line"), (typeof(Holder).GetProperty("Lines").ElementInfo().Name, typeof(Holder).GetProperty("Lines").ListElementInfo().Name));
		// An IList<Line> property keeps its interface type instead of being reduced to its item
		// type.
		Assert.Equal(typeof(IList<Line>), typeof(Holder).GetProperty("Items").ListElementInfo().PropertyType);
		Assert.Equal("List", typeof(List<int>).GetNonGenericName());
		Assert.False(typeof(string).IsEnumerable());
	}

	public class Base {
		public string	A { get; set; }
		public object	B { get; set; }
	}

	public class Derived : Base {
		public new string	B { get; set; }
		public int			C { get; set; }
	}

	[Fact]
	public void GetAllProperties_ListsEachNameOnceWithTheDerivedDeclaration() {
		List<System.Reflection.PropertyInfo> properties = typeof(Derived).GetAllProperties();

		// B is listed once although both classes declare it, and the one kept is the new string
		// property on Derived.
		Assert.Equal(new[] { "A", "B", "C" }, properties.Select(p => p.Name).OrderBy(n => n));
		Assert.Equal(typeof(Derived), properties.Single(p => p.Name == "B").DeclaringType);
	}
}
