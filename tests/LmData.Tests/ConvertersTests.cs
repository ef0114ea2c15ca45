/*
 * Exercises the property-grid converters and parsing helpers directly. A small type descriptor
 * context supplies just the property descriptor, from which the fixed-point converter finds the
 * scale of ArcElement.Radius. The other tests cover the enum converter's value list and display
 * names, the ID range parser, and the conversion between local time and the marker's pair of
 * seconds values.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Property-grid converters and the parsing rules that editing and device exchange rest on.
    /// </summary>
    public class ConvertersTests
    {
        /// <summary>Minimal grid context: only the property being edited.</summary>
        private sealed class PropertyContext : ITypeDescriptorContext
        {
            public PropertyContext(PropertyDescriptor descriptor) { this.PropertyDescriptor = descriptor; }
            public IContainer Container => null;
            public object Instance => null;
            public PropertyDescriptor PropertyDescriptor { get; }
            public void OnComponentChanged() { }
            /// <summary>
            /// Returning true allows any change; no container, instance or services are offered.
            /// </summary>
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        [Fact]
        public void FixedPointConverterShiftsTheDecimalPointBothWaysAndRejectsText()
        {
            // ArcElement.Radius is stored in thousandths: FixedPoint(3).
            var context = new PropertyContext(TypeDescriptor.GetProperties(typeof(ArcElement))[nameof(ArcElement.Radius)]);
            var converter = new FixedPointConverter();
            var saved = CultureInfo.CurrentCulture;
            // The invariant culture fixes the decimal separator as a period, so the strings match
            // on any machine; the previous culture is restored in finally.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("12.345", converter.ConvertTo(context, null, 12345, typeof(string)));
                Assert.Equal(12345, converter.ConvertFrom(context, null, "12.345"));
                // With three fractional digits, "1.5" is read as 1.500 and stored as 1500.
                Assert.Equal(1500, converter.ConvertFrom(context, null, "1.5"));
                Assert.Throws<FormatException>(() => converter.ConvertFrom(context, null, "abc"));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void SortedEnumConverterOrdersHidesAndRoundTripsDisplayNames()
        {
            var converter = TypeDescriptor.GetConverter(typeof(DateParts));
            var values = converter.GetStandardValues().Cast<DateParts>().ToArray();

            Assert.Equal(DateParts.Year, values.First());
            Assert.DoesNotContain(DateParts.EraYear, values);
            var text = converter.ConvertToString(DateParts.Month);
            Assert.Equal(DateParts.Month.GetDisplayName(), text);
            Assert.Equal(DateParts.Month, converter.ConvertFromString(text));
        }

        [Fact]
        public void EditableRangeTextGivesSortedIdsAndReportsTheFirstInvalidPart()
        {
            // The range 1-3 is expanded and the ids come back sorted; 0 and 9 are the allowed
            // bounds.
            Assert.Equal(new[] { 1, 2, 3, 5 }, EditableRangeParser.Parse("5, 1-3", 0, 9));

            // Only the first invalid part is reported: 8-12 passes the upper bound 9, and the ids
            // parsed before it, here only 2, are returned.
            var ids = EditableRangeParser.Parse("2,8-12,x", 0, 9, out var invalid);
            Assert.Equal(new[] { 2 }, ids);
            Assert.Equal("8-12", invalid);
        }

        [Fact]
        public void MarkerTimestampPairRoundTrips()
        {
            var local = new DateTime(2024, 2, 29, 13, 45, 30);
            var pair = DateTimeHelper.LocalTimeToSecondsPair(local);

            // The first value is seconds since midnight: 13:45:30 gives 46800 + 2700 + 30 = 49530.
            Assert.Equal((uint)(13 * 3600 + 45 * 60 + 30), pair.Item1);
            Assert.Equal(local, DateTimeHelper.SecondsToLocalTime(pair.Item1, pair.Item2));
            // A pair of zeros means no time and gives null.
            Assert.Null(DateTimeHelper.SecondsToLocalTimeOrNull(0, 0));
        }
    }
}
