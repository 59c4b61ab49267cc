/*
 * Turns an object graph into an XML string by reflection. Serialize calls ObjectToTag, which picks
 * an element name and then treats the value in one of three ways. Primitives, strings and structs
 * become text, generic lists become one child tag per item, and other objects have their
 * properties turned into attributes or, recursively, into child elements. The settings properties
 * are read on every call, and CreateTag passes the finished pieces to SimpleXmlTagGenerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml.Serialization;

using QuaraNo.Common.Extensions;
using QuaraNo.Common.Convert;

using static QuaraNo.Common.Xml.PropertyInfoExtensions;

namespace QuaraNo.Common.Xml {
	public class Serializer {
		/// <summary>
		/// Culture applies only where a Formatter is given; null means the invariant culture.
		/// </summary>
		public virtual CultureInfo	Culture { get; set; }
		/// <summary>
		/// When true, properties with no explicit mode become child elements instead of attributes.
		/// </summary>
		public virtual bool				SerializerPreferAsElement { get; set; }
		/// <summary>
		/// This setting only affects string values marked Literal, which then have &amp; escaped as
		/// &amp;amp;.
		/// </summary>
		public virtual bool				SerializeFixAmpOnLiteralStringValuetype { get; set; }
		/// <summary>
		/// When false, the namespace passed down is dropped from element names; attribute names
		/// still take SerializerAttribute.Namespace as a prefix.
		/// </summary>
		public virtual bool				UseNamespaces { get; set; }

		/// <summary>
		/// Pretty output indents tags with tabs by depth and adds line feeds; text content stays on
		/// the same line as its tags.
		/// </summary>
		public virtual bool PrettyOutput { get; set; } = true;

		/// <summary>
		/// Captures the part of a type name before the generic arity, so List`1 gives List.
		/// </summary>
		protected Regex rxMatchGenericTypeName = new Regex("(.*)`[0-9]+", RegexOptions.Compiled);
		/// <summary>
		/// A string containing any of these characters cannot be written as an attribute and falls
		/// through to a child element.
		/// </summary>
		public readonly List<char>	InvalidForAttributes	= new List<char>() {		'\t',
			'\n',
			'\r'
		};

		/// <summary>
		/// Either attribute on a property excludes that property from the output.
		/// </summary>
		private static readonly List<Type> ignoreTypes	= new List<Type>
		{
			typeof(SerializerIgnoreGetterAttribute),
			typeof(IgnoreDataMemberAttribute)
		};

		public string Serialize(object obj) {
			// A null root is rejected, whereas null values further down are simply omitted.
			if (obj == null) throw new ArgumentNullException();
			// The root starts at indent 0 with no proposed name, so its element name comes from
			// the object's type.
			return ObjectToTag(0, null, false, null, obj);
		}

		public static bool IgnoreForSerialization(PropertyInfo propertyInfo) {

			// The check compares exact attribute types, so subclasses of the listed attributes do
			// not count.
			if (propertyInfo.GetCustomAttributes().Any(c => ignoreTypes.Contains(c.GetType())))
				return true;

			return propertyInfo.GetCustomAttribute<SerializerAttribute>()?.Ignore ?? false;
		}

		public virtual string ObjectToTag(int indent, string proposedElementName, bool useType, PropertyInfo valueProperty, object value) {
			return ObjectToTag(indent, null, proposedElementName, useType, valueProperty, value);
		}

		/// <summary>
		/// Returns the complete element for a value, or an empty string when the value is null or
		/// its property is ignored; lists and objects recurse through this method.
		/// </summary>
		public virtual string ObjectToTag(int indent, string proposedNamespace, string proposedElementName, bool useType, PropertyInfo valueProperty, object value) {
			if (value == null)
				return string.Empty;

			if (valueProperty != null && IgnoreForSerialization(valueProperty))
				return string.Empty;

			Dictionary<string, object> attributes	= null;

			// In effect the proposed name is used whenever it is not null (even when empty);
			// otherwise the property's element name is used, and failing that the value's type
			// name.
			string elementName						= (!useType || string.IsNullOrEmpty(proposedElementName)) ? (proposedElementName ?? (valueProperty != null ? GetElementName(valueProperty) : null) ?? GetElementName(value)) : proposedElementName;
			Type valueType							= value.GetType();
			TypeCode typecode						= Type.GetTypeCode(valueType);
			string literalValue						= null;
			bool literalOnly						= true;
			bool literalContent						= false;

			// Check generic class-types.
			Match match = rxMatchGenericTypeName.Match(elementName);
			// A generic type name loses its arity, so a type named Pair`2 yields the element Pair.
			if (match.Success) {
				elementName								= match.Groups[1].Value;
			}

			bool inline								= false;
			// Any struct, including one with properties, is written as formatted text rather than
			// as child elements; enums also land here because their TypeCode is that of the
			// underlying type.
			if (typecode != TypeCode.Object || valueType.IsValueType) {
				// Literal (also nullable vallues which becomes an strings empty value when null)
				string stringValue									= null;
				SerializerAttribute serializerAttribute				= valueProperty?.GetCustomAttribute<SerializerAttribute>();
				if (value == null) {
					stringValue										= "";
				}
				else {
					// Formatter is a composite format string: with "{0:0.00}", a value of 3.5
					// under the invariant culture gives "3.50".
					stringValue										= String.Format(Culture ?? System.Globalization.CultureInfo.InvariantCulture, serializerAttribute?.Formatter ?? "{0}", value);
				}

				if (valueProperty != null) {
					// Each SerializationValueAttribute on the property is applied in turn to the
					// text.
					foreach (SerializationValueAttribute valueAttribute in valueProperty.GetCustomAttributes<SerializationValueAttribute>())
						stringValue								= valueAttribute.SerializeValue(stringValue);
				}

				// literalOnly becomes CreateTag's literal flag, while literalContent only stops
				// pretty output from indenting the close tag and adding a line feed after the open
				// tag.
				literalOnly										= serializerAttribute?.Literal ?? false;
				literalContent									= true;
				// & is replaced only when the property asks for literal output, the option is on
				// and the value is a string.
				if (literalOnly && SerializeFixAmpOnLiteralStringValuetype && typecode == TypeCode.String) {
					literalValue								= stringValue?.Replace("&", "&amp;");
				}
				else {
					literalValue								= stringValue;
				}

			} else if(IsEnumerable(valueType) && !IsGenericList(valueType)) {
				// Not an Generic list implementation
				literalValue	= "<!-- Unknown enumerable type (not a generic list) -->";
			} else if (IsEnumerable(valueType)) {
				// Lists

				string childName	= null;
				StringBuilder sb	= new StringBuilder();


				// An inline list returns only its children, with no wrapping element (see the
				// return below).
				inline			= valueProperty?.GetCustomAttribute<SerializerAttribute>()?.Inline ?? false;
				// With SerializerUseTypeAttribute present, every item tag gets a DotNetType
				// attribute holding the item's runtime type name.
				bool useTypeTag = valueProperty != null && valueProperty.GetCustomAttribute<SerializerUseTypeAttribute>() != null;

				if (valueProperty == null) {
					// Without a property, the item type comes from a List<T> base class or else
					// from the value's own first generic argument.
					Type type	= valueType.BaseType.IsGenericType && valueType.BaseType.GetGenericTypeDefinition() == typeof(List<>) ? valueType.BaseType.GetGenericArguments().First() : valueType.GetGenericArguments().First();
					// The child name is the property's attribute name, else the item type's
					// attribute name, else the item type's bare name (List<Order> gives Order).
					childName	= GetElementNameFromAttributeOrDefault(valueProperty) ?? GetElementNameFromAttributeOrDefault(type) ?? type.Name;
				} else {
					// The first generic argument of the declared property type is preferred; a
					// non-generic declared type falls back to the runtime type.
					Type type	= valueProperty.PropertyType.GetGenericArguments().FirstOrDefault() ??
					              (valueType.BaseType.IsGenericType && valueType.BaseType.GetGenericTypeDefinition() == typeof(List<>) ? valueType.BaseType.GetGenericArguments().First() : valueType.GetGenericArguments().First());
					childName	= GetElementNameFromAttributeOrDefault(valueProperty) ?? GetElementNameFromAttributeOrDefault(type) ?? type.Name;
				}

				if (string.IsNullOrEmpty(childName))
					throw new Exception("Missing element name of child");

				foreach (object item in (IEnumerable)value) {
					// Items are written at the list's own indent and without a property, so their
					// names come only from childName; null items produce nothing.
					string tag		= ObjectToTag(indent, proposedNamespace, childName, useTypeTag, null, item);
					sb.Append(tag);
				}

				literalValue		= sb.ToString();
			} else {
				// Object and struct types not used literal above (but still could be IList etc)

				StringBuilder sb	= new StringBuilder();
				// Takes the public properties of the runtime type, minus ignored ones, in the
				// order reflection returns them.
				foreach (PropertyInfo propertyInfo in valueType.GetProperties().Where(p => !IgnoreForSerialization(p))) {
					object subValue					= propertyInfo.GetValue(value);

					bool explicitAttribute			= propertyInfo.GetCustomAttribute<XmlAttributeAttribute>() != null;
					SerializerAttribute serializer	= propertyInfo?.GetCustomAttribute<SerializerAttribute>();
					// XmlAttributeAttribute forces attribute mode; otherwise the mode comes from
					// SerializerAttribute, and with neither attribute it is null.
					XmlSerializing? serializeMode	= explicitAttribute ? XmlSerializing.Attribute : serializer?.Serializer;

					// Ignore by previous check or attribute, it's likely an non-serializable value (like an interface etc)
					if (serializer?.Ignore == true)
						continue;

					// ElementText puts the formatted value straight into the element's content,
					// alongside any child output, and marks that content as text.
					if (serializer?.ElementText == true) {
						literalContent	= true;
						sb.Append(GetPrimitiveValueAsString(serializer, subValue));
						continue;
					}

					// Try Attribute
					else if (serializeMode == XmlSerializing.Attribute || (serializeMode != XmlSerializing.Element && !SerializerPreferAsElement)) {
						// An attribute is tried when it is forced, or when Element is not
						// requested and SerializerPreferAsElement is off. Values the check rejects
						// (objects, strings with line breaks) fall through to a child element, and
						// null values are accepted here but then add nothing.
						if (PropertySuitableForAttribute(propertyInfo, subValue)) {
							// The attribute dictionary is created only when the first attribute is
							// needed.
							AddPropertyValueAsAttribute(attributes ?? (attributes = new Dictionary<string, object>()), propertyInfo, subValue);
							continue;
						}
					}

					// Ok it's an child tag then...
					sb.Append(ObjectToTag(indent + 1, serializer?.Namespace, null, false, propertyInfo, subValue));
				}

				literalValue		= sb.ToString();
			}


			// Dictionary.Add throws if a property already produced an attribute named DotNetType.
			if (useType)
				(attributes ?? (attributes = new Dictionary<string, object>())).Add("DotNetType", value.GetType().FullName);

			// With pretty output, the open tag is indented by depth and the close tag always gets
			// a line feed; the close-tag indent and the line feed after the open tag are added
			// only for non-text content.
			return inline ? literalValue : new StringBuilder()
				.Append(CreateTag(UseNamespaces ? proposedNamespace : null, elementName, attributes, literalValue, literalOnly, PrettyOutput ? indent : (int?) null, (PrettyOutput && !literalContent) ? indent : (int?) null, PrettyOutput && !literalContent, PrettyOutput))
				.ToString();
		}

		/// <summary>
		/// Null counts as suitable so that AddPropertyValueAsAttribute can drop it silently; Empty,
		/// Object and DBNull type codes are never suitable.
		/// </summary>
		public virtual bool PropertySuitableForAttribute(PropertyInfo property, object value) {
			if (value == null)
				return true;

			switch (Type.GetTypeCode(property.PropertyType.NormalizeFieldType())) {
				case TypeCode.Empty:
				case TypeCode.Object:
				case TypeCode.DBNull:
					return false;
				// A value such as "line1\nline2" fails this check and becomes a child element
				// instead.
				case TypeCode.String:	return InvalidForAttributes.All(c => ((string)value)?.Contains(c) != true);
				default:				return true;
			}
		}

		/// <summary>
		/// The attribute name is the property's element name, prefixed with the SerializerAttribute
		/// namespace. Object-coded types use ToString, and other types go through the formatter. A
		/// null result adds nothing, a Literal property wraps the value in LiteralValue, and two
		/// properties that map to the same name make Add throw.
		/// </summary>
		protected virtual void AddPropertyValueAsAttribute(Dictionary<string, object> attributes, PropertyInfo property, object value) {
			SerializerAttribute serializer	= property.GetCustomAttribute<SerializerAttribute>();
			string nameSpace				= serializer?.Namespace;
			string elementName				= GetElementName(property);
			string primitiveValue			= null;
			if (value == null) {
				primitiveValue = null;
			} else {
				switch (Type.GetTypeCode(property.PropertyType.NormalizeFieldType())) {
					case TypeCode.Empty:
					case TypeCode.DBNull: primitiveValue = null;
						break;
					case TypeCode.Object: primitiveValue = value.ToString();
						break;
					default: primitiveValue = GetPrimitiveValueAsString(serializer, value);
						break;
				}
			}

			if (primitiveValue != null)
				attributes.Add(GetAttributeName(nameSpace, elementName), serializer?.Literal == true ? new Extensions.LiteralValue { Value = primitiveValue } : primitiveValue as object);
		}

		/// <summary>
		/// With namespace "a" and name "Id" this gives "a:Id"; a null or empty namespace leaves the
		/// name bare.
		/// </summary>
		protected virtual string GetAttributeName(string nameSpace, string elementName) {
			return !string.IsNullOrEmpty(nameSpace) ? nameSpace + ":" + elementName : elementName;
		}

		/// <summary>
		/// Without a Formatter the value is formatted invariantly whatever Culture is, so 1.5 gives
		/// "1.5" even under a culture that uses a comma for decimals.
		/// </summary>
		protected virtual string GetPrimitiveValueAsString(SerializerAttribute serializer, object value) {
			return string.IsNullOrEmpty(serializer?.Formatter)
				? FormattableString.Invariant($"{value}")
				: string.Format(Culture ?? System.Globalization.CultureInfo.InvariantCulture, serializer.Formatter, value);
		}

		protected virtual string CreateTag(string elementName, Dictionary<string, object> attributes, string childrenXml, bool literalContent, int? prefixOpenTagWithTabs, int? prefixCloseTagWithTabs, bool? appendLineFeedAfterOpenTag, bool? appendLineFeedAfterCloseTag) {
			return CreateTag(null, elementName, attributes, childrenXml, literalContent, prefixOpenTagWithTabs, prefixCloseTagWithTabs, appendLineFeedAfterOpenTag, appendLineFeedAfterCloseTag);
		}

		/// <summary>
		/// Unlike GetAttributeName, any non-null namespace, even an empty one, adds a prefix and
		/// colon.
		/// </summary>
		protected virtual string CreateTag(string elementNameSpace, string elementName, Dictionary<string, object> attributes, string childrenXml, bool literalContent, int? prefixOpenTagWithTabs, int? prefixCloseTagWithTabs, bool? appendLineFeedAfterOpenTag, bool? appendLineFeedAfterCloseTag) {
			return Extensions.SimpleXmlTagGenerator.Create(
				elementNameSpace != null ? elementNameSpace + ":" + elementName : elementName,
				attributes,
				childrenXml,
				literalContent,
				null,
				true,
				prefixOpenTagWithTabs,
				prefixCloseTagWithTabs,
				appendLineFeedAfterOpenTag,
				appendLineFeedAfterCloseTag);
		}

		/// <summary>
		/// The precedence is a non-empty XmlElement name, then SerializerName, then
		/// SerializerAttribute.Name, then the property name.
		/// </summary>
		protected virtual string GetElementName(PropertyInfo propertyInfo)
		{
			return (propertyInfo.GetCustomAttribute<XmlElementAttribute>()?.ElementName is { Length: > 0 } xmlName ? xmlName : null) ??
			       propertyInfo.GetCustomAttribute<SerializerNameAttribute>()?.ElementName ??
			       propertyInfo.GetCustomAttribute<SerializerAttribute>()?.Name ??
			       propertyInfo.Name;
		}

		/// <summary>
		/// Applies the same precedence to the value's runtime type, ending with the type name; an
		/// empty XmlElement name is not skipped here.
		/// </summary>
		protected virtual string GetElementName(object obj) {
			return obj.GetType().GetCustomAttribute<XmlElementAttribute>()?.ElementName ??
			       obj.GetType().GetCustomAttribute<SerializerNameAttribute>()?.ElementName ??
			       obj.GetType().GetCustomAttribute<SerializerAttribute>()?.Name ??
			       obj.GetType().Name;
		}

		protected virtual string GetElementName(Type objType)
		{
			return objType.GetCustomAttribute<XmlElementAttribute>()?.ElementName ??
			       objType.GetCustomAttribute<SerializerNameAttribute>()?.ElementName ??
			       objType.GetCustomAttribute<SerializerAttribute>()?.Name ??
			       objType.Name;
		}

		/// <summary>
		/// Looks only at attributes and returns null when none is set, so callers can chain their
		/// own fallback.
		/// </summary>
		protected virtual string GetElementNameFromAttributeOrDefault(object obj) {
			return obj.GetType().GetCustomAttribute<XmlElementAttribute>()?.ElementName ??
			       obj.GetType().GetCustomAttribute<SerializerNameAttribute>()?.ElementName ??
			       obj.GetType().GetCustomAttribute<SerializerAttribute>()?.Name;
		}

		protected virtual string GetElementNameFromAttributeOrDefault(Type objType) {
			return objType.GetCustomAttribute<XmlElementAttribute>()?.ElementName ??
			       objType.GetCustomAttribute<SerializerNameAttribute>()?.ElementName ??
			       objType.GetCustomAttribute<SerializerAttribute>()?.Name;
		}

		protected virtual string GetElementNameFromAttributeOrDefault(PropertyInfo propertyInfo) {

			// A null property gives null, which lets list handling call this when there is no
			// property.
			if (propertyInfo == null) return null;
			 
			return (propertyInfo.GetCustomAttribute<XmlElementAttribute>()?.ElementName is { Length: > 0 } xmlName ? xmlName : null) ??
			       propertyInfo.GetCustomAttribute<SerializerNameAttribute>()?.ElementName ??
			       propertyInfo.GetCustomAttribute<SerializerAttribute>()?.Name;
		}

		/// <summary>
		/// Matches List&lt;T&gt; itself or a type whose immediate base is List&lt;T&gt;; deeper
		/// subclasses of List&lt;T&gt; are not matched.
		/// </summary>
		public virtual bool IsGenericList(Type type) {
			return (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) ||
			       (type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(List<>));
		}

		/// <summary>
		/// Strings are excluded by their String TypeCode even though they implement IEnumerable.
		/// </summary>
		public virtual bool IsEnumerable(Type type) {
			return Type.GetTypeCode(type) == TypeCode.Object && typeof(IEnumerable).IsAssignableFrom(type);
		}
	}
}
