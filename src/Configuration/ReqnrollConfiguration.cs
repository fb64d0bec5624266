/*
 * Holds the scenario outline automation wrapper settings, each starting from the matching public
 * default constant. CheckConfiguration performs no checks.
 */
namespace SpecSync.Configuration
{
    public class ReqnrollConfiguration
    {
        public const string DefaultScenarioOutlineAutomationWrappersMode = "IterateThroughExamples";
        public const string DefaultWrapperMethodPrefix = "_SpecSyncWrapper_";
        public const string DefaultWrapperMethodCategory = "SpecSyncWrapper";
        public string ScenarioOutlineAutomationWrappers { get; set; } = DefaultScenarioOutlineAutomationWrappersMode;
        public string WrapperMethodPrefix { get; set; } = DefaultWrapperMethodPrefix;
        public string WrapperMethodCategory { get; set; } = DefaultWrapperMethodCategory;

        public void CheckConfiguration()
        {
        }
    }
}
