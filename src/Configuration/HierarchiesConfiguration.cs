/*
 * Validates a list of hierarchies. Each entry checks itself first, and then names must be unique
 * across the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace SpecSync.Configuration
{
    public class HierarchiesConfiguration : List<HierarchyConfiguration>
    {
        public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
        {
            ForEach(hc => hc.CheckConfiguration(configurationWarnings));
            // Grouping uses ordinal, case-sensitive equality, so 'Tests' and 'tests' are distinct.
            // A null name never reaches this point, because each item's check above throws on a
            // null or empty name.
            var nonUniqueNames = this.GroupBy(c => c.Name).Where(g => g.Count() > 1).Select(g => g.Key).ToArray();
            // Repeats of 'default' mean several hierarchies left 'name' unset, so they get their
            // own message.
            if (nonUniqueNames.Contains(HierarchyConfiguration.DEFAULT_NAME))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyNamesNotUnique,
                    $"There are multiple hierarchies without a specified name. Please specify unique names for the hierarchies using the 'name' configuration setting..");
            }
            if (nonUniqueNames.Any())
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyNamesNotUnique,
                    $"Some hierarchies does not have a unique name: {string.Join(", ", nonUniqueNames)}. Please specify unique names for the hierarchies using the 'name' configuration setting.");
            }
        }
    }
}
