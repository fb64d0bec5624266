/*
 * Holds the older feature-file source settings, all marked obsolete in favour of the 'local'
 * settings. Type starts as LocalProjectType.AutoDetect; FilePath and Folder may be null.
 */
using System;
using JetBrains.Annotations;

namespace SpecSync.Configuration
{
    public class FeatureFileSourceConfiguration
    {
        [Obsolete("Use local/projectType instead")]
        public string Type { get; set; } = LocalProjectType.AutoDetect;

        [Obsolete("Use local/projectFilePath instead")]
        [CanBeNull]
        public string FilePath { get; set; }

        [Obsolete("Use local/folder instead")]
        [CanBeNull]
        public string Folder { get; set; }

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile. The compare ignores case, and
        /// a null argument would throw.
        /// </summary>
        [Obsolete("Use local/IsType instead", true)]
        public bool IsType(string type)
        {
            return type.Equals(Type, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
