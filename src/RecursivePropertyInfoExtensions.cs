/*
 * Collects the public instance properties declared on a type and on each of its base types,
 * walking upward through the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QuaraNo.Common.Xml {
	public static class RecursivePropertyInfoExtensions {
		public static List<PropertyInfo> GetAllProperties(this Type type) {
			return type.GetAllProperties(new Dictionary<string, PropertyInfo>())
				.Select(d => d.Value).ToList();
		}

		private static Dictionary<string, PropertyInfo> GetAllProperties(this Type type,
			Dictionary<string, PropertyInfo> found) {
			foreach (PropertyInfo property in type.GetProperties(
				BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)) {
				// A name already found on a more derived type hides the base one, so each name
				// appears once.
				if (!found.ContainsKey(property.Name)) {
					found.Add(property.Name, property);
				}
			}

			return type.BaseType != null ? GetAllProperties(type.BaseType, found) : found;
		}
	}
}
