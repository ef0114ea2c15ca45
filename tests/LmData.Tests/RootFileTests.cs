/*
 * Calls RootFile's non-public Replace through reflection, first with a list that holds one counter
 * setting and then with an empty list. Counters must contain the counter after the first call and
 * must drop it after the second.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Replacing the root file's settings keeps its counter cache in step with the new settings.
    /// </summary>
    public class RootFileTests
    {
        [Fact]
        public void ReplaceSettingsRefreshesTheCounterCache()
        {
            var root = new RootFile(DateTime.Now, "Model");
            // The parameter type array selects the Replace overload that takes exactly a
            // List<SettingBase>.
            var replace = typeof(RootFile).GetMethod("Replace", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(List<SettingBase>) }, null);
            var counter = new FunctionCounterSetting(root);

            replace.Invoke(root, new object[] { new List<SettingBase> { counter } });
            Assert.Contains(counter, root.Counters);

            replace.Invoke(root, new object[] { new List<SettingBase>() });
            Assert.DoesNotContain(counter, root.Counters);
        }
    }
}
