/*
 * Builds the text of one XML element with a StringBuilder. It writes optional leading tabs, the
 * name, attributes (escaped unless wrapped in LiteralValue) and an xmlns declaration. It then ends
 * in either a self-closing tag or content followed by a closing tag, and can add a line feed after
 * each tag.
 */
using System.Collections.Generic;
using System.Text;

namespace QuaraNo.Common.Extensions {
	public static class SimpleXmlTagGenerator {
		/// <summary>
		/// Writes one element as text; a null tab count writes no tabs and a null line feed flag
		/// writes no line feed.
		/// </summary>
		public static string Create(string elementName, Dictionary<string, object> attributes, string content, bool literalContent, string nameSpace, bool selfCloseWhenEmpty, int? prefixOpenTagWithTabs, int? prefixCloseTagWithTabs, bool? appendLineFeedAfterOpenTag, bool? appendLineFeedAfterCloseTag) {
			StringBuilder sb	= new StringBuilder();
			sb.Append('\t', prefixOpenTagWithTabs ?? 0).Append('<').Append(elementName);

			if (attributes != null) {
				foreach (KeyValuePair<string, object> attribute in attributes)
					sb.Append(' ').Append(attribute.Key).Append("=\"").Append(attribute.Value is LiteralValue literal ? literal.Value : Escape(attribute.Value?.ToString())).Append('"');
			}

			if (nameSpace != null)
				sb.Append(" xmlns=\"").Append(Escape(nameSpace)).Append('"');

			// Null and empty content both count as empty; with selfCloseWhenEmpty false an empty
			// element still gets separate open and close tags, as in <a></a>.
			if (string.IsNullOrEmpty(content) && selfCloseWhenEmpty) {
				sb.Append(" />");
			} else {
				sb.Append('>');
				if (appendLineFeedAfterOpenTag == true)
					sb.Append('\n');
				// No line feed is added after the content, so the close-tag tabs follow it
				// directly; callers that want the close tag on its own line must end the content
				// with a line feed.
				sb.Append(literalContent ? content : Escape(content));
				sb.Append('\t', prefixCloseTagWithTabs ?? 0).Append("</").Append(elementName).Append('>');
			}

			if (appendLineFeedAfterCloseTag == true)
				sb.Append('\n');

			return sb.ToString();
		}

		/// <summary>
		/// Ampersands are replaced first so the entities added by the later replacements are not
		/// escaped again; null stays null and appends nothing.
		/// </summary>
		private static string Escape(string value) {
			return value?.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
		}
	}
}
