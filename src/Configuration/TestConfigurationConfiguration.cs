/*
 * Requires exactly one of name and id, and a whitespace-only name counts as unset. Name "x"
 * together with id 5 throws, and so does a blank name with no id.
 */
namespace SpecSync.Configuration
{
    public class TestConfigurationConfiguration
    {
        public string Name { get; set; }

        public int? Id { get; set; }

        public void CheckConfiguration()
        {
            if (!string.IsNullOrWhiteSpace(Name) && Id.HasValue
                || string.IsNullOrWhiteSpace(Name) && !Id.HasValue)
                throw new SpecSyncConfigurationException(
                    ConfigErrorCode.TestConfigurationBothNameAndIdSpecified,
                    "Either 'name' or 'id' must be specified for 'testConfiguration' configuration.");
        }
    }
}
