/*
 * One short test for each job the library offers its callers, each starting from XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using NXml.Collections;
using NXml.Serialization;
using NXml.Serialization.Converters;
using NXml.Serialization.Helpers;
using NXml.Serialization.Mappings;
using NXml.Serialization.Mappings.Providers;
using NXml.Serialization.Serializers;
using NXml.Serialization.ValueProxies;
using Xunit;

namespace NXml.Tests
{
    /// <summary>
    /// Each test runs one whole job through XmlSerializer&lt;T&gt;. The jobs are: round trips
    /// through a string, a stream, or XmlWriter and XmlReader; collections, arrays and dictionaries
    /// written as item elements; base-typed and interface-typed values carrying a type attribute;
    /// self-writing types; converters, serializers and a mapping provider registered on a context;
    /// and root naming and writer settings. Asserts check fragments of the written XML, the values
    /// read back, and the XmlSerializeException raised by XML that doesn't fit the mapping.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void ObjectRoundTripsAsString()
        {
            var serializer = new XmlSerializer<Person>();
            var person = new Person
            {
                Name = "Ann", Age = 30, Active = true, Color = Color.DarkBlue, Born = new DateTime(2000, 1, 2, 3, 4, 5),
                Note = null, Rank = 7, Photo = new byte[] { 1, 2, 3 }, Salary = 12m, Friend = new Person { Name = "Bob" }
            };

            // Simple values land as camel-cased attributes on the root element and the rest as
            // child elements; the enum is written as "darkBlue" and the date in sortable form.
            var xml = serializer.Serialize(person);
            var read = serializer.Deserialize(xml);

            Assert.Contains("<person name=\"Ann\" age=\"30\" active=\"true\" color=\"darkBlue\" born=\"2000-01-02T03:04:05\">", xml);
            Assert.Contains("<rank>7</rank>", xml);
            Assert.Contains("<photo>AQID</photo>", xml);
            Assert.Contains("<salary>12</salary>", xml);
            Assert.Contains("<friend name=\"Bob\"", xml);
            Assert.Equal("Ann", read.Name);
            Assert.Equal(30, read.Age);
            Assert.True(read.Active);
            Assert.Equal(Color.DarkBlue, read.Color);
            Assert.Equal(person.Born, read.Born);
            // Note is null when written yet reads back as "none".
            Assert.Equal("none", read.Note);
            Assert.Equal(7, read.Rank);
            Assert.Equal(person.Photo, read.Photo);
            Assert.Equal(12m, read.Salary);
            Assert.Equal("Bob", read.Friend.Name);
        }

        [Fact]
        public void StreamAndReaderOverloadsRoundTripAndCheckTheirArguments()
        {
            var serializer = new XmlSerializer<Person>();
            var stream = new MemoryStream();
            serializer.Serialize(stream, new Person { Name = "Ann" });
            // The stream must be rewound before reading, because writing leaves the MemoryStream's
            // position at the end of the written data.
            stream.Position = 0;
            Assert.Equal("Ann", serializer.Deserialize(stream).Name);

            var builder = new StringBuilder();
            // The writer is disposed before the builder is read, so all of its output has been
            // flushed into the StringBuilder.
            using (var writer = XmlWriter.Create(builder))
            {
                serializer.Serialize(writer, new Person { Name = "Bob" });
            }
            using (var reader = XmlReader.Create(new StringReader(builder.ToString())))
            {
                Assert.Equal("Bob", serializer.Deserialize(reader).Name);
            }

            // Each overload rejects a null stream, writer, reader or string with
            // ArgumentNullException, while a root element with the wrong name gives
            // XmlSerializeException.
            Assert.Throws<ArgumentNullException>(() => serializer.Serialize((Stream) null, new Person()));
            Assert.Throws<ArgumentNullException>(() => serializer.Deserialize((Stream) null));
            Assert.Throws<ArgumentNullException>(() => serializer.Serialize((XmlWriter) null, new Person()));
            Assert.Throws<ArgumentNullException>(() => serializer.Deserialize((XmlReader) null));
            Assert.Throws<ArgumentNullException>(() => serializer.Deserialize((string) null));
            Assert.Throws<XmlSerializeException>(() => serializer.Deserialize("<people />"));
        }

        [Fact]
        public void CollectionsAndArraysRoundTripAsItems()
        {
            var serializer = new XmlSerializer<Bag>();
            // Groups holds a null third list, and Names is a NameSet, not a plain list.
            var bag = new Bag
            {
                Tags = new List<string> { "a", "b" },
                Numbers = new[] { 1, 2 },
                Groups = new List<List<int>> { new List<int> { 1 }, new List<int> { 2, 3 }, null },
                Names = new NameSet { "x" }
            };

            var xml = serializer.Serialize(bag);
            var read = serializer.Deserialize(xml);

            Assert.Contains("<tags>", xml);
            Assert.Contains("<item>b</item>", xml);
            Assert.Equal(bag.Tags, read.Tags);
            Assert.Equal(bag.Numbers, read.Numbers);
            Assert.Equal(new[] { 2, 3 }, read.Groups[1]);
            // A count of three read back shows the null inner list keeps its place among the
            // items.
            Assert.Equal(3, read.Groups.Count);
            // Counts is never written here; it is read from hand-written XML into a one-item
            // sequence.
            Assert.Equal(new[] { 4 }, serializer.Deserialize("<bag><counts><item>4</item></counts></bag>").Counts);
            Assert.Equal("x", read.Names[0]);
            // An item element with a name other than the expected item name throws, and the
            // message quotes the unexpected name "tag".
            var error = Assert.Throws<XmlSerializeException>(() => serializer.Deserialize("<bag><tags><tag>a</tag></tags></bag>"));
            Assert.Contains("\"tag\"", error.Message);
        }

        [Fact]
        public void PolymorphicValuesCarryTheirType()
        {
            var shapes = new XmlSerializer<Shape>();
            var xml = shapes.Serialize(new Circle { Name = "c", Radius = 2 });
            // The type attribute holds the full type name followed by the assembly's simple name,
            // the form XmlTypeResolver.GetTypeName writes.
            Assert.Contains("type=\"NXml.Tests.Circle, NXml.Tests\"", xml);
            Assert.Equal(2, ((Circle) shapes.Deserialize(xml)).Radius);

            var serializer = new XmlSerializer<Bag>();
            // Both a base-typed property and the items of a list of IAnimal are read back as their
            // concrete types.
            var bag = new Bag { Shape = new Circle { Radius = 3 }, Animals = new List<IAnimal> { new Dog { Name = "Rex", Legs = 4 } } };
            var read = serializer.Deserialize(serializer.Serialize(bag));
            Assert.Equal(3, ((Circle) read.Shape).Radius);
            Assert.Equal(4, ((Dog) read.Animals[0]).Legs);

            // Reading throws when an IAnimal item's type attribute names Circle, and when a
            // shape's type attribute names NXml.Tests.Square.
            Assert.Throws<XmlSerializeException>(() => serializer.Deserialize(
                "<bag><animals><item type=\"NXml.Tests.Circle, NXml.Tests\" /></animals></bag>"));
            Assert.Throws<XmlSerializeException>(() => shapes.Deserialize("<shape type=\"NXml.Tests.Square, NXml.Tests\" />"));
        }

        [Fact]
        public void DictionaryRoundTripsAsKeyValueItems()
        {
            var serializer = new XmlSerializer<Bag>();
            var bag = new Bag { Points = new Dictionary<string, int> { { "ann", 3 }, { "bob", 5 } } };

            var xml = serializer.Serialize(bag);

            // Each entry becomes one item element with key and value as attributes, and the
            // dictionary reads back equal.
            Assert.Contains("<item key=\"ann\" value=\"3\" />", xml);
            Assert.Equal(bag.Points, serializer.Deserialize(xml).Points);
        }

        [Fact]
        public void SelfWritingTypesWriteAndReadThemselves()
        {
            var serializer = new XmlSerializer<LinesHolder>();
            var holder = new LinesHolder { Lines = new Lines(), More = new List<Lines> { new Lines() } };
            holder.Lines.Items.Add("a");
            holder.More[0].Items.Add("b");

            var xml = serializer.Serialize(holder);
            var read = serializer.Deserialize(xml);

            // Lines writes its own line elements, both as a property and as an item of a list of
            // Lines.
            Assert.Contains("<line>a</line>", xml);
            Assert.Equal(new[] { "a" }, read.Lines.Items);
            Assert.Equal(new[] { "b" }, read.More[0].Items);
            // A Lines root reads its line children directly, while a Greedy root with an x child
            // makes Deserialize throw.
            Assert.Equal(new[] { "c" }, new XmlSerializer<Lines>().Deserialize("<lines><line>c</line></lines>").Items);
            Assert.Throws<XmlSerializeException>(() => new XmlSerializer<Greedy>().Deserialize("<greedy><x /></greedy>"));
        }

        [Fact]
        public void RegisteredConvertersWriteAndReadValues()
        {
            var context = new XmlSerializerContext();
            // The registered converters replace the default text for bool and Type; the same
            // context is reused below for a Person serializer.
            context.Converters.Add(new BoolConverter { TrueString = "yes", FalseString = "no" });
            context.Converters.Add(new TypeConverter());
            var serializer = new XmlSerializer<Bag>(context);

            var xml = serializer.Serialize(new Bag { Kind = typeof(Guid), Options = Options.FirstOption | Options.SecondOption });
            var read = serializer.Deserialize(xml);

            Assert.Contains("<kind>System.Guid</kind>", xml);
            Assert.Contains("options=\"firstOption, secondOption\"", xml);
            Assert.Equal(typeof(Guid), read.Kind);
            Assert.Equal(Options.FirstOption | Options.SecondOption, read.Options);
            Assert.Contains("active=\"yes\"", new XmlSerializer<Person>(context).Serialize(new Person { Active = true }));
            Assert.Equal(typeof(Dog), serializer.Deserialize(serializer.Serialize(new Bag { Kind = typeof(Dog) })).Kind);
        }

        [Fact]
        public void OwnRegistrationsWinAndTakeEffectAtOnce()
        {
            var context = new XmlSerializerContext();
            var serializer = new XmlSerializer<Person>(context);
            var converter = new BoolConverter { TrueString = "on" };
            Assert.Contains("active=\"true\"", serializer.Serialize(new Person { Active = true }));

            // The serializer already exists, yet the converter added afterwards changes its very
            // next output. Removing the converter restores the default text, so lookups are not
            // fixed when the serializer is built.
            context.Converters.Add(converter);
            Assert.Contains("active=\"on\"", serializer.Serialize(new Person { Active = true }));

            context.Converters.Remove(converter);
            Assert.Contains("active=\"true\"", serializer.Serialize(new Person { Active = true }));
        }

        [Fact]
        public void MappingProviderOptionsNameTheXml()
        {
            var context = new XmlSerializerContext();
            // CamelCaseNameNotation false keeps property names as declared, as in "Tags", and
            // DefaultCollectionItemName names every item element "entry"; reading uses the same
            // names.
            context.MappingProvider = new XmlMappingProvider { CamelCaseNameNotation = false, DefaultCollectionItemName = "entry" };
            var serializer = new XmlSerializer<Bag>(context);

            var xml = serializer.Serialize(new Bag { Tags = new List<string> { "a" } });

            Assert.Contains("<Tags>", xml);
            Assert.Contains("<entry>a</entry>", xml);
            Assert.Equal(new[] { "a" }, serializer.Deserialize(xml).Tags);
        }

        [Fact]
        public void ValueProxiesBuildImmutableTypesAndStructs()
        {
            var provider = new XmlLambdaMappingProvider(new XmlMappingProvider());
            // The mapper answers only for Point and returns null for every other type, leaving
            // those to the XmlMappingProvider passed to the constructor.
            provider.Mapper = type => type != typeof(Point) ? null : new XmlObjectMapping(type)
            {
                Properties = new[]
                {
                    new XmlPropertyMapping(typeof(int), "X") { XmlName = "x", MappingNode = XmlMappingNode.Attribute },
                    new XmlPropertyMapping(typeof(int), "Y") { XmlName = "y", MappingNode = XmlMappingNode.Attribute }
                }
            };
            var context = new XmlSerializerContext { MappingProvider = provider };
            // The lambda builds the Point from the values read, looked up by property name X and
            // Y.
            context.Serializers.Add(new XmlGenericSerializer(new DefferedValueProxyFactory(
                typeof(Point), values => new Point((int) values["X"], (int) values["Y"]))));
            var serializer = new XmlSerializer<Route>(context);

            var xml = serializer.Serialize(new Route { Start = new Point(1, 2) });
            var read = serializer.Deserialize(xml);

            Assert.Contains("<start x=\"1\" y=\"2\" />", xml);
            Assert.Equal(2, read.Start.Y);

            var deferred = new DefferedValueProxyFactory(typeof(Point), values => new Point(1, 2)).CreateValueProxy(typeof(Point));
            // GetTarget returns the same object on both calls, so the lambda's result is kept
            // rather than rebuilt on each call.
            Assert.Same(deferred.GetTarget(), deferred.GetTarget());

            // A proxy built for the interface IAnimal reads a property from a concrete Dog set
            // with SetTarget.
            var animal = new EmitValueProxyFactory().CreateValueProxy(typeof(IAnimal));
            animal.SetTarget(new Dog { Name = "Rex" });
            Assert.Equal("Rex", animal.GetValue("Name"));

            // For Size, a value set after CreateTarget shows both through GetValue and in the
            // object GetTarget returns.
            var size = new EmitValueProxy<Size>();
            size.CreateTarget();
            size.SetValue("Width", 3);
            Assert.Equal(3, size.GetValue("Width"));
            Assert.Equal(3, ((Size) size.GetTarget()).Width);
        }

        [Fact]
        public void RootOptionsNameTheRootAndFormatTheXml()
        {
            // The root element is named "human", and with the third argument true the root carries
            // a type attribute. WriterSettings changed after construction still apply, and
            // omitting the declaration lets StartsWith match the root directly.
            var serializer = new XmlSerializer<Person>(new XmlSerializerContext(), "human", true);
            serializer.WriterSettings.Indent = false;
            serializer.WriterSettings.OmitXmlDeclaration = true;

            var xml = serializer.Serialize(new Person { Name = "Ann" });

            Assert.StartsWith("<human type=\"NXml.Tests.Person, NXml.Tests\" name=\"Ann\"", xml);
            Assert.Equal("Ann", serializer.Deserialize(xml).Name);
        }

        [Fact]
        public void SynchronizedCollectionReportsChanges()
        {
            var collection = new SynchronizedCollection<string>();
            var changes = new List<string>();
            collection.CollectionChanged += (sender, e) => changes.Add(e.ChangeType + ":" + e.Item);

            collection.Add("a");
            collection.AddRange(new[] { "b", "c" });
            collection.Remove("b");
            collection.Clear();

            // Each change raises one event: AddRange raises one per item, and Clear raises one
            // with no item.
            Assert.Equal(new[] { "Add:a", "Add:b", "Add:c", "Remove:b", "Clear:" }, changes);
            Assert.Equal("fooBar.baz", "FooBar.Baz".ToCamelCase('.'));
        }
    }
}
