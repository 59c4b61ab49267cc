/*
 * Round-trips objects through XDocument with the standard XmlSerializer, built for the static type
 * T rather than the runtime type. SerializeToXDoc writes into a new document through its writer,
 * and DeserializeFromXDoc reads back from the root element.
 */
using System.Xml.Linq;
using System.Xml.Serialization;

namespace QuaraNo.Common.Xml {
	public static class XDocumentExtensions {
		public static T DeserializeFromXDoc<T>(this XDocument source) {
			// A null document, or one without a root, gives default(T) instead of throwing.
			if (source == null || source.Root == null) return default(T);
			T result;
			using (System.Xml.XmlReader reader = source.Root.CreateReader()) {
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
				result = (T)xmlSerializer.Deserialize(reader);
			}

			return result;
		}

		public static XDocument SerializeToXDoc<T>(this T source) {
			// A null source gives null rather than an empty document.
			if (source == null) return null;
			XDocument result = new XDocument();
			using (System.Xml.XmlWriter writer = result.CreateWriter()) {
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
				xmlSerializer.Serialize(writer, source);
			}
			return result;
		}
	}
}
