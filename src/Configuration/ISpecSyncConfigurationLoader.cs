/*
 * Declares loading a configuration from a file path; if the options are omitted, UnknownSource,
 * the zero flag value, is passed.
 */
namespace SpecSync.Configuration
{
    public interface ISpecSyncConfigurationLoader
    {
        SpecSyncConfiguration Load(string configFilePath, SpecSyncConfigurationLoadingOptions loadingOptions = SpecSyncConfigurationLoadingOptions.UnknownSource);
    }
}
