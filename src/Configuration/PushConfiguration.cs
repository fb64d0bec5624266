namespace SpecSync.Configuration
{
    /// <summary>
    /// Conflict handling for push. Validation accepts any values.
    /// </summary>
    public class PushConfiguration
    {
        /// <summary>
        /// Resolution method of the push conflicts.
        /// </summary>
        public ConflictResolutionMethod ConflictResolution { get; set; } = ConflictResolutionMethod.Overwrite;

        /// <summary>
        /// Resolution method of the configuration push conflicts.
        /// </summary>
        public ConflictResolutionMethod ConfigurationConflictResolution { get; set; } = ConflictResolutionMethod.OverwriteWithWarning;

        public void CheckConfiguration()
        {

        }
    }
}
