/*
 * How XmlSerializerContext looks up converters, serializers and mappings, and when it drops what it
 * has cached.
 */
using System;

using NXml.Serialization;
using NXml.Serialization.Converters;
using NXml.Serialization.Mappings;
using NXml.Serialization.Mappings.Providers;
using NXml.Serialization.Serializers;
using NXml.Serialization.ValueProxies;
using Xunit;

namespace NXml.Tests
{
    /// <summary>
    /// Each test builds a fresh XmlSerializerContext and checks one lookup rule. A serializer added
    /// to the context's own Serializers list comes before the built-in one until the list is
    /// cleared. GetConverterOrSerializer fills exactly one of its out parameters. A lookup that
    /// finds nothing throws XmlSerializeException. GetMapping keeps returning the same cached
    /// mapping until MappingProvider is set to a different provider object.
    /// </summary>
    public class ContextTests
    {
        [Fact]
        public void OwnSerializerWinsUntilCleared()
        {
            var context = new XmlSerializerContext();
            var serializer = new XmlGenericSerializer(new ReflectionValueProxyFactory());
            // This is taken before any registration, so it is the context's built-in answer for
            // Person, and it is compared again after Clear.
            var baseSerializer = context.GetSerializer(typeof(Person));

            context.Serializers.Add(serializer);
            Assert.Same(serializer, context.GetSerializer(typeof(Person)));

            // Clearing the own list brings back the very same built-in instance, so adding a
            // registration did not rebuild the built-in lookup.
            context.Serializers.Clear();
            Assert.Same(baseSerializer, context.GetSerializer(typeof(Person)));
        }

        [Fact]
        public void GetConverterOrSerializerPrefersConverter()
        {
            var context = new XmlSerializerContext();
            IXmlConverter converter;
            IXmlSerializer serializer;

            // int is taken by a converter, so the serializer out parameter stays null; for Person
            // it is the other way round.
            context.GetConverterOrSerializer(typeof(int), out converter, out serializer);
            Assert.IsType<PrimitiveConverter>(converter);
            Assert.Null(serializer);

            context.GetConverterOrSerializer(typeof(Person), out converter, out serializer);
            Assert.Null(converter);
            Assert.IsType<XmlGenericSerializer>(serializer);
        }

        [Fact]
        public void LookupsThrowForTypesNothingTakes()
        {
            var context = new XmlSerializerContext();
            IXmlConverter converter;
            IXmlSerializer serializer;

            Assert.Throws<XmlSerializeException>(() => context.GetConverter(typeof(Person)));
            Assert.Throws<XmlSerializeException>(() => context.GetSerializer(typeof(int)));
            // The combined lookup throws for Point, just as each single lookup throws for a type
            // it doesn't take.
            Assert.Throws<XmlSerializeException>(() => context.GetConverterOrSerializer(typeof(Point), out converter, out serializer));
        }

        [Fact]
        public void MappingsAreCachedUntilAnotherProviderIsSet()
        {
            var context = new XmlSerializerContext();
            var mapping = context.GetMapping(typeof(Person));
            Assert.Same(mapping, context.GetMapping(typeof(Person)));

            // Assigning the same provider object again keeps the cached mapping; only a different
            // provider instance drops it, as the next step shows.
            context.MappingProvider = context.MappingProvider;
            Assert.Same(mapping, context.GetMapping(typeof(Person)));

            context.MappingProvider = new XmlMappingProvider();
            Assert.NotSame(mapping, context.GetMapping(typeof(Person)));
        }

        [Fact]
        public void NullMappingThrows()
        {
            // An XmlLambdaMappingProvider built with no inner provider and no Mapper makes
            // GetMapping throw XmlSerializeException.
            var context = new XmlSerializerContext { MappingProvider = new XmlLambdaMappingProvider() };

            Assert.Throws<XmlSerializeException>(() => context.GetMapping(typeof(Person)));
        }
    }
}
