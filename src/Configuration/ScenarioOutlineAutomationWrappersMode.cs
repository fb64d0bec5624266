/*
 * None is zero and the default; IterateThroughExamples has the same text as the generator's string
 * constant.
 */
namespace SpecSync.Configuration
{
    public enum ScenarioOutlineAutomationWrappersMode
    {
        None,
        IterateThroughExamples,
        UseTestCaseData,
    }
}
