using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SpecSync.Configuration
{
    public class LocalConfiguration
    {
        public string ProjectType { get; set; } = LocalProjectType.AutoDetect;

        [Obsolete("Use settings on local instead")]
        public FeatureFileSourceConfiguration FeatureFileSource { get; set; }

        public string ProjectFilePath { get; set; }

        public string Folder { get; set; }

        [Obsolete("Use Condition instead")]
        public string Tags { get; set; }

        public string Condition { get; set; }

        public string[] SourceFiles { get; set; }

        public string DefaultFeatureLanguage { get; set; }

        /// <summary>
        /// Checks if the source configuration is of the specified type ("AutoDetect" / "Folder").
        /// </summary>
        /// <param name="type">Type name</param>
        /// <returns>
        /// Returns true if the specified <paramref name="type"/> matches the configured value (by invariant-culture case-insensitive comparison).
        /// </returns>
        public bool IsType(string type)
        {
            // Throws if type is null; the configured value may be null, which simply yields false.
            return type.Equals(ProjectType, StringComparison.InvariantCultureIgnoreCase);
        }

        private void FixEmptyContainers()
        {
        }

        /// <summary>
        /// Warnings are accepted but never added here; the path checks throw instead.
        /// </summary>
        public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
        {
            FixEmptyContainers();

            // The third argument differs between the two checks: false for the project file, true
            // for the folder.
            SpecSyncConfigurationLoader.CheckPathExists(ProjectFilePath, "local/projectFilePath", false);
            SpecSyncConfigurationLoader.CheckPathExists(Folder, "local/folder", true);
        }
    }
}
