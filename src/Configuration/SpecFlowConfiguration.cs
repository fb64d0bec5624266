/*
 * Holds SpecFlow-related settings: the scenario outline wrapper mode, which defaults to iterating
 * through examples, and the prefix and category used for wrapper methods.
 */
using System;
using Newtonsoft.Json;

namespace SpecSync.Configuration
{
    public class SpecFlowConfiguration
    {
        public ScenarioOutlineAutomationWrappersMode ScenarioOutlineAutomationWrappers { get; set; } = ScenarioOutlineAutomationWrappersMode.IterateThroughExamples;

        public string WrapperMethodPrefix { get; set; } = "_SpecSyncWrapper_";

        public string WrapperMethodCategory { get; set; } = "SpecSyncWrapper";

        /// <summary>
        /// SpecSyncConfiguration throws a Deprecated error when either of these two obsolete
        /// generator settings is set.
        /// </summary>
        [Obsolete("The support for invoking SpecFlow v2 code-behind generator has been discontinued.")]
        public string SpecFlowGeneratorFolder { get; set; }

        [Obsolete("The support for invoking SpecFlow v2 code-behind generator has been discontinued.")]
        public bool? GenerateFeatureFileCodeBehinds { get; set; }

        public void CheckConfiguration()
        {
        }
    }
}
