/*
 * Root test suite of a hierarchy; it adds nothing to TestSuiteConfiguration.
 */
namespace SpecSync.Configuration
{
    public class HierarchyRootConfiguration : TestSuiteConfiguration
    {
    }
}
