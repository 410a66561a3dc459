/*
 * Walks the nodes inside the current element until its matching end tag and calls the visitor for
 * each. When the visitor returns false on a non-empty start tag, that element's content is
 * skipped.
 */
using System;
using System.Xml;
namespace NXml
{
	public static class XmlReaderHelper
	{
		public static void WhileReadInner(this XmlReader reader, Func<XmlReader, bool> visitor)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}
			// Must start on an element. An empty element returns without moving; otherwise the
			// reader ends on the end tag.
			if (reader.NodeType != XmlNodeType.Element)
			{
				throw new XmlException("Expected element node type.");
			}
			if (reader.IsEmptyElement)
			{
				return;
			}
			string name = reader.Name;
			int depth = reader.Depth;
			// Skip already moves past the skipped element, so no Read follows it.
			bool skipped = false;
			while ((skipped || reader.Read()) && (reader.Depth != depth || reader.NodeType != XmlNodeType.EndElement || !(reader.Name == name)))
			{
				skipped = !visitor(reader) && reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement;
				if (skipped)
				{
					reader.Skip();
				}
			}
		}
	}
}
