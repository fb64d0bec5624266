/*
 * Describes one link setting keyed by a tag prefix, and checks that the prefix is present and
 * well-formed.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace SpecSync.Configuration
{
    public class LinkConfiguration
    {
        [Obsolete("Use 'targetType' instead")]
        [CanBeNull]
        public string TargetWorkItemType { get; set; }

        [CanBeNull]
        public string TargetType { get; set; }

        public string TagPrefix { get; set; }
        public string Relationship { get; set; }
        [CanBeNull]
        public string LinkTemplate { get; set; }
        public bool DisableTracking { get; set; }

        /// <summary>
        /// A null or empty prefix throws LinkTagPrefixMissing before
        /// SpecSyncConfigurationLoader.IsValidTagPrefix runs, so the validity check never sees an
        /// empty value.
        /// </summary>
        public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
        {
            if (String.IsNullOrEmpty(TagPrefix))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.LinkTagPrefixMissing, "'tagPrefix' for links must be specified");
            }

            if (!SpecSyncConfigurationLoader.IsValidTagPrefix(TagPrefix))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.LinkTagPrefixInvalid, "'tagPrefix' can only contain word characters (letters, numbers, underscore).");
            }
        }
    }
}
