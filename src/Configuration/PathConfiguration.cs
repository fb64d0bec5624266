/*
 * Holds the path synchronization mode and its value; CheckConfiguration throws when the mode is
 * setOnLink and the value is null or empty.
 */
namespace SpecSync.Configuration
{
    public class PathConfiguration
    {
        public PathSyncMode Mode { get; set; }

        public string Value { get; set; }

        public void CheckConfiguration()
        {
            if (Mode == PathSyncMode.SetOnLink && string.IsNullOrEmpty(Value))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.PathValueMissing,
                    "'value' must be specified if path synchronization mode is set to 'setOnLink'");
            }
        }
    }
}
