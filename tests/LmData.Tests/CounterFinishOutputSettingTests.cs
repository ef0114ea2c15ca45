/*
 * Checks that a counter finish output setting saved without its terminal field loads with the
 * default terminals from resources and is not marked as overridden. OlderStream produces such a
 * stream. A surrogate registered for the type writes every serializable field except the named
 * one. A plain formatter without the surrogate reads it back, so the type's own loading code must
 * fill the gap.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Loading a counter finish output setting saved before its terminals were stored.
    /// </summary>
    public class CounterFinishOutputSettingTests
    {
        [Fact]
        public void LoadWithoutStoredTerminalsGivesTheDefaultTerminals()
        {
            var loaded = OlderStream.RoundTrip(new CounterFinishOutputSetting(null), "finishTerminal");

            // The resources hold the terminal defaults as text, hence Convert.ToInt32.
            Assert.Equal(Convert.ToInt32(LmData.Properties.Resources.CountAEndOutputValue), loaded.FinishTerminal0);
            Assert.Equal(Convert.ToInt32(LmData.Properties.Resources.CountDEndOutputValue), loaded.FinishTerminal3);
            Assert.False(loaded.Overrided);
        }
    }

    /// <summary>
    /// Writes an object as an older version did, without one optional field, and reads it back.
    /// </summary>
    internal static class OlderStream
    {
        public static T RoundTrip<T>(T source, string missingField)
        {
            // The surrogate is registered for T alone, so objects of other types in the graph are
            // written normally.
            var selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(T), new StreamingContext(StreamingContextStates.All), new WithoutField(missingField));
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter { SurrogateSelector = selector }.Serialize(stream, source);
                stream.Position = 0;
                // A new formatter without the selector reads the stream, so deserialization runs
                // the type's own code rather than the surrogate's.
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }

        private sealed class WithoutField : ISerializationSurrogate
        {
            private readonly string missingField;

            public WithoutField(string missingField)
            {
                this.missingField = missingField;
            }

            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                var type = obj.GetType();
                // GetSerializableMembers also returns fields declared on base types, which is why
                // their names are qualified below.
                foreach (var field in FormatterServices.GetSerializableMembers(type).OfType<FieldInfo>())
                {
                    if (field.Name == this.missingField)
                    {
                        continue;
                    }

                    // Fields of base types are named "Base+field", as the formatter itself writes them.
                    var name = field.DeclaringType == type || field.Name.Contains("+") ? field.Name : field.DeclaringType.Name + "+" + field.Name;
                    info.AddValue(name, field.GetValue(obj), field.FieldType);
                }
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                // Only writing is needed: the reading formatter has no selector, so this is never
                // reached.
                throw new NotSupportedException();
            }
        }
    }
}
