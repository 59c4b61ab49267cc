/*
 * Property attributes that rewrite a formatted literal string before the Serializer writes it; the
 * base passes the text through unchanged.
 */
using System;

namespace QuaraNo.Common.Xml {
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class SerializationValueAttribute : Attribute {
		public virtual	string SerializeValue(string value) => value;
	}

	public class SerializeLowercaseAttribute : SerializationValueAttribute {
		public override string SerializeValue(string value) {
			return value?.ToLowerInvariant();
		}
	}
}
