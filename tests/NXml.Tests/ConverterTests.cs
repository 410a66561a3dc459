/*
 * The parsing rules and errors of each converter.
 */
using System;
using System.Globalization;

using NXml.Serialization;
using NXml.Serialization.Converters;
using Xunit;

namespace NXml.Tests
{
    /// <summary>
    /// Each test builds one converter directly, sets its options through properties, and checks
    /// ToString and Parse against fixed text. It also checks which types Accept takes and what
    /// exception bad input raises. That is mostly XmlSerializeException, often with the parse
    /// failure as InnerException, but a raw FormatException for a char of more than one character.
    /// </summary>
    public class ConverterTests
    {
        [Theory]
        [InlineData("yes", false, true)]
        [InlineData("no", false, false)]
        [InlineData("YES", true, true)]
        [InlineData("No", true, false)]
        public void BoolConverterParsesOwnStrings(string text, bool ignoreCase, bool expected)
        {
            // With IgnoreCase false only the exact set strings parse; with it true, "YES" and "No"
            // still match "yes" and "no".
            var converter = new BoolConverter { TrueString = "yes", FalseString = "no", IgnoreCase = ignoreCase };

            Assert.Equal(expected, converter.Parse(typeof(bool), text));
        }

        [Theory]
        [InlineData("YES", false)]
        [InlineData("true", true)]
        public void BoolConverterRejectsOtherText(string text, bool ignoreCase)
        {
            // Once TrueString and FalseString are set, neither a case mismatch with IgnoreCase off
            // nor the framework's own "true" is accepted.
            var converter = new BoolConverter { TrueString = "yes", FalseString = "no", IgnoreCase = ignoreCase };

            Assert.Throws<XmlSerializeException>(() => converter.Parse(typeof(bool), text));
        }

        [Fact]
        public void PrimitiveConverterUsesItsFormatProvider()
        {
            // de-DE uses a comma as its decimal separator, so 1.5 is written "1,5", and comma text
            // parses back for both double and decimal.
            var converter = new PrimitiveConverter { FormatProvider = new CultureInfo("de-DE") };

            Assert.Equal("1,5", converter.ToString(typeof(double), 1.5));
            Assert.Equal(1.5, converter.Parse(typeof(double), "1,5"));
            Assert.Equal(2.5m, converter.Parse(typeof(decimal), "2,5"));
        }

        [Fact]
        public void PrimitiveConverterTakesCharsAndTypesOutsideItsTable()
        {
            var converter = new PrimitiveConverter();

            Assert.True(converter.Accept(typeof(decimal)));
            Assert.False(converter.Accept(typeof(string)));
            Assert.Equal('x', converter.Parse(typeof(char), "x"));
            // A char takes exactly one character; two characters throw a FormatException that is
            // not wrapped, unlike the bool, enum and date errors.
            Assert.Throws<FormatException>(() => converter.Parse(typeof(char), "xy"));
            // uint parses to an unsigned 7, and bool written through this converter comes out as
            // the capitalized "True".
            Assert.Equal(7u, converter.Parse(typeof(uint), "7"));
            Assert.Equal("True", converter.ToString(typeof(bool), true));
        }

        [Fact]
        public void EnumConverterWritesCamelCaseAndParsesIgnoringCase()
        {
            var converter = new EnumConverter();

            // Flag combinations are written as comma-separated names with each segment
            // camel-cased: FirstOption | SecondOption becomes "firstOption, secondOption". With
            // UseCamelCaseNotation false the name stays as declared.
            Assert.Equal("firstOption, secondOption", converter.ToString(typeof(Options), Options.FirstOption | Options.SecondOption));
            Assert.Equal("FirstOption", new EnumConverter { UseCamelCaseNotation = false }.ToString(typeof(Options), Options.FirstOption));
            // Parsing ignores case, so "DARKBLUE" gives DarkBlue. An unknown name throws
            // XmlSerializeException with the underlying failure kept as InnerException.
            Assert.Equal(Color.DarkBlue, converter.Parse(typeof(Color), "DARKBLUE"));
            var error = Assert.Throws<XmlSerializeException>(() => converter.Parse(typeof(Color), "purple"));
            Assert.NotNull(error.InnerException);
        }

        [Fact]
        public void DateTimeConverterFollowsItsFormatString()
        {
            // FormatString is applied exactly: "dd.MM.yyyy" writes day, month and year separated
            // by dots. Text in any other layout fails with a FormatException wrapped in
            // XmlSerializeException.
            var converter = new DateTimeConverter { FormatString = "dd.MM.yyyy", FormatProvider = CultureInfo.InvariantCulture };
            var date = new DateTime(2026, 12, 18);

            Assert.Equal("18.12.2026", converter.ToString(typeof(DateTime), date));
            Assert.Equal(date, converter.Parse(typeof(DateTime), "18.12.2026"));
            var error = Assert.Throws<XmlSerializeException>(() => converter.Parse(typeof(DateTime), "2026-12-18"));
            Assert.IsType<FormatException>(error.InnerException);
        }

        [Fact]
        public void DateTimeConverterWithoutFormatStringUsesTheProvider()
        {
            // With FormatString null, only a round trip through the invariant culture is checked,
            // and it must keep the hours and minutes of the value.
            var converter = new DateTimeConverter { FormatString = null, FormatProvider = CultureInfo.InvariantCulture };
            var date = new DateTime(2026, 12, 18, 10, 30, 0);

            Assert.Equal(date, converter.Parse(typeof(DateTime), converter.ToString(typeof(DateTime), date)));
        }

        [Fact]
        public void NullableWrapperHandsOnToUnderlyingConverters()
        {
            // The wrapper accepts a Nullable<T> only when one of its inner converters accepts T.
            // Color? passes, while plain Color and int? don't, since only an EnumConverter is
            // inside; parsing int? therefore throws.
            var converter = new NullableWrapperConverter(new IXmlConverter[] { new EnumConverter() });

            Assert.True(converter.Accept(typeof(Color?)));
            Assert.False(converter.Accept(typeof(Color)));
            Assert.False(converter.Accept(typeof(int?)));
            Assert.Equal("darkBlue", converter.ToString(typeof(Color?), Color.DarkBlue));
            Assert.Equal(Color.Red, converter.Parse(typeof(Color?), "red"));
            Assert.Throws<XmlSerializeException>(() => converter.Parse(typeof(int?), "1"));
        }

        [Fact]
        public void TypeConverterTakesRuntimeTypesAndAssemblyQualifiedNames()
        {
            // Accept takes the runtime type of a Type object, which is what typeof(Guid).GetType()
            // returns. With AssemblyQualifiedName true, the text equals Type.AssemblyQualifiedName
            // and parses back to the same type.
            var converter = new TypeConverter { AssemblyQualifiedName = true };

            Assert.True(converter.Accept(typeof(Guid).GetType()));
            Assert.False(converter.Accept(typeof(string)));
            var text = converter.ToString(typeof(Type), typeof(Circle));
            Assert.Equal(typeof(Circle).AssemblyQualifiedName, text);
            Assert.Equal(typeof(Circle), converter.Parse(typeof(Type), text));
        }
    }
}
