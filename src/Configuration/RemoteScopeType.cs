/*
 * Holds string constants whose values equal their own names through nameof. Unspecified and None
 * are different strings, so a comparison must name the one it means.
 */
namespace SpecSync.Configuration
{
    public static class RemoteScopeType
    {
        public const string Unspecified = nameof(Unspecified);
        public const string None = nameof(None);
        public const string TestSuite = nameof(TestSuite);
        public const string ManagedQuery = nameof(ManagedQuery);
        public const string Project = nameof(Project);
        public const string Tag = nameof(Tag);
    }
}
