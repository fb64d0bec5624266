/*
 * A flags enum whose values are powers of two, so options combine: DefaultConfigurationFile
 * together with EvaluateEnvironmentVariables gives 65, while UnknownSource is zero, meaning no
 * flag is set.
 */
using System;

namespace SpecSync.Configuration
{
    [Flags]
    public enum SpecSyncConfigurationLoadingOptions
    {
        UnknownSource = 0,
        DefaultConfigurationFile = 1,
        CustomConfigurationFile = 2,
        UserSpecificConfigurationLoaded = 4,
        ParentConfigurationLoaded = 8,
        ConfigOverride = 16,
        TryLoadDefault = 32,
        EvaluateEnvironmentVariables = 64
    }
}
