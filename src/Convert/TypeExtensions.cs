using System;

namespace QuaraNo.Common.Convert {
	public static class TypeExtensions {
		/// <summary>
		/// The underlying type of a Nullable&lt;T&gt;, otherwise the type itself.
		/// </summary>
		public static Type NormalizeFieldType(this Type type) {
			return Nullable.GetUnderlyingType(type) ?? type;
		}
	}
}
