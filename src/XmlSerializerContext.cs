/*
 * Finds, for a given type, either a converter that turns values into text or a serializer that
 * writes them as elements, and also supplies the mapping for a type. Lookups check this context's
 * own collections first, then the shared base collections built once for all contexts, and store
 * the winner in a per-type cache. Adding to or removing from the own collections clears that
 * cache, so new registrations take effect. Each cache is locked on its own dictionary, while the
 * search itself runs outside those locks.
 */
using System;
using System.Collections.Generic;
using NXml.Collections;
using NXml.Serialization.Converters;
using NXml.Serialization.Mappings;
using NXml.Serialization.Serializers;
using NXml.Serialization.TypeResolvers;
using NXml.Serialization.ValueProxies;
namespace NXml.Serialization
{
	public sealed class XmlSerializerContext
	{
		/// <summary>
		/// One cache entry holds either a converter or a serializer, never both, since each
		/// constructor sets only one field.
		/// </summary>
		private class TypeCacheItem
		{
			private readonly IXmlConverter converter;

			private readonly IXmlSerializer serializer;

			public TypeCacheItem(IXmlConverter converter)
			{
				this.converter = converter;
			}

			public TypeCacheItem(IXmlSerializer serializer)
			{
				this.serializer = serializer;
			}

			public IXmlConverter Converter
			{
				get { return converter; }
			}

			public IXmlSerializer Serializer
			{
				get { return serializer; }
			}
		}

		private static readonly XmlConverterCollection baseConverters;

		private static readonly XmlSerializerCollection baseSerializers;

		private readonly XmlConverterCollection converters;

		private readonly XmlSerializerCollection serializers;

		private readonly IDictionary<Type, TypeCacheItem> typeCache;

		private readonly IDictionary<Type, XmlMapping> mappingCache;

		private IXmlTypeResolver typeResolver;

		private IXmlMappingProvider mappingProvider;

		/// <summary>
		/// Order decides priority, because lookup returns the first entry that accepts the type.
		/// Strings come first, then the four underlying converters, then bytes, and last the nullable
		/// wrapper, which is handed the same four converters; serializers are likewise tried in the
		/// order added.
		/// </summary>
		static XmlSerializerContext()
		{
			IXmlConverter[] underlyingConverters = new IXmlConverter[]
			{
				new BoolConverter(),
				new PrimitiveConverter(),
				new EnumConverter(),
				new DateTimeConverter()
			};
			baseConverters = new XmlConverterCollection();
			baseConverters.Add(new StringConverter());
			baseConverters.AddRange(underlyingConverters);
			baseConverters.Add(new BytesConverter());
			baseConverters.Add(new NullableWrapperConverter(underlyingConverters));
			baseSerializers = new XmlSerializerCollection();
			baseSerializers.Add(new XmlCustomSerializer());
			baseSerializers.Add(new XmlArraySerializerProxy());
			baseSerializers.Add(new XmlCollectionSerializerProxy());
			baseSerializers.Add(new XmlGenericSerializer(new KeyValuePairProxyFactory()));
			baseSerializers.Add(new XmlGenericSerializer());
		}

		public XmlSerializerContext()
		{
			typeCache = new Dictionary<Type, TypeCacheItem>();
			mappingCache = new Dictionary<Type, XmlMapping>();
			typeResolver = new XmlTypeResolver();
			mappingProvider = new XmlMappingProvider();
			converters = new XmlConverterCollection();
			serializers = new XmlSerializerCollection();
			// Both collections report changes here so that cached lookups can be dropped.
			converters.CollectionChanged += OnCollectionChanged;
			serializers.CollectionChanged += OnCollectionChanged;
		}

		public IXmlTypeResolver TypeResolver
		{
			get { return typeResolver; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				typeResolver = value;
			}
		}

		public IXmlMappingProvider MappingProvider
		{
			get { return mappingProvider; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				// The mapping cache is cleared only when a different provider is set, since the
				// cached mappings came from the old one.
				if (value != mappingProvider)
				{
					lock (mappingCache)
					{
						mappingCache.Clear();
						mappingProvider = value;
					}
				}
			}
		}

		public XmlConverterCollection Converters
		{
			get { return converters; }
		}

		public XmlSerializerCollection Serializers
		{
			get { return serializers; }
		}

