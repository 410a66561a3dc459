/*
 * The rules the serializers rest on: what they skip while reading, and the type resolver's answers.
 */
using System;
using System.IO;
using System.Xml;

using NXml.Serialization;
using NXml.Serialization.Serializers;
using NXml.Serialization.TypeResolvers;
using NXml.Serialization.ValueProxies;
using Xunit;

namespace NXml.Tests
{
    /// <summary>
    /// Checks what reading skips and what XmlTypeResolver answers. Unknown attributes and elements
    /// are passed over together with everything inside them. WhileReadInner needs the reader to
    /// stand on an element and visits nothing inside an empty one. The resolver turns a null or
    /// empty name into the expected type, reads back its own names, and quotes the failing text in
    /// its error.
    /// </summary>
    public class SerializerTests
    {
        [Fact]
        public void UnknownAttributesAndElementsAreSkipped()
        {
            // The friend nested inside the unknown element is skipped along with it, so Friend
            // holds the first friend element.
            var read = new XmlSerializer<Person>().Deserialize(
                "<person name=\"Ann\" extra=\"1\"><friend name=\"Bob\" /><unknown><friend name=\"Eve\" /></unknown></person>");

            Assert.Equal("Ann", read.Name);
            Assert.Equal("Bob", read.Friend.Name);
        }

        [Fact]
        public void ReflectionProxiesRoundTrip()
        {
            var context = new XmlSerializerContext();
            // A serializer registered with reflection-based proxies comes first and also round
            // trips a nested object.
            context.Serializers.Add(new XmlGenericSerializer(new ReflectionValueProxyFactory()));
            var serializer = new XmlSerializer<Person>(context);

            var read = serializer.Deserialize(serializer.Serialize(new Person { Name = "Ann", Friend = new Person { Age = 4 } }));

            Assert.Equal("Ann", read.Name);
            Assert.Equal(4, read.Friend.Age);
        }

        [Fact]
        public void WhileReadInnerSkipsOnlyTheRefusedElement()
        {
            // Refused elements are skipped whole, with their children, and reading resumes at the
            // next sibling; the junk both before and after line a is dropped.
            var holder = new XmlSerializer<LinesHolder>().Deserialize(
                "<linesHolder><lines><junk><line>no</line></junk><line>a</line><junk>1</junk></lines>" +
                "<more><item><line>b</line></item></more></linesHolder>");

            Assert.Equal(new[] { "a" }, holder.Lines.Items);
            Assert.Equal(new[] { "b" }, holder.More[0].Items);
        }

        [Fact]
        public void WhileReadInnerNeedsAnElement()
        {
            var visited = 0;
            using (var reader = XmlReader.Create(new StringReader("<a />")))
            {
                // Before the first Read the reader is on no element, so WhileReadInner throws
                // XmlException. On the empty a element it returns without calling the callback and
                // leaves the reader on that element.
                Assert.Throws<XmlException>(() => reader.WhileReadInner(r => true));
                reader.Read();
                reader.WhileReadInner(r => ++visited > 0);
                Assert.Equal(XmlNodeType.Element, reader.NodeType);
            }
            Assert.Equal(0, visited);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void ResolverGivesExpectedTypeForMissingName(string name)
        {
            Assert.Equal(typeof(Shape), new XmlTypeResolver().ResolveTypeName(typeof(Shape), name));
        }

        [Fact]
        public void ResolverReadsBackItsOwnNames()
        {
            var resolver = new XmlTypeResolver();

            Assert.Equal("type", resolver.GetTypeAttributeName(typeof(Shape)));
            Assert.Equal(typeof(Circle), resolver.ResolveTypeName(typeof(Shape), resolver.GetTypeName(typeof(Circle))));
            // Arrays resolve too, because the full name of int[] keeps its brackets.
            Assert.Equal(typeof(int[]), resolver.ResolveTypeName(typeof(object), resolver.GetTypeName(typeof(int[]))));
            Assert.Throws<ArgumentNullException>(() => resolver.GetTypeName(null));
        }

        [Theory]
        [InlineData("NXml.Tests.Square, NXml.Tests")]
        [InlineData("a, b, c, d")]
        public void ResolverNamesTheUnknownName(string name)
        {
            // A well-formed name of no loaded type and an ill-formed name both become
            // XmlSerializeException with the name quoted in the message.
            var error = Assert.Throws<XmlSerializeException>(() => new XmlTypeResolver().ResolveTypeName(typeof(Shape), name));

            Assert.Contains(name, error.Message);
        }
    }
}
