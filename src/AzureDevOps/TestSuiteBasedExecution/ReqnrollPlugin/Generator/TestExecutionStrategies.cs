/*
 * Holds one string constant whose literal text equals the TestExecutionStrategy member name
 * TestSuiteBasedExecutionWithScenarioOutlineWrappers.
 */
namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator;

public static class TestExecutionStrategies
{
    public const string TestSuiteBasedExecutionWithScenarioOutlineWrappers = "TestSuiteBasedExecutionWithScenarioOutlineWrappers";
}
