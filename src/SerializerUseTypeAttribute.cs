/*
 * On a list property, makes each item element carry a DotNetType attribute with the item's runtime
 * type name.
 */
using System;

namespace QuaraNo.Common.Xml {
	[AttributeUsage(AttributeTargets.Property)]
	public class SerializerUseTypeAttribute : Attribute {
		public bool IgnoreUndefined { get; set; }
		public System.Type DefaultType { get; set; }
	}
}
