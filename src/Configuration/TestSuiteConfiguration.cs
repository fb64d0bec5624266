/*
 * Identifies a test suite by exactly one of name, id or path, optionally together with a test
 * plan. ToString prints "#5" for id 5; otherwise it prints the name, and without a name, "/"
 * followed by the path.
 */
using System;

namespace SpecSync.Configuration
{
    public class TestSuiteConfiguration
    {
        public string Name { get; set; }

        public int? Id { get; set; }

        public string Path { get; set; }

        [Obsolete("Use 'testPlan' instead")]
        public int? TestPlanId { get; set; }

        public string TestPlan { get; set; }

        /// <summary>
        /// Whitespace-only strings count as unset. Setting none of the three throws unless
        /// allowRootSuite is set, in which case a test plan alone is enough. Setting any two of the
        /// three always throws.
        /// </summary>
        public virtual void CheckConfiguration(bool allowRootSuite = false)
        {
            if (!allowRootSuite && String.IsNullOrWhiteSpace(Name) && !Id.HasValue && String.IsNullOrWhiteSpace(Path))
                throw new SpecSyncConfigurationException(
                    ConfigErrorCode.SuiteBothNameAndIdSpecified,
                    "Either 'name', 'id' or 'path' must be specified for 'testSuite' configuration.");

            if (allowRootSuite && String.IsNullOrWhiteSpace(Name) && !Id.HasValue && String.IsNullOrWhiteSpace(Path) && String.IsNullOrWhiteSpace(TestPlan))
                throw new SpecSyncConfigurationException(
                    ConfigErrorCode.SuiteBothNameAndIdSpecified,
                    "Either 'testPlan', 'name', 'id' or 'path' must be specified for Test Suite configuration.");

            if (!string.IsNullOrWhiteSpace(Name) && Id.HasValue
                || !String.IsNullOrWhiteSpace(Path) && Id.HasValue
                || !String.IsNullOrWhiteSpace(Name) && !String.IsNullOrWhiteSpace(Path))
                throw new SpecSyncConfigurationException(
                    ConfigErrorCode.SuiteBothNameAndIdSpecified,
                    "Either 'name', 'id' or 'path' must be specified for 'testSuite' configuration.");
        }

        public override string ToString()
        {
            return Id.HasValue ? $"#{Id}" : Name ?? $@"/{Path}";
        }
    }
}
