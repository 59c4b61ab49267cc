/*
 * Carries a property's resolved XML element name, its type and an optional override type.
 */
using System;

namespace QuaraNo.Common.Xml
{
    public class PropertyElementInfo
    {
        public string Name { get; set; }
		public Type PropertyType { get; set; }
		public Type OverrideType { get; set; }
	}
}
