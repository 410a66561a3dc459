/*
 * StringHelper's camel case and the events of SynchronizedCollection.
 */
using NXml.Collections;
using NXml.Serialization.Helpers;
using Xunit;

namespace NXml.Tests
{
    /// <summary>
    /// Checks that ToCamelCase lowers the first letter of each separated segment, including around
    /// empty segments and for empty input. Also checks that Remove of an absent item returns false
    /// and raises no CollectionChanged.
    /// </summary>
    public class HelperTests
    {
        [Theory]
        [InlineData("Foo.Bar", "foo.bar")]
        [InlineData("Foo.", "foo.")]
        [InlineData(".Foo", ".foo")]
        [InlineData("Foo..Bar", "foo..bar")]
        [InlineData("First, Second", "first, second")]
        [InlineData("a.B", "a.b")]
        [InlineData("", "")]
        public void ToCamelCaseLowersEachSegment(string value, string expected)
        {
            // The separator is ',' for the comma list and '.' otherwise; "First, Second" shows a
            // segment starting with a space still has its letter lowered.
            Assert.Equal(expected, value.ToCamelCase(value.Contains(",") ? ',' : '.'));
        }

        [Fact]
        public void RemovingAnAbsentItemRaisesNoEvent()
        {
            var collection = new SynchronizedCollection<string>();
            var raised = 0;
            collection.CollectionChanged += (sender, e) => ++raised;

            Assert.False(collection.Remove("a"));
            Assert.Equal(0, raised);
        }
    }
}
