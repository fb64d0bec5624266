/*
 * Unknown is the zero member, so an unset value reads as Unknown.
 */
namespace SpecSync.Configuration
{
    public enum SpecSyncProduct
    {
        Unknown, SpecSyncForAzureDevOps, SpecSyncForJira
    }
}
