/*
 * Builds XmlMapping descriptions of types for XML serialization. GetMapping first tries a
 * hand-built mapping for KeyValuePair<,>. If that fails, it builds a collection mapping when
 * ReflectionHelper finds an element type, and otherwise an object mapping built from public
 * instance properties. Names pass through GetXmlName, which camel-cases them while
 * CamelCaseNameNotation is set. The protected virtual steps let a subclass change one decision
 * without touching the rest.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NXml.Serialization.Helpers;

namespace NXml.Serialization.Mappings
{
	/// <summary>
	/// Provides XmlMapping instances.
	/// </summary>
	public class XmlMappingProvider : IXmlMappingProvider
	{
		/// <summary>
		/// Defaults: camel-case names, collection items named "item", and properties lacking a
		/// public getter or setter skipped.
		/// </summary>
		public XmlMappingProvider()
		{
			CamelCaseNameNotation = true;
			DefaultCollectionItemName = "item";
			IgnorePartialProperties = true;
		}

		private bool camelCaseNameNotation;
		/// <summary>
		/// Gets or sets value indicating whether to use CamelCase notation for the xml names calculation.
		/// </summary>
		public bool CamelCaseNameNotation
		{
			get { return camelCaseNameNotation; }
			set { camelCaseNameNotation = value; }
		}

		private string defaultCollectionItemName;
		/// <summary>
		/// Gets or sets a default collection item serialization name.
		/// </summary>
		public string DefaultCollectionItemName
		{
			get { return defaultCollectionItemName; }
			set { defaultCollectionItemName = value; }
		}

		private bool ignorePartialProperties;
		/// <summary>
		/// Gets or sets value indicating whether to ignore partial properties during mapping creating.
		/// </summary>
		public bool IgnorePartialProperties
		{
			get { return ignorePartialProperties; }
			set { ignorePartialProperties = value; }
		}

		public virtual XmlMapping GetMapping(Type type)
		{
			if (type == null) throw new ArgumentNullException("type");
			XmlMapping result;

			result = GetBuiltInMapping(type);
			if (result == null)
			{
				Type elementType;
				if (IsCollection(type, out elementType))
				{
					XmlCollectionMapping collectionMapping = new XmlCollectionMapping(type);
					collectionMapping.SerializeItemType = SerializeItemType(elementType);
					// DefaultCollectionItemName wins whenever it is non-null, so the element
					// type's own name is used only after it is set to null.
					collectionMapping.XmlItemName = DefaultCollectionItemName ?? GetXmlName(elementType);
					result = collectionMapping;
				}
				else
				{
					XmlObjectMapping objectMapping = new XmlObjectMapping(type);
					objectMapping.XmlName = GetXmlName(type);
					objectMapping.Properties = GetPropertyMappings(type);
					result = objectMapping;
				}
			}

			return result;
		}

		protected virtual XmlPropertyMapping[] GetPropertyMappings(Type type)
		{
			PropertyInfo[] properties;
			List<XmlPropertyMapping> result;
			bool hasGetter, hasSetter;
			Type pType;

			if (type == null) throw new ArgumentNullException("type");

			properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			result = new List<XmlPropertyMapping>(properties.Length);
			foreach (PropertyInfo pInfo in properties)
			{
				// Passing false finds only public accessors, so a property with a private setter
				// counts as having no setter.
				hasGetter = pInfo.GetGetMethod(false) != null;
				hasSetter = pInfo.GetSetMethod(false) != null;
				// With IgnorePartialProperties on (the default), read-only and write-only
				// properties are dropped; with it off they are kept, and HasGetter and HasSetter
				// record which accessor exists.
				if (IgnorePartialProperties && (!hasGetter || !hasSetter)) continue;
				pType = pInfo.PropertyType;
				result.Add(new XmlPropertyMapping(pType, pInfo.Name)
				{
					XmlName = GetXmlName(pInfo),
					SerializeType = SerializeItemType(pType),
					MappingNode = GetMappingNode(pType),
					HasGetter = hasGetter,
					HasSetter = hasSetter
				});
			}

			return result.ToArray();
		}

		protected virtual bool IsCollection(Type type, out Type elementType)
		{
			elementType = ReflectionHelper.GetElementType(type);
			return elementType != null;
		}

		protected virtual bool SerializeItemType(Type type)
		{
			return ReflectionHelper.IsBaseType(type);
		}

		protected virtual XmlMappingNode GetMappingNode(Type type)
		{
			// Primitives, enums, string, DateTime and TimeSpan become attributes; anything else,
			// including decimal, Guid and nullable types, becomes a child element.
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(TimeSpan)) return XmlMappingNode.Attribute;
			return XmlMappingNode.Element;
		}

		/// <summary>
		/// A Type is itself a MemberInfo, so type and element-type names also come through here.
		/// </summary>
		protected virtual string GetXmlName(MemberInfo memberInfo)
		{
			return GetXmlName(memberInfo.Name);
		}

		private string GetXmlName(string name)
		{
			if (CamelCaseNameNotation) return StringHelper.ToCamelCase(name);
			return name;
		}

		private XmlMapping GetBuiltInMapping(Type type)
		{
			XmlObjectMapping result = null;

			// KeyValuePair<,> exposes Key and Value with getters only, so the reflection path
			// would drop both under IgnorePartialProperties; this mapping marks them readable and
			// writable instead.
			if (type.IsValueType && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
			{
				Type[] genericArgs = type.GetGenericArguments();
				result = new XmlObjectMapping(type)
				{
					XmlName = GetXmlName(type),
					Properties = new[] 
					{ 
						new XmlPropertyMapping(genericArgs[0], "Key")
						{
							// SerializeType here calls ReflectionHelper directly, so an override
							// of SerializeItemType does not affect Key or Value.
							XmlName = GetXmlName("Key"),
							SerializeType = ReflectionHelper.IsBaseType(genericArgs[0]),
							MappingNode = GetMappingNode(genericArgs[0]),
							HasGetter = true,
							HasSetter = true,
						},
						new XmlPropertyMapping(genericArgs[1], "Value")
						{
							XmlName = GetXmlName("Value"),
							SerializeType = ReflectionHelper.IsBaseType(genericArgs[1]),
							MappingNode = GetMappingNode(genericArgs[1]),
							HasGetter = true,
							HasSetter = true,
						},
					}
				};
			}

			// Null for every other type, which sends GetMapping on to the collection and object
			// checks.
			return result;
		}
	}
}
