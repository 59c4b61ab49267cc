/*
 * Reflection helpers that work out how a property maps to an XML element. The name comes from
 * XmlElementAttribute or the property, and the override type comes from the custom type
 * attributes. ListElementInfo also unwraps a List<T> property to its item type, so a collection
 * property describes its items rather than the list itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace QuaraNo.Common.Xml {
	public static class PropertyInfoExtensions {
		/// <summary>
		/// Cuts the arity suffix at the backtick, so List`1 becomes List; a name without a backtick
		/// comes back unchanged.
		/// </summary>
		public static string GetNonGenericName(this Type type) {
			string name = type.Name;
			int index;
			if ((index = name.IndexOf('`')) > -1) {
				name = name.Substring(0, index);
			}

			return name;
		}

		public static PropertyElementInfo ElementInfo(this PropertyInfo property) {
			XmlElementAttribute elementAttribute = property.GetCustomAttribute<XmlElementAttribute>();
			string elementName = string.IsNullOrEmpty(elementAttribute?.ElementName) ? property.Name : elementAttribute.ElementName;
			// SerializerTypeAttribute wins over XmlElementAttribute.Type; the result is null when
			// neither attribute is set.
			System.Type overrideType = property.GetCustomAttribute<SerializerTypeAttribute>()?.Type ?? elementAttribute?.Type;
			System.Type propertyType = property.PropertyType;

			return new PropertyElementInfo {
				Name = elementName, PropertyType = propertyType, OverrideType = overrideType
			};
		}

		public static PropertyElementInfo ListElementInfo(this PropertyInfo property) {
			XmlElementAttribute elementAttribute = property.GetCustomAttribute<XmlElementAttribute>();

			System.Type type = property.PropertyType;
			bool enumerable = type.IsEnumerable();
			// Only List<T>, or a type whose immediate base is List<T>, is unwrapped to T; other
			// enumerables such as arrays keep their own type.
			if (enumerable) {
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
					type = type.GetGenericArguments()[0];
				} else if (type.BaseType?.IsGenericType == true && type.BaseType.GetGenericTypeDefinition() == typeof(List<>)) {
					type = type.BaseType.GetGenericArguments()[0];
				}
			}

			// Without an explicit element name, an enumerable takes its item type's bare name
			// (List<Order> gives Order), and anything else takes the property name.
			string elementName = !string.IsNullOrEmpty(elementAttribute?.ElementName) ? elementAttribute.ElementName : (enumerable ? type.GetNonGenericName() : null) ?? property.Name;

			System.Type overrideType = property.GetCustomAttribute<SerializerEnumeratorTypeAttribute>()?.Type ??
			                           elementAttribute?.Type;
			return new PropertyElementInfo {
				Name = elementName, PropertyType = type, OverrideType = overrideType
			};
		}

		public static bool IsEnumerable(this System.Type type) {
			// String is excluded because its TypeCode is String, not Object, even though it
			// implements IEnumerable.
			return Type.GetTypeCode(type) == TypeCode.Object && typeof(IEnumerable).IsAssignableFrom(type);
		}
	}
}
