using System;
using System.Linq;

namespace SpecSync.Configuration
{
    /// <summary>
    /// Settings for attaching files to test cases. Nothing here is checked unless Enabled is true.
    /// </summary>
    public class AttachmentsConfiguration
    {
        public bool Enabled { get; set; } = false;

        /// <summary>
        /// Tag prefixes that specify attachment tags.
        /// If null, it defaults to [ "SpecSync.TestCaseAttachment" ].
        /// </summary>
        public string[]? TagPrefixes { get; set; } = null;

        /// <summary>
        /// Allows specifying the path to the base folder for resolving the relative paths of attachment files.
        /// If omitted, it defaults to the project folder.
        /// </summary>
        public string? BaseFolder { get; set; } = null;

        public void CheckConfiguration()
        {
            if (Enabled && TagPrefixes != null)
            {
                // Colon is rejected in a prefix. A null TagPrefixes skips this check entirely.
                var invalidTagPrefix = TagPrefixes.Any(tp => tp.Contains(":"));
                if (invalidTagPrefix)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.InvalidTagPrefix,
                        $"'synchronization/attachments/tagPrefix[]' items must not contain ':'.");
                }

            }

            if (!Enabled)
            {
                return;
            }

            // BaseFolder is checked only when attachments are enabled; disabled configs may point
            // to folders that do not exist.
            SpecSyncConfigurationLoader.CheckPathExists(BaseFolder, "synchronization/attachments/baseFolder", true);
        }
    }
}
