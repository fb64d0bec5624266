/*
 * Holds general tool settings: output, license, parent configuration links, plugins and run flags,
 * with obsolete names kept alongside. Both check methods start with FixEmptyContainers, which
 * turns a null Plugins or DiagCategories into an empty list. CheckPluginConfiguration validates
 * only the plugins. CheckConfiguration also enforces the parent-config rules and checks that the
 * referenced files exist.
 */
using System;
using System.Collections.Generic;

namespace SpecSync.Configuration
{
    public class ToolSettingsConfiguration
    {
        public OutputLevel OutputLevel { get; set; } = OutputLevel.Normal;

        public string LicensePath { get; set; }

        public string License { get; set; }

        public bool DisableStats { get; set; }

        /// <summary>
        /// The loader reads this flag after each file is loaded. When it is set, the stack below
        /// that file is dropped and the flag is reset to false.
        /// </summary>
        public bool IgnoreParentConfig { get; set; }

        /// <summary>
        /// On load, this is resolved to a full path relative to the declaring file's folder; the
        /// loader then follows it and sets it back to null.
        /// </summary>
        public string ParentConfig { get; set; }

        public bool AllowDownloadingThirdPartyPlugins { get; set; }

        public string PluginCacheFolder { get; set; }

        public bool DisablePluginCache { get; set; }

        public bool EvaluationMode { get; set; }

        public bool ForceProcessingRemovalsOnFilter { get; set; }

        public bool TreatWarningsAsErrors { get; set; }

        public string[] SuppressWarnings { get; set; }

        public string LogFile { get; set; }

        public string LocalTestCaseFilter { get; set; }

        public string SourceFileFilter { get; set; }

        public List<PluginConfiguration> Plugins { get; set; } = new List<PluginConfiguration>();

        public bool ForceUpdate { get; set; }

        public int ForceUpdateLevel { get; set; } = 2;

        public bool DryRun { get; set; }

        public bool ForceExitCode { get; set; }

        public int? UseHashAlgorithm { get; set; }

        public bool SkipVerifyingUpdatedSourceFiles { get; set; }

        public int? ParallelWorkerCount { get; set; }

        public bool DisableProcessingPipelineEnvironmentVariables { get; set; }

        [Obsolete("Use remote/azureDevOps/testCaseWorkItemName instead")]
        public string TestCaseWorkItemName { get; set; }

        [Obsolete("Use remote/azureDevOps/testSuiteWorkItemName instead")]
        public string TestSuiteWorkItemName { get; set; }

        [Obsolete("Use remote/azureDevOps/testsRelationName instead")]
        public string TestsRelationName { get; set; }

        public bool DisableScenarioOutlineExamplesBlockTagEvaluation { get; set; }

        [Obsolete("Use synchronization/automation/condition instead to clear automation")]
        public bool? DoNotSynchronizeAutomationUnlessEnabled { get; set; }

        public bool DoNotDisableSourceTestRun { get; set; }

        public List<string> DiagCategories { get; set; } = new List<string>();

        private void FixEmptyContainers()
        {
            if (Plugins == null) Plugins = new List<PluginConfiguration>();
            if (DiagCategories == null) DiagCategories = new List<string>();
        }

        public void CheckPluginConfiguration()
        {
            FixEmptyContainers();
            Plugins.ForEach(pc => pc.CheckConfiguration());
        }

        public void CheckConfiguration()
        {
            FixEmptyContainers();
            // One setting names a parent and the other discards all parents, so setting both is
            // rejected.
            if (ParentConfig != null && IgnoreParentConfig)
                throw new SpecSyncConfigurationException(
                    ConfigErrorCode.ToolBothParentConfigAndIgnoreParentConfigSpecified,
                    $"Setting 'ignoreParentConfig' cannot be used together with 'parentConfig'.");

            // Both paths must name existing files when they are set; null values pass.
            SpecSyncConfigurationLoader.CheckPathExists(LicensePath, "toolSettings/licensePath");
            SpecSyncConfigurationLoader.CheckPathExists(ParentConfig, "toolSettings/parentConfig");

            Plugins.ForEach(pc => pc.CheckConfiguration());
        }
    }
}
