/*
 * Manual is zero and therefore the default; Automated is one.
 */
namespace SpecSync.Configuration
{
    public enum TestRunType
    {
        Manual,
        Automated
    }
}
