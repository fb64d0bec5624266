/*
 * The two obsolete members have their own values, 6 and 7, so they don't compare equal to
 * Overwrite, which is 1.
 */
using System;

namespace SpecSync.Configuration
{
    public enum ConflictResolutionMethod
    {
        Interactive,
        Overwrite,
        OverwriteWithWarning,
        Skip,
        SkipWithWarning,
        Error,

        [Obsolete("Use 'Overwrite' instead.")]
        ForceOverride,
        [Obsolete("Use 'Overwrite' instead.")]
        Ignore
    }
}
