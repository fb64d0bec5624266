/*
 * None is declared equal to Custom, so both have the value 4 and compare equal.
 */
namespace SpecSync.Configuration
{
    public enum TestExecutionStrategy
    {
        Default,
        TestSuiteBasedExecution,
        TestSuiteBasedExecutionWithScenarioOutlineWrappers,
        AssemblyBasedExecution,
        Custom,
        None = Custom
    }
}
