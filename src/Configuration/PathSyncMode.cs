/*
 * NotSet is zero and therefore the default, and SetOnLink is one.
 */
namespace SpecSync.Configuration
{
    public enum PathSyncMode
    {
        NotSet, SetOnLink
    }
}
