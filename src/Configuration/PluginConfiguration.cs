using System.Collections.Generic;

namespace SpecSync.Configuration
{
    /// <summary>
    /// A plugin loaded either from a local assembly path or from a package with id and version;
    /// exactly one source is allowed.
    /// </summary>
    public class PluginConfiguration
    {
        /// <summary>
        /// The name of the package that contains the plugin.
        /// </summary>
        public string? PackageId { get; set; }

        /// <summary>
        /// The version of the package that contains the plugin.
        /// </summary>
        public string? PackageVersion { get; set; }

        /// <summary>
        /// The path of the package source. If specified, the specified package paths will be included in the package search.
        /// </summary>
        public string? PackageSource { get; set; }

        /// <summary>
        /// Relative ('.\tools') or absolute path to search for the plugin files.
        /// </summary>
        public string? AssemblyPath { get; set; }

        private string? _resolvedAssemblyPath = null;
        /// <summary>
        /// This property is not part of the public API.
        /// </summary>
        public string? ResolvedAssemblyPath
        {
            get
            {
                // Falls back to AssemblyPath until a resolved path is assigned.
                return _resolvedAssemblyPath ?? AssemblyPath;
            }
            set 
            { 
                _resolvedAssemblyPath = value; 
            }
        }

        /// <summary>
        /// Plugin specific runtime parameters can be specified in this dictionary-alike list.
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();

        private void FixEmptyContainers()
        {
            // An explicit JSON null for parameters replaces the default dictionary, so it is
            // recreated here.
            if (Parameters == null)
                Parameters = new Dictionary<string, object>();
        }

        public void CheckConfiguration()
        {
            FixEmptyContainers();

            if (string.IsNullOrWhiteSpace(AssemblyPath) && string.IsNullOrWhiteSpace(PackageId))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.PluginAssemblyPathOrPackageIdMissing,
                    "'assemblyPath' or 'packageId' must be specified for 'plugins' configuration.");
            }

            if (!string.IsNullOrWhiteSpace(AssemblyPath) && !string.IsNullOrWhiteSpace(PackageId))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.PluginBothAssemblyPathAndPackageIdSpecified,
                    "Either 'assemblyPath' or 'packageId' must be specified for 'plugins' configuration, but you cannot specify both.");
            }

            // A package reference needs an explicit version.
            if (!string.IsNullOrWhiteSpace(PackageId) && string.IsNullOrWhiteSpace(PackageVersion))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.PluginPackageVersionMissing,
                    "If 'packageId' is specified, 'packageVersion' must be specified as well for 'plugins' configuration.");
            }

            // Only local package sources are checked for existence; network paths are skipped.
            if (!string.IsNullOrWhiteSpace(PackageSource) && !SpecSyncConfigurationLoader.IsNetworkPath(PackageSource))
            {
                SpecSyncConfigurationLoader.CheckPathExists(PackageSource, "toolSettings/plugins[]/packageSource", true);
            }
        }
    }
}
