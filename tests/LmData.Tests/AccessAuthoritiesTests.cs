/*
 * Serializes an access authorities object holding one property privilege set for ArcElement twice
 * through the same binary formatter in an external-data context. It then deserializes the second
 * stream and checks the set, its single privilege and the source object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using LmCore.MarkingData;
using LmCore.Utility;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Saving legacy access authorities for external data.
    /// </summary>
    public class AccessAuthoritiesTests
    {
        [Fact]
        public void SavingTwiceKeepsPropertyPrivilegesOfTypesWithoutCompatibilitySupport()
        {
            // The privilege constructor is non-public, so it is found and invoked by reflection
            // with a property name and two flags.
            var privilege = (AccessAuthorities.MarkingDataPropertyPrivilege)typeof(AccessAuthorities.MarkingDataPropertyPrivilege)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(bool), typeof(bool) }, null)
                .Invoke(new object[] { nameof(ArcElement.Radius), true, true });
            var auth = new AccessAuthorities();
            auth.MarkingDataPropertyPrivileges.Add(new AccessAuthorities.MarkingDataPropertySet(
                typeof(ArcElement), new List<AccessAuthorities.MarkingDataPropertyPrivilege> { privilege }));

            var formatter = new BinaryFormatter(null,
                new StreamingContext(StreamingContextStates.All, new SerializationContext(SerializationUsage.ExternalData)));
            // The first save is discarded; only a second save of the same object shows whether
            // saving changed it.
            formatter.Serialize(new MemoryStream(), auth);
            var second = new MemoryStream();
            formatter.Serialize(second, auth);
            second.Position = 0;
            var loaded = (AccessAuthorities)formatter.Deserialize(second);

            var set = Assert.Single(loaded.MarkingDataPropertyPrivileges);
            Assert.Equal(typeof(ArcElement), set.DataType);
            var item = Assert.Single(set.PropertyPrivileges);
            Assert.Equal(nameof(ArcElement.Radius), item.Key);
            Assert.True(item.CanEdit);
            // The source object must still hold its ArcElement set after both saves.
            Assert.Equal(typeof(ArcElement), Assert.Single(auth.MarkingDataPropertyPrivileges).DataType);
        }
    }
}
