/*
 * Writes an order with a few simple values, a list and a shape of an abstract base type to XML,
 * prints the XML, reads it back and prints some of the values read back.
 */
using System;
using System.Collections.Generic;

using NXml.Serialization;

namespace NXml.Example
{
    public abstract class Shape
    {
        public string Color { get; set; }
    }

    public class Circle : Shape
    {
        public double Radius { get; set; }
    }

    public class Order
    {
        public string Customer { get; set; }

        public int Quantity { get; set; }

        public DateTime Placed { get; set; }

        public List<string> Items { get; set; }

        public Shape Box { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            var order = new Order
            {
                Customer = "Ann",
                Quantity = 3,
                Placed = new DateTime(2026, 12, 18, 10, 30, 0),
                Items = new List<string> { "pen", "ink" },
                Box = new Circle { Color = "red", Radius = 2.5 }
            };

            var serializer = new XmlSerializer<Order>();
            var xml = serializer.Serialize(order);
            Console.WriteLine(xml);

            var read = serializer.Deserialize(xml);
            var box = (Circle) read.Box;
            Console.WriteLine(String.Format("Customer: {0}, quantity: {1}, placed: {2:s}", read.Customer, read.Quantity, read.Placed));
            Console.WriteLine(String.Format("Items: {0}", String.Join(", ", read.Items.ToArray())));
            Console.WriteLine(String.Format("Box: {0}, color: {1}, radius: {2}", box.GetType().Name, box.Color, box.Radius));
        }
    }
}
