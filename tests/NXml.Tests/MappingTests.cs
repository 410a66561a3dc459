/*
 * The mapping provider's options and built-in mapping, and the rules for inner text and comments.
 */
using System.Collections.Generic;

using NXml.Serialization;
using NXml.Serialization.Mappings;
using NXml.Serialization.Mappings.Providers;
using Xunit;

namespace NXml.Tests
{
    /// <summary>
    /// Checks XmlMappingProvider on its own for partial properties, item names without a default,
    /// and the built-in KeyValuePair mapping. Then it serializes a Note through a lambda provider
    /// whose mapping each test varies. CreateNoteSerializer sets where Size and Text go and Text's
    /// comment. That way one helper covers inner text beside an attribute, a comment before an
    /// element, and inner text beside an element, which throws both when writing and when reading.
    /// </summary>
    public class MappingTests
    {
        /// <summary>
        /// Only Note gets the custom mapping; the mapper returns null for any other type, leaving
        /// it to the wrapped XmlMappingProvider.
        /// </summary>
        private static XmlSerializer<Note> CreateNoteSerializer(XmlMappingNode sizeNode, XmlMappingNode textNode, string comment)
        {
            var provider = new XmlLambdaMappingProvider(new XmlMappingProvider());
            provider.Mapper = type => type != typeof(Note) ? null : new XmlObjectMapping(type)
            {
                Properties = new[]
                {
                    new XmlPropertyMapping(typeof(int), "Size") { XmlName = "size", MappingNode = sizeNode },
                    new XmlPropertyMapping(typeof(string), "Text") { XmlName = "text", MappingNode = textNode, Comment = comment }
                }
            };
            return new XmlSerializer<Note>(new XmlSerializerContext { MappingProvider = provider });
        }

        [Fact]
        public void PartialPropertiesAreMappedOnlyWhenAsked()
        {
            var provider = new XmlMappingProvider();
            // By default Point maps no properties; with IgnorePartialProperties false both
            // properties appear, and the first has no setter.
            Assert.Empty(provider.GetMapping(typeof(Point)).ToObjectMapping().Properties);

            provider.IgnorePartialProperties = false;
            var properties = provider.GetMapping(typeof(Point)).ToObjectMapping().Properties;

            Assert.Equal(2, properties.Length);
            Assert.False(properties[0].HasSetter);
        }

        [Fact]
        public void CollectionItemsAreNamedAfterTheirTypeWithoutDefaultName()
        {
            // With DefaultCollectionItemName null, the item element is named after the camel-cased
            // item type: Shape gives "shape" and int gives "int32". A list of Shape also writes
            // each item's type.
            var mapping = new XmlMappingProvider { DefaultCollectionItemName = null }.GetMapping(typeof(List<Shape>)).ToCollectionMapping();

            Assert.Equal("shape", mapping.XmlItemName);
            Assert.True(mapping.SerializeItemType);
            Assert.Equal("int32", new XmlMappingProvider { DefaultCollectionItemName = null }.GetMapping(typeof(IEnumerable<int>)).ToCollectionMapping().XmlItemName);
        }

        [Fact]
        public void KeyValuePairHasBuiltInMapping()
        {
            // The key maps to an attribute named "key", and the value maps to an element named
            // "value" that carries its type.
            var properties = new XmlMappingProvider().GetMapping(typeof(KeyValuePair<string, Shape>)).ToObjectMapping().Properties;

            Assert.Equal("key", properties[0].XmlName);
            Assert.Equal(XmlMappingNode.Attribute, properties[0].MappingNode);
            Assert.Equal("value", properties[1].XmlName);
            Assert.Equal(XmlMappingNode.Element, properties[1].MappingNode);
            Assert.True(properties[1].SerializeType);
        }

        [Fact]
        public void InnerTextMappingRoundTrips()
        {
            var serializer = CreateNoteSerializer(XmlMappingNode.Attribute, XmlMappingNode.InnerText, null);

            var xml = serializer.Serialize(new Note { Text = "hello", Size = 2 });
            var read = serializer.Deserialize(xml);

            // Size stays an attribute while Text becomes the element's own text, and both read
            // back.
            Assert.Contains("<note size=\"2\">hello</note>", xml);
            Assert.Equal("hello", read.Text);
            Assert.Equal(2, read.Size);
        }

        [Fact]
        public void CommentIsWrittenBeforeItsElement()
        {
            var serializer = CreateNoteSerializer(XmlMappingNode.Element, XmlMappingNode.Element, "the text");

            var xml = serializer.Serialize(new Note { Text = "hello" });

            // Line endings are normalized so the check holds on any platform; the comment sits on
            // the line just before the text element, at the same indent.
            Assert.Contains("<!--the text-->\n  <text>hello</text>", xml.Replace("\r\n", "\n"));
            Assert.Equal("hello", serializer.Deserialize(xml).Text);
        }

        [Fact]
        public void InnerTextBesideElementsThrows()
        {
            var serializer = CreateNoteSerializer(XmlMappingNode.Element, XmlMappingNode.InnerText, null);

            // Inner text can't sit beside a child element: both writing and reading throw.
            Assert.Throws<XmlSerializeException>(() => serializer.Serialize(new Note { Text = "hello" }));
            Assert.Throws<XmlSerializeException>(() => serializer.Deserialize("<note>hello</note>"));
        }
    }
}
