using System;

namespace NXml.Serialization.Mappings
{
	/// <summary>
	/// Defines interface for xml mapping providers.
	/// </summary>
	public interface IXmlMappingProvider
	{
		/// <summary>
		/// Returns mapping of the specified type.
		/// </summary>
		/// <param name="type">Mapped type.</param>
		/// <returns>Xml mapping.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		XmlMapping GetMapping(Type type);
	}
}
