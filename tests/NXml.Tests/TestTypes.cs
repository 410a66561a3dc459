/*
 * The types the tests write and read, declared once and shared by every test class.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using NXml.Serialization;

namespace NXml.Tests
{
    public enum Color
    {
        Red,
        DarkBlue
    }

    /// <summary>
    /// The values are separate bits, so FirstOption | SecondOption gives 3, a value with no name of
    /// its own, while None is 0.
    /// </summary>
    [Flags]
    public enum Options
    {
        None = 0,
        FirstOption = 1,
        SecondOption = 2
    }

    public abstract class Shape
    {
        public string Name { get; set; }
    }

    public class Circle : Shape
    {
        public int Radius { get; set; }
    }

    public interface IAnimal
    {
        string Name { get; set; }
    }

    public class Dog : IAnimal
    {
        public string Name { get; set; }

        public int Legs { get; set; }
    }

    public class Person
    {
        public Person()
        {
            // A newly built Person has a Note of "none" rather than null.
            Note = "none";
        }

        public string Name { get; set; }

        public int Age { get; set; }

        public bool Active { get; set; }

        public Color Color { get; set; }

        public DateTime Born { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// Rank is nullable, so it holds no value until it is set.
        /// </summary>
        public int? Rank { get; set; }

        public byte[] Photo { get; set; }

        public decimal Salary { get; set; }

        /// <summary>
        /// Friend has the Person's own type, so one Person can nest another to any depth.
        /// </summary>
        public Person Friend { get; set; }
    }

    public class Bag
    {
        public List<string> Tags { get; set; }

        public int[] Numbers { get; set; }

        public List<List<int>> Groups { get; set; }

        public NameSet Names { get; set; }

        /// <summary>
        /// Counts is declared only as the ICollection&lt;int&gt; interface, not as a concrete
        /// collection type.
        /// </summary>
        public ICollection<int> Counts { get; set; }

        /// <summary>
        /// Each element's runtime type, such as Dog, differs from the declared IAnimal.
        /// </summary>
        public List<IAnimal> Animals { get; set; }

        /// <summary>
        /// The declared type is abstract, so any value held here has a derived type such as Circle.
        /// </summary>
        public Shape Shape { get; set; }

        public Dictionary<string, int> Points { get; set; }

        public Options Options { get; set; }

        public Type Kind { get; set; }
    }

    /// <summary>
    /// A collection of its own, known to the library only as an ICollection of strings.
    /// </summary>
    public class NameSet : System.Collections.ObjectModel.Collection<string>
    {
    }

    public class Note
    {
        public string Text { get; set; }

        public int Size { get; set; }
    }

    public sealed class Point
    {
        /// <summary>
        /// Point has no parameterless constructor, and its setters are private, so only this
        /// constructor sets X and Y.
        /// </summary>
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }
    }

    /// <summary>
    /// Size is a value type, so a new Size has a Width of 0.
    /// </summary>
    public struct Size
    {
        public int Width { get; set; }
    }

    public class Route
    {
        public Point Start { get; set; }
    }

    /// <summary>
    /// Writes its lines as "line" elements and reads them back, skipping any other element.
    /// </summary>
    public class Lines : IXmlSerializable
    {
        public Lines()
        {
            // Items is created here and its setter is private, so the list is never replaced from
            // outside, and Deserialize adds to it.
            Items = new List<string>();
        }

        public List<string> Items { get; private set; }

        public void Serialize(XmlSerializerContext context, XmlWriter writer)
        {
            foreach (var item in Items)
            {
                // Each item becomes one element named "line" holding its text, and an empty Items
                // writes nothing.
                writer.WriteElementString("line", item);
            }
        }

        public void Deserialize(XmlSerializerContext context, XmlReader reader)
        {
            reader.WhileReadInner(r =>
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == "line")
                {
                    // ReadString consumes the element's text, and the lambda returns true only for
                    // a "line" element.
                    Items.Add(r.ReadString());
                    return true;
                }
                return false;
            });
        }
    }

    public class LinesHolder
    {
        public Lines Lines { get; set; }

        public List<Lines> More { get; set; }
    }

    /// <summary>
    /// Reads one node too many, leaving the reader past its own element.
    /// </summary>
    public class Greedy : IXmlSerializable
    {
        public void Serialize(XmlSerializerContext context, XmlWriter writer)
        {
        }

        public void Deserialize(XmlSerializerContext context, XmlReader reader)
        {
            // This single Read moves the reader one node further than where it was handed over.
            reader.Read();
        }
    }
}
