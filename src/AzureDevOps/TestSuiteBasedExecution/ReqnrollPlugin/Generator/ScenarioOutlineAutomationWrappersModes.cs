/*
 * Holds one string constant whose value, through nameof, is the text IterateThroughExamples, the
 * same text as a ScenarioOutlineAutomationWrappersMode member.
 */
namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator;

public static class ScenarioOutlineAutomationWrappersModes
{
    public const string IterateThroughExamples = nameof(IterateThroughExamples);
}
