using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCaseOrderer("AvatarRumble2.Tests.ByName", "AvatarRumble2.Tests")]

namespace AvatarRumble2.Tests
{
    /// <summary>All tests drive the one game in turn, in the order of their names (J01 the start ... the exit last).</summary>
    public sealed class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // Ordinal compares character codes, so digits sort before capitals and J02…J07 come
            // before Z_ in any culture. Two-digit numbers keep this order up to J99.
            return testCases.OrderBy(t => t.TestMethod.Method.Name, System.StringComparer.Ordinal);
        }
    }
}
