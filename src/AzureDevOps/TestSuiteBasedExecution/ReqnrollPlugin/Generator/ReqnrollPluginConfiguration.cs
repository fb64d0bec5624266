/*
 * Holds the flattened SpecSync settings that the generator plugin and its decorators read.
 */
namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator
{
    public class ReqnrollPluginConfiguration
    {
        public bool SynchronizationAutomationEnabled { get; set; }
        public string SynchronizationAutomationTestExecutionStrategy { get; set; }
        public string ScenarioOutlineAutomationWrappers { get; set; }
        public string WrapperMethodPrefix { get; set; }
        public string WrapperMethodCategory { get; set; }
    }
}
