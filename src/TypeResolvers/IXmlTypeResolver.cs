using System;

namespace NXml.Serialization.TypeResolvers
{
	/// <summary>
	/// Defines interface for xml type resolver.
	/// </summary>
	public interface IXmlTypeResolver
	{
		/// <summary>
		/// Returns serializable type name.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <returns>Serializable type name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		string GetTypeName(Type type);
		/// <summary>
		/// Returns xml type attribute name based on the type value specified in deserialization constructor.
		/// </summary>
		/// <param name="expectedType">Type value specified in deserialization constructor.</param>
		/// <returns>Xml type attribute name.</returns>
		string GetTypeAttributeName(Type expectedType);
		/// <summary>
		/// Resolves serializable type name. 
		/// </summary>
		/// <param name="expectedType">Type value specified in deserialization constructor.</param>
		/// <param name="typeName">Serializable type name.</param>
		/// <returns>Resolved type based on the expected type and the specified type name.</returns>
		Type ResolveTypeName(Type expectedType, string typeName);
	}
}