		public XmlMapping GetMapping(Type sourceType)
		{
			XmlMapping mapping;
			lock (mappingCache)
			{
				// The provider runs under the lock, so concurrent first requests for one type call
				// it only once. A null mapping throws and is not cached.
				if (!mappingCache.TryGetValue(sourceType, out mapping))
				{
					mapping = mappingProvider.GetMapping(sourceType);
					if (mapping == null)
					{
						throw new XmlSerializeException(string.Format("Mapping for type \"{0}\" isn't found.", sourceType));
					}
					mappingCache.Add(sourceType, mapping);
				}
			}
			return mapping;
		}

		public IXmlConverter GetConverter(Type acceptType)
		{
			TypeCacheItem typeCacheItem;
			lock (typeCache)
			{
				if (typeCache.TryGetValue(acceptType, out typeCacheItem) && typeCacheItem.Converter != null)
				{
					return typeCacheItem.Converter;
				}
			}
			// The search runs outside the lock, so two threads missing at once may both search,
			// and the later write replaces the earlier.
			IXmlConverter converter;
			if (!TryGetConverter(acceptType, out converter))
			{
				throw new XmlSerializeException(string.Format("Converter for type \"{0}\" isn't found.", acceptType));
			}
			lock (typeCache)
			{
				// Replaces any serializer entry for this type, so a later GetSerializer call for
				// it searches again.
				typeCache[acceptType] = new TypeCacheItem(converter);
			}
			return converter;
		}

		public IXmlSerializer GetSerializer(Type acceptType)
		{
			TypeCacheItem typeCacheItem;
			lock (typeCache)
			{
				if (typeCache.TryGetValue(acceptType, out typeCacheItem) && typeCacheItem.Serializer != null)
				{
					return typeCacheItem.Serializer;
				}
			}
			IXmlSerializer serializer;
			if (!TryGetSerializer(acceptType, out serializer))
			{
				throw new XmlSerializeException(string.Format("Serializer for type \"{0}\" isn't found.", acceptType));
			}
			lock (typeCache)
			{
				typeCache[acceptType] = new TypeCacheItem(serializer);
			}
			return serializer;
		}

		/// <summary>
		/// Prefers a converter and falls back to a serializer. A cached entry is returned as is, so
		/// an entry written by GetConverter or GetSerializer leaves the other out value null.
		/// </summary>
		public void GetConverterOrSerializer(Type acceptType, out IXmlConverter converter, out IXmlSerializer serializer)
		{
			TypeCacheItem typeCacheItem;
			lock (typeCache)
			{
				if (typeCache.TryGetValue(acceptType, out typeCacheItem))
				{
					converter = typeCacheItem.Converter;
					serializer = typeCacheItem.Serializer;
					return;
				}
			}
			if (!TryGetConverter(acceptType, out converter))
			{
				if (!TryGetSerializer(acceptType, out serializer))
				{
					throw new XmlSerializeException(string.Format("Neither the converter, nor the serializer aren't found for type \"{0}\".", acceptType));
				}
				lock (typeCache)
				{
					typeCache[acceptType] = new TypeCacheItem(serializer);
				}
				return;
			}
			serializer = null;
			lock (typeCache)
			{
				typeCache[acceptType] = new TypeCacheItem(converter);
			}
		}

		private void OnCollectionChanged(object sender, EventArgs eventArgs)
		{
			ResetTypeCache();
		}

		private void ResetTypeCache()
		{
			lock (typeCache)
			{
				typeCache.Clear();
			}
		}

		/// <summary>
		/// Own converters win over base ones because they are searched first, and the same holds
		/// for serializers below.
		/// </summary>
		private bool TryGetConverter(Type acceptType, out IXmlConverter converter)
		{
			if (!converters.TryGetItem(acceptType, out converter))
			{
				if (!baseConverters.TryGetItem(acceptType, out converter))
				{
					return false;
				}
			}
			return true;
		}

		private bool TryGetSerializer(Type acceptType, out IXmlSerializer serializer)
		{
			if (!serializers.TryGetItem(acceptType, out serializer))
			{
				if (!baseSerializers.TryGetItem(acceptType, out serializer))
				{
					return false;
				}
			}
			return true;
		}
	}
}
