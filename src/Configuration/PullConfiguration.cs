/*
 * Holds the pull synchronization switches and the conflict resolution method; changing existing
 * scenarios defaults to on, the others to off.
 */
namespace SpecSync.Configuration
{
    public class PullConfiguration
    {
        public bool EnableChangingExistingScenarios { get; set; } = true;

        public bool Enabled { get; set; }

        public bool EnableCreatingScenariosForNewTestCases { get; set; }

        public ConflictResolutionMethod ConflictResolution { get; set; }

        public void CheckConfiguration()
        {
        }
    }
}
